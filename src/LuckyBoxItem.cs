/*
 * Runs one entry of the lucky box list. InitAttribute fills it from a LuckyBoxAttribute, and
 * InitAttributeEventGacha fills it from an event CGachaMain: each chooses the texts, the price or
 * ticket count, the icons and which open button is shown. A tap goes through OpenBox or
 * OpenEventBox. These check inventory room, ticket ownership and remaining uses, then show a
 * confirm dialog whose callback either offers the currency shop or sends the request through
 * SendOpenGachaEvent or SendOpenEventGachaEvent. The on-going flag on the LuckyBox singleton is
 * shared by all of them: each open method refuses to start while it is set, then sets it, and the
 * early exits and No answers shown here clear it. luckyBoxAttribute, boxType and the tempCost
 * field carry state from the Init call and OpenBox into the later callbacks, so an Init method
 * must run before any open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using Data;

public class LuckyBoxItem : MonoBehaviour {
	/// <summary>
	/// Found lazily under "scale/Name" by either Init method, so it stays null until one of them
	/// has run.
	/// </summary>
	private UILabel boxName;
	public TextMesh explanation;
	public TextMesh explanationAdd;
	public UILabel cost;
	public UITexture cashTypeIcon;
	public GameObject btnPreView;
	public GameObject btnOpen;
	public GameObject btnDiscountOpen;
	public UILabel originalCost;
	public UILabel discountCost;
	public TextMesh useCount;
	public TextMesh discountPeriod;
	/// <summary>
	/// Fetched or added by SetDiscountPrice on the discount button, so it is set only once a
	/// discount window has been shown.
	/// </summary>
	private UITexture disCountText;
	/// <summary>
	/// Box model shown beside the text. LoadIconCo destroys the previous one before it instantiates
	/// a new one, so running InitAttribute again replaces the model instead of stacking a second
	/// copy.
	/// </summary>
	private GameObject iconPrefab;
	/// <summary>
	/// For normal boxes this is luckyBoxAttribute.Index cast to the enum; event entries force
	/// LuckyBoxType.Event. It decides between item and guardian handling in OpenBox and
	/// SendOpenGachaEvent.
	/// </summary>
	public LuckyBoxType boxType;

	//티켓 사용 가능시 사용.
	private int useableTicketItemID;
	/// <summary>
	/// Set only by InitAttribute. OpenBox, its callbacks, MoveCashShowCB and MessagePreviewItem all
	/// read it, so they depend on InitAttribute having run first.
	/// </summary>
	private GlobalData.LuckyBoxAttribute luckyBoxAttribute;

	/// <summary>
	/// Reset to false by InitAttribute. When true, OpenBox halves the base price with integer
	/// division, so 301 becomes 150, before the level cost table may replace that price for item
	/// boxes.
	/// </summary>
	private bool is50psercentSail;
	[HideInInspector]
	public bool isUseableTicket;

	//이벤트 뽑기.
	private CGachaMain eventBoxAttribute;
	/// <summary>
	/// UITexture added to the "EventIcon" child on the first event init. The image download fills
	/// it, and the scroll effect is parented under it.
	/// </summary>
	private UITexture eventIcon;
	/// <summary>
	/// Particle system kept from the summon effect prefab. A non-null value stops
	/// InitAttributeEventGacha from loading the effect a second time.
	/// </summary>
	private ParticleSystem EffectPrefab;

	//1. 티켓을 가지고 있는경우 현재화면을 닫고 뽑힌 아이템을 보여준다.
	//2. 티켓이 없을 때 사용 코스트보다 가진 재화가 많으면 확인창을 띄우고 박스를 개봉한다.
	//3. 코스트보다 가진 재화가 적으면 확인창을 띄우고 재화를 구매하는 UI를 띄운다.
	//4. 구매된 재화로 다시 구매를 누르면 박스를 개봉한다.
	//5. 뽑힌 아이템을 보여준다.
	
	private int tempCost;

	/// <summary>
	/// Filled by OpenBox for the confirm dialog's title and body. tempCost, declared above, is also
	/// set in OpenBox and is read later by OpenBoxUseGoldOrCashCB and SendOpenGachaEvent.
	/// </summary>
	private string stringBoxName;
	private string cashName;
	
	private IEnumerator Start() {
		while (!BundleManager.LoadComplete) {
			yield return null;
		}
	}

	/// <summary>
	/// Fills the entry for a normal box. Any exception is caught and logged, so a failed lookup
	/// leaves the entry partly filled and does not propagate to the caller.
	/// </summary>
	public void InitAttribute(GlobalData.LuckyBoxAttribute _luckyBoxAttribute) {
		try {
			if (transform == null) {
				return;
			}
			if (boxName == null) boxName = transform.FindChild("scale/Name").GetComponent<UILabel>();

			luckyBoxAttribute = _luckyBoxAttribute;
			boxType = (LuckyBoxType)luckyBoxAttribute.Index;

			// The ticket that can pay for this box type. TicketCheck, the icon choice and the cost
			// label all use it.
			useableTicketItemID = DataType.GetUseableLuckyboxTicketItemID(boxType);

			isUseableTicket = TicketCheck();
			// Starts with the discount button hidden; normal boxes never turn it back on in this
			// method.
			btnDiscountOpen.SetActive(false);
			is50psercentSail = false;

			if (cashTypeIcon == null) {
				cashTypeIcon = transform.FindChild("BtnOpen/CashTypeIcon").gameObject.AddComponent<UITexture>();
				cashTypeIcon.shader = StagePropertie.AlphaTest;
			}

			string cashTypeName;

			//티켓 존재하면 갯수 표시
			int output;
			// With a ticket, the icon is the ticket item's icon and the price is a placeholder 1,
			// which the owned ticket count replaces further down.
			if (isUseableTicket) {
				cashTypeName = GlobalData.instance.itemAttributesMap[useableTicketItemID].IconIndex;
				output = 1;
			} else {
				cashTypeName = StringConverter.ConvertCashTypeToString(luckyBoxAttribute.CashType);
				output = luckyBoxAttribute.Price;
				btnOpen.SetActive(true);
				btnDiscountOpen.SetActive(false);

				// Item boxes are priced by the level of the starting character's class: each of
				// the four item types reads its own column of costAttributeMap. Other types keep
				// luckyBoxAttribute.Price.
				int level = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level;
				if (!GlobalData.instance.costAttributeMap.ContainsKey(level)) {
					Debug.LogWarning(level);
				}
				switch (boxType) {
				case LuckyBoxType.CharacterItemNormal:
					output = GlobalData.instance.costAttributeMap[level].ItemGachaCost; break;
				case LuckyBoxType.WeaponCash:
					output = GlobalData.instance.costAttributeMap[level].WeaponGachaCost; break;
				case LuckyBoxType.ArmorCash:
					output = GlobalData.instance.costAttributeMap[level].ArmorGachaCost; break;
				case LuckyBoxType.AccessoryCash:
					output = GlobalData.instance.costAttributeMap[level].AccessoryGachaCost; break;
				default: break;
				}
			}
			
			//로컬라이즈 - 이름, 설명
			if (TutorialProcess.instance != null
			    && TutorialProcess.instance.currentStep.Index <= 2600
				&& luckyBoxAttribute.Index == 1) {
				// Box Index 1 shows the tutorial reward name and text while the tutorial step
				// index is at most 2600.
				boxName.text = GetLoc.Get("튜토리얼 보상 가챠");
				explanation.text = GetLoc.Get("튜토리얼 보상 가챠_설명");
			} else {
				boxName.text = GetLoc.Get(luckyBoxAttribute.Name);
				explanation.text = GetLoc.Get(luckyBoxAttribute.Explanation);
			}

			//get userGacha
			if (luckyBoxAttribute.Index == 1 && GHGlobal.instance.userInfo.guardianCashGachaBuyCount > 0) {
				// Once box 1 has been bought with crystals at least once, a non-empty premium
				// gacha description replaces the localized one. OpenBoxUseGoldOrCashCB is what
				// raises that count.
				if (GHGlobal.PremiumGacha != null && !string.IsNullOrEmpty(GHGlobal.PremiumGacha.m_Description))
					explanation.text = GHGlobal.PremiumGacha.m_Description;
			}
			
			// Item level range for the preview line, clamped to 1..50. For example, level 10 with
			// a config min of 3 and max of 5 gives 7 ~ 15, and level 2 with min 3 gives -1, which
			// is raised to 1.
			int minLv = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level - (int)GlobalData.instance.configDataMap["LuckyBoxShowMinLevel"];
			if (minLv < 1) {
				minLv = 1;
			}
			int maxLv = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level + (int)GlobalData.instance.configDataMap["LuckyBoxShowMaxLevel"];
			if (maxLv > 50) {
				maxLv = 50;
			}

			if (luckyBoxAttribute.IsPreview) {
				string classString = StringConverter.ConvertToClassString(GHGlobal.instance.userInfo.startCharacterClassType);
				explanationAdd.text = string.Format("{0} {1} {2} ～ {3} {4}", classString, GetLoc.Get("아이템"), minLv, maxLv, GetLoc.Get("레벨"));
			} else {
				// With no extra line, the extra text is cleared and the name label goes to a fixed
				// position. InitAttributeEventGacha uses the same position when it has no period
				// to show.
				boxName.transform.localPosition = new Vector3(-242, 24, -160);
				explanationAdd.text = string.Empty;
			}

			if (!this.gameObject.activeSelf)
				this.gameObject.SetActive(true);

			// The icon load runs on BundleManager's own instance rather than on this entry.
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(cashTypeIcon, cashTypeName, StagePropertie.AlphaTest, false));

			// Thousands separators follow the current culture, so 12000 shows as "12,000" under an
			// English culture.
			cost.text = string.Format("{0:n0}", output);

			// An owned ticket replaces the price with the ticket count, so 3 tickets shows "3".
			if (GHGlobal.instance.IshaveItem(useableTicketItemID)) {
				int haveItemCount = GHGlobal.instance.isHadItemCount(useableTicketItemID);
				cost.text = string.Format("{0}", haveItemCount);
			}

			this.gameObject.SetActive(true);
			// This coroutine runs on this entry, which the SetActive call above guarantees is
			// active; Unity cannot start a coroutine on an inactive object.
			StartCoroutine(LoadIconCo(luckyBoxAttribute));
		} catch (Exception e) {
			Debug.LogError(string.Format("L 51 , {0}", e.Message));
		}

	}

	/// <summary>
	/// Waits until the prefab's bundle is ready, then loads and instantiates the prefab. It gives
	/// the copy this entry's layer so the same camera draws it, parents it under this entry, and
	/// applies one of two fixed transforms depending on IsPreview.
	/// </summary>
	private IEnumerator LoadIconCo(GlobalData.LuckyBoxAttribute luckyBoxAttribute) {
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(luckyBoxAttribute.PrefabName));

		UnityEngine.Object obj = BundleManager.Load(luckyBoxAttribute.PrefabName, typeof(GameObject));

		if (iconPrefab)
			UnityEngine.Object.Destroy(iconPrefab);
		iconPrefab = TG.Instantiate(obj) as GameObject;


		NGUITools.SetLayer(iconPrefab, gameObject.layer);
		iconPrefab.transform.parent = this.transform;

		if (luckyBoxAttribute.IsPreview) {
			iconPrefab.transform.localPosition = new Vector3(-320, -170, -100);
			iconPrefab.transform.localScale = new Vector3(140f, 140f, 140f);
			iconPrefab.transform.localRotation = Quaternion.Euler(5.6f, 216f, 4f);
		} else {
			iconPrefab.transform.localPosition = new Vector3(-338, 0, -100);
			iconPrefab.transform.localScale = new Vector3(20f, 20f, 1f);
			iconPrefab.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}

		// Non-preview boxes hide the preview button; nothing in this method shows it.
		if (!luckyBoxAttribute.IsPreview) {
			btnPreView.SetActive(false);
		}
	}
	

	/// <summary>
	/// Fills the entry for an event gacha. It reroutes both buttons to the event handlers, shows
	/// the title, period, use limit, crystal price and downloaded image, and swaps in the discount
	/// button while the event price window is open.
	/// </summary>
	public void InitAttributeEventGacha(CGachaMain eventBoxAttribute) {
		this.gameObject.SetActive(true);

		if (boxName == null) boxName = transform.FindChild("scale/Name").GetComponent<UILabel>();
		this.eventBoxAttribute = eventBoxAttribute;
		boxType = LuckyBoxType.Event;

		// These SendMessageParent targets are renamed further down, so taps reach
		// MessageOpenEventBox and MessagePreviewEventBox instead of the normal-box handlers.
		SendMessageParent tempOpenSendMessageParent = transform.FindChild("BtnOpen").GetComponent<SendMessageParent>();
		SendMessageParent tempPreviewSendMessageParent = transform.FindChild("BtnPreView").GetComponent<SendMessageParent>();

		if (cashTypeIcon == null) {
			cashTypeIcon = transform.FindChild("BtnOpen/CashTypeIcon").gameObject.AddComponent<UITexture>();
			cashTypeIcon.shader = StagePropertie.AlphaTest;
		}
		if (eventIcon == null) {
			eventIcon = transform.FindChild("EventIcon").gameObject.AddComponent<UITexture>();
			eventIcon.shader = StagePropertie.AlphaTest;
		}

		bool isFowarding = false;
		// When GetFowardingGachaMain finds a forwarded gacha for the next draw, that gacha
		// supplies the title, description, period, price, image and effect. The use limit still
		// comes from the original gacha.
		CGachaMain fowardingGanchaMain = GetFowardingGachaMain(eventBoxAttribute);
		CGachaMain tempEventBoxAttribute;
		if (fowardingGanchaMain != null) {
			tempEventBoxAttribute = fowardingGanchaMain;
			isFowarding = true;
		} else {
			tempEventBoxAttribute = eventBoxAttribute;
		}
		boxName.text = tempEventBoxAttribute.m_Title;
		explanation.text = tempEventBoxAttribute.m_Description;
		// Begin years before 2013 or end years after 2099 count as no period: the line is cleared
		// and the name label is moved. Otherwise both ends show as month/day hour:minute.
		if (tempEventBoxAttribute.m_BeginTime.wYear < 2013 || tempEventBoxAttribute.m_EndTime.wYear > 2099) {
			explanationAdd.text = string.Empty;
			boxName.transform.localPosition = new Vector3(-242, 24, -160);
		} else {
			explanationAdd.text = string.Format("{0} {1}/{2} {3:D2}:{4:D2} ～ {5}/{6} {7:D2}:{8:D2}",
			                                    GetLoc.Get("_기간"),
			                                    tempEventBoxAttribute.m_BeginTime.wMonth, tempEventBoxAttribute.m_BeginTime.wDay, tempEventBoxAttribute.m_BeginTime.wHour, tempEventBoxAttribute.m_BeginTime.wMinute,
			                                    tempEventBoxAttribute.m_EndTime.wMonth, tempEventBoxAttribute.m_EndTime.wDay, tempEventBoxAttribute.m_EndTime.wHour, tempEventBoxAttribute.m_EndTime.wMinute);
		}

		

		// Remaining uses are the limit minus the used count on the matching record. The loop has
		// no break, so the last matching record wins. For example, a limit of 5 with 2 used shows
		// "3 / 5".
		int readCount = 0;
		foreach (GACHA_INFO_CLIENT itemInfo in GHGlobal.EventGachaInfos) {
			if (itemInfo.eidGacha == eventBoxAttribute.m_UID) {
				readCount = eventBoxAttribute.m_LimitCount - itemInfo.nCount;
			}
		}
		// A zero limit shows no label. A positive remaining count is green; zero or less uses the
		// dimmer colour.
		if (eventBoxAttribute.m_LimitCount == 0) {
			useCount.text = string.Empty;
		} else if (readCount > 0) {
			useCount.text = string.Format("<color=#00ff00>{0} : {1} / {2}{3}</color>", GetLoc.Get("_이용한도"), readCount, eventBoxAttribute.m_LimitCount, GetLoc.Get("회"));
		} else {
			useCount.text = string.Format("<color=#988f72>{0} : {1} / {2}{3}</color>", GetLoc.Get("_이용한도"), readCount, eventBoxAttribute.m_LimitCount, GetLoc.Get("회"));
		}
		// Event entries are always priced in crystals, and the label shows the default price of
		// the gacha being displayed.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(cashTypeIcon, StringConverter.ConvertCashTypeToString(REWARD_TYPE.eREWARD_CRYSTAL), StagePropertie.AlphaTest, false));
		cost.text = string.Format("{0:n0}", tempEventBoxAttribute.m_Price_default);

		tempOpenSendMessageParent.functionName = "MessageOpenEventBox";
		tempPreviewSendMessageParent.functionName = "MessagePreviewEventBox";
		StartCoroutine(LoadEventIconCo(eventIcon, tempEventBoxAttribute.m_ImageURL));

		// The effect is loaded only when the displayed gacha has m_UseEffect set to 1 and none was
		// loaded before.
		if (EffectPrefab == null && tempEventBoxAttribute.m_UseEffect == 1) {
			StartCoroutine(InstantiateSummonScrollEffect());
		}


		// A forwarded gacha never gets the discount button. Otherwise the discount applies only
		// while the current real time is strictly between the event begin and end times.
		if (isFowarding) {
			btnOpen.SetActive(true);
			btnDiscountOpen.SetActive(false);
		} else { 
			//2. 희망 가격 한정 소환.
			if (TG.GetDateTimeFromSystemTime(tempEventBoxAttribute.m_EventBeginTime) < GHGlobal.GetCurrentRealDateTime()
				&& GHGlobal.GetCurrentRealDateTime() < TG.GetDateTimeFromSystemTime(tempEventBoxAttribute.m_EventEndTime)) {
				SetDiscountPrice(tempEventBoxAttribute.m_Price_default, tempEventBoxAttribute.m_Price_event);
				StartCoroutine(DiscountPeriodCo(tempEventBoxAttribute));
			} else {
				btnOpen.SetActive(true);
				btnDiscountOpen.SetActive(false);
			}
		}
		btnPreView.SetActive(false);
	}
	
	/// <summary>
	/// Loads the crystal summon effect and moves its "Particle System" child under eventIcon before
	/// destroying the rest of the prefab copy. Reparenting first is what keeps the particles alive
	/// through that Destroy.
	/// </summary>
	private IEnumerator InstantiateSummonScrollEffect() {
		string checkBundleName = "SummonScrollEffectCrystal";
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(checkBundleName));
		UnityEngine.Object obj = BundleManager.Load(checkBundleName);

		GameObject CrystalPrefab = TG.Instantiate(obj) as GameObject;
		EffectPrefab = CrystalPrefab.transform.FindChild("Particle System").GetComponent<ParticleSystem>();
		EffectPrefab.transform.parent = eventIcon.transform;
		EffectPrefab.transform.localPosition = new Vector3(0f, 0f, -1f);
		EffectPrefab.transform.localScale = new Vector3(1f, 5f, 1f);
		NGUITools.SetLayer(EffectPrefab.gameObject, gameObject.layer);
		UnityEngine.Object.Destroy(CrystalPrefab);
	}

	/// <summary>
	/// Recomputes the time left until the event ends once per second and writes the days, hours and
	/// minutes into the localized text. When no time is left it swaps back to the normal open
	/// button. If the event has already ended at the start, the buttons swap at once.
	/// </summary>
	private IEnumerator DiscountPeriodCo(CGachaMain eventBoxAttribute) {
		TimeSpan remainTime = TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventEndTime) - GHGlobal.GetCurrentRealDateTime();
		while (remainTime > TimeSpan.Zero) {
			remainTime = TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventEndTime) - GHGlobal.GetCurrentRealDateTime();
			discountPeriod.text = string.Format(GetLoc.Get("LuckyBoxItem_할인기간"), remainTime.Days, remainTime.Hours, remainTime.Minutes);
			yield return new WaitForSeconds(1.0f);
		}
		btnDiscountOpen.SetActive(false);
		btnOpen.SetActive(true);
	}


	/// <summary>
	/// Starts the download, then yields one frame at a time until a texture has been assigned to
	/// the icon.
	/// </summary>
	private IEnumerator LoadEventIconCo(UITexture eventIcon, string iconURL) {
		GHGlobal.DownLoadTexture(iconURL, eventIcon);
		while (eventIcon.mainTexture == null) {
			yield return null;
		}
	}

	/// <summary>
	/// Reads useableTicketItemID, so the result only means something after InitAttribute has set
	/// that field.
	/// </summary>
	public bool TicketCheck() {
		return GHGlobal.instance.IshaveItem(useableTicketItemID);
	}


	/// <summary>
	/// Calls OpenBox with isOneMore false, so the confirm dialog is shown.
	/// </summary>
	private void MessageOpenBox(){
		OpenBox();
	}

	private void ExtendItemInventory(string selectBtn) {
		GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.MessageExtend();
	}

	/// <summary>
	/// Closes the item result window only if it is shown, then opens the item sell menu.
	/// </summary>
	private void SellItem(string selectBtn) {
		//안열려 있을때 예외 처리추가
		if (GHSingleton<OpenItemBox, OpenItemBoxAttribute>.instance.gameObject.activeSelf) {
			GHSingleton<OpenItemBox, OpenItemBoxAttribute>.instance.CloseInfo();
		}
		MenuBtnUI.SetButton(MenuMainCastle.UIType.ItemSell, false);
	}

	private void ExtendGuardianInventory(string selectBtn) {
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.MessageExtend();
	}

	/// <summary>
	/// Closes the guardian result and lucky box windows before opening the guardian list in compose
	/// mode.
	/// </summary>
	private void EnchantGuardian(string selectBtn) {
		GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.MessageClose();
		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.MessageClose();
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0, MyGuardianList.ListType.ComposeInit);
	}

	/// <summary>
	/// Closes either window if it is active, then passes GuardianSellUI.Init to
	/// CrusadeFormationInit as its callback.
	/// </summary>
	private void SellGuardian(string selectBtn)
	{
		//안열려 있을때 예외 처리추가
		if (GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.gameObject.activeSelf)
		{
			GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.MessageClose();
		}
		if (GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.gameObject.activeSelf)
		{
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.MessageClose();
		}
		CrusaderModeManager.instance.CrusadeFormationInit(GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.Init);
	}

	/// <summary>
	/// Starts opening a normal box. isOneMore true skips the currency confirm and goes straight to
	/// payment; the ticket path always asks.
	/// </summary>
	public void OpenBox(bool isOneMore = false) {
		if (GHGlobal.ShowDebugLog) Debug.Log("OpenBox");

		// While another open is in progress, the tap is ignored. The flag is set just below and
		// cleared on every early return that follows.
		if (GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.GetIsOnGoing())
			return;
		GHGlobal.MemoryClear();

		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(true);

		// 인벤이 꽉찼을때 확장 확인창
		switch (boxType) {
		// The four item types check item inventory room; every other type checks guardian room.
		// Inventory is full once the count reaches the max, for example 100 of 100.
		case LuckyBoxType.WeaponCash:
		case LuckyBoxType.ArmorCash:
		case LuckyBoxType.AccessoryCash:
		case LuckyBoxType.CharacterItemNormal:
			if (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount())
			{
				GHSingleton<multipleChoice, multipleChoiceAttribute>.instance.Init2Button(
					GetLoc.Get("뽑기_타이틀_아이템인벤부족"), GetLoc.Get("뽑기_인벤부족"),
					GetLoc.Get("_확장"), "iconExtendSlot", ExtendItemInventory,
					GetLoc.Get("판매 하기"), "iconSell", SellItem);
				// Clearing the flag lets the player try again after extending the inventory or
				// selling.
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
				return;
			}
			break;
		default:
			if (GHGlobal.instance.userInfo.maxHaveGuardianCount <= GHGlobal.instance.guardianInfoMap.Count) {
				GHSingleton<multipleChoice, multipleChoiceAttribute>.instance.Init3Button(
					GetLoc.Get("뽑기_타이틀_가디언인벤부족"), GetLoc.Get("뽑기_가디언인벤부족"),
					GetLoc.Get("_확장"), "iconExtendSlot", ExtendGuardianInventory,
					GetLoc.Get("강화 하기"), "iconUpgradeGuardian", EnchantGuardian,
					GetLoc.Get("판매 하기"), "iconDeleteGuardian", SellGuardian);
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
				return;
			}
			break;
		}

		

		//가지고 있는 아이템
		int haveItemID = 0;
		// An owned ticket always takes priority over currency. The ticket path sets tempCost
		// to 0, so SpendMoney later takes no currency.
		if (GHGlobal.instance.IshaveItem(useableTicketItemID)) {
			haveItemID = useableTicketItemID;
			tempCost = 0;
		}

		stringBoxName = luckyBoxAttribute.Name;

		//아이템을 가지고 있는지 ?
		if (haveItemID != 0) {
			GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[haveItemID];
			// At tutorial step 2600 the ticket confirm uses the tutorial reward texts. Both
			// dialogs route their answer to OpenBoxUseTicket.
			if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 2600) {
				//3. 튜토리얼을 진행중이라면 가챠권 문구를 튜토리얼 보상 가챠로 출력합니다.
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OpenBoxUseTicket, GetLoc.Get("튜토리얼 보상 가챠"), GetLoc.Get("LuckyBoxItem_튜토리얼보상가챠열기"), Modalable.ModalType.Modal);
			} else {
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OpenBoxUseTicket, string.Format("{0}({1})", GetLoc.Get(stringBoxName), GetLoc.Get("_티켓")), string.Format(GetLoc.Get("LuckyBoxItem_티켓으로열기"), GetLoc.Get(itemAttribute.Name), GetLoc.Get(stringBoxName)), Modalable.ModalType.Modal);
			}
		} else {
			// Currency path: the base price, halved during a sale, goes into tempCost, and the
			// switch below may replace it for item boxes.
			tempCost = is50psercentSail == false ? luckyBoxAttribute.Price : luckyBoxAttribute.Price / 2;
			cashName = StringConverter.ConvertToCashName(luckyBoxAttribute.CashType);
			
			

			int level = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level;
			// A missing level is logged. Item boxes then clear the on-going flag and stop.
			if (!GlobalData.instance.costAttributeMap.ContainsKey(level)) {
				Debug.LogWarning(level);
				// Without a cost row, item boxes stop here with the flag cleared because their
				// price needs the table. Other types continue with Price, since the switch below
				// does not touch the table for them.
				if (boxType == LuckyBoxType.CharacterItemNormal || boxType == LuckyBoxType.WeaponCash
				    || boxType == LuckyBoxType.ArmorCash || boxType == LuckyBoxType.AccessoryCash) {
					GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
					return;
				}
			}
			switch (boxType) {
			case LuckyBoxType.CharacterItemNormal:
				tempCost = GlobalData.instance.costAttributeMap[level].ItemGachaCost; break;
			case LuckyBoxType.WeaponCash:
				tempCost = GlobalData.instance.costAttributeMap[level].WeaponGachaCost; break;
			case LuckyBoxType.ArmorCash:
				tempCost = GlobalData.instance.costAttributeMap[level].ArmorGachaCost; break;
			case LuckyBoxType.AccessoryCash:
				tempCost = GlobalData.instance.costAttributeMap[level].AccessoryGachaCost; break;
			default: break;
			}

			if (!isOneMore) {
				//tempCost만큼 사용, 사용할 것인지 체크.
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OpenBoxUseGoldOrCashCB,
				                                                                                         string.Format("{0}({1})", GetLoc.Get(stringBoxName), cashName),
				                                                                                         string.Format(GetLoc.Get("LuckyBoxItem_비용소모알림"), tempCost, cashName, GetLoc.Get(stringBoxName)),
				                                                                                         Modalable.ModalType.Modal);
			} else {
				// Acts as if the player had answered Yes, skipping the dialog.
				OpenBoxUseGoldOrCashCB(ConfirmUI.QueryType.Yes);
			}
		}
	}

	/// <summary>
	/// Name set on the open buttons by InitAttributeEventGacha and SetDiscountPrice.
	/// </summary>
	private void MessageOpenEventBox() {
		OpenEventBox();
	}

	IEnumerator OpenBtnClose_Co() {
		float fWaitTime = 0.2f;
		yield return new WaitForSeconds(fWaitTime);
	}

	/// <summary>
	/// Event version of OpenBox: it checks guardian room only. The price from EventBoxOpenPrice
	/// feeds only the dialog text. The local cashName and tempCost hide the fields, so this path
	/// leaves the tempCost field unchanged.
	/// </summary>
	public void OpenEventBox(bool isOneMore = false) {
		if (GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.GetIsOnGoing())
			return;
		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(true);
		GHGlobal.MemoryClear();

		if (GHGlobal.instance.userInfo.maxHaveGuardianCount <= GHGlobal.instance.guardianInfoMap.Count) {
			GHSingleton<multipleChoice, multipleChoiceAttribute>.instance.Init3Button(
				GetLoc.Get("뽑기_타이틀_가디언인벤부족"), GetLoc.Get("뽑기_가디언인벤부족"),
				GetLoc.Get("_확장"), "iconExtendSlot", ExtendGuardianInventory,
				GetLoc.Get("강화 하기"), "iconUpgradeGuardian", EnchantGuardian,
				GetLoc.Get("판매 하기"), "iconDeleteGuardian", SellGuardian);
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			return;
		}

		//1. 자신의 재화를 체크하고,
		//2. 확인창을 띄웁니다.
		string cashName = StringConverter.ConvertToCashName(REWARD_TYPE.eREWARD_CRYSTAL);

		int tempCost = GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.EventBoxOpenPrice(eventBoxAttribute);
		int readCount = 0;
		// Remaining uses are counted as in InitAttributeEventGacha. A zero limit is forced to 1,
		// so unlimited gachas always pass.
		foreach (GACHA_INFO_CLIENT itemInfo in GHGlobal.EventGachaInfos) {
			if (itemInfo.eidGacha == eventBoxAttribute.m_UID) {
				readCount = eventBoxAttribute.m_LimitCount - itemInfo.nCount;
			}
		}
		if (eventBoxAttribute.m_LimitCount == 0) {
			readCount = 1;
		}

		if (!isOneMore) {
			if (readCount > 0) {
				//tempCost만큼 사용, 사용할 것인지 체크.
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OpenEventBoxCB,
				                                                                                         string.Format("{0}({1})", GetLoc.Get(eventBoxAttribute.m_Title), GetLoc.Get(cashName)),
				                                                                                         string.Format(GetLoc.Get("LuckyBoxItem_비용소모알림"), tempCost, cashName, GetLoc.Get(eventBoxAttribute.m_Title)),
				                                                                                         Modalable.ModalType.Modal);
			} else {
				// Out of uses: a message is shown and the flag is cleared, and no request is sent.
				ConfirmUI.ShowOnlyConfirm(PopupListCamera.ShowCameraCB, GetLoc.Get("이용횟수초과"), string.Format("{0}", GetLoc.Get(ERROR_REASON.ERROR_REASON_EVENT_GACHA_LIMIT_COUNT_OVER.ToString()), string.Empty), Modalable.ModalType.Modal);
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			}
		} else {
			if (readCount > 0) {
				OpenEventBoxCB(ConfirmUI.QueryType.Yes);
			} else {
				ConfirmUI.ShowOnlyConfirm(PopupListCamera.ShowCameraCB, GetLoc.Get("이용횟수초과"), string.Format("{0}", GetLoc.Get(ERROR_REASON.ERROR_REASON_EVENT_GACHA_LIMIT_COUNT_OVER.ToString()), string.Empty), Modalable.ModalType.Modal);
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			}
		}


	}

	/// <summary>
	/// On Yes, works out the price to check against the crystal balance. A forwarded gacha uses its
	/// default price; otherwise the event price applies inside the discount window and the default
	/// price outside it. The initial eventCost is overwritten on every branch.
	/// </summary>
	private void OpenEventBoxCB(ConfirmUI.QueryType quaryType) {
		switch (quaryType) {
		case ConfirmUI.QueryType.Yes:
			//할인가? 할인이 아닌가?
			int eventCost = 100000;
			CGachaMain fowardingGanchaMain = GetFowardingGachaMain(eventBoxAttribute);
			
			if (fowardingGanchaMain == null) {
				if (TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventBeginTime) < GHGlobal.GetCurrentRealDateTime()
				        && GHGlobal.GetCurrentRealDateTime() < TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventEndTime)) {
					eventCost = eventBoxAttribute.m_Price_event;
				} else {
					eventCost = eventBoxAttribute.m_Price_default;
				}
			} else {
				eventCost = fowardingGanchaMain.m_Price_default;
			}
			if (!GHGlobal.instance.EnoughPrice(REWARD_TYPE.eREWARD_CRYSTAL, eventCost)) {
				string useCash =
					GlobalData.NormalItemAttribute.GetCashNameFromCashType(
						REWARD_TYPE.eREWARD_CRYSTAL);
				// The shop prompt runs on GHGlobal's instance, so it keeps running even if this
				// entry is deactivated.
				GHGlobal.instance.StartCoroutine(CoDelayBuyCrystal(useCash));
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			} else {
				SendOpenEventGachaEvent();
			}
			break;
		case ConfirmUI.QueryType.No:
		default:
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			break;
		}
	}

	/// <summary>
	/// Passes the gacha, this entry and the discount flag to OpenGuardianBox.Init, then clears the
	/// flag. Unlike SendOpenGachaEvent, this path makes no SpendMoney call.
	/// </summary>
	private void SendOpenEventGachaEvent() {
		//소환 스크롤 출력. 할인 정보, 할인 가격 전달.
		bool isDiscount = false;
		if (TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventBeginTime) < GHGlobal.GetCurrentRealDateTime()
		    && GHGlobal.GetCurrentRealDateTime() < TG.GetDateTimeFromSystemTime(eventBoxAttribute.m_EventEndTime)) {
			isDiscount = true;
		}

		GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.Init(eventBoxAttribute, this.gameObject, isDiscount);
		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);

		//제한 횟수 0으로 떨어졌을때 갱신되도록.
		int readCount = 0;
		// Remaining uses are read before the result arrives, taking the first matching record. For
		// example, a limit of 3 with 2 used gives 1, so this draw takes the last use; with
		// m_IsHideAtLimitCount set to 1, OpenGuardianBox is then told to refresh the list.
		foreach (GACHA_INFO_CLIENT itemInfo in GHGlobal.EventGachaInfos) {
			if (itemInfo.eidGacha == eventBoxAttribute.m_UID) {
				readCount = eventBoxAttribute.m_LimitCount - itemInfo.nCount;
				break;
			}
		}

		if (readCount == 1 && eventBoxAttribute.m_IsHideAtLimitCount == 1) {
			//몇개 남았을때 확인해서 소환 텝 갱신.
			GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.IsRefreshLuckyBoxItemList = true;
		}
	}

	/// <summary>
	/// Yes sends the request. Any other answer shows the popup camera again and clears the flag.
	/// </summary>
	private void OpenBoxUseTicket(ConfirmUI.QueryType quaryType) {
		switch (quaryType) {
		case ConfirmUI.QueryType.Yes:
			//소지하고 있는 아이템이 있으면 사용시킨다.
			SendOpenGachaEvent();
			break;
		case ConfirmUI.QueryType.No:
		default:
			PopupListCamera.Show(true);
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			break;
		}
	}

	/// <summary>
	/// On Yes, compares the box currency balance with tempCost. If medals are short only a message
	/// is shown; other currencies get the purchase prompt. In both cases the flag is cleared and
	/// nothing is sent.
	/// </summary>
	private void OpenBoxUseGoldOrCashCB(ConfirmUI.QueryType quaryType) {
		switch (quaryType) {
		case ConfirmUI.QueryType.Yes:
			//구매하고, 캐쉬상점 -> 구매.
			if (!GHGlobal.instance.EnoughPrice(luckyBoxAttribute.CashType, tempCost)) {
				if (luckyBoxAttribute.CashType == REWARD_TYPE.eREWARD_MEDAL) {
					ConfirmUI.ShowOnlyConfirm(PopupListCamera.ShowCameraCB, GetLoc.Get("_메달부족"), GetLoc.Get("_NotEnoughMedal"), Modalable.ModalType.Modal);
				} else {
					string useCash = 
						GlobalData.NormalItemAttribute.GetCashNameFromCashType(
						luckyBoxAttribute.CashType);
					StartCoroutine(CoDelayBuyCrystal(useCash));
				}
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			} else {
				//무료 다이아가 아닐 때.
				if (luckyBoxAttribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL && luckyBoxAttribute.Index == 1) {
					// Crystal purchases of box 1 are counted, and InitAttribute uses that count to
					// show the premium description.
					GHGlobal.instance.userInfo.guardianCashGachaBuyCount++;
				}
				SendOpenGachaEvent();
			}
			break;
		case ConfirmUI.QueryType.No:
		default:
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			break;
		}
	}

	/// <summary>
	/// If the default confirm dialog is still active, as it is when this is started from that
	/// dialog's own callback, waits one frame before reusing it for the crystal purchase prompt. It
	/// waits a single frame, not in a loop.
	/// </summary>
	private IEnumerator CoDelayBuyCrystal(string cashName) {
		if (ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].gameObject.activeInHierarchy) {
			yield return null;
		}
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(MoveCashShowCB,
		                                                             GetLoc.Get("_크리스탈구매"),
		                                                             GetLoc.Get("크리스탈부족안내"),
		                                                             Modalable.ModalType.Modeless,
		                                                             GetLoc.Get("확인"),
		                                                             GetLoc.Get("취소"));
	}
	
	/// <summary>
	/// Item types send the request with OpenItemBox as the receiver and initialize that window; all
	/// other types use OpenGuardianBox. The cost is then deducted locally in the box currency,
	/// which is 0 after the ticket path. Exceptions are logged.
	/// </summary>
	private void SendOpenGachaEvent() {
		try {
			if (boxType == LuckyBoxType.CharacterItemNormal
			    || boxType == LuckyBoxType.WeaponCash
			    || boxType == LuckyBoxType.ArmorCash
			    || boxType == LuckyBoxType.AccessoryCash) {
				ServerMessage.instance.ExecuteLuckyBox(luckyBoxAttribute.Index, GHGlobal.instance.userInfo.startCharacterClassType, Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX,
				                                       GHSingleton<OpenItemBox, OpenItemBoxAttribute>.instance.ReceiveLuckyBoxResponse);
				GHSingleton<OpenItemBox, OpenItemBoxAttribute>.instance.Init(luckyBoxAttribute, this.gameObject);
			} else {
				ServerMessage.instance.ExecuteLuckyBox(luckyBoxAttribute.Index, GHGlobal.instance.userInfo.startCharacterClassType, Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX,
				                                       GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.ReceiveLuckyBoxResponse);
				GHSingleton<OpenGuardianBox, OpenGuardianBoxAttribute>.instance.Init(luckyBoxAttribute, this.gameObject);
			}
			
			GHGlobal.instance.SpendMoney(luckyBoxAttribute.CashType, tempCost);

			// The ticket ID is worked out from Index the same way InitAttribute does, and one
			// ticket is used whenever one is held at this point.
			int targetTicketID = DataType.GetUseableLuckyboxTicketItemID((LuckyBoxType)luckyBoxAttribute.Index);
			if (GHGlobal.instance.IshaveItem(targetTicketID)) {
				GHGlobal.instance.UseItem(targetTicketID);
			}
		} catch (Exception e) {
			Debug.LogError(string.Format("L 807 , {0}", e.Message));
		}
	}

	private void MoveCashShowCB(ConfirmUI.QueryType quaryType) {
		switch (quaryType) {
		case ConfirmUI.QueryType.Yes:
			if (GHGlobal.ShowDebugLog) Debug.Log(luckyBoxAttribute);
			// Event entries are never given luckyBoxAttribute by their Init method, so they open
			// the crystal shop directly.
			if (boxType != LuckyBoxType.Event) {
				CashBuyWindow.Show(luckyBoxAttribute.CashType, PopupListCamera.ShowCameraVoidCB);
			} else {
				CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL, PopupListCamera.ShowCameraVoidCB);
			}
			break;
		case ConfirmUI.QueryType.No:
			PopupListCamera.Show(true);
			break;
		}
	}
	
	private void MessagePreviewItem() {
		// Box 1 opens the ratio window with no arguments; other boxes open the preview list for
		// their attribute.
		if (luckyBoxAttribute.Index == 1) {
			GHSingleton<LuckyBoxRatio, LuckyBoxRatioAttribute>.instance.Init();
		} else {
			GHSingleton<LuckyBoxPreview, LuckyBoxPreviewAttribute>.instance.Init(luckyBoxAttribute);
		}
	}

	/// <summary>
	/// Shows the 3 to 6 star display odds of the forwarded gacha if there is one, otherwise those
	/// of the original.
	/// </summary>
	private void MessagePreviewEventBox() {
		float displayRatio3star = 0;
		float displayRatio4star = 0;
		float displayRatio5star = 0;
		float displayRatio6star = 0;

		CGachaMain fowardingGanchaMain = GetFowardingGachaMain(eventBoxAttribute);
		CGachaMain tempCGachaMain = null;
		if (fowardingGanchaMain != null) {
			tempCGachaMain = fowardingGanchaMain;
		} else {
			tempCGachaMain = eventBoxAttribute;
		}
		displayRatio3star = tempCGachaMain.m_DisplayOddsGuardianStar3;
		displayRatio4star = tempCGachaMain.m_DisplayOddsGuardianStar4;
		displayRatio5star = tempCGachaMain.m_DisplayOddsGuardianStar5;
		displayRatio6star = tempCGachaMain.m_DisplayOddsGuardianStar6;
		GHSingleton<LuckyBoxRatio, LuckyBoxRatioAttribute>.instance.Init(displayRatio3star, displayRatio4star, displayRatio5star, displayRatio6star);
	}

	/// <summary>
	/// Finds the gacha that the next draw forwards to. readCount is the used count plus 1, and it
	/// is matched against the m_CumulativeCount thresholds in list order. For example, with
	/// thresholds 3 (IsApplyMore 0) and 5 (IsApplyMore 1): after 1 use, 2 is below 3, so none;
	/// after 2 uses, 3 matches entry 0; after 3 uses, 4 is below 5 and entry 0 does not apply more,
	/// so none; after 5 uses, 6 passes the last entry, which applies more, so entry 1.
	/// </summary>
	private CGachaMain GetFowardingGachaMain(CGachaMain gachaMain) {
		//이전까지 소환한 횟수.
		int readCount = GetEventGachaReadCount(gachaMain.m_UID);
		//다음 뽑기를 미리 계산하기 때문에.
		readCount++;

		//포워딩 작업.
		if (gachaMain.m_vectorFowarding.Count > 0) {
			int readIndex = 0;
			for ( ; readIndex < gachaMain.m_vectorFowarding.Count; readIndex++) {
				int lastIndex = readIndex;
				// The next draw falls before this threshold: use the previous entry only if it
				// applies to later draws; before the first entry there is no forwarding.
				if (gachaMain.m_vectorFowarding[readIndex].m_CumulativeCount > readCount) {
					lastIndex = readIndex - 1;
					if (lastIndex < 0) {
						readIndex = -1;
						break;
					}
					if (gachaMain.m_vectorFowarding[lastIndex].m_IsApplyMore == 1) {
						//끝이면서, IsApply가 1이면 == 마지막 것으로 포워딩.
						readIndex = lastIndex;
					} else {
						readIndex = -1;
					}
					
					break;
				} else if (gachaMain.m_vectorFowarding[readIndex].m_CumulativeCount == readCount) {
					// An exact threshold match forwards to this entry.
					break;
				} else if (readIndex == gachaMain.m_vectorFowarding.Count - 1) {
					//끝이면서, IsApply가 1이면 == 마지막 것으로 포워딩.
					if (gachaMain.m_vectorFowarding[readIndex].m_IsApplyMore == 1) {
					} else {
						// Past the last threshold: stay on the last entry only if its IsApplyMore
						// is 1.
						readIndex = -1;
					}
					break;
				}
			}
			if (readIndex >= 0 && readIndex < gachaMain.m_vectorFowarding.Count) {
				// A forwarding UID missing from EventGachaList gives null, the same as no
				// forwarding.
				CGachaMain fowardingGanchaMain = GetEventGacha(gachaMain.m_vectorFowarding[readIndex].m_FowardingGachaUID);
				if (fowardingGanchaMain != null) {
					return fowardingGanchaMain;
				} else {
					return null;
				}
			}
		}

		return null;
	}

	//이벤트 뽑기.
	private int GetEventGachaReadCount(long eidGacha) {
		// Used count from the first matching record, or 0 when the gacha has no record.
		foreach (GACHA_INFO_CLIENT itemInfo in GHGlobal.EventGachaInfos) {
			if (itemInfo.eidGacha == eidGacha) {
				return itemInfo.nCount;
			}
		}
		return 0;
	}

	private CGachaMain GetEventGacha(long eidGacha) {
		// First gacha in EventGachaList with this UID, or null.
		foreach (CGachaMain itemInfo in GHGlobal.EventGachaList) {
			if (itemInfo.m_UID == eidGacha) {
				return itemInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows both prices and the special discount texture, then swaps the discount open button in
	/// for the normal one.
	/// </summary>
	private void SetDiscountPrice(int originPrice, int discountPrice) {
		originalCost.text = string.Format("{0:n0}", originPrice);
		discountCost.text = string.Format("{0:n0}", discountPrice);
		// Reuses an existing UITexture so repeated calls do not add another component.
		if (transform.FindChild("BtnDiscountOpen/DisCountText").GetComponent<UITexture>()) {
			disCountText = transform.FindChild("BtnDiscountOpen/DisCountText").GetComponent<UITexture>();
		} else {
			disCountText = transform.FindChild("BtnDiscountOpen/DisCountText").gameObject.AddComponent<UITexture>();
		}
		disCountText.mainTexture = TG.GetIcon("ztextSpecialDiscount");
		disCountText.shader = StagePropertie.UnlitTransparent;
		disCountText.transform.localScale = new Vector3(118, 31, 0);
		disCountText.transform.localPosition = new Vector3(0, 37, -50);
		btnDiscountOpen.SetActive(true);
		// The discount button is routed to the same event open handler as the normal button.
		btnDiscountOpen.GetComponent<SendMessageParent>().functionName = "MessageOpenEventBox";
		btnOpen.SetActive(false);
	}
}
