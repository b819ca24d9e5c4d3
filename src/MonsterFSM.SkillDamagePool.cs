/*
 * Sets up and tears down a monster's combat state. For the window dungeon it overwrites or scales
 * stats by boss, helper or monster slot, then scales them again by difficulty. It schedules when
 * guardians in arena, window dungeon, crusader and guild war matches may first use their skill,
 * and forces a dead raid monster through death and destruction after timed waits. It tracks the
 * skill projectiles and damageables this monster owns, with per-name damage totals kept on the
 * monsters they hit, so a damage cap can be enforced and totals dropped once a pool empties. It
 * also decides whether this peer reports a kill, runs the custom-attack loop, picks a state when
 * the target is lost, and builds the awakening map in a fixed order: point, skill list, value map,
 * passive status.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
public partial class MonsterFSM : AnimateEnemy
{
    /// <summary>
    /// Runs two passes. The first keys on GuardianID: the boss and the helper get absolute HP,
    /// attack and defense from the current dungeon info, while Monster1 to Monster5 get HP and
    /// attack multiplied by their slot weights and keep their defense. The second pass scales by
    /// difficulty when both singletons exist, and SetHP then applies the final hpMax.
    /// </summary>
    public void SetMonsterwhenWindowDungeon(int _spawnNumber)
    {
        // Branches are tested in order, so if one ID matches both the boss and a monster slot,
        // only the boss values are applied.
        if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID)
        {
            hpMax = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossHP;
            attackDamage = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossAtk;
            defense = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossDef;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_ID)
        {
            hpMax = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_HP;
            attackDamage = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_Atk;
            defense = (float)GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_Def;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_ID)
        {
            // The weight multiplies whatever hpMax holds at call time, for example 1000 * 1.5 =
            // 1500, so calling this method twice on one monster compounds the scaling.
            hpMax = hpMax * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_Hpweight;
            attackDamage = attackDamage * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_Atkweight;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_ID)
        {
            hpMax = hpMax * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_Hpweight;
            attackDamage = attackDamage * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_Atkweight;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_ID)
        {
            hpMax = hpMax * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_Hpweight;
            attackDamage = attackDamage * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_Atkweight;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_ID)
        {
            hpMax = hpMax * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_Hpweight;
            attackDamage = attackDamage * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_Atkweight;
        }
        else if (GuardianID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_ID)
        {
            hpMax = hpMax * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_Hpweight;
            attackDamage = attackDamage * GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_Atkweight;
        }
        else if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning("Dont find GuardianId at WindowDungeonInfo");
        }

        // Without both instances this pass is skipped and the first-pass values go straight to
        // SetHP.
        if (WindowDungeonManager.instance != null && GHStage.instance != null)
        {
            float hpWeight = 0f;
            float atkWeight = 0f;
            float defSum = 0f;
            int skillLevel = 0;
            int level = 0;

            // The Hell case assigns nothing, so every weight and sum stays at zero and the guards
            // below keep the first-pass HP, attack and levels.
            switch (GHStage.instance.Difficult)
            {
                case DungeonDifficult.Normal:
                    hpWeight = WindowDungeonManager.instance.normalStatus.HPweight;
                    atkWeight = WindowDungeonManager.instance.normalStatus.ATKweight;
                    defSum = WindowDungeonManager.instance.normalStatus.DEFsum;
                    skillLevel = WindowDungeonManager.instance.normalStatus.SkillLevel;
                    level = WindowDungeonManager.instance.normalStatus.Level;
                    break;
                case DungeonDifficult.Hard:
                    hpWeight = WindowDungeonManager.instance.hardStatus.HPweight;
                    atkWeight = WindowDungeonManager.instance.hardStatus.ATKweight;
                    defSum = WindowDungeonManager.instance.hardStatus.DEFsum;
                    skillLevel = WindowDungeonManager.instance.hardStatus.SkillLevel;
                    level = WindowDungeonManager.instance.hardStatus.Level;
                    break;
                case DungeonDifficult.Elite:
                    hpWeight = WindowDungeonManager.instance.eliteStatus.HPweight;
                    atkWeight = WindowDungeonManager.instance.eliteStatus.ATKweight;
                    defSum = WindowDungeonManager.instance.eliteStatus.DEFsum;
                    skillLevel = WindowDungeonManager.instance.eliteStatus.SkillLevel;
                    level = WindowDungeonManager.instance.eliteStatus.Level;
                    break;
                case DungeonDifficult.Hell:
                    break;
            }

            // HP and attack are multiplicative, defense is additive: hpMax 1500 with HPweight 2
            // gives 3000, and defense 50 with DEFsum 20 gives 70.
            float resultHp = hpMax * hpWeight;
            float resultAtk = attackDamage * atkWeight;
            float resultDef = defense + defSum;
            int resultSkillLevel = skillLevel;
            int resultLevel = level;

            // A zero or negative result leaves the current value in place, so a missing or zero
            // weight never zeroes a stat.
            if (resultHp > 0)
            {
                hpMax = resultHp;
            }
            if (resultAtk > 0)
            {
                attackDamage = resultAtk;
            }
            if (resultDef > 0)
            {
                defense = resultDef;
            }
            if (resultSkillLevel > 0)
            {
                guardianSkillLevel = resultSkillLevel;
            }
            if (resultLevel > 0)
            {
                GuardianLevel = resultLevel;
            }
        }

        SetHP(hpMax);
    }

    //아레나에서 적몬스터의 실질적인 스킬을 막는 부분
    void SetableActiveSkillTimeEnemyGuardian()
    {
        // Returns at once unless the mode is monster arena or window dungeon, or the match type is
        // crusader or guild war. Otherwise it sets ableTimeWhenArenaEnemyGuardian, the Time.time
        // from which the skill may fire, and optionally a shortened start cooldown.
        if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena
            && StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon
            && GHGlobal.instance.matchPlayerInfo.matchGameType != Server.MatchGameType.Crusader
            && GHGlobal.instance.matchPlayerInfo.matchGameType != Server.MatchGameType.GuildWar)
        {
            return;
        }        

        bool offCoolTimeDown = false;
        float coolTimeWeight = 0.1f;


        if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            //보스 외 적 몬스터에 랜덤 값 추가            
            if (isAlly == false)
            {
                int randomValue = GetRandomRange(3, 9);
                ableTimeWhenArenaEnemyGuardian += randomValue;
            }
        }

        // Monster Arena 
        else if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && GHGlobal.GetCodeTableOnOff(strClientConfig, strGiveStartCooltimeWhereArena, 0))
        {
            offCoolTimeDown = true;
            // In the code table, column 0 of the entry is the on/off flag and column 1 is the
            // cooldown weight.
            coolTimeWeight = GHGlobal.GetCodeTableReturnFloatValue(strClientConfig, strGiveStartCooltimeWhereArena, 1);
        }
        // PVP Crusader
        if (GHGlobal.instance.matchPlayerInfo.matchGameType == Server.MatchGameType.Crusader)
            {
                // This check runs after the mode branch rather than instead of it, so in a
                // crusader match the crusader weight replaces any arena weight set above when both
                // flags are on.
                if (StagePropertie.GameMode != GHGlobal.GameMode.BossRaid
                && StagePropertie.GameMode != GHGlobal.GameMode.StageRaid
                && StagePropertie.GameMode != GHGlobal.GameMode.InfiniteWar
                && StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon
                && GHGlobal.GetCodeTableOnOff(strClientConfig, strGiveStartCooltimeWhereCrusader, 0))
                {
                    offCoolTimeDown = true;
                    coolTimeWeight = GHGlobal.GetCodeTableReturnFloatValue(strClientConfig, strGiveStartCooltimeWhereCrusader, 1);
                }
            }
        // PVP GuildWar
            else if (GHGlobal.instance.matchPlayerInfo.matchGameType == Server.MatchGameType.GuildWar)
            {
                if (StagePropertie.GameMode != GHGlobal.GameMode.BossRaid
                && StagePropertie.GameMode != GHGlobal.GameMode.StageRaid
                && StagePropertie.GameMode != GHGlobal.GameMode.InfiniteWar
                && StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon
                && GHGlobal.GetCodeTableOnOff(strClientConfig, strGiveStartCooltimeWhereGuildWar, 0))
                {
                    offCoolTimeDown = true;
                    coolTimeWeight = GHGlobal.GetCodeTableReturnFloatValue(strClientConfig, strGiveStartCooltimeWhereGuildWar, 1);
                }
            }

        if(offCoolTimeDown)
        {

            if (this.guardianSkillAttribute != null)
            {
                if (this.guardianSkillLevel != 0)
                {
                    // For example, CoolTime 20, ReduceCoolTime 2, level 3 and weight 0.5 give (20
                    // - 2 * 2) * 0.5 = 8. Level 0 subtracts the reduction once, the same as level
                    // 2.
                    this.startCoolTimeWhereArena = (this.guardianSkillAttribute.CoolTime - (this.guardianSkillAttribute.ReduceCoolTime * ((int)this.guardianSkillLevel - 1))) * coolTimeWeight;
                }
                else
                {
                    this.startCoolTimeWhereArena = (this.guardianSkillAttribute.CoolTime - (this.guardianSkillAttribute.ReduceCoolTime * 1)) * coolTimeWeight;
                }
            }

            // Allies wait only the start cooldown, while enemies also wait AbleUseSkillTime: at
            // Time.time 100 with AbleUseSkillTime 5 and start cooldown 8, an enemy may fire at
            // 113.
            if (this.isAlly)
            {
                this.ableTimeWhenArenaEnemyGuardian = Time.time + this.startCoolTimeWhereArena;

            }
            else
            {
                this.ableTimeWhenArenaEnemyGuardian = Time.time + this.monsterAttribute.AbleUseSkillTime + this.startCoolTimeWhereArena;
            }

            if (this.matchAttackMonster != null)
            {
                // Passes the same start cooldown to the matched attack monster so both agree on
                // when the skill is ready.
                this.matchAttackMonster.StartCoolTime(this.startCoolTimeWhereArena);
            }
        }
        else
        {
            // With no reduced start cooldown, an enemy waits only AbleUseSkillTime, and an ally's
            // ready time is left as it was.
            if(!this.isAlly)
            {
                this.ableTimeWhenArenaEnemyGuardian = Time.time + this.monsterAttribute.AbleUseSkillTime;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Proceeds only for a Monster-kind unit in a raid or boss stage whose HP has reached zero.
        // The flag ensures the forced destroy coroutine starts once per monster.
        if (activeForceDestroyProcess || HitPoint > 0 || kind != Kind.Monster || !StagePropertie.IsStageRaidOrBoss)
        {
            return;
        }

        if (HitPoint <= 0)
        {
            activeForceDestroyProcess = true;
            StartCoroutine(ForceDestroyMonsterCo());
        }
    }

    /// <summary>
    /// Gives the normal death flow 5 seconds, then forces the network-wait state and death, plays
    /// DieCo only if the object is active, and destroys the object 5 seconds later. Each wait ends
    /// early if m_go has become null.
    /// </summary>
    IEnumerator ForceDestroyMonsterCo()
    {
        yield return new WaitForSeconds(5f);
        if (m_go == null)
        {
            yield break;
        }

        SetFsm(NetworkWaitFsm);
        BeginDie();
        if (m_go.activeInHierarchy)
        {
            StartCoroutine(DieCo());
        }

        yield return new WaitForSeconds(5f);
        if (m_go == null)
        {
            yield break;
        }
        Destroy(gameObject);
    }

    #region 몬스터와 몬스터오브젝트 강제파괴를위한 메소드
    /// <summary>
    /// Ignores duplicates, so each projectile is counted once toward the pool that
    /// DeleteskillDamagePool watches for emptiness.
    /// </summary>
    public void AddskillDamagePool(MonsterProjectile _monsterprojectile)
    {
        if (skillProjectilePool.Contains(_monsterprojectile) == false)
        {
            skillProjectilePool.Add(_monsterprojectile);
        }
    }
    public void AddskillDamagePool(MonsterDamageable _monsterDamageable)
    {
        if (skillMonsterDamageablePool.Contains(_monsterDamageable) == false)
        {
            skillMonsterDamageablePool.Add(_monsterDamageable);
        }
    }
    /// <summary>
    /// Empties both pools. Unlike DeleteskillDamagePool, it leaves the accumulated damage entries
    /// on hit monsters untouched.
    /// </summary>
    public void ClearSkillDamagePool()
    {
        if (skillProjectilePool.Count > 0)
        {
            for (int i = 0; i < skillProjectilePool.Count; i++)
            {
                if (skillProjectilePool[i] != null)
                {
                    skillProjectilePool.Remove(skillProjectilePool[i]);
                }
            }
            skillProjectilePool.Clear();
        }

        if (skillMonsterDamageablePool.Count > 0)
        {
            for (int i = 0; i < skillMonsterDamageablePool.Count; i++)
            {
                if (skillMonsterDamageablePool[i] != null)
                {
                    skillMonsterDamageablePool.Remove(skillMonsterDamageablePool[i]);
                }
            }
            skillMonsterDamageablePool.Clear();
        }
    }
    /// <summary>
    /// Removes the given projectile and/or damageable from their pools and records every non-null
    /// monster in _monsterCol as damaged; _monsterCol itself must be non-null. If both objects are
    /// given, the damageable's name is used, because it is assigned second.
    /// </summary>
    public void DeleteskillDamagePool(MonsterProjectile _monsterprojectile, MonsterDamageable _monsterDamageable, List<MonsterFSM> _monsterCol)
    {
        string projectileName = string.Empty;

        if (_monsterprojectile != null)
        {
            if (skillProjectilePool.Contains(_monsterprojectile) == true)
            {
                skillProjectilePool.Remove(_monsterprojectile);
            }
            projectileName = _monsterprojectile.name;
        }
        if (_monsterDamageable != null)
        {
            if (skillMonsterDamageablePool.Contains(_monsterDamageable) == true)
            {
                skillMonsterDamageablePool.Remove(_monsterDamageable);
            }
            projectileName = _monsterDamageable.name;
        }

        for (int i = 0; i < _monsterCol.Count; i++)
        {
            if (_monsterCol[i] == null)
            {
                continue;
            }
            if (skillDamagedMonster.Contains(_monsterCol[i]) == false)
            {
                skillDamagedMonster.Add(_monsterCol[i]);
            }
        }

        // Totals are keyed by object name, so all projectiles sharing a name share one total. The
        // total is dropped only when the last tracked projectile is gone: with two live
        // projectiles, deleting one keeps the hit monsters' totals.
        if (skillProjectilePool.Count <= 0)
        {
            skillProjectilePool.Clear();

            for (int i = 0; i < skillDamagedMonster.Count; i++)
            {
                if (skillDamagedMonster[i] == null)
                {
                    continue;
                }
                if (skillDamagedMonster[i].skillProjectileAccuedDamage.ContainsKey(projectileName) == true)
                {
                    skillDamagedMonster[i].skillProjectileAccuedDamage[projectileName] = 0;
                    skillDamagedMonster[i].skillProjectileAccuedDamage.Remove(projectileName);
                }
            }
        }

        // This block is independent of the one above, so either empty pool clears the key for
        // every recorded monster.
        if (skillMonsterDamageablePool.Count <= 0)
        {
            skillMonsterDamageablePool.Clear();

            for (int i = 0; i < skillDamagedMonster.Count; i++)
            {
                if (skillDamagedMonster[i] == null)
                {
                    continue;
                }
                if (skillDamagedMonster[i].skillProjectileAccuedDamage.ContainsKey(projectileName) == true)
                {
                    skillDamagedMonster[i].skillProjectileAccuedDamage[projectileName] = 0;
                    skillDamagedMonster[i].skillProjectileAccuedDamage.Remove(projectileName);
                }
            }
        }
    }

    public float GetSkillMaxDamage()
    {
        return skillmaxDamage;
    }

    /// <summary>
    /// Returns true when adding this hit would push the stored total past _maxDamage, leaving the
    /// total unchanged. The first hit for a name is stored without a cap check. With cap 100 and
    /// stored 80, a hit of 30 gives 110 and returns true with 80 kept, while a hit of 20 stores 100
    /// and returns false. With _maxDamage 0, the stored total is left as it is and false is
    /// returned.
    /// </summary>
    public bool AddSkillDamagetoskillProjectileAccuedDamage(string _projectileName, float _projectileDamage, float _maxDamage)
    {

        if (skillProjectileAccuedDamage.ContainsKey(_projectileName) == true)
        {
            float _damage = 0;
            _damage = skillProjectileAccuedDamage[_projectileName] + _projectileDamage;
            if (_maxDamage != 0)
            {
                if (_maxDamage >= _damage)
                {
                    skillProjectileAccuedDamage[_projectileName] = _damage;
                }
                else
                {
                    return true;
                }
            }
        }
        else
        {
            skillProjectileAccuedDamage[_projectileName] = _projectileDamage;
        }
        return false;
    }

    /// <summary>
    /// Multiplies rather than sets, so repeated calls compound: 200 * 1.5 = 300, then 450.
    /// ReturnOriginDamage restores originDamage.
    /// </summary>
    public void ChangeFinalAttackDamage(float _value)
    {
        attackDamage *= _value;
    }

    public void ReturnOriginDamage()
    {
        attackDamage = originDamage;
    }
    #endregion

    /// <summary>
    /// Applies one-time option bonuses and then regenerates HP each frame. With cooltimeDown 0.2, a
    /// 10-second cooldown becomes 8; with moveSpeedUp 0.1, speed 3 becomes 3.3. Starting the
    /// coroutine again compounds both.
    /// </summary>
    IEnumerator ApplyOptionStatus()
    {
        activeSkill.coolTime -= activeSkill.coolTime * cooltimeDown;
        normalMoveSpeed = normalMoveSpeed + normalMoveSpeed * moveSpeedUp;
        SetBuffMoveSpeed(1f);
        //스텟이 각성 후 바뀔시 강화 아이템이 스텟을 못올림
        if (isAlly)
        {
            // A lower NavMeshAgent avoidance priority value makes other agents steer around this
            // ally.
            navMeshAgent.avoidancePriority = 40;
            
            // Outside monster arena and boss raid, the helper's configured move and animation
            // speeds replace the option-adjusted speed, but only when they are positive.
            if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena && StagePropertie.GameMode != GHGlobal.GameMode.BossRaid)
            {
                if (helperMoveSpeed > 0)
                {
                    NormalMoveSpeed = helperMoveSpeed;
                    navMeshAgent.speed = NormalMoveSpeed;
                }

                if (helperMoveAnimationSpeed > 0)
                {
                    SetAnimationSpeed(helperMoveAnimationSpeed, AniKind.monster_run);
                    SetAnimationSpeed(helperMoveAnimationSpeed, AniKind.monster_walk);
                }
            }
        }

        //스텟 계산 완료. 다음 스킬은 각성적용 효과가 들어감

        while (state != State.Die && restoreHP > 0)
        {
			// Heals a fraction of max HP per second: HpMax 1000 with restoreHP 0.01 restores about
			// 10 HP per second. It skips frames at full or zero HP, and the loop ends when the
			// monster dies or restoreHP is not positive.
			if(HitPoint < HpMax && HitPoint > 0)
			{
				RecoveryHP(HpMax * restoreHP * Time.deltaTime);
			}
            yield return null;
        }
    }

    void DebugTextDamage0(string _str)
    {
        string str = string.Format("Damage Zero Return : {0}", _str);
    }

    /// <summary>
    /// Decides whether this peer sends the death message. For a guardian in stage raid modes, only
    /// the peer whose start character UID matches the owner sends it, and other modes send after a
    /// PC-only log. For a monster, the killer's UID is resolved; a non-boss is reported only when
    /// that UID is this user's, or when no killer is found and EgnoreKillerUserInfo is set.
    /// </summary>
    void SendDieInfo(Player fromPlayer, Attackable attacker)
    {
        long killedUserUID = 0;
        if (GuardianID > 0)
        {
            //수호신 사망시
            switch(StagePropertie.GameMode)
            {
                case GHGlobal.GameMode.StageRaid:
                case GHGlobal.GameMode.StageRaidBoss:
                    {
                        if(ownerPlayer.NetworkID!=GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].characterUID)
                        {
                            return;
                        }
                    }
                    break;
                default:
                    {
                        //로그인 계정구조가 바뀌면서 옵져버 해결했으니... 이제는 삭제하고 검색해보니 Instantidle에서는 불릴수도 있다고 해서 IS.PC 붙여놓는다.
                        if (Is.PcsPC)
                        {
                            Debug.LogError(string.Format("{0}에서 보내야하는 정보인지 정의해주세요", StagePropertie.GameMode));
                        }
                    }
                    break;
            }

            
        }
        else
        {
            if (Is.PcsPC && ownerPlayer != null)
            {
                Debug.LogError(string.Format("몬스터라서 ownerPlayer가 null일줄 알았는데 ownerPlayer가 있습니다. :{0}", ownerPlayer.NetworkID));
            }

            // 직접 죽인것
            if (fromPlayer != null)
            {
                // A direct kill is matched by the killer's network ID against each party member's
                // character eid.
                CNetUserInfo netUserInfo = PartyPlayManager.instance.UserInfoList.Find(x => x.character.eid == fromPlayer.NetworkID);
                if (netUserInfo == null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("netUserInfo == null:{0}, {1}\nChracrterEids : ", fromPlayer.NetworkID, PartyPlayManager.instance.UserInfoList.Count);
                    for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; ++i)
                    {
                        sb.AppendFormat("{0},", PartyPlayManager.instance.UserInfoList[i].character.eid);
                    }
                    if (Is.PcsPC)
                    {
                        Debug.LogError(sb.ToString());
                    }
                    else
                    {
                        Debug.LogWarning(sb.ToString());
                    }
                }
                else
                {
                    killedUserUID = netUserInfo.uid;
                }
            }
            // 몬스터에 의해 죽임. 누구한테 죽임? 수호신을 든 몬스터에게 죽음!
            else if (attacker != null && attacker is MonsterFSM)
            {
                MonsterFSM monsterAttacker = (attacker as MonsterFSM);
                for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; ++i)
                {
                    for (int guardianIndex = 0; guardianIndex < PartyPlayManager.instance.UserInfoList[i].guardians.Count; ++guardianIndex)
                    {
                        // A kill by a monster is credited to the party user who owns a guardian
                        // whose eid equals the attacker's OriginalNetworkID.
                        if (PartyPlayManager.instance.UserInfoList[i].guardians[guardianIndex].eid == monsterAttacker.OriginalNetworkID)
                        {
                            killedUserUID = PartyPlayManager.instance.UserInfoList[i].uid;
                            // Only the inner loop breaks, so the outer loop keeps scanning and a
                            // later matching user replaces the UID.
                            break;
                        }
                    }
                }
            }


            if (isBoss == false)
            {
                if (killedUserUID == 0 && GHGlobal.EgnoreKillerUserInfo == false)
                {
                    Debug.LogWarning("죽인 사람 정보가 없어서 죽였다는 정보를 서버(각피어)에게 보내지 않습니다 last_attacker: " + last_attacker + ", last_fromPlayer :" + last_fromPlayer + ", logString::" + logString + string.Format(", name {0}, hitPoint : {1}", name, hitPoint));
                    return;
                }

                // 내가 보낸 명령이 아님
                if (killedUserUID != 0 && killedUserUID != GHGlobal.UserUID)
                {
                    return;
                }
            }
        }

        // killedUserUID stays 0 for guardians and for a boss whose killer was not resolved.
        ServerMessage.instance.SendMonsterDieInfo(monsterAttribute.Id, killedUserUID, NetworkID);

    }

	protected virtual IEnumerator OnCustomAttack()
	{
		// The comparison uses the enum's numeric order, so every game mode declared before
		// MonsterArena runs this loop without the authorization check.
		while(state == State.Idle && ((int)StagePropertie.GameMode< (int)GHGlobal.GameMode.MonsterArena || IsAuthorizedCustomAttack()) )
		{
            CurrentAttack = activeSkill;
            // Logic() returns a delegate that is invoked at once to cast the active skill.
            CurrentAttack.Logic()();
			// 스킬 시전시간 애니 인터리프 떄문에 애니상대를 변경
            restargetTime = Time.time + CurrentAttack.animationClip.length;

			// 시간이 다되었는데 공격대상이 널이고 스킬을 누르는 상대면 그런 스킬은 죽는다.
			StartCoroutine(CurrentAttack.WaitCustomAttackExcuteTime(attackTarget==null && ((int)StagePropertie.GameMode<(int)GHGlobal.GameMode.MonsterArena || IsAuthorizedCustomAttack())));

			// 쿨타임이 지나면 스킬로 파괴되는 몬스터가 있음. 이를 방지하기 위해 InformToClientSkillFiring()에서 해제하지 안흔고 walk일 경우에는 해제해준다
            // 적 패트롤에서 쿨타임이 골바로 적용되는 문제 수정
            // 쿨시간이 된 경우 몬스터 스킬 체크를 0으로 초기화
            if ((Time.time - CurrentAttack.lastActionTime) >= CurrentAttack.coolTime)
            {
                // Resetting to zero makes the wait below block until a fresh action time is
                // recorded.
                CurrentAttack.lastActionTime = 0.0f;
            }
            {
                if (Time.time - lastIdleActionTime >= restargetTime)
                {
                    restargetTime = Time.time;
                }
            }
            //몬스터의 공격속도 수정을 위해 
            while (CurrentAttack.lastActionTime == 0f)
				yield return null;
			// Waits out the cooldown from the last action: with coolTime 4 and lastActionTime 10,
			// the loop resumes at 14.
			while (Time.time - CurrentAttack.lastActionTime < CurrentAttack.coolTime)
				yield return null;

			// Outside the Attack state, the circular damage coroutine starts when flagged and an
			// attack kind is chosen. In the Attack state, an attack kind is chosen only if the
			// network-checked state is the target state and no attack is ready.
			if(state!=State.Attack)		// 전용 코드를 적용하지 않고, 일반 공격 패턴
			{
                if (isCircularAttack == true)
                {
                    StartCoroutine(DamageCircularAttack());
                }
				Random2AttackKindMode();
			}
            else if (state == State.Attack && attackTargetFSM == this.NetworkValueCheckFsm && !IsAttackReady)
			{
				Random2AttackKindMode();
			}
        }
    }

    /// <summary>
    /// Picks the next state when the target is lost. Stage and stage raid always move randomly;
    /// elsewhere the unit chases while it still holds a skill. With no skill, it moves randomly
    /// when RandomValue exceeds matchIdleChance and otherwise plays the idle animation.
    /// </summary>
    private void AttackTargetNullSetNextFsm()
    {
		if(StagePropertie.IsStageOrStageRaid)
		{
            NetworkValueCheckFsm = RandomMove;
		}
		else
		{
			// 스킬을 아직 가지고있음. 추적
			if (CurrentAttack != null)
				NetworkValueCheckFsm = Chase;
			// 스킬을 사용안했음. idle
			else
			{
                //스킬이 없음. 랜덤이동을 풀어서 수정함
                ingRandomMoveFindTarget = false;
				if(RandomValue>option.matchIdleChance)
                    NetworkValueCheckFsm = RandomMove;
				else
                    NetworkValueCheckFsm = IdleAnimation;

			}
		}
    }

    /// <summary>
    /// Returns true if either the attack type is one of five crowd-control kinds or the damage
    /// option is one of six debuff kinds; matching one list is enough.
    /// </summary>
    bool GetIsIgnoreNotAttackedable(AttackedType _type, DamageOption _option)
    {
        bool b = false;
        switch(_type)
        {
            case AttackedType.StunAttack:
            case AttackedType.Frozen:
            case AttackedType.Sleep:
            case AttackedType.ChangeAppearance:
            case AttackedType.ReflectAttack:
                {
                    b = true;
                }
                break;
        }
        if(b == true)
        {
            return true;
        }

        switch (_option)
        {
            case DamageOption.DefenceDebuff:
            case DamageOption.PowerDecrease:
            case DamageOption.AddedDamage:
            case DamageOption.MoveSpeed:
            case DamageOption.Silence:
            case DamageOption.MoveStop:
                {
                    b = true;
                }
                break;
        }
        if (b == true)
        {
            return true;
        }

        return false;
    }
    public void SetIsAbleBuff(bool _isAble)
    {
        isAbleBuff = _isAble;
    }
    public void SetactivationAwakeningPoint(int _level)
    {
        activationAwakeningPoint = _level;
    }
    public bool GetIsRevive()
    {
        return isRevive;
    }
    public void SetIsRevive(bool _isB)
    {
        isRevive = _isB;
    }
    public void ClearactivationAwakeningSkillMap()
    {
        // SetAwakeningSkillInformationMap adds into this map and sums values for existing keys, so
        // it must be cleared before rebuilding or the awakening values are added twice.
        activationAwakeningSkillMap = new Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue>();
    }
    /// <summary>
    /// Returns early for non-guardians, missing guardian or awakening attributes, or an awakening
    /// point of zero. Otherwise it builds the skill list, then the value map, then applies the
    /// passive status, and each step reads what the previous one wrote.
    /// </summary>
    public void SetAwakeningSkill()
    {
        if (GuardianID <= 0)
        {
            return;
        }
        GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(GuardianID);
        awakeningAttribute = GlobalData.instance.GetAwakeningAttribute(GuardianID);

        if (awakeningAttribute == null || guardianAttribute == null)
        {
            return;
        }

        awakeMaxCount = guardianAttribute.MaxAwakeCount;
        GetActivationAwakeningPoint();

        if (activationAwakeningPoint <= 0)
        {
            return;
        }
        GetActivationAwakeningSkill();
        SetAwakeningSkillInformationMap();
        SetAwakeningSkillToStatusPassive();
    }
    /// <summary>
    /// Takes awakeLev from cGuardianInfo when present and otherwise keeps the value set through
    /// SetactivationAwakeningPoint, then clamps it to MaxAwakeCount, so 6 with a maximum of 4
    /// becomes 4.
    /// </summary>
    void GetActivationAwakeningPoint()
    {
        if (cGuardianInfo != null)
        {
            activationAwakeningPoint = cGuardianInfo.awakeLev;
        }
        if (activationAwakeningPoint > awakeMaxCount)
        {
            activationAwakeningPoint = awakeMaxCount;
        }
    }
    /// <summary>
    /// Adds one entry per level up to four, so any point above 4 still yields four skills. The name
    /// and index lists stay aligned by position.
    /// </summary>
    void GetActivationAwakeningSkill()
    {
        activationAwakeningSkill = new List<GlobalData.AwakeningName>(activationAwakeningPoint);
        activationAwakeningSkillIndex = new List<int>(activationAwakeningPoint);

        if (activationAwakeningPoint >= 1)
        {
            activationAwakeningSkill.Add(awakeningAttribute.Awake1);
            activationAwakeningSkillIndex.Add(awakeningAttribute.Awake1Index);
        }
        if (activationAwakeningPoint >= 2)
        {
            activationAwakeningSkill.Add(awakeningAttribute.Awake2);
            activationAwakeningSkillIndex.Add(awakeningAttribute.Awake2Index);
        }
        if (activationAwakeningPoint >= 3)
        {
            activationAwakeningSkill.Add(awakeningAttribute.Awake3);
            activationAwakeningSkillIndex.Add(awakeningAttribute.Awake3Index);
        }
        if (activationAwakeningPoint >= 4)
        {
            activationAwakeningSkill.Add(awakeningAttribute.Awake4);
            activationAwakeningSkillIndex.Add(awakeningAttribute.Awake4Index);
        }
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("Name = {0}, 활성화된 각성 스킬 Count = [{1}]", name, activationAwakeningSkill.Count));
            for (int i = 0; i < activationAwakeningSkill.Count; i++)
            {
                Debug.Log(string.Format("활성화된 각성 스킬{0}: 이름 = [{1}]", i + 1, activationAwakeningSkill[i]));
            }
        }
    }

    /// <summary>
    /// Builds one value entry per active skill from the global table. When the same name appears
    /// twice, Value1 to Value3 are summed and the lists are joined with the newer value first. For
    /// example, values 10 then 5 for one name give Value1 15 and Value1List [5, 10], and
    /// StringValue comes from the later entry.
    /// </summary>
    void SetAwakeningSkillInformationMap()
    {
        for (int i = 0; i < activationAwakeningSkill.Count; i++)
        {
            GlobalData.AwakeningValue awakeningValue = new GlobalData.AwakeningValue();
            GlobalData.AwakeningName tempName = activationAwakeningSkill[i];
            int tempIndex = activationAwakeningSkillIndex[i];
            // This lookup expects the global table to hold an entry for every active name and
            // index pair.
            awakeningValue.Value1 = GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value1;
            awakeningValue.Value2 = GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value2;
            awakeningValue.Value3 = GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value3;
            awakeningValue.StringValue = GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].StringValue;
            awakeningValue.Value1List = new List<float>();
            awakeningValue.Value2List = new List<float>();
            awakeningValue.Value3List = new List<float>();

            awakeningValue.Value1List.Add(GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value1);
            awakeningValue.Value2List.Add(GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value2);
            awakeningValue.Value3List.Add(GlobalData.instance.awakeningValueAttributeMap[tempName][tempIndex].Value3);

            if (!activationAwakeningSkillMap.ContainsKey(tempName))
            {
                activationAwakeningSkillMap.Add(tempName, awakeningValue);
            }
            else
            {
                awakeningValue.Value1 = awakeningValue.Value1 + activationAwakeningSkillMap[tempName].Value1;
                awakeningValue.Value2 = awakeningValue.Value2 + activationAwakeningSkillMap[tempName].Value2;
                awakeningValue.Value3 = awakeningValue.Value3 + activationAwakeningSkillMap[tempName].Value3;

                for (int j = 0; j < activationAwakeningSkillMap[tempName].Value1List.Count; j++)
                {
                    awakeningValue.Value1List.Add(activationAwakeningSkillMap[tempName].Value1List[j]);
                }

                for (int j = 0; j < activationAwakeningSkillMap[tempName].Value2List.Count; j++)
                {
                    awakeningValue.Value2List.Add(activationAwakeningSkillMap[tempName].Value2List[j]);
                }

                for (int j = 0; j < activationAwakeningSkillMap[tempName].Value3List.Count; j++)
                {
                    awakeningValue.Value3List.Add(activationAwakeningSkillMap[tempName].Value3List[j]);
                }

                activationAwakeningSkillMap[tempName] = awakeningValue;
            }
        }

        if (GHGlobal.ShowDebugLog)
        {
            foreach (KeyValuePair<GlobalData.AwakeningName, GlobalData.AwakeningValue> item in activationAwakeningSkillMap)
            {
                Debug.Log(string.Format("Name = {0}, Key = {1}, Value1 = {2}, Value2 = {3}, Value3 = {4}, ValueString = {5}",
                    this.gameObject.name, item.Key, item.Value.Value1, item.Value.Value2, item.Value.Value3, item.Value.StringValue));
            }
        }

    }
}
