/*
 * Spawns one wave of an under-prison floor: once its start condition is met, it places the floor's
 * monsters and attackable props at child spawn points and tracks how many monsters remain.
 * GetSpawnPoint must fill spawnPointList before StartRegen, since spawning only searches that
 * list. WaitTrigger waits on the previous wave's isClearThisWave flag, a timer, or both, then
 * starts the monster and prop coroutines, which place objects over successive frames. Each spawned
 * monster raises the remaining count and is handed this wave through SetStageWave;
 * MinusRemainMonster lowers the count and marks the wave cleared at zero or below, which a
 * following wave may be polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageWave : MonoBehaviour
{
	/// <summary>
	/// Chooses what WaitTrigger waits for before spawning: the previous wave's clear flag, a delay
	/// of regenTimeAfterSecond, or the clear flag followed by the delay.
	/// </summary>
	public enum RegenType
	{
		AnnihilationBeforeWave = 0,
		TimeAfterSecond,
		AnnihilationBeforeWaveAndTimeAfterSecond,
	}
	
	public int waveNumber;
	public List<EnemyGuardianSpawnPoint> spawnPointList = new List<EnemyGuardianSpawnPoint>();
	/// <summary>
	/// Set to true only by MinusRemainMonster in this class and never reset here; a following
	/// wave's WaitTrigger polls it every frame.
	/// </summary>
	public bool isClearThisWave; //현재 주인공이 클리어해야할 웨이브인지?
	public int currentThisWaveRemainMonsterCount; //남은 몬스터의 수
	public RegenType waveRegenType = RegenType.AnnihilationBeforeWave;
	public float regenTimeAfterSecond = 0f;

	/// <summary>
	/// Absolute Time.time deadline for the timed waits; started at time 12 with
	/// regenTimeAfterSecond 3, spawning begins on the first frame at or after time 15.
	/// </summary>
	float waitTime;
	
	void Awake()
	{
	}
	
	void OnDestroy()
	{
	}
	
	/// <summary>
	/// Appends every EnemyGuardianSpawnPoint on this object and its children to spawnPointList
	/// without clearing it first.
	/// </summary>
	public void GetSpawnPoint()
	{
		EnemyGuardianSpawnPoint[] findSpawnPoints = transform.GetComponentsInChildren<EnemyGuardianSpawnPoint>();
		
		if(findSpawnPoints.Length > 0)
		{
			for (int i=0; i<findSpawnPoints.Length; ++i)
			{
				spawnPointList.Add(findSpawnPoints[i]);
			}
		}
	}
	
	/// <summary>
	/// Passing null as the previous wave skips the clear-flag wait; any timed wait still applies.
	/// </summary>
	public void StartRegen(StageWave _beforeWave)
	{
		StartCoroutine(WaitTrigger(_beforeWave));
	}
	
	IEnumerator WaitTrigger(StageWave _beforeWave)
	{
		switch (waveRegenType)
		{
		case RegenType.TimeAfterSecond:
		{
			waitTime = Time.time + regenTimeAfterSecond;
			while (waitTime > Time.time)
			{
				yield return null;
			}
		}
			break;
		case RegenType.AnnihilationBeforeWave:
		{
			// With no previous wave the clear wait is skipped and spawning starts at once.
			if (_beforeWave != null)
			{
				while (! _beforeWave.isClearThisWave)
				{
					yield return null;
				}
			}
		}
			break;
		case RegenType.AnnihilationBeforeWaveAndTimeAfterSecond:
		{
			if (_beforeWave != null)
			{
				while (! _beforeWave.isClearThisWave)
				{
					yield return null;
				}
			}
			waitTime = Time.time + regenTimeAfterSecond;
			while (waitTime > Time.time)
			{
				yield return null;
			}
		}
			break;
		}
		
		// Both coroutines run side by side, so monsters and props appear interleaved across
		// frames.
		StartCoroutine(RegenWaveMonster());
		StartCoroutine(RegenTowerProp());
	}
	
	/// <summary>
	/// Each spawned monster adds one in RegenWaveMonster; a count that drops below zero still
	/// leaves the wave cleared.
	/// </summary>
	public void MinusRemainMonster()
	{
		currentThisWaveRemainMonsterCount--;
		if(currentThisWaveRemainMonsterCount <= 0)
		{
			isClearThisWave = true;
		}
	}
	
	/// <summary>
	/// Spawns count copies of each floor monster entry at spawn points whose guardianIndex equals
	/// the entry's spawnIndex; entries with no monster attribute are skipped.
	/// </summary>
	IEnumerator RegenWaveMonster()
	{
		for (int i=0; i<UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo.Count; ++i)
		{
			int loadGuardianID = 0;
			
			int loadMonsterID = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].monsterID;
			
			int spawnIndex = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].spawnIndex;
			
			if(! GlobalData.instance.monsterAttributeMap.ContainsKey(loadMonsterID))
				continue;
			
			GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[loadMonsterID];
			
			loadGuardianID = monsterAttribute.guardianId;
			
			for (int j=0; j<UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].count; ++j)
			{
				// Each copy needs its own unused point; once matching points run out, further
				// copies are skipped by continue, which also skips the frame wait.
				EnemyGuardianSpawnPoint regenPoint = GetSpawnPoint(spawnIndex);
				
				if ( regenPoint == null)
					continue;
				
				MonsterFSM getGuardianController = MatchModeManager.LoadAttackGuardian(loadGuardianID, (ObscuredInt)1, 1, null, regenPoint.transform.position, false, null);
				
				if(getGuardianController != null)
				{
					getGuardianController.monsterID = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].monsterID;
					getGuardianController.guardianLevel = 1;
					getGuardianController.infiniteMatchAttackPowerWeight = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].attackPowerWeight;
					getGuardianController.infiniteMatchHPWeight = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].hpWeight;
					getGuardianController.isBoss = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].isBoss;
					getGuardianController.transform.position = regenPoint.transform.position;
					getGuardianController.isAlly = false;
					getGuardianController.GotoStartPosition(regenPoint.child.position);
					// Counted only when a monster actually loaded, so the remaining count matches
					// real monsters.
					currentThisWaveRemainMonsterCount++;
					getGuardianController.SetStageWave(this);
					
					// The boss count is raised only when an UnderPrisonWarManager instance exists.
					if (UnderPrisonWarManager.instance != null && getGuardianController.isBoss)
					{
						UnderPrisonWarManager.instance.ChangeBossCount(1);
					}
					
					// Scales under 0.5 are written back to the point as 1, so 0.3 becomes 1 while
					// 0.5 stays 0.5.
					if(regenPoint.objectScale < 0.5f)
					{
						regenPoint.objectScale = 1f;
					}
					getGuardianController.SetScale(regenPoint.objectScale);

					//레이드 보스 이면
					if (getGuardianController.isBoss && UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i].index == 0 )
					{
						// Only a boss whose entry index is 0 reaches here; a raid-boss attribute
						// plus an OtherPatternFSM sets up that component, otherwise the monster
						// itself is shown through InitNormalMonster when the UI instance exists.
						if (GlobalData.instance.raidBossAttributeMap.ContainsKey(getGuardianController.monsterID))
						{
							GlobalData.RaidBossAttribute raidBossAttribute = GlobalData.instance.raidBossAttributeMap[getGuardianController.monsterID];
							
							OtherPatternFSM RealBoss = getGuardianController.GetComponent<OtherPatternFSM>();
							if (RealBoss != null)
							{
								RealBoss.otherPatternMonsterAttribute = raidBossAttribute;
								RealBoss.InitFloorRealBoss(UnderPrisonManager.instance.floorInfo);
								RealBoss.SetInitRaidBossStateUI();
								RaidBossStateUI.instance.Init(RealBoss, 4);
							}
							else
							{
								//일반 몬스터도 보스 UI를 보여줌.
								if( RaidBossStateUI.instance != null)
								{
									getGuardianController.InitFloorRealBoss(UnderPrisonManager.instance.floorInfo);
									getGuardianController.SetInitRaidBossStateUI();
									RaidBossStateUI.instance.InitNormalMonster(getGuardianController, 4);
								}
							}
						}
						else
						{
							//일반 몬스터도 보스 UI를 보여줌.
							if( RaidBossStateUI.instance != null)
							{
								getGuardianController.InitFloorRealBoss(UnderPrisonManager.instance.floorInfo);
								getGuardianController.SetInitRaidBossStateUI();
								RaidBossStateUI.instance.InitNormalMonster(getGuardianController, 4);
							}
						}
					}
				}
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Spawns one prop per nonzero spawn index of each floor prop entry, with HP set to the
	/// attribute's MaxHP times the entry's hpWeight, so 200 × 1.5 gives 300.
	/// </summary>
	public IEnumerator RegenTowerProp()
	{
		for (int i=0; i<UnderPrisonManager.instance.floorPropsInfo.AllPropInfo.Count; ++i)
		{
			int id = UnderPrisonManager.instance.floorPropsInfo.AllPropInfo[i].index;
			
			int[] spawnIndex = UnderPrisonManager.instance.floorPropsInfo.AllPropInfo[i].spawnIndex;
			
			// Indexing the map directly expects every prop index to exist in propAttributeMap.
			GlobalData.PropAttribute propAtt = GlobalData.instance.propAttributeMap[id];
			
			for (int j=0; j<spawnIndex.Length; ++j)
			{
				// Zero marks an empty slot and is skipped without a frame wait.
				if(spawnIndex[j] == 0)
					continue;
				
				EnemyGuardianSpawnPoint regenPoint = GetSpawnPoint(spawnIndex[j]);
				
				if ( regenPoint == null)
					continue;
				
				string bundleName = propAtt.PrefabName.ToLower();
				// A missing bundle ends the whole coroutine, so no later props spawn either.
				if (!BundleManager.instance.IsAssetBundle(bundleName))
				{
					yield break;
				}
				
				GameObject resourceObject = MonsterList.LoadResource(bundleName, regenPoint.transform.position) as GameObject;
				
				AttackableProp attackableProp = resourceObject.GetComponent<AttackableProp>();
				
				if ( attackableProp != null)
				{
					attackableProp.transform.position = regenPoint.transform.position;
					attackableProp.isAlly = false;
					float saveHP = propAtt.MaxHP * UnderPrisonManager.instance.floorPropsInfo.AllPropInfo[i].hpWeight;
					attackableProp.HP = saveHP;
					attackableProp.HitPoint = (ObscuredFloat)saveHP;
				}
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Returns the first unused point with this guardianIndex and marks it used, so each point
	/// serves one spawn; null when none is left.
	/// </summary>
	EnemyGuardianSpawnPoint GetSpawnPoint( int _index)
	{
		for (int i=0; i<spawnPointList.Count; ++i)
		{
			if(spawnPointList[i].guardianIndex == _index)
			{
				if ( ! spawnPointList[i].GetIsEndRegen() )
				{
					spawnPointList[i].SetIsEndRegen(true);
					return spawnPointList[i];
				}
			}
		}
		
		return null;
	}
}
