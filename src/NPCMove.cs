/*
 * Extends GHMouseMove's start-up with a debug log and declares an empty Update.
 */
using UnityEngine;

public class NPCMove : GHMouseMove
{
	protected override void OnStart()
	{
		base.OnStart();
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("OnStart");
		}
	}

	private void Update()
	{
	}
}
