/*
 * Loads the "sound" table as Res.Sound records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class SoundLoader : ResKeyIdxLoader
{
	public SoundLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "sound" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Sound();
    }

    public Res.Sound GetData(string id)
    {
        Res.Sound data = GetResData( id ) as Res.Sound;
        return data;
    }

    public Res.Sound GetData(int resIdx)
    {
        Res.Sound data = GetResData( resIdx ) as Res.Sound;
        return data;
    }
}
