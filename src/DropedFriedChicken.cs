/*
 * Dropped item whose pickup adds addHP straight to the player instead of running DropedItem's
 * pickup coroutine.
 */
using UnityEngine;

public class DropedFriedChicken : DropedItem {

	public float addHP = 100 ;

	void OnAwake() {
		base.OnAwake();
	}

	void OnStart() {
		base.OnStart();	
	}

	public override void OnPickUpEvent(Player player) {
		player.AddHP(addHP);
	}
}
