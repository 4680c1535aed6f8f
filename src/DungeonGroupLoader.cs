/*
 * Loads the "dungeon-group" table as Res.DungeonGroup records and copies every id into _ids, in
 * dictionary enumeration order, for iteration. Either GetData overload casts the stored record
 * back to Res.DungeonGroup and returns null when nothing matches.
 */
using System.Collections.Generic;

using UnityEngine;


public class DungeonGroupLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public DungeonGroupLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "dungeon-group" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.DungeonGroup();
    }

    public Res.DungeonGroup GetData(string id)
    {
        Res.DungeonGroup data = GetResData( id ) as Res.DungeonGroup;
        return data;
    }

    public Res.DungeonGroup GetData(int resIdx)
    {
        Res.DungeonGroup data = GetResData( resIdx ) as Res.DungeonGroup;
        return data;
    }
}
