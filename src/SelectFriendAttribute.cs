/*
 * Supplies placement for the SelectFriend singleton popup: its prefab name, the
 * MenuContentsUI2MiddleAnchor parent path, and a local position near the origin with a z of about
 * -179.5.
 */
using UnityEngine;

#region SelectFriendAttribute

public class SelectFriendAttribute : GHSingletonAttribute {
	#region implemented abstract members of UISingleAttribute
	
	public override string OrigianlPath
	{
		get
		{
			return MenuContentsUI2MiddleAnchor ;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "SelectFriend";
		}
	}
	public override MessageVector3 LocalPosition 
	{ 
		get 
		{ 
			return new Vector3(0.0001066327f, -0.0001066923f, -179.4998f);
		} 
	}
	#endregion
}
#endregion
