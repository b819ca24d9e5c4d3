/*
 * Gives the GHSingleton base the parent path, prefab name and local position for the
 * guardian-overlap balloon, under the same parent path as ShortTimeMessage.
 */
using UnityEngine;

public class ShortTimeMessageGuardianOverLapAttribute : GHSingletonAttribute
{
	public ShortTimeMessageGuardianOverLapAttribute()
        {
        }

	public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName { get { return "ShortTimeMessageGuardianOverLap"; } }
	/// <summary>
	/// Returning a Vector3 here relies on an implicit conversion to MessageVector3.
	/// </summary>
	public override MessageVector3 LocalPosition { get { return new Vector3(-0.000104785f, -0.000215292f, -10f); } }
}
