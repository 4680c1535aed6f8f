/*
 * Loads the "opening" table as Res.Opening records and copies every id into _ids, in dictionary
 * enumeration order, for callers that walk all entries. GetData returns null for unknown keys.
 */
using System.Collections.Generic;

using UnityEngine;


public class OpeningLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public OpeningLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "opening" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Opening();
    }

    public Res.Opening GetData(string id)
    {
        Res.Opening data = GetResData( id ) as Res.Opening;
        return data;
    }

    public Res.Opening GetData(int resIdx)
    {
        Res.Opening data = GetResData( resIdx ) as Res.Opening;
        return data;
    }
}
