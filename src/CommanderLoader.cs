/*
 * Loads the "commander" table as Res.Commander records and copies every id into _ids, in
 * dictionary enumeration order, so callers can walk all commanders. Both GetData overloads return
 * null when no record matches.
 */
using System.Collections.Generic;

using UnityEngine;


public class CommanderLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public CommanderLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "commander" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Commander();
    }

    public Res.Commander GetData(string id)
    {
        Res.Commander data = GetResData( id ) as Res.Commander;
        return data;
    }

    public Res.Commander GetData(int resIdx)
    {
        Res.Commander data = GetResData( resIdx ) as Res.Commander;
        return data;
    }
}
