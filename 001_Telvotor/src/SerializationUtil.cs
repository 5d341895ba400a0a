using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Objects are written with JsonUtility's rules; reading takes any type, dictionaries included.
/// </summary>
public static class SerializationUtil
{
    public static string Serialize(Type type, object obj, bool prettyPrint = false)
    {
        return JsonUtility.ToJson(obj, prettyPrint);
    }

    public static object Deserialize(Type type, string json)
    {
        return JsonConvert.DeserializeObject(json, type);
    }
}
