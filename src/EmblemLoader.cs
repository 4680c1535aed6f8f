/*
 * Loads the "emblem" table as Res.Emblem records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class EmblemLoader : ResKeyIdxLoader
{
	public EmblemLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "emblem" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Emblem();
    }

    public Res.Emblem GetData(string id)
    {
        Res.Emblem data = GetResData( id ) as Res.Emblem;
        return data;
    }

    public Res.Emblem GetData(int resIdx)
    {
        Res.Emblem data = GetResData( resIdx ) as Res.Emblem;
        return data;
    }
}
