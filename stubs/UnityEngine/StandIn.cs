// The stand-in's own entry (not a Unity API): the frame loop (with the physics' trigger messages), scene loads and the scene helper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
	public static class StandIn {
		public static string loadedSceneName = "";
		// Scenes are not written: the host builds what the scene of this name (or build index) holds, as Unity loads it.
		public static Action<string> sceneBuilder;
		static string sceneToLoad;
		static AsyncOperation sceneLoad;
		internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Calls a message on the concrete type by name, private ones too; an exception is logged.
		internal static object Call(MonoBehaviour b, string name, params object[] args) {
			var key = (b.GetType(), name, args.Length);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(b, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		static MonoBehaviour[] Scripts() { return GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray(); }
		static void Send(string message, bool start = false) {
			foreach (var b in Scripts())
				if (b && b.on && b.go.activeInHierarchy && b.started != start) {
					b.started = true;
					var r = Call(b, message);
					if (start && r is IEnumerator) b.StartCoroutine((IEnumerator)r);
				}
		}

		public static void Step(float deltaTime) {
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.timeSinceLevelLoad += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Send("Start", true);
			Send("FixedUpdate");
			Triggers();
			Send("Update");
			Coroutine.Tick(false);
			MonoBehaviour.RunInvokes();
			Send("LateUpdate");
			Send("OnGUI");
			Coroutine.Tick(true);
			foreach (var d in doomed.Where(d => d.Value <= Time.time).ToList()) { doomed.Remove(d); d.Key.Kill(); }
			if (sceneToLoad == null) return;
			foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.keep).ToList()) g.Kill();
			loadedSceneName = sceneToLoad;
			sceneToLoad = null;
			Time.timeSinceLevelLoad = 0;
			sceneLoad.progress = 1;
			sceneLoad.isDone = true;
			sceneBuilder?.Invoke(loadedSceneName);
		}
		// Unity's physics: OnTriggerEnter goes to the scripts of both objects, with the other's collider, when
		// an enabled collider comes within an enabled SphereCollider's radius (a CharacterController reaches
		// out by its own), radii scaled as the objects are; once, until the two have parted.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static void Triggers() {
			var colliders = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a.go == b.go || !(a is SphereCollider || b is SphereCollider)
						|| Vector3.Distance(a.transform.position, b.transform.position) > Reach(a) + Reach(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (var s in a.go.components.OfType<MonoBehaviour>().ToArray()) Call(s, "OnTriggerEnter", b);
					foreach (var s in b.go.components.OfType<MonoBehaviour>().ToArray()) Call(s, "OnTriggerEnter", a);
				}
			touching = now;
		}
		static float Reach(Collider c) {
			Vector3 scale = c.transform.lossyScale;
			float radius = c is SphereCollider ? ((SphereCollider)c).radius : c is CharacterController ? ((CharacterController)c).radius : 0;
			return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
		}
		// The load happens at the end of the next Step, as Unity loads at the end of the frame.
		public static AsyncOperation LoadScene(string name) {
			sceneToLoad = name;
			return sceneLoad = new AsyncOperation();
		}
		public static void Pause(bool paused) { foreach (var b in Scripts()) if (b.go.activeInHierarchy) Call(b, "OnApplicationPause", paused); }
		public static void Quit() { foreach (var b in Scripts()) if (b.go.activeInHierarchy) Call(b, "OnApplicationQuit"); }
		public static void Reset() {
			foreach (var g in GameObject.all.ToList()) g.Kill();
			GameObject.all.Clear();
			Coroutine.running.Clear();
			doomed.Clear();
			touching.Clear();
			prefabs.Clear();
			loadedSceneName = "";
			sceneToLoad = null;
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
		}

		// Builds what a scene would hold: a GameObject with a T whose null serialized GameObject/Component
		// fields are filled with blank child objects named after the fields; with depth > 1 the game's own
		// blank components get theirs filled too, as a prefab holds them (depth 1: the T's fields only;
		// the blanks' lists and [Serializable] objects come empty all the same).
		// Built objects carry a RectTransform, so UI scripts find theirs; it behaves as a Transform otherwise.
		// wire sets the references the scene holds to its other objects, before the blanks fill the rest.
		public static T Build<T>(string name = null, Transform parent = null, int depth = 1, Action<T> wire = null) where T : Component {
			return (T)Build(typeof(T), name, parent, depth, wire == null ? null : (Action<Component>)(c => wire((T)c)));
		}
		public static Component Build(Type type, string name = null, Transform parent = null, int depth = 1, Action<Component> wire = null) {
			var go = new GameObject(name ?? type.Name);
			go.Add(typeof(RectTransform));
			go.transform.SetParent(parent, false);
			var c = go.Add(type);
			wire?.Invoke(c);
			Fill(c, c.transform, depth);
			foreach (var g in go.Tree().Reverse().ToList()) g.Activated(false, g.activeInHierarchy);
			return c;
		}
		// Unity's serializer leaves no list, array or [Serializable] class null, nested ones too: they come empty,
		// their GameObject/Component fields filled as the component's own.
		static void Fill(object c, Transform owner, int depth, int nesting = 0) {
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var ft = f.FieldType;
					if (!Object.Serialized(f) || ft.IsAbstract) continue;
					var v = f.GetValue(c);
					if (v == null && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string)) f.SetValue(c, v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
						: ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ft, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(ft));
					if (v != null && ft.IsClass && !ft.IsArray && !ft.IsGenericType && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string) && nesting < 3) Fill(v, owner, depth, nesting + 1);
					if (v != null || depth < 1 || ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
					var blank = new GameObject(f.Name);
					blank.Add(typeof(RectTransform));
					blank.transform.SetParent(owner, false);
					v = ft == typeof(GameObject) ? (object)blank : blank.GetComponent(ft) ?? blank.Add(ft);
					f.SetValue(c, v);
					if (v is MonoBehaviour m && m.GetType().Assembly != typeof(StandIn).Assembly) Fill(m, m.transform, depth - 1);
				}
		}

		// Unity's Resources prefabs are not written: one is built (as Build does) on an inactive shelf out of
		// the scene, asleep, and Resources.Load(path) finds it until Reset.
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static GameObject shelf;
		// An AssetBundle holds the prefab built at "AssetBundles/<bundle name>".
		public static T Prefab<T>(string path, int depth = 1) where T : Component {
			if (!shelf) { shelf = new GameObject("Prefabs") { keep = true }; shelf.SetActive(false); }
			var c = Build<T>(path.Substring(path.LastIndexOf('/') + 1), shelf.transform, depth);
			prefabs[path] = c.gameObject;
			return c;
		}
	}
}
