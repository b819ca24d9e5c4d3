/*
 * Supplies fixed settings for a GHSingletonAttribute subclass: a scene path, the prefab name
 * "RewardConfirm", and a local position.
 */
using UnityEngine;

public class RewardConfirmAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
    public override string PrefabName { get { return "RewardConfirm"; } }
    /// <summary>
    /// A Vector3 is returned through the MessageVector3 type, so this relies on an implicit
    /// conversion between them.
    /// </summary>
    public override MessageVector3 LocalPosition { get { return new Vector3(0, 0, -1000); } }

}
