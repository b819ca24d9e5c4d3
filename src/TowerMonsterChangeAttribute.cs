/*
 * Supplies the singleton attribute values for the TowerMonsterChange prefab: the middle anchor
 * path, the prefab name and a zero local position.
 */
using UnityEngine;

/// <summary>
/// 타워 몬스터 환생
/// </summary>
public class TowerMonsterChangeAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return ContentsUI1_MiddleAnchor; } }
	public override string PrefabName { get { return "TowerMonsterChange"; } }
	public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(0.0f, 0.0f, 0.0f); } }
}
