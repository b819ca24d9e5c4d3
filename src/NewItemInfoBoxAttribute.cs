/*
 * Overrides GHSingletonAttribute properties to give the NewItemInfoBox prefab's parent path
 * constant, its prefab name and a fixed local position.
 */
using UnityEngine;

public class NewItemInfoBoxAttribute : GHSingletonAttribute
{
	public NewItemInfoBoxAttribute() { }

    public override string OrigianlPath
	{
		get	{ return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
	}

	public override string PrefabName 
	{
		get { return "NewItemInfoBox"; }
	}

	public override MessageVector3 LocalPosition
	{
		// A new Vector3 is built on each read and converted to MessageVector3 through an explicit
		// conversion operator.
		get { return (MessageVector3)new Vector3(232, 0, 0); }
	}
}
