using UnityEngine;

public class PlayTime : MonoBehaviour {

	private float startTime;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Elapsed seconds divided by 60 give whole minutes, so 125 seconds shows as 2:05.00.
		int sec  	= (int)(-(startTime - Time.time) /60.0f);
		float min 	= -(startTime - Time.time) % 60.0f;
		GetComponent<GUIText>().text = sec.ToString() + ":" + min.ToString("00.00");
	}
}
