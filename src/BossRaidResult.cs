/*
 * Shows the boss raid result screen. Init looks up the widgets once, has RefreshInfo send the
 * damage dealt to the server at most once per stage load, and shows the panel. The reply arrives
 * in OnReceiveBossRaidResult, which fills the boss HP bar, the damage and a fail, clear or defeat
 * banner, and starts a countdown while the boss is still alive. InitInstance must run first,
 * because the reply is dropped while instance or m_go is unset or while the panel is inactive. The
 * buttons return to the menu for a personal or guild raid, share the boss, or start another
 * attempt.
 */
using System;
using System.Collections;

using Client;
using UnityEngine;
using System.Collections.Generic;
using static Server.MsgStruct;


public class BossRaidResult : MonoBehaviour
{
    public static BossRaidResult instance;
    private UILabel hpLabel;
    private UISprite hpFill;
    /// <summary>
    /// HP fill scale as laid out in the prefab; the bar's x scale is set as a fraction of this
    /// value.
    /// </summary>
    private Vector3 originalHpFillSize;
    private TextMesh raidDamage;
    private UILabel remainTime;
    private GameObject ui;
    private UITexture bossIcon;
    private GameObject btnHome;
    private GameObject btnReGame;
    private UITexture resultText;
    private TextMesh bossRaidResult_Text1;
    private TextMesh bossRaidResult_Text2;
    private TextMesh bossRaidResult_Text3;      //재도전 주의 문구
    private TextMesh bossRaidResult_ErrorText;
    private GameObject m_go;

    private bool isSettingPrefabs = false;
    /// <summary>
    /// Keeps RefreshInfo from sending the result twice in one stage; a one-shot unload callback
    /// resets it.
    /// </summary>
    private bool sendRaidResult;
    /// <summary>
    /// Damage dealt in this raid, read from RaidBossStateUI on every RefreshInfo and reported to
    /// the server.
    /// </summary>
    private int decreaseHP;
    /// <summary>
    /// Set once the server reply has been handled; a one-shot unload callback resets it.
    /// </summary>
    private bool isLiveResult;      //부스레이드 결과를 받았는지 여부

    /// <summary>
    /// Taken from the reply's sBossRaidType, where 0 means a personal raid; it chooses the menu
    /// MessageHome returns to and is passed on by MessageReGame.
    /// </summary>
    private bool isGuildRaid = false;

    /// <summary>
    /// Must be called before a reply arrives, because OnReceiveBossRaidResult ignores replies while
    /// instance or m_go is unset.
    /// </summary>
    public void InitInstance()
    {
        instance = this;
        m_go = this.gameObject;
    }

    void OnEnable()
    {
        // Keyed by instance ID so that OnDisable removes the same entry; closing the panel this
        // way runs MessageHome.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageHome;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void OnDestroy()
    {
        instance = null;
    }

    private void SettingPrefabs()
    {
        hpLabel = transform.FindChild("UI/BossInfo/HpGroup/HpLabel").GetComponent<UILabel>();
        hpFill = transform.FindChild("UI/BossInfo/HpGroup/HpFill").GetComponent<UISprite>();

        originalHpFillSize = new Vector3(hpFill.transform.localScale.x, hpFill.transform.localScale.y, hpFill.transform.localScale.z);

        raidDamage = transform.FindChild("UI/BossInfo/RaidDamage").GetComponent<TextMesh>();
        remainTime = transform.FindChild("UI/BossInfo/RemainTime").GetComponent<UILabel>();
        ui = transform.FindChild("UI").gameObject;
        bossIcon = transform.FindChild("UI/BossInfo/BossIcon").GetComponent<UITexture>();
        bossIcon.mainTexture = null;
        btnHome = transform.FindChild("UI/BtnHome").gameObject;
        btnReGame = transform.FindChild("UI/BtnReGame").gameObject;
        resultText = transform.FindChild("UI/ResultText").GetComponent<UITexture>();

        bossRaidResult_Text1 = transform.FindChild("UI/BossInfo/BossRaidResult_Text1").GetComponent<TextMesh>();
        bossRaidResult_Text2 = transform.FindChild("UI/BossInfo/BossRaidResult_Text2").GetComponent<TextMesh>();
        bossRaidResult_Text3 = transform.FindChild("UI/BossInfo/BossRaidResult_Text3").GetComponent<TextMesh>();
        bossRaidResult_ErrorText = transform.FindChild("UI/BossInfo/BossRaidResult_ErrorText").GetComponent<TextMesh>();
    }

    public void Init()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(TG.FnName());
        }
        // Widget lookups happen only on the first Init; later calls reuse the cached references.
        if (!isSettingPrefabs)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        // The result is requested before the panel is shown; the reply fills the panel in later.
        RefreshInfo();

        StagePropertie.RegisteUnload(this, false);

