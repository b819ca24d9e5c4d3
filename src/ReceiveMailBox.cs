/*
 * Fills one row of a mail list with the sender picture, title line, optional body text, reward
 * icon and count, received and opened marks, and the time left before deletion. Init drives
 * everything: it caches child widgets through SettingPrefabs and stores the MailContents. It then
 * calls GetPlayerPictureInfo, the static ItemIconSetting and GetItemTitleString, and SetMailText
 * to lay out the row. ItemIconSetting and GetItemTitleString read only a MailInfo, so other code
 * can call them without a row. GetPlayerPictureInfo and OnClick read _MailContents, so Init must
 * run before them.
 */
using System;
using UnityEngine;
using Server;

public class ReceiveMailBox : MonoBehaviour
{
    /// <summary>
    /// Child widgets of the row prefab, found by child path. _PlayerPicture, _ItemIcon and
    /// _ItemIconBg are created as new UITexture components on first use instead of being looked up.
    /// </summary>
    UILabel _PlayerName;
    UITexture _PlayerPicture;
    UILabel _MailText;
    UITexture _ItemIcon;
    UITexture _ItemIconBg;
    UILabel _ItemCount;
    GameObject _GetItemMark;
    GameObject _OpenedMark;
    TextMesh _RemainDeleteTimeText;
    
    /// <summary>
    /// The mail shown by this row. Init sets it, and GetPlayerPictureInfo and OnClick read it
    /// later.
    /// </summary>
    MailContents _MailContents;

    /// <summary>
    /// Filled by GetPlayerPictureInfo for main boss-raid and guild boss-raid mails by parsing the
    /// mail content.
    /// </summary>
    BR_REWARD_INFO _bossRaidRewardInfo = new BR_REWARD_INFO();

    /// <summary>
    /// Guards SettingPrefabs so the child lookups run only on the first Init of this row, even when
    /// the row is later bound to another mail.
    /// </summary>
    bool IsSettingPrefabs;

    private void OnDestroy()
    {
        // Hands the sender picture to GHGlobal.Release when the row object is destroyed.
        GHGlobal.Release(_PlayerPicture);
    }

    /// <summary>
    /// Looks up the fixed child widgets once. The count label is cached here as well, so
    /// ItemIconSetting normally finds it already set.
    /// </summary>
    void SettingPrefabs()
    {
        if (IsSettingPrefabs == false)
        {
			_ItemCount = this.transform.FindChild("ReceivedItem/Label").GetComponent<UILabel>();
			
            _PlayerName = this.transform.FindChild("PlayerName").GetComponent<UILabel>();
            _MailText = this.transform.FindChild("MailText").GetComponent<UILabel>();
            _RemainDeleteTimeText = this.transform.FindChild("SendTime").GetComponent<TextMesh>();
            _OpenedMark = this.transform.FindChild("OpenedMark").gameObject;
            _GetItemMark = this.transform.FindChild("ReceivedItem/GetItemMark").gameObject;

            IsSettingPrefabs = true;
        }
    }

