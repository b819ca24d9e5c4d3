/*
 * Runs the panel shown inside the guild window to players with no guild, whose one action is
 * founding a guild. Init fills in the cost and level requirement and sets the create button's
 * state. Opening the creation popup checks membership, registers a closer and disables the guild
 * search panel. MessageMakeGuild validates level, gold and the name before a confirm dialog. On
 * Yes, the server reply deducts the cost locally, records the new guild and reinitializes the
 * guild window.
 */
using UnityEngine;

/// <summary>
/// Points the singleton at an existing object under the guild window in the scene hierarchy.
/// </summary>
public class NoGuildAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/NoGuild";
        }
    }
}
public class NoGuild : GHSingleton<NoGuild, NoGuildAttribute>
{
    private GameObject _MakeGuildWindow;
    private UILabel _MakeGuildNameLabel;
    private UILabel _MakePrice;
    private Transform _btnMakeGuild;
    
    // 길드 생성이 시작되는 레벨
    private TextMesh _LimitedMakeLevel;

    #region Method



    bool isSettingPrefabs;


    /// <summary>
    /// Caches the child widgets once per instance so repeated Init calls reuse them.
    /// </summary>
    void SettingPrefabs()
    {
        if (isSettingPrefabs == false)
        {
            _MakeGuildWindow = transform.FindChild("MakeGuildWindow").gameObject;
            _MakeGuildNameLabel = transform.FindChild("MakeGuildWindow/MakeGuildName/MakeGuildNameLabel").GetComponent<UILabel>();
            _MakePrice = transform.FindChild("MakeGuildWindow/Condition/MakePrice").GetComponent<UILabel>();
            _btnMakeGuild = transform.FindChild("BtnMakeGuild");

            _LimitedMakeLevel = transform.FindChild("MakeGuildWindow/Condition/LimitedMakeLevel").GetComponent<TextMesh>();
            
            isSettingPrefabs = true;
        }
    }

    public void Init()
    {
        
        this.gameObject.SetActive(true);

        SettingPrefabs();

        // n0 formatting adds group separators and no decimals, so 200000 shows as 200,000 under a
        // culture that groups with commas.
        _MakePrice.text = string.Format("{0:n0}", GlobalData.WantedRequiredSilverForCreateGuild);
        // The same level 15 is also hardcoded in RefreshMakeBtn and MessageMakeGuild, so the three
        // must change together.
        _LimitedMakeLevel.text = string.Format(GetLoc.Get("NoGuild_LimitedMakeLevel"), 15);
        _MakeGuildNameLabel.text = string.Empty;

        RefreshMakeBtn();

        // The popup starts hidden; only MessegeMakeGuildPopUp opens it.
        _MakeGuildWindow.SetActive(false);
    }

    void RefreshMakeBtn()
    {
        // Below level 15 the create button is unclickable, with the btnCB sprite and dim text.
        // From 15 up it is clickable, with btnC and white text.
        if (GHGlobal.instance.userInfo.MaxLevel < 15)
        {
            _btnMakeGuild.GetComponent<Collider>().enabled = false;
            _btnMakeGuild.FindChild("Background").GetComponent<UISprite>().spriteName = "btnCB";
            _btnMakeGuild.FindChild("Text").GetComponent<TextMesh>().color = UIColor.DeactiveTabText;
        }
        else
        {
            _btnMakeGuild.GetComponent<Collider>().enabled = true;
            _btnMakeGuild.FindChild("Background").GetComponent<UISprite>().spriteName = "btnC";
            _btnMakeGuild.FindChild("Text").GetComponent<TextMesh>().color = Color.white;
        }
    }

    #endregion

    //Message Func
    public void CloseUI()
    {
        this.gameObject.SetActive(false);
    }

    public void MessageGoOn()
    {
        this.gameObject.SetActive(true);
    }
    public void MessageGoOff()
    {
        this.gameObject.SetActive(false);
    }

