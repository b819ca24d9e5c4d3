/*
 * Gives the GuildWarResult singleton its prefab name, the MenuContentsUI2MiddleAnchor path, a
 * fixed local position and a uniform local scale.
 */
using UnityEngine;

public class GuildWarResultAttribute : GHSingletonAttribute 
{
	public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }

	public override string PrefabName { get { return "GuildWarResult"; } }
	
	public override MessageVector3 LocalPosition { get { return new Vector3(0.00009555244f, 0.00009322166f, 22.22519f); } }
	
	public override MessageVector3 LocalScale { get { return new Vector3(0.8888313f, 0.8888313f, 0.8888313f); } }
}
