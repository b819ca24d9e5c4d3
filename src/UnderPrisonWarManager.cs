using UnityEngine;

/// <summary>
/// Under-prison battle of one floor. It counts the bosses spawned and still alive
/// (ChangeBossCount takes +1 on a spawn, -1 on a death).
/// </summary>
public class UnderPrisonWarManager : MonoBehaviour
{
	public static UnderPrisonWarManager instance;

	public int bossCount;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void ChangeBossCount(int delta)
	{
		bossCount += delta;
		if (bossCount < 0)
			bossCount = 0;
	}
}
