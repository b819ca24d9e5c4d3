/*
 * Tells the singleton base which gem inventory prefab to load, the anchor path it goes under, and
 * its local position.
 */
using UnityEngine;

public class GemInventoryUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
		}
	}

	public override string PrefabName
	{
		get
		{
			return "GemInventory";
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return (MessageVector3)new Vector3(-0.0001599193f, -5.002735f, 0f);
		}
	}
}
