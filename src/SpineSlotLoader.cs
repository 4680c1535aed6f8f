/*
 * Loads the "spine-slot" table as Res.SpineSlot records and serves them by string id or by
 * resource index, giving null when nothing matches.
 */
using UnityEngine;


public class SpineSlotLoader : ResKeyIdxLoader
{
	public SpineSlotLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "spine-slot" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.SpineSlot();
    }

    public Res.SpineSlot GetData(string id)
    {
        Res.SpineSlot data = GetResData( id ) as Res.SpineSlot;
        return data;
    }

    public Res.SpineSlot GetData(int resIdx)
    {
        Res.SpineSlot data = GetResData( resIdx ) as Res.SpineSlot;
        return data;
    }
}
