/*
 * Places the NewOptionGV prefab under the menu's middle anchor in Menu mode and under the stage UI
 * root otherwise, at a fixed local position.
 */
using UnityEngine;

public class NewOptionGVAttribute : GHSingletonAttribute
{
	public NewOptionGVAttribute()
	{
	}

	public override string OrigianlPath
	{
		get {
			return (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
				? GHSingletonAttribute.ContentsUI1_MiddleAnchor : GHSingletonAttribute.StageUIRoot;
		}
	}

	public override string PrefabName { get { return "NewOptionGV"; } }
	public override MessageVector3 LocalPosition
	{
		// The Vector3 is converted implicitly to MessageVector3.
		get { return new Vector3(0, -36, -100); }
	}




}
