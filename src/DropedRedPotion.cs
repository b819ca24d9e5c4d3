/*
 * Dropped item with an empty pickup override, so DropedItem's pickup handling does not run.
 */
using UnityEngine;

public class DropedRedPotion : DropedItem {
	#region INI
	void OnAwake() {
		base.OnAwake();
	}
	
	void OnStart() {
		base.OnStart();
	}
	#endregion
	
	public override void OnPickUpEvent(Player player) {
	}
}
