/*
 * Base spawner: Awake calls the virtual OnAwake, and GetMonsterList returns null unless a subclass
 * overrides it.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour {
	void Awake()
	{
		OnAwake ();
	}

	protected virtual void OnAwake()
	{
	
	}

	public virtual GlobalData.MonsterAttribute GetMonsterList()
	{
		return null;
	}

};
