/*
 * Builds a table from ids to path strings out of the JSON resource named "image-" plus the current
 * language string, so paths can differ per language. Unknown ids yield an empty string.
 */
using System.Collections.Generic;

using UnityEngine;

public class ImageLoader : ResLoader
{
	private Dictionary<string, string> _pathTable = new Dictionary<string, string>();

	public ImageLoader()
	{
	}

	public override void LoadAllData()
	{
        // Clearing first lets a repeat load, for example after the language changes, replace
        // entries rather than throw on keys that are already present.
        _pathTable.Clear();

        object jsonObj = GetResDict( GetImageName() );
        Dictionary<string, object> dict = (Dictionary<string, object>)jsonObj;

		foreach (KeyValuePair<string, object> kvp in dict) {
			_pathTable.Add( kvp.Key, (string)kvp.Value );
		}
   	}

    private string GetImageName()
    {
        string jsonName = "image-" + CommonUtil.GetLangString( DontDestroySingleton<GameMgr>.Instance.langType );
        return jsonName;
    }

	public string GetPath( string id )
	{
        string path;
        bool success = _pathTable.TryGetValue( id, out path );

        if ( success ) {
            return path;
        }
        return string.Empty;
	}
}
