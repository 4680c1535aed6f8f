/*
 * Loads the "talk" table as Res.Talk records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;

public class TalkLoader : ResKeyIdxLoader
{
	public TalkLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "talk" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Talk();
    }

    public Res.Talk GetData(string id)
    {
        Res.Talk data = GetResData( id ) as Res.Talk;
        return data;
    }

    public Res.Talk GetData(int resIdx)
    {
        Res.Talk data = GetResData( resIdx ) as Res.Talk;
        return data;
    }
}