        gameObject.SetActive(true);
        TG.SetActiveFirstChild(transform, true);

        GHGlobal.UIScaleTween(ui);
    }

    public void CloseUI()
    {
        TG.SetActiveFirstChild(transform, false);
    }

    private void RefreshInfo()
    {
        // The damage is read even when the send is skipped, so later Init calls still see the
        // current value.
        decreaseHP = RaidBossStateUI.instance.GetDecreaseHpValue();
        if (sendRaidResult)
        {
            return;
        }
        sendRaidResult = true;
        // The flag is cleared by a callback that the stage runs once on unload, so the next stage
        // load can send again.
        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => { sendRaidResult = false; });
        // The raid identifiers come from the stored enter result; OnReceiveBossRaidResult handles
        // the reply.
        ServerMessage.instance.SendBossRaidResult(GHGlobal.instance.raidBossEnterResult.sBossRaidType, GHGlobal.instance.raidBossEnterResult.eidBossRaid, GHGlobal.instance.raidBossEnterResult.eidOpenUser, GHGlobal.instance.raidBossEnterResult.nJoinCount, decreaseHP, new ServerMessage.CallBackFn(OnReceiveBossRaidResult));
    }

    public bool GetisLiveResult()
    {
        return isLiveResult;
    }


    /// <summary>
    /// 종료 후 결과를 받는다.
    /// </summary>
    public void OnReceiveBossRaidResult(byte[] receiveByte)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(TG.FnName());
        }
        // A reply that arrives after the panel was destroyed or hidden is dropped.
        if (instance == null || Equals(m_go, null) || instance.gameObject.activeInHierarchy == false)
        {
            return;
        }

        // The boss name and icon come from the attribute stored for the current boss ID.
        GlobalData.RaidBossAttribute raisBossAttribute = GlobalData.instance.raidBossAttributeMap[GHGlobal.instance.raidBoss.m_BossID];
        SMESSAGE_RESULT_BOSS_RAID_UNJOIN msg = new SMESSAGE_RESULT_BOSS_RAID_UNJOIN(receiveByte);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(String.Format("SMESSAGE_RESULT_BOSS_RAID_UNJOIN {0}, {1}", msg.eidBossRaid, msg.eidOpenUser));
        }
        isLiveResult = true;
        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => { isLiveResult = false; });

        if (msg.sBossRaidType == 0)//개인 레이드
        {
            isGuildRaid = false;
        }
        else//길드 레이드
        {
            isGuildRaid = true;
        }

        int totalHP = GHGlobal.instance.raidBoss.m_BossHP;//전체 HP
        int nowBossHp = msg.nNowBossHP;//레이드 후에 남은 값
        int raidDamage = decreaseHP;//내가 준 데미지
        if (GHGlobal.ShowDebugLog)
        {
            print(raisBossAttribute.IconIndex);
        }
        GHGlobal.LoadIcon(bossIcon, raisBossAttribute.IconIndex);
        bossIcon.shader = StagePropertie.AlphaTest;
        
        bossRaidResult_Text1.text = string.Format(GetLoc.Get("BossRaidResult_Text1"), GetLoc.Get(raisBossAttribute.Name));
        // A boss at or below zero HP counts as killed. The label shows 0, the retry button is
        // hidden and Home moves to x = 0, y = -175. If the raid's opener is this user, the kill is
        // also recorded on GHGlobal.
        if (nowBossHp <= 0)
        {
            hpLabel.text = string.Format("{0:n0} / {1:n0}", 0, totalHP); ;
            btnReGame.SetActive(false);
			btnHome.transform.localPosition = new Vector3(0, -175, 0);
            if (msg.eidOpenUser == GHGlobal.instance.userInfo.userUID)
            {
                GHGlobal.instance.isMyRaidBossKillByMe = true;
                GHGlobal.instance.KillByMeBossRaidInfo = GHGlobal.instance.raidBoss;
            }
        }
        else
        {
            hpLabel.text = string.Format("{0:n0} / {1:n0}", nowBossHp, totalHP);
        }

        // Scales the bar by the remaining HP: 2500 of 10000 with an original x of 400 gives 0.25 *
        // 400 = 100. The fill is hidden only when HP is exactly 0.
        hpFill.transform.localScale = new Vector3((float)nowBossHp / totalHP * originalHpFillSize.x, originalHpFillSize.y, originalHpFillSize.z);
        hpFill.enabled = nowBossHp != 0;

        // Damage above one split share is treated as abnormal. With 10000 HP and a split count of
        // 4, integer division gives a limit of 2500. A damage of 2600 shows the fail banner and
        // the error text with damage and time cleared, while 2500 passes.
        if (raidDamage > totalHP / GHGlobal.instance.raidBoss.m_SplitCount)//분할최대값
        {
            resultText.mainTexture = TG.GetIcon("textFail");
            resultText.transform.localScale = new Vector3(162, 65, 1);
            bossRaidResult_Text2.text = string.Empty;
            bossRaidResult_Text3.text = string.Empty;
            this.raidDamage.text = string.Empty;
            remainTime.text = string.Empty;
            bossRaidResult_ErrorText.text = GetLoc.Get("_비정상레이드데미지");
        }
        else
        {
            // Otherwise a kill shows the clear banner and a surviving boss shows the defeat
            // banner, each scaled to its own texture size.
            if (nowBossHp <= 0)
            {
                resultText.mainTexture = TG.GetIcon("textClear");
                resultText.transform.localScale = new Vector3(226, 58, 1);
            }
            else
            {
                resultText.mainTexture = TG.GetIcon("textDefeat");
                resultText.transform.localScale = new Vector3(197, 64, 1);
            }
            bossRaidResult_ErrorText.text = string.Empty;
            
            this.raidDamage.text = string.Format("{0:n0}", raidDamage);
            
            // A killed boss shows 00:00:00; a boss still alive gets a countdown from the raid's
            // opened time.
            if(nowBossHp <= 0)
            {
                remainTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}", 0, 0, 0);
            }
            else
            {
                var openedTime = ShareBossItem.currentRaidBossOpenedTime;
                StartCoroutine(RefreshRemainTime(openedTime));
            }
        }
        resultText.shader = StagePropertie.UnlitTransparentColored;
    }

    /// <summary>
    /// Counts down to two hours after openedTime, rewriting the label every 0.1 seconds while the
    /// span is positive; with 1 h 5 min 3 s left it shows 01:05:03.
    /// </summary>
    IEnumerator RefreshRemainTime(DateTime openedTime)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("오픈타임 : " + openedTime.ToString());
        }
        
        DateTime dtEndTime = openedTime.AddHours(2);
        TimeSpan span = dtEndTime - GHGlobal.GetCurrentRealDateTime();
        while(span.Ticks > 0)
        {
            remainTime.text = string.Format("{0:d2}:{1:d2}:{2:d2}", span.Hours, span.Minutes, span.Seconds);
            yield return new WaitForSeconds(0.1f);
            span = dtEndTime - GHGlobal.GetCurrentRealDateTime();
        }
    }

    /// <summary>
    /// When enable is false, dims the background and the _Share label to UIColor.tr20 and disables
    /// the collider; otherwise it restores white and the collider.
    /// </summary>
    private void SetBtn(GameObject btnGo, bool enable)
    {
        btnGo.transform.FindChild("Background").GetComponent<UISprite>().color = !enable ? UIColor.tr20 : Color.white;
        btnGo.transform.FindChild("_Share").GetComponent<MaterialConfig>().ChangeFontColor( !enable ? UIColor.tr20 : Color.white);
        btnGo.GetComponent<Collider>().enabled = enable;
    }

    // 메시지 함수
    void MessageHome()
	{
        // Chooses which info menu the main menu opens after the scene load, based on the kind of
        // raid just reported.
        if (!isGuildRaid)
        {
            MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.BossRaidInfo;
        }
        else
        {
            MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.GuildRaidInfo;
        }
        
        CloseUI();
        SceneLoader.LoadScene(StageKind.MenuMain);
	}

	void MessageShare()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageShare");
        }
        // Asks for confirmation first; BossShareCB acts only on Yes.
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(BossShareCB, GetLoc.Get("보스공유질의_타이틀"), GetLoc.Get("보스공유질의_내용"), Modalable.ModalType.Modal);
    }

    private void BossShareCB(ConfirmUI.QueryType quaryType)
    {
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            // Marks the raid as shared locally before the server request is sent.
            GHGlobal.bossRaidOpened.bIsShared = true;
            ServerMessage.instance.ShareBossRaid(GHGlobal.instance.raidBossEnterResult.eidBossRaid, OnReceiveShareBossRaid);
        }
    }

    private void OnReceiveShareBossRaid(byte[] receiveByte)
    {
        SMESSAGE_RESULT_BOSS_RAID_SHARE result = new SMESSAGE_RESULT_BOSS_RAID_SHARE(receiveByte);
        if (GHGlobal.ShowDebugLog)
        {
            print(result.nNowBossHP);
        }
        // The notice is shown for any reply; the parsed HP is only logged.
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_공유완료"), GetLoc.Get("보스공유완료_내용"), Modalable.ModalType.Modal);
    }


	void MessageReGame()
	{
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageReGame");
        }

        // Carries the raid kind from the last result into the shared entry flow before the new
        // attempt starts.
        SharedBossInfo.instance.isGuildRaid = isGuildRaid;

        SharedBossInfo.BeginEnterBossRaid();
	}

}
