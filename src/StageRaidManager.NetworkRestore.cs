using System;
using System.Collections.Generic;
using UnityEngine;

public partial class StageRaidManager : MonoBehaviour
{
    // Set by a stage restore. Nothing in the stage play info carries an event point share, so a
    // restore applies 0.
    [HideInInspector] public int eventPointShare;

    /// <summary>
    /// What a restoring client takes from the stage play info another member sends
    /// (BeginSendStagePlayInfo): the stage clock, the active fight area, the stage time left and
    /// the monsters to spawn again. Guardians and hunters are not in it; they still exist here.
    /// </summary>
    public class NetworkRestoreInfo
    {
        public DateTime stageEnterStartTime; //스테이지를 입장한 시간
        public long madeTicks; //스테이지 시간 기준 ticks
        public string currentAreaName; //현재 싸우고 있는 FightArea의 경로
        public float currentTotalWaveHP; //남은 몬스터들의 체력 합
        public long remainStageTicks; //스테이지 남은 시간
        public int eventPointShareAmount;
        public List<NetworkMonsterInfo> monsterInfo = new List<NetworkMonsterInfo>(); //복구할 몬스터들
    }

    /// <summary>
    /// Reads a StageRaidPlayInfo frame. The remaining time is the entered stage's play time from
    /// the sent start time, measured on the same clock as EnterStageEndTime's countdown; the wave
    /// HP is the HP the sent monsters have left.
    /// </summary>
    public static NetworkRestoreInfo deserializeFromNetworkRestoreInfo(byte[] byteData)
    {
        StageRaidPlayInfo playInfo = new StageRaidPlayInfo(byteData);
        NetworkRestoreInfo restoreInfo = new NetworkRestoreInfo();

        restoreInfo.stageEnterStartTime = new DateTime(playInfo.enterStageStartTime);
        restoreInfo.madeTicks = playInfo.madeTicks;
        restoreInfo.currentAreaName = playInfo.currentAreaName;
        restoreInfo.monsterInfo = playInfo.monsterInfos;

        for (int i = 0; i < restoreInfo.monsterInfo.Count; i++)
        {
            if (restoreInfo.monsterInfo[i].hP > 0)
            {
                restoreInfo.currentTotalWaveHP += restoreInfo.monsterInfo[i].hP;
            }
        }

        DateTime endTime = restoreInfo.stageEnterStartTime.AddSeconds(playInfo.stageRaidInfo.m_PlayTime);
        restoreInfo.remainStageTicks = Math.Max(0, endTime.Subtract(GHGlobal.GetCurrentRealDateTime()).Ticks);
        restoreInfo.eventPointShareAmount = 0;

        return restoreInfo;
    }

    /// <summary>
    /// Makes the fight area the sender is fighting in (found by its path) the active area here.
    /// An empty name means the sender had no active area, so none stays active.
    /// </summary>
    internal void RestoreArea(string areaName)
    {
        FightArea.activeFightArea = null;
        if (string.IsNullOrEmpty(areaName)) return;

        FightArea.activeFightArea = FightArea.fightAreas.Find(x => x != null && TG.GetAbsolutePath(x.transform) == areaName);
        if (FightArea.activeFightArea == null)
        {
            Debug.LogWarning(string.Format("RestoreArea : FightArea가 없다 :{0}", areaName));
        }
    }

    internal void ApplyEventPointShare(int amount)
    {
        eventPointShare = amount;
    }
}
