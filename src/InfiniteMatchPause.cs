/*
 * Runs the pause panel for infinite match mode. Init freezes game time, fills the score, round and
 * combo labels, syncs the chat-pause checkbox, pauses the AI of the selected player and of each
 * network actor, and shows the stored auto-skill mode. MessageContinue undoes that pause and hides
 * the panel. MessageGiveUp opens a confirm dialog, and GiveUpStageCB handles the answer. The
 * puaseState and sendGiveup fields decide whether Continue or Give Up may act.
 */
using UnityEngine;

public class InfiniteMatchPause : MonoBehaviour
{
    public static InfiniteMatchPause instance;

    UISprite m_PauseInChatting;
    UICheckbox m_PauseInChattingCheck;

    UILabel myRecord;
    TextMesh playRound;

    /// <summary>
    /// Holds Giveup while the give-up confirm dialog is open, so MessageContinue does nothing.
    /// GiveUpStageCB puts it back to Default on any answer but Yes.
    /// </summary>
    PauseState puaseState;
    enum PauseState
    {
        Default = 0,
        Giveup
    }

    TextMesh maxCombo;

    // 재시작시 생성되다 보니깐 이건 씬을 로드할때 한번만 하도록 한다.
    public void InitInstance() { instance = this; }
    void OnDestroy() { instance = null; }

    bool initPrefab = false;
    /// <summary>
    /// Looks up the child components only once per instance, guarded by initPrefab. Every child
    /// path must exist under this transform, or the GetComponent call on the missing child throws.
    /// </summary>
    void InitPrefab()
    {
        if (initPrefab == false)
        {
            myRecord = transform.FindChild("MyRecord").GetComponent<UILabel>();
            playRound = transform.FindChild("PlayRound").GetComponent<TextMesh>();
            maxCombo = transform.FindChild("Combo").GetComponent<TextMesh>();
            autoSkillText = transform.FindChild("AutoSkill/BtnAutoSkill/AutoSkillText").GetComponent<TextMesh>();

            m_PauseInChatting = transform.FindChild("PauseInChatting/Checkmark").GetComponent<UISprite>();
            m_PauseInChattingCheck = transform.FindChild("PauseInChatting").GetComponent<UICheckbox>();
            initPrefab = true;
        }
    }

    /// <summary>
    /// Becomes true after a confirmed give-up and is reset only by the one-shot unload callback.
    /// Until then, a second give-up request just closes the panel instead of asking again.
    /// </summary>
    bool sendGiveup = false;

