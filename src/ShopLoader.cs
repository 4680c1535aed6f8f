/*
 * Loads shop records as Res.Shop and lists in _ids only the shops whose _active flag is set.
 * GetData still returns inactive shops by id or resource index, because all records stay in
 * _dataTable.
 */
using System.Collections.Generic;

using UnityEngine;


public class ShopLoader : ResKeyIdxLoader
{
    public List<string> _ids = new List<string>();

	public ShopLoader()
	{
	}

	public override void LoadAllData()
	{
        LoadAllData( "shop" );

        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            Res.Shop shop = kvp.Value as Res.Shop;
            if ( shop._active )
                _ids.Add( kvp.Key );
        }
   	}

    protected override Res.Data NewData()
    {
        return new Res.Shop();
    }

    public Res.Shop GetData(string id)
    {
        Res.Shop data = GetResData( id ) as Res.Shop;
        return data;
    }

    public Res.Shop GetData(int resIdx)
    {
        Res.Shop data = GetResData( resIdx ) as Res.Shop;
        return data;
    }
}
