/*
 * Supplies the reward window's prefab name and its menu middle-anchor placement path through the
 * two overridden properties.
 */
using UnityEngine;

public class GetRewardWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuUIMidleAnchor;
		}
	}

	public override string PrefabName
	{
		get
		{
			return "GetRewardWindow";
		}
	}
}
