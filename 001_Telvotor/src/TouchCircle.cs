/*
 * Visual effect that spins and grows an Image while fading its colour to transparent, then
 * destroys its GameObject once alpha falls below 0.001.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchCircle : MonoBehaviour 
{

	public Image image;
	public float speed = 1;
	public float sizespeed = 1;
	void Update () 
	{		
		transform.eulerAngles = new Vector3(0,0,Time.timeSinceLevelLoad*180);
		transform.localScale += Vector3.one*(0.1f+transform.localScale.x*0.01f * 0.05f*Time.deltaTime)/sizespeed;
		
		image.color = Color.Lerp(image.color,new Color32(255,255,255,0),7*speed*Time.deltaTime);
		if(image.color.a < 0.001f)
		{
			Object.Destroy(gameObject);	
		}
	}
}
