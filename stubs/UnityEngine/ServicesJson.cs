// Stand-in for UnityEngine.JsonUtility: Unity's field rules, handed on to Newtonsoft.Json with a field-only contract.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
	public static class JsonUtility {
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new UnityFields(), ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None, ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static string ToJson(object obj) => ToJson(obj, false);
		static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

		// Unity's rule: public or [SerializeField] fields, not [NonSerialized], static or readonly, of a
		// serializable type. DateTime is kept as well (Unity drops it), so saved dates survive.
		class UnityFields : DefaultContractResolver {
			public UnityFields() { IgnoreSerializableInterface = true; }

			protected override List<MemberInfo> GetSerializableMembers(Type type) {
				var fields = new List<MemberInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
					if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)) break;
					fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Supported(f.FieldType)));
				}
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				var t = p.PropertyType;
				// Only strings, arrays and lists get this. A null field of a serializable class is
				// written as null here, where Unity writes an object with default values.
				if (t == typeof(string) || t.IsArray || t.IsGenericType) p.ValueProvider = new NullAsEmpty(p.ValueProvider, t);
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type type) {
				var c = base.CreateObjectContract(type);
				if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
					c.DefaultCreator = () => FormatterServices.GetUninitializedObject(type);
				return c;
			}

			static bool Supported(Type t) {
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(DateTime)) return true;
				if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
				if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Element(t.GetGenericArguments()[0]);
				// Fields holding a UnityEngine.Object are left out of the JSON, whereas Unity
				// writes them as instance IDs.
				if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
				return t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
			}

			static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Supported(t);
		}

		// Unity writes a null string as "" and a null array or list as [].
		class NullAsEmpty : IValueProvider {
			readonly IValueProvider inner; readonly Type type;
			public NullAsEmpty(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
			public object GetValue(object target) => inner.GetValue(target) ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
			public void SetValue(object target, object value) { inner.SetValue(target, value); }
		}
	}
}
