/*
 * Loads the "neighbor" table as Res.Neighbor records and returns them by string id or by resource
 * index, or null on no match.
 */
using UnityEngine;


public class NeighborLoader : ResKeyIdxLoader
{
	public NeighborLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "neighbor" );
   	}

    protected override Res.Data NewData()
    {
        return new Res.Neighbor();
    }

    public Res.Neighbor GetData(string id)
    {
        Res.Neighbor data = GetResData( id ) as Res.Neighbor;
        return data;
    }

    public Res.Neighbor GetData(int resIdx)
    {
        Res.Neighbor data = GetResData( resIdx ) as Res.Neighbor;
        return data;
    }
}
