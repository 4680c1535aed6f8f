/*
 * Loads the "explore" table as Res.Explore records and copies every id into _ids, in dictionary
 * enumeration order. Records come back through GetData by string id or resource index, or as null
 * when absent.
 */
using System.Collections.Generic;

using UnityEngine;


public class ExploreLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public ExploreLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "explore" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Explore();
    }

    public Res.Explore GetData(string id)
    {
        Res.Explore data = GetResData( id ) as Res.Explore;
        return data;
    }

    public Res.Explore GetData(int resIdx)
    {
        Res.Explore data = GetResData( resIdx ) as Res.Explore;
        return data;
    }
}