    public void MessegeMakeGuildPopUp()
    {
        // Any state other than not-joined blocks the popup with a notice.
        if (GuildManager.instance.UserGuildInfo.nState != GUILD.GUILD_STATE_TYPE.GUILD_STATE_NOT_JOIN)
        {
            // 나는 이미 다른 길드에 가입하여 있습니다.
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("ERROR_REASON_GUILD_ALREADY_MEMBER_IN_ANOTHER_GUILD"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        _MakeGuildWindow.SetActive(true);

        // The closer is keyed by the popup's instance id, the same id MessegeMakeGuildPopUpClose
        // removes, so a close action from the stack closes just the popup.
        GHGlobal.UICloser uiClose = new GHGlobal.UICloser(this._MakeGuildWindow.gameObject.GetInstanceID());
        uiClose.closeFn = MessegeMakeGuildPopUpClose;
        uiClose.tr = transform;
        GHGlobal.PushUiCloserStack(uiClose);

        // The guild search panel stays disabled while the popup is open and is re-enabled when it
        // closes.
        GHSingleton<FindGuild, FindGuildAttribute>.instance.UIDisable();
    }

    public void MessegeMakeGuildPopUpClose()
    {

        _MakeGuildWindow.SetActive(false);

        GHGlobal.RemoveUiCloseStack(this._MakeGuildWindow.gameObject.GetInstanceID());

        GHSingleton<FindGuild, FindGuildAttribute>.instance.UIEnable();
    }

    /// <summary>
    /// Validation stops at the first failure, in this order: level, gold, bad words, allowed
    /// characters, then length. Only a name that passes all of them reaches the confirm dialog.
    /// </summary>
    void MessageMakeGuild()
    {
        if (GHGlobal.ShowServerLog)
        {
            Debug.Log("MessageMakeGuild: " + _MakeGuildNameLabel.text);
        }

        // 길드 만들기 제한 레벨
        if (GHGlobal.instance.userInfo.MaxLevel < 15)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("_길드개설불가_레벨_안내"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        // 길드 만들기 돈
        if (GlobalData.WantedRequiredSilverForCreateGuild > GHGlobal.instance.UserGold) // 글로벌서버 20만 골드
        {
            // When gold is short, the player is offered the gold shop through OpenCashShopCB
            // instead of a plain notice.
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OpenCashShopCB, GetLoc.Get("골드 부족"), GetLoc.Get("골드 부족_상점유도"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        // 길드 이름에 금칙어 체크
        if (GHGlobal.IsIncludeBadWord(_MakeGuildNameLabel.text))
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_금칙어체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        // 길드 이름에 이모티콘 사용 체크
        int leng = 0;

        if (!GHGlobal.IsValidNickNameUniCode(_MakeGuildNameLabel.text, out leng, false))
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_특수문자체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }
		
		// The length checked here is the count produced by IsValidNickNameUniCode, not the string
		// length, and it must be 2 to 10.
		if(leng < 2 || leng > 10)
		{
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("TITLE_ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"), GetLoc.Get("ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

        // 길드 생성 문의 창 날리기
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(MakeGuildCB, GetLoc.Get("길드만들기_타이틀"), string.Format(GetLoc.Get("길드만들기_내용"), _MakeGuildNameLabel.text), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    void OpenCashShopCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                CashBuyWindow.Show( REWARD_TYPE.eREWARD_GOLD );
                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }

    // 길드 만들기 OK
    void MakeGuildCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                ServerMessage.instance.MakeGuild(_MakeGuildNameLabel.text, Definition.Protocol.CGNETMESSAGE_RESULT_CREATE_GUILD, CreateGuildCB);

                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }

    /// <summary>
    /// Subtracts the cost from local gold using the same constant as the check, and records the
    /// guild name and id from the reply. It then hides this panel and reinitializes the guild
    /// window in its place.
    /// </summary>
    void CreateGuildCB(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_CREATE_GUILD msgToRecv = new Server.MsgStruct.SMESSAGE_RESULT_CREATE_GUILD(byteData);

        GHGlobal.instance.UserGold -= GlobalData.WantedRequiredSilverForCreateGuild;
        GuildManager.instance.UserGuildInfo.SetState_GuildCreate(msgToRecv.strGuildName, msgToRecv.eidGuild);

        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드생성완료_타이틀"), GetLoc.Get("길드생성완료_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);

        if (GHGlobal.ShowServerLog)
        {
            Debug.Log("msgToSend.eidGuild = " + msgToRecv.eidGuild);
        }

        this.gameObject.SetActive(false);
        GHSingleton<GuildWindow, GuildWindowAttribute>.instance.Init();
    }
}
