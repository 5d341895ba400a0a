/*
 * A MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine;

using UnityEngine.SceneManagement;

public class MoviePlayer : MonoBehaviour
{
	void Start()
	{}

	void Update()
	{}
}
