/*
 * Supplies the GemInfoBox singleton's placement data: its parent anchor path, prefab name and a
 * fixed local position.
 */
using UnityEngine;
using Client;


public class GemInfoBoxAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
		}
	}
	
	public override string PrefabName {
		get {
			return "GemInfoBox";
		}
	}
	
	
	public override MessageVector3 LocalPosition {
		get {
			return new Vector3(  182.0472f, 0.0001599789f, -50f );
		}
	}
	
	
	
	
}
