/*
 * Loads the "turn-skill" table, where each entry is parsed by Res.TurnSkill.Load. Records come
 * back by string id or by resource index, or as null on no match.
 */
using UnityEngine;


public class TurnSkillLoader : ResKeyIdxLoader
{
	public TurnSkillLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "turn-skill" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.TurnSkill();
    }

    public Res.TurnSkill GetData(string id)
    {
        Res.TurnSkill data = GetResData( id ) as Res.TurnSkill;
        return data;
    }

    public Res.TurnSkill GetData(int resIdx)
    {
        Res.TurnSkill data = GetResData( resIdx ) as Res.TurnSkill;
        return data;
    }
}
