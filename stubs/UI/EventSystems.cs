// Stand-in for UnityEngine.EventSystems: the event system (nothing is ever under the pointer), event data, EventTrigger, handler interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }
		protected virtual void OnEnable() { current = this; }
		protected virtual void OnDisable() { if (current == this) current = null; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { }
		/// <summary>
		/// Always false, unlike Unity, which reports whether the pointer is over a UI object that
		/// raycasting hits.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
	public class BaseEventData {
		public GameObject selectedObject;
		internal BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}
	public enum EventTriggerType { PointerExit = 1, PointerDown, PointerUp, PointerClick }
	public class EventTrigger : MonoBehaviour {
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
		public List<Entry> triggers = new List<Entry>();
	}
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
}
