/*
 * Loads the "dungeon" table as Res.Dungeon records, and looks them up by string id or by resource
 * index, returning null on no match.
 */
using UnityEngine;


public class DungeonLoader : ResKeyIdxLoader
{
	public DungeonLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "dungeon" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Dungeon();
    }

    public Res.Dungeon GetData(string id)
    {
        Res.Dungeon data = GetResData( id ) as Res.Dungeon;
        return data;
    }

    public Res.Dungeon GetData(int resIdx)
    {
        Res.Dungeon data = GetResData( resIdx ) as Res.Dungeon;
        return data;
    }
}
