// Stand-in for UnityEngine.Object: identity, Unity's null semantics, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
namespace UnityEngine {
	public class Object {
		static int lastId;
		int id = ++lastId;
		internal bool dead;
		string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		static bool Alive(Object o) { return (object)o != null && !o.dead; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		internal virtual void Kill() { dead = true; }
		public static void Destroy(Object obj, float t = 0f) { if (obj) StandIn.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.Kill(); }
		public static void DontDestroyOnLoad(Object target) {
			// Any object's GameObject is marked, even one with a parent. Unity keeps only root
			// GameObjects and warns about the rest.
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		internal static IEnumerable<Object> FindAll(Type type) {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.components.Where(type.IsInstanceOfType).Cast<Object>()).ToList();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindAll(typeof(T)).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Clone(original, parent, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Instantiate(original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			return (T)Clone(original, parent, true, t => { t.position = position; t.rotation = rotation; });
		}

		// A hierarchy is cloned as Unity's serializer would: components are new instances whose serialized fields
		// are copied, references into the cloned hierarchy pointing at the clones; then the clone wakes up.
		static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place = null) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) {
				// This is a shallow copy, so reference-type fields such as lists stay shared with
				// the original. Unity's Instantiate copies the serialized fields through its
				// serializer.
				var o = (Object)original.MemberwiseClone();
				o.id = ++lastId;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var copy = go.CloneTree(map);
			foreach (var pair in map.ToList()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			copy.name = go.name + "(Clone)";
			Transform from = go.transform, to = copy.transform;
			if (worldStays) { to.localPosition = from.position; to.localRotation = from.rotation; to.localScale = from.lossyScale; }
			to.SetParent(parent, worldStays);
			place?.Invoke(to);
			foreach (var g in copy.Tree().ToList()) g.Activated(false, g.activeInHierarchy);
			return original is GameObject ? copy : map[original];
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(object) };
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			for (var t = src.GetType(); !core.Contains(t); t = t.BaseType) {
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (stub ? !f.IsNotSerialized : Serialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
			}
		}
		internal static bool Serialized(FieldInfo f) {
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);
		}
		static bool Serializable(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsSerializable && t.Assembly != typeof(object).Assembly;
		}
		static object Copy(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive) return v;
			Object o = v as Object, c;
			if ((object)o != null) return map.TryGetValue(o, out c) ? c : o;
			var t = v.GetType();
			if (v is Array a && a.Rank == 1) {
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++) b.SetValue(Copy(a.GetValue(i), map, depth), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(Copy(e, map, depth));
				return n;
			}
			if (t.IsValueType || !t.IsSerializable || t.Assembly == typeof(object).Assembly || depth > 7) return v;
			var r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
			CopyFields(v, r, map, depth + 1);
			return r;
		}
	}
}
