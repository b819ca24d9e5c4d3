/*
 * Gives the singleton base the folder, prefab name and local position for TalkProcess.
 */
using UnityEngine;

public class TalkProcessAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return "TalkProcess/"; }
	}
	
	public override string PrefabName
	{
		get { return "TalkProcess"; }
	}
	
	// 기존 위치에서 뒤에서 찍도록 한다.
	public override MessageVector3 LocalPosition
	{
		get { return new Vector3(0.0f, 0.0f, -100.0f); }
	}
}
