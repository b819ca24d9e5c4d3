/*
 * Gives the boss detail popup singleton its parent anchor path, prefab name and fixed local
 * position.
 */
using UnityEngine;

public class BossRaidBossDetailInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		get { return MenuContentsUI2MiddleAnchor; }
	}

	public override string PrefabName 
	{
		get { return "BossRaidBossDetailInfo"; }
	}
	public override MessageVector3 LocalPosition 
	{
		get { return (MessageVector3)new UnityEngine.Vector3(0.0001268387f, 0f, -91.84737f); }
	}	
}
