/*
 * Loads the "stage" table as Res.Stage records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class StageLoader : ResKeyIdxLoader
{
	public StageLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "stage" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Stage();
    }

    public Res.Stage GetData(string id)
    {
        Res.Stage data = GetResData( id ) as Res.Stage;
        return data;
    }

    public Res.Stage GetData(int resIdx)
    {
        Res.Stage data = GetResData( resIdx ) as Res.Stage;
        return data;
    }
}
