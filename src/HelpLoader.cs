/*
 * Loads the "help" table as Res.Help records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class HelpLoader : ResKeyIdxLoader
{
	public HelpLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "help" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Help();
    }

    public Res.Help GetData(string id)
    {
        Res.Help data = GetResData( id ) as Res.Help;
        return data;
    }

    public Res.Help GetData(int resIdx)
    {
        Res.Help data = GetResData( resIdx ) as Res.Help;
        return data;
    }
}
