/*
 * Gives a UI object press feedback. Start picks the button or its parent as the target, adds an
 * EventTrigger and registers four pointer handlers. Pressing enlarges the target, and release,
 * exit or click restore unit scale; a click also plays the button sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonsAnimation : MonoBehaviour
{
	private EventTrigger eventTrigger;

	public Boolean animateParent = false;

	private Transform objectToAnimate;

	void Start()
	{
		if (animateParent)
		{
			objectToAnimate = transform.parent;
		}
		else
		{
			objectToAnimate = transform;
		}

		gameObject.AddComponent<EventTrigger>();
		eventTrigger = gameObject.GetComponent<EventTrigger>();

		AddEventTrigger((go) => OnPointerClick(go),EventTriggerType.PointerClick);
		AddEventTrigger((go) => OnPointerExit(go), EventTriggerType.PointerExit);
		AddEventTrigger((go) => OnPointerDown(go), EventTriggerType.PointerDown);
		AddEventTrigger((go) => OnPointerUp(go), EventTriggerType.PointerUp);
	}

	private void AddEventTrigger(Action<GameObject> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		// eventData is dropped, so each handler receives this button's GameObject.
		trigger.AddListener((eventData) => action.Invoke(gameObject));
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			callback = trigger,
			eventID = triggerType
		};

		eventTrigger.triggers.Add(entry);
	}

	private void OnPointerClick(GameObject btn)
	{
		Audio.instance.PlayClip(GameResources.SoundsResources.buttonClickSound, false, false);
		objectToAnimate.localScale = Vector3.one;
	}

	private void OnPointerExit(GameObject btn)
	{
		objectToAnimate.localScale = Vector3.one;
	}

	private void OnPointerUp(GameObject btn)
	{
		objectToAnimate.localScale = Vector3.one;
	}

	private void OnPointerDown(GameObject btn)
	{
		// The scale is taken from the button itself, not the target, so with animateParent and a
		// button scale of 1 the parent becomes 1.2.
		objectToAnimate.localScale = transform.localScale * 1.2f;
	}

}
