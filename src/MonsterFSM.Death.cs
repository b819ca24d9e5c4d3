/*
 * Handles a unit's death in two layers. OnDie runs once per unit and does the bookkeeping: it
 * tears down combat state, updates kill counters and wave and fight-area counts, and settles
 * match, stage or raid outcomes by game mode. DieCo drives the visible death (effects, knockback
 * slide, die animation), clears Fsm and then calls OnDie. After that it either revives the unit as
 * a fresh instance or lets the corpse wait and fade. KillByLogic sets IsReceiveDieInfo first, so a
 * later OnDie skips sending die info in stage raids. DieCo rechecks m_go around its waits and
 * stops once the object is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using Server;

public partial class MonsterFSM : AnimateEnemy {
    public void OnDie() {
        // A missing or inactive object is ignored, so a disabled unit never reports a kill.
        if (m_go == null || !m_go.activeInHierarchy) {
            return;
        }

        // excutedOnDie makes the call one-shot; a second call would count kills, drops and wave
        // decrements twice.
        if (excutedOnDie) {
            return;
        }
        excutedOnDie = true;

        InstantiateDestroyEffect();

        DestroySpawnObjects();

        // Removes this collider from the shared melee stay list so melee weapons stop treating the
        // corpse as being in contact.
        if (MeleeWeapon.meleeTriggerStayList.Contains(GetComponent<Collider>()))
        {
            MeleeWeapon.meleeTriggerStayList.Remove(GetComponent<Collider>());
        }


        // State becomes Die before the arena check below, so if this guardian is among the helper
        // guardians it is not counted as still alive.
        state = State.Die;

        SetHP(0);

        // An ally guardian's death loses the arena match only when no helper guardian is alive,
        // the summed HitPoint of myGuardians is zero or less, and this unit itself is not set to
        // revive.
        if (GHGlobal.GameMode.MonsterArena == StagePropertie.GameMode && isAlly)
        {
            //몬스터아레나 가디언 선택변경
            if (isAlly)
                ChangeSelectGuardian();

            // Stops at the first helper guardian whose state is not Die; null entries and entries
            // without a guardian are skipped.
            bool anotherLiveGuardian = false;
            foreach (var helperGuardian in GHStage.instance.helperGuardians)
            {
                if (null != helperGuardian)
                {
                    if (null != helperGuardian.guardian)
                    {
                        if (helperGuardian.guardian.state != Attackable.State.Die)
                        {
                            anotherLiveGuardian = true;
                            break;
                        }
                    }
                }
            }

            if (!anotherLiveGuardian)
            {
                float totalRemainHp = 0f;

                // Own guardians' remaining HP is summed; three guardians at 0 HP give 0 and end
                // the match as a loss, while one guardian at 15 keeps it running. An empty list
                // also sums to 0.
                if (this.matchModeManager.myGuardians.Count > 0)
                {
                    for (int i = 0; i < this.matchModeManager.myGuardians.Count; i++)
                    {
                        totalRemainHp += this.matchModeManager.myGuardians[i].HitPoint;
                    }
                }

                // The false passed to each result call marks a defeat; the enemy-kill branch
                // further down passes true for a win.
                if (totalRemainHp <= 0f && !isRevive)
                {
                    //pvp 매치 경기 종료.
                    switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
                        {
                            case MatchGameType.MonsterArenaMatch:
                                MatchResultUI.instance.MatchResultOpen(false);
                                break;
                            case MatchGameType.Crusader:
                                CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(false);
                                break;
                            case MatchGameType.GuildWar:
                                GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server(false);
                                break;
                        }
                }
            }
        }

        // Buffs and the fake shadow are ended even for dummies, because the dummy return comes
        // after them.
        if (this.buffManager) {
            this.buffManager.EndAllBuff();
        }

        if (this.fakeShadow) {
            this.fakeShadow.gameObject.SetActive(false);
        }

        // Dummies stop here and skip wave counts, kill statistics, fight-area counts, drops and
        // every mode-specific outcome below.
        if (this.IsDummy()) {
            return;
        }

        // Each non-dummy death lowers its wave's remaining count once, kept single by the one-shot
        // flag above.
        if (stageWave != null) {
            stageWave.MinusRemainMonster();
        }

        // The collider is disabled so the corpse no longer blocks movement or takes hits while it
        // dies.
        if (GetComponent<Collider>() != null) {
            GetComponent<Collider>().enabled = false;
        }

        if (null != collidingEnemy) {
            collidingEnemy.Release();
        }

        // Bosses count only as boss kills; grades other than Elite and Normal add to no counter.
        if (isBoss) {
            GameInfo.killedBossMonster++;
        }
        else {
            switch (this.monsterAttribute.GradeType) {
                case MonsterGradeType.Elite:
                    GameInfo.killedEliteMonster++;
                    break;
                case MonsterGradeType.Normal:
                    GameInfo.killedNormalMonster++;
                    break;
            }
        }

        // Only monsters placed directly in a fight area (no spawnerMonster) that are not surprise
        // monsters count toward its AliveMonsterCount. When the count reaches exactly 0 and the
        // area holds a door, a guide arrow is spawned whose NavMeshAgent is sent to the door.
        if (this.spawnerMonster == null && this.fightArea && !surpriseMonster) {
            this.fightArea.AliveMonsterCount--;
            this.fightArea.CountOutMonster();
            if (this.fightArea.AliveMonsterCount == 0) {
                AttackableDoor door = this.fightArea.GetComponentInChildren<AttackableDoor>();
                if (door != null) {
                    UnityEngine.Object arrow = BundleManager.Load(GoblinHunterOption.instance.navigateArrowName, typeof(GameObject));
                    GameObject go = (GameObject)TG.Instantiate(arrow, transform.position, Quaternion.identity);
                    NavMeshAgent nav = go.GetComponent<NavMeshAgent>();
                    nav.destination = door.transform.position;
                    nav.transform.LookAt(door.transform.position);
                }
            }
        }
        // Tells the linked match attack card, when there is one, that its guardian is dead.
        if (this.MatchAttackMonster)
        {
            this.MatchAttackMonster.SetGuardianDieState();
        }

        // Death-triggered prefabs: each non-null entry with a prefab name is queued through
        // DelayedSpawnPrefab at this position plus its offset, with this transform attached.
        PrefabSpawnInfo prefabSpawnInfo = GetComponent<PrefabSpawnInfo>();
        if (prefabSpawnInfo != null) {
            for (int i = 0; i < prefabSpawnInfo.destoryPrefab.Length; i++) {
                if (prefabSpawnInfo.destoryPrefab[i] == null) { continue; }
                PrefabSpawnerType type = prefabSpawnInfo.destoryPrefab[i];
                if (type != null && !string.IsNullOrEmpty(type.prefabName)) {
                    // Each filter passes when either of its two tests holds: for an ally,
                    // applyAlly true passes and so does applyEnemy false. The inner
                    // guardian/monster filter works the same way on whether guardianAttribute is
                    // set.
                    if (type.applyAlly == isAlly || type.applyEnemy == (!isAlly)) {
                        if (type.applyGuardian == (guardianAttribute != null) || type.applyMonster == (guardianAttribute == null)) {
                            type.spawnPosition = transform.position + type.position;
                            type.spawnTransform = this.transform;
                            GHStage.instance.DelayedSpawnPrefab(type);
                        }
                    }
                }
            }
        }

        // Ally branch: a die item may drop once its bundle is loaded, the owner's upgrade values
        // are reset, and helper deaths are counted in the stage modes but not in MonsterArena.
        if (isAlly) {
            if (allyGuardianDieItemID != 0) {
                StartCoroutine(DropItemCo(allyGuardianDieItemID, transform.position));
            }
            if (OwnerPlayer) {
                OwnerPlayer.InitUpgradeValue();
            }
            switch (StagePropertie.GameMode) {
                case GHGlobal.GameMode.Stage:
                case GHGlobal.GameMode.StageRaid:
                case GHGlobal.GameMode.StageRaidBoss:
                    GHStage.helperDieCount++;
                    break;
                case GHGlobal.GameMode.MonsterArena:
                    break;
            }
        }
        else {
            // Every player gets the kill-based HP regen for any non-ally death, before the
            // mode-specific handling.
            foreach (Player player in Player.AllPlayers) {
                player.PlayhpRegenByKill();
            }

            switch (StagePropertie.GameMode) {
                case GHGlobal.GameMode.GuildWar:
                    break;
                case GHGlobal.GameMode.StageRaid:
                case GHGlobal.GameMode.StageRaidBoss:
                    // In network raids the die info is sent only if it has not already been
                    // received; KillByLogic sets IsReceiveDieInfo so a death that came from the
                    // network is not sent back.
                    if (!IsReceiveDieInfo && PartyPlayManager.IsNetworkGameMode) {
                        SendDieInfo(this.last_fromPlayer, this.last_attacker);
                    }
                    break;
                case GHGlobal.GameMode.Stage:
                    // Experience share is ExpRatio times mobExp divided by sumMobExpRatio,
                    // truncated to int; 3 * 100 / 40 = 7.5 gives 7. Offline play lifts a zero or
                    // negative result to 1, while in network mode it can stay 0.
                    int spawnMonsterExp = (int)((float)(this.ExpRatio * gHGlobal.mobExp) / (float)gHGlobal.sumMobExpRatio);
                    if (!PartyPlayManager.IsNetworkGameMode) {
                        if (spawnMonsterExp <= 0) {
                            spawnMonsterExp = 1;
                        }
                    }

                    Player.SelectPlayer.SetStageEarnedExp(spawnMonsterExp);
                    Client.UserInfo.MainQuestInfo mainQuestInfo = gHGlobal.userInfo.mainQuestInfo;
                    // Only the first quest category whose CategoryType matches monsterID advances,
                    // by one per kill.
                    if (mainQuestInfo.forestMonsterKill.CategoryType == monsterID) {
                        mainQuestInfo.forestMonsterKill.ProgressValue++;
                    }
                    else if (mainQuestInfo.desertMonsterKill.CategoryType == monsterID) {
                        mainQuestInfo.desertMonsterKill.ProgressValue++;
                    }
                    else if (mainQuestInfo.jungleMonsterKill.CategoryType == monsterID) {
                        mainQuestInfo.jungleMonsterKill.ProgressValue++;
                    }
                    else if (mainQuestInfo.stoneMtMonsterKill.CategoryType == monsterID) {
                        mainQuestInfo.stoneMtMonsterKill.ProgressValue++;
                    }
                    else if (mainQuestInfo.snowMonsterKill.CategoryType == monsterID) {
                        mainQuestInfo.snowMonsterKill.ProgressValue++;
                    }

                    this.DropItem();

                    // The stage clear sequence (result UI, boss die effect, hiding match effects,
                    // clear coin) runs only when the last boss in bossMonsters dies; with two
                    // bosses, the first death just removes itself from the list.
                    if (isBoss) {
                        this.gHStage.bossMonsters.Remove(this);
                        if (this.gHStage.bossMonsters.size == 0) {
                            //보스몬스터 사망시 올클리어 관련 보상
                            if (StageResultUI.instance)
                                StageResultUI.instance.ShowUI(true);

                            StartCoroutine(InstantiateBossDieCo());
                            global::MatchAttackMonster.HideAllEffect();
                            gHStage.SpawnStageClearCoin(transform.position);
                        }
                    }
                    break;
                case GHGlobal.GameMode.MonsterArena:

                    // Units with isSheep set are not counted as arena kills and do not trigger the
                    // victory check.
                    if (false == isSheep)
                    {   
                        matchModeManager.killMonsterCount++;
                        matchModeManager.AccrueDieMonsterPopulation(GuardianID);

                        // Victory check over enemy guardians: nulls are skipped, and any guardian
                        // still holding a revive adds 10000 so the total stays above zero even at
                        // 0 HP. Two guardians at 0 HP with one able to revive sum to 10000, and
                        // the match goes on.
                        float totalRemainHp = 0;
                        if (this.matchModeManager.enemyGuardians.Count > 0)
                        {
                            for (int i = 0; i < this.matchModeManager.enemyGuardians.Count; i++)
                            {
                                if (null != this.matchModeManager.enemyGuardians[i])
                                {
                                    totalRemainHp += this.matchModeManager.enemyGuardians[i].HitPoint;
                                    if (this.matchModeManager.enemyGuardians[i].isRevive)
                                    {
                                        totalRemainHp += 10000;
                                    }
                                }
                            }
                            if (totalRemainHp <= 0f)
                            {
                                //pvp 매치 경기 종료.
                                switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
                                {
                                    case MatchGameType.MonsterArenaMatch:
                                        MatchResultUI.instance.MatchResultOpen(true);
                                        break;
                                    case MatchGameType.Crusader:
                                        CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(true);
                                        break;
                                    case MatchGameType.GuildWar:
                                        GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server(true);
                                        break;
                                }
                                global::MatchAttackMonster.HideAllEffect();
                            }
                        }
                        else
                        {
                            // An empty enemyGuardians list counts as an immediate win.
                            switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
                            {
                                case MatchGameType.MonsterArenaMatch:
                                    MatchResultUI.instance.MatchResultOpen(true);
                                    break;
                                case MatchGameType.Crusader:
                                    CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(true);
                                    break;
                                case MatchGameType.GuildWar:
                                    GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server(true);
                                    break;
                            }
                            global::MatchAttackMonster.HideAllEffect();
                        }
                    }
                    break;
                case GHGlobal.GameMode.InfiniteWar:
                    // In InfiniteWar the monster leaves the regen set and leaves a soul effect at
                    // its position; a boss also spawns the reward for the current round.
                    InfiniteWarManager.instance.regenMonsterSet.Remove(this);
                    InfiniteWarManager.instance.RegenSoulEffect(this.transform.position, isBoss);
                    if (isBoss) {
                        GHStage.instance.SpawnInfiniteBossKillReward(InfiniteWarManager.instance.currentPlayRound, this.transform.position);
                    }
                    break;

                case GHGlobal.GameMode.BossRaid:
                    // In BossRaid only the boss's death matters: it hides match effects, clears
                    // the raid, plays the boss die effect and opens the result UI.
                    if (isBoss) {
                        global::MatchAttackMonster.HideAllEffect();
                        BossRaidWarManager.instance.ClearBossRaid();

                        StartCoroutine(InstantiateBossDieCo());
                        BossRaidWarManager.instance.ShowBossRaidResultUI(true);
                    }
                    break;
                case GHGlobal.GameMode.WindowDungeon:
                    // WindowDungeon follows the Stage boss rule: clear and result UI appear only
                    // once bossMonsters is empty.
                    if (isBoss) {
                        this.gHStage.bossMonsters.Remove(this);
                        if (this.gHStage.bossMonsters.size == 0) {
                            StartCoroutine(InstantiateBossDieCo());
                            global::MatchAttackMonster.HideAllEffect();
                            WindowDungeonManager.instance.ClearWindowDungeon();
                            WindowDungeonManager.instance.ShowWindowDungeonResultUI(true);                            
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Waits, through GHGlobal's coroutine runner, for the BossDie bundle to be ready. It then
    /// places the effect at this unit's localPosition, or at a zero local position if m_go is gone
    /// by then.
    /// </summary>
    IEnumerator InstantiateBossDieCo() {
        yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("BossDie"));
        UnityEngine.Object obj = BundleManager.Load("BossDie", typeof(GameObject));
        GameObject dieEffect = (GameObject)TG.Instantiate(obj);

        if (m_go != null) {
            dieEffect.transform.localPosition = transform.localPosition;
        }
        else {
            dieEffect.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The bundle named by the item's PrefabName is readied first so the drop can be instantiated;
    /// the drop position is the one captured when the coroutine started.
    /// </summary>
    IEnumerator DropItemCo(int allyGuardianDieItemID, Vector3 vector3) {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.itemAttributesMap[allyGuardianDieItemID].PrefabName));
        GHStage.DropItem(vector3, allyGuardianDieItemID, 0f);
    }
        
    private void ChangeSelectGuardian() {
        if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena || !isAlly) {
            return;
        }
    }

    /// <summary>
    /// Registers each assigned clip on m_bip under its AniKind key, skipping unassigned fields. It
    /// then shortens the clip names, sets the default animation names and applies per-clip speed
    /// overrides.
    /// </summary>
    protected virtual void ConfigAnimationSetting() {
        if (monster_stun != null) {
            m_bip.AddClip(monster_stun, AniKind.monster_stun);
        }
        if (monster_attacked != null) {
            m_bip.AddClip(monster_attacked, AniKind.monster_attacked);
        }
        if (monster_die != null) {
            m_bip.AddClip(monster_die, AniKind.monster_die);
        }
        if (monster_idle != null) {
            m_bip.AddClip(monster_idle, AniKind.monster_idle);
        }
        if (monster_run != null) {
            m_bip.AddClip(monster_run, AniKind.monster_run);
        }
        if (monster_walk != null) {
            m_bip.AddClip(monster_walk, AniKind.monster_walk);
        }
        if (monster_watching != null) {
            m_bip.AddClip(monster_watching, AniKind.monster_watching);
        }
        if (monster_attackedGetUp != null) {
            m_bip.AddClip(monster_attackedGetUp, AniKind.monster_attackedGetUp);
        }
        if (monster_attackedJump != null) {
            m_bip.AddClip(monster_attackedJump, AniKind.monster_attackedJump);
        }
        if (monster_defenseIdle != null) {
            m_bip.AddClip(monster_defenseIdle, AniKind.monster_defenseIdle);
        }


        // Clip names keep only the text after the last "__": for "abc__idle" the index is 3, so
        // Substring(5, 9 - 3 - 2) yields "idle". An index of 1 or less, including -1 when no
        // separator exists, leaves the name unchanged.
        string separater = "__";
        int offset = separater.Length;
        foreach (AnimationState item in m_bip) {
            AnimationClip animationClip = item.clip;
            int index = animationClip.name.LastIndexOf(separater);
            if (index <= 1)
            { // ex) abcdefg__2017____animationClipName
                continue;
            }      
            animationClip.name = animationClip.name.Substring(index + offset, animationClip.name.Length - index - offset);
        }
        attackedAniName = AniKind.monster_attacked;
        runAniName = AniKind.monster_run;
        walkAniName = AniKind.monster_walk;
        idleAniName = AniKind.monster_idle;

        // Speed overrides with an empty clip name are skipped; the rest go to SetAnimationSpeed
        // after the renaming above.
        foreach (var item in modifySpeed) {
            if (item.clipName.Length == 0) {
                continue;
            }           
            SetAnimationSpeed(item.speed, item.clipName);
        }
    }

    /// <summary>
    /// Retargets when the current target is missing or dead. Returns the straight-line distance, or
    /// float.MaxValue when there is still no target, so range checks fail instead of touching a
    /// null target.
    /// </summary>
    protected float GetTargetDistance() {
        if (AttackTarget == null || AttackTarget.IsDie()) {
            SetNearestTarget();
        }
        return (AttackTarget?Vector3.Distance(AttackTarget.transform.position, this.transform.position):float.MaxValue);
    }

    /// <summary>
    /// Horizontal distance: the unit's own position is moved to toPos.y, so from (0,5,0) to (3,0,4)
    /// the result is 5 rather than the 3D value of about 7.07.
    /// </summary>
    protected float GetDistance2D(Vector3 toPos) {
        Vector3 fromPos = transform.position;
        fromPos.y = toPos.y;
        return Vector3.Distance(toPos, fromPos);
    }

    protected float GetDistance3D(Vector3 toPosition) { 
        return Vector3.Distance(toPosition, transform.position);
    }


    /// <summary>
    /// Forces death without damage. In stage raids it also marks the die info as received, stops
    /// polymorph and clears spawned objects.
    /// </summary>
    public void KillByLogic() {
        StateChange = true;
        state = State.Die;
        BeginDie();

        if (StagePropertie.IsStageRaidOrBoss) {
            this.IsReceiveDieInfo = true;
            this.StopPolyMorph();
            DestroySpawnObjects();
        }
    }

    /// <summary>
    /// Plays the death, then takes one outcome: revival through the Rare_Revival awakening, revival
    /// through the revival item while the selected player lives, or waiting and fading out. OnDie
    /// runs only after Fsm is cleared.
    /// </summary>
    public virtual IEnumerator DieCo() {
        if (m_go == null) {
            yield break;
        }
        SetHP(0);
        if (isSheep) {
            if (!string.IsNullOrEmpty(option.hexEffectName)) {
                GameObject go = (GameObject)BundleManager.InstantiateObject(option.hexEffectName, transform.position, Quaternion.identity);
                ChangeEffectScale(go);
            }
        }
        else {
            // A non-sheep death fires the death-reactive awakening skills on every non-null
            // monster of the same side.
            for (int i = 0; i < monsters.Count; i++) {
                if (monsters[i] == null) { continue; }
                if (monsters[i].isAlly != this.isAlly) { continue; }
                monsters[i].PlayAwakeningSkillWhenRareSituation(GlobalData.AwakeningName.HpRegenWhenDeathOurGuardian);
                monsters[i].PlayAwakeningSkillWhenRareSituation(GlobalData.AwakeningName.Increase_APWhenDeathOurGuardian);
            }
        }
        if (sheepOriginalMonster != null) {
            sheepOriginalMonster.SetDieFsm(lastMotionKnockback);
        }
        if (isRaidBoss) {
            RaidBossStateUI.instance.SetisAttacked(true);
        }
        Fsm = null;
        OnDie();

        // For a suicide attack, the wait-effect end time is the die clip length from now; with
        // noCollide it stays 0, since no die animation plays.
        bool isSuiCide = GetIsAwakeningPassive(GlobalData.AwakeningName.Rare_Suicide);

        if (isSuiCide) {
            float dieAnimationEndTime = 0;
            if (!monsterOptionPropertie.noCollide) {
                string dieClipName = AniKind.monster_die;
                float dieMotionTime = GetAnimationLength(dieClipName);
                dieAnimationEndTime = dieMotionTime + Time.time;
            }
            StartCoroutine(this.PlaySuicideAttackWaitEffect(dieAnimationEndTime));
        }

        // noCollide units skip the die animation entirely: an effect plays and the object is
        // destroyed at once, so nothing below runs.
        if (monsterOptionPropertie.noCollide) {
            if (!string.IsNullOrEmpty(option.hexEffectName)) {
                GameObject go = (GameObject)BundleManager.InstantiateObject(option.hexEffectName, GetEffectPos(), Quaternion.identity);
                ChangeEffectScale(go);
            }
            UnityEngine.Object.Destroy(base.gameObject);
            yield break;
        }

        // Without a knockback last motion, the die clip and sound play and the coroutine waits the
        // clip's length. With one, only the die effect spawns.
        if (!lastMotionKnockback) {
            string dieClipName = AniKind.monster_die;
            NavAgentUpdate(false);
            PlayAnimation(dieClipName);
            if (dieSoundClip != null) {
                GHGlobal.PlaySound(dieSoundClip, this.dieSound.volume, this.dieSound.pitch, 3, 200 , this.transform.position);
            }
            float dieMotionTime = GetAnimationLength(dieClipName);
            float dieAnimationEndTime = dieMotionTime + Time.time;
            // The knockback slide target desPosition lies dieMoveBackDistance * attackMoveWeight
            // from the current position, directly away from the point
            // damageStruct.attackDirection.
            if (dieMoveBackDistance > 0) {
                Vector3 attackedDirection = damageStruct.attackDirection - transform.position;
                attackedDirection.Normalize();
                float startTime = Time.time;
                Vector3 startPosition = transform.position;
                Vector3 desPosition = transform.position - attackedDirection * dieMoveBackDistance * attackMoveWeight;
                float moveEndtime = dieMoveBackTime + Time.time;
                float remainTime = 0;
                if (dieMoveBackTime > 0) {
                    while (Time.time < dieAnimationEndTime) {
                        if (Time.time < moveEndtime) {
                            remainTime = Time.time - startTime;
                            // lerpValue falls from 1 to 0 over dieMoveBackTime, and
                            // Lerp(desPosition, startPosition, lerpValue) therefore moves from
                            // start to destination. With dieMoveBackTime 0.5 and 0.2 s elapsed,
                            // lerpValue is 0.6, so 40% of the slide is done. Each position is
                            // passed through GetNavPosition.
                            float lerpValue = (dieMoveBackTime - remainTime) / dieMoveBackTime;
                            transform.position = GetNavPosition(Vector3.Lerp(desPosition, startPosition, lerpValue));
                        }
                        else {
                            transform.position = desPosition;
                            float remainWaitTime = dieAnimationEndTime - Time.time;
                            SpawnDieEffect();
                            yield return new WaitForSeconds(remainWaitTime);
                            if (m_go == null) {
                                yield break;
                            }
                            break;
                        }
                        if (m_go == null) {
                            yield break;
                        }
                        yield return null;
                    }
                    if (m_go == null) {
                        yield break;
                    }
                    SpawnDieEffect();
                }
                else {
                    // With no slide time, the unit jumps straight to desPosition and waits the
                    // full clip length.
                    transform.position = desPosition;
                    SpawnDieEffect();
                    yield return new WaitForSeconds(dieMotionTime);
                    if (m_go == null) {
                        yield break;
                    }
                }
            }
            else {
                SpawnDieEffect();
                yield return new WaitForSeconds(dieMotionTime);
                if (m_go == null) {
                    yield break;
                }
            }
        }
        else {
            SpawnDieEffect();
        }
        // Agent updates stay off after every death path, before revival or fading.
        NavAgentUpdate(false);

        if (isSuiCide) {
            StartCoroutine(this.PlaySuicideAttack());
        }

        // In network play, a guardian whose owner is dead does not revive.
        bool isRevivePass = false;

        if (PartyPlayManager.IsNetworkGameMode && null != OwnerPlayer && OwnerPlayer.IsDie()) {
            isRevivePass = true;
        }
        if (isRevive && !isRevivePass) {
            bool playRevive = false;
            // The awakening revive is allowed when Rare_Revival is absent from awakeningUsedMap or
            // recorded as unused. The new instance gets it added as used and SetIsRevive(false),
            // so it cannot revive a second time.
            if (awakeningUsedMap.ContainsKey(GlobalData.AwakeningName.Rare_Revival)) {
                if (!awakeningUsedMap[GlobalData.AwakeningName.Rare_Revival]) {
                    playRevive = true;
                }
            }
            else {
                playRevive = true;
            }
            if (playRevive) {
                meshRenderer.enabled = false;
                // The cooldown left on matchAttackMonster is read before the replacement is
                // created, and handed to the new instance at the end.
                float _startcooltime = 0;
                if (matchAttackMonster != null) {
                    _startcooltime = this.matchAttackMonster.GetcurrentRemainCoolTime();
                }

                MonsterFSM monsterFsm = GHStage.LoadAttackGuardian(GuardianID, (int)guardianLevel, (int)guardianSkillLevel, matchAttackMonster, false,isAlly , cGuardianInfo);        
                float revivalValue = GetAwakeningPassiveValue(GlobalData.AwakeningName.Rare_Revival);
                monsterFsm.reviveHitPoint = revivalValue;
                NavMeshAgent navMeshAgent = monsterFsm.GetComponent<NavMeshAgent>();
               
                if (matchAttackMonster != null) {
                    matchAttackMonster.SetGaurdianRevive();
                }

                // The agent is disabled around the move so the new instance can be placed at the
                // corpse's position and then re-enabled there.
                navMeshAgent.enabled = false;
                monsterFsm.transform.position = transform.position;
                navMeshAgent.enabled = true;

                // Waits until the new instance reports isOnStarted before its HP and flags are
                // set.
                while (!monsterFsm.isOnStarted) {
                    if (m_go == null) {
                        yield break;
                    }
                    yield return null;
                }

                monsterFsm.haveRevivalItem = haveRevivalItem;
                // Revived HP is hpMax times the Rare_Revival value: 1000 * 0.3 gives 300.
                monsterFsm.HitPoint = monsterFsm.hpMax * revivalValue;
                monsterFsm.SetHP(monsterFsm.HitPoint);

                monsterFsm.SetIsRevive(false);
                monsterFsm.awakeningUsedMap.Add(GlobalData.AwakeningName.Rare_Revival, true);
                // In network play the replacement takes over this unit's network ID, owner and
                // user info. Its command indexes start 10 above the ones recorded for the first
                // guardian of NetUserInfo.
                if (PartyPlayManager.IsNetworkGameMode) {
                    monsterFsm.NetworkID = this.NetworkID;
                    monsterFsm.SetOwnerPlayer(this.OwnerPlayer, true);
                    monsterFsm.NetUserInfo = this.NetUserInfo;
                    if(monsterFsm.NetUserInfo != null)
                    {
                        PartyPlayManager.KeepActorStatus actorStatus = PartyPlayManager.GetActorStatus(monsterFsm.NetUserInfo.guardians[0].eid);
                        monsterFsm.NetworkAttackCommandIndex = actorStatus.attackCommandIndex + 10;
                        monsterFsm.NetworkCommandIndex = actorStatus.commandIndex + 10;
                    }
                }

                // The replacement takes this unit's slot in the list the mode uses, so later
                // lookups of helper, match or raid guardians find the living instance.
                switch (StagePropertie.GameMode) {
                    case GHGlobal.GameMode.Stage:
                    case GHGlobal.GameMode.InfiniteWar:
                    case GHGlobal.GameMode.WindowDungeon:
                    case GHGlobal.GameMode.StageRaid:
                    case GHGlobal.GameMode.StageRaidBoss:
                        for (int i = 0; i < OwnerPlayer.helperGuardians.Length; i++) {
                            if (OwnerPlayer.helperGuardians[i] == this) {
                                OwnerPlayer.helperGuardians[i] = monsterFsm;
                                break;
                            }
                        }
                        break;
                    case GHGlobal.GameMode.MonsterArena:
                        if(isAlly)
                        {
                            for(int i=0; i< matchModeManager.myGuardians.Count; i++)
                            {
                                if (matchModeManager.myGuardians[i] == this)
                                {
                                    matchModeManager.myGuardians[i] = monsterFsm;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < matchModeManager.enemyGuardians.Count; i++)
                            {
                                if (matchModeManager.enemyGuardians[i] == this)
                                {
                                    matchModeManager.enemyGuardians[i] = monsterFsm;
                                }
                            }
                        }                       
                        break;
                    case GHGlobal.GameMode.BossRaid:
                        if (isAlly) {
                            for(int i=0; i<userGuardians.Count; i++) {
                                if(userGuardians[i] == this) {
                                    userGuardians[i] = monsterFsm;
                                }
                            }
                        }
                        break;
                }
                // Falls back to "ReviveEffect" when the awakening supplies no effect name.
                string revivalEffect = GetAwakeningPassiveValueString(GlobalData.AwakeningName.Rare_Revival);
                if (string.IsNullOrEmpty(revivalEffect)) {
                    revivalEffect = "ReviveEffect";
                }
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(revivalEffect));
                if (m_go == null) { 
                    yield break;
                }
                BundleManager.InstantiateObject(revivalEffect, transform.position, Quaternion.identity);
                

                if (monsterFsm.matchAttackMonster != null)
                {
                    if (this.matchAttackMonster != null)
                    {
                        monsterFsm.matchAttackMonster.StopAndStartCoolTime(_startcooltime);
                    }
                }
                // The dead original is destroyed only after the replacement has taken its place.
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
        else if (haveRevivalItem && Player.SelectPlayer != null) {
            // The item revive happens only while the selected player is alive. The new guardian
            // appears at the owner's position with the revival item used up.
            if (Player.SelectPlayer.IsDie() == false) {
                MonsterFSM monsterFsm = GHStage.LoadAttackGuardian(GuardianID, (int)guardianLevel, (int)guardianSkillLevel, matchAttackMonster, false, true, cGuardianInfo);
                monsterFsm.isAlly = isAlly;
                monsterFsm.haveRevivalItem = false;

                NavMeshAgent navMeshAgent = monsterFsm.GetComponent<NavMeshAgent>();
               
                matchAttackMonster.SetGaurdianRevive();

                navMeshAgent.enabled = false;
                monsterFsm.transform.position = OwnerPlayer.transform.position;
                navMeshAgent.enabled = true;
                monsterFsm.SetIsRevive(false);
                for (int i = 0; i < OwnerPlayer.helperGuardians.Length; i++) {
                    if (OwnerPlayer.helperGuardians[i] == this) {
                        OwnerPlayer.helperGuardians[i] = monsterFsm;
                        break;
                    }
                }
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                if (m_go == null) {
                    yield break;
                }
                BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
        else {
            // Plain death: waits waitDisappearDieTime first, stopping if the object disappears
            // meanwhile.
            if (waitDisappearDieTime > 0) {
                yield return new WaitForSeconds(waitDisappearDieTime);
                if (m_go == null) {
                    yield break;
                }
            }

            // Arena bosses remain on the field after dying.
            if(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && isBoss) {
                yield break;
            }

            // Fades out every non-boss, and any boss outside Stage and MonsterArena; a Stage boss
            // is left in place.
            if (!isBoss || !(GHGlobal.GameMode.Stage == StagePropertie.GameMode || GHGlobal.GameMode.MonsterArena == StagePropertie.GameMode)) {
                StartCoroutine(DestoryTransparentCo());
            }
            // The final wait uses the global spawnEffectRegenTime option and is skipped when that
            // value is zero or less.
            if (GoblinHunterOption.instance.spawnEffectRegenTime > 0) {
                yield return new WaitForSeconds(GoblinHunterOption.instance.spawnEffectRegenTime);
                if (m_go == null) {
                    yield break;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Lowers HP through SetHP; 120 HP with 30 damage leaves 90.
    /// </summary>
    protected void SetDamage(float damage) {
        if (!SetHP(HitPoint - damage)) {
            return;
        }
    }
    
    public void SetMaxHP(float _maxhp)
    {
        hpMax = _maxhp;
    }
}
