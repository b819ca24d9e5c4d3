/*
 * Gives GHSingleton the location of CrusaderCompleteWindow: its prefab under the confirm UI's
 * middle anchor, at local z -1000.
 */
using UnityEngine;

public class CrusaderCompleteWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}

	public override string PrefabName
	{
		get
		{
			return "CrusaderCompleteWindow";
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return new Vector3(0f, 0f, -1000f);
		}
	}
}
