/*
 * Covers player facing, manual movement, item pick-up, revival, healing, party-slot layout and
 * buff bookkeeping. The manual-move path chains states through NetworkValueCheckFsm. SetPickUpItem
 * sets Destination and moveToPositionEndFn. MoveToPosition runs until the agent is within its
 * radius, then hands over to PickUpAndUseItem, which ends in IdleAnimationAC. Facing goes through
 * the Forward setter, smoothed by Slerp over the time since lastSlerpCallTime, a field both
 * look-at methods share. Static helpers act on the whole party through Players, AllPlayers and
 * StagePropertie.GameMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;

///==================///
///= 플레이어 클래스 =///
///==================///
public partial class Player : Attackable
{

    /// <summary>
    /// Sets forward toward the negated desired velocity. The step scales with time since the last
    /// look-at call; for example, rotateSlerp 10 and 0.02 s gives a Slerp factor of 0.2. Because
    /// lastSlerpCallTime is shared with LookAtSelectPlayer, calls to either shorten the other's
    /// delta.
    /// </summary>
    protected void LookAtMoveDestination()
    {
        float deltaTime = Time.time - lastSlerpCallTime;
        if (transform.position != navMeshAgent.destination)
        {
            Forward = Vector3.Slerp(transform.forward, -navMeshAgent.desiredVelocity.normalized, rotateSlerp * deltaTime);
        }
        lastSlerpCallTime = Time.time;
    }

    /// <summary>
    /// Write-only setter through which this file's facing changes pass. When the ShowForwardLog
    /// option is on and the value differs, it prints the name and the new forward.
    /// </summary>
    public Vector3 Forward
    {
        set
        {
            if (GHGlobal.DevOption[DevOptionType.ShowForwardLog])
            {
                if (transform.forward != value)
                {
                    print(string.Format("{0} {1}", name, value));
                }
            }
            transform.forward = value;
        }
    }




    /// <summary>
    /// Turns forward toward the vector from the selected player to this one, using the same
    /// time-scaled Slerp step.
    /// </summary>
    protected void LookAtSelectPlayer()
    {
        float deltaTime = Time.time - lastSlerpCallTime;
        if (transform.position != SelectPlayer.transform.position)
        {
            Forward = Vector3.Slerp(transform.forward, transform.position - SelectPlayer.transform.position, rotateSlerp * deltaTime);
        }
        lastSlerpCallTime = Time.time;
    }

    #region // 보스전용

    /// <summary>
    /// 선택된 캐릭터 변경시 다른 캐릭터들의 거리를 수정해주는 펑션
    /// </summary>
    public static void RefreshSelectPlayer()
    {
        // Looks up the warrior, archer and magician, each null when absent. The other two receive
        // the selected player's petPos1 and petPos2 as myPetPos; for example, with the warrior
        // selected, the archer gets petPos1 and the magician petPos2.
        if (SelectPlayer == null) return;

        Player[] players = new Player[3];
        players[0] = !Players.ContainsKey(Server.ClassType.PC_Warrior) ? null : Players[Server.ClassType.PC_Warrior];
        players[1] = !Players.ContainsKey(Server.ClassType.PC_Archer) ? null : Players[Server.ClassType.PC_Archer];
        players[2] = !Players.ContainsKey(Server.ClassType.PC_Magician) ? null : Players[Server.ClassType.PC_Magician];

        switch (SelectPlayer.classType)
        {
            case Server.ClassType.PC_Warrior:
                if (players[2])
                {
                    players[2].myPetPos = SelectPlayer.petPos2;
                }
                if (players[1])
                {
                    players[1].myPetPos = SelectPlayer.petPos1;
                }
                break;
            case Server.ClassType.PC_Archer:
                if (players[0])
                {
                    players[0].myPetPos = SelectPlayer.petPos2;
                }
                if (players[2])
                {
                    players[2].myPetPos = SelectPlayer.petPos1;
                }
                break;
            case Server.ClassType.PC_Magician:
                if (players[1])
                {
                    players[1].myPetPos = SelectPlayer.petPos2;
                }
                if (players[0])
                {
                    players[0].myPetPos = SelectPlayer.petPos1;
                }
                break;


            default:
                break;


        }


        // The selected slot gets selectPlayerSlotScale. Each other slot gets
        // noneSelectPlayerSlotScale and sets nearPlayerDistance to the length of myPetPos. In raid
        // and boss modes, living non-selected slots also invert the HP bar. Dead non-selected
        // slots keep their background.
        foreach (Player player in Players.Values)
        {
            if (player.characterSlot == null)// => 혹시 몰라서 체크 넣어둠 안전빵
            {
                continue;
            }

            if (player == SelectPlayer)
            {
                switch (StagePropertie.GameMode)
                {
                    case GHGlobal.GameMode.BossRaid:
                    case GHGlobal.GameMode.WindowDungeon:
                    case GHGlobal.GameMode.StageRaid:
                    case GHGlobal.GameMode.StageRaidBoss:
                        #region
                        if (player.characterSlot.faceBg)
                        {
                            player.characterSlot.faceBg.spriteName = "ingameGaugeBgB";
                        }
                        #endregion
                        break;
                    case GHGlobal.GameMode.GuildWar:
                    default:
                        if (player.characterSlot.faceBg)
                        {
                            player.characterSlot.faceBg.spriteName = "ingameGaugeBg";
                        }
                        break;
                }

                player.characterSlot.transform.localScale = SelectPlayer.selectPlayerSlotScale;

            }
            else
            {
                switch (StagePropertie.GameMode)
                {
                    case GHGlobal.GameMode.BossRaid:
                    case GHGlobal.GameMode.WindowDungeon:
                    case GHGlobal.GameMode.StageRaid:
                    case GHGlobal.GameMode.StageRaidBoss:
                        #region
                        if (!player.IsDie())
                        {
                            if (player.characterSlot.faceBg)
                            {
                                player.characterSlot.faceBg.spriteName = "ingameGaugeBgB";
                            }
                            player.characterSlot.hp.invert = true;

                        }
                        #endregion
                        break;
                    case GHGlobal.GameMode.GuildWar:
                    default:
                        if (!player.IsDie())
                        {
                            if (player.characterSlot.faceBg)
                            {
                                player.characterSlot.faceBg.spriteName = "ingameGaugeBg";
                            }
                        }
                        break;
                }

                player.characterSlot.transform.localScale = SelectPlayer.noneSelectPlayerSlotScale;

                player.nearPlayerDistance = player.myPetPos.magnitude;

            }
        }
    }

    #endregion

    #region // override attackablen
    /// <summary>
    /// Always allows an attack to begin.
    /// </summary>
    protected override bool BeginAttackTartet()
    {
        return true;
    }

    /// <summary>
    /// When the target lock ends, the next state is SkillMoveToTarget.
    /// </summary>
    protected override void EndLockAttackTarget()
    {
        NetworkValueCheckFsm = SkillMoveToTarget;
    }
    #endregion

    #region // 아이템 먹는 펑션들
    /// <summary>
    /// Starts a manual walk to the item. PickUpAndUseItem runs on arrival through
    /// moveToPositionEndFn.
    /// </summary>
    public void SetPickUpItem(DropedItem dropedItem)
    {
        Destination = dropedItem.transform.position;
        pickUpableItem = dropedItem;
        moveToPositionEndFn = PickUpAndUseItem;
        NetworkValueCheckFsm = MoveToPosition;
    }

    /// <summary>
    /// Uses the item at once with no distance check, unlike PickUpAndUseItemAC. It waits for the
    /// pick-up animation, then idles unless a state change intervened.
    /// </summary>
    IEnumerator PickUpAndUseItem()
    {
        #region
        PickUpablePlayer pickUpablePlayer = GetComponent<PickUpablePlayer>();

        pickUpablePlayer.UseItem(pickUpableItem);

        while (m_bip.IsPlaying(AniKind.pickUpItem) && !stateChange)
        {
            yield return null;
        }

        if (!stateChange)
        {
            NetworkValueCheckFsm = IdleAnimationAC;
        }
        #endregion
    }
    #endregion // 아이템 먹는 펑션들

    #region // 이동 펑션
    /// <summary>
    /// Ends without a successor when the agent is disabled. One frame passes before
    /// remainingDistance is read, and arrival means being within the agent radius.
    /// </summary>
    IEnumerator MoveToPosition()
    {
        if (!navMeshAgent.enabled)
        {
            yield break;
        }

        yield return null;

        string clipName = AniKind.monster_run;
        PlayAnimation(clipName, true);

        NavAgentUpdate(true);

        while (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();
            yield return null;
        }

        if (!stateChange)
        {
            NetworkValueCheckFsm = moveToPositionEndFn;
        }
    }

    /// <summary>
    /// Same as MoveToPosition, but it also waits while the agent is disabled mid-move rather than
    /// reading a stale remaining distance.
    /// </summary>
    public IEnumerator MoveToPositionAttack()
    {
        if (!navMeshAgent.enabled)
        {
            yield break;
        }

        yield return null;

        string clipName = AniKind.monster_run;
        PlayAnimation(clipName, true);

        NavAgentUpdate(true);

        while (!stateChange && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();
            yield return null;

            while (!navMeshAgent.enabled)
            {
                yield return null;
            }
        }

        if (!stateChange)
        {
            NetworkValueCheckFsm = moveToPositionEndFn;
        }
    }
    #endregion // 이동 펑션

    #region // 제자리 HP,MP가 회복될 경우(연출제외)
    /// <summary>
    /// 시체 상태에서 부활 상태로 변경
    /// </summary>
    public void RevivePlayer()
    {
        // Restores full HP and SP, unlocks actions, resets look-at to keyboard direction and
        // re-enables the slot bars with a glow background. Only the selected player fires
        // reviveAttackSkill.
        OnRevival();

        LockAction = false;
        moveControll.LockLookAt = GHMouseMove.LookAtType.KeyboardDirection;
        state = State.Normal;

        SetHP(HpMax);
        SetMana(SpMax);
        if (characterSlot)
        {
            characterSlot.InitFaceSprite();
            if (characterSlot.faceBg)
            {
                characterSlot.faceBg.spriteName = "ingameGaugeBgGlow";
            }

            if (characterSlot.mp)
            {
                characterSlot.mp.enabled = true;
            }
            characterSlot.hp.enabled = true;
        }

        if (SelectPlayer == this)
        {
            playerAttackBase.ProcessCustomAttackEx(playerAttackBase.reviveAttackSkill);
        }
    }

    /// <summary>
    /// healPointPercent is a fraction of HpMax; for example, 0.25 with HpMax 800 heals 200. Dead
    /// players are ignored, and the effect follows the player through MoveToTarget.
    /// </summary>
    public void OnHealPercent(float healPointPercent)
    {
        if (this.state == State.Die)
        {
            return;
        }

        RecoveryHP(HpMax * healPointPercent);

        GameObject inst = (GameObject)BundleManager.InstantiateObject(gHStage.hpRecoveryEffect, GetEffectPos(), Quaternion.identity);
        MoveToTarget moveComp = inst.AddComponent<MoveToTarget>();
        moveComp.target = transform;
    }

    /// <summary>
    /// _effectname is a resource path loaded through BundleManager. The spawned effect follows the
    /// player and is destroyed after one second.
    /// </summary>
    public void OnHealFixed(float healPoint, string _effectname)
    {
        if (this.state == State.Die)
        {
            return;
        }

        string effectPath = _effectname;

        RecoveryHP(healPoint);


        var EffectPrefab = BundleManager.Load(effectPath, typeof(GameObject)) as GameObject;
        GameObject go = (GameObject)TG.Instantiate(EffectPrefab, GetEffectPos(), Quaternion.identity);

        MoveToTarget moveComp = go.AddComponent<MoveToTarget>();
        moveComp.target = transform;
        Destroy(go, 1f);
    }
    #endregion

    public List<MonsterFSM> destroyHelperGuardians = new List<MonsterFSM>();



    internal override void ComeOnComplete(MonsterFSM monsterFSM)
    {
        ++comeOnCompleteMonsterCount;

        int monsterCount = 0;
        foreach (MonsterFSM helperGuardian in helperGuardians)
        {
            if (helperGuardian != null)
            {
                monsterCount++;
            }
        }


    }

    /// <summary>
    /// Runs when GHGlobal has no instance or effects are visible. The text comes from spawnPool
    /// when one exists and is instantiated otherwise. Positive amounts show "+N"; zero or below
    /// shows "Max".
    /// </summary>
    public override void AddHPEffect(int addHP)
    {
        if (GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
        {
            if (!string.IsNullOrEmpty(attackedText))
            {
                GameObject inst = (spawnPool != null) ? spawnPool.Spawn(BundleManager.Load(attackedText, typeof(GameObject)) as GameObject) : (GameObject)BundleManager.InstantiateObject(attackedText);
                if (inst == null)
                {
                    Debug.LogWarning("inst is null");
                    return;
                }
                inst.transform.position = transform.position;
                UINumberLabel textMesh = inst.gameObject.GetComponent<UINumberLabel>();
                if (addHP > 0)
                {
                    textMesh.PlayChildAnimation("+" + addHP.ToString(), Color.green);
                }
                else
                {
                    textMesh.PlayChildAnimation("Max", Color.green);

                }
            }

        }
    }



    /// <summary>
    /// The nav agent radius serves as arrival distance for the moves and as pick-up range in
    /// PickUpAndUseItemAC.
    /// </summary>
    public override float GetRadius()
    {
        return navMeshAgent.radius;
    }

    // 스킬이팩트 발동시 플레이어 생성물 없앰
    public static void DestroyHelpersSpawnObject()
    {
        // Only stage-type modes and BossRaid do anything. Stage-type modes clear the spawned
        // objects of every player's helperGuardians. BossRaid clears those of
        // MonsterFSM.userGuardians, and only when a selected player exists.
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                #region
                for (int i = 0; i < AllPlayers.Count; i++)
                {
                    Player pcPlayer = AllPlayers[i];
                    if (pcPlayer == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < pcPlayer.helperGuardians.Length; j++)
                    {
                        if (pcPlayer.helperGuardians[j])
                        {
                            pcPlayer.helperGuardians[j].DestroySpawnObjects();
                        }
                    }
                }
                #endregion
                break;
            case GHGlobal.GameMode.MonsterArena:
                break;

            case GHGlobal.GameMode.BossRaid:
                #region
                if (SelectPlayer)
                {
                    for (int j = 0; j < MonsterFSM.userGuardians.Count; j++)
                    {
                        if (MonsterFSM.userGuardians[j])
                        {
                            MonsterFSM.userGuardians[j].DestroySpawnObjects();
                        }
                    }
                }
                #endregion
                break;

            case GHGlobal.GameMode.WindowDungeon:
                break;

            case GHGlobal.GameMode.GuildWar:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Effects scale to 60% of the x scale; for example, a scale of 1.5 gives 0.9.
    /// </summary>
    public override float GetEffectScale()
    {
        return transform.localScale.x * 0.6f;
    }



    /// <summary>
    /// 장비 착용 (외형 먼저 반영)
    /// </summary>
    /// <returns></returns>
    public IEnumerator PutOnAllItem()
    {
        yield return StartCoroutine(PutOnCloth());
    }

    /// <summary>
    /// 장비 장착 및 idle 애니메이션 재생
    /// </summary>
    /// <returns></returns>
    internal IEnumerator PutOnMeshAndPlayIdleAnimation()
    {
        // Starts PutOnAllItem without waiting for it, so this returns after one frame while
        // equipping may still be running.
        StartCoroutine(PutOnAllItem());

        yield return null;
    }

    public void ChangeFinalAttackDamage(float _value)
    {
        // Multiplies the current value, so calls compound; 0.5 applied twice leaves 25%.
        // ReturnOriginDamage restores originDamage.
        finalAttackDamage = (float)finalAttackDamage * _value;
    }

    public void ReturnOriginDamage()
    {
        finalAttackDamage = originDamage;
    }

    public static bool GetSkinFilter()
    {
        // A stored 0, which is also the default for a missing key, yields false; any other value
        // yields true.
        int FilterSetting = PlayerPrefs.GetInt("SkinFilter", 0);//0이 켜짐 1이 끔

        if (FilterSetting == 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// 가디언의 각성버프(공격력)
    /// </summary>
    /// <param name="_value"></param>
    public void MutipleGuardianAwakeningStatusAttackPoint(float _value)
    {
        // Values are added, not multiplied. ClearGuardianAwakningBuff resets the attack factor to
        // 1 and SP regen to 0.
        guardianAwakeningBuff_AttackPoint += _value;
    }



    /// <summary>
    /// 가디언의 각성버프(SP 회복)
    /// </summary>
    /// <param name="_value"></param>
    public void MutipleGuardianAwakeningStatusSpRegen(float _value)
    {
        guardianAwakeningBuff_SpRegen += _value;
    }


    /// <summary>
    /// 가디언 각성버프 초기화
    /// </summary>
    public void ClearGuardianAwakningBuff()
    {
        guardianAwakeningBuff_AttackPoint = 1f;
        guardianAwakeningBuff_SpRegen = 0f;
    }



    public void PlushpRegenByKillValue(float _value)
    {
        // Kill heal values accumulate, and PlayhpRegenByKill heals by the running total without
        // clearing it.
        hpRegenByKillValue += _value;
    }



    public void PlayhpRegenByKill()
    {

        if (hpRegenByKillValue > 0)
        {
            string effectName = "hpPlusEffect";

            OnHealFixed(hpRegenByKillValue, effectName);
        }
    }

    public static bool IsEnableAutoControllButton()
    {
        return StagePropertie.IsStageOrStageRaid
            || StagePropertie.GameMode == GHGlobal.GameMode.BossRaid
            || StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar
            || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon;
    }


    public bool ToggleAutoControl()
    {
        // An inactive object returns false with no change. Otherwise the global flag decides the
        // direction, and the change is saved and sent. For network actors the mode is not saved,
        // so the returned global flag can stay unchanged.
        if (this.gameObject.activeSelf == false)
        {
            return false;
        }

        if (!GHGlobal.AutoControlMode)
        {
            this.SetAutoControlMode(true, true, true);
        }
        else
        {
            this.SetAutoControlMode(false, true, true);
        }

        return GHGlobal.AutoControlMode;
    }
}
