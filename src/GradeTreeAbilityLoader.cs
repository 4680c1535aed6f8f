/*
 * Loads Res.GradeTreeAbility records from a resource named in camel case, "gradeTreeAbility". Both
 * the file under Json/ and its top-level key must use that exact spelling. Lookups return null on
 * no match.
 */
using UnityEngine;


public class GradeTreeAbilityLoader : ResKeyIdxLoader
{
	public GradeTreeAbilityLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "gradeTreeAbility" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.GradeTreeAbility();
    }

    public Res.GradeTreeAbility GetData(string id)
    {
        Res.GradeTreeAbility data = GetResData( id ) as Res.GradeTreeAbility;
        return data;
    }

    public Res.GradeTreeAbility GetData(int resIdx)
    {
        Res.GradeTreeAbility data = GetResData( resIdx ) as Res.GradeTreeAbility;
        return data;
    }
}