    /// <summary>
    /// Binds the row to a mail; isOpenedMail picks the opened mark and, for mails without a reward,
    /// the old or new envelope icon. It can be called again on the same row: lookups stay cached
    /// and every widget is written again.
    /// </summary>
    public void Init(MailContents mailContents, bool isOpenedMail)
    {
        SettingPrefabs();
        _MailContents = mailContents;

        // 기본 세팅
        if (_GetItemMark)
            _GetItemMark.SetActive(false);

        // The received mark is hidden first, and ItemIconSetting may show it again further down.
        // Mails with mailType 0 or 24 are deleted 30 days after sendTime, all others after 3 days,
        // and the label counts down to that moment from the current real time.
        DateTime DeleteTime;
        if (_MailContents.mailInfo.mailType == 0 || _MailContents.mailInfo.mailType == 24)
            DeleteTime = _MailContents.mailInfo.sendTime.AddDays(30);
        else
            DeleteTime = _MailContents.mailInfo.sendTime.AddDays(3);

        TimeSpan TimeDifference = DeleteTime.Subtract(GHGlobal.GetCurrentRealDateTime());

        if (_RemainDeleteTimeText)
        {
            try
            {
                // Shows the two largest units. With 2 days 5 hours 40 minutes left it shows days
                // and hours (2, 5), with 3 hours 20 minutes it shows hours and minutes (3, 20),
                // and under one hour only minutes. Each number is followed by its localized unit.
                if (TimeDifference.Days >= 1)
                    _RemainDeleteTimeText.text = string.Format("{0}\n{1}{2} {3}{4}", GetLoc.Get("남은_시간"), TimeDifference.Days,
                        GetLoc.Get("일"), TimeDifference.Hours, GetLoc.Get("시간"));
                else if (TimeDifference.Hours >= 1)
                    _RemainDeleteTimeText.text = string.Format("{0}\n{1}{2} {3}{4}", GetLoc.Get("남은_시간"), TimeDifference.Hours,
                        GetLoc.Get("시간"), TimeDifference.Minutes, GetLoc.Get("분"));
                else
                    _RemainDeleteTimeText.text = string.Format("{0}\n{1}{2}", GetLoc.Get("남은_시간"), TimeDifference.Minutes, GetLoc.Get("분"));
            }
            catch (System.Exception)
            {
                // Any exception while formatting or localizing leaves the countdown blank instead
                // of ending Init early.
                _RemainDeleteTimeText.text = string.Empty;
            }
        }

		// The picture component is added on the first Init only, and later calls reuse it.
		if (_PlayerPicture == null)
		{
			_PlayerPicture = this.transform.FindChild("PlayerPicture").gameObject.AddComponent<UITexture>();
		}
		
		// Set PlayerPicture
		string _PictureIconName = string.Empty;
		float _PictureScale = 0;
		// Icon name and scale come from the mail type. For main boss-raid mails this call also
		// parses the content, which is why _MailContents must be assigned first.
		GetPlayerPictureInfo((eMAIL_TYPE)_MailContents.mailInfo.mailType, ref _PictureIconName, ref _PictureScale);
		// The texture loads in a coroutine run by BundleManager, so it may appear after Init
		// returns, while the scale applies at once. A user-sent mail gets scale 64, every other
		// type 80.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_PlayerPicture, _PictureIconName));
		_PlayerPicture.transform.localScale = new Vector3(_PictureScale, _PictureScale, 1);
   
		// Set ItemIcon
		ItemIconSetting(_MailContents.mailInfo, isOpenedMail, this);
		
		// Set PlayerName
		if (_PlayerName)
			_PlayerName.text = GetItemTitleString(_MailContents.mailInfo);

		// Set MailText
		if (_MailText && _PlayerName)
		{
			// With body text, the title moves up to y 28 and the text label is shown, its scale
			// set to 18 when x is 18 or more. Without it, the title moves to y -5 and the label is
			// hidden.
			if (SetMailText(_MailContents.mailInfo, _MailText))
			{
				Vector3 localScale = _MailText.transform.localScale;
				if (localScale.x >= 18f)
				{
					_MailText.transform.localScale = new Vector3(18, 18, 0);
				}
				_PlayerName.transform.localPosition = new Vector3(_PlayerName.transform.localPosition.x, 28, _PlayerName.transform.localPosition.z);
				_MailText.gameObject.SetActive(true);
			}
			else
			{
				_PlayerName.transform.localPosition = new Vector3(_PlayerName.transform.localPosition.x, -5, _PlayerName.transform.localPosition.z);
				_MailText.gameObject.SetActive(false);
			}
		}

		// Set Opened Mark
		SetOpenedMark(isOpenedMail);
    }

