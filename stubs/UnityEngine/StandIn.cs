// The stand-in's own entry (not a Unity API): the frame loop, scene loads and the scene helper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
	public static class StandIn {
		public static string loadedSceneName = "";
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
			loadedSceneName = "";
			sceneToLoad = null;
			Time.time = Time.deltaTime = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
		}

		// Builds what a scene would hold: a GameObject with a T whose null serialized GameObject/Component
		// fields are filled with blank child objects named after the fields (one level deep). Built objects
		// carry a RectTransform, so UI scripts find theirs; it behaves as a Transform otherwise.
		public static T Build<T>(string name = null) where T : Component { return (T)Build(typeof(T), name); }
		public static Component Build(Type type, string name = null) {
			var go = new GameObject(name ?? type.Name);
			go.Add(typeof(RectTransform));
			var c = go.Add(type);
			for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var ft = f.FieldType;
					if (f.GetValue(c) != null || !Object.Serialized(f) || ft.IsAbstract || ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
					var blank = new GameObject(f.Name);
					blank.Add(typeof(RectTransform));
					blank.transform.SetParent(go.transform, false);
					f.SetValue(c, ft == typeof(GameObject) ? (object)blank : blank.GetComponent(ft) ?? blank.AddComponent(ft));
				}
			(c as MonoBehaviour)?.Wake();
			return c;
		}
	}
}
