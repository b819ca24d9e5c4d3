using UnityEngine;

/// <summary>
/// 커스텀 스폰 포지션 클래스
/// </summary>
[System.Serializable]
public class CustomSpawnPosition
{
    public FromSpawnType spawnType;
    /// <summary>
    /// Defaults used when the inspector value is left unchanged.
    /// </summary>
    public int index = 101;//Default value
    public float distance = 5f;//Default value

    public enum FromSpawnType
    {
        FromPlayer = 0,
        FromBoss = 1,
    }
}
