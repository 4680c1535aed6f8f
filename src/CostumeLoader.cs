/*
 * Loads the "costume" table as Res.Costume records and copies every id into _ids, in dictionary
 * enumeration order. GetData by string is a hash lookup, and GetData by index scans all records.
 */
using System.Collections.Generic;

using UnityEngine;


public class CostumeLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public CostumeLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "costume" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Costume();
    }

    public Res.Costume GetData(string id)
    {
        Res.Costume data = GetResData( id ) as Res.Costume;
        return data;
    }

    public Res.Costume GetData(int resIdx)
    {
        Res.Costume data = GetResData( resIdx ) as Res.Costume;
        return data;
    }
}