    /// <summary>
    /// Writes a mail's body into mailText and reports whether there is one to show. A mail without
    /// a reward (rewardType -1) returns false before the label is touched, so the label keeps its
    /// earlier text; Init hides it in that case. Only system, GM, server-event and promotion mails
    /// get a body, made from content through TG.GetLabelString and localization. Every other type
    /// clears the label.
    /// </summary>
    private bool SetMailText(MailInfo mailInfo, UILabel mailText)
    {
        if (mailInfo.rewardType == -1)
            return false;

        switch ((eMAIL_TYPE)mailInfo.mailType)
        {
            case eMAIL_TYPE.eMAIL_TYPE_SYSTEM:
            case eMAIL_TYPE.eMAIL_TYPE_GM:
            case eMAIL_TYPE.eMAIL_TYPE_SERVER_EVENT:
            case eMAIL_TYPE.eMAIL_TYPE_PROMOTION:
                {
                    mailText.text = GetLoc.Get(TG.GetLabelString(mailInfo.content));
                }
                break;
            default:
                {
                    mailText.text = string.Empty;
                    return false;
                }
        }

        // A body that localizes to an empty string counts as having no body.
        if (mailText.text.Equals(string.Empty))
            return false;

        return true;
    }

    /// <summary>
    /// Shows or hides the opened mark, and does nothing when the prefab has no such child.
    /// </summary>
    public void SetOpenedMark(bool isOpend)
    {
        if (_OpenedMark)
            _OpenedMark.SetActive(isOpend);
    }

    /// <summary>
    /// Looks the mark up by path on every call instead of using the cached field, so it does not
    /// depend on Init having cached it.
    /// </summary>
    public void SetGetItemMark(bool isGet)
    {
        GameObject _GetItemMark = this.transform.FindChild("ReceivedItem/GetItemMark").gameObject;
        if (_GetItemMark != null)
            _GetItemMark.SetActive(isGet);
    }

    /// <summary>
    /// Picks the sender picture and its scale for a mail type. Both outputs start as the
    /// administrator icon and 80, and each case overrides only what differs. Empty cases and
    /// unlisted types keep the defaults, and a user-sent mail keeps the administrator icon at scale
    /// 64.
    /// </summary>
    private void GetPlayerPictureInfo(eMAIL_TYPE _mailType, ref string _pictureIconName, ref float _pictureScale)
    {
        _pictureIconName = "Icon_Administrator";
        _pictureScale = 80;

        switch (_mailType)
        {
        // 유저 메일 센더 별 처리
        case eMAIL_TYPE.eMAIL_TYPE_FROM_USER:
            _pictureScale = 64;
            break;

        // 시스템 메일 센더 별 처리
        case eMAIL_TYPE.eMAIL_TYPE_SYSTEM:
            _pictureIconName = "Icon_Administrator";
            break;

        // GM 센더 별 처리
        case eMAIL_TYPE.eMAIL_TYPE_GM:
            _pictureIconName = "Icon_Administrator";
            break;

        // 리워드 메달입니다.
        case eMAIL_TYPE.eMAIL_TYPE_REWARDMEDAL:
            _pictureIconName = "iconHelperMedal";
            break;

        //출석 보상
        case eMAIL_TYPE.eMAIL_TYPE_LOGIN_BONUS:
            _pictureIconName = "iconAttendCheck";
            break;

        // 무한던전 보상
        case eMAIL_TYPE.eMAIL_TYPE_INFINITE_WAR_REWARD:
            _pictureIconName = "Icon_SceneInfiniteDungeon";
            break;

        // 몬스터 아레나 보상
        case eMAIL_TYPE.eMAIL_TYPE_MONSTER_ARENA_REWARD:
            _pictureIconName = "iconArena";
            break;

        // 보스 레이드 보상
        case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID:
            _pictureIconName = "iconBossRaid";
            break;
        case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_MAIN:
            // Main boss-raid and guild boss-raid mails carry boss data in their content, which is
            // parsed here into _bossRaidRewardInfo.
            _bossRaidRewardInfo.ParseFromString(_MailContents.mailInfo.content);
            _pictureIconName = "iconBossRaid";
            break;
        case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_SUB:
            _pictureIconName = "iconBossRaid";
            break;

        // 길드 레이드 보상
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_MAIN:
            _bossRaidRewardInfo.ParseFromString(_MailContents.mailInfo.content);
            _pictureIconName = "Icon_SceneGuild";
            break;
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_SUB:
            _pictureIconName = "Icon_SceneGuild";
            break;

        // 길드 메일
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_MAIL:
            _pictureIconName = "Icon_SceneGuild";
            break;

        // 루시아 럭키 박스
        case eMAIL_TYPE.eMAIL_TYPE_LUCKYBOX_REWARD:
            break;

        // 추천 코드 보상
        case eMAIL_TYPE.eMAIL_TYPE_REGIST_RECOMMENDER:
            break;

        // 이벤트
        case eMAIL_TYPE.eMAIL_TYPE_SERVER_EVENT:
            break;

        // 쿠폰 보상
        case eMAIL_TYPE.eMAIL_TYPE_USE_COUPON:
            break;

        // 리뷰 보상
        case eMAIL_TYPE.eMAIL_TYPE_REVIEW_REWARD:
            break;
            
        // 레벨 보상
        case eMAIL_TYPE.eMAIL_TYPE_CHARACTER_LEV_REWARD:
            break;

        // 프로모션 보상
        case eMAIL_TYPE.eMAIL_TYPE_PROMOTION:
		
            break;
        // 루시아 배틀 모드 보상
        case eMAIL_TYPE.eMAIL_TYPE_LUCIA_BM:
            break;
        // 길드 보상 보상
        case eMAIL_TYPE.eMAIL_TYPE_GUILDWAR_REWARD:
            break;
        }
    }

