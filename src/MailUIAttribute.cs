/*
 * Supplies the singleton base with the Mail prefab's parent anchor, prefab name and local
 * position, which is z -100.
 */
using UnityEngine;
using Server;

public class MailUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {get{return GHSingletonAttribute.MenuContentsUIMiddleAnchor;}}
	public override string PrefabName {get{return "Mail";}}
	public override MessageVector3 LocalPosition
	{
		get{
			return new MessageVector3(0f, 0f, -100f);
		}
	}
}
