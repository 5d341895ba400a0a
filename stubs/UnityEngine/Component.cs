// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages, coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		internal override void Kill() {
			// A Transform is never removed; Unity likewise refuses to destroy one, but it logs an
			// error, which this stub does not.
			if (dead || this is Transform) return;
			(this as MonoBehaviour)?.Die(go.activeInHierarchy);
			go.components.Remove(this);
			dead = true;
		}
	}

	public class Behaviour : Component {
		internal bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (value == on) return;
				on = value;
				var m = this as MonoBehaviour;
				if (m != null && m.awoken && go.activeInHierarchy) StandIn.Call(m, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal void Wake() {
			if (!awoken) { awoken = true; StandIn.Call(this, "Awake"); }
			if (on && this && go.activeInHierarchy) StandIn.Call(this, "OnEnable");
		}
		internal void Sleep() {
			if (awoken && on) StandIn.Call(this, "OnDisable");
			StopAllCoroutines();
		}
		internal void Die(bool active) {
			if (active) Sleep();
			if (awoken) StandIn.Call(this, "OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null) {
			return Coroutine.Start(this, (IEnumerator)StandIn.Call(this, methodName, value == null ? new object[0] : new[] { value }), methodName);
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(System.Func<Coroutine, bool> which) {
			foreach (var c in Coroutine.running.Where(c => c.owner == (object)this && which(c)).ToList()) c.Stop();
		}

		class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		public void Invoke(string methodName, float time) { invokes.Add(new Invocation { owner = this, method = methodName, at = Time.time + time }); }
		public void CancelInvoke() { invokes.RemoveAll(p => p.owner == (object)this); }
		internal static void RunInvokes() {
			foreach (var p in invokes.Where(p => p.at <= Time.time).ToList()) { invokes.Remove(p); if (p.owner) StandIn.Call(p.owner, p.method); }
		}
	}
}