    public void Init()
    {
        InitPrefab();
        gameObject.SetActive(true);

        // Gameplay stays frozen while the panel is open. MessageContinue, both give-up paths and
        // GiveUpStageCB set the scale back to 1.
        GHGlobal.TimeScale = 0;
        puaseState = PauseState.Default;

        StagePropertie.RegisteUnload(this, false);
        myRecord.text = string.Format("{0} {1}", InfiniteWarManager.instance.GetInfiniteMatchPoint(), GetLoc.Get("점"));
        playRound.text = string.Format("{0} <color=#a18e7f>Round</color>", InfiniteWarManager.instance.currentPlayRound);
        maxCombo.text = GHStage.MaxComboCount.ToString();

        // The checkmark's visibility is driven by sprite colour. startsChecked is set before the
        // collider toggle coroutine runs.
        if (GHGlobal.instance.PauseInChatting)
        {
            m_PauseInChatting.color = UIColor.white;
            m_PauseInChattingCheck.startsChecked = true;
        }
        else
        {
            // The alpha of 0 makes the checkmark fully transparent, so the box reads as unchecked.
            m_PauseInChatting.color = new Color(255, 255, 255, 0);
            m_PauseInChattingCheck.startsChecked = false;
        }
        StartCoroutine(CoroutineChatColliderOffOn());

        // player ai motion stop , off
        if (GHGlobal.AutoControlMode == true && Player.SelectPlayer)
        {
            Player.SelectPlayer.SetAiMoveOnPause(true);
        }

        // Only entries flagged IsNetworkActor are paused. MessageContinue and GiveUpStageCB use
        // the same filter, so resume and stop reach the same set of players.
        var itr = Player.NetworkPlayer.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            var netPlayer = itr.Current;
            if (netPlayer.IsNetworkActor)
            {
                netPlayer.SetAiMoveOnPause(true);
            }
        }
        // Runs at the end of every Init, so the auto-skill label matches the stored mode each time
        // the panel opens.
        SettingSkillOption();
    }

    System.Collections.IEnumerator CoroutineChatColliderOffOn()
    {
        //버튼 끄고 켜서 강제로 UICheckbox Event 실행한다.
        Collider pauseCollider = m_PauseInChattingCheck.GetComponent<Collider>();
        pauseCollider.enabled = false;
        // A null yield waits one frame and does not depend on scaled time, so the collider is
        // re-enabled even with TimeScale at 0.
        yield return null;
        pauseCollider.enabled = true;
    }

    /// <summary>
    /// Stores the checkbox state globally. The next Init reads it to decide how the checkmark
    /// starts.
    /// </summary>
    public void MessagePauseInChatting(bool isChecked)
    {
        GHGlobal.instance.PauseInChatting = isChecked;
    }

    public void MessageContinue()
    {
        // While the give-up dialog waits for an answer, Continue is ignored, so time and AI stay
        // paused.
        if (puaseState == PauseState.Giveup) return;

        // player ai motion resume , 
        if (GHGlobal.AutoControlMode == true && Player.SelectPlayer)
        {
            Player.SelectPlayer.SetAiMoveOnPause(false);
        }
        var itr = Player.NetworkPlayer.Values.GetEnumerator();
        while (itr.MoveNext())
        {
            var netPlayer = itr.Current;
            if (netPlayer.IsNetworkActor)
            {
                netPlayer.SetAiMoveOnPause(false);
            }
        }

        if (GHGlobal.ShowDebugLog) Debug.Log("MessageContinue :: Time.timeScale = 1");
        GHGlobal.TimeScale = 1;
        UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);

        // The auto-skill popup opened from this panel is hidden as well, so it does not stay on
        // screen after resuming.
        if (AutoSkillSelectPopup.instance)
        {
            AutoSkillSelectPopup.instance.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
        
    }

    /// <summary>
    /// If a give-up was already confirmed in this stage, the panel only unpauses and closes.
    /// Otherwise the state is set to Giveup and a modal confirm dialog is shown, with GiveUpStageCB
    /// as its callback.
    /// </summary>
    void MessageGiveUp()
    {
        if (sendGiveup)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("MessageGiveUp :: Time.timeScale = 1");
            GHGlobal.TimeScale = 1;
            UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
            gameObject.SetActive(false);
        }
        else
        {
            puaseState = PauseState.Giveup;
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpStageCB,
                                                                                        GetLoc.Get("포기"),
                                                                            GetLoc.Get("메시지_포기하기"), 
                                                                            Modalable.ModalType.Modal, 
                                                                            GetLoc.Get("확인"), 
                                                                            GetLoc.Get("취소"), 
                                                                            true);
        }
    }

    void GiveUpStageCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            //player ai motion stop , off
            if (GHGlobal.AutoControlMode == true && Player.SelectPlayer)
            {
                Player.SelectPlayer.StopAiResultUI();
            }
            var itr = Player.NetworkPlayer.Values.GetEnumerator();
            while (itr.MoveNext())
            {
                var netPlayer = itr.Current;
                if (netPlayer.IsNetworkActor)
                {
                    netPlayer.StopAiResultUI();
                }
            }

            sendGiveup = true;

            // The reset runs once when the stage unloads, so the next stage asks for confirmation
            // again.
            StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => { sendGiveup = false; });

            if (GHGlobal.ShowDebugLog) Debug.Log("GiveUpStageCB :: Time.timeScale = 1");
            // Time is restored and the panel hidden before the selected player is forced into Die,
            // so the death runs with gameplay unpaused.
            GHGlobal.TimeScale = 1;
            UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
            gameObject.SetActive(false);

            if (Player.SelectPlayer)
            {
                Player.SelectPlayer.state = Attackable.State.Die;
                Player.SelectPlayer.BeginDie();
            }
        }
        else
        {
            puaseState = PauseState.Default;
        }
    }

    int nSelectAutoMode;
    StageOption.SelectAutoMode selectAutoMode;
    TextMesh autoSkillText;
    /// <summary>
    /// Maps the stored int to a mode: 0 gives None, 1 Hunter, 2 Guardian and 3 All. Any other value
    /// leaves selectAutoMode as it was. For example, 2 becomes Guardian, and SelectSkill then shows
    /// text3 and stores the value back.
    /// </summary>
    private void SettingSkillOption()
    {
        nSelectAutoMode = GHGlobal.instance.GetAutoModeValue();
        switch (nSelectAutoMode)
        {
            case 0:
                selectAutoMode = StageOption.SelectAutoMode.None;
                break;
            case 1:
                selectAutoMode = StageOption.SelectAutoMode.Hunter;
                break;
            case 2:
                selectAutoMode = StageOption.SelectAutoMode.Guardian;
                break;
            case 3:
                selectAutoMode = StageOption.SelectAutoMode.All;
                break;

        }
        SelectSkill(selectAutoMode);
    }

    /// <summary>
    /// Sets the label for the chosen mode and saves the enum's int value through SetAutoModeValue.
    /// The default argument is All.
    /// </summary>
    public void SelectSkill( StageOption.SelectAutoMode _selectAutoMode = StageOption.SelectAutoMode.All)
    {
        selectAutoMode = _selectAutoMode;
        switch (selectAutoMode)
        {
            case StageOption.SelectAutoMode.None:
                autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text1");
                break;
            case StageOption.SelectAutoMode.Hunter:
                autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text2");
                break;
            case StageOption.SelectAutoMode.Guardian:
                autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text3");
                break;
            case StageOption.SelectAutoMode.All:
                autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text4");
                break;

        }
        GHGlobal.instance.SetAutoModeValue((int)selectAutoMode);
    }

    void MessageAutoSkill()
    {
        // Opens the selection popup starting from the mode last set by SelectSkill.
        AutoSkillSelectPopup.instance.Init(selectAutoMode);
    }
}
