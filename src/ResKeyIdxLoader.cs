/*
 * Base for loaders whose JSON resource maps unique string ids to record objects.
 * LoadAllData(jsonName) asks the subclass's NewData for one record per entry, sets its _id, lets
 * it load itself and stores it in _dataTable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResKeyIdxLoader : ResLoader
{
    private string _jsonName;

    // key is Unique Id!!
    public Dictionary<string, Res.Data> _dataTable = new Dictionary<string, Res.Data>();

    public ResKeyIdxLoader()
        : base()
    {
    }

    protected void LoadAllData( string jsonName )
    {
        _jsonName = jsonName;
        object jsonObj = GetResDict( jsonName );
        Dictionary<string, object> dict = (Dictionary<string, object>)jsonObj;

        foreach (KeyValuePair<string, object> kvp in dict) {
            Dictionary<string, object> dataJson = (Dictionary<string, object>)kvp.Value;

            Res.Data newData = NewData();

            newData._id = kvp.Key;
            newData.Load( dataJson );

            // Add throws on a repeated id, and _dataTable is never cleared, so a second load on
            // the same instance fails at its first entry.
            _dataTable.Add( kvp.Key, newData );
        }
    }

    /// <summary>
    /// Subclasses must override this method; the null returned here would throw at the _id
    /// assignment.
    /// </summary>
    protected virtual Res.Data NewData()
    {
        return null;
    }

    protected Res.Data GetResData(string id)
    {
        Res.Data data;
        _dataTable.TryGetValue( id, out data );

        return data;
    }

    protected Res.Data GetResData(int resIdx)
    {
        // Returns the first record with that index in enumeration order, or null. The cost grows
        // with the size of the table.
        foreach (KeyValuePair<string, Res.Data> kvp in _dataTable) {
            if ( kvp.Value._resIdx == resIdx )
                return kvp.Value;
        }

        return null;
    }
}
