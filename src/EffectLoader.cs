/*
 * Loads the "effect" table as Res.Effect records and looks them up by string id or resource index,
 * returning null when absent.
 */
using UnityEngine;


public class EffectLoader : ResKeyIdxLoader
{
	public EffectLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "effect" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Effect();
    }

    public Res.Effect GetData(string id)
    {
        Res.Effect data = GetResData( id ) as Res.Effect;
        return data;
    }

    public Res.Effect GetData(int resIdx)
    {
        Res.Effect data = GetResData( resIdx ) as Res.Effect;
        return data;
    }
}
