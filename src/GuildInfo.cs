/*
 * Drives the guild info panel for the player's own guild. It shows the guild's name, master,
 * level, points, attendance and member count, and it handles the panel's actions: daily
 * attendance, editing the notice, guild mail, donation, level-up and leaving the guild. Init
 * copies the guild data from GuildManager into the three cached fields, and every refresh method
 * then formats from those fields. Server calls take a protocol id and a callback. Each callback
 * changes the cached data first and then redraws only the affected labels.
 */
using System.Collections.Generic;
using UnityEngine;
using static Server.MsgStruct;
using System.Text;


/// <summary>
/// Gives the GuildInfo singleton the scene path of its panel and the local position it is placed
/// at.
/// </summary>
public class GuildInfoAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/GuildInfo";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(0f, -72f, 0f);
        }
    }
}

/// <summary>
/// Looks up its child widgets once, then shows and changes the cached guild data through refresh
/// methods that other UIs, such as GuildLevelUpUI, also call.
/// </summary>
public class GuildInfo : GHSingleton<GuildInfo, GuildInfoAttribute>
{

    TextMesh _GuildAttend;
    TextMesh _GuildMaster;
    TextMesh _GuildName;
    TextMesh _MemberCount1;
    GameObject _btnEditNotice;
    GameObject _AttendCheckBoxGo;
    UICheckbox _AttendCheckBox;
    TextMesh _LeaveGuildText;
    /// <summary>
    /// This button is reused for both joining and leaving, so its functionName has to be reassigned
    /// whenever its label changes.
    /// </summary>
    UIButtonMessage _LeaveGuildMessage; // 가입 신청, 탈퇴를 버튼 레이블 바꿔도 함수는 고정되어있으므로 바꿔서 할당해줘야함
    UILabel _NoticeLabel;
    UIInput _NoticeTextInput;

    TextMesh _AttendCount;
    GameObject _GuildMail;
    Transform _MyGuildInfoTr;
    UILabel _GuildLevel;
    UILabel _GuildPoint;
    TextMesh _MemberCount;
    TextMesh _DonateText;
    UISlicedSprite _DonateBG;
    Collider _DonateCollider;
    GameObject _btnGuildLevelUp;

    /// <summary>
    /// The _My* fields are filled only in Init, so every method below needs Init to have run first.
    /// </summary>
    DATA_GUILD_INFO _MyUserInfo;
    SMESSAGE_RESULT_GUILD_INFO _MyGuildInfo;
    List<GUILD_MEMBER_INFO> _MyGuildMember;

    /// <summary>
    /// Guards InitPrefab so the FindChild lookups run only on the first Init.
    /// </summary>
    bool isSettingPrefabs;

