/*
 * Gives GHSingleton the location of CouponUI's window: the "InputCode" prefab under the shared
 * middle anchor, at a fixed local offset.
 */
using UnityEngine;

public class CouponUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
		}
	}

	public override string PrefabName
	{
		get
		{
			return "InputCode";
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return new Vector3(0f, 0f, -382.1794f);
		}
	}
}
