using UnityEngine;

public class ArenaMatchingUIAttribute : GHSingletonAttribute
{
	public ArenaMatchingUIAttribute() {}

	//! 이 UI 클래스에서 prefab의 path와 name을 반환합니다.
	public override string OrigianlPath { get { return GHSingletonAttribute.ContentsUI1_MiddleAnchor; } }
	public override string PrefabName { get {return "ArenaMatchingUI";} }
}
