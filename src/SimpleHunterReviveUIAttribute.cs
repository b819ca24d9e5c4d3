/// <summary>
/// Tells the GHSingleton base where to place the SimpleHunterReviveUI prefab: under the stage UI's
/// middle anchor, at z -200.
/// </summary>
public class SimpleHunterReviveUIAttribute : GHSingletonAttribute
{
	public SimpleHunterReviveUIAttribute()
        {
        }

	public override string PrefabName{ get { return "SimpleHunterReviveUI"; } }
	public override string OrigianlPath { get { { return "StageUIRoot/Camera/Panel/MiddleAnchor"; } }}
	public override MessageVector3 LocalPosition { get { return new UnityEngine.Vector3(0, 0, -200); } }
}
