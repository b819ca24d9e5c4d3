/*
 * Supplies the parent anchor path, the prefab name and the local position that configure the
 * SharedBossInfo singleton window.
 */
using UnityEngine;
using Data;

public class SharedBossInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
	}

	public override string PrefabName
	{
		get { return "SharedBossInfo"; }
	}

	public override MessageVector3 LocalPosition
	{
		get { return (MessageVector3)new Vector3(0f, 0.0001144409f, -91.85324f); }
	}
}
