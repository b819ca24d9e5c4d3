/*
 * Placement of the gem option change window: parent anchor path, prefab name and local position.
 */
using UnityEngine;


public class ChangeGemOptionWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }

    public override string PrefabName { get { return "ChangeGemOptionWindow"; } }

    public override MessageVector3 LocalPosition { get { return new MessageVector3( 0 , 0 , -633.3833f ); } }
}
