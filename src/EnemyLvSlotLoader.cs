/*
 * Loads the "enemy-lv-slot" table as Res.EnemyLvSlot records. GetData by index scans every record,
 * while GetData by id is a hash lookup, and both return null on no match.
 */
using UnityEngine;


public class EnemyLvSlotLoader : ResKeyIdxLoader
{
	public EnemyLvSlotLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "enemy-lv-slot" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.EnemyLvSlot();
    }

    public Res.EnemyLvSlot GetData(string id)
    {
        Res.EnemyLvSlot data = GetResData( id ) as Res.EnemyLvSlot;
        return data;
    }

    public Res.EnemyLvSlot GetData(int resIdx)
    {
        Res.EnemyLvSlot data = GetResData( resIdx ) as Res.EnemyLvSlot;
        return data;
    }
}
