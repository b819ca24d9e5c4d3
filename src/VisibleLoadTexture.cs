using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Item icon visibility test
/// </summary>
public class VisibleLoadTexture : MonoBehaviour
{
	public bool						visible;

	public DelayedLoadTexture		delayedLoadTexture { get; set; }

	/// <summary>
	/// Leaving the screen drops the pending icon load, so only visible items use the load queue.
	/// </summary>
	private void OnBecameInvisible()
	{
		visible = false;

		GHGlobal.delayedLoadIconQueue.Remove(delayedLoadTexture);
	}

	private void OnBecameVisible()
	{
		visible = true;

		StartCoroutine(LoadTexture());
	}
	
	/// <summary>
	/// Waits until a texture is assigned and gives up if the item leaves the screen first, so
	/// nothing is queued for an item that is not visible.
	/// </summary>
	private IEnumerator LoadTexture()
	{
		// Queue the icon for loading once the item is visible

		while (delayedLoadTexture == null)
		{
			if (!visible)
			{
				yield break;
			}

			yield return null;
		}

		GHGlobal.delayedLoadIconQueue.Add(delayedLoadTexture);
	}
}
