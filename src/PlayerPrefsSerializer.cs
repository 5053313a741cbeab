/*
 * Stores objects in PlayerPrefs as Base64 text of their BinaryFormatter bytes, and Load reverses
 * this. One static formatter is shared by every call.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter();
    
    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, serializableObject);

        string base64String = Convert.ToBase64String(memoryStream.ToArray());
        PlayerPrefs.SetString(prefKey, base64String);
    }

    public static object Load(string prefKey)
    {
        string base64String = PlayerPrefs.GetString(prefKey, string.Empty);
        // A missing key and a stored empty string both give null.
        if(base64String == string.Empty)
        {
            return null;
        }

        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64String));
        return bf.Deserialize(memoryStream);
    }
    
    /// <summary>
    /// Checks HasKey instead and returns default(T) boxed as object, for example 0 for int. The
    /// cast throws InvalidCastException when the stored object is not a T.
    /// </summary>
    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }

        string base64String = PlayerPrefs.GetString(prefKey);
        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64String));

        T obj = (T)bf.Deserialize(memoryStream);
        return obj;
    }
}
