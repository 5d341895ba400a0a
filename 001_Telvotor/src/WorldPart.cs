using UnityEngine;

/// <summary>
/// Its Start marks the world ready, so any instantiated part raises the flag.
/// </summary>
public class WorldPart : MonoBehaviour {

		public int id;

		// Use this for initialization
		void Start () {
		    Master.instance.initalizer.worldReady = true;
		}
}
