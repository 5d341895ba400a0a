/*
 * Holds a RectTransform reference; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICell : MonoBehaviour {
    public RectTransform rectTransform;

    void Start () {
    }

    void Update () {
    }
}
