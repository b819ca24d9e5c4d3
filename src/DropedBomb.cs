/*
 * Dropped-item subtype whose OnStart only defers to DropedItem's OnStart.
 */
using UnityEngine;

public class DropedBomb : DropedItem {
	protected override void OnStart()
	{
		base.OnStart ();
	}
}
