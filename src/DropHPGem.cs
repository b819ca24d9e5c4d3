/*
 * Gem drop whose Start, OnAwake and OnStart just call base methods.
 */
using UnityEngine;

public class DropHPGem : DropedItem {
	private void Start() {
		base.OnStart();
	}
	
	private void OnAwake() {
		base.OnAwake();
	}
	
	private void OnStart() {
		base.OnStart();
	}

}
