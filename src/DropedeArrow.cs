/*
 * Dropped-item subtype whose setup methods only call the base versions.
 */
using UnityEngine;

public class DropedeArrow : DropedItem {
	#region INI
	void OnAwake() {
		base.OnAwake();
	}
	
	void OnStart() {
		base.OnStart();
	}
	#endregion
}
