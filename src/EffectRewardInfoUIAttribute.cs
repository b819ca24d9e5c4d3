/*
 * Gives the parent path, prefab name and local placement used to create the reward info UI
 * singleton.
 */
using UnityEngine;

public class EffectRewardInfoUIAttribute : GHSingletonAttribute {
    public override string OrigianlPath => "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
    public override string PrefabName => "EffectRewardInfoUI";
    public override MessageVector3 LocalPosition => new Vector3(0, 0, -1000);
    public override MessageVector3 LocalScale => Vector3.one;
}
