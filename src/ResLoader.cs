/*
 * Its constructor runs the virtual LoadAllData, so each subclass loads its data on construction.
 * C# runs the subclass's field initializers before this constructor, which is why their tables
 * already exist when the override runs.
 */
using System.Collections.Generic;

using UnityEngine;
using JsonFx.Json;


public class ResLoader
{
	public ResLoader()
	{
        LoadAllData();
	}

    public virtual void LoadAllData()
    {
    }

    protected object GetResDict( string jsonName )
    {
		TextAsset jsonAsset = Resources.Load("Json/" + jsonName) as TextAsset;
	
		var readerSettings = new JsonReaderSettings();
		var reader = new JsonReader(jsonAsset.text, readerSettings);
		var json = reader.Deserialize() as Dictionary<string, object>;

		// The JSON's top-level object must hold a key equal to the resource name; for example,
		// Json/stage needs a "stage" entry. A missing asset or key throws.
		return json[jsonName];
	}

	protected Vector3 ConvertToVector3( int[] src )
	{
		return new Vector3( src[0], src[1], src[2] );
	}

    public virtual void Empty()
    {
    }
}
