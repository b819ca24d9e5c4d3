/*
 * Gives the singleton base the parent path, the prefab name and a position 200 units above center
 * for ToastMessage.
 */
using UnityEngine;

/// <summary>
/// 팝업 SingletonAttribute
/// </summary>
public class ToastMessageAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return "GHGlobal/ServerUI/Camera/Panel/CenterAnchor"; }
	}
	
	public override string PrefabName
	{
		get { return "ToastMessage"; }
	}
	
	public override MessageVector3 LocalPosition
	{
		get { return new Vector3(0.0f, 200.0f, 0.0f); }
	}
}
