/*
 * Supplies the GHSingletonAttribute settings: the RandomShop prefab, placed under the middle menu
 * anchor at local position (0, 0, -100).
 */
using UnityEngine;


public class RandomShopAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuContentsUIMiddleAnchor ;
		}
	}
	
	public override string PrefabName										{	get{	return "RandomShop";}	}
	public override MessageVector3 LocalPosition 							{	get{    return new Vector3( 0, 0, -100 );	}	}
}
