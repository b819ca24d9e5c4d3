/*
 * Drives one shared text-entry window for creating the nickname at first login, changing it,
 * searching for a friend by name and entering an account-transfer code. Init sets the mode, the
 * titles and the close button. SetNickName copies the label text into sendName, and MessageConfirm
 * validates it for the current mode before sending a request and locking the confirm button. The
 * response callbacks unlock the button on failure, or finish account creation by marking the
 * tutorial condition and closing the window. While enabled after login, the window sits on the
 * global UI closer stack so a close action calls MessageClose.
 */
using UnityEngine;
using System;
using Server;

/// <summary>
/// Tells the singleton base where the window's prefab goes: the middle anchor of the menu contents
/// UI, at a fixed local offset.
/// </summary>
public class NickNameInputWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "NickNameInputWindow";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0f, 0f, -718.2507f);
        }
    }
}

/// <summary>
/// 로그인시 닉네임을 생성할때 사용한다.
/// 설정에서 닉네임을 변경할때 사용한다.
/// 
/// 따라서 생성/변경 요청에 따라 역할이 틀리므로
/// MenuMainCastle_Lobby.cs
/// MenuMainCastle.cs 의 코루틴문을 확인한다.
/// 
/// </summary>
public class NickNameInputWindow : GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>
{
    public TextMesh titleText;
    public TextMesh guideText;
    public UILabel newNickNameLabel;

    public enum NicknameInputType
    {
        None,
        InitUserNickName,
        UserNickNameChange,
        FindFriend,
        AccountTransferPublishCode,
    }

    public NicknameInputType nicknameInputType;

    bool initPrefab = false;

    string sendName = string.Empty;

    void OnEnable()
    {
		// Before login data is loaded, the scale tween and the closer-stack push are skipped, so
		// the first-login window is not closable through the closer stack.
		if( GHGlobal.instance != null && false == GHGlobal.instance.initLoginData )
		{
			return;
		}
        
        GHGlobal.UIScaleTween(gameObject);
        
        GHGlobal.UICloser uiClose = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        uiClose.closeFn = MessageClose;
        uiClose.tr = transform;
        GHGlobal.PushUiCloserStack(uiClose);
    }

	void OnDisable ()
	{
		// Removal runs every time, including when OnEnable skipped the push.
		GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
	}
	
	#region  UI_Init
		
	/// <summary>
	/// isOnlyConfirm is used only in transfer-code mode, where it hides the close button. The
	/// TextMesh lookups are cached once per instance.
	/// </summary>
	public void Init(NicknameInputType _nicknameInputType, bool isOnlyConfirm = false)
	{
		if( false == initPrefab )
		{
			titleText = this.transform.Find("TitleText").GetComponent<TextMesh>();
			guideText = this.transform.Find("GuideText").GetComponent<TextMesh>();
			
			initPrefab = true;
		}

		StagePropertie.RegisteUnload(this, false);

        nicknameInputType = _nicknameInputType;
        // Clears any previous entry; change mode then prefills the current nickname.
        newNickNameLabel.text = string.Empty;
		
        switch( nicknameInputType )
        {
            case NicknameInputType.InitUserNickName:
                TG.FirstExcuteLog("Nickname Create Init");
                
                // First-login mode hides the close button so a name must be created. Init never
                // shows the button again, so it stays hidden on later calls.
                this.transform.Find("BtnClose").gameObject.SetActive(false);
                break;
            case NicknameInputType.UserNickNameChange:
                newNickNameLabel.text = GHGlobal.instance.userInfo.nickName;
                break;
            case NicknameInputType.AccountTransferPublishCode:
                break;
        }

        if( nicknameInputType == NicknameInputType.AccountTransferPublishCode )
		{
            titleText.text = GetLoc.Get("데이터 이전 설정");
            guideText.text = GetLoc.Get("암호_길이체크");

			if(isOnlyConfirm) this.transform.Find("BtnClose").gameObject.SetActive(false);
		}
		else
		{			
			titleText.text = GetLoc.Get("이름을 입력해 주세요.");
			guideText.text = GetLoc.Get( "이름_주의사항" );
		}
    }
	
	#endregion

    /// <summary>
    /// Unlocks the confirm button and clears the label before hiding, so a reopened window starts
    /// unlocked and empty.
    /// </summary>
    private void MessageClose()
    {
        TG.FirstExcuteLog("Nickname Create Close");
        
        SetConfirmButtonState(true);
        newNickNameLabel.text = string.Empty;
		
        this.gameObject.SetActive(false);
    }
	
    private void MessageConfirm()
    {
        if (nicknameInputType == NicknameInputType.AccountTransferPublishCode)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("sendName.Length = " + sendName.Length);
            }

