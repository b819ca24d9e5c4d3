// Stand-in for the "Unity Log Viewer" asset (Reporter): the in-game log overlay; the log already goes to the console, so it draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public static Reporter instance { get; private set; }

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void OnGUIDraw()
	{
	}
}
