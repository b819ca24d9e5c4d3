using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PartyPlayManager
{
    // Bumped by StopRaidBoss; a time-out started before the bump gives up.
    int partyPlayTimeOutIndex = 0;

    /// <summary>
    /// Stops what the running raid left on this client before a restore: pending time-outs give
    /// up, and every network monster that is not a guardian (what the stage play info carries
    /// as monsters) is destroyed, so the restored monsters take their network ids alone.
    /// </summary>
    public IEnumerator StopRaidBoss()
    {
        partyPlayTimeOutIndex++;

        List<MonsterFSM> oldMonsters = new List<MonsterFSM>();
        foreach (MonsterFSM monster in MonsterFSM.NetworkMonsters.Values)
        {
            if (monster == null || monster.GuardianID != 0)
            {
                continue;
            }
            oldMonsters.Add(monster);
        }

        for (int i = 0; i < oldMonsters.Count; i++)
        {
            MonsterFSM monster = oldMonsters[i];
            monster.DestroySpawnObjects();
            UnityEngine.Object.Destroy(monster.gameObject);
        }

        // Destroy takes effect at the end of the frame; the old monsters leave NetworkMonsters in
        // their OnDestroy before the restored ones are spawned.
        yield return null;
    }

    /// <summary>
    /// Sets the raid boss info back to the entered stage's values, as LoadRaidBoss does before it
    /// spawns the boss.
    /// </summary>
    public IEnumerator RestartRaidBossInfoAsync()
    {
        Data._STAGE_RAID_INFO_HEAD stageRaidInfo = EnterStageInfo;
        if (stageRaidInfo == null)
        {
            yield break;
        }

        GHGlobal.remainedRaidBossHp = (int)(stageRaidInfo.m_Boss_HP);
        GHGlobal.instance.raidBoss.Clear();
        GHGlobal.instance.raidBoss.m_BossAtk = (int)(stageRaidInfo.m_Boss_Atk);
        GHGlobal.instance.raidBoss.m_BossHP = (int)(stageRaidInfo.m_Boss_HP);
        GHGlobal.instance.raidBoss.m_BossDef = (int)(stageRaidInfo.m_Boss_Def);
    }

    /// <summary>
    /// Counts down the stage time that remains, once a second like the raid time labels, then
    /// opens the defeat window for the user. Nothing happens when the dev option
    /// ignoreTimeOutStageRaid is on, when the raid has ended or the user left the room, when a
    /// result or defeat window is already up, or when StopRaidBoss ran meanwhile.
    /// </summary>
    public IEnumerator AsyncPartyPlayTimeOutStart(long userUID, long remainTicks)
    {
        int timeOutIndex = partyPlayTimeOutIndex;
        GHTime time = new GHTime(GHGlobal.GetCurrentRealDateTime().AddTicks(remainTicks));
        WaitForSeconds waitTime = new WaitForSeconds(1f);

        while (time.ResetTimeCheck() == false)
        {
            if (timeOutIndex != partyPlayTimeOutIndex)
            {
                yield break;
            }
            yield return waitTime;
        }

        if (timeOutIndex != partyPlayTimeOutIndex || GameStatus == GameState.LocalGame || FindUserInfo(userUID) == null)
        {
            yield break;
        }

        if (GHGlobal.DevOption[DevOptionType.ignoreTimeOutStageRaid])
        {
            yield break;
        }

        if (PartyPlayResultUI.IsActive || PartyPlayDefeatUI.IsActive)
        {
            yield break;
        }

        PartyPlayDefeatUI.instance.OpenUI();
    }
}
