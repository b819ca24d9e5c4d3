/*
 * Supplies the parent anchor, the prefab name "GuardianSell" and a local position at effectively
 * the origin for a GHSingleton.
 */
using UnityEngine;

public class GuardianSellUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return MenuContentsUI2MiddleAnchor;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "GuardianSell";
		}
	}
	
	public override MessageVector3 LocalPosition
	{
		get
		{
			return new Vector3(-0.0001599193f, 0.0001599789f, 0.0f);
		}
	}
}
