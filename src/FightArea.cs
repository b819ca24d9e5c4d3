/*
 * Tracks the monsters in one fight area and opens its doors when they are cleared. CountMonster
 * runs once, makes this area the static activeFightArea and totals the spawn counts into
 * MonsterCount. Each CountOutMonster call subtracts one, updates MonsterCountPanel and fires
 * queued auto-spawn triggers as the count drops. At zero it opens the doors or the raid boss warp
 * gate. AliveMonsterCount and the spawn points' completion state separately decide IsClearArea.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FightArea : MonoBehaviour
{
	public short networkID;
    public List<SpawnTrigger> nextAutoSpawnTriggersList = new List<SpawnTrigger>();
	public GameObject previousDoor;
	private SpawnPoint[] spawnMonsterPoints;

    private bool firstCount = true;

    private int monsterCount = 0;
	[HideInInspector] public int MonsterCount { 
		get 
		{ 
			return monsterCount; 
		} 
		set 
		{
			monsterCount = value;
		} 
	}
    private int fightAreaAllMonsterCount;  //오토스폰의 몬스터 카운트
	private int aliveMonsterCount;
	/// <summary>
	/// Every decrease, whatever its size, adds one to waitForRegenCount: going from 5 to 3 adds 1,
	/// and increases add nothing.
	/// </summary>
	public int AliveMonsterCount { 
		get 
		{ 
			return aliveMonsterCount; 
		} 
		set 
		{
			if (aliveMonsterCount > value)
			{
				waitForRegenCount++;
			}

			aliveMonsterCount = value;
		} 
	}
	public int waitForRegenCount = 0;

    public static List<FightArea> fightAreas = new List<FightArea>();
    
    private MonsterCountPanel monsterCountPanel;

    public static FightArea activeFightArea = null;

    /// <summary>
    /// True when no area is active, or when the active area's MonsterCount is 0 or less.
    /// </summary>
    public static bool IsMonserAllDie()
    {
        if (activeFightArea == null)
            return true;
        else if (activeFightArea && activeFightArea.MonsterCount > 0)
            return false;
        else
            return true;
    }

	void Awake()
	{
        fightAreas.Add(this);

		spawnMonsterPoints = GetComponentsInChildren<SpawnPoint> ();

		// 잡아야할 몬스터의 수를 초기화한다.
		MonsterCount = 0;



		// Disabling the triggers' colliders stops them firing on contact, leaving CountOutMonster
		// to start them through AutoRespawn.
		OffAutoSpawnBox ();
		SetRemainMonsterCount ();
	}
    
    void OnDestroy()
    {
        fightAreas.Remove(this);
        activeFightArea = null;
    }

	public bool IsClearArea()
	{
		return aliveMonsterCount <=  0  && RegenComplete ();
	}

	/// <summary>
	/// An area with no spawn points counts as complete.
	/// </summary>
	bool RegenComplete()
	{
		foreach( SpawnPoint point in spawnMonsterPoints ) {
			if( !point.isSpawnComplete )
				return false;
		}

		return true;
	}

	/// <summary>
	/// firstCount makes this run once per area. A point is counted only when both IsRegenable and
	/// IsValidRegenCount pass, and surprise monsters are not counted here.
	/// </summary>
	public void CountMonster()
    {
        if (firstCount == false)
            return;

		activeFightArea = this;

        monsterCountPanel = MonsterCountPanel.instance;
        monsterCountPanel.monsterCountLabel.enabled = true;
        monsterCountPanel.monsterCountLabel.GetComponent<Animation>().Play();
        monsterCountPanel.iconGoNextArea.gameObject.SetActive(false);

        SpawnPoint[] spawnPoints = transform.GetComponentsInChildren<SpawnPoint>();

        foreach (SpawnPoint spawnPoint in spawnPoints)
        {
            if (spawnPoint.surpriseMonster == false)
            {
                if (spawnPoint.IsRegenable() == false)
                    continue;

                MonsterCount += spawnPoint.spawnCount;

                if (spawnPoint.IsValidRegenCount() == false)
                    MonsterCount -= spawnPoint.spawnCount;
            }
        }

        monsterCountPanel.monsterCountLabel.text = MonsterCount.ToString();
        firstCount = false;
    }

	void OffAutoSpawnBox()
	{
		if (nextAutoSpawnTriggersList.Count == 0)
		{
			return;
		}

        for (int i = 0; i < nextAutoSpawnTriggersList.Count; i++)
        {
            nextAutoSpawnTriggersList[i].gameObject.GetComponent<Collider>().enabled = false;
        }
	}

	/// <summary>
	/// Sums the spawnCount of non-surprise spawn points under each remaining trigger's parent. The
	/// result is the count at which the next trigger fires.
	/// </summary>
	void SetRemainMonsterCount()
	{
		fightAreaAllMonsterCount = 0;

		if (nextAutoSpawnTriggersList.Count == 0)
		{
			return;
		}

		for (int i = 0; i < nextAutoSpawnTriggersList.Count; i++)
		{
			SpawnPoint[] _spawnPoints = nextAutoSpawnTriggersList[i].transform.parent.GetComponentsInChildren<SpawnPoint> ();

			foreach (SpawnPoint _spawnPoint in _spawnPoints) 
			{
                if (_spawnPoint.surpriseMonster == false)
				    fightAreaAllMonsterCount += _spawnPoint.spawnCount;
			}
		}
	}

    public void CountOutMonster()
    {
        // Gets the panel reference through CountMonster when it has not been set yet.
        if (monsterCountPanel == null)
            CountMonster();

        MonsterCount -= 1;
        monsterCountPanel.monsterCountLabel.text = MonsterCount.ToString();
        monsterCountPanel.monsterCountLabel.GetComponent<Animation>().Play();

        // With two queued triggers whose parents hold 3 monsters each, the threshold is 6. When
        // MonsterCount falls to 6, the first trigger respawns and is removed, and the threshold
        // drops to 3 for the second.
        if (nextAutoSpawnTriggersList.Count > 0 && MonsterCount <= fightAreaAllMonsterCount)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("AutoRespawn");
            }

            nextAutoSpawnTriggersList[0].AutoRespawn();
            nextAutoSpawnTriggersList.RemoveAt(0);
            SetRemainMonsterCount();
        }

        // At zero, the counter label is hidden, the go-next icon is shown, the doors are opened
        // and helper spawn objects are destroyed.
        if (MonsterCount <= 0)
        {
            monsterCountPanel.monsterCountLabel.enabled = false;
            monsterCountPanel.iconGoNextArea.gameObject.SetActive(true);
            OpenDoor();
            Player.DestroyHelpersSpawnObject();
        }
    }
    
    public void OpenDoor()
    {
        // In raid mode, a missing StageRaidManager pauses the editor through Debug.Break.
        if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
        {
            if (StageRaidManager.instance == null)
            {
                Debug.Break();
            }
        }
        // The raid's end area opens the boss warp gate instead of its doors.
        if (StageRaidManager.instance != null && StageRaidManager.instance.endFightArea == this)
        {
            StageRaidManager.instance.ActivateRaidBossWarpGate();
            return;
        }
        
        DoorControl doorControl = GetComponentInChildren<DoorControl>();
        if (doorControl != null)
        {
            doorControl.OpenDoor();
        }
        
        AttackableDoor[] doors = GetComponentsInChildren<AttackableDoor>();
        foreach (AttackableDoor door in doors)
        {
            door.OpenDoor();
        }
    }
    
    /// <summary>
    /// Closes previousDoor's DoorControl when it is open; when previousDoor is set it must carry a
    /// DoorControl.
    /// </summary>
    public void ClosePreviousDoor()
    {
        if (previousDoor != null)
        {
            DoorControl doorControl = previousDoor.GetComponent<DoorControl>();
            if (doorControl.isOpenDoor)
            {
                doorControl.CloseDoor();
            }
        }
    }

    /// <summary>
    /// 파라미터로 들어온 숫자에 해당하는 spawnPoint 리스트를 반환
    /// </summary>
    /// <param name="_number"></param>
    /// <returns></returns>
    public List<WindowSpawnPoint> FindSpawnMonsterPointFromSpawnPositionNumber(int _number)
    {
        // Searches the spawn points gathered in Awake, skipping null entries and any that are not
        // a WindowSpawnPoint. Returns null rather than an empty list when nothing has the given
        // positionNumber.
        List<WindowSpawnPoint> findWindowSpawnPoins = new List<WindowSpawnPoint>();

        if (spawnMonsterPoints.Length < 0)
        {
            return null;
        }

        for (int i = 0; i < spawnMonsterPoints.Length; i++)
        {
            if (spawnMonsterPoints[i] == null)
            {
                continue;
            }

            if (!(spawnMonsterPoints[i] is WindowSpawnPoint))
            {
                continue;
            }

            WindowSpawnPoint _windowSpawnPoint = spawnMonsterPoints[i] as WindowSpawnPoint;
            if (_windowSpawnPoint.positionNumber == _number)
            {
                findWindowSpawnPoins.Add(_windowSpawnPoint);
            }
        }
        
        if (findWindowSpawnPoins.Count > 0)
        { 
            return findWindowSpawnPoins;
        }

        return null;
    }
}
