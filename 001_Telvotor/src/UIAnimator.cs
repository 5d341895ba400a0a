/*
 * Runs queued UITweens each frame. AddTween records the starting position or scale and queues a
 * tween, and Update steps each unfinished tween and drops the finished ones. AddButtonAnimations
 * gives every Button under an object a ButtonsAnimation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimator : MonoBehaviour
{
	public  List<UITween> tweens;

	public void AddButtonAnimations (GameObject obj)
	{
		Button[] btns = obj.GetComponentsInChildren<Button> ();

		foreach (Button btn in btns)
		{
			btn.gameObject.AddComponent<ButtonsAnimation> ();
		}
	}

	void Update ()
	{
		if (tweens.Count != 0)
		{
			for (int i = 0; i < tweens.Count; i++)
			{
				if (!tweens[i].finished)
				{
					tweens[i].Update();
				}
				else
				{
					// After RemoveAt, the next tween shifts into slot i and the loop moves past
					// it, so that tween steps on the following frame.
					tweens.RemoveAt(i);
				}
			}
		}
	}

	public void AddTween (RectTransform trans, Vector2 target, UITween.TweenType type, float speed, UIViewController ViewController = null, bool fadein = true)
	{
		UITween temporaryTween = new UITween();

		temporaryTween.tweenedObject = trans;
		temporaryTween.target = target;
		temporaryTween.speed = speed;
		temporaryTween.type = type;
		temporaryTween.ViewController = ViewController;
		temporaryTween.fadieIn = fadein;


		if (type == UITween.TweenType.position)
		{
			temporaryTween.start = trans.anchoredPosition;
		} else {
			// localScale loses its z here; zoom and alpha tweens both start from scale.
			temporaryTween.start = trans.localScale;
		}

		tweens.Add(temporaryTween);
	}
}
