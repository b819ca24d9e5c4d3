/*
 * Update prompt that stores a URL to open in MessageOpenURL and rewrites "AppStore" to "Google
 * Play" in its dialogue text.
 */
using UnityEngine;

public class AlertWindowUpdate : MonoBehaviour {

	public static AlertWindowUpdate instance;
	
	// Use this for initialization
	void Awake () 
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	string newAppURL = string.Empty;
	/// <summary>
	/// The dialogue is found by its full hierarchy path; if it is missing, only the URL is stored.
	/// </summary>
	public void SetAppURL(string newURL)
	{
		newAppURL = newURL;
		GameObject dialogue = GameObject.Find("AlertWindowUpdate/Camera/Anchor/Panel/Dialogue");
		if(dialogue != null)
		{
			textMesh = dialogue.GetComponent<TextMesh>();
			textMesh.text = textMesh.text.Replace("AppStore", "Google Play");
		}
	}


	void MessageOpenURL()
	{
		Application.OpenURL(newAppURL);
	}


	TextMesh textMesh;
	/// <summary>
	/// Repeats the rewrite every frame, so dialogue text set after SetAppURL is also rewritten.
	/// </summary>
	void Update()
	{
		GameObject dialogue = GameObject.Find("AlertWindowUpdate/Camera/Anchor/Panel/Dialogue");
		if(dialogue != null)
		{
			textMesh = dialogue.GetComponent<TextMesh>();
			textMesh.text = textMesh.text.Replace("AppStore", "Google Play");
		}
	}
}
