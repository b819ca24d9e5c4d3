/*
 * Shows the end-of-run result for infinite match mode. Init stores the score parts, sums them and
 * raises the local weekly best if it is beaten. It then sends the result to the server, and
 * OnInfiniteWarResultRecieve fills the labels when the reply arrives. That callback also updates
 * the play count and best round, may post a chat notice for a top-ten rank, and sets gold from the
 * reply. OnEnable registers a closer so that closing calls MessageConfirm, which loads the main
 * menu. SendInfiniteWarSuspendRequest sends the same request from InfiniteWarManager totals,
 * without a callback.
 */
using System.Collections.Generic;
using static Server.MsgStruct;
using UnityEngine;

public class InfiniteMatchResult : MonoBehaviour
{
    public static InfiniteMatchResult instance;

    TextMesh myBestRecord;
    UILabel myRecord;
    TextMesh playRound, playedRound, killMonster, comboBonus, jumpBonus, TimeBonus;

    /// <summary>
    /// Replaced on each server reply by the list from Send_InfiRankingList. The initial capacity of
    /// 50 only presizes the empty list.
    /// </summary>
    List<RANK_INFO_BASE> InfiRankingList = new List<RANK_INFO_BASE>(50);

    public void InitInstance() { instance = this; }

    bool isSettingPrefabs = false;

    int totalPoint;

    private void SettingPrefabs()
    {
        myBestRecord = transform.FindChild("MyBestRecord").GetComponent<TextMesh>();
        myRecord = transform.FindChild("MyRecord").GetComponent<UILabel>();
        playRound = transform.FindChild("PlayRound").GetComponent<TextMesh>();
        playedRound = transform.FindChild("PlayedRound").GetComponent<TextMesh>();
        killMonster = transform.FindChild("KillMonster").GetComponent<TextMesh>();
        comboBonus = transform.FindChild("ComboBonus").GetComponent<TextMesh>();
        jumpBonus = transform.FindChild("JumpBonus").GetComponent<TextMesh>();
        TimeBonus = transform.FindChild("TimeBonus").GetComponent<TextMesh>();
    }

