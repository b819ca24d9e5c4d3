/*
 * Runs an endless wave mode with a countdown clock. Start waits for the global singletons and
 * applies any stage-jump item. It then loops over the round definitions: it builds a shuffled
 * spawn list with the bosses placed in it, spawns through StartRegenMonster, and waits until
 * regenMonsterSet is empty and no soul effects are in flight. FightTimeCal counts fightTime down
 * each second, soul effects add time and kill points, and each round end turns the leftover
 * seconds into bonus points and resets the clock. Time-out and player death both end the run, and
 * m_IsInitOneCall makes sure the result window opens only once.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class InfiniteWarManager : MonoBehaviour
{
	/// <summary>
	/// Starting value of the countdown. FightTimeCal overwrites fightTime with it when it starts.
	/// </summary>
	private const int MaxPlayTime = 30;

    public static InfiniteWarManager instance;

    // 점수쌓을수 있는 시간.
    private int fightTime = 0;
    // 플레이 누적시간 
    private int addPlayTime = 0;
    /// <summary>
    /// monsterKillPoint, bonusComboPoint, getJumpPoint and TimeBonusPoint are kept apart for the
    /// result window. infinitePoint is their running sum, shown on the score label.
    /// </summary>
    public int monsterKillPoint = 0;
    private int monsterKillcount = 0;
    public int currentPlayRound = 0;
    private int playTime = 0;
    private int bonusComboPoint = 0;
    private int infinitePoint = 0;
    private int TimeBonusPoint = 0;
    /// <summary>
    /// Holds Time.time from the start of the round loop until the loop exits, then holds the
    /// elapsed seconds. PopupResultWindow truncates it to an int.
    /// </summary>
    private float fTimeCal = 0f;
	
	/// <summary>
	/// Shared by the time-over and game-over paths so that PopupResultWindow runs at most once.
	/// </summary>
	private bool m_IsInitOneCall = false;
    
    [System.Serializable]
    public class RegenMonsterInfo
    {
        /// <summary>
        /// One spawn entry copied from the round data. A regular entry is added count times as the
        /// same object, so all of its spawns share these weights.
        /// </summary>
        public int monsterID;
        public float attackPowerWeight;
        public float hpWeight;
        public bool isBoss;
    }

    /// <summary>
    /// Spawn order for the current round. It is cleared, filled, shuffled and then given the bosses
    /// on every round.
    /// </summary>
    List<RegenMonsterInfo> regenMonsters = new List<RegenMonsterInfo>();
    /// <summary>
    /// Distinct monster IDs of the round's regular monsters, passed to the resource preload in
    /// StartRegenMonster.
    /// </summary>
    HashSet<int> preLoadRegenMonsters = new HashSet<int>();
     
    /// <summary>
    /// Monsters currently spawned. StartRegenMonster throttles on its count, and the round loop
    /// waits for it to become empty.
    /// </summary>
    public HashSet<MonsterFSM> regenMonsterSet = new HashSet<MonsterFSM>();

    public RegenMonsterInfo bossMonster = null;

    public UILabel fightTimeLabel;
	
	GlobalData globalData;

    bool isGameOver = false;
	
	// 건너뛴 만큼의 포인트를 소유
	int getJumpPoint = 0;
	
	Transform timerPosition;
	/// <summary>
	/// Number of soul effects still flying to the timer. Each round waits for it to reach zero so
	/// that their time and points land first.
	/// </summary>
	int nSoulCount = 0;
	
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.InfiniteWar;
    }
	
    IEnumerator Start()
    {
        while(GHGlobal.instance == null)
        {
            yield return null;
        }

        while (!GHGlobal.instance.initLoginData)
        {
            yield return null;
        }
        // Resets the score state before the first round, because these fields may have been
        // changed before Start got past its waits.
        addPlayTime = 0;
        monsterKillcount = 0;
        monsterKillPoint = 0;
        currentPlayRound = 0;
        playTime = 0;
        bonusComboPoint = 0;
        infinitePoint = 0;
        isGameOver = false;

        timerPosition = Camera.main.transform.Find("TimerPosition");

        while (FightTime.instance == null)
        {
            yield return null;
        }

        // Started by name so that StopCoroutine("FightTimeCal") in PlayerDieUI can stop it. It
        // runs up to its first yield right away, setting fightTime to 30 and then 29. That is why
        // the +10 from the jump items below adds onto that value instead of being overwritten.
        StartCoroutine("FightTimeCal");

        InfiniteWarPointLabel.instance.Init();

        globalData = GlobalData.instance;

        while (GHStage.instance == null)
        {
            yield return null;
        }

		GHStage.IsFight = true;
		// 무한 던전 시작하면 점프 시스템이 발동됨
		int startStage = 0;
		
        // StageJump_5 skips five rounds and adds no time. StageJump_10 and StageJump_15 skip ten
        // or fifteen rounds and add 10 seconds. Any other value starts at round 0.
        switch(GHGlobal.instance.stageJumpItem)
        {
            case GHGlobal.StageJumpItemType.StageJump_5:
                startStage = 5;
			break;

            case GHGlobal.StageJumpItemType.StageJump_10:
				fightTime += 10;
				startStage = 10;
				break;
			
            case GHGlobal.StageJumpItemType.StageJump_15:
				fightTime += 10;
				startStage = 15;
			break;
        }

        // Credits the skipped rounds as points up front; startStage must not exceed the number of
        // round definitions.
        CalculateJumpedEffect(startStage, ref getJumpPoint);
        PlusGetJumpPoint(getJumpPoint);
		
        fTimeCal = Time.time;

		StageUIRoot.instance.SetActiveChild(true);

        GHStage.instance.GatherPublicResource();

        // i indexes the round definitions, and the round shown and stored in currentPlayRound is i
        // + 1.
        for (int i = startStage; i < globalData.infiniteMatchAttributes.Length; i++)
        {
            if(isGameOver)
            {
                break;
            }

            TextAlert.instance.Init(string.Format("ROUND {0}", i + 1));
            currentPlayRound = i + 1;

            regenMonsters.Clear();

            yield return new WaitForSeconds(0.5f);

            preLoadRegenMonsters.Clear();
            RegenMonsterInfo secondBossMonster = null;
            for (int j = 0; j < globalData.infiniteMatchAttributes[i].monsters.Count; j++)
            {
                GlobalData.InfiniteRegenMonsterType regenMonserInfo = globalData.infiniteMatchAttributes[i].monsters[j];
                RegenMonsterInfo regenMonsterInfo = new RegenMonsterInfo();
                regenMonsterInfo.monsterID = regenMonserInfo.monsterID;
                regenMonsterInfo.attackPowerWeight = regenMonserInfo.attackPowerWeight;
                regenMonsterInfo.hpWeight = regenMonserInfo.hpWeight;
                // Entries 0 and 3 are bosses and stay out of the shuffle, and their count is not
                // used. Every other entry is added count times, so an entry with count 4 adds the
                // same object four times.
                if (j == 0 || j == 3) // boss
                {
                    if (j == 0)
                    {
                        bossMonster = regenMonsterInfo;
                        bossMonster.isBoss = true;
                    }
                    else if( j == 3 )
                    {
                        secondBossMonster = regenMonsterInfo;
                        secondBossMonster.isBoss = true;
                    }
                }
                else
                {
                    for (int k = 0; k < regenMonserInfo.count; k++)
                    {
                        regenMonsters.Add(regenMonsterInfo);
                        preLoadRegenMonsters.Add(regenMonsterInfo.monsterID);
                    }
                }
            }

            // Releases the previous round's monster resources before StartRegenMonster preloads
            // this round's.
            GHStage.instance.ReleaseMonsterResource();
            Resources.UnloadUnusedAssets();

            regenMonsters.Shuffle();

            int bossRegenIndex = 0;

            // When more regular monsters exist than can be alive at once, the bosses go at index
            // count minus the maximum, raised to at least the maximum. If the maximum were 10: 25
            // monsters place the bosses at 15, and 14 monsters give 4, which is raised to 10. The
            // second boss is inserted at the same index, so it comes before the first.
            if (regenMonsters.Count > StagePropertie.MaximumMonsterCount)
            {
                // 보스가 등장하는 몬스터 출현 위치를 지정
                bossRegenIndex = regenMonsters.Count - StagePropertie.MaximumMonsterCount;

                if( bossRegenIndex < StagePropertie.MaximumMonsterCount )
                {
                    bossRegenIndex = StagePropertie.MaximumMonsterCount;
                }

                regenMonsters.Insert(bossRegenIndex, bossMonster);
				
                if( secondBossMonster != null )
                {
                    regenMonsters.Insert(bossRegenIndex, secondBossMonster);
                }
            }
            else
            {
                // In the small case the bosses are appended last, first boss then second.
                regenMonsters.Add(bossMonster);
				
                if(secondBossMonster != null )
                {
                    regenMonsters.Add(secondBossMonster);
                }
            }
	
            // Returns once every entry has been spawned; the round is not over until the set and
            // the soul count drain below.
            yield return StartCoroutine(StartRegenMonster());

            while (regenMonsterSet.Count > 0)
            {
                yield return null;
            }

            while (nSoulCount != 0)
            {
                yield return null;
            }

            yield return new WaitForSeconds(3f);

            // Death or an empty clock ends the loop. PlayerDieUI then stops the countdown and
            // opens the result window.
            if (Player.SelectPlayer.state == Attackable.State.Die || Player.SelectPlayer.HitPoint <= 0 || fightTime <= 0)
            {
                PlayerDieUI();
                break;
            }

            // Passes the number of the next round, so the clock for round N+1 is picked by that
            // number.
            RoundEndPlus_Time_Point(currentPlayRound + 1);
            yield return null;

        }

        // Turns the stored start time into the elapsed run time for PopupResultWindow.
        fTimeCal = Time.time - fTimeCal;
		GHStage.IsFight = false;
    }

    /// <summary>
    /// For each skipped round, every monster entry, bosses included, gives 10 points plus 3 time
    /// units per monster in its count. The round then adds 180 points, plus 3 × (30 for rounds
    /// under 10, else 40) and 3 × 20 time units. All time units are finally added as points, not as
    /// seconds. Example: one early round with 12 monsters gives 120 + 180 = 300 points and 36 + 90
    /// + 60 = 186 units, 486 in all.
    /// </summary>
    void CalculateJumpedEffect(int jumeStageCount, ref int getJumpPoint)
	{
        // 5스테이지를 스킵했을 경우 계산합니다.
        int totalJumpedPlusTime = 0;
        int plusCombo = 3;

		// 건너뛴 만큼 포인트를 소유
        for (int i = 0; i < jumeStageCount; i++)
        {
            int jumpedRoundPlusTime = 0;
			GlobalData.InfiniteRegenMonsterType jumpedMonsterInfo;
			
            for (int j = 0; j < globalData.infiniteMatchAttributes[i].monsters.Count; j++)
            {
				// 몬스터 카운터만큼 증가
				jumpedMonsterInfo = globalData.infiniteMatchAttributes[i].monsters[j];
                
				getJumpPoint += jumpedMonsterInfo.count * 10;
                
            	// 지나온 몬스터만큼의 플레이 타임
				totalJumpedPlusTime += jumpedMonsterInfo.count * plusCombo;
			}
			
			int baseTime = 0;
			if( i < 10 )
			{
				baseTime = 30;
			}
			else
			{
				baseTime = 40;
			}

			totalJumpedPlusTime += baseTime * plusCombo;

            // 웨이브마다 20시간이 들어감
            totalJumpedPlusTime += 20 * plusCombo;

            getJumpPoint += 180;

        }

        getJumpPoint += totalJumpedPlusTime;
	}

    /// <summary>
    /// Shows the value before decrementing, so starting at 30 it shows 30 down to 1 over about 30
    /// seconds. PlusTime and the round-end reset change fightTime while the loop runs, and the loop
    /// picks up the new value. At zero it sets isGameOver, which stops the round loop and scoring,
    /// and opens the result window after 2 seconds unless it is already open.
    /// </summary>
    IEnumerator FightTimeCal()
    {
        fightTime = MaxPlayTime;

        do
        {
            FightTime.instance.ShowTime(fightTime);
            fightTime--;
            yield return new WaitForSeconds(1f);
        }
        while (fightTime > 0);

        FightTime.instance.ShowTime(0);

        TextAlert.instance.Init("TIME OVER");
        isGameOver = true;
        yield return new WaitForSeconds(2f);

        if (!m_IsInitOneCall)
        {
            PopupResultWindow();
            m_IsInitOneCall = true;
        }
    }
    
	/// <summary>
	/// Preloads every regular monster ID and polls GHStage.yieldLoadState once per frame until all
	/// entries report true. It then spawns the list in order, each monster at a random spawn point,
	/// walking to that point's child. After each spawn it waits while more than MaximumMonsterCount
	/// are alive, so the live count can reach one above that maximum.
	/// </summary>
	IEnumerator StartRegenMonster()
    {
        GHStage.instance.GatherMonsterResource(preLoadRegenMonsters, Vector3.zero, false);

        bool ingLoad = true;
        while (ingLoad)
        {
            ingLoad = false;

            foreach (bool loadState in GHStage.yieldLoadState.Values)
            {
                if (loadState == false)
                {
                    ingLoad = true;
                    break;
                }
            }
            yield return null;
        }

        for (int i = 0; i < regenMonsters.Count; i++)
        {
            int loadMonsterID = regenMonsters[i].monsterID;
            GlobalData.MonsterAttribute monsterAttribute = globalData.monsterAttributeMap[loadMonsterID];

            EnemyGuardianSpawnPoint regenPoint = EnemyGuardianSpawnPoint.GetRandomPoint();

            string bundleName = monsterAttribute.PrefabName.ToLower();

            // Falls back to the GuardianName bundle when no bundle exists under PrefabName.
            if (!BundleManager.instance.IsAssetBundle(bundleName))
            {
                bundleName = monsterAttribute.GuardianName.ToLower();
            }

            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bundleName));

			GameObject monsterType = (GameObject)MonsterList.LoadResource(bundleName, regenPoint.transform.position);
            MonsterFSM monsterFSM = monsterType.GetComponent<MonsterFSM>();
            monsterFSM.monsterID = regenMonsters[i].monsterID;
            monsterFSM.infiniteMatchAttackPowerWeight = regenMonsters[i].attackPowerWeight;
            monsterFSM.infiniteMatchHPWeight = regenMonsters[i].hpWeight;
            monsterFSM.isBoss = regenMonsters[i].isBoss;

            monsterFSM.transform.position = regenPoint.transform.position;

            monsterFSM.GotoStartPosition(regenPoint.child.position);

            regenMonsterSet.Add(monsterFSM);

            while (StagePropertie.MaximumMonsterCount < regenMonsterSet.Count)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Ignored after game over. Each leftover second is worth 3 points, so 12 seconds gives 36. The
    /// clock is then reset to 30 for rounds under 10, and rises by 10 per band of ten rounds up to
    /// 80 below round 60. From round 60 on, fightTime keeps its leftover value.
    /// </summary>
    void RoundEndPlus_Time_Point(int Round)
    {
        if( !isGameOver )
        {
            // 레벨에 따른 추가포인트는 추가하지 않음.
            int timeBonus = fightTime * 3;

            TimeBonusPoint += timeBonus;
            infinitePoint += timeBonus;
            InfiniteWarPointLabel.instance.SetPoint(infinitePoint);
            
            // 여기서 라운드별로 가산 포인트를 달리 설정하도록 함.
            if( Round < 10 )
            {
                fightTime = 30;
            }
            else if( Round < 20 )
            {
                fightTime = 40;
            }
            else if (Round < 30)
            {
                fightTime = 50;
            }
            else if (Round < 40)
            {
                fightTime = 60;
            }
            else if (Round < 50)
            {
                fightTime = 70;
            }
            else if (Round < 60)
            {
                fightTime = 80;
            }

            FightTime.instance.ShowTime(fightTime);
        }
    }

    /// <summary>
    /// Adds seconds to the running countdown and to addPlayTime. It is not blocked by isGameOver.
    /// </summary>
    public void PlusTime( int plusTime )
    {
        fightTime += plusTime;
        addPlayTime += plusTime;
        FightTime.instance.ShowAddTime(plusTime);
    }

    void PlusGetJumpPoint(int plusPoint)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("PlusGetJumpPoint :: " + plusPoint);

        infinitePoint += plusPoint;
        InfiniteWarPointLabel.instance.SetPoint(infinitePoint);
    }
    
    /// <summary>
    /// Ignored after game over, so kills that land after the end do not count.
    /// </summary>
    void PlusKillMonsterPoint(int plusPoint)
    {
        if (isGameOver == false)
        {
            monsterKillcount++;
            monsterKillPoint += plusPoint;
            infinitePoint += plusPoint;
            InfiniteWarPointLabel.instance.SetPoint(infinitePoint);
        }
    }

    void PlusComboPoint(int plusPoint)
    {
        if (isGameOver == false)
        {
            infinitePoint += plusPoint;
            bonusComboPoint += plusPoint;
            InfiniteWarPointLabel.instance.SetPoint(infinitePoint);
        }
    }

    public int GetInfiniteMatchPoint()
    {
        return infinitePoint;
    }

    /// <summary>
    /// Each call is worth one combo point.
    /// </summary>
    public void AddComboPoint()
    {
        int plusPoint = 1;
        PlusComboPoint(plusPoint);
    }

    /// <summary>
    /// 기존 원칙에 벗어나는 코드임. 코드 수정시 어떤 영향이 있는지 신중하게 체크하세요
    /// </summary>
    internal void PlayerDieUI()
    {
        isGameOver = true;
        StopCoroutine("FightTimeCal");
        StartCoroutine(GameOverCo());
    }

    IEnumerator GameOverCo()
    {
        TextAlert.instance.ShowText("GAME OVER");
        yield return new WaitForSeconds(4f);

        // m_IsInitOneCall stops repeated GameOverCo runs from opening the window twice. The
        // time-over path sets it too.
        if (!m_IsInitOneCall)
        {
            PopupResultWindow();
            m_IsInitOneCall = true;
        }
    }
    
    /// <summary>
    /// Sends the separate point sources, the round, the max combo, the gold, the kill count and the
    /// play time to the result window. playTime is only meaningful once the round loop has turned
    /// fTimeCal into elapsed seconds.
    /// </summary>
    public void PopupResultWindow()
    {
        int totalGold = GetTakeGold();

        playTime = (int)fTimeCal;

        InfiniteMatchResult.instance.gameObject.SetActive(true);

        InfiniteMatchResult.instance.Init(monsterKillPoint,
            bonusComboPoint,
            getJumpPoint,
			TimeBonusPoint,
            (short)currentPlayRound,
            (short)GHStage.MaxComboCount,
            totalGold,
			monsterKillcount,
		    playTime);
    }
    
    /// <summary>
    /// Returns 0 when no manager exists.
    /// </summary>
    public static int GetCurrentPlayRound()
    {
        if(instance == null)
        {
            return 0;
        }

        return instance.currentPlayRound;
    }

    /// <summary>
    /// Adds kill, combo and jump points only. TimeBonusPoint is not included here, although it is
    /// part of infinitePoint.
    /// </summary>
    public static int GetTotalPoint()
    {
        if( instance == null )
        {
            return 0;
        }

        return instance.monsterKillPoint + instance.bonusComboPoint + instance.getJumpPoint;
    }

    public static int GetTakeGold()
    {
        return GainMoney.instance.GetGainMoney();
    }

	// 지속시간 증가 보상 표시용
	internal void RegenSoulEffect(Vector3 spawnPosition, bool isBoss)
	{
        StartCoroutine(MoveTimePositionCo(spawnPosition, isBoss) );
	}

	/// <summary>
	/// Waits for the effect's animation, scaled by its playback speed, then eases the effect toward
	/// the timer. The lerp factor is ((now − start) / 4)² per frame, so it is 0.25 after 2 seconds
	/// and 1 after 4 seconds, which lands the effect on the target. A boss effect gives 10 seconds
	/// and 100 points; any other gives 1 second and 10 points.
	/// </summary>
	IEnumerator MoveTimePositionCo(Vector3 spawnPosition, bool isBoss)
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("dropGetTime"));

		GameObject soulEffect = (GameObject)BundleManager.InstantiateObject("dropGetTime", spawnPosition, Quaternion.identity);

        // Counted only after the effect exists; the round loop waits for this counter to drop back
        // to zero.
        ++nSoulCount;

		Animation ani = soulEffect.GetComponentInChildren<Animation>();
		AnimationClip clip = ani.GetClip(ani.clip.name);
		float animationLength = clip.length / ani[clip.name].speed;

		yield return new WaitForSeconds(animationLength);

		float speed = 0f;
		float startTime = Time.time - float.Epsilon;
		float maxMoveTime = 4f;

		while (Vector3.Distance(timerPosition.transform.position, soulEffect.transform.localPosition) > 0.5f)
		{
			speed = (Time.time - startTime) / maxMoveTime;
			speed *= speed;

			soulEffect.transform.localPosition = Vector3.Lerp(soulEffect.transform.localPosition, timerPosition.transform.position, speed);
			yield return null;
		}

		PlusTime(isBoss ? 10 : 1);
		PlusKillMonsterPoint(isBoss ? 100 : 10);
		Destroy(soulEffect);

        --nSoulCount;

        // Clamps the counter so that it never goes below zero.
        if (nSoulCount < 0)
            nSoulCount = 0;
	}
}
