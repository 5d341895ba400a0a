/*
 * Holds the pointer's outer and graphic RectTransforms, which Spinner copies per slice.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinnerPointer : MonoBehaviour {


	public RectTransform rect;
	public RectTransform graphicRect;
}
