/*
 * Places up to spawnCount monsters around this point. A spawner survives OnAwake only when its
 * SpawnerKind matches the game mode, and it joins a static list whose index serves as its ID in
 * network messages. StartSpawn runs one SpawnGoblin per monster. Offline, each one waits a random
 * delay and for room under the monster cap, then calls ReceiveSpawnMessage itself. In network mode
 * it sends a stage event, and the reply comes back through OnReceiveSpawnMessage, which finds the
 * spawner by index. ReceiveSpawnMessage seeds Random so that every client picks the same position,
 * then shows the spawn effect, and LoadMonster creates and configures the monster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpawnPoint : MonsterSpawner
{
	protected FightArea fightArea;
	public int monsterID;
	public bool isBoss;
	public bool surpriseMonster;
	GlobalData.MonsterAttribute monsterAttribute;
	/// <summary>
	/// Each list index is the spawner ID used by OnReceiveSpawnMessage. OnDestroy sets the list to
	/// null when the last spawner leaves, so readers check for null and OnAwake recreates it.
	/// </summary>
	public static List<SpawnPoint> SpawnMonsterPoints = new List<SpawnPoint>();	
	public float startSpawnTime;
	public float endSpawnTime = 1.0f;
	public int spawnCount = 1;
	public float spawnRange = 2f;
	public bool useToonShader;
	protected WarpGate rootWarpGate;
	protected Shader toonShader;
	public Color toonEdgeColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
	public float scale = 1f;
	/// <summary>
	/// Lets OnAwake run its body only once per instance.
	/// </summary>
	bool excuteAwake;
	int networkID;
	bool isAbleRegen = true;

	//동기화 몬스터 소환시 
	public static int waitSpawnCount = 0;
	/// <summary>
	/// In network mode this holds each spawn between receiving the message and the end of the
	/// effect delay, in a byte-convertible form.
	/// </summary>
	public static List<IngSpawnMonsterInfo> ingSpawnMonsterInfo = new List<IngSpawnMonsterInfo>();
	public class IngSpawnMonsterInfo : IByteConvertable
	{
		public int spawnPointID;
		public int randomSeed;
		public long monsterNetworkID;

		public IngSpawnMonsterInfo()
		{
		}
		public IngSpawnMonsterInfo(int _spawnPointID, int _randomSeed, long _monsterNetworkID)
		{
			spawnPointID = _spawnPointID;
			randomSeed = _randomSeed;
			monsterNetworkID = _monsterNetworkID;			
		}

		public byte[] ToByte()
		{
			return AddMemoryStream(new System.IO.MemoryStream()).ToArray();
		}

		/// <summary>
		/// Writes spawnPointID, then randomSeed, then monsterNetworkID, using BitConverter's native
		/// byte order. ByteToClass must read the fields back in this same order.
		/// </summary>
		public System.IO.MemoryStream AddMemoryStream(System.IO.MemoryStream s)
		{
			TG.AddMemoryStream(s, System.BitConverter.GetBytes(spawnPointID));
			TG.AddMemoryStream(s, System.BitConverter.GetBytes(randomSeed));
			TG.AddMemoryStream(s, System.BitConverter.GetBytes(monsterNetworkID));
	
			return s;
		}

		public int ByteToClass(byte[] byteData, ref int bytePosition)
		{
			spawnPointID = TG.ByteToint(byteData, ref bytePosition);
			randomSeed = TG.ByteToint(byteData, ref bytePosition);
			monsterNetworkID = TG.ByteToENTITY_ID(byteData, ref bytePosition);

			return bytePosition;
		}
	}
	
	public float GetSumMonsterHP()
	{
		if (monsterAttribute==null)
		{
			return 0;
		}

		// For example, HpMax 500 with spawnCount 3 gives 1500. The result is 0 until GetPrefabName
		// has found the attribute.
		return monsterAttribute.HpMax * spawnCount;
	}

	void Awake()
	{
		OnAwake();
	}

	void OnDestroy()
	{
		if (SpawnMonsterPoints != null)
		{
			SpawnMonsterPoints.Remove(this);

			if (SpawnMonsterPoints.Count == 0)
			{
				SpawnMonsterPoints.Clear();
				SpawnMonsterPoints = null;
			}
		}
	}

	public enum SpawnerType { Stage, StageRaid, WindowDungeon }
	protected virtual SpawnerType SpawnerKind { get { return SpawnerType.Stage; } }

	protected override void OnAwake()
	{
		if (excuteAwake)
			return;

		excuteAwake = true;		

		bool needDestroy = false;
		// Stage mode keeps only Stage spawners, both raid modes keep only StageRaid ones, and
		// WindowDungeon keeps only its own kind. Any other mode keeps every spawner.
		switch( StagePropertie.GameMode )
		{
			case GHGlobal.GameMode.Stage:
				// 이벤트 맵을 제외하곤 스테이지에서는 스테이지 스포너만...
				if (SpawnerKind != SpawnerType.Stage)
					needDestroy = true;
				break;
			case GHGlobal.GameMode.StageRaid:
			case GHGlobal.GameMode.StageRaidBoss:
				if (SpawnerKind != SpawnerType.StageRaid)
					needDestroy = true;
				break;
			case GHGlobal.GameMode.WindowDungeon:
				if (SpawnerKind != SpawnerType.WindowDungeon)
					needDestroy = true;
				break;
			default:
				break;
		}

		if (needDestroy)
		{
			Destroy(gameObject);
			return;
		}

		if (SpawnMonsterPoints == null)
		{
			SpawnMonsterPoints = new List<SpawnPoint>();
		}
		SpawnMonsterPoints.Add(this);

		// This overwrites any value set in the inspector, so the random delay window is always 3
		// seconds: with startSpawnTime 2, delays fall in 2 to 5.
		endSpawnTime = startSpawnTime + 3.0f;

		base.OnAwake();
		SceneLoader.needStopAllCorutineComponents.Add(this);
	}

	protected virtual void OnStartValidCheck(){}
	IEnumerator Start()
	{
		// Waits for bundles and GlobalData before resolving the prefab. In StageRaid mode the name
		// stays empty until GetPrefabName is called.
		while (!BundleManager.LoadComplete)
			yield return null;
		while (GlobalData.instance == null)
			yield return null;

		// 다른 모드에서는 몬스터를 on demand 하게 갖고올 것이다...
		if (StagePropertie.GameMode != GHGlobal.GameMode.StageRaid)
			GetPrefabName();

		toonShader = Shader.Find("Toon/Basic Outline");
		rootWarpGate = transform.root.GetComponent<WarpGate>();

		// The marker renderer is hidden only in play mode, so it stays visible in the editor under
		// ExecuteInEditMode.
		if (Application.isPlaying && GetComponent<Renderer>())
			GetComponent<Renderer>().enabled = false;
	}

	public override GlobalData.MonsterAttribute GetMonsterList()
	{
		if (monsterAttribute == null)
			return null;

		if (!GlobalData.instance.monsterAttributeMap.ContainsKey(monsterAttribute.Id))
		{
			Debug.LogWarning(string.Format("GlobalData.instance.monsterAttributeMap.ContainsKey(monsterAttribute.Id) == false :: {0}", monsterAttribute.Id));
		}
		return monsterAttribute;
	}

	public virtual bool IsRegenable()
	{
		return true;
	}

	public bool isSpawnComplete;
	public void StartSpawn()
	{
		// A spawner that is not regenerable reports itself complete without spawning anything.
		if (false == IsRegenable())
		{
			isSpawnComplete = true;
			return;
		}
		for (int index = 0; index < spawnCount; ++index)
			StartCoroutine(SpawnGoblin(index));
	}

	public virtual bool IsValidRegenCount()
	{
		return true;
	}

	public static void OnReceiveSpawnMessage(int randomSeed, int spawnerID, long networkID)
	{
		if (SpawnMonsterPoints == null)
		{
			return;
		}
		// The ID is a list index, so an out-of-range ID is logged and ignored.
		if( SpawnMonsterPoints.Count <= spawnerID )
		{
			Debug.LogWarning(string.Format("count:{0}, spawnerID:{1}",SpawnMonsterPoints.Count, spawnerID));
			return;
		}
		SpawnPoint spawnPoint = SpawnMonsterPoints[spawnerID];

		// With no active fight area, it notifies a SpawnTrigger found under the parent, or else
		// under the grandparent.
		if (FightArea.activeFightArea == null)
		{
			SpawnTrigger trigger = null;

			if( spawnPoint.transform.parent != null )
				trigger = spawnPoint.transform.parent.GetComponentInChildren<SpawnTrigger>();

			if (trigger == null && spawnPoint.transform.parent.parent != null)
				trigger = spawnPoint.transform.parent.parent.GetComponentInChildren<SpawnTrigger>();

			if (trigger != null)
			{
				trigger.ReceiveSpawnMosnter();
			}
		}


		if (Is.PcsPC)
		{
			if (spawnPoint.networkID != spawnerID)
			{
				Debug.LogError(string.Format("networkID:{0} != targetID:{1}", spawnPoint.networkID, spawnerID));
			}
		}

		if (GHStage.instance)
			GHStage.instance.StartCoroutine(spawnPoint.ReceiveSpawnMessage(randomSeed, networkID));
	}

	protected virtual IEnumerator LoadMonsterStageType(Vector3 spawnPosition, long networkID)
	{
		yield return StartCoroutine(LoadMonster(spawnPosition, (int)networkID));
	}

	// npc는 따로
	public IEnumerator ReceiveSpawnMessage(int randSeed, long networkID = 0)
	{
		IngSpawnMonsterInfo tempIngSpawnMonsterInfo = null;
		if ( PartyPlayManager.IsNetworkGameMode )
		{
			tempIngSpawnMonsterInfo = new IngSpawnMonsterInfo(this.networkID, randSeed, networkID);
			ingSpawnMonsterInfo.Add(tempIngSpawnMonsterInfo);

			// Seeding with the shared seed makes the random delay match on every client.
			Random.seed = randSeed;

			float endWaitTime = Time.time + Random.Range(startSpawnTime, endSpawnTime);
			while (endWaitTime > Time.time)
			{
				// Waits out the delay but stops early, using up one waitForRegenCount, when the
				// fight area has regen requests pending or when this is a boss spawner and a boss
				// is already present.
				if (fightArea != null && fightArea.waitForRegenCount > 0 ||
						fightArea != null && isBoss && GHStage.instance.bossMonsters.size > 0 )
				{
					fightArea.waitForRegenCount--;
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}

			// Unlike the offline check, this cap does not count waitSpawnCount.
			while ( MonsterFSM.monsters.Count >= StagePropertie.MaximumMonsterCount)
			{
				if (isBoss && GHStage.instance.bossMonsters.size > 0)
					break;
				yield return new WaitForSeconds(Random.value);
			}
		}

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("SpawnEffectPre"));
		GameObject inst = LimitPool.instance.Spawn((GameObject)BundleManager.Load("SpawnEffectPre", typeof(GameObject)));

		// Reseeding here keeps the position the same on every client, however many Random values
		// the waits above used; with spawnRange 2, the x and z offsets fall in -2 to 2.
		Random.seed = randSeed;
		Vector3 spawnPosition = transform.position;
		spawnPosition.x = spawnPosition.x + Random.Range(-spawnRange, spawnRange);
		spawnPosition.z = spawnPosition.z + Random.Range(-spawnRange, spawnRange);
		inst.transform.position = spawnPosition;

		// Bosses skip the effect delay and load at once.
		if (false == isBoss)
			yield return new WaitForSeconds(GoblinHunterOption.instance.spawnEffectRegenTime);

        waitSpawnCount--;

		if (PartyPlayManager.IsNetworkGameMode)
		{
			ingSpawnMonsterInfo.Remove(tempIngSpawnMonsterInfo);
		}

		// waitSpawnCount has already been reduced, so a spawn that GHStage turns off still frees
		// its slot.
		if( GHStage.instance.spawnMonster )
			yield return StartCoroutine(LoadMonsterStageType(spawnPosition, networkID));
	}

	int sumSpawned = 0;
	IEnumerator SpawnGoblin(int index)
	{
		while (!isAbleRegen && isBoss)
		{
			yield return null;
		}
		
		while (!GHStage.instance.GetisSetEndMonsterRatio())
		{
			yield return null;
		}

		if (false == PartyPlayManager.IsNetworkGameMode)
		{
			float endWaitTime = Time.time + Random.Range(startSpawnTime, endSpawnTime);
			while (endWaitTime > Time.time)
			{
				if (fightArea != null && fightArea.waitForRegenCount > 0 ||
						fightArea != null && isBoss && GHStage.instance.bossMonsters.size > 0)
				{
					fightArea.waitForRegenCount--;
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}

			// Pending spawns count toward the cap: with a maximum of 20, 17 live monsters and 3
			// pending, this waits.
			while (MonsterFSM.monsters.Count + waitSpawnCount >= StagePropertie.MaximumMonsterCount)
			{
				if (isBoss && GHStage.instance.bossMonsters.size > 0)
					break;
				yield return new WaitForSeconds(Random.value);
			}
		}

		++sumSpawned;
		// This becomes true when the last of the spawnCount coroutines reaches this point; with
		// spawnCount 3, that is the third one.
		isSpawnComplete = (sumSpawned == spawnCount);
		waitSpawnCount++; // 대기중인 몬스터에 추가
		
		if (PartyPlayManager.IsNetworkGameMode)
		{
			if (Is.PcsPC)
			{
				// Checks that the assigned networkID equals this spawner's list index, which is
				// the ID the server reply uses.
				int targetID = SpawnMonsterPoints.FindIndex(x => x == this);
				if (networkID != targetID)
				{
					Debug.LogError(string.Format("networkID:{0} != targetID:{1}", networkID, targetID));
				}
			}
			// For example, networkID 3 gives object IDs 300, 301 and so on for each index.
			int objectID = networkID * 100 + index;
			ServerMessage.instance.SendStageEvent(objectID, Attackable.Kind.SpawnerPoint, RealTimeBlockType.OnlyFirstArriveExcute, RealTimeObjectEventType.NONE, null);			
		}
		else
		{
			// Passing the current seed lets ReceiveSpawnMessage reseed and pick the position in
			// the same way as the network path.
			StartCoroutine(ReceiveSpawnMessage(Random.seed));
		}
	}

	private string spawnMonsterName = string.Empty;
	/// <summary>
	/// Resolves monsterAttribute and the prefab name from monsterID. An unknown ID logs a warning
	/// and leaves both unchanged.
	/// </summary>
	public void GetPrefabName()
	{
		if (GlobalData.instance != null)
		{
			if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID))
			{
				monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
				spawnMonsterName = monsterAttribute.PrefabName;	
			}
			else
			{
				Debug.LogWarning(monsterID, transform);
			}

		}
		else if (GHGlobal.ShowDebugLog)
			Debug.Log("GlobalData.instance is Null!!!!!!!!!!!!");
	}

    protected virtual void SetMonsterPropertie(MonsterFSM monster) { }
    protected IEnumerator LoadMonster(Vector3 spawnPosition, int networkID=0)
	{
		// In this class fightArea is assigned only here, so the regen checks in the wait loops see
		// null until the first monster has loaded. The area is looked up on the grandparent, or
		// else on the great-grandparent.
		fightArea = transform.parent.parent.transform.GetComponent<FightArea>();
		if (fightArea == null)
			fightArea = transform.parent.parent.parent.transform.GetComponent<FightArea>();

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(spawnMonsterName));

		GameObject monsterType = (GameObject)MonsterList.LoadResource(spawnMonsterName, spawnPosition);
		if(monsterType == null)
		{
			Debug.LogWarning("monsterType==null" + spawnMonsterName + name);
			yield break;
		}
		monsterType.transform.position = spawnPosition;
		MonsterFSM monsterFSM = monsterType.GetComponent<MonsterFSM>();
		if (PartyPlayManager.IsNetworkGameMode)
		{
			monsterFSM.NetworkID = networkID;
		}


		if (monsterFSM)
		{
			if (PartyPlayManager.IsNetworkGameMode)
			{
				// The network actor is set before the subclass hook and the spawner fields are
				// applied.
				monsterFSM.SetNetworkActor(null, false);
			}
            SetMonsterPropertie(monsterFSM);
			monsterFSM.monsterID = monsterID;
			monsterFSM.isBoss = isBoss;
			monsterFSM.fightArea = fightArea;
			monsterFSM.surpriseMonster = surpriseMonster;

			// Toon monsters are added to the root WarpGate's bossMonsters, and the first skinned
			// mesh renderer gets the outline shader.
			if(useToonShader)
			{
				if(rootWarpGate)
					rootWarpGate.bossMonsters.Add(monsterType);
				Renderer monsterRenderer = monsterType.GetComponentInChildren<SkinnedMeshRenderer>();
				monsterRenderer.material.shader = toonShader;
				monsterFSM.toonEdgeColor = toonEdgeColor;
			}

			// Scale 1 is the default and 0 is ignored, so SetScale runs only for other values.
			if (scale != 1f && scale != 0f) // 기본값이 1임  
				monsterFSM.SetScale(scale);
		}
	}//IEnumerator LoadMonster(Vector3 spawnPosition)

	internal void SetNetworkID(int _ID)
	{
		networkID = _ID;
	}

	protected virtual Color GizmoColor
	{
		get
		{
			return Color.red;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = GizmoColor;
		Gizmos.DrawWireSphere(transform.position, spawnRange);
	}

	// 원정대 모드에서 보스 리젠을 위헤 사용됨
	public static SpawnPoint GetNearestBossSpawner(Vector3 fromPosition)
	{
		if (SpawnMonsterPoints == null || SpawnMonsterPoints.Count == 0) return null;

		SpawnPoint nearestSpawner = SpawnMonsterPoints[0];
		float nearestDistanceSpawner = 0f;
		foreach (SpawnPoint spawner in SpawnMonsterPoints)
		{
			float sqrMagnitude = (spawner.transform.position - fromPosition).sqrMagnitude;
			nearestDistanceSpawner = (nearestSpawner.transform.position - fromPosition).sqrMagnitude;
			if (sqrMagnitude < nearestDistanceSpawner)
			{
				nearestSpawner = spawner;
			}
		}

		return nearestSpawner;
	}
}//public class SpawnPoint : MonsterSpawner
