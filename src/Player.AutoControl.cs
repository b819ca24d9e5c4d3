/*
 * Runs a player's automatic control as a chain of coroutine states. SetAutoControlMode either
 * starts StartFsmLoopAC or starts ChangeManualMode. StartFsmLoopAC waits for the fight, the
 * animation driver and the loaded mesh, then repeatedly runs whatever coroutine fsm holds.
 * ChangeManualMode waits for the current animation, then clears FsmLoopAlive and raises
 * StateChange. Each state ends by assigning its successor through NetworkValueCheckFsm, often via
 * MainFSMAC, which prefers a queued nextMainFsm and otherwise falls back to DefaultPositionMoveAC.
 * DefaultPositionMoveAC picks a destination in this order: recovery item, nearest attack target,
 * waypoint, target after the area is cleared, and finally a random or bomb-avoiding move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 몬스터 속성, 특별한 이유 없으면 Player에 추가
/// </summary>
public partial class Player : Attackable
{
    /// <summary>
    /// 포즈 리줌 에러용 메서드, 이외 사용금지
    /// </summary>
    public void StopAiMove()
    {
        // Unlike StopAiResultUI, this does not stop StartFsmLoopAC; it only replaces the current
        // state through NetworkValueCheckFsm.
        NavAgentUpdate(false);        
        HUDController.SetSelectCharacterButton();
        NetworkValueCheckFsm = IdleAnimation;        
        GetComponent<AudioSource>().enabled = false;
    }

    /// <summary>
    /// Does the same halting steps as StopAiMove but ends the loop itself. The string overload of
    /// StopCoroutine is used because the loop is always started by name, and Unity only stops
    /// string-started coroutines that way.
    /// </summary>
    public void StopAiResultUI()
    {
        NavAgentUpdate(false);
        HUDController.SetSelectCharacterButton();
        GetComponent<AudioSource>().enabled = false;
        StopCoroutine("StartFsmLoopAC");
    }

    /// <summary>
    /// True pauses: the agent and audio are turned off and the loop is stopped. False resumes:
    /// FsmLoopAlive is cleared first, because StartFsmLoopAC returns early when it finds the flag
    /// set. The saved mode is then forced to auto before the loop restarts.
    /// </summary>
    public void SetAiMoveOnPause(bool _isboolen)
    {
        NavAgentUpdate(!_isboolen);
        GetComponent<AudioSource>().enabled = !_isboolen;

        if (_isboolen)
        {
            StopCoroutine("StartFsmLoopAC");
        }
        else
        {
            FsmLoopAlive = false;
            GHGlobal.SetAutoControlMode(true, true);
            StartCoroutine("StartFsmLoopAC");
        }
    }

    /// <summary>
    /// True while StartFsmLoopAC is waiting for readyState to reach LoadCompleteMesh; it is set
    /// back to false once that wait ends.
    /// </summary>
    public bool ingMeshLoad
    {
        get;
        private set;
    }

    /// <summary>
    /// state true selects auto and false selects manual. sendEvent matters only in network game
    /// mode, where it reports the change. Network actors skip saving and instead have their
    /// navMeshAgent cycled off and on; for other actors isSave stores the mode through GHGlobal.
    /// </summary>
    public void SetAutoControlMode(bool state, bool isSave = true, bool sendEvent = false)
    {
        autoControllMode = state;

        if (PartyPlayManager.IsNetworkGameMode)
        {
            if (sendEvent)
            {
                this.SendAutoControllState(state);
            }
        }

        if (IsNetworkActor)
        {
            this.navMeshAgent.enabled = false;
            this.navMeshAgent.enabled = true;
        }
        else if (isSave)
        {
            GHGlobal.SetAutoControlMode(state, true);
        }

        if (state)
        {
            if (SelectPlayer == this)
            {
                HUDController.instance.HideMoveStick();
                SetPotionDrinkWherePercent();
            }

            // Clears StateChange and stops any pending ChangeManualMode. Without this, a manual
            // switch still waiting on an animation would later raise StateChange and end the newly
            // started auto loop.
            StateChange = false;
            
            StopCoroutine("ChangeManualMode");
            ingChangeControlMode = false;            
            StartCoroutine("StartFsmLoopAC");
        }
        else
        {
            // Direction lock and navigation are released at once, but the hand-over itself waits
            // inside ChangeManualMode for the current animation to finish.
            LockDirection(false);
            NavAgentUpdate(false);            
            StartCoroutine("ChangeManualMode");

            if (SelectPlayer == this)
            {
				HUDController.SetSelectCharacterButton();
            }
        }
    }

    /// <summary>
    /// Waits until the target animation has finished or reached its loop and no hit-reaction motion
    /// is running. It then clears FsmLoopAlive and raises StateChange so the running state and the
    /// loop wind down. If HunterType becomes AutoControl during the wait, it exits without flagging
    /// a change.
    /// </summary>
    IEnumerator ChangeManualMode()
    {
        if (m_bip == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogError("ChangeManualMode::m_bip == null");
            }
            yield break;
        }

        ingChangeControlMode = true;
        nextMainFsm = null;

        while ((IsPlayingAnimation() && !IsLoopAnimationPlayed()) ||//나의 목표 애니메이션이 끝나지 않았거나
            ingAttackedMove)//내가 타격의 흔들림 모션중이라면
        {
            yield return null;
            if (HunterType == HunterTypeEnum.AutoControl)
            {
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(GHGlobal.AutoControlMode);
                }
                yield break;
            }
        }

        FsmLoopAlive = false;
        StateChange = true;

        ingChangeControlMode = false;
    }

    /// <summary>
    /// Uses the same wait as ChangeManualMode, except the hit-reaction condition lapses one second
    /// after start; for example, started at time 10, a hit motion no longer holds it after time 11.
    /// Network hunter types abort the wait; otherwise the next state becomes DefaultPositionMoveAC.
    /// </summary>
    IEnumerator WaitDefaultPositionMoveAC()
    {
        ingChangeControlMode = true;

        float maxWaitIngAttackedMove = Time.time + 1f;
        while ((IsPlayingAnimation() && !IsLoopAnimationPlayed()) ||//나의 목표 애니메이션이 끝나지 않았거나
            (ingAttackedMove && maxWaitIngAttackedMove > Time.time))//내가 타격의 흔들림 모션중이라면
        {
            yield return null;
            if (HunterType == HunterTypeEnum.NetworkAuto || HunterType == HunterTypeEnum.NetworkManual)
            {
                yield break;
            }

        }

        NetworkValueCheckFsm = DefaultPositionMoveAC;

        ingChangeControlMode = false;
    }

    /// <summary>
    /// Passes three gates in order: the fight has started, m_bip exists and the mesh is loaded. The
    /// initial state is assigned before the FsmLoopAlive check, so a second call while a loop is
    /// alive only replaces the state and then returns.
    /// </summary>
    IEnumerator StartFsmLoopAC()
    {
        if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
        {
            Debug.LogWarning("StartFsmLoopAC");
        }


        while (GHStage.IsFight == false)
        {
            if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
            {
                Debug.LogWarning("StartFsmLoopAC::GHStage.IsFight == false");
            }
            yield return null;
        }


        while (m_bip == null)
        {
            if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
            {
                Debug.LogWarning("StartFsmLoopAC::m_bip == null");
            }
            yield return null;
        }

        while (readyState != Player.ReadyState.LoadCompleteMesh)
        {
            ingMeshLoad = true;
            if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
            {
                Debug.LogWarning("StartFsmLoopAC::readyState != ReadyState.LoadCompleteMesh");
            }
            yield return null;
        }
        ingMeshLoad = false;

        if (IsOfflineActor)
        {
            SetFsmValueCheck(DefaultPositionMove, true);
        }
        else
        {
            SetFsmValueCheck(WaitDefaultPositionMoveAC, true);
        }

        if (FsmLoopAlive)
        {
            if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
            {
                Debug.LogWarning("StartFsmLoopAC::FsmLoopAlive == true");
            }
            yield break;
        }

        // Captures selection status at start; the loop ends once this player becomes, or stops
        // being, the selected player.
        bool startPlayerState = isSelectPlayer; 

        if (PartyPlayManager.IsNetworkGameMode)
        {
            while (!PartyPlayManager.IngNetworkGame)
            {
                if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
                {
                    Debug.LogWarning("StartFsmLoopAC::PartyPlayManager.IngNetworkGame == false");
                }
                yield return null;
            }
        }


        // Runs each state to completion. States chain by assigning fsm, so the loop continues
        // while one is set. Network hunter types leave after a single state, with the agent cycled
        // off and on.
        while (fsm != null && isSelectPlayer == startPlayerState)
        {
            FsmLoopAlive = true;            
            StateChange = false;

            yield return StartCoroutine(fsm());            

            if (HunterType == HunterTypeEnum.NetworkAuto || HunterType == HunterTypeEnum.NetworkManual)
            {
                navMeshAgent.enabled = false;
                navMeshAgent.enabled = true;
                break;
            }
        }
		if (GHGlobal.DevOption[DevOptionType.ShowFsmLoopAlive])
		{
			Debug.LogWarning(string.Format("{3}, {4} StartFsmLoopAC::fsm != null && isSelectPlayer == startPlayerState {0}, {1}, {2}", HunterType, fsm == null ? false : true, isSelectPlayer == startPlayerState, name, IsNetworkActor));
		}
        // Cleared when the loop ends so a later StartFsmLoopAC is not turned away by the
        // early-exit check.
        FsmLoopAlive = false;
    }

    /// <summary>
    /// 플레이어가 클릭한 아이템으로 갈지
    /// </summary>
    /// <param name="dropItem">클릭한 아이템, 넘어온 값이 아이템이 아닐경우 defaultpositionmove동작</param>
    public void SetPickUpItemAC(DropItem dropItem)
    {
        // Only DropedItem instances are queued. Any other DropItem leaves nextMainFsm as it was,
        // so MainFSMAC later makes its own choice.
        if (dropItem is DropedItem)
        {
            pickUpableItem = (DropedItem)dropItem;
            nextMainFsm = PickUpAndUseItemAC;
        }
    }

    /// <summary>
    /// With no item set, the state returns to DefaultPositionMoveAC. If the item lies farther than
    /// the agent radius, the player does not walk to it; MainFSMAC picks the next state instead,
    /// which is DefaultPositionMoveAC unless something was queued meanwhile.
    /// </summary>
    IEnumerator PickUpAndUseItemAC()
    {        
        if (pickUpableItem == null)
        {            
            NetworkValueCheckFsm = DefaultPositionMoveAC;
            yield break;
        }

        float distance = Vector3.Distance(pickUpableItem.transform.position, transform.position);

        if(distance > GetRadius())
        {
            MainFSMAC();
            yield break;
        }

        // The item is marked as taken before it is used. The state then waits for the pick-up
        // animation unless a state change interrupts it.
        pickUpableItem.playerAlreadyGet = true;
        PickUpablePlayer pickUpablePlayer = GetComponent<PickUpablePlayer>();

        pickUpablePlayer.UseItem(pickUpableItem);

        while (m_bip.IsPlaying(AniKind.pickUpItem) && !stateChange)
        {
            yield return null;
        }
        
        if (!stateChange)
        {
            MainFSMAC();
        }
    }

    /// <summary>
    /// Returns false when no fight area is active, and true only when the active area has no
    /// monsters left.
    /// </summary>
    public static bool ClearFightArea()
    {
        if (FightArea.activeFightArea && FightArea.activeFightArea.MonsterCount <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 플레이어가 특정 지점으로 자동 이동
    /// </summary>
    protected virtual IEnumerator DefaultPositionMoveAC()
    {
        bool isContinuDefaultPositionMove = false;

        #region
        // While a manual attack is running, the agent stays stopped and this state idles frame by
        // frame, giving up as soon as StateChange is raised.
        if (CurrentAttackID == ingManualAttack)
        {
            NavAgentUpdate(false);
        }

        while (CurrentAttackID == ingManualAttack)//내가 수동공격중이라면 제자리 걸음
        {
            Debug.LogWarning(string.Format("currentAttackID == ingManualAttack"));
            yield return null;

            if (StateChange)
            {
                yield break;
            }
        }

        NavAgentUpdate(true);

        if (IsNetworkActor == false)
        {
            // Non-network actors are restricted to nav area mask 1 here. A cleared fight area
            // later widens the mask to -1.
            navMeshAgent.walkableMask = 1;
        }

        Transform acDefaultPositionTr = null;
        WayPoint wayPoint = null;
        DropItem nearDropItem = null;

        AttackTarget = null;

        // Recovery items are searched only when HP or SP is below its maximum. acNotMovePosition
        // is passed along; it collects item positions where an earlier trip stalled.
        if (HitPoint != HpMax || manaPoint != SpMax)
        {
            bool lowHP = ((float)HitPoint <= HpMax * 1f);
            DropItem nearHpDropItem = null;
            if (lowHP)
            {
                nearHpDropItem = DropItem.FindNearestItem(transform.position, acNotMovePosition, new DropItem.ItemOption[] { DropItem.ItemOption.HpRecorvery });//DropItem.IsTypeHp
            }

            bool lowMP = ((float)manaPoint <= SpMax * 1f);
            DropItem nearMpDropItem = null;
            if (lowMP)
            {
                nearMpDropItem = DropItem.FindNearestItem(transform.position, acNotMovePosition, new DropItem.ItemOption[] { DropItem.ItemOption.MpRecorvery });//DropItem.IsTypeMp
            }


            if (nearHpDropItem != null || nearMpDropItem != null)
            {
                if (nearHpDropItem != null && nearMpDropItem != null)
                {

                    float hpDistance = (transform.position - nearHpDropItem.transform.position).sqrMagnitude;
                    float mpDistance = (transform.position - nearMpDropItem.transform.position).sqrMagnitude;

                    // Picks the item with the smaller squared distance, the nearer of the two.
                    nearDropItem = hpDistance < mpDistance ? nearHpDropItem : nearMpDropItem;

                }
                else
                {
                    nearDropItem = nearHpDropItem != null ? nearHpDropItem : nearMpDropItem;
                }

            }
        }
        #endregion

        // The first argument to FindNearestAttackTargetAC is false here and true in the fallback
        // that runs only after the fight area is cleared.
        if (nearDropItem == null)
        {
            //// 몬스터 공격
            AttackTarget = FindNearestAttackTargetAC(false, this.transform.position, !isAlly);
            if (AttackTarget)
            {
                acDefaultPositionTr = AttackTarget.transform;
            }
        }

        // With no target, the item search is repeated using only the options actually missing. For
        // example, full HP with SP below max searches MpRecorvery alone; nothing missing means no
        // search.
        if (AttackTarget == null)
        {
            if (nearDropItem == null)
            {
                List<DropItem.ItemOption> tempList = new List<DropItem.ItemOption>(2);
                if (this.HitPoint < HpMax)
                {
                    tempList.Add(DropItem.ItemOption.HpRecorvery);
                }

                if (this.manaPoint < SpMax)
                {
                    tempList.Add(DropItem.ItemOption.MpRecorvery);

                }

                if (tempList.Count > 0)
                {
                    nearDropItem = DropItem.FindNearestItem(transform.position, acNotMovePosition, tempList.ToArray());
                }

            }

            // 드롭 아이템
            if (nearDropItem != null)
            {
                // Heading for an item sets isContinuDefaultPositionMove, so this state repeats
                // after the trip. It also queues PickUpAndUseItemAC through SetPickUpItemAC.
                acDefaultPositionTr = nearDropItem.transform;
                isContinuDefaultPositionMove = true;
                this.SetPickUpItemAC(nearDropItem);
            }
            else
            {
                // 웨이 포인트
                wayPoint = WayPoint.GetHighPriorityNearDistance(transform.position);
                // Waypoints already recorded in acMoveCheckedIn are skipped, so the player never
                // heads back to a waypoint it has already passed.
                if (wayPoint != null && !acMoveCheckedIn.Contains(wayPoint))
                {
                    acDefaultPositionTr = wayPoint.transform;

                    if (ClearFightArea())
                    {
                        this.WalkableMask = -1;
                    }
                }
            }
        }

        if (acDefaultPositionTr == null)
        {
            //// 위 어느것 도 아니면 몬스터 공격
            if (ClearFightArea())
            {
                AttackTarget = FindNearestAttackTargetAC(true, this.transform.position, !isAlly);
                if (AttackTarget)
                {
                    acDefaultPositionTr = AttackTarget.transform;
                }
            }
        }


        // With no destination found, RandomMoveAc assigns the next state and this one ends.
        if (acDefaultPositionTr == null)
        {//radom move
            RandomMoveAc();
            yield break;
        }

        if (!navMeshAgent.enabled)
        {
            yield break;
        }

        // Waits for NavDestination and one more frame before reading remainingDistance, so the new
        // path is used.
        yield return StartCoroutine(NavDestination(acDefaultPositionTr.position));
        yield return null;


        string clipName = AniKind.monster_run;
        PlayAnimation(clipName, true);

        // Detects stalls on item trips. previousRemaindistance starts 0.01 above the current
        // distance. After that, a frame counts as stalled when the distance shrank by less than
        // 0.01; for example, 5.000 to 4.995 counts. The count is never reset, so the 31st stalled
        // frame overall marks the item unreachable and ends the trip.
        float notMoveOffset = 0.01f;
        float previousRemaindistance = notMoveOffset;

        if (navMeshAgent.enabled)
            previousRemaindistance += navMeshAgent.remainingDistance;

        float moveDistance = 0f;

        int notMoveCount = 0;

        if (navMeshAgent.enabled == false)
        {
            yield break;
        }
                
        ///// 몬스터들 걷는소리 냄, 보완용, 2방향으로퍼지는 사운드 활용
        if (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            PlaySoundLoop(runAudioClip, runVolume, runPitch, 2, 120, transform, 0);
        }

        while (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();

            if (nearDropItem != null)
            {
                moveDistance = (previousRemaindistance - navMeshAgent.remainingDistance);
                if (moveDistance < notMoveOffset)
                {
                    // Frames while GHGlobal.TimeScale differs from 1 are not counted toward the
                    // stall limit.
                    if (GHGlobal.TimeScale != 1f)
                    {
                        yield return null;
                        continue;
                    }

                    notMoveCount++;

                    if (notMoveCount > 30)
                    {
                        acNotMovePosition.Add(acDefaultPositionTr);
                        break;
                    }
                }
                previousRemaindistance = navMeshAgent.remainingDistance;
            }
            else  //처음에 몬스터를 잡으러 이동할때와 몬스터를 잡으로가는 중간에 체력약같은게 생길경우
            {
                // When heading for a target rather than an item, the move stops early once
                // CanSkillAcOrAi reports true.
                if (CanSkillAcOrAi())
                {
                    break;
                }
            }
            yield return null;

            // If the agent is disabled mid-move, this loop waits for it to come back before
            // reading the distance again.
            while (!navMeshAgent.enabled)
            {
                yield return null;
            };

        }//이동중... 네비게이션 목적지까지 도달중

        if (IsNetworkActor == false)
        {
            navMeshAgent.walkableMask = 1;
        }


        // A waypoint counts as passed once its door is open or its collider is disabled; later
        // searches then skip it.
        if (!stateChange && wayPoint != null)
        {
            DoorControl doorControl = wayPoint.GetComponent<DoorControl>();
            if (doorControl && doorControl.isOpenDoor)
            {
                acMoveCheckedIn.Add(wayPoint);
            }
            else if (wayPoint.GetComponent<Collider>() && !wayPoint.GetComponent<Collider>().enabled)
            {
                acMoveCheckedIn.Add(wayPoint);
            }
        }

        // Only without a state change does this state choose a successor: a queued nextMainFsm
        // through MainFSMAC, otherwise a repeat after an item trip, or else a random move.
        if (!stateChange)
        {
            if (nextMainFsm == null)
            {
                if (isContinuDefaultPositionMove)
                {
                    NetworkValueCheckFsm = DefaultPositionMoveAC;
                }
                else
                {
                    RandomMoveAc();
                }
            }
            else
            {
                MainFSMAC();
            }
        }

    }

    /// <summary>
    /// Looks for the nearest EnemyBomb closer than 5 units and targets a point 5 units straight
    /// away from it. With none nearby, x and z are each offset by 2 to 5 units with a random sign;
    /// for example, 3 and -4 gives position plus (3, 0, -4).
    /// </summary>
    private void RandomMoveAc()//따라갈 몬스터도 없고, 웨이포인트도 없고, 목표 아이템도 없으면 근처 폭탄으로부터 멀어지거나 주변으로 이동
    {
        Vector3 searchPoint = transform.position;
        //EnemyBomb
        float distance;
        float nearDistance = (5f) + 0f;        
        Transform nearEnemyTr = null;
        foreach (EnemyBomb enemyBomb in EnemyBomb.enemyBombs)
        {
            distance = Vector3.Distance(searchPoint, enemyBomb.transform.position);
            if (nearDistance > distance)
            {
                nearDistance = distance;
                nearEnemyTr = enemyBomb.transform;
            }
        }
        
        if(nearEnemyTr != null)
        {
            searchPoint += (searchPoint - nearEnemyTr.position).normalized * (5f);
        }
        else
        {
            float maxDistance = (5f);
            float minDistance = 2f;

            float x = UnityEngine.Random.Range(minDistance, maxDistance);
            float z = UnityEngine.Random.Range(minDistance, maxDistance);

            if (UnityEngine.Random.value > 0.5)
                x *= -1;

            if (UnityEngine.Random.value > 0.5)
                z *= -1;

            searchPoint = transform.position + new Vector3(x, 0, z);
        }
        SetMoveToPositionAttackAC(searchPoint, true);
    }  

    /// <summary>
    /// Does nothing when the player is dead or stateChange is already set, so an interrupted state
    /// never picks its successor. Otherwise it uses nextMainFsm once and clears it.
    /// </summary>
    protected virtual void MainFSMAC()
    {
        if (state == State.Die) return;

        if (stateChange)
        {
            if (logOn)
            {
                Debug.Log("main :: stateChange:" + fsm.Method);
                LogString("main :: stateChange:" + fsm.Method);
            }
            return;
        }
        else
        {
            if (logOn)
            {
                Debug.Log("MainFSMAC");
                LogString("MainFSMAC");
            }
        }



        if (nextMainFsm != null)
        {
            NetworkValueCheckFsm = nextMainFsm;
            nextMainFsm = null;
        }
        else
        {
            NetworkValueCheckFsm = DefaultPositionMoveAC;
        }

    }



}
