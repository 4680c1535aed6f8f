/*
 * Loads the "grade-acc" table as Res.GradeAcc records and looks them up by string id or by
 * resource index, returning null when absent.
 */
using UnityEngine;


public class GradeAccLoader : ResKeyIdxLoader
{
	public GradeAccLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "grade-acc" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.GradeAcc();
    }

    public Res.GradeAcc GetData(string id)
    {
        Res.GradeAcc data = GetResData( id ) as Res.GradeAcc;
        return data;
    }

    public Res.GradeAcc GetData(int resIdx)
    {
        Res.GradeAcc data = GetResData( resIdx ) as Res.GradeAcc;
        return data;
    }
}
