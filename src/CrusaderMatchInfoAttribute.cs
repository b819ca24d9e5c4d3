/*
 * Gives GHSingleton the CrusaderMatchInfo prefab and the shared middle-anchor path, with no local
 * position override.
 */
using UnityEngine;

public class CrusaderMatchInfoAttribute : GHSingletonAttribute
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
			return "CrusaderMatchInfo";
		}
	}
}
