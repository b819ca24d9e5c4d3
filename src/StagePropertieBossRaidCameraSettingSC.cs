using UnityEngine;

//BossRaid의 카메라 동작을 위한 정보
public class StagePropertieBossRaidCameraSettingSC : MonoBehaviour
{
    /// <summary>
    /// Clip the camera plays when the boss appears, assigned through the Unity inspector.
    /// </summary>
    public AnimationClip cameraBossAppearClip;
}
