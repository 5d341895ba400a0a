// Stand-in for UnityEngine.GameObject: components, active state and the list of live objects.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
	public sealed class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		/// <summary>
		/// Any string is accepted and kept, and CompareTag below only compares strings. Unity
		/// throws when a tag missing from its tag list is assigned or compared.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Transform()) { }
		GameObject(string name, Transform t) {
			this.name = name;
			all.Add(this);
			t.go = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string tag) { return this.tag == tag; }
		public void SetActive(bool value) { if (value != active) Toggle(() => active = value); }

		// Runs a change to the hierarchy, then sends OnEnable/OnDisable (and a first Awake) where activeInHierarchy flipped.
		internal void Toggle(Action change) {
			var tree = Tree().ToList();
			var was = tree.Select(g => g.activeInHierarchy).ToList();
			change();
			for (int i = 0; i < tree.Count; i++) tree[i].Activated(was[i], tree[i].activeInHierarchy);
		}
		internal void Activated(bool was, bool now) {
			if (dead || was == now) return;
			foreach (var m in components.OfType<MonoBehaviour>().ToList())
				if (now) m.Wake(); else m.Sleep();
		}
		internal IEnumerable<GameObject> Tree() { return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree())); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			var c = Add(type);
			if (activeInHierarchy) (c as MonoBehaviour)?.Wake();
			return c;
		}
		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (c is Transform t) { t.TakeOver(transform); components[0] = t; } else components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map) {
			var copy = new GameObject(name, (Transform)Activator.CreateInstance(transform.GetType(), true)) { active = active, tag = tag, layer = layer };
			Transform from = transform, to = copy.transform;
			to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
			map[this] = copy;
			map[from] = to;
			foreach (var c in components.Skip(1)) {
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = copy;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (var ch in from.children) ch.gameObject.CloneTree(map).transform.Attach(to);
			return copy;
		}

		internal override void Kill() {
			if (dead) return;
			bool on = activeInHierarchy;
			foreach (var m in components.OfType<MonoBehaviour>().ToList()) m.Die(on);
			foreach (var c in transform.children.ToList()) c.gameObject.Kill();
			transform.Attach(null);
			all.Remove(this);
			foreach (var c in components) c.dead = true;
			dead = true;
		}
	}
}
