/*
 * Loads the "dungeon-continue" table as Res.DungeonContinue records without an id list. GetData
 * returns null for an unknown id or resource index.
 */
using UnityEngine;


public class DungeonContinueLoader : ResKeyIdxLoader
{
	public DungeonContinueLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "dungeon-continue" );

   	}

    protected override Res.Data NewData()
    {
        return new Res.DungeonContinue();
    }

    public Res.DungeonContinue GetData(string id)
    {
        Res.DungeonContinue data = GetResData( id ) as Res.DungeonContinue;
        return data;
    }

    public Res.DungeonContinue GetData(int resIdx)
    {
        Res.DungeonContinue data = GetResData( resIdx ) as Res.DungeonContinue;
        return data;
    }
}
