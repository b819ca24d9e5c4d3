/*
 * Supplies a GHSingletonAttribute with a fixed parent path, the prefab name "AttendEvent" and a
 * local position.
 */
using UnityEngine;

public class AttendEventAttribute :  GHSingletonAttribute
{
	public override string OrigianlPath {
		get {
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}

	public override string PrefabName {
		get {
			return "AttendEvent";
		}
	}
	public override MessageVector3 LocalPosition {
		get {
			return new Vector3 (0.0001066923f, -0.0001066923f, 1000f);
		}
	}
}
