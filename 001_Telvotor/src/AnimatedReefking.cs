/*
 * Bobs reefKingRect while shown. Show activates the object and starts a coroutine that sets the
 * position from Time.time, waits 1/frameRate seconds and then starts a fresh copy of itself. Hide
 * stops both the string-started first run and the latest copy kept in kingAnimation.
 */
using System.Collections;
using UnityEngine;

public class AnimatedReefking : MonoBehaviour
{
	public RectTransform reefKingRect;

	private Coroutine kingAnimation;

	private float animationSpeedX = 0.1f;
	private float animationSpeedY = 0.3f;
	private Vector2 maxPosDiff = new Vector2(2, 10);
	public float frameRate = 30;

	public void Show()
	{
		this.gameObject.SetActive(true);
		kingAnimation = StartCoroutine("ReefKingAnimation");
	}
	
	public void Hide()
	{
		StopCoroutine("ReefKingAnimation");
		if (kingAnimation != null)
			StopCoroutine(kingAnimation);
	}

	IEnumerator ReefKingAnimation()
	{
		// MapValue turns eased value v into (v + s) / (2s). With s = 0.1, v from 0 to 1 gives 0.5
		// to 5.5, so x moves between 1 and 11 units.
		float changeX = MapValue (EaseInOut(Mathf.PingPong(Time.time * animationSpeedX, 1)), -animationSpeedX, animationSpeedX, 0, 1);
		float changeY = MapValue (EaseInOut(Mathf.PingPong(Time.time * animationSpeedY, 1)), -animationSpeedY, animationSpeedY, 0, 1);

		reefKingRect.anchoredPosition = new Vector2(maxPosDiff.x * changeX, maxPosDiff.y * changeY);

		yield return new WaitForSeconds(1/frameRate);

		kingAnimation = StartCoroutine(ReefKingAnimation());
	}

	static float EaseInOut(float t)
	{
		return t < 0.5 ? 2 * t * t : -1 + (4 - 2 * t) * t;
	}

	static float MapValue(float value, float from1, float to1, float from2, float to2)
	{
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}
}
