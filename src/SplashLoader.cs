using UnityEngine;
using System.Collections;

public class SplashLoader : MonoBehaviour {

	public GUITexture bg;

	// Use this for initialization
	void Start () {
		// Stretches the background to the full screen size at start.
		bg.pixelInset = new Rect (0, 0, Screen.width, Screen.height);
		StartCoroutine (LoadMenu ());
	}

	IEnumerator LoadMenu ()
	{
		// The splash stays four seconds before the menu scene loads.
		yield return new WaitForSeconds (4.0f);
		Application.LoadLevel ("Menu");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
