/*
 * Serialises objects with one shared BinaryFormatter and stores the bytes as Base64 text, either
 * under a PlayerPrefs key or as a returned string. Load and Decode reverse the process. Objects
 * must be serialisable by BinaryFormatter.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter ();

    public static void Save (string prefKey, object serializableObject)
    {
        MemoryStream memStream = new MemoryStream ();
        bf.Serialize (memStream, serializableObject);
        // Base64 turns the binary stream into a string that PlayerPrefs.SetString can hold.
        string str = System.Convert.ToBase64String (memStream.ToArray ());
        PlayerPrefs.SetString (prefKey, str);
    }

    public static T Load<T> (string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            // A missing key yields null for reference types or the zero value for value types.
            return default(T);
        }

        string str = PlayerPrefs.GetString (prefKey);
        MemoryStream memStream = new MemoryStream (System.Convert.FromBase64String (str));
        // The cast throws InvalidCastException when the stored object is not a T.
        T returnValue = (T)bf.Deserialize(memStream);
        return returnValue;
    }

    public static string Encode(object serializableObject)
    {
        MemoryStream memStream = new MemoryStream();
        bf.Serialize(memStream, serializableObject);
        string str = System.Convert.ToBase64String(memStream.ToArray());
        return str;
    }

    public static T Decode<T>(string serialized)
    {
        MemoryStream memStream = new MemoryStream(System.Convert.FromBase64String(serialized));
        T returnValue = (T)bf.Deserialize(memStream);
        return returnValue;
    }
}
