using UnityEngine;

public class prime31TestTemp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void MessageShowWebView()
	{
		Debug.Log ("MessageShowWebView");

		// Opens the notice page in the Etcetera Android web view.
		EtceteraAndroid.showWebView ("http://203.0.113.10/ghnotice/"); 
	}
}
