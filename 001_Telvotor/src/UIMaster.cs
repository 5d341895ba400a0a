/*
 * Abstract base for a scene's UI root that holds canvas, scaler and UIAnimator references. On
 * Start it makes itself the master of each UIViewController in ViewControllers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIMaster : MonoBehaviour {

	public RectTransform rect;
	public Canvas canvas;
	public CanvasScaler scaler;
	public Event eventSystem;
	public UIAnimator animator;
	[SerializeField]
	GameObject[] ViewControllers;

	public virtual void Start () {
		SetMasterToViewControllers ();
	}

	public virtual void SetMasterToViewControllers () {
		
		foreach (GameObject vc in ViewControllers) {
			
			// Each entry needs a UIViewController component, or GetComponent returns null and this
			// line throws.
			vc.gameObject.GetComponent<UIViewController> ().master = this;
		}

	}


	GameObject CreateViewController (UnityEngine.Object prefab) {
		GameObject viewController = Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
		// Parents the new instance under the canvas, keeping its world position.
		viewController.GetComponent <RectTransform> ().SetParent (canvas.transform);
		return viewController;
	}
	void InitAnimator () {
		animator = gameObject.AddComponent <UIAnimator> ();

	}
}
