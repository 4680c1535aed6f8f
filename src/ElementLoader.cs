/*
 * Loads the "element" table as Res.Element records and serves them by string id or by resource
 * index, giving null when absent.
 */
using UnityEngine;


public class ElementLoader : ResKeyIdxLoader
{
	public ElementLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "element" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Element();
    }

    public Res.Element GetData(string id)
    {
        Res.Element data = GetResData( id ) as Res.Element;
        return data;
    }

    public Res.Element GetData(int resIdx)
    {
        Res.Element data = GetResData( resIdx ) as Res.Element;
        return data;
    }
}