    /// <summary>
    /// Resolves every widget by a fixed child path, so renaming any object in the prefab breaks the
    /// lookup at that line.
    /// </summary>
    void InitPrefab()
    {
        if (!isSettingPrefabs)
        {
            _LeaveGuildText = transform.FindChild("MyGuildInfo/BtnLeaveGuild/_text").GetComponent<TextMesh>();
            _LeaveGuildMessage = _LeaveGuildText.transform.parent.GetComponent<UIButtonMessage>();
            _AttendCheckBoxGo = transform.FindChild("Info/BtnGuildAttend/Checkbox").gameObject;
            _AttendCheckBox = _AttendCheckBoxGo.GetComponent<UICheckbox>();
            _GuildAttend = transform.FindChild("Info/GuildAttend/GuildAttend").GetComponent<TextMesh>();
            _GuildMaster = transform.FindChild("MyGuildInfo/GuildMaster/GuildMaster").GetComponent<TextMesh>();
            _GuildName = transform.FindChild("MyGuildInfo/GuildName/GuildName").GetComponent<TextMesh>();
            _MemberCount1 = transform.FindChild("MyGuildInfo/Member/MemberCount").GetComponent<TextMesh>();
            _NoticeLabel = transform.FindChild("Notice/NoticeTextScale/NoticeText").GetComponent<UILabel>();
            _btnEditNotice = transform.FindChild("Notice/BtnEditNotice").gameObject;
            _AttendCount = transform.FindChild("MyGuildInfo/Member/AttendCount").GetComponent<TextMesh>();
            _GuildMail = transform.FindChild("GuildMail").gameObject;
            _MyGuildInfoTr = transform.FindChild("MyGuildInfo");
            _GuildLevel = transform.FindChild("MyGuildInfo/Level/GuildLevel").GetComponent<UILabel>();
            _GuildPoint = transform.FindChild("MyGuildInfo/Point/GuildPoint").GetComponent<UILabel>();
            _MemberCount = transform.FindChild("MyGuildInfo/Member/MemberCount").GetComponent<TextMesh>();
            _btnGuildLevelUp = transform.FindChild("MyGuildInfo/BtnGuildLevelUp").gameObject;
            _DonateText = transform.FindChild("MyGuildInfo/BtnDonation/_text").GetComponent<TextMesh>();
            _DonateBG = transform.FindChild("MyGuildInfo/BtnDonation/Background").GetComponent<UISlicedSprite>();
            _DonateCollider = transform.FindChild("MyGuildInfo/BtnDonation").GetComponent<Collider>();

            // 길드 공지 부분
            _NoticeTextInput = _btnEditNotice.GetComponent<UIInput>();
            // The 90-character limit matches maxSize in MessageEditNotice, so typed input and the
            // send-time check use the same bound.
            _NoticeTextInput.maxChars = 90;
            _NoticeTextInput.caratChar = string.Empty;
            isSettingPrefabs = true;
        }
    }

    /// <summary>
    /// The object is activated and the widgets are resolved before the data is read, because
    /// MyGuildUISetting writes into those widgets straight away.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        InitPrefab();
        //초기화
        this._MyUserInfo = GuildManager.instance.UserGuildInfo;
        this._MyGuildInfo = GuildManager.instance.MyGuildInfo;
        this._MyGuildMember = GuildManager.instance.MyGuildMember;