    // 보상 타입에 따라 아이템 아이콘 이미지를 설정해줍니다. 우편을 통해 받은 보상이 아직 수령되지 않은 아이템인지 확인합니다.
    public static REWARD_TYPE ItemIconSetting(MailInfo _mailInfo, bool _isOpenedMail, ReceiveMailBox rMailBox, UITexture m_ItemIcon = null)
    {
        // With a row, its cached icon, background, count label and received mark are used. Missing
        // icon and background components are added to the row's children and stored back on the
        // row. Without a row, only the passed m_ItemIcon is used and the other widgets stay null.
        UITexture m_ItemIconBg = null;
        UILabel m_ItemCount = null;
        GameObject m_GetItemMark = null;
        if (rMailBox)
        {
            m_ItemIcon = rMailBox._ItemIcon;
            m_ItemIconBg = rMailBox._ItemIconBg;
            m_ItemCount = rMailBox._ItemCount;
            m_GetItemMark = rMailBox._GetItemMark;

            Transform componetTransform = rMailBox.transform;
            if (m_ItemIcon == null)
                m_ItemIcon = rMailBox._ItemIcon = componetTransform.FindChild("ReceivedItem/Icon").gameObject.AddComponent<UITexture>();

            if (m_ItemIconBg == null)
                m_ItemIconBg = rMailBox._ItemIconBg = componetTransform.FindChild("ReceivedItem/BackGround").gameObject.AddComponent<UITexture>();

			if (m_ItemCount == null)
				m_ItemCount = componetTransform.FindChild("ReceivedItem/Label").GetComponent<UILabel>();

			// The count is cleared first so a reused row does not keep the previous mail's amount.
			m_ItemCount.text = string.Empty;

            if (m_GetItemMark == null)
            {
                Transform t = componetTransform.FindChild("ReceivedItem/GetItemMark");
                if (t != null)
                {
                    m_GetItemMark = t.gameObject;
                }
            }
        }

        // rewardType -1 marks a mail with nothing attached. Its icon is an envelope, old when the
        // mail was opened and new otherwise, on the grade-1 background.
        if (_mailInfo.rewardType == -1)
        {
            if (_isOpenedMail)
            {
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_ItemIcon, "iconMailOld", StagePropertie.AlphaTest));
            }
            else
            {
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_ItemIcon, "iconMailNew", StagePropertie.AlphaTest));
            }

            m_ItemIconBg.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
        }

        else
        {    
			// Any other reward type lets RewardManager pick icon and background from the reward
			// type, attached ID and extra info.
			RewardManager.instance.RewardTypeIconSetting_GetItemName(_mailInfo.rewardType, 0, _mailInfo.attachedItemID, _mailInfo.nRewardAdditionalInfo, m_ItemIcon, m_ItemIconBg, ClassType.PC_Public);
		}

		// An amount appears only for reward types whose maximum count is not one, and only when
		// nRewardAdditionalInfo is above one. A value of 5 shows 5; a value of 1 shows no number.
		if (RewardManager.instance.IsMaxCountOne(_mailInfo.rewardType) == false)
        {
			if (_mailInfo.nRewardAdditionalInfo > 1 && m_ItemCount)
				m_ItemCount.text = _mailInfo.nRewardAdditionalInfo.ToString();
		}

		// The received mark follows IsReceivedItem, which overrides the hide done at the start of
		// Init.
		if (m_GetItemMark)
			m_GetItemMark.SetActive(_mailInfo.IsReceivedItem == 1);

        // Returns RewardManager.CheckRewardEffectiveness for the reward, and Init ignores this
        // result.
        return RewardManager.instance.CheckRewardEffectiveness(_mailInfo.rewardType, _mailInfo.attachedItemID, _mailInfo.nRewardAdditionalInfo);
    }

    /// <summary>
    /// Builds a mail's title line in four steps. First a reward name from the reward type, then an
    /// override taken from the content, then a sender name from the mail type, and last a localized
    /// template per mail type that joins them. Reward types not handled here leave the reward name
    /// empty unless the content overrides it.
    /// </summary>
    public static string GetItemTitleString(MailInfo _mailInfo)
    {
        string item = string.Empty;
        REWARD_TYPE rewardType = (REWARD_TYPE)_mailInfo.rewardType;
        switch (rewardType)
        {
            case REWARD_TYPE.eREWARD_ITEM:
                {
                    // Item, guardian, rune and gem names come from GlobalData tables keyed by
                    // attachedItemID. A guardian goes through its collect-rate entry to its base
                    // monster's name.
                    GlobalData.NormalItemAttribute t = GlobalData.instance.itemAttributesMap[_mailInfo.attachedItemID];
                    item = GetLoc.Get(t.Name);
                }
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                {
                    var guardian = GlobalData.instance.guardianCollectRateAttributeMap[_mailInfo.attachedItemID];
                    var monster = GlobalData.instance.monsterAttributeMap[guardian.GuardianBaseID];

                    item = GetLoc.Get(monster.Name);
                }
                break;
            case REWARD_TYPE.eREWARD_MILEAGE:
                item = GetLoc.Get("_마일리지");
                break;
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
                // Ticket mails carry a name before the first '&'. It is kept only when it equals
                // one of the localized 3- to 7-star ticket names; otherwise, or when there is no
                // '&', the generic ticket name is used.
                var contents = _mailInfo.content.Split('&');
                if (contents.Length > 1)
                {
                    var dataString = contents[0];
                    if (dataString == GetLoc.Get("3성 확정 가디언 뽑기 티켓"))
                    {
                        item = GetLoc.Get("3성 확정 가디언 뽑기 티켓");
                    }
                    else if (dataString == GetLoc.Get("4성 확정 가디언 뽑기 티켓"))
                    {
                        item = GetLoc.Get("4성 확정 가디언 뽑기 티켓");
                    }
                    else if (dataString == GetLoc.Get("5성 확정 가디언 뽑기 티켓"))
                    {
                        item = GetLoc.Get("5성 확정 가디언 뽑기 티켓");
                    }
                    else if (dataString == GetLoc.Get("6성 확정 가디언 뽑기 티켓"))
                    {
                        item = GetLoc.Get("6성 확정 가디언 뽑기 티켓");
                    }
                    else if (dataString == GetLoc.Get("7성 확정 가디언 뽑기 티켓"))
                    {
                        item = GetLoc.Get("7성 확정 가디언 뽑기 티켓");
                    }
					else
					{
						item = GetLoc.Get("_가디언뽑기티켓");
					}
                }
				else
				{
					item = GetLoc.Get("_가디언뽑기티켓");
				}
                break;
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                // mailType 15 gets a separate raid-point key from all other mail types.
                if (_mailInfo.mailType == 15)
                {
                    item = GetLoc.Get("_레이드포인트_보스레이드보상메일");
                }
                else 
                {
                    item = GetLoc.Get("_레이드포인트");
                }
                break;
            case REWARD_TYPE.eREWARD_RUNE:
                {
                    GlobalData.RuneInfoAttribute t = GlobalData.instance.runeInfoAttributeMap[_mailInfo.attachedItemID];
                    item = GetLoc.Get(t.Name);
                }
                break;
            case REWARD_TYPE.eREWARD_GEM:
                {                    
                    GlobalData.GemInfoAttribute gemInfo = GlobalData.instance.gemAttributesMap[_mailInfo.attachedItemID];
                    if(gemInfo != null)
                        item = string.Format(GetLoc.Get(gemInfo.Name), string.Empty);
                }
                break;
            case REWARD_TYPE.eREWARD_GROUPITEM:
                if (_mailInfo.mailType == 15 || _mailInfo.mailType == 23 )    // 보스 레이드 보상 우편일 경우
                {
                    // A mail with no flag (0, BR_JOINER_INFO.REWARD_NORMAL) is the participation
                    // reward. Flags are checked from lowest to highest and the first set one wins, so
                    // a mail with several flags shows only the earliest reason.
                    if (_mailInfo.nRewardAdditionalInfo == 0)
                    {
                        item = GetLoc.Get("참여보상");
                    }
                    else if (Server.FlagsHelperInt.IsSet(_mailInfo.nRewardAdditionalInfo, 16))
                    {
                        item = GetLoc.Get("보스 발견 보상");
                    }
                    else if (Server.FlagsHelperInt.IsSet(_mailInfo.nRewardAdditionalInfo, 256))
                    {
                        item = GetLoc.Get("마지막 타격 보상");
                    }
                    else if (Server.FlagsHelperInt.IsSet(_mailInfo.nRewardAdditionalInfo, 4096))
                    {
                        item = GetLoc.Get("최고 데미지 보상");
                    }
                    else if (Server.FlagsHelperInt.IsSet(_mailInfo.nRewardAdditionalInfo, 65536))
                    {
                        item = GetLoc.Get("2번째 데미지 보상");
                    }
                    else if (Server.FlagsHelperInt.IsSet(_mailInfo.nRewardAdditionalInfo, 1048576))
                    {
                        item = GetLoc.Get("3번째 데미지 보상");
                    }
                    else
                    {
                        item = GetLoc.Get("보상");
                    }
                }
                else
                {
                    item = GetLoc.Get("보상");
                }
                break;
            case REWARD_TYPE.eREWARD_NONE:
                item = GetLoc.Get("메시지");

                break;
            case REWARD_TYPE.eREWARD_GOLD:
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            case REWARD_TYPE.eREWARD_MEDAL:
            case REWARD_TYPE.eREWARD_STAMINA:
                item = StringConverter.ConvertToCashName(rewardType);
                break;
        }

        // For every mail type except 0 and 13, content containing '&' replaces the reward name
        // with its first segment. For example, content "Sword&3" gives "Sword", even after the
        // ticket matching above.
        if (_mailInfo.mailType != 0 && _mailInfo.mailType != 13)
        {
            var rewardContents = _mailInfo.content.Split('&');
            if (rewardContents.Length > 1)
            {
                item = rewardContents[0];
            }
        }

        // Sender name rules: user and guild mails use the stored nickname. System mails localize
        // the nickname or fall back to the operator key. The listed event and reward types always
        // show the operator key, and unlisted types use the nickname when it is not empty.
        string nickName = string.Empty;
        eMAIL_TYPE mailType = (eMAIL_TYPE)_mailInfo.mailType;
        switch (mailType)
        {
        case eMAIL_TYPE.eMAIL_TYPE_FROM_USER:
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_MAIL:
            nickName = _mailInfo.nickname;
            break;

        case eMAIL_TYPE.eMAIL_TYPE_SYSTEM:
            nickName = !String.IsNullOrEmpty(_mailInfo.nickname) ? GetLoc.Get(_mailInfo.nickname) : GetLoc.Get("운영자");
            break;

        case eMAIL_TYPE.eMAIL_TYPE_REWARDMEDAL:
            nickName = _mailInfo.nickname;
            break;

        case eMAIL_TYPE.eMAIL_TYPE_LOGIN_BONUS:
            nickName = GetLoc.Get("_출석보상");
            break;
        case eMAIL_TYPE.eMAIL_TYPE_MONSTER_ARENA_REWARD:
            nickName = GetLoc.Get("_검투관리관");
            break;
        case eMAIL_TYPE.eMAIL_TYPE_REGIST_RECOMMENDER:
            nickName = _mailInfo.nickname;
            break;
        case eMAIL_TYPE.eMAIL_TYPE_GM:
        case eMAIL_TYPE.eMAIL_TYPE_INFINITE_WAR_REWARD:
        case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID:
        case eMAIL_TYPE.eMAIL_TYPE_LUCKYBOX_REWARD:
        case eMAIL_TYPE.eMAIL_TYPE_SERVER_EVENT:
        case eMAIL_TYPE.eMAIL_TYPE_USE_COUPON:
        case eMAIL_TYPE.eMAIL_TYPE_REVIEW_REWARD:
        case eMAIL_TYPE.eMAIL_TYPE_CHARACTER_LEV_REWARD:
        case eMAIL_TYPE.eMAIL_TYPE_PROMOTION:
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_MAIN:
        case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_SUB:
        case eMAIL_TYPE.eMAIL_TYPE_LUCIA_BM:
        case eMAIL_TYPE.eMAIL_TYPE_GUILDWAR_REWARD:
            nickName = GetLoc.Get("운영자");
            break;
        default:
            nickName = string.IsNullOrEmpty(_mailInfo.nickname) ? GetLoc.Get("운영자") : _mailInfo.nickname;
            break;
        }

        // Each mail type picks a template. Most results pass through TG.GetLabelString; guild-war
        // and stage-raid results are plain localized strings.
        string tstr = string.Empty;
        switch (mailType)
        {
            case eMAIL_TYPE.eMAIL_TYPE_REWARDMEDAL:
                // Without a sender nickname, the medal line uses the many-friends key with only
                // the count. With one, it uses the single-friend key with name and count.
                if (_mailInfo.nickname == string.Empty)
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_친구들로부터받은메달표시"), _mailInfo.nRewardAdditionalInfo, GetLoc.Get("메달")));
                }
                else
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_친구로부터받은메달표시"), nickName, _mailInfo.nRewardAdditionalInfo, GetLoc.Get("메달")));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_MAIN:
            case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_MAIN:
                {
                    // Parses the content into a new BR_REWARD_INFO because this method is static
                    // and cannot reach the row's field. The boss name comes from
                    // raidBossAttributeMap by BossID.
                    BR_REWARD_INFO bR_REWARD_INFO = new BR_REWARD_INFO();
                    bR_REWARD_INFO.ParseFromString(_mailInfo.content);

                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_보스레이드토벌보상메시지"), GetLoc.Get(GlobalData.instance.raidBossAttributeMap[bR_REWARD_INFO.BossID].Name)));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_SUB:
            case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_SUB:
                {
                    // The reward name is passed through localization a second time before it goes
                    // into the template.
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_보스레이드토벌보상아이템"), GetLoc.Get(item)));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_LOGIN_BONUS:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_출석보상"), item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_ATTEND_BM:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("eMAIL_TYPE_ATTEND_BM_Preview"), item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_PACKAGE_BM:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("eMAIL_TYPE_PACKAGE_BM_Preview"), GetLoc.Get(_mailInfo.content)));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_FACEBOOK_FRIEND:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("_FACEBOOK_FRIEND_INVITE"), item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_MILEAGE:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("_eMAIL_TYPE_MILEAGE"), item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_MILEAGE_REWARD:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("_eMAIL_TYPE_MILEAGE_REWARD"), item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_GUILD_MAIL:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("_eMAIL_TYPE_GUILD_MAIL"), nickName, item));
                }
                break;
            case eMAIL_TYPE.eMAIL_TYPE_USE_COUPON:
            {
                tstr = TG.GetLabelString(string.Format(GetLoc.Get("eMAIL_TYPE_USE_COUPON_"), _mailInfo.content, item));
                break;
            }
            case eMAIL_TYPE.eMAIL_TYPE_CHARACTER_LEV_REWARD:
            {
                // Level-reward content needs at least three '&' segments, and the third one goes
                // into the template. With fewer segments, the generic received-mail line is used.
                var rewardCharLev = _mailInfo.content.Split('&');
                if (rewardCharLev.Length >= 3)
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("eMAIL_TYPE_CHARACTER_LEV_REWARD_"), rewardCharLev[2], item));
                }
                else
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_받은메일표시"), nickName, item));
                }
                break;
            }
            // 길드전 랭킹 메일
            case eMAIL_TYPE.eMAIL_TYPE_GUILDWAR_REWARD:
            {
                tstr = GetLoc.Get(_mailInfo.content);
                break;
            }
			case eMAIL_TYPE.eMAIL_TYPE_STAGE_RAID_REWARD:
            {
                tstr = string.Format(GetLoc.Get("_eMAIL_TYPE_STAGE_RAID_REWARD_"), GetLoc.Get(_mailInfo.content));
                break;
            }

			case eMAIL_TYPE.eMAIL_TYPE_STAGE_RAID_HUNT_REWARD:
            {
                tstr = string.Format(GetLoc.Get("_eMAIL_TYPE_STAGE_RAID_HUNT_REWARD_"), GetLoc.Get(_mailInfo.content));
                break;
            }

			case eMAIL_TYPE.eMAIL_TYPE_SYSTEM:
            case eMAIL_TYPE.eMAIL_TYPE_GM:
            case eMAIL_TYPE.eMAIL_TYPE_LUCKYBOX_REWARD:
            case eMAIL_TYPE.eMAIL_TYPE_SERVER_EVENT:
            case eMAIL_TYPE.eMAIL_TYPE_PROMOTION:
                {
                    tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_받은메일표시"), nickName, item));

                    // For these types, non-empty content turns every line break of the formatted
                    // title into a space.
                    if (!_mailInfo.content.Equals(string.Empty))
                    {
                        tstr = tstr.Replace('\n', ' ');
                    }
                }
                break;
            default:
                {
                    // Other types look for a localization key named after the enum member, such as
                    // eMAIL_TYPE_FROM_USER, and fall back to the generic received-mail template.
                    // Both receive sender and reward name.
                    string key = mailType.ToString();
                    if (GetLoc.ContainsKey(key))
                    {
                        tstr = TG.GetLabelString(string.Format(GetLoc.Get(key), nickName, item));
                    }
                    else
                    {
                        tstr = TG.GetLabelString(string.Format(GetLoc.Get("메일_받은메일표시"), nickName, item));
                    }
                }
                break;
        }

        return tstr;
    }
    #region FSSystem\UICallback
    /// <summary>
    /// Clicking the row asks MailUI to receive this mail's attachment by its mailUID, so Init must
    /// have run.
    /// </summary>
    private void OnClick() { MailUI.instance.RequestReciveAttachedMailItem(_MailContents.mailInfo.mailUID); }
    #endregion
}
