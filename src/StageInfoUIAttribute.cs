/*
 * Supplies singleton placement for the StageInfoUI prefab: the ContentsUI3 middle-anchor path and
 * a local position of z -100.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageInfoUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get{ return GHSingletonAttribute.ContentsUI3_MiddleAnchor;} }
	public override string PrefabName { get{ return "StageInfoUI";} }
	public override MessageVector3 LocalPosition { get {return new Vector3(0f, 0f, -100f);}}
}
