/*
 * Shows the end-of-run screen of a window dungeon. Init ends the fight, shows the play time and
 * the clear or defeat banner, and sends a clear or give-up request to the server. A successful
 * give-up goes straight back to the main menu. A successful clear adds the soul-stone reward to
 * the local inventory and passes the character's new level and exp on. It also computes exp gained
 * since the stage started and fills the exp bars and reward layout. The back key is routed through
 * GHGlobal's UICloser stack to the Home button's OnClick.
 */
using UnityEngine;
using System.Text;
using Server;

public class WindowDungeonResult : MonoBehaviour
{
	public static WindowDungeonResult instance;

	// Button Home
	UITexture m_lblClear;
	UITexture m_lblDefeat;

	UILabel m_lblTime;
		
	Transform m_RewardLabels;
	UILabel m_lblTip;
	Transform m_StoneIcon;
	UITexture m_StoneImage;
	UILabel m_lblRewardCnt;
	
	UILabel m_OutputHeroLevel;
	UILabel m_OutputRewardExpBonus;
	UILabel m_OutputRewardExpDefault;
	UISprite m_ExpSliderFill;
	UISprite m_ExpAddSliderFill;

	public void InitInstance()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

    //Back키로 창 닫기
	void SendMessageHome()
	{
        // The simulated click fires only while the Home button is active in the hierarchy, so the
        // back key does nothing while it is hidden.
        Transform backTracker = transform.Find("Buttons/Home/BG");
        if (backTracker && backTracker.gameObject.activeInHierarchy)
        {
            backTracker.SendMessage("OnClick");
        }
	}

