/*
 * One tween stepped by UIAnimator each frame. percent grows by 10 * speed per Update, and once it
 * passes 100 the tween sets finished, hiding or deactivating its ViewController when fading out.
 */
using System;
using UnityEngine;

[Serializable]
public class UITween
{
	public enum TweenType {none, position, zoom, alpha};
	public TweenType type;

	public Vector2 start;
	public RectTransform tweenedObject;
	public Vector2 target;
	public float percent = 0;
	public float speed = 0;
	public bool hide = false;
	public UIViewController ViewController = null;

	public bool finished;
	public bool fadieIn;

	public void Update () {
		if (type == TweenType.position)
		{
			// Lerp clamps percent/100 to 1. With speed 1, the updates at 0, 10 … 100 move the
			// object, and the twelfth, at 110, finishes.
			tweenedObject.anchoredPosition = Vector2.Lerp (start, target, percent/100);

			if (percent <= 100) {
				percent += 10 * speed;
			} else {
				if (ViewController != null) {

					if (!fadieIn)
						ViewController.Hide ();
					
					finished = true;
				} else {
					finished = true;
				}
			}

		} else if (type == TweenType.alpha) {

			if (percent <= 100 && ViewController != null) {
				// percent is raised before alpha is set, so with speed 1 the first frame already
				// shows alpha 0.1.
				percent += speed*10;

				if (ViewController.canvasGroup != null) {
					if (fadieIn)
						ViewController.canvasGroup.alpha = (percent)/100;
					else
						ViewController.canvasGroup.alpha = 1-(percent)/100;
				}
			} else {
				if (ViewController != null) {
					if (!fadieIn)
						ViewController.gameObject.SetActive (false);

					finished = true;
				} else {
					finished = true;
				}
			}

		} else {
			// Handles both zoom and none; the Vector2 result sets scale z to 0.
			tweenedObject.localScale = Vector2.Lerp (start, target, percent/100);

			if (percent <= 100) {
				percent += 10 * speed;
			} else {
				if (ViewController != null) {
					ViewController.Hide();
					// After hiding, the object returns to the scale it started from.
					tweenedObject.localScale = start;
					finished = true;
				} else {
					finished = true;
				}
			}
		}
	}
}
