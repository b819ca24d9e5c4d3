using UnityEngine;

/// <summary>
/// Button shown while a stage restarts automatically; pressing it (or back) stops the repeat.
/// </summary>
public class StopRestartStage : MonoBehaviour
{
	public static StopRestartStage instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void MessageStopAutoRepeat()
	{
		GHGlobal.instance.SetIsStartingAgain(false);
		gameObject.SetActive(false);
	}
}
