/*
 * Loads the character table through ResKeyIdxLoader as Res.Character records, then gathers the ids
 * whose _myTeam flag is set into _myTeamIds, in the table's enumeration order. Lookups by id or by
 * resource index are cast back to Res.Character.
 */
using System.Collections.Generic;

using UnityEngine;


public class CharacterLoader : ResKeyIdxLoader
{
    public List<string> _myTeamIds = new List<string>();

	public CharacterLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "character" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            Res.Character ch = kvp.Value as Res.Character;

            if ( ch._myTeam ) {
                _myTeamIds.Add( kvp.Key );
            }
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Character();
    }

    public Res.Character GetData(string id)
    {
        Res.Character ch = GetResData( id ) as Res.Character;
        return ch;
    }

    public Res.Character GetData(int resIdx)
    {
        Res.Character ch = GetResData( resIdx ) as Res.Character;
        return ch;
    }
}
