/*
 * Dropped item whose methods only pass through to DropedItem, including the full pickup coroutine.
 */
using UnityEngine;

public class DropedMagicBook : DropedItem {
	#region INI
	void OnAwake() {
		base.OnAwake();
	}
	
	void OnStart() {
		base.OnStart();
	}
	#endregion
	
	public override void OnPickUpEvent(Player player) {
		base.OnPickUpEvent(player);
	}
}
