/*
 * Displays one raid boss as a list entry, with its name, who opened it, an HP bar and label, and
 * either a countdown or a guild-point cost, and routes the entry's button to the matching boss
 * info window. Init fills the entry for a friend's boss or the player's own boss, and InitRaidBoss
 * fills it for a guild boss, with one overload for a boss that has an opened-raid record and one
 * for a boss that does not. Each initializer binds the child widgets through SettingPrefabs the
 * first time, stops running coroutines and starts the countdown that fits. Guild entries add
 * themselves to the static shareBossItems list, which SortShareBossItemGuildBoss reorders by
 * isCanWar while keeping the on-screen slots in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using System;


/// <summary>
/// 보스 1명당 이 오브젝트 붙이기!
/// </summary>
public class ShareBossItem : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance. The guild InitRaidBoss overloads add an item only if it is not
	/// already present, so initializing an entry again does not duplicate it.
	/// </summary>
	public static List<ShareBossItem> shareBossItems = new List<ShareBossItem>();

	/// <summary>
	/// Used with List.Sort, which is unstable, so entries with the same isCanWar value may swap
	/// their relative order on each sort.
	/// </summary>
	public class CanWarComparer : IComparer<ShareBossItem>
	{
		public int Compare(ShareBossItem param1, ShareBossItem param2)
		{
			bool canwarOne = param1.GetisCanWar();
			bool canwarTwo = param2.GetisCanWar();

			// Items that can fight sort after items that cannot; items in the same state are equal.
			if (canwarOne == canwarTwo)
			{
				return 0;
			}
			else if (canwarOne == true && canwarTwo == false)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
	}
	enum ShareBossItemType
	{
		MyOpenBoss,
		FriendOpenBoss,
	}

	TextMesh bossName;                  // 보스 이름
	TextMesh remainTime;                // 남은 시간
	TextMesh requestUser;               // 소환자
	UITexture guardianIcon;             // 수호신 아이콘
	UISprite background;                // 배경
	UILabel hpLabel;                    // 체력 레이블
	UISprite hpBar;                     // 체력바
	/// <summary>
	/// Recorded once in SettingPrefabs. Every HP bar scale is computed as a fraction of this x, so
	/// it must be the bar's unshrunk scale.
	/// </summary>
	Vector3 hpBarOriginalSize;          // 체력바 원래 크기
	/// <summary>
	/// Guards SettingPrefabs so it runs only once per instance. It adds a UITexture component and
	/// records the bar's original scale, and neither step should repeat.
	/// </summary>
	bool isSettingPrefabs = false;      // 프리팹 세팅
	
	/// <summary>
	/// The guild paths rewrite this button's SendMessageParent.functionName to choose what a press
	/// does.
	/// </summary>
	GameObject btnEnter;
	GameObject btnEnterIcon;
	GameObject btnGuildEnterIcon;
	GHLocalize summonText;

	GameObject guildIcon;


	GameObject go;
	/// <summary>
	/// MessageEnter reads this to decide whether the info window gets the player's own raid record
	/// or one rebuilt from a friend's shared record.
	/// </summary>
	ShareBossItemType shareBossItemType;

	CBossRaidInfo boss;                             // 보스 정보
	CBossRaidSharedInfo bossRaidSharedInfo;         // 친구가 연 보스 정보
	CBossRaidOpenedInfo bossRaidOpenedInfo;         // 내가 연 보스 정보

	/// <summary>
	/// Returns true once Awake has stored the GameObject reference in go, and false before that.
	/// </summary>
	public bool IsDestroy()
	{
		if (go != null)
			return true;

		return false;
	}

	
	/// <summary>
	/// 현재 소환중인 보스의 오픈시간
	/// </summary>
	public static DateTime currentRaidBossOpenedTime = new DateTime();


	void Awake()
	{
		go = gameObject;
	}

	/// <summary>
	/// Looks up widgets by child path under this transform, so the prefab must contain every named
	/// child. GuardianIcon gets a new UITexture from AddComponent rather than from a lookup.
	/// </summary>
	void SettingPrefabs()
	{
		bossName = transform.FindChild("BossName").GetComponent<TextMesh>();
		remainTime = transform.FindChild("RemainTime").GetComponent<TextMesh>();
		requestUser = transform.FindChild("RequestUser").GetComponent<TextMesh>();
		guardianIcon = transform.FindChild("GuardianIcon").gameObject.AddComponent<UITexture>();
		background = transform.FindChild("Background").GetComponent<UISprite>();
		hpLabel = transform.FindChild("HP/HpLabel").GetComponent<UILabel>();
		hpBar = transform.FindChild("HP/HpBar").GetComponent<UISprite>();
		hpBarOriginalSize = hpBar.transform.localScale;
		btnEnter = transform.FindChild("BtnEnter").gameObject;
		btnEnterIcon = transform.FindChild("BtnEnter/StartIcon").gameObject;
		btnGuildEnterIcon = transform.FindChild("BtnEnter/StartGuildIcon").gameObject;
		summonText = transform.FindChild("BtnEnter/SummonText").GetComponent<GHLocalize>();

		guildIcon = transform.FindChild("GuildIcon").gameObject;
	}

	// 친구가 연 보스 정보로 초기화
	internal void Init(CBossRaidInfo _boss,
		string openUserNickname,
		DateTime openedTime,
		DateTime endTime,
		CBossRaidSharedInfo bossRaidSharedInfo)
	{
		shareBossItemType = ShareBossItemType.FriendOpenBoss;
		boss = _boss;
		this.bossRaidSharedInfo = bossRaidSharedInfo;

		var attribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];

		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		bossName.text = GetLoc.Get(attribute.Name);
		requestUser.text = string.Format(GetLoc.Get("ShareBossItem_RequestUser_Friend"), openUserNickname);
		// The n0 format prints group separators and no decimals, so 12000 shows as 12,000 in
		// cultures that use commas.
		hpLabel.text = string.Format("{0:n0} / {1:n0}", bossRaidSharedInfo.nNowHP, (float)boss.m_BossHP);
		// Clamps current HP to the boss maximum so the bar never grows past its original width.
		// With a maximum of 12000, a current HP of 3000 scales x to 0.25 of the original, and
		// 15000 caps at 1.0.
		float ratioHpLength =
			(float)bossRaidSharedInfo.nNowHP <= boss.m_BossHP ?
			(float)bossRaidSharedInfo.nNowHP : boss.m_BossHP;
		hpBar.transform.localScale = new Vector3(ratioHpLength / (float)boss.m_BossHP
			* hpBarOriginalSize.x, hpBarOriginalSize.y, hpBarOriginalSize.z);

		guardianIcon.mainTexture = TG.GetIcon(attribute.IconIndex);
		background.spriteName = "boxAA";
		guardianIcon.shader = StagePropertie.AlphaTest;
		remainTime.text = string.Empty;

		StagePropertie.RegisteUnload(this);
		// Stopping first leaves only one countdown running when an entry is initialized again,
		// since RefreshRemainTime loops until its end time.
		StopAllCoroutines();
		StartCoroutine(RefreshRemainTime(openedTime, endTime));

		if (btnEnter != null)
			btnEnter.gameObject.SetActive(true);
	}



	// 내가 연 보스 정보로 초기화
	internal void Init(CBossRaidInfo _boss, CBossRaidOpenedInfo bossRaidOpenedInfo, bool _guildRaid = false)
	{
		// Stored so that MessageEnter can later choose the guild branch.
		isGuildRaid = _guildRaid;
		shareBossItemType = ShareBossItemType.MyOpenBoss;
		boss = _boss;
		this.bossRaidOpenedInfo = bossRaidOpenedInfo;

		var attribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];

		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		bossName.text = GetLoc.Get(attribute.Name);

		if (!isGuildRaid)
		{
			requestUser.text = GetLoc.Get("ShareBossItem_RequestUser_My");
		}
		else
		{
			requestUser.text = string.Format("<color=#c1a169>{0}</color>", GetLoc.Get("_길드_레이드"));
		}

		hpLabel.text = string.Format("{0:n0} / {1:n0}", bossRaidOpenedInfo.nNowHP, (float)boss.m_BossHP);
		float ratioHpLength =
			(float)bossRaidOpenedInfo.nNowHP <= boss.m_BossHP ?
			(float)bossRaidOpenedInfo.nNowHP : boss.m_BossHP;
		hpBar.transform.localScale = new Vector3(ratioHpLength / (float)boss.m_BossHP
			* hpBarOriginalSize.x, hpBarOriginalSize.y, hpBarOriginalSize.z);

		guardianIcon.mainTexture = TG.GetIcon(attribute.IconIndex);
		guardianIcon.shader = StagePropertie.AlphaTest;
		background.spriteName = "boxC";
		remainTime.text = string.Empty;

		StagePropertie.RegisteUnload(this);

		StopAllCoroutines();
		// The server's open and close times are converted from system-time structs before the
		// countdown starts.
		StartCoroutine(
			RefreshRemainTime(
				TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stOpenTime),
				TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stCloseTime)));

		if (btnEnter != null)
			btnEnter.gameObject.SetActive(true);
	}

	/// <summary>
	/// 남은 시간 갱신
	/// </summary>
	IEnumerator RefreshRemainTime(DateTime openedTime, DateTime endTime, bool IsGuildBoss = false)
	{
		// Moves the text back to the countdown layout, because the guild paths move remainTime
		// elsewhere to show the point cost.
		if (remainTime != null)
		{
			remainTime.transform.localPosition = new Vector3(-106f, -11f, -160f);
		}

		// This static field is shared by all entries, so it holds the open time of whichever
		// countdown or guild entry set it last.
		currentRaidBossOpenedTime = openedTime;

		// 입력 받은 시간이 같을 경우 보스 체류시간 고정
		DateTime dtEndTime;
		// For example, an open time and an end time both at 10:00 give an end of 12:00.
		if (openedTime == endTime)
			dtEndTime = openedTime.AddHours(2);
		else
			dtEndTime = endTime;




		// If the span is already zero or negative, the loop is skipped and expiry handling runs at
		// once.
		TimeSpan span = dtEndTime - GHGlobal.GetCurrentRealDateTime();

		while (span.Ticks > 0)
		{
			// With 1 day 3 h 5 min left, the text shows the day count plus 03:05. With 3 h 5 min
			// left, it shows only 03:05. Seconds are never shown, although the text is redrawn
			// every second.
			if (span.Days > 0)
			{
				remainTime.text = string.Format(
				"<color=#c1a169>{0}</color> <color=#72ff00>{1}{2} {3:d2}:{4:d2}</color>",
				GetLoc.Get("남은_시간"), span.Days, GetLoc.Get("일"), span.Hours, span.Minutes);
			}
			else
			{
				remainTime.text = string.Format(
					"<color=#c1a169>{0}</color> <color=#72ff00>{1:d2}:{2:d2}</color>",
					GetLoc.Get("남은_시간"), span.Hours, span.Minutes);
			}

			yield return new WaitForSeconds(1.0f);
			span = dtEndTime - GHGlobal.GetCurrentRealDateTime();
		}

		// Guild bosses ask BossRaidInfo to rebuild the guild list. Other entries mark themselves
		// expired and deactivate their GameObject, which also stops this coroutine.
		if (IsGuildBoss == true)
		{
			GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.RefreshGuildBossList();
		}
		else
		{
			Debug.Log("시간 다 되었음, 목록에서 지움");
			isEndRemainTime = true;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns "0" after the countdown has expired. Otherwise it returns the rich-text countdown or
	/// guild-point text currently shown.
	/// </summary>
	public string GetRemainTime()
	{
		if (isEndRemainTime)
		{
			return "0";
		}

		return remainTime.text;
	}



	bool isGuildRaid = false;




	bool isEndRemainTime = false;

	/// <summary>
	/// Set to true only in the OPEN case of InitRaidBoss. CanWarComparer orders entries by this
	/// value.
	/// </summary>
	bool isCanWar = false;
	/// <summary>
	/// Set only by the InitRaidBoss overload for a boss with no opened record. MessageGuildRaidOpen
	/// falls back to it when bossRaidOpenedInfo is null.
	/// </summary>
	CBossRaidInfo bossRaidNotOpenedInfo;
	/// <summary>
	/// The guild points needed to summon. The value is shown in remainTime and passed to
	/// InitGuildRaidOpen.
	/// </summary>
	int nNeedGuildPoint;




	// 보스 참가하기 버튼 눌렀을 때, 보스 정보 창 띄움
	void MessageEnter()
	{
		// Publishes the selected raid in GHGlobal.bossRaidOpened. A friend's raid has no
		// opened-info record, so one is built from the shared record with bIsShared set to true.
		GHGlobal.bossRaidOpened = shareBossItemType != ShareBossItemType.FriendOpenBoss ? bossRaidOpenedInfo : new CBossRaidOpenedInfo {
			eidBossRaid = bossRaidSharedInfo.eidBossRaid, stOpenTime = bossRaidSharedInfo.stOpenTime, stCloseTime = bossRaidSharedInfo.stCloseTime,
			nNowHP = bossRaidSharedInfo.nNowHP, bIsShared = true, sBossRaidType = bossRaidSharedInfo.sBossRaidType };
		// The third Init argument identifies the raid's owner: the friend's eidOpenUser, the
		// player's own UserUID, or, in the guild branch, the guild's eidGuild.
		if (!isGuildRaid)
		{
			if (shareBossItemType == ShareBossItemType.FriendOpenBoss)
				GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.
					Init(boss, bossRaidSharedInfo.nNowHP, (int)bossRaidSharedInfo.eidOpenUser, this);
			else
				GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.Init(boss, bossRaidOpenedInfo.nNowHP, (int)GHGlobal.UserUID, this);
		}
		else
		{
			// Points the shared open time at this guild raid before its info window opens.
			currentRaidBossOpenedTime = TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stOpenTime);

			GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.
				Init(boss, bossRaidOpenedInfo.nNowHP, (int)GuildManager.instance.UserGuildInfo.eidGuild, this, true);
		}
	}

	/// <summary>
	/// Slots stay fixed while entries move between them. For example, A (can fight, slot 0) and B
	/// (cannot fight, slot 1) sort to B then A, so B takes slot 0 and A takes slot 1.
	/// </summary>
	public void SortShareBossItemGuildBoss()
	{
		var canWarComparer = new CanWarComparer();
		List<Vector3> positions = new List<Vector3>();
		foreach (ShareBossItem item in shareBossItems)
			positions.Add(item.transform.localPosition);
		shareBossItems.Sort(canWarComparer);
		for (int i = 0; i < shareBossItems.Count; i++)
			shareBossItems[i].transform.localPosition = positions[i];
	}

	public bool GetisCanWar()
	{
		return isCanWar;
	}


	// 보스 레이드가 열렸을 경우 Init
	internal void InitRaidBoss(CBossRaidInfo _boss, CBossRaidOpenedInfo _bossRaidOpenedInfo, bool _guildRaid = false)
	{
		// This overload registers the entry and stops coroutines before it binds the widgets. The
		// state switch below sets the button target, the label layout and the countdown that runs.
		StagePropertie.RegisteUnload(this);
		StopAllCoroutines();

		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		shareBossItemType = ShareBossItemType.MyOpenBoss;
		isGuildRaid = _guildRaid;
		boss = _boss;
		bossRaidOpenedInfo = _bossRaidOpenedInfo;
		nNeedGuildPoint = _boss.m_NeedGuildPoint;

		var attribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];

		guildIcon.SetActive(false);

		remainTime.text = string.Empty;
		bossName.text = GetLoc.Get(attribute.Name);
		requestUser.text = string.Format("<color=#c1a169>{0}</color>", GetLoc.Get("_길드_레이드"));
		hpLabel.text = string.Format("{0:n0} / {1:n0}", bossRaidOpenedInfo.nNowHP, (float)boss.m_BossHP);

		float ratioHpLength =
			(float)bossRaidOpenedInfo.nNowHP <= boss.m_BossHP ?
			(float)bossRaidOpenedInfo.nNowHP : boss.m_BossHP;

		hpBar.transform.localScale = new Vector3(ratioHpLength / (float)boss.m_BossHP
			* hpBarOriginalSize.x, hpBarOriginalSize.y, hpBarOriginalSize.z);
		guardianIcon.mainTexture = TG.GetIcon(attribute.IconIndex);
		guardianIcon.shader = StagePropertie.AlphaTest;

		// nState is cast directly to the enum. A value outside the listed cases matches nothing,
		// so the button wiring and isCanWar keep whatever values earlier calls left.
		BOSS_RAID_STATE state = (BOSS_RAID_STATE)bossRaidOpenedInfo.nState;
		SendMessageParent tempMessageBtn;
		switch (state)
		{
			// Summoning is possible here. The button is rewired to MessageGuildRaidOpen and shown
			// only to MASTER or OPERATE members, and remainTime is moved and resized to show the
			// guild-point cost.
			case BOSS_RAID_STATE.BOSS_RAID_STATE_NONE:
				btnEnterIcon.SetActive(false);
				btnGuildEnterIcon.SetActive(true);
				summonText.gameObject.SetActive(true);

				tempMessageBtn = transform.FindChild("BtnEnter").GetComponent<SendMessageParent>();
				tempMessageBtn.functionName = "MessageGuildRaidOpen";

				if (GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.MASTER
					|| GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.OPERATE)
				{
					btnEnter.gameObject.SetActive(true);
				}
				else
				{
					btnEnter.gameObject.SetActive(false);
				}

				guildIcon.SetActive(true);

				remainTime.text = string.Format("{0:n0}", nNeedGuildPoint);
				remainTime.transform.localPosition = new Vector3(-58f, -16f, -10f);
				remainTime.fontSize = 18;

				break;

			case BOSS_RAID_STATE.BOSS_RAID_STATE_OPEN:
				guildIcon.SetActive(false);
				background.spriteName = "boxC";
				isCanWar = true;
				// Passing true makes the countdown rebuild the guild boss list on expiry instead
				// of hiding this entry.
				StartCoroutine(
					RefreshRemainTime(
						TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stOpenTime),
						TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stCloseTime), true));
				break;

			case BOSS_RAID_STATE.BOSS_RAID_STATE_CALCULATE:
			// Both states rewire the button to the clear history. They count down to stCloseTime
			// through ShowAbleOpenBossTime, which also hides the HP bar.
			case BOSS_RAID_STATE.BOSS_RAID_STATE_CLOSE:
				isCanWar = false;
				background.spriteName = "boxAA";
				btnEnterIcon.SetActive(false);
				btnGuildEnterIcon.SetActive(true);
				summonText.gameObject.SetActive(true);
				tempMessageBtn = transform.FindChild("BtnEnter").GetComponent<SendMessageParent>();
				tempMessageBtn.functionName = "MessageShowGuildRaidResult";

				if (state == BOSS_RAID_STATE.BOSS_RAID_STATE_CALCULATE)
					remainTime.text = GetLoc.Get("정산중");
				else if (state == BOSS_RAID_STATE.BOSS_RAID_STATE_CLOSE)
					remainTime.text = GetLoc.Get("재소환가능시간까지");

				remainTime.transform.localPosition = new Vector3(-105f, -10f, -10f);
				remainTime.fontSize = 16;

				StartCoroutine(
					ShowAbleOpenBossTime(
						TG.GetDateTimeFromSystemTime(bossRaidOpenedInfo.stCloseTime)));

				break;
		}

		// Registers the entry so that SortShareBossItemGuildBoss can reorder it.
		if (!shareBossItems.Contains(this))
			shareBossItems.Add(this);
	}

	/// <summary>
	/// Chosen by overload resolution when the boss has only its CBossRaidInfo record. The entry
	/// always ends in the summon-button layout with the guild-point cost shown and isCanWar false.
	/// </summary>
	internal void InitRaidBoss(CBossRaidInfo _boss, CBossRaidInfo _bossRaidNotOpenedInfo, bool _guildRaid = false)
	{

		nNeedGuildPoint = _boss.m_NeedGuildPoint;

		isGuildRaid = _guildRaid;

		shareBossItemType = ShareBossItemType.MyOpenBoss;
		boss = _boss;
		bossRaidNotOpenedInfo = _bossRaidNotOpenedInfo;

		var attribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];

		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		guildIcon.SetActive(true);

		bossName.text = GetLoc.Get(attribute.Name);
		requestUser.text = string.Format("<color=#c1a169>{0}</color>", GetLoc.Get("_길드_레이드"));
		hpLabel.text = string.Format("{0:n0} / {1:n0}", _bossRaidNotOpenedInfo.m_BossHP, (float)boss.m_BossHP);
		float ratioHpLength =
			(float)_bossRaidNotOpenedInfo.m_BossHP <= boss.m_BossHP ?
			(float)_bossRaidNotOpenedInfo.m_BossHP : boss.m_BossHP;
		hpBar.transform.localScale = new Vector3(ratioHpLength / (float)boss.m_BossHP
			* hpBarOriginalSize.x, hpBarOriginalSize.y, hpBarOriginalSize.z);

		guardianIcon.mainTexture = TG.GetIcon(attribute.IconIndex);
		guardianIcon.shader = StagePropertie.AlphaTest;
		background.spriteName = "boxAA";
		remainTime.text = string.Empty;

		StagePropertie.RegisteUnload(this);
		StopAllCoroutines();
		// This overwrites the empty text set above, so the point cost is what remains displayed.
		remainTime.text = string.Format("{0:n0}", nNeedGuildPoint);
		remainTime.transform.localPosition = new Vector3(-58f, -16f, -10f);

		btnEnterIcon.SetActive(false);
		btnGuildEnterIcon.SetActive(true);
		summonText.gameObject.SetActive(true);

		SendMessageParent tempMessageBtn = transform.FindChild("BtnEnter").GetComponent<SendMessageParent>();
		tempMessageBtn.functionName = "MessageGuildRaidOpen";

		if (GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.MASTER
			|| GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.OPERATE)
		{
			btnEnter.gameObject.SetActive(true);
		}
		else
		{
			btnEnter.gameObject.SetActive(false);
		}

		isCanWar = false;

		if (!shareBossItems.Contains(this))
			shareBossItems.Add(this);
	}


	/// <summary>
	/// Counts down to ableTime once a second in hpLabel, then acts on the raid state: CALCULATE
	/// rebuilds the guild list, and CLOSE returns the entry to the summon layout.
	/// </summary>
	private IEnumerator ShowAbleOpenBossTime(DateTime ableTime)
	{
		// A zero scale hides the HP bar while hpLabel shows the timer.
		hpBar.transform.localScale = new Vector3(0, 0, 0);

		summonText.key = GetLoc.Get("_결과");

		DateTime dtNow;
		TimeSpan spanToAbleTime;

		dtNow = GHGlobal.GetCurrentRealDateTime();
		spanToAbleTime = ableTime - dtNow;

		while (spanToAbleTime.TotalMilliseconds > 0.0)
		{
			// The span is recomputed before drawing, so the last pass can draw a value at or just
			// past zero before the loop ends.
			dtNow = GHGlobal.GetCurrentRealDateTime();
			spanToAbleTime = ableTime - dtNow;

			if (bossRaidOpenedInfo.nState == (int)BOSS_RAID_STATE.BOSS_RAID_STATE_CALCULATE)
			{
				// Minutes and Seconds are TimeSpan components. With 1 h 2 min 3 s left, this
				// branch shows 02:03, while the CLOSE branch below shows 01:02:03.
				hpLabel.text = string.Format("{0:00}:{1:00}", spanToAbleTime.Minutes, spanToAbleTime.Seconds);
			}
			else if (bossRaidOpenedInfo.nState == (int)BOSS_RAID_STATE.BOSS_RAID_STATE_CLOSE)
			{
				hpLabel.text = string.
					Format("{0:00}:{1:00}:{2:00}", spanToAbleTime.Hours, spanToAbleTime.Minutes, spanToAbleTime.Seconds);
			}

			yield return new WaitForSeconds(1.0f);
		}

		if (bossRaidOpenedInfo.nState == (int)BOSS_RAID_STATE.BOSS_RAID_STATE_CALCULATE)
		{
			GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.RefreshGuildBossList();
			yield break;
		}
		else if (bossRaidOpenedInfo.nState == (int)BOSS_RAID_STATE.BOSS_RAID_STATE_CLOSE)
		{
			// The wait is over, so the entry returns to the summon layout. HP is reset locally to
			// the boss maximum, the bar goes back to full scale, and the button is rewired to
			// MessageGuildRaidOpen for MASTER or OPERATE members.
			summonText.gameObject.SetActive(false);
			summonText.key = GetLoc.Get("소환");

			btnEnterIcon.SetActive(false);
			btnGuildEnterIcon.SetActive(true);
			summonText.gameObject.SetActive(true);

			SendMessageParent tempMessageBtn = transform.FindChild("BtnEnter").GetComponent<SendMessageParent>();
			tempMessageBtn.functionName = "MessageGuildRaidOpen";

			bossRaidOpenedInfo.nNowHP = boss.m_BossHP;
			// One argument fills both placeholders, so the label reads maximum / maximum.
			hpLabel.text = string.Format("{0:n0} / {0:n0}", (float)boss.m_BossHP);

			hpBar.transform.localScale = new Vector3(hpBarOriginalSize.x, hpBarOriginalSize.y, hpBarOriginalSize.z);

			if (GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.MASTER
				|| GuildManager.instance.UserGuildInfo.nClass == (byte)GUILD_CLASS.OPERATE)
			{
				btnEnter.gameObject.SetActive(true);
			}
			else
			{
				btnEnter.gameObject.SetActive(false);
			}

			yield break;
		}

		yield break;
	}


	/// <summary>
	/// Reached by name through the functionName strings set above, so renaming this method requires
	/// changing those strings. The opened record takes precedence, and if neither record is set, a
	/// press does nothing.
	/// </summary>
	void MessageGuildRaidOpen()
	{
		if (bossRaidOpenedInfo != null)
		{
			GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.
						InitGuildRaidOpen(boss, bossRaidOpenedInfo.nNowHP, (int)GuildManager.instance.UserGuildInfo.eidGuild, this, true, nNeedGuildPoint);
		}
		else if (bossRaidNotOpenedInfo != null)
		{
			GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.

			   InitGuildRaidOpen(boss, bossRaidNotOpenedInfo.m_BossHP, (int)GuildManager.instance.UserGuildInfo.eidGuild, this, true, nNeedGuildPoint);
		}
	}

	void MessageShowGuildRaidResult()
	{
		// Does nothing unless the BossRaidInfo singleton is already initialized.
		if (GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.IsInitInstance)
		{
			GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.ShowBossClearHistory(boss);
		}
	}

	/// <summary>
	/// These values are compared with nState as plain integers, so their order matters.
	/// </summary>
	enum BOSS_RAID_STATE
	{
		BOSS_RAID_STATE_NONE = 0,			// 소환이 가능함
		BOSS_RAID_STATE_OPEN,				// 소환이 되어 레이드 활성화
		BOSS_RAID_STATE_CALCULATE,			// 레이드는 활성화 중이지만 만족치 못하여 레이드 결과만 처리 중
		BOSS_RAID_STATE_CLOSE,				// 소환 되었지만 모두 마무리 되어 재소환이 일정 시간 필요할 경우.
	}

}
