/*
 * Monster behaviour here covers network sync and guardian skill effects. Attack choices are agreed
 * over the network: WaitDecideSkill sends the locally chosen attack index, then waits until
 * receiveNetworkDecidedAttack is filled in. Incoming hits are applied once per attacker kind,
 * attacker ID and command index before OnDamage runs. SetNetworkStatus copies a networked
 * monster's snapshot onto this instance, and RestartFsm bumps fsmChangeIndex so a pending
 * WaitDecideSkill loop exits. The skill coroutines read tempSkillAttribute or
 * guardianSkillAttribute and, depending on game mode, shorten cooldowns, add SP or spawn a
 * replacement guardian.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class MonsterFSM : AnimateEnemy
{
    /// <summary>
    /// Merges awakening entries into one value per name. _activationAwakeningSkillIndex is read in
    /// step with _list, so it must be at least as long, and each index must exist in
    /// awakeningValueAttributeMap[name]. For example, names [A, A] with indices [0, 1], whose
    /// Value1 are 2 and 3, give A.Value1 = 5.
    /// </summary>
    public static Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue> GetAwakeningStatus(List<GlobalData.AwakeningName> _list, List<int> _activationAwakeningSkillIndex)
    {
        Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue> dic = new Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue>();

        for (int i = 0; i < _list.Count; i++)
        {
            GlobalData.AwakeningName name = _list[i];
            int index = _activationAwakeningSkillIndex[i];
            // A fresh value is built for each entry, so summing below never changes the table
            // stored in GlobalData.
            GlobalData.AwakeningValue value = new GlobalData.AwakeningValue();
            value.Value1 = GlobalData.instance.awakeningValueAttributeMap[name][index].Value1;
            value.Value2 = GlobalData.instance.awakeningValueAttributeMap[name][index].Value2;
            value.Value3 = GlobalData.instance.awakeningValueAttributeMap[name][index].Value3;
            value.StringValue = GlobalData.instance.awakeningValueAttributeMap[name][index].StringValue;

            if (dic.ContainsKey(name) == false)
                dic.Add(name, value);
            else
            {
                // Duplicate names add Value1 to Value3 onto the running totals. StringValue is not
                // summed, so the stored entry keeps the StringValue of the last occurrence in the
                // list.
                value.Value1 += dic[name].Value1;
                value.Value2 += dic[name].Value2;
                value.Value3 += dic[name].Value3;

                dic[name] = value;
            }
        }

        return dic;
    }

    public override float GetRadius()
    {
        // Always reports normalRadius, whatever the monster's current size or state.
        return this.normalRadius;
    }

    /// <summary>
    /// Walks to a random point near the owner. The detection check inside the loop can cut the walk
    /// short. Control then returns to the main FSM unless the state changed meanwhile.
    /// </summary>
    protected override IEnumerator MatchDefaultPositionMove()
    {
        NavAgentUpdate(true);

        // Each axis offset has a magnitude between the min and max moveable distances. Its sign is
        // flipped independently when RandomValue exceeds 0.5, so the point can fall in any
        // quadrant around the owner.
        float addX = GetRandomRange(minMoveableDistance, maxMoveableDistance);
        float addZ = GetRandomRange(minMoveableDistance, maxMoveableDistance);
        if (0.5f < RandomValue) addX *= -1;
        if (0.5f < RandomValue) addZ *= -1;

        // Without an owner the offset is dropped and the base point stays at the world origin.
        Vector3 toPos = Vector3.zero;
        if (OwnerPlayer != null)
        {
            toPos = OwnerPlayer.transform.position + new Vector3(addX, 0, addZ);
        }

        toPos = GetNavPosition(toPos);
        SetNavDestinationAndLookAt(toPos);

        // One frame passes after the destination is set, so remainingDistance is read after the
        // agent has taken the new destination.
        yield return null;
        PlayAnimation(walkAniName);
        // The walk ends when the agent is within its own radius of the destination, or when a
        // state change is flagged.
        while (navMeshAgent.radius < navMeshAgent.remainingDistance && !StateChange)
        {
            // While time is paused, a frame is skipped without running target detection.
            if (Time.deltaTime == 0f)
            {
                yield return null;
            }
            else
            {
                // A target is detected only when detection is enabled, the target is inside
                // detectRange, and this monster is not standing in for another one through
                // sheepOriginalMonster.
                if (ingRandomMoveFindTarget && GetTargetDistance() < detectRange && sheepOriginalMonster == null)
                {
                    OnDetectRange();
                    break;
                }

                yield return null;
            }
        }
        // Detection is switched on after the first walk, so later walks can be interrupted by a
        // target.
        ingRandomMoveFindTarget = true;

        if (sheepOriginalMonster != null)
        {
            NetworkValueCheckFsm = RandomMove;
        }

        if (!stateChange)
            MainFSM(false);
    }

    internal void SetCharacterSlot(CharacterSlot _characterSlot)
    {
        characterSlot = _characterSlot;
    }

    /// <summary>
    /// Builds an ID as 1,000,000,000 + owner's index in UserInfoList + polymorph counter. For
    /// example, owner index 2 with counter 15 gives 1,000,000,017. With no owner the index part is
    /// 900,000,000 and the stage counter is used, so counter 3 gives 1,900,000,003. The sum is
    /// computed in int before widening to long.
    /// </summary>
    public long GetPolyMorphNetworkID()
    {
        int userIndex = 900000000;
        int polyMorphID;
        if (OwnerPlayer)
        {
            // FindIndex yields -1 when the owner is not in UserInfoList.
            userIndex = PartyPlayManager.instance.UserInfoList.FindIndex(x => x.player == OwnerPlayer);
            polyMorphID = OwnerPlayer.GeneratPolyMorphID();
        }
        else
        {
            polyMorphID = GHStage.instance.GeneratPolyMorphID();
        }

        int networkID = 1000000000 + userIndex + polyMorphID;

        return networkID;
    }

    public bool IsReceiveDieInfo
    {
        get { return isReceiveDieInfo; }
        set { isReceiveDieInfo = value; }
    }

    /// <summary>
    /// Resolves p.customAttack into the attack all peers agree on. If a decision has already
    /// arrived, it is used at once. Otherwise this side sends its own choice and waits frame by
    /// frame.
    /// </summary>
    IEnumerator WaitDecideSkill(MonsterCustomAttackPointer p)
    {
        if (object.Equals(m_go, null))
        {
            if (p.customAttack == null)
                Debug.LogWarning("1 customAttack == null");

            yield break;
        }

        // A decision received before this call takes priority over the local pick.
        if (this.receiveNetworkDecidedAttack != null)
        {
            p.customAttack = monsterAttacks[this.receiveNetworkDecidedAttack.attackIndex];

            if (p.customAttack == null)
                Debug.LogWarning("2 customAttack == null");

            yield break;
        }
        NetworkAttackInfo sendNetworkAttackInfo = new NetworkAttackInfo();
        // The attack is sent as its position in monsterAttacks. FindIndex returns -1 if
        // p.customAttack is not in the list.
        sendNetworkAttackInfo.attackIndex = monsterAttacks.FindIndex(x => x == p.customAttack);
        sendNetworkAttackInfo.monsterID = monsterID;

        SendEvent(RealTimeBlockType.UniqueConmmandNumber, RealTimeObjectEventType.MonsterAttackChange
                , sendNetworkAttackInfo.ToByte());

        // fsmChangeIndex is captured here. When RestartFsm increments it, this wait stops without
        // touching p.
        int startFsmIndex = fsmChangeIndex;
        while (this.receiveNetworkDecidedAttack == null)
        {
            yield return null;
            if (startFsmIndex != fsmChangeIndex)
            {
                yield break;
            }
        }

        // The received index is applied only if no state change happened while waiting.
        if (!this.StateChange)
        {
            p.customAttack = monsterAttacks[this.receiveNetworkDecidedAttack.attackIndex];
        }

        if (p.customAttack == null)
            print("3 customAttack == null");

        // Clearing the decision makes the next call send a new request instead of reusing this
        // reply.
        this.receiveNetworkDecidedAttack = null;
    }

    /// <summary>
    /// Builds the nested map kind → network ID → command indices on demand, so a first hit from any
    /// attacker creates its entries.
    /// </summary>
    private void RecordAttackIndex(Attackable.Kind kind, long networkID, int attackedIndex)
    {
        if (attackIndexMap.ContainsKey(kind) == false)
        {
            attackIndexMap[kind] = new Dictionary<long, HashSet<int>>();
        }

        if (attackIndexMap[kind].ContainsKey(networkID) == false)
        {
            attackIndexMap[kind][networkID] = new HashSet<int>();
        }

        attackIndexMap[kind][networkID].Add(attackedIndex);
    }

    /// <summary>
    /// Read-only lookup. A missing kind or ID means the command has not been applied, and no
    /// entries are created.
    /// </summary>
    private bool IsApplyedAttackedIndex(Attackable.Kind objectType, long objectID, int commandIndex)
    {
        if (attackIndexMap.ContainsKey(objectType) == false)
        {
            return false;
        } 
        
        if (attackIndexMap[objectType].ContainsKey(objectID) == false)
        {
            return false;
        }

        return attackIndexMap[objectType][objectID].Contains(commandIndex);
    }

    /// <summary>
    /// Deduplicates hit messages. A repeated (objectType, objectID, commandIndex) triple is
    /// ignored, so the same network attack damages this monster only once. Recorded indices are not
    /// removed here.
    /// </summary>
    internal void OnReceiveNetworkAttacked(Server.MsgStruct.SMESSAGE_REQUEST_NET_STAGE_EVENT rMsg, MonsterAttackOption monsterCustomAttack)
    {
        if (IsApplyedAttackedIndex(rMsg.objectType, rMsg.objectID, rMsg.commandIndex))
            return;

        RecordAttackIndex(rMsg.objectType, rMsg.objectID, rMsg.commandIndex);
        OnDamage(monsterCustomAttack);
    }

    /// <summary>
    /// After a one-second delay, moves NetworkCommandIndex past the received index, but never
    /// lowers it. For example, local 5 with received 7 becomes 8, while local 9 stays 9.
    /// </summary>
    IEnumerator SyncNetworkIndex(int commandIndex)
    {
        yield return new WaitForSeconds(1f);
        if (NetworkCommandIndex <= commandIndex)
            NetworkCommandIndex = commandIndex + 1;
    }

    /// <summary>
    /// -1 means no skill and returns null. An index at or beyond monsterAttacks.Count logs a
    /// warning and also returns null.
    /// </summary>
    internal MonsterCustomAttack GetAttackAttribute(int monsterSkillIndex)
    {
        if (-1 != monsterSkillIndex)
        {
            if (monsterAttacks.Count > monsterSkillIndex)
                return monsterAttacks[monsterSkillIndex];
            else
                Debug.LogWarning("monsterFSM.monsterAttacks.Count >= monsterSkillIndex : " + monsterAttacks.Count + ", " + monsterSkillIndex);
        }

        return null;
    }
    public void SetMainFSM()
    {
        this.MainFSM(true);
    }

    /// <summary>
    /// Applies a networked monster snapshot. The raid boss table is checked first; its entry is
    /// wrapped in a new MonsterAttribute, and regular monsters take the monsterAttributeMap entry
    /// as stored.
    /// </summary>
    internal void SetNetworkStatus(StageRaidManager.NetworkMonsterInfo networkMonster)
    {
        this.NetworkID = networkMonster.networkID;
        this.networkCommandIndex = networkMonster.networkCommandIndex;
        this.networkAttackCommandIndex = networkMonster.networkAttackCommandIndex;
        monsterID = networkMonster.monsterID;

        if (GlobalData.instance.raidBossAttributeMap.ContainsKey(networkMonster.monsterID))
            monsterAttribute = new GlobalData.MonsterAttribute(GlobalData.instance.raidBossAttributeMap[networkMonster.monsterID]);
        else
            monsterAttribute = GlobalData.instance.monsterAttributeMap[networkMonster.monsterID];

        // The level is set before HitPoint, so the HP from the snapshot is the last value written.
        SetCurrentLevel(networkMonster.level);
        this.state = networkMonster.status;
        HitPoint = networkMonster.hP;
        this.Fsm = GetFsmMethod( networkMonster.fsmIndex);
        SetRandomSeed(networkMonster.randomSeed);
        
        // The position is forced rather than walked to, so the monster appears at the snapshot
        // location at once.
        ForceMovePositoin(networkMonster.pos);

        transform.localScale = Vector3.one * networkMonster.scale;

        // -1 means the monster belongs to no fight area. Any other value is used as an index into
        // FightArea.fightAreas.
        if (networkMonster.fightAreaNetworkID != -1)
        {
            this.fightArea = FightArea.fightAreas[(int)networkMonster.fightAreaNetworkID];
        }
    }

    /// <summary>
    /// Restarts the state machine. The fsmChangeIndex increment ends any WaitDecideSkill loop
    /// started under the old FSM, and the command index jumps ahead by 10 before MainFSM(true)
    /// runs.
    /// </summary>
    internal void RestartFsm()
    {
        this.fsmChangeIndex++;
        this.NetworkCommandIndex += 10;
        this.SetMainFSM();
    }

    internal void StopPolyMorph()
    {
        // Zeroing both timers ends the appearance change and polymorph durations.
        changeAppearnceEndTime = 0f;
        polyTime = 0f;
    }

    /// <summary>
    /// After Value4 seconds, gives the selected player Value1 × SpMax SP, but only when this
    /// monster is an ally. For example, SpMax 200 with Value1 0.1 adds 20 SP.
    /// </summary>
    IEnumerator Hunter_SP_PlusSkill(int _skillNumber)
    {
        float MPper = tempSkillAttribute[_skillNumber].Value1;
        float skillDelayTime = tempSkillAttribute[_skillNumber].Value4;

        yield return new WaitForSeconds(skillDelayTime);
        if (Player.SelectPlayer != null && this.isAlly)
        {
            float MP_Add_Force = Player.SelectPlayer.SpMax * MPper;
            Player.SelectPlayer.AddSP(MP_Add_Force, true);
        }
    }

    /// <summary>
    /// Shortens cooldowns by fCoolPer for the player's attack base and for every helper guardian
    /// that has a MatchAttackMonster, excluding this guardian itself. A null player does nothing.
    /// </summary>
    public void CoolTimeChange(Player player, float fCoolPer)
    {
        if (player == null)
            return;

        for (int i = 0; i < player.helperGuardians.Length; i++)
        {
            if (player.helperGuardians[i] != null
                && player.helperGuardians[i] != this
                && player.helperGuardians[i].MatchAttackMonster)
            {
                player.helperGuardians[i].MatchAttackMonster.CoolEndTime_Change(fCoolPer);
            }
        }
        player.playerAttackBase.Set_CoolTime(fCoolPer);
    }

    /// <summary>
    /// Applies a Value1 cooldown cut to the side this guardian fights for. The targets depend on
    /// the game mode; GuildWar applies nothing.
    /// </summary>
    void SkillCoolTimeRecovery(int _skillNumber)
    {
        float skillPercent = tempSkillAttribute[_skillNumber].Value1;

        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
                    if (PartyPlayManager.IsNetworkGameMode)
                    {
                        // In network play the player is found through the user whose guardian list
                        // contains an eid equal to this networkID, not through the locally
                        // selected player.
                        CNetUserInfo user = PartyPlayManager.instance.UserInfoList.Find(x => x.guardians.Find(y => y.eid == this.networkID) != null);
                        CoolTimeChange(user.player, skillPercent);
                    }
                    else
                    {
                        CoolTimeChange(Player.SelectPlayer, skillPercent);
                    }
                }
                break;

            case GHGlobal.GameMode.MonsterArena:
                {
                    // Arena allies only shorten the cooldowns of other allied guardians'
                    // MatchAttackMonster.
                    if (this.isAlly)//아구몬 스킬
                    {
                        for (int i = 0; i < matchModeManager.myGuardians.Count; i++)
                        {
                            if (matchModeManager.myGuardians[i] != null
                            && matchModeManager.myGuardians[i] != this
                            && matchModeManager.myGuardians[i].MatchAttackMonster)
                            {
                                matchModeManager.myGuardians[i].MatchAttackMonster.CoolEndTime_Change(skillPercent);
                            }
                        }
                    }
                    else//적 아구몬
                    {
                        for (int i = 0; i < matchModeManager.enemyGuardians.Count; i++)
                        {
                            if (matchModeManager.enemyGuardians[i] != null
                             && matchModeManager.enemyGuardians[i] != this)
                            {
                                if (matchModeManager.enemyGuardians[i].MatchAttackMonster)
                                {
                                    matchModeManager.enemyGuardians[i].MatchAttackMonster.CoolEndTime_Change(skillPercent);
                                }
                                // Enemy arena guardians also have their next usable time pulled
                                // forward by cooltime × percent. The cut is capped so the time
                                // stays 0.1 s ahead of now. For example, cooltime 10 and percent
                                // 0.3 give 3, but with the time 2 s away the cap is 1.9, leaving
                                // it 0.1 s in the future.
                                float changeValue = matchModeManager.enemyGuardians[i].cooltimeofArenaEnemy * skillPercent;
                                float nextTime = matchModeManager.enemyGuardians[i].ableTimeWhenArenaEnemyGuardian - UnityEngine.Time.time - 0.1f;

                                if (changeValue >= nextTime)
                                    changeValue = nextTime;
                                matchModeManager.enemyGuardians[i].ableTimeWhenArenaEnemyGuardian -= changeValue;
                            }
                        }
                    }
                }
                break;

            case GHGlobal.GameMode.BossRaid:
                // In BossRaid the player's attack cooldown is cut only for an ally, while the
                // guardian loop below runs for either side.
                if (null != Player.SelectPlayer && this.isAlly)//아구몬 스킬
                {
                    Player.SelectPlayer.playerAttackBase.Set_CoolTime(skillPercent);
                }

                for (int i = 0; i < userGuardians.Count; i++)
                {
                    if (userGuardians[i] != null
                        && userGuardians[i] != this
                        && userGuardians[i].MatchAttackMonster)
                    {
                        userGuardians[i].MatchAttackMonster.CoolEndTime_Change(skillPercent);
                    }
                }
                break;

            case GHGlobal.GameMode.GuildWar:
                break;
        }
    }

    /// <summary>
    /// After ContinueTime seconds, spawns a fresh guardian with this one's ID and levels. Its HP is
    /// set to HpMax × Value1, and it replaces this guardian in the slot list for the current mode.
    /// </summary>
    IEnumerator Revive_Guardian_Skill_PassiveSelf(int _skillNumber)
    {
        float HPpercent = guardianSkillAttribute.Value1;
        float skillDelayTime = guardianSkillAttribute.ContinueTime;

        yield return new WaitForSeconds(skillDelayTime);

        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
                    MonsterFSM guardianRevive_Stage = GHStage.LoadAttackGuardian(GuardianID, guardianLevel, guardianSkillLevel, matchAttackMonster, false, true, cGuardianInfo);
                    guardianRevive_Stage.isAlly = this.isAlly;
                    NavMeshAgent reviveGuardian_NavMeshAgent_Stage = guardianRevive_Stage.GetComponent<NavMeshAgent>();

                    if (guardianRevive_Stage.matchAttackMonster)
                    {
                        guardianRevive_Stage.matchAttackMonster.SetGaurdianRevive();
                    }

                    // The agent is off while the transform is moved, then re-enabled so navigation
                    // starts from the new position.
                    reviveGuardian_NavMeshAgent_Stage.enabled = false;
                    guardianRevive_Stage.transform.position = OwnerPlayer.transform.position;
                    reviveGuardian_NavMeshAgent_Stage.enabled = true;

                    // For example, HpMax 1000 with Value1 0.5 revives at 500 HP.
                    float ReHP_Stage = guardianRevive_Stage.HpMax * HPpercent;
                    guardianRevive_Stage.SetHP(ReHP_Stage);

                    // The revived guardian goes into the helper slot that holds this guardian. Its
                    // active skill then starts on this guardian's cooldown.
                    for (int i = 0; i < OwnerPlayer.helperGuardians.Length; ++i)
                    {
                        if (OwnerPlayer.helperGuardians[i] == this)
                        {
                            OwnerPlayer.helperGuardians[i] = guardianRevive_Stage;
                            
                            if(guardianRevive_Stage.MatchAttackMonster != null)
                            {
                                guardianRevive_Stage.MatchAttackMonster.StartCoolTime(this.activeSkill.coolTime);
                            }
                            break;
                        }
                    }
                    // The effect is spawned at this guardian's position, after the asset bundle is
                    // ready.
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                    BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
                }
                break;

            case GHGlobal.GameMode.MonsterArena:
                {
                    if (this.isAlly)//아구몬 스킬
                    {
                        MonsterFSM guardianRevive_SelfArena = GHStage.LoadAttackGuardian(GuardianID, guardianLevel, guardianSkillLevel, matchAttackMonster, false, true, cGuardianInfo);
                        guardianRevive_SelfArena.isAlly = this.isAlly;
                        NavMeshAgent reviveGuardian_NavMeshAgent_SelfArena = guardianRevive_SelfArena.GetComponent<NavMeshAgent>();

                        if (guardianRevive_SelfArena.matchAttackMonster)
                        {
                            guardianRevive_SelfArena.matchAttackMonster.SetGaurdianRevive();
                        }

                        reviveGuardian_NavMeshAgent_SelfArena.enabled = false;
                        guardianRevive_SelfArena.transform.position = this.transform.position;
                        reviveGuardian_NavMeshAgent_SelfArena.enabled = true;
                        float ReHP_SelfArena = guardianRevive_SelfArena.HpMax * HPpercent;
                        guardianRevive_SelfArena.SetHP(ReHP_SelfArena);

                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                        BundleManager.InstantiateObject("ReviveEffect", this.transform.position, Quaternion.identity);

                        // The first dead slot with the same GuardianID is replaced. The new
                        // guardian starts its active skill on this guardian's cooldown.
                        for (int i = 0; i < matchModeManager.myGuardians.Count; i++)
                        {
                            if (matchModeManager.myGuardians[i].IsDie() && matchModeManager.myGuardians[i].GuardianID == guardianRevive_SelfArena.GuardianID)
                            {
                                matchModeManager.myGuardians[i] = guardianRevive_SelfArena;

                                if (guardianRevive_SelfArena.MatchAttackMonster != null)
                                {
                                    guardianRevive_SelfArena.MatchAttackMonster.StartCoolTime(this.activeSkill.coolTime);
                                }
                                break;
                            }
                        }
                    }
                    else// 적 아구몬
                    {
                        // The enemy spawn passes false as the sixth argument where the allied
                        // paths pass true.
                        MonsterFSM guardianRevive_SelfArena_Enemy = GHStage.LoadAttackGuardian(GuardianID, guardianLevel, guardianSkillLevel, matchAttackMonster, false, false, cGuardianInfo);
                        guardianRevive_SelfArena_Enemy.isAlly = this.isAlly;
                        NavMeshAgent reviveGuardian_NavMeshAgent_SelfArena_Enemy = guardianRevive_SelfArena_Enemy.GetComponent<NavMeshAgent>();

                        if (guardianRevive_SelfArena_Enemy.matchAttackMonster)
                        {
                            guardianRevive_SelfArena_Enemy.matchAttackMonster.SetGaurdianRevive();
                        }

                        reviveGuardian_NavMeshAgent_SelfArena_Enemy.enabled = false;
                        guardianRevive_SelfArena_Enemy.transform.position = this.transform.position;
                        reviveGuardian_NavMeshAgent_SelfArena_Enemy.enabled = true;
                        float ReHP_SelfArena_Enemy = guardianRevive_SelfArena_Enemy.HpMax * HPpercent;
                        guardianRevive_SelfArena_Enemy.SetHP(ReHP_SelfArena_Enemy);

                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                        BundleManager.InstantiateObject("ReviveEffect", this.transform.position, Quaternion.identity);

                        for (int i = 0; i < matchModeManager.enemyGuardians.Count; i++)
                        {
                            if (matchModeManager.enemyGuardians[i].IsDie() && matchModeManager.enemyGuardians[i].GuardianID == guardianRevive_SelfArena_Enemy.GuardianID)
                            {
                                matchModeManager.enemyGuardians[i] = guardianRevive_SelfArena_Enemy;
                                if(matchModeManager.enemyGuardians[i].MatchAttackMonster != null)
                                {
                                    matchModeManager.enemyGuardians[i].MatchAttackMonster.StartCoolTime(this.activeSkill.coolTime);
                                }
                                break;
                            }
                        }
                    }
                }
                break;

            case GHGlobal.GameMode.BossRaid:
                {
                    MonsterFSM guardianRevive_bossRaid = GHStage.LoadAttackGuardian(GuardianID, guardianLevel, guardianSkillLevel, matchAttackMonster, false, true, cGuardianInfo);
                    guardianRevive_bossRaid.isAlly = this.isAlly;
                    NavMeshAgent reviveGuardian_NavMeshAgent_bossRaid = guardianRevive_bossRaid.GetComponent<NavMeshAgent>();

                    if (guardianRevive_bossRaid.matchAttackMonster)
                    {
                        guardianRevive_bossRaid.matchAttackMonster.SetGaurdianRevive();
                    }

                    reviveGuardian_NavMeshAgent_bossRaid.enabled = false;
                    // A revived ally is placed at the selected player. Otherwise it is placed at
                    // the world origin.
                    if (Player.SelectPlayer != null && this.isAlly)
                    {
                        guardianRevive_bossRaid.transform.position = Player.SelectPlayer.transform.position;
                    }
                    else
                    {
                        guardianRevive_bossRaid.transform.position = Vector3.zero;
                    }
                    reviveGuardian_NavMeshAgent_bossRaid.enabled = true;
                    float ReHP_bossRaid = guardianRevive_bossRaid.HpMax * HPpercent;
                    guardianRevive_bossRaid.SetHP(ReHP_bossRaid);

                    // In BossRaid the dead slot is replaced without starting the revived
                    // guardian's cooldown.
                    for (int i = 0; i < userGuardians.Count; i++)
                    {
                        if (userGuardians[i].IsDie() && userGuardians[i].GuardianID == guardianRevive_bossRaid.GuardianID)
                        {
                            userGuardians[i] = guardianRevive_bossRaid;
                            break;
                        }
                    }
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                    BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
                }
                break;
            
            case GHGlobal.GameMode.GuildWar:
                break;
        }
        yield return null;
    }
}
