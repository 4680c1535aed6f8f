/*
 * Builds a caption table from the JSON resource named "caption-" plus the current language string,
 * mapping each caption id to its text. Lookups with an unknown id return an empty string rather
 * than null.
 */
using System.Collections.Generic;

using UnityEngine;

public class CaptionLoader : ResLoader
{
	private Dictionary<string, string> _captionTable = new Dictionary<string, string>();

	public CaptionLoader()
	{
	}

	public override void LoadAllData()
	{
        // The table is cleared first so that running the load again replaces the captions instead
        // of making Add throw on an id that is already present.
        _captionTable.Clear();

        object jsonObj = GetResDict( GetCaptionName() );
        Dictionary<string, object> dict = (Dictionary<string, object>)jsonObj;

		foreach (KeyValuePair<string, object> kvp in dict) {
			_captionTable.Add( kvp.Key, (string)kvp.Value );
		}
   	}

    private string GetCaptionName()
    {
        string jsonName = "caption-" + CommonUtil.GetLangString( DontDestroySingleton<GameMgr>.Instance.langType );
        return jsonName;
    }

	public string GetCaption( string captId )
	{
        string caption;
        bool success = _captionTable.TryGetValue( captId, out caption );

        if ( success ) {
            return caption;
        }
        return string.Empty;
	}
}
