/*
 * Gives the AwakeningReady prefab's singleton its shared menu middle-anchor parent and a fixed
 * local offset.
 */
using UnityEngine;


public class AwakeningReadyAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "AwakeningReady"; } }

    #region 내용입니다.
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(0f, -4.577637e-05f, -619.6201f); } }     
    #endregion
}