    internal void CloseUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// On every activation the panel tweens in and pushes a closer keyed by this object's instance
    /// ID, so closing through that stack calls MessageConfirm. OnDestroy removes the entry with the
    /// same ID.
    /// </summary>
    private void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        GHGlobal.UICloser tempUiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        tempUiCloser.closeFn = MessageConfirm;
        tempUiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(tempUiCloser);
    }

    void OnDestroy()
    {
        instance = null;
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    int monsterKillPoint = 0;
    int comboBounsPoint = 0;
    int jumpBounsPoint = 0;
    int timebonusPoint = 0;
    int nPlayRound = 0;
    int maxCombo = 0;
    int takeGold = 0;
    public void Init(int _monsterKillPoint, int _comboBounsPoint, int _jumpBounsPoint, int _timebonusPoint, short _playRound, short _maxCombo, int _takeGold, int _monsterkillcount, int _playTime)
    {
        if (myRecord == null)
        {
            SettingPrefabs();
        }

        // Labels are blanked so values from an earlier run are not shown before the server reply
        // fills them.
        myBestRecord.text = myRecord.text = playRound.text = playedRound.text = killMonster.text = comboBonus.text = jumpBonus.text = TimeBonus.text = string.Empty;
        monsterKillPoint = _monsterKillPoint;
        comboBounsPoint = _comboBounsPoint;
        jumpBounsPoint = _jumpBounsPoint;
        timebonusPoint = _timebonusPoint;
        nPlayRound = _playRound;
        maxCombo = _maxCombo;
        takeGold = _takeGold;

        StagePropertie.RegisteUnload(this, false);

        if (isSettingPrefabs == false)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        MonsterFSM.RunAwayToRegenPoint();
        GHStage.IsFight = false;

        // For example, 1200 kill points + 300 combo + 150 jump + 50 time gives 1700.
        totalPoint = monsterKillPoint + comboBounsPoint + jumpBounsPoint + timebonusPoint;
        var user = GHGlobal.instance.userInfo;

        bool isRecord = false;
        // Only a strictly higher total counts as a record. The local weekly best is raised before
        // the request, so the reply's best-record label already shows the new value.
        if (totalPoint > user.infiniteWarWeeklyTopPoint)
        {
            isRecord = true;
            user.infiniteWarWeeklyTopPoint = totalPoint;
        }

        ServerMessage.instance.SendInfiniteMatchResultRequest(
            takeGold,
            totalPoint,
            (short)maxCombo,
            (short)nPlayRound,
            isRecord,
            Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT,
            OnInfiniteWarResultRecieve
            );
    }

    void OnInfiniteWarResultRecieve(byte[] receiveByte)
    {
        // Parsed first, but its gold value is applied only if both early checks pass.
        SMESSAGE_RESULT_INFINITE_WAR_RESULT resultBuf = new SMESSAGE_RESULT_INFINITE_WAR_RESULT(receiveByte);

        if (Player.SelectPlayer == null)
        {
            return;
        }
        if (GHGlobal.instance.userInfo == null)
        {
            return;
        }

        var user = GHGlobal.instance.userInfo;

        if (myRecord == null)
        {
            SettingPrefabs();
        }

        myRecord.text = totalPoint.ToString();
        playRound.text = string.Format("{0} <color=#a39080>Round</color>", nPlayRound);
        // The pre-increment raises the stored play count and then shows it, so a count of 4 is
        // displayed as 5.
        playedRound.text = string.Format("{0} <color=#a39080>{1}</color>", ++GHGlobal.instance.userInfo.infiniteWarPlayCount, GetLoc.Get("회"));
        killMonster.text = string.Format("{0} <color=#a39080>{1}</color>", monsterKillPoint, GetLoc.Get("점"));
        comboBonus.text = string.Format("{0} <color=#a39080>{1}</color>", comboBounsPoint, GetLoc.Get("점"));
        jumpBonus.text = string.Format("{0} <color=#a39080>{1}</color>", jumpBounsPoint, GetLoc.Get("점"));
        TimeBonus.text = string.Format("{0} <color=#a39080>{1}</color>", timebonusPoint, GetLoc.Get("점"));

        if (user.infiniteWarMyTopRoundRecord < nPlayRound)
        {
            user.infiniteWarMyTopRoundRecord = nPlayRound;
        }

        myBestRecord.text = string.Format("<color=#dfa031>{0}</color><color=#6cff00> {1}</color><color=#a39080>{2}</color>", GetLoc.Get("내 최고 기록"), user.infiniteWarWeeklyTopPoint, GetLoc.Get("점"));

        InfiRankingList = GHGlobal.instance.Send_InfiRankingList();


        int rank = 0;
        // Ranks are searched only when the total beats the last entry in the list. The loop takes
        // the first of the first ten entries whose score the total beats, and rank is its index +
        // 1. For example, scores 900, 800, 700 with a total of 750 stop at index 2, giving rank 3.
        if( InfiRankingList != null && InfiRankingList.Count > 0 && totalPoint > InfiRankingList[InfiRankingList.Count - 1].nScore )
        {
            for( int i = 0; i < 10; ++i )
            {
                if( totalPoint > InfiRankingList[i].nScore )
                {
                    rank = i + 1;
                    break;
                }
            }

            // Rank stays 0 if none of the checked entries is beaten, and then no chat message is
            // sent.
            if( rank > 0 )
            {
                string strUrl = string.Format(
                    GetLoc.Get("채팅알림_무한던젼상위랭크진입")
                    , GHGlobal.instance.userInfo.nickName
                    , totalPoint
                    , rank
                    );

                ServerMessage.instance.SendChatMessage( strUrl, 1 );
            }
        }
        // Gold comes from the server reply, not from the takeGold sent in Init.
        GHGlobal.instance.UserGold = resultBuf.nUserGold;
    }

    void MessageConfirm()
    {
        // The main menu scene load is started first, then FightTime is reset if it exists.
        SceneLoader.LoadScene(StageKind.MenuMain);
        if (FightTime.instance != null)
        {
            FightTime.instance.SetFirstInit();
        }
    }

    /// <summary>
    /// Builds the result request from InfiniteWarManager's current totals. The local weekly best is
    /// not updated here, even when isRecord is true. NULL_REQUEST with a null callback means no
    /// reply is handled.
    /// </summary>
    internal static void SendInfiniteWarSuspendRequest()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("SendInfiniteWarSuspendRequest");
        bool isRecord = false;

        int totalPoint = InfiniteWarManager.GetTotalPoint();
        if (totalPoint > GHGlobal.instance.userInfo.infiniteWarWeeklyTopPoint)
        {
            isRecord = true;
        }

        ServerMessage.instance.SendInfiniteMatchResultRequest(
            InfiniteWarManager.GetTakeGold(),
            totalPoint,
            (short)GHStage.MaxComboCount,
            (short)InfiniteWarManager.GetCurrentPlayRound(),
            isRecord,
            Definition.Protocol.NULL_REQUEST, null);
    }
}
