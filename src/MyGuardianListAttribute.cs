/*
 * Overrides the inherited singleton settings with a fixed parent anchor path, prefab name and
 * local position.
 */
using UnityEngine;

public class MyGuardianListAttribute : GHSingletonAttribute
{
	public MyGuardianListAttribute()
		: base()
	{

	}

	public override string OrigianlPath
	{
		get
		{
			return MenuContentsUI2MiddleAnchor;
		}
	}

	public override string PrefabName
	{
		get
		{
			return "MyGuardianList";
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			// Unity's Vector3 is turned into a MessageVector3 by an explicit cast; only the z
			// offset is nonzero.
			return (MessageVector3)new Vector3(0f, 0f, -619.4991f);
		}
	}
}
