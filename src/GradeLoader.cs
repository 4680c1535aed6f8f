/*
 * Loads the "grade" table as Res.Grade records and returns them by string id or resource index, or
 * null when nothing matches.
 */
using UnityEngine;


public class GradeLoader : ResKeyIdxLoader
{
	public GradeLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "grade" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Grade();
    }

    public Res.Grade GetData(string id)
    {
        Res.Grade data = GetResData( id ) as Res.Grade;
        return data;
    }

    public Res.Grade GetData(int resIdx)
    {
        Res.Grade data = GetResData( resIdx ) as Res.Grade;
        return data;
    }
}
