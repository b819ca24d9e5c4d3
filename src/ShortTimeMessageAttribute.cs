/*
 * Supplies the GHSingleton base with the parent path, prefab name and local position used to place
 * the ShortTimeMessage prefab.
 */
using UnityEngine;

public class ShortTimeMessageAttribute : GHSingletonAttribute
{
	public ShortTimeMessageAttribute()
        {
        }

	public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName { get { return "ShortTimeMessage"; } }
	/// <summary>
	/// Returning a Vector3 here relies on an implicit conversion to MessageVector3.
	/// </summary>
	public override MessageVector3 LocalPosition { get { return new Vector3(-0.0001593232f, -0.0001606941f, -1442.635f); } }
}