        MyGuildUISetting();
    }

    /// <summary>
    /// The three Refresh/Update calls run before the remaining fields are set, and each one reads
    /// only _MyGuildInfo.
    /// </summary>
    void MyGuildUISetting()
    {
        _MyGuildInfoTr.gameObject.SetActive(true);
        RefreshGuildLevelUI();
        RefreshGuildPointUI();
        UpdateGuildAttendUI();

        _GuildName.text = _MyGuildInfo.strName;
        _GuildMaster.text = _MyGuildInfo.strMaster;

        // Looks up the attribute row by the current guild level, so a level with no entry in
        // guildAttributeMap throws here.
        GlobalData.GuildAttribute guildAttribute = GlobalData.instance.guildAttributeMap[_MyGuildInfo.nGuildLevel];
        // 길드 최대인원
        int memberCount = guildAttribute.PeopleAmount;
        // Shows current over maximum members, for example 7 members in a guild whose level allows
        // 30 gives "7/30".
        _MemberCount1.text = string.Format("{0}/{1}", _MyGuildInfo.nNowMemberCount, memberCount);

        _NoticeTextInput.text = _MyGuildInfo.strNotice;

        _AttendCheckBoxGo.SetActive(true);
        _LeaveGuildMessage.gameObject.SetActive(true);

        // The same class check decides whether the notice edit button, the guild mail button and,
        // further down, the level-up button are shown.
        bool isClass = GuildManager.instance.isClassOperator();
        _btnEditNotice.SetActive(isClass); // 공지 수정은 부장,장로,멤버만 버튼이 활성화되서 수정
        _GuildMail.SetActive(isClass);

        if (GuildManager.instance.isGuildMember())
        {
            // The box shows checked when the stored attendance time falls on today's date.
            _AttendCheckBox.isChecked = IsAttendCompleteToDay(); // 오늘 출석체크 여부
            // Turns off the collider once today's attendance is done, so the box can't be clicked
            // to send the request again.
            _AttendCheckBox.GetComponent<Collider>().enabled = !_AttendCheckBox.isChecked;

            if (GHGlobal.ShowDebugLog)    { Debug.LogWarning("todo: attendCheckBox.isChecked 가 false이거나( 오늘 출석체크를 한경우), 출석체크를 해서 false가 된경우 코루틴 돌려서 다시 출석체크 할 수 있게금 하기, 길드 윈도우 열면 초기화 되므로 필수는 아니지만 디테일"); }
        }
        // Donation is reset to white and clickable every time the panel is set up.
        _DonateText.color = UIColor.white;
        _DonateBG.color = UIColor.white;
        _DonateCollider.enabled = true;

        _btnGuildLevelUp.SetActive(GuildManager.instance.isClassOperator()); // 길드 레벨업 버튼을 부장,장로,멤버만 활성화되서 수정

        // Only the master's button is relabelled and pointed at MessageLeaveGuild here. Other
        // members keep whatever label and function were last assigned.
        if (GuildManager.instance.isGuildMaster()) // 길드 마스터
        {
            _LeaveGuildText.text = GetLoc.Get("GuildInfo_Btn1_Withdrawal");
            _LeaveGuildMessage.functionName = "MessageLeaveGuild";
        }
    }

    public void RefreshGuildLevelUI()
    {
        _GuildLevel.text = string.Format("Lv{0}", this._MyGuildInfo.nGuildLevel);
    }

    public void RefreshGuildPointUI()
    {
        // Uses a literal "0" because the "#,###" pattern prints nothing for zero. For example,
        // 12345 shows as "12,345".
        _GuildPoint.text = string.Format(_MyGuildInfo.nGuildPoint != 0 ? "{0:#,###}" : "0", _MyGuildInfo.nGuildPoint);
    }

    public void UpdateGuildAttendUI()
    {
        // The localized text is used as a format string, and the same attendance count is written
        // to two labels.
        _AttendCount.text = string.Format(GetLoc.Get("출석 : {0}"), this._MyGuildInfo.nAttendanceCnt);
        _GuildAttend.text = string.Format("{0}", this._MyGuildInfo.nAttendanceCnt);
    }

    public void RefreshGuildMemberCountUI()
    {
        var guildAttribute = GlobalData.instance.guildAttributeMap[_MyGuildInfo.nGuildLevel];  // 길드 최대인원
        var memberCount = guildAttribute.PeopleAmount;
        _MemberCount.text = string.Format("{0}/{1}", this._MyGuildInfo.nNowMemberCount, memberCount);
    }

    /// <summary>
    /// Raises only the cached count by one and redraws it. No server call is made here.
    /// </summary>
    public void OnAttendanceComplete()
    {
        _MyGuildInfo.nAttendanceCnt++; // 출석 횟수 ++
        UpdateGuildAttendUI();  
    }

    /// <summary>
    /// The attendance checkbox: today's attendance is sent once; the reply's time marks the day
    /// done and the guild gets its attendance points.
    /// </summary>
    void MessageGuildAttend()
    {
        // Stops a second request on the same calendar day, using the same date test that set the
        // checkbox state.
        if (IsAttendCompleteToDay())
            return;
        ServerMessage.instance.GuildAttendance(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ATTENDANCE, (byte[] byteData) =>
        {
            SMESSAGE_RESULT_GUILD_ATTENDANCE result = new SMESSAGE_RESULT_GUILD_ATTENDANCE(byteData);
            // A nonzero result is shown as an error and nothing is changed.
            if (ErrorDefinition.ShowErrorConfirmMessage(result.nResult, null))
                return;
            // The server's attendance time is saved, so IsAttendCompleteToDay returns true from
            // now on.
            GuildManager.instance.UserGuildInfo.timeAttendance = result.timeAttendance;
            _AttendCheckBox.GetComponent<Collider>().enabled = false;
            OnAttendanceComplete();
            GetGuildPoint(Definition.GUILD_ATTENDANCE_POINT);
        });
    }

    /// <summary>
    /// Adds to the cached guild point total and redraws it. The attendance reply calls this with
    /// GUILD_ATTENDANCE_POINT.
    /// </summary>
    public void GetGuildPoint(int getPoint)
    {
        _MyGuildInfo.nGuildPoint += getPoint; // 길드 포인트 추가
        RefreshGuildPointUI();
    }

    /// <summary>
    /// Compares only year, month and day of the current real time and of the stored attendance
    /// time, so the time of day is ignored.
    /// </summary>
    public static bool IsAttendCompleteToDay()
    {
        var nowTime = GHGlobal.GetCurrentRealDateTime();
        var lastAttendTime = TG.GetDateTimeFromSystemTime(GuildManager.instance.UserGuildInfo.timeAttendance);
        return (nowTime.Day == lastAttendTime.Day && nowTime.Month == lastAttendTime.Month && nowTime.Year == lastAttendTime.Year);
    }

    /// <summary>
    /// Does the same date test as IsAttendCompleteToDay, but for the attendance time of any member
    /// passed in.
    /// </summary>
    public static bool IsMemberAttendCompleteToDay(GUILD_MEMBER_INFO memberInfo)
    {
        var nowTime = GHGlobal.GetCurrentRealDateTime();
        var lastAttendTime = TG.GetDateTimeFromSystemTime(memberInfo.timeAttendance);
        return (nowTime.Day == lastAttendTime.Day && nowTime.Month == lastAttendTime.Month && nowTime.Year == lastAttendTime.Year);
    }

    /// <summary>
    /// Only logs, then opens the same leave confirmation as MessageLeaveGuild.
    /// </summary>
    void MessageWithdrawal()
    {
        Debug.Log("MessageWithdrawal");
        this.MessageLeaveGuild();
    }

	/// <summary>
	/// Checks in order: length, then whether the text changed, then the bad-word filter. Only text
	/// that passes all three is sent.
	/// </summary>
	private void MessageEditNotice()
	{
		if (GHGlobal.ShowDebugLog) { print(TG.FnName(this._NoticeLabel.text + ", " + _MyGuildInfo.strNotice)); }

		var maxSize = 90;
		if (this._NoticeLabel.text.Length > maxSize)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), GetLoc.Get(string.Format("{0}자 이내로 입력 가능합니다", maxSize) ), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		// Text equal to the cached notice is not sent, so pressing confirm with no edit causes no
		// server traffic.
		if (this._NoticeLabel.text == _MyGuildInfo.strNotice)
		{
			if (GHGlobal.ShowDebugLog) { print(string.Format("변경된 내용이 없어서 서버로 보내지 않음 : {0}", _MyGuildInfo.strNotice)); }
			return;
		}
		if (GHGlobal.IsIncludeBadWord(this._NoticeLabel.text))
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_금칙어체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

		ServerMessage.instance.EditGuildNotice(this._NoticeLabel.text, Definition.Protocol.CGNETMESSAGE_RESULT_SET_GUILD_NOTICE, new ServerMessage.CallBackFn(this.EditNoticeCB)); // 공지 수정 요청
	}

    /// <summary>
    /// Copies the label text into the cached notice. A later edit with the same text is then caught
    /// by the equality check in MessageEditNotice.
    /// </summary>
    void EditNoticeCB(byte[] byteData)
    {
        _MyGuildInfo.strNotice = _NoticeLabel.text;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("Guild notice edit Complete");
        }

        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드공지사항수정완료_타이틀"), GetLoc.Get("길드공지사항수정완료_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    void MessageAboutGuildLevel()
    {
        if (GHGlobal.ShowDebugLog) { print(TG.FnName()); }

        ShowBuffInfoByLevel();
    }

    // 길드 버프 보기
    public void ShowBuffInfoByLevel()
    {
        int bigStepCount = 3; // 3레벨까지 펼쳐보기
        int showDataStartLevel = GHSingleton<GuildInfo, GuildInfoAttribute>.instance._MyGuildInfo.nGuildLevel;
        int showDataEndLevel = showDataStartLevel + bigStepCount;

        // Clamps the range to the max level of 20. Level 5 shows levels 5 to 7. Level 18 gets
        // start 16 and end 20, so it shows 16 to 19.
        showDataStartLevel = Mathf.Min(showDataStartLevel, 20 - bigStepCount - 1); 
        showDataEndLevel = Mathf.Min(showDataEndLevel, 20); 

        System.Text.StringBuilder buffInfoStr = new System.Text.StringBuilder();           // 버프 정보 출력 스트링

        // The loop has no condition, so it runs at least once. The increment and break come after
        // the body so that "\n\n" goes only between levels, not after the last one.
        for (int i = showDataStartLevel; ; )
        {
            GlobalData.GuildAttribute nowLevelAttribute = GlobalData.instance.guildAttributeMap[i];
            buffInfoStr.Append(string.Format(GetLoc.Get("길드 Level{0}"), i) + "\n");
            buffInfoStr.Append( string.Format(GetLoc.Get("길드 최대인원 {0}"), (int)GuildSkill.GetSkillValue(GuildSkill.GuildSkillType.GuildSkillMemberCount, nowLevelAttribute)) + ", ");

            // 패시브 버프 스킬 문자열 추가
            for (GuildSkill.GuildSkillType guildSkillType = GuildSkill.GuildSkillType.GuildSkillExp; (int)guildSkillType < (int)GuildSkill.GuildSkillType.LastIndex; guildSkillType++)
            {
                // The localized "<type>_Explain" text is itself a format string that takes the
                // skill value.
                string locKey = GetLoc.Get(string.Format("{0}_Explain",guildSkillType.ToString()));
                string skillDescStr = string.Format(locKey, GuildSkill.GetSkillValue(guildSkillType, nowLevelAttribute));
                // Adds a comma after every skill except the last type before LastIndex.
                if ((int)guildSkillType + 1 < (int)GuildSkill.GuildSkillType.LastIndex)
                {
                    skillDescStr += ","; // 구분자
                }
                buffInfoStr.Append(skillDescStr);
            }

            i++;
            if (i >= showDataEndLevel)
            {
                break;
            }

            buffInfoStr.Append("\n\n");
        }

        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("레벨별 버프 보기"), buffInfoStr.ToString(), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the shared leave button into a join request by changing both its label and its message
    /// target.
    /// </summary>
    internal void SetJoinBtn()
    {
        _LeaveGuildText.text = GetLoc.Get("가입 신청");
        _LeaveGuildMessage.functionName = "MessageJoinGuild";
    }

    public void MessageGuildMail()
    {
        // Uses the cached mail data when GuildMailUI has it. Otherwise it asks the server, and
        // cbGuildMailInfo opens the UI with the reply.
        if (GHSingleton<GuildMailUI, GuildMailUIAttribute>.instance.GetIsCaching())
        {
            GHSingleton<GuildMailUI, GuildMailUIAttribute>.instance.Init();
        }
        else // 새로 불러와야될 경우
        {
            ServerMessage.instance.SendGuildMailInfo(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_INFO, cbGuildMailInfo);
        }
    }

    void cbGuildMailInfo(byte[] byteData)
    {
        var resultMsg = new SMESSAGE_RESULT_GUILD_MAIL_INFO(byteData);
        // Passes the guild's sent-mail count and the time that count refreshes, converted from the
        // server's time format.
        GHSingleton<GuildMailUI, GuildMailUIAttribute>.instance.Init(resultMsg.nGuildSendMailCnt, TG.GetDateTimeFromSystemTime(resultMsg.timeGuildMailCntRefresh));        
    }

    public void HideGuildLevelupBtn()
    {
        _btnGuildLevelUp.SetActive(false);
    }

    void MessageDonate()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName("길드 기부 UI 띄운다"));
        }
        GHSingleton<GuildDonateUI, GuildDonateUIAttribute>.instance.OpenUI();
    }

    void MessageGuildLevelUp()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName());
        }

        // Level 20 is the cap, the same one ShowBuffInfoByLevel clamps to. Checking it first keeps
        // the lookup of level + 1 below inside the table.
        if (GuildManager.instance.MyGuildInfo.nGuildLevel >= 20)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확인"), GetLoc.Get("길드최대레벨_레벨업불가_확인"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        int nextLevelNeedPoint = GlobalData.instance.guildAttributeMap[GuildManager.instance.MyGuildInfo.nGuildLevel + 1].NeedPoint;

        // Only opens GuildLevelUpUI. Points are not spent here, and the level-up request is sent
        // from that UI.
        if (nextLevelNeedPoint > GuildManager.instance.MyGuildInfo.nGuildPoint)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확인"), string.Format(GetLoc.Get("길드 포인트가 부족합니다.\n{0}필요"), nextLevelNeedPoint), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        // 길드 종합 레벨업 UI 열기
        GHSingleton<GuildLevelUpUI, GuildLevelUpUIAttribute>.instance.OpenUI();
    }

    public void MessageLeaveGuild()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName());
        }

        ConfirmUI.ShowDefaultConfirm(
            LeaveGuildCB,
            GetLoc.Get("길드탈퇴하기_타이틀"),
            GetLoc.Get("길드를 탈퇴 하시겠습니까?"),
            Modalable.ModalType.Modal, string.Empty, string.Empty, true
        );
    }

    /// <summary>
    /// Only a Yes answer sends the leave request, and the player's own UID is used.
    /// </summary>
    void LeaveGuildCB(ConfirmUI.QueryType queryType)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(TG.FnName(queryType));
        }

        // 길드 길드 탈퇴 하겠습니까? YES 일 경우
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            ServerMessage.instance.UnJoinRequest(GHGlobal.UserUID, ReceiveLeaveGuildCB);  // 길드 탈퇴
        }
    }

    void ReceiveLeaveGuildCB(byte[] recieveByte)
    {
        SMESSAGE_RESULT_UNJOIN_GUILD result = new SMESSAGE_RESULT_UNJOIN_GUILD(recieveByte);
        // Any other type is ignored, and the panel stays as it is.
        switch ((Server.MsgStruct.SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType)result.nType)
        {
            // When the player leaves on their own, guild state is cleared only after the player
            // closes the confirm dialog.
            case SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType.UnjoinSelf:
                {
                    // 길드 탈퇴했습니다 출력
                    ConfirmUI.ShowOnlyConfirm
                    (
                        (_) =>
                        {
                            GuildManager.instance.SetNoGuild();// 길드 삭제
                            GHGlobal.instance.SetGuildSkill();// 길드 원정류 제거
                            ServerMessage.instance.DisconnectGuildChattingServer(); //채팅 서버 종료
                            GHSingleton<GuildWindow, GuildWindowAttribute>.instance.MessageTabNoGuild();
                        },
                        GetLoc.Get("_확인"), GetLoc.Get("길드를 탈퇴했습니다"), Modalable.ModalType.Modal, string.Empty, string.Empty, true
                    );
                }
                break;
            case SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType.UnjoinDissolution:
                {
                    // The text is chosen before SetNoGuild runs, while the master name can still
                    // be read from MyGuildInfo.
                    string message = GuildManager.instance.MyGuildInfo.strMaster == GHGlobal.UserName//길드마스터인 경우
                                            ? GetLoc.Get("길드를 해산했습니다")
                                            : GetLoc.Get("길드를 탈퇴했습니다");
                    
                    // When the guild is dissolved, state is cleared straight away and the chat
                    // moves to room 0. Only the tab switch waits for the dialog.
                    GuildManager.instance.SetNoGuild();// 길드 삭제
                    GHGlobal.instance.SetGuildSkill();// 길드 원정류 제거
                    ServerMessage.instance.ChangeChatRoom(0); //채팅 로비로

                    ConfirmUI.ShowOnlyConfirm
                    (
                        (_) =>
                        {
                            GHSingleton<GuildWindow, GuildWindowAttribute>.instance.MessageTabNoGuild();
                        },
                        GetLoc.Get("_확인"), message, Modalable.ModalType.Modal, string.Empty, string.Empty, true
                    );    
                }
                break;
            default:
                break;
        }
    }
}
