/*
 * Boss raid settings exposed through a static instance that Awake sets and OnDestroy clears.
 */
using UnityEngine;

public class BossRaidOption : MonoBehaviour
{
    public static BossRaidOption instance;
    public bool lookAtTransformPostion = false;
    public AnimationClip openingCameraBossAppearClip;
    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
