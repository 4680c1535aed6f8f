using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Relic table. It also lists every id in dictionary enumeration order.
/// </summary>
public class RelicLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public RelicLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "relic" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Relic();
    }

    public Res.Relic GetData(string id)
    {
        Res.Relic data = GetResData( id ) as Res.Relic;
        return data;
    }

    public Res.Relic GetData(int resIdx)
    {
        Res.Relic data = GetResData( resIdx ) as Res.Relic;
        return data;
    }
}
