/*
 * Supplies singleton placement for the StoryQuestBook prefab: the ContentsUI1 middle-anchor path
 * and a zero local position.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoryQuestBookAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get{ return GHSingletonAttribute.ContentsUI1_MiddleAnchor;} }
	public override string PrefabName { get{ return "StoryQuestBook";} }
	public override MessageVector3 LocalPosition { get {return new Vector3(0f, 0f, 0f);}}
}
