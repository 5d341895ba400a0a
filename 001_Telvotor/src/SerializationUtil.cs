using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Newtonsoft.Json both ways, as the given type: objects take Unity's field rules, so JsonUtility
/// reads back what is written; reading takes any type, dictionaries included.
/// </summary>
public static class SerializationUtil
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

    public static string Serialize(Type type, object obj, bool prettyPrint = false)
    {
        return JsonConvert.SerializeObject(obj, type, prettyPrint ? Formatting.Indented : Formatting.None, settings);
    }

    public static object Deserialize(Type type, string json)
    {
        return JsonConvert.DeserializeObject(json, type, settings);
    }

    // Public and [SerializeField] fields, not [NonSerialized]; no properties (a Vector3's
    // normalized would loop).
    class UnityFields : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized).ToList<MemberInfo>();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true; // [SerializeField] fields are private
            return property;
        }
    }
}
