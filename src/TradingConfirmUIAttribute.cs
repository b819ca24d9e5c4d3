/*
 * Gives fixed placement data for a singleton UI: the scene path of the trading confirm panel, no
 * prefab name, and its local offset.
 */
using UnityEngine;

public class TradingConfirmUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ItemTradingConfirmUI";
		}
	}

	public override string PrefabName
	{
		get
		{
			return null;
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
            return (MessageVector3)new Vector3(0.0f, 0.0f, -1446.005f);
		}
	}
}
