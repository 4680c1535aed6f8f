/*
 * Loads the "support-skill" table, where each entry parses itself through Res.SupportSkill.Load.
 * Lookups by string id or resource index return null when absent.
 */
using UnityEngine;


public class SupportSkillLoader : ResKeyIdxLoader
{
	public SupportSkillLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "support-skill" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.SupportSkill();
    }

    public Res.SupportSkill GetData(string id)
    {
        Res.SupportSkill data = GetResData( id ) as Res.SupportSkill;
        return data;
    }

    public Res.SupportSkill GetData(int resIdx)
    {
        Res.SupportSkill data = GetResData( resIdx ) as Res.SupportSkill;
        return data;
    }
}
