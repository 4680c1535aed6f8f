/*
 * Loads stage-reward records as Res.StageReward. Unlike the other id lists, _ids holds each
 * record's integer _resIdx rather than its string id, so its entries pair with GetData(int), which
 * scans the whole table on each call.
 */
using System.Collections.Generic;

using UnityEngine;


public class StageRewardLoader : ResKeyIdxLoader
{
    public List<int> _ids = new List<int>();

	public StageRewardLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "stage-reward" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Value._resIdx );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.StageReward();
    }

    public Res.StageReward GetData(string id)
    {
        Res.StageReward data = GetResData( id ) as Res.StageReward;
        return data;
    }

    public Res.StageReward GetData(int resIdx)
    {
        Res.StageReward data = GetResData( resIdx ) as Res.StageReward;
        return data;
    }
}