            // Transfer codes must be 4 to 12 characters. All other modes allow 2 to 8 and must
            // also pass the character check, then the bad-word check.
            if (sendName.Length < 4 || sendName.Length > 12)
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("암호_길이체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);

                return;
            }
        }
        else
        {
            if (sendName.Length < 2 || sendName.Length > 8)
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), string.Format(GetLoc.Get("NickNameINputWindow_닉네임길이")), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
                return;
            }

            int leng;

            if (!GHGlobal.IsValidNickNameUniCode(sendName, out leng, true))
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_특수문자체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
                return;
            }

            if (GHGlobal.IsIncludeBadWord(sendName))
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_금칙어체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
                return;
            }
        }

        // Only account creation and friend search send a request from here; the other modes stop
        // after validation.
        switch (nicknameInputType)
        {
            case NicknameInputType.InitUserNickName:
                ServerMessage.instance.InitNickName((short)MenuMainCastle.SelectCharacterType, sendName, Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_CREATE, OnAccountCreate);
                break;
            
            case NicknameInputType.FindFriend:
                ServerMessage.instance.AddFriendInfo(sendName, Definition.Protocol.CGNETMESSAGE_RESULT_FIND_USER, FindFrinedRequestTrigger);                    
                break;
        }

        // Locks the confirm button and the input field against repeat submits; the response
        // callbacks unlock them.
        SetConfirmButtonState(false);
    }

    public void OnAccountCreate(byte[] byteData)
    {
        // 계정생성 완료하였습니다.
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("OnAccountCreate 결과 ");
        }

        // The protocol id is read as a 16-bit value right after the socket header, and the error
        // code as a 32-bit value 22 bytes further on.
        Definition.Protocol eProtocol = (Definition.Protocol)BitConverter.ToInt16(byteData, ServerMessage.SOCKET_SIZEOF);
        print(eProtocol);

        int eErrorCode = BitConverter.ToInt32(byteData, ServerMessage.SOCKET_SIZEOF + 22);

        // A true result means an error was shown, so the button is unlocked for another try and
        // the nickname is not stored.
        if (ErrorDefinition.ShowErrorConfirmMessage(eErrorCode))
        {
            SetConfirmButtonState(true);
            return;
        }

        // The local nickname is set from sendName only after the server accepts it.
        GHGlobal.instance.userInfo.nickName = sendName;
        LoginComplete();
    }

    public void LoginComplete()
    {
        TG.FirstExcuteLog("Complete Nickname Register");

        TutorialProcess.instance.CompleteCondition = true;
        MessageClose();
    }

    /// <summary>
    /// false disables the confirm collider, tints its sprites with UIColor.tr20 and its text with
    /// the inactive color. It also disables the collider on the label's parent so the name cannot
    /// be edited. true restores all of these.
    /// </summary>
    public void SetConfirmButtonState(bool state)
    {
        this.transform.Find("BtnConfirm").GetComponent<Collider>().enabled = state;
        this.transform.Find("BtnConfirm/Background").GetComponent<UISprite>().color = state == false ? UIColor.tr20 : Color.white;
        this.transform.Find("BtnConfirm/Icon").GetComponent<UISprite>().color = state == false ? UIColor.tr20 : Color.white;
        this.transform.Find("BtnConfirm/Text").GetComponent<TextMesh>().GetComponent<Renderer>().material.color = state == false ? UIColor.inactiveBtnText : UIColor.activeBtnText;

        var btnCollider = newNickNameLabel.transform.parent.transform.GetComponent<Collider>();
        btnCollider.enabled = state == false ? false : true;
    }
    
	/// <summary>
	/// Copies the label's current text into sendName; the inputName argument is not used.
	/// </summary>
	void SetNickName(string inputName)
	{
        sendName = string.Copy(newNickNameLabel.text);
	}
    
	public void FindFrinedRequestTrigger(byte[] byteData)
	{
        // Checks that the singleton exists before unlocking the confirm button, then hands the
        // parsed result to the friend list.
        if (GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.IsInitInstance)
        {
            GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.instance.SetConfirmButtonState(true);
        }

        Server.MsgStruct.SMESSAGE_RESULT_FIND_USER msgToRecv = new Server.MsgStruct.SMESSAGE_RESULT_FIND_USER(byteData);
        Debug.LogWarning("SMESSAGE_RESULT_FIND_USER 에 itemEid가 없다. 서버에서 받아와야 한다");

        GHSingleton<FriendListUI, FriendListUIAttribute>.instance.ShowFindUserInfo(msgToRecv);
	}

    /// <summary>
    /// On Yes this sends the create request and immediately stores the nickname, marks the tutorial
    /// condition and hides the window, without waiting for OnAccountCreate. No does nothing.
    /// </summary>
    void InitNickNameRequestCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(MenuMainCastle.SelectCharacterType);
                }

                ServerMessage.instance.InitNickName((short)MenuMainCastle.SelectCharacterType, sendName, Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_CREATE, OnAccountCreate);

                GHGlobal.instance.userInfo.nickName = sendName;

                TutorialProcess.instance.CompleteCondition = true;
                this.gameObject.SetActive(false);
                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }
}
