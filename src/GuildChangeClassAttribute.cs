/*
 * Singleton attribute for the guild change-class window; it supplies only a scene path and leaves
 * the prefab name and local position null.
 */
using UnityEngine;
using Client;
using static Server.MsgStruct;

public class GuildChangeClassAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/GuildChangeClass";
		}
	}

	public override string PrefabName
	{
		get
		{
			return null;
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return null;
		}
	}
}
