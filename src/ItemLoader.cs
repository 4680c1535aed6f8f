/*
 * Loads the "item" table as Res.Item records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class ItemLoader : ResKeyIdxLoader
{
	public ItemLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "item" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Item();
    }

    public Res.Item GetData(string id)
    {
        Res.Item data = GetResData( id ) as Res.Item;
        return data;
    }

    public Res.Item GetData(int resIdx)
    {
        Res.Item data = GetResData( resIdx ) as Res.Item;
        return data;
    }
}
