/*
 * Overrides give the RoyalInfo prefab name and its anchor path.
 */
using UnityEngine; 

public class RoyalInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return  ContentsUI1_MiddleAnchor; } }
	public override string PrefabName { get { return  "RoyalInfo"; } }
}