    //Back키로 창 닫기
    void OnEnable()
    {
        // Keyed by this object's instance ID so OnDisable removes exactly this entry.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = SendMessageHome;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    //Back키로 창 닫기
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

	/// <summary>
	/// Child paths must match the prefab hierarchy; a missing child makes FindChild return null and
	/// GetComponent throw.
	/// </summary>
	void SettingPrefabs()
	{
		m_lblClear = transform.FindChild("lblClear").GetComponent<UITexture>(); ;
		m_lblDefeat = transform.FindChild("lblDefeat").GetComponent<UITexture>(); ;

		m_lblTime = transform.FindChild("RecordInfo/lblTime").GetComponent<UILabel>();
        m_RewardLabels = transform.FindChild("RewardInfo/RewardLabels");
		m_lblTip = transform.FindChild("RewardInfo/lblTip").GetComponent<UILabel>();;
		m_StoneIcon = transform.FindChild("RewardInfo/StoneIcon");
        m_StoneImage = transform.FindChild("RewardInfo/StoneIcon/StoneImage").GetComponent<UITexture>();
		m_lblRewardCnt = transform.FindChild("RewardInfo/RewardLabels/lblRewardCnt").GetComponent<UILabel>();;
				
		m_OutputHeroLevel = transform.FindChild("ExpGroup/OutputHeroLevel").GetComponent<UILabel>();
		m_OutputRewardExpBonus = transform.FindChild("ExpGroup/ExpBar/OutputRewardExpBonus").GetComponent<UILabel>();
		m_OutputRewardExpDefault = transform.FindChild("ExpGroup/ExpBar/OutputRewardExpDefault").GetComponent<UILabel>();
		m_ExpSliderFill = transform.FindChild("ExpGroup/ExpBar/ExpSliderFill").GetComponent<UISprite>();
		m_ExpAddSliderFill = transform.FindChild("ExpGroup/ExpBar/ExpAddSliderFill").GetComponent<UISprite>();
	}

	public void Init(bool _isWin)
	{
		// Marks the fight over and the loading state cleared before any UI is filled.
		GHStage.IsFight = false;
		GHGlobal.windowdungeonData.isWindowDungeonLoading = false;
		
		// Must run before anything else touches the cached widgets, including both server
		// callbacks.
		SettingPrefabs();
		// endPlayTime is in seconds and shown as mm:ss; for example, 125.7 gives "02:05", and 100
		// minutes or more show three digits.
		m_lblTime.text = ((int)(StagePlayTime.instance.endPlayTime / 60)).ToString("00") + ":" + ((int)(StagePlayTime.instance.endPlayTime % 60)).ToString("00");
		
		if(_isWin)
		{
			SendToServerWindowDungeonClear();
			
			m_lblDefeat.gameObject.SetActive(false);
			m_lblClear.gameObject.SetActive(true);
		}
		else
		{
			//giveup!
			SendToServerWindowDungeonGiveUp();
			
			m_lblClear.gameObject.SetActive(false);
			m_lblDefeat.gameObject.SetActive(true);
		}
	}

    void SendToServerWindowDungeonClear()
    {
        ServerMessage.instance.SendRequestClearWindowDungeon(GHGlobal.windowdungeonData.currentEidGame, OnResultClearWindowDungeonCB);
    }
    
    void SendToServerWindowDungeonGiveUp()
    {
        ServerMessage.instance.SendRequestGiveUpWindowDungeon(GHGlobal.windowdungeonData.currentEidGame, OnResultGiveUpWindowDungeonCB);
    }

    private void OnResultGiveUpWindowDungeonCB(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON ResultMessage = new Server.MsgStruct.SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON(receiveByte);

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnResultGiveUpWindowDungeonCB :: uid = {0}, stamina = {1}", ResultMessage.uid, ResultMessage.windowDungeonStamina));

        // Only result 1 returns home; 0 or any other value leaves the screen as it is.
        if (ResultMessage.nResult == 1)
        {
            ReadyToHome();
        }
        else if (ResultMessage.nResult == 0)
        {
        }
    }
    
    private void OnResultClearWindowDungeonCB(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON ResultMessage = new Server.MsgStruct.SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON(receiveByte);
        if (GHGlobal.ShowDebugLog)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("nResult = {0}\n", ResultMessage.nResult);
            sb.AppendFormat("Uid = {0}, Stamina = {1}, refillMaxStamina = {2}, getExp = {3}\n", ResultMessage.uid, ResultMessage.windowDungeonStamina, ResultMessage.RefillStamina, ResultMessage.getExp);
            sb.AppendFormat("sItem Cid = {0}, sItem Eid = {1}, sItem nCount = {2}\n", ResultMessage.sItem.cid, ResultMessage.sItem.eid, ResultMessage.sItem.nCount);
            sb.AppendFormat("ES_cid = {0}, ES_eid = {1}, ES_iExp = {2}, ES_nLev = {3}, ES_refreshStamina = {4}, ES_currentTime = {5}, ES_nStamina = {6}",
                    ResultMessage.eCharacter.cid, ResultMessage.eCharacter.eid, ResultMessage.eCharacter.iExp, ResultMessage.eCharacter.nLev,
                    ResultMessage.eCharacter.nStamina, ResultMessage.eCharacter.timeCurrentTime, ResultMessage.eCharacter.timeLastRefreshStamina);
            Debug.Log(sb.ToString());
        }

        // A failed clear still shows the window, without any reward data filled in.
        if (ResultMessage.nResult != 1)
        {
            gameObject.SetActive(true);
            return;
        }

        GlobalData.NormalItemAttribute normalItemAttribute = null;

        long itemId = 0;
        if (normalItemAttribute == null)
        {
            // Looks up the current dungeon's soul stone by ID; if several entries match, the last
            // one wins. This attribute is only used for a new inventory slot and the tip text.
            for (int i = 0; i < GlobalData.instance.SoulStoneAttributes.Length; i++)
            {
                if (GlobalData.instance.SoulStoneAttributes[i].Id == GHGlobal.windowdungeonData.currentWindowDungeonInfo.SoulStoneID)
                {
                    normalItemAttribute = GlobalData.instance.SoulStoneAttributes[i];
                }
            }
        }

        // An existing stack grows by the rewarded count and takes its attribute from the
        // inventory. An unknown ID creates a slot and is flagged as a new item.
        itemId = ResultMessage.sItem.eid;
        if (GHGlobal.inventoryItemUIDMap.ContainsKey(itemId))
        {
            GHGlobal.inventoryItemUIDMap[itemId].count += ResultMessage.sItem.nCount;
            normalItemAttribute = GHGlobal.inventoryItemUIDMap[itemId].attribute;
        }
        else
        {
            GHGlobal.inventoryItemUIDMap[itemId] = new Client.InventorySlotData(normalItemAttribute, ResultMessage.sItem.nCount, 0, itemId);
            GHGlobal.instance.newItemAlarm.AddID(itemId);
        }

        ServerMessage.instance.ProcessStageClearCharacterExpWindowdungeon((Server.ClassType)ResultMessage.eCharacter.cid, ResultMessage.eCharacter.nLev, ResultMessage.eCharacter.iExp);
        
        float playerExp      = 0f;
        Player localPlayer   = Player.SelectPlayer;
        // Bar fill for the character slot is Exp / NextExp at the current level; for example, 300
        // of 1200 gives 0.25. Zero values leave it at 0.
        int levelUpExp       = GlobalData.instance.playerDataMap[localPlayer.classType].playerAttributeMap[localPlayer.playerAttribute.Lv].NextExp;

        if (levelUpExp != 0 && (int)localPlayer.classAttribute.Exp != 0)
            playerExp = (float)(int)localPlayer.classAttribute.Exp / (float)levelUpExp;

        localPlayer.characterSlot.SetLevelExp(ResultMessage.eCharacter.nLev, playerExp);
        int expDiff = 0;

        CHARACTER.ENTITY_STAMINA _eCharacter = ResultMessage.eCharacter;
        int startLevel = 0;
        int startExp = 0;
        
        // Level and exp at the start of the stage, compared below with the server's final values.
        GHStage.instance.GetStartLevelExp(out startLevel, out startExp);
        int tempLevel = _eCharacter.nLev;
        
        bool isLevelUp = false;
        GlobalData.PlayerAttribute playerAttribute = GlobalData.instance.playerDataMap[localPlayer.classType].playerAttributeMap[tempLevel];
       
        // Same level: gain = end exp − start exp. On level-up, gain = end exp + NextExp of each
        // level strictly between start and end + (NextExp at start level − start exp). Example:
        // start level 5 at 800 of 1000, end level 7 at 150, level 6 NextExp 1500: 150 + 1500 + 200
        // = 1850.
        if (tempLevel < startLevel)
        {
            // A final level below the start level is only logged, leaving expDiff at 0.
            Debug.LogError(string.Format("tempLevel : {0}, startLevel : {1}", tempLevel, startLevel));
        }
        else if (tempLevel == startLevel)
        {
            expDiff = _eCharacter.iExp - startExp;
        }
        else
        {
            isLevelUp = true;
            expDiff = _eCharacter.iExp;

            --tempLevel;
            for (; tempLevel > startLevel; --tempLevel)
            {
                playerAttribute = GlobalData.instance.playerDataMap[localPlayer.classType].playerAttributeMap[tempLevel];

                expDiff += playerAttribute.NextExp;
            }

            if (tempLevel != startLevel)
            {
                Debug.LogError(string.Format("tempLevel : {0}, startLevel : {1}", tempLevel, startLevel));
            }

            playerAttribute = GlobalData.instance.playerDataMap[localPlayer.classType].playerAttributeMap[tempLevel];
            expDiff += playerAttribute.NextExp - startExp;
        }
        // The attribute of the final level supplies the maximum exp that SetExpUI scales the bars
        // against.
        playerAttribute = GlobalData.instance.playerDataMap[localPlayer.classType].playerAttributeMap[_eCharacter.nLev];

        SetExpUI(ResultMessage.getExp, isLevelUp, playerAttribute);

        m_lblRewardCnt.text = ResultMessage.sItem.nCount.ToString();

        if(normalItemAttribute != null)
        {
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_StoneImage, normalItemAttribute.IconIndex, Shader.Find("Unlit/Transparent Colored"), false));
            m_lblTip.text = TG.GetLabelString(string.Format(GetLoc.Get("윈도우던전_영혼석_흭득"), GetLoc.Get(normalItemAttribute.Name), ResultMessage.sItem.nCount));
        }

        // Shifts the icon and labels 20 units left per character of the count; a count of "12"
        // puts the icon at x −70 and the labels at x 0.
        m_StoneIcon.localPosition = new Vector3(m_lblRewardCnt.text.Length * -20 -30 , -30, m_StoneIcon.localPosition.z);
        m_RewardLabels.localPosition = new Vector3(m_lblRewardCnt.text.Length*-20 + 40, m_RewardLabels.localPosition.y, m_RewardLabels.localPosition.z);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// The bonus text shows only below level 50. The add bar is scaled to current Exp / maxExp. The
    /// base bar is scaled to (Exp − getExp) / maxExp, clamped at 0, so the part just gained shows
    /// between them. Both multiply the bar's existing x scale; for example, Exp 600, getExp 200,
    /// max 1000 gives 0.6 and 0.4. On level-up the base bar is hidden.
    /// </summary>
    public void SetExpUI(int getExp, bool isLevelUp, GlobalData.PlayerAttribute playerAttribute)
    {
        if (playerAttribute.Lv < 50)
        {
            m_OutputRewardExpBonus.text = string.Format("+{0}", getExp);
        }
        else
        {
            m_OutputRewardExpBonus.text = string.Empty;
        }
        int maxExp = playerAttribute.NextExp;
        
        if (isLevelUp)
        {
            m_ExpSliderFill.enabled = false;
        }

        // Level text comes from GHGlobal.classAttributeMap for the selected player's class.
        m_OutputHeroLevel.text      = string.Format("Lv {0}", GHGlobal.classAttributeMap[Player.SelectPlayer.classType].Level);

        //현재 경험치 숫자
        Vector3 localScale = m_ExpAddSliderFill.transform.localScale;
        float scaleX = localScale.x;
        localScale.x = (maxExp != 0 ? (int)Player.SelectPlayer.classAttribute.Exp / ((float)maxExp) : 0f) * scaleX;
        m_ExpAddSliderFill.transform.localScale = localScale;

        //이번에 흭득한 경험치 양.
        Vector3 localScale2 = m_ExpSliderFill.transform.localScale;
        float scaleX2 = localScale2.x;
        localScale2.x = (maxExp != 0 ? (((int)Player.SelectPlayer.classAttribute.Exp) - getExp) / ((float)maxExp) : 0f) * scaleX2;
        if (localScale2.x < 0f)
        {
            localScale2.x = 0f;
        }
        
        m_ExpSliderFill.transform.localScale = localScale2;

        m_OutputRewardExpDefault.text = string.Format("{0} / {1}", Player.SelectPlayer.classAttribute.Exp, maxExp);
    }

	void MessageEnter()
	{
		ReadyToHome();
	}

	void ReadyToHome()
	{
		// Clears the dungeon's game-over state before loading the main menu.
		WindowDungeonManager.instance.SetisGameOverWhereWindowdungeon(false);

		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
