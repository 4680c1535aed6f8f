/*
 * Loads the "number" table as Res.Number records and copies every id into _ids, in dictionary
 * enumeration order. GetData by id or by resource index returns null when no record matches.
 */
using System.Collections.Generic;

using UnityEngine;


public class NumberLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public NumberLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "number" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Number();
    }

    public Res.Number GetData(string id)
    {
        Res.Number data = GetResData( id ) as Res.Number;
        return data;
    }

    public Res.Number GetData(int resIdx)
    {
        Res.Number data = GetResData( resIdx ) as Res.Number;
        return data;
    }
}
