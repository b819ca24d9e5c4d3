/*
 * Shows the result of opening a lucky box or claiming a reward object as a popup. There are two
 * ways in. Init with a box attribute must come first, because ReceiveLuckyBoxResponse then files
 * the server's item into the inventory maps, prices the next opening from calledBox and
 * luckyBoxAttribute, and starts OpenAni. Init with a REWARD_OBJECT starts OpenAni at once, and
 * SetItemInfo files that reward. In both cases OpenAni plays the box or gem intro, draws the
 * result card through SetItemInfo, and then shows the buttons. receivedItem and receivedGem carry
 * the result between these steps and are cleared once drawn. CloseInfo tears everything down; it
 * runs from the confirm button or from the UI closer stack registered on enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;
using static Server.MsgStruct;
using Client;
using NormalItemAttribute = GlobalData.NormalItemAttribute;
using OptionType = GlobalData.OptionType;
using SkillOption = GlobalData.SkillOption;
using OptionOperator = GlobalData.OptionOperator;
using GemInfoAttribute = GlobalData.GemInfoAttribute;
using GemSkillAttribute = GlobalData.GemSkillAttribute;

/// <summary>
/// Popup singleton. Its child references are looked up once, by SettingPrefabs, and kept for every
/// later opening.
/// </summary>
public class OpenItemBox : GHSingleton<OpenItemBox, OpenItemBoxAttribute> {
	/// <summary>
	/// Spawned at a fixed spot once the box animation has run for 4 seconds.
	/// </summary>
	public GameObject boxOpenEffect;

	/// <summary>
	/// Grade effects. Item grades 1 to 5 use effects 1, 2, 3, 4, 4, and gem grades 0 to 4 use the
	/// same sequence; any other grade spawns nothing.
	/// </summary>
	public GameObject appearItemEffect1;
	public GameObject appearItemEffect2;
	public GameObject appearItemEffect3;
	public GameObject appearItemEffect4;

	/// <summary>
	/// Set only by the box Init; the reward Init leaves whatever value an earlier box left, or
	/// null.
	/// </summary>
	GlobalData.LuckyBoxAttribute luckyBoxAttribute;
	
	GameObject bgBlackSprite;
	Transform btnConfirm;
	Transform buttonOneMore;
	Transform itemInfo;
	TextMesh explanation;

	Transform menuMainItemListUI2;

	/// <summary>
	/// 아이템 정보
	/// </summary>
	GameObject itemGemSlotBG1;
	GameObject itemGemSlotBG2;
	GameObject itemGemSlotBG3;
	UITexture itemIcon;
	UITexture itemIconBG;
	UITexture itemIconBG2;
	TextMesh itemName;
	TextMesh itemGrade;
	TextMesh equipLevel;
	TextMesh statNameGrade;
	GameObject staticTextEquipLevel;
	UILabel itemCountLabel;

	/// <summary>
	/// SetItemInfo indexes these rows up to NormalItemAttribute.MAX_OPTION_COUNT, so that constant
	/// must not exceed this length.
	/// </summary>
	TextMesh[] textAttributeNames = new TextMesh[4];
	TextMesh[] textAttributeValues = new TextMesh[4];
	UILabel oneMorePrice;
	/// <summary>
	/// Either the ticket item's icon index or the cash-type icon name, chosen by SetOneMorePrice
	/// and loaded into oneMorePriceType.
	/// </summary>
	string oneMorePriceIconName = string.Empty;
	UILabel itemExplanation;

	/// <summary>
	/// 젬 정보 
	/// </summary>
	Transform gemInfoTr;
	UITexture gemIcon;
	UITexture gemIconBG;
	UITexture gemIconBG2;
	TextMesh gemName;
	TextMesh gemGrade;
	GameObject staticTextEquipParts;
	UILabel gemExplanation1;
	UILabel gemExplanation2;
	
	/// <summary>
	/// False from InitSetting until SetItemInfo has run in OpenAni; MessageSkip only acts while it
	/// is false.
	/// </summary>
	bool isBoxOpen = false;
	/// <summary>
	/// Set by AddItem, ReceiveLuckyBoxResponse or SetItemInfo, read by OpenAni's wait loop and
	/// SetItemInfo, and set to null once drawn.
	/// </summary>
	public InventorySlotData receivedItem;
	public GemInventorySlotData receivedGem;

	/// <summary>
	/// Makes SettingPrefabs run only on the first InitSetting.
	/// </summary>
	bool isSettingPrefabs = false;
	/// <summary>
	/// Chooses the gem intro in OpenAni and the gem block in SetItemInfo. Only the reward Init sets
	/// it, and SetItemInfo resets it after drawing a gem.
	/// </summary>
	bool isGem = false;
	/// <summary>
	/// Latest grade effect instance. The next InitSetting or CloseInfo destroys it.
	/// </summary>
	GameObject tempEffect1;

	GameObject boxPrefab;
	/// <summary>
	/// Box component the popup was opened from. On the reward path it is a fresh LuckyBoxItem typed
	/// TicketGuardian.
	/// </summary>
	LuckyBoxItem calledBox;

	int tempCost = 0;
	UITexture oneMorePriceType;

	/// <summary>
	/// Every path below must exist under this object; a missing child makes the GetComponent or
	/// gameObject access throw.
	/// </summary>
	void SettingPrefabs() {
		this.bgBlackSprite = this.transform.FindChild("BgBlackSprite").gameObject;
		btnConfirm = this.transform.FindChild("ButtonConfirm");
		buttonOneMore = this.transform.FindChild("ButtonOneMore");
		itemInfo = this.transform.FindChild("ItemInfo");
		explanation = this.transform.FindChild("Explanation").GetComponent<TextMesh>();

		//slot
		itemGemSlotBG1 = this.transform.FindChild("ItemInfo/GemSlots/ItemGemSlotBG1").gameObject;
		itemGemSlotBG2 = this.transform.FindChild("ItemInfo/GemSlots/ItemGemSlotBG2").gameObject;
		itemGemSlotBG3 = this.transform.FindChild("ItemInfo/GemSlots/ItemGemSlotBG3").gameObject;
		itemIcon = this.transform.FindChild("ItemInfo/ItemIcon").GetComponent<UITexture>();
		itemIconBG = this.transform.FindChild("ItemInfo/ItemIconBG").GetComponent<UITexture>();
		itemIconBG2 = this.transform.FindChild("ItemInfo/ItemIconBG2").GetComponent<UITexture>();
		itemName = this.transform.FindChild("ItemInfo/ItemName").GetComponent<TextMesh>();
		itemGrade = this.transform.FindChild("ItemInfo/Grade").GetComponent<TextMesh>();
		equipLevel = this.transform.FindChild("ItemInfo/EquipLevel").GetComponent<TextMesh>();
		statNameGrade = this.transform.FindChild("ItemInfo/StatNameGrade").GetComponent<TextMesh>();
		staticTextEquipLevel = this.transform.FindChild("ItemInfo/StaticTextEquipLevel").gameObject;
		itemCountLabel = this.transform.FindChild("ItemInfo/ItemCount").GetComponent<UILabel>();
		oneMorePrice = this.transform.FindChild("ButtonOneMore/Price").GetComponent<UILabel>();
		oneMorePriceType = this.transform.FindChild("ButtonOneMore/CrystalIcon").GetComponent<UITexture>();

		itemExplanation = this.transform.FindChild("ItemInfo/ItemExplanation").GetComponent<UILabel>();

		// Child names are 1-based, so slot 0 reads TextAttributeName1 and TextAttributeValue1.
		for (int i = 0; i < 4; ++i) {
			textAttributeNames[i] = this.transform.FindChild(string.Format("ItemInfo/TextAttributeName{0}", i + 1)).GetComponent<TextMesh>();
			textAttributeValues[i] = this.transform.FindChild(string.Format("ItemInfo/TextAttributeValue{0}", i + 1)).GetComponent<TextMesh>();
		}

		//젬
		gemInfoTr = this.transform.FindChild("GemInfo");
		gemIcon = this.transform.FindChild("GemInfo/GemIcon").GetComponent<UITexture>();
		gemIconBG = this.transform.FindChild("GemInfo/GemIconBG").GetComponent<UITexture>();
		gemIconBG2 = this.transform.FindChild("GemInfo/GemIconBG2").GetComponent<UITexture>();
		gemName = this.transform.FindChild("GemInfo/GemName").GetComponent<TextMesh>();
		gemGrade = this.transform.FindChild("GemInfo/Grade").GetComponent<TextMesh>();
		staticTextEquipParts = this.transform.FindChild("GemInfo/StaticTextEquipParts").gameObject;
		gemExplanation1 = this.transform.FindChild("GemInfo/GemExplanation1").GetComponent<UILabel>();
		gemExplanation2 = this.transform.FindChild("GemInfo/GemExplanation2").GetComponent<UILabel>();

		// Looked up by name in the whole scene; GameObject.Find only returns active objects, so
		// the list UI must be active when this first runs.
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
	}

	/// <summary>
	/// Registers CloseInfo under this object's instance id, so the shared close action closes this
	/// popup while it is enabled; OnDisable removes the same id.
	/// </summary>
	void OnEnable() {
		GHGlobal.UICloser _uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		_uiCloser.closeFn = this.CloseInfo;
		_uiCloser.tr = this.transform;
		GHGlobal.PushUiCloserStack(_uiCloser);
	}

	void OnDisable() {
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Parses the open-box reply. On success it files the item, reprices the one-more button and
	/// starts the opening animation. calledBox and luckyBoxAttribute must already be set by Init,
	/// because SetOneMorePrice reads both.
	/// </summary>
	public void ReceiveLuckyBoxResponse(byte[] byteData) {
		SMESSAGE_RESULT_OPEN_LUCKY_BOX buffer = new SMESSAGE_RESULT_OPEN_LUCKY_BOX(byteData);
		int result = buffer.nResult;
		long uid = buffer.eItem.eid;
		int cid = buffer.eItem.cid;
		int leftStyle_1 = buffer.eItem.iGemLeftStyle;
		int midStyle_1 = buffer.eItem.iGemMidStyle;
		int rightStyle_1 = buffer.eItem.iGemRightStyle;
		int count = buffer.eItem.nCount;

		// Any result other than 1 shows an error, frees the box screen for another opening and stops
		// here. Inventory, price and animation are left unchanged.
		if (result != 1) {
			ErrorDefinition.ShowErrorConfirmMessage(result);
			GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);
			return;
		}

		// Only an Item result goes through AddItem, which handles gold and merges counts; other
		// result types reach the block below directly.
		LuckyBoxResultType luckyBoxResultType = (LuckyBoxResultType)buffer.sLuckyBoxType;
		if (luckyBoxResultType == LuckyBoxResultType.Item) {
			AddItem(buffer);
		}

		//열기버튼에 비용갱신
		SetOneMorePrice();

		// Gem cids and gold get no inventory entry here. For other item cids this replaces the entry
		// AddItem may just have updated, and the count becomes the item's count from the message.
		if (GlobalData.instance.gemAttributesMap.ContainsKey(cid)) {
		}
		else if (cid != 500012 && GlobalData.instance.itemAttributesMap.ContainsKey(cid)) {
			GHGlobal.inventoryItemUIDMap[uid] = new InventorySlotData(
				GlobalData.instance.itemAttributesMap[cid], count, 0, uid, 
				leftStyle_1, midStyle_1, rightStyle_1);

			receivedItem = GHGlobal.inventoryItemUIDMap[uid];
		}

		//오픈 애니메이션 재생
		StagePropertie.RegisteUnload(this);

		// The coroutine is hosted on BundleManager rather than on this object.
		BundleManager.instance.StartCoroutine(OpenAni());
	}


	/// <summary>
	/// For the gold cid it adds nRewardGold to the user's gold and builds a display-only slot that
	/// is never stored in the map. Any other cid is merged by uid: an existing entry with count 3
	/// and a message count of 2 becomes 5; an unseen uid gets a new slot and a new-item alarm.
	/// </summary>
	void AddItem(SMESSAGE_RESULT_OPEN_LUCKY_BOX luckyboxResultData) {
		int cid = luckyboxResultData.eItem.cid;
		long uid = luckyboxResultData.eItem.eid;
		int count = luckyboxResultData.eItem.nCount;
		int leftStyle_1 = luckyboxResultData.eItem.iGemLeftStyle;
		int midStyle_1 = luckyboxResultData.eItem.iGemMidStyle;
		int rightStyle_1 = luckyboxResultData.eItem.iGemRightStyle;
		if (cid == 500012) {
			//골드
			GHGlobal.instance.UserGold += luckyboxResultData.nRewardGold;
			// itemAttributesMap must hold an entry for the gold cid, or this lookup throws.
			receivedItem = new InventorySlotData(GlobalData.instance.itemAttributesMap[cid], count, 0, uid);
		}
		else {
			if (GHGlobal.inventoryItemUIDMap.ContainsKey(uid)) {
				GHGlobal.inventoryItemUIDMap[uid].count += count;
			}
			else {
				GHGlobal.inventoryItemUIDMap[uid] = new InventorySlotData(GlobalData.instance.itemAttributesMap[cid], count, 0, uid, 
				                                                          leftStyle_1, midStyle_1, rightStyle_1);
				// The alarm fires only for uids not already in the inventory.
				GHGlobal.instance.newItemAlarm.AddID(uid);
			}
			receivedItem = GHGlobal.inventoryItemUIDMap[uid];
		}
	}

	/// <summary>
	/// Entry point for a box opened from the list. It keeps the box and its attribute, resets the
	/// popup, and shows the box's own cost label text until SetOneMorePrice replaces it after a
	/// successful reply.
	/// </summary>
	public void Init(GlobalData.LuckyBoxAttribute _luckyBoxAttribute, GameObject _calledBox) {
		luckyBoxAttribute = _luckyBoxAttribute;
		calledBox = _calledBox.GetComponent<LuckyBoxItem>();
		InitSetting();
		oneMorePrice.text = string.Format("{0:n0}", _calledBox.GetComponent<LuckyBoxItem>().cost.text);
	}

	/// <summary>
	/// Entry point for a reward object. The TicketGuardian box type makes OpenAni use the fixed box
	/// prefab and hide the one-more button, and makes CloseInfo skip InitAttribute. No server reply
	/// is awaited; the coroutine starts here with the reward.
	/// </summary>
	public void Init(REWARD_OBJECT rewardItem, bool _isGem = false) {
		InitSetting();
		calledBox = new LuckyBoxItem();
		calledBox.boxType = Server.LuckyBoxType.TicketGuardian; //티켓가디언 사용시
		isGem = _isGem;
		StagePropertie.RegisteUnload(this);
		StartCoroutine (OpenAni(rewardItem));
	}

	/// <summary>
	/// Hides every result panel and button and destroys the box and effect left from the previous
	/// opening, so a reused popup starts blank.
	/// </summary>
	void InitSetting() {
		if (!isSettingPrefabs) {
			SettingPrefabs();
			isSettingPrefabs = true;
		}
		btnConfirm.gameObject.SetActive(false);
		buttonOneMore.gameObject.SetActive(false);
		itemInfo.gameObject.SetActive(false);
		gemInfoTr.gameObject.SetActive(false);
		explanation.gameObject.SetActive (false);

		isBoxOpen = false;

		if (tempEffect1)
			Destroy(tempEffect1);

		if (boxPrefab)
			Destroy(boxPrefab);
	}

	/// <summary>
	/// Gem rewards skip the box and show the gem panel at once over a 0.8-alpha backdrop, at depth
	/// 199 and z -72. Otherwise it loads and plays the box, spawns the open effect after 4 seconds,
	/// and 0.1 seconds later hides the box behind an opaque backdrop at depth 0. Both paths then
	/// draw the result and reveal the buttons.
	/// </summary>
	IEnumerator OpenAni(REWARD_OBJECT rewardItem = null) {
		// isGem is true only after the reward Init, so rewardItem is non-null here. If the cid is
		// not a gem or GemInventoryUI is absent, nothing is shown before SetItemInfo.
		if (isGem) {
			if (GlobalData.instance.gemAttributesMap.ContainsKey(rewardItem.cid) &&
				GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance != null) {
				menuMainItemListUI2.transform.FindChild ("Camera").gameObject.SetActive (false);
				bgBlackSprite.GetComponent<UISprite>().alpha = 0.8f;
				gemInfoTr.gameObject.SetActive(true); //젬은 박스 이펙트 없이 바로 열림
				bgBlackSprite.transform.localPosition = new Vector3(0, 0, -72);
				bgBlackSprite.GetComponent<UISprite>().depth = 199;
			}
		}
		else {
			string boxPrefabName = string.Empty;
            
            // The fixed prefab is used for tickets; every other box reads PrefabName, so
            // luckyBoxAttribute must be set for them.
            if (calledBox.boxType == Server.LuckyBoxType.TicketGuardian) {
                boxPrefabName =  "luckyBox5";
            }
			else {
				boxPrefabName = luckyBoxAttribute.PrefabName;
			}
			// The bundle must be ready before Load can return the prefab.
			yield return StartCoroutine (BundleManager.ReadyToLoadAssetBundle (boxPrefabName));
			UnityEngine.Object luckyBoxPrefab = BundleManager.Load (boxPrefabName, typeof(GameObject));
			boxPrefab = (GameObject)TG.Instantiate (luckyBoxPrefab);
			NGUITools.SetLayer(boxPrefab, gameObject.layer);
			boxPrefab.transform.parent = this.transform;
			boxPrefab.transform.localPosition = new Vector3(40f, -591f, -692f);
			boxPrefab.transform.localScale = new Vector3(500f, 500f, 500f);
			boxPrefab.transform.localRotation = Quaternion.Euler (15f, 209f, 8f);

			explanation.gameObject.SetActive (true);
			explanation.transform.localPosition = new Vector3 (0, -230, -100);
			explanation.text = GetLoc.Get ("OpenItemBox_상자여는중");
			boxPrefab.transform.FindChild ("luckyBox").gameObject.GetComponent<Animation> ().Play ();
			Vector3 boxOpenPosition = new Vector3 (0, 120, -250);
			// MessageSkip may raise GHGlobal.TimeScale during this wait; it is set back to 1 after
			// the result is drawn.
			yield return new WaitForSeconds (4f);

			TG.Instantiate (boxOpenEffect, boxOpenPosition, base.transform.rotation);
			yield return new WaitForSeconds (0.1f);

			boxPrefab.SetActive (false);
			explanation.text = string.Empty;

			bgBlackSprite.GetComponent<UISprite>().alpha = 1;
			itemInfo.gameObject.SetActive (true);
			bgBlackSprite.SetActive (true);
			bgBlackSprite.transform.localPosition = new Vector3(0, 0, -1);
			bgBlackSprite.GetComponent<UISprite>().depth = 0;
		}

		// Runs only while calledBox is set and receivedItem holds an id of 0. When receivedItem is
		// null or already set, the loop never runs and display starts right away.
		while (calledBox &&  receivedItem != null && receivedItem.id == 0) {
			yield return null;
		}

		// SetItemInfo clears isGem after drawing a gem, so the original flag is kept here; without
		// it, gems would also get the 2-second wait below.
		bool originIsGem = isGem;

		SetItemInfo(rewardItem);
		isBoxOpen = true;
		// Undoes any speed-up from MessageSkip.
		GHGlobal.TimeScale = 1;

		// Items wait 2 seconds so the grade effect plays before the buttons appear; gems show the
		// buttons at once.
		if (!originIsGem) {
			yield return new WaitForSeconds(2f);
		}

		btnConfirm.gameObject.SetActive(true);
		GHGlobal.UIScaleTween(btnConfirm.gameObject);
		// Reward-object results get only the confirm button, because there is no box to open
		// again.
		if (calledBox.boxType != LuckyBoxType.TicketGuardian) {
			buttonOneMore.gameObject.SetActive(true);
			GHGlobal.UIScaleTween(buttonOneMore.gameObject);
		}
	}

	/// <summary>
	/// With a reward object, it first files the reward: a gem goes to the gem map and clears
	/// receivedItem, anything else is merged into the item map and clears receivedGem. It then
	/// draws whichever one is set. Without a reward object it draws the receivedItem set by the
	/// reply. The count label stays blank for counts of 0 or 1; 5 shows "5".
	/// </summary>
	void SetItemInfo(REWARD_OBJECT rewardItem = null) {
		itemCountLabel.text = string.Empty;
		itemExplanation.text = string.Empty;

		if (rewardItem != null) {
			int cid = rewardItem.cid;
			long uid = rewardItem.eid;
			int count = rewardItem.nAdditionalInfo;
			int leftStyle_1 = rewardItem.iGemLeftStyle;
			int midStyle_1 = rewardItem.iGemMidStyle;
			int rightStyle_1 = rewardItem.iGemRightStyle;
			int style = rewardItem.iStyle;
			int option_type_1 = rewardItem.iOptionType1;
			int option_level_1 = rewardItem.iOptionLev1;

			if (GlobalDataUtil.instance.GetObjectType(cid) == GlobalDataUtil.ObejctType.Gem) {
				// 젬 일 경우
				GHGlobal.inventoryGemUIDMap[uid] = new GemInventorySlotData(
					GlobalData.instance.gemAttributesMap[cid], 
					cid,
					style,
					option_type_1,
					option_level_1,
					uid
				);
				GHGlobal.instance.newGemAlarm.AddID(uid);
				receivedGem = GHGlobal.inventoryGemUIDMap[uid];
				// Clearing this keeps the item block below from drawing a stale item over the gem.
				receivedItem = null;
			} else {
				// 젬 아닌 경우 (상자 안에 돈 나온 경우도 있을 수 있으니 ㅎㅎ..)
				if(GHGlobal.inventoryItemUIDMap.ContainsKey(uid)) {
					GHGlobal.inventoryItemUIDMap[uid].count += count;
				}
				else {
					GHGlobal.inventoryItemUIDMap[uid] = new InventorySlotData(GlobalData.instance.itemAttributesMap[cid], count, 0, uid, 
					                                                          leftStyle_1, midStyle_1, rightStyle_1);
					GHGlobal.instance.newItemAlarm.AddID(uid);
				}

				receivedItem = GHGlobal.inventoryItemUIDMap[uid];
				receivedGem = null;
			}
			
			itemCountLabel.text = (count <= 1) ? string.Empty : count.ToString();
		}


		// Nothing to draw; OpenAni still shows the buttons afterwards.
		if (receivedItem == null && receivedGem == null) {
			Debug.LogError("receivedItem  == null && receivedGem == null");
			return;
		}


		GlobalData.NormalItemAttribute itemAttribute = null;
		if (receivedItem != null) {
			itemAttribute = receivedItem.attribute;
			if (!gameObject.activeInHierarchy) {
				gameObject.SetActive(true);
			}
			itemInfo.gameObject.SetActive(true);
			gemInfoTr.gameObject.SetActive(false);
			
			// Confirm button position for the item layout; the gem block uses its own position.
			btnConfirm.localPosition = new Vector3(110f, -258f, -170f);

			// The icon loads asynchronously on BundleManager; the backgrounds are set right away
			// from the grade and a shared texture.
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, itemAttribute.IconIndex));
			itemIconBG.mainTexture = NormalItemAttribute.LoadIconBgByGrade(itemAttribute.Grade);
			itemIconBG.shader = StagePropertie.AlphaTest;
			GHGlobal.instance.AssetBundleLoadTexture("getItemBG", itemIconBG2);
			itemIconBG2.shader = StagePropertie.AlphaTest;

			//애님의 UI
			var isAnim = itemIconBG2.GetComponent<GHUITextureLoader>();
			if (isAnim)
				isAnim.isActive = true;

			itemName.text = GetLoc.Get(itemAttribute.Name);


			// Gem slots appear only on weapons and armor and fill left to right: a middle style
			// counts only if the left is set, and a right style only if the middle is. For
			// example, left 2, mid 1, right 0 shows two slots at x -7 and 7; all three set places
			// them at -14, 0 and 14; left alone is centered at 0.
			if (itemAttribute.ItemType == ITEM_TYPE.ARMOR || 
			    itemAttribute.ItemType == ITEM_TYPE.WEAPON) {
				if (receivedItem.leftStyle > 0) {
					itemGemSlotBG1.SetActive(true);
					itemGemSlotBG1.transform.parent.gameObject.SetActive(true);
					if (receivedItem.midStyle > 0) {
						itemGemSlotBG2.SetActive(true);
						if (receivedItem.rightStyle > 0) {
							itemGemSlotBG3.SetActive(true);
							itemGemSlotBG1.transform.localPosition = new Vector3(-14f, 93.5f, -272);
							itemGemSlotBG2.transform.localPosition = new Vector3(0f, 93.5f, -272);
							itemGemSlotBG3.transform.localPosition = new Vector3(14f, 93.5f, -272);
						}
						else {
							itemGemSlotBG3.SetActive(false);
							itemGemSlotBG1.transform.localPosition = new Vector3(-7f, 93.5f, -272);
							itemGemSlotBG2.transform.localPosition = new Vector3(7f, 93.5f, -272);
						}
					}
					else {
						itemGemSlotBG2.SetActive(false);
						itemGemSlotBG3.SetActive(false);
						itemGemSlotBG1.transform.localPosition = new Vector3(0f, 93.5f, -272);
					}
				}
				else {
					itemGemSlotBG1.transform.parent.gameObject.SetActive(false);
					itemGemSlotBG1.SetActive(false);
					itemGemSlotBG2.SetActive(false);
					itemGemSlotBG3.SetActive(false);
				}
			}
			else {
				itemGemSlotBG1.transform.parent.gameObject.SetActive(false);
				itemGemSlotBG1.SetActive(false);
				itemGemSlotBG2.SetActive(false);
				itemGemSlotBG3.SetActive(false);
			}


			//무기, 방어구, 장신구(귀 목 반지)류는 grade 뜨도록
			if (itemAttribute.ItemType == ITEM_TYPE.WEAPON ||
			    itemAttribute.ItemType == ITEM_TYPE.ARMOR ||
			    itemAttribute.ItemType == ITEM_TYPE.EARRING ||
			    itemAttribute.ItemType == ITEM_TYPE.NECKLACE ||
			    itemAttribute.ItemType == ITEM_TYPE.RING ) {
					// Equipment shows a grade and level. Other items show their explanation
					// instead, with grade and level set to a single space.
					statNameGrade.text = GetLoc.Get("등급");
					staticTextEquipLevel.SetActive(true);
					itemGrade.text = GetLoc.Get(NormalItemAttribute.GradeToString(itemAttribute.Grade));
					equipLevel.text = string.Format("Lv {0}", itemAttribute.Lv);
			} 
			else {
				statNameGrade.text = string.Empty;
				itemExplanation.text = GetLoc.Get(itemAttribute.Explanation);
				staticTextEquipLevel.SetActive(false);
				itemGrade.text = " ";
				equipLevel.text = " ";
			}


			// index counts the rows filled: one base stat for a weapon or armor, then one row per
			// option. All rows are enabled first and rows from index on are hidden afterwards. The
			// base stat plus the option count must fit in the rows, or the indexing throws.
			int index = 0;
			for (int i = 0; i < NormalItemAttribute.MAX_OPTION_COUNT; ++i) {
				textAttributeNames[i].gameObject.SetActive(true);
				textAttributeValues[i].gameObject.SetActive(true);
			}
			
			switch (itemAttribute.ItemType) {
				case ITEM_TYPE.WEAPON:
					if (GHGlobal.ShowDebugLog) {Debug.Log("WEAPON Type");}

					textAttributeNames [index].text = GetLoc.Get ("공격력");
					textAttributeValues [index].text = string.Format ("{0:n0}", itemAttribute.AttackDamage);
					++index;
					break;
				case ITEM_TYPE.ARMOR:
					if (GHGlobal.ShowDebugLog) {Debug.Log("ARMOR Type");}

					textAttributeNames [index].text = GetLoc.Get ("방어력");
					textAttributeValues [index].text = string.Format ("{0:n0}", itemAttribute.Defense);
					++index;
					break;
				default:
					if (GHGlobal.ShowDebugLog) {Debug.Log("etc");}
					break;
			}


			for (int i = 0; i < itemAttribute.itemOption.Count; ++i) {
				OptionType option = itemAttribute.itemOption[i];
				// Converts the stored option value into the number shown; see GetItemOptionValue.
				float optionValue = GetItemOptionValue(option);

				textAttributeNames[index].text = GetLoc.Get(ItemUseMgr.GetOptionTypeToString(option.optionType));

				//크리티컬, 회피, 원소데미지류는 %로 표시
				//% 떼면 단순 수치
				if (option.optionType == SkillOption.Critical 
				    || option.optionType == SkillOption.Dodge
				    || option.optionType == SkillOption.AddFireDamage
				    || option.optionType == SkillOption.AddWaterDamage
				    || option.optionType == SkillOption.AddNatureDamage
				    || option.optionType == SkillOption.AddLightDamage
				    || option.optionType == SkillOption.AddDarknessDamage
				    || option.optionType == SkillOption.ReduceFireDamage
				    || option.optionType == SkillOption.ReduceWaterDamage
				    || option.optionType == SkillOption.ReduceNatureDamage
				    || option.optionType == SkillOption.ReduceLightDamage
				    || option.optionType == SkillOption.ReduceDarknessDamage
				    ) {
					// Percentage options show as "+ 5%" when the stored value is 0.05.
					textAttributeValues[index].text = string.Format("+ {0}%", optionValue);
				} else {
					string str = null;
					if (option.optionType == SkillOption.HPMax 
					    || option.optionType == SkillOption.SPMax
					    || option.optionType == SkillOption.MoveSpeed
					    || option.optionType == SkillOption.AttackPower 
					    || option.optionType == SkillOption.Defence 
					    || option.optionType == SkillOption.HPRecovery 
					    || option.optionType == SkillOption.SPRecovery 
					    || option.optionType == SkillOption.AddFixedDamage) { 
						// Whole-number stats get the operator text, the value with thousands
						// grouping, and a trailing "%" for multiplying options. A multiplier of
						// 1.2 arrives here as 20 and shows as 20%.
						str = "{0} {1:n0}{2}";
					} else {
                        str = "{0} {1:n01}{2}";
					}
					textAttributeValues[index].text = string.Format(str,
					                                                ItemUseMgr.GetOperatorTypeToString(option.optionOperator, optionValue),
					                                                optionValue,
					                                                (option.optionOperator != OptionOperator.Multiply) ? "" : "%");
				}
				++index;
			}

			// Hides the rows left over, so a weapon with two options and four rows hides only row
			// 3.
			for (; index < NormalItemAttribute.MAX_OPTION_COUNT; ++index) {
				textAttributeNames[index].gameObject.SetActive(false);
				textAttributeValues[index].gameObject.SetActive(false);
			}

			Vector3 tempPosTempEffect1 = new Vector3 (0, 115, -200);
			switch (itemAttribute.Grade) {
			case 1:
				if(appearItemEffect1 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect1, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 2:
				if(appearItemEffect2 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect2, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 3:
				if(appearItemEffect3 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect3, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 4:
				if(appearItemEffect4 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect4, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 5:
				if(appearItemEffect4 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect4, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			}

			// Parenting to the popup puts the effect on the UI layer at a fixed offset, and lets
			// InitSetting or CloseInfo find it through tempEffect1.
			if (tempEffect1 != null) {
				tempEffect1.transform.parent = this.transform;
				tempEffect1.transform.localPosition = tempPosTempEffect1;
				NGUITools.SetLayer(tempEffect1, gameObject.layer);
			}

			// Items of grade 4 or higher from a known box are announced in public chat with the
			// player's nickname, box name, grade and item name.
			if (luckyBoxAttribute != null && itemAttribute.Grade >= 4) {
				string chatMsg = string.Format (GetLoc.Get ("채팅알림_고급뽑기아이템획득"),
				                               GHGlobal.instance.userInfo.nickName, GetLoc.Get (luckyBoxAttribute.Name), GetLoc.Get (NormalItemAttribute.GradeToString (itemAttribute.Grade)), GetLoc.Get (itemAttribute.Name));
				ServerMessage.instance.SendChatMessage (chatMsg, (int)ChatMode.Public);
			}

			// Cleared once drawn so a later call does not draw the same item again.
			receivedItem = null;
		}

		
		GemInfoAttribute gemInfoAttribute = null;
		// Only reward-object gems reach this block, because isGem is set only by the reward Init.
		if (isGem && receivedGem != null) {
			gemInfoAttribute = receivedGem.attribute;
			if (!gameObject.activeInHierarchy) {
				gameObject.SetActive(true);
			}

			itemInfo.gameObject.SetActive(false);
			gemInfoTr.gameObject.SetActive(true);
			bgBlackSprite.SetActive(true);
			btnConfirm.localPosition = new Vector3(0, -250, -72);
			
			// Icon path is the gem's icon index followed by the shape suffix from the slot's
			// style.
			string iconPath = string.Format("{0}{1}", gemInfoAttribute.IconIndex, GemInfoAttribute.GetShapeFromiStyle(receivedGem.iStyle));

			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(gemIcon, iconPath));
			gemIconBG.mainTexture = GemInfoAttribute.LoadIconBgByGrade(gemInfoAttribute.GemGrade);
			gemIconBG.shader = StagePropertie.AlphaTest;
			GHGlobal.instance.AssetBundleLoadTexture("getItemBG", gemIconBG2);
			gemIconBG2.shader = StagePropertie.AlphaTest;

			var isAnim = gemIconBG2.GetComponent<GHUITextureLoader>();
			if (isAnim)
				isAnim.isActive = true;

			// PartsType 0 names the gem with its weapon shape and 1 with its armor shape; any
			// other value leaves the previous text. Both read rewardItem, which this block needs.
			if (gemInfoAttribute.PartsType == 0) {
				gemName.text = string.Format(GetLoc.Get(gemInfoAttribute.Name), GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(rewardItem.iStyle));
			}
			else if (gemInfoAttribute.PartsType == 1) {
				gemName.text = string.Format(GetLoc.Get(gemInfoAttribute.Name), GemInfoAttribute.GetShapeNameFromiStyleArmorGem(rewardItem.iStyle));
			}

			String gemTypeString = GemInfoAttribute.GetGemAttributeType(gemInfoAttribute);
			String gemPowerString = GemInfoAttribute.GetGemAttributePower(gemInfoAttribute);
			if (gemInfoAttribute.PartsType == 0) {
				// Both explanations take the gem's element type and power strings as format
				// arguments.
				gemExplanation1.text = string.Format(GetLoc.Get("_속성에게_추가데미지"), gemTypeString, gemPowerString);
			}
			else if (gemInfoAttribute.PartsType == 1) {
				gemExplanation1.text = string.Format(GetLoc.Get("_속성에게_피해감소"), gemTypeString, gemPowerString);

			}

            // The skill value stays 0 when the reward carries no option type; otherwise it comes
            // from the skill table at the reward's option level.
            float value = 0;
            if (rewardItem.iOptionType1 > 0)
            {
				GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[rewardItem.iOptionType1];
				print(gemSkillAttribute.OptionLevel1);
                value = GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, rewardItem.iOptionLev1);
            }
        
            string GemSkillExplain = string.Empty;
            gemExplanation2.gameObject.SetActive(true);
            GemSkillExplain = GemSkillAttribute.GetGemSkillTypeExplain(gemInfoAttribute.HunterType, rewardItem.iOptionType1);
                	
            gemExplanation2.text = string.Format(GetLoc.Get(GemSkillExplain), value);
            
            statNameGrade.text = GetLoc.Get("등급");
            staticTextEquipParts.SetActive(false);
            gemGrade.text = string.Empty;
            equipLevel.text = string.Empty;

			Vector3 tempPosTempEffect1 = new Vector3 (0, 115, -200);
			// Gem grades start at 0, one below item grades, so grade 0 uses the first effect.
			switch (gemInfoAttribute.GemGrade) {
			case 0:
				if(appearItemEffect1 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect1, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 1:
				if(appearItemEffect2 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect2, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 2:
				if(appearItemEffect3 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect3, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 3:
				if(appearItemEffect4 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect4, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			case 4:
				if(appearItemEffect4 != null) {
					tempEffect1 =  (GameObject)TG.Instantiate (appearItemEffect4, Vector3.zero, base.transform.rotation);
					tempEffect1.SetActive(true);
				}
				break;
			}

			if (tempEffect1 != null) {
				tempEffect1.transform.parent = this.transform;
				tempEffect1.transform.localPosition = tempPosTempEffect1;
				NGUITools.SetLayer(tempEffect1, gameObject.layer);
			}

            // Gems of grade 3 or higher are announced in public chat, except from boxes whose cash
            // type is gems.
            if (luckyBoxAttribute != null && gemInfoAttribute.GemGrade >= 3 && luckyBoxAttribute.CashType != REWARD_TYPE.eREWARD_GEM) {
				string chatMsg = string.Format (GetLoc.Get ("채팅알림_고급뽑기아이템획득"),
				                               GHGlobal.instance.userInfo.nickName, GetLoc.Get (luckyBoxAttribute.Name), GetLoc.Get (GemInfoAttribute.GradeToString (gemInfoAttribute)), GetLoc.Get (gemInfoAttribute.Name));
				ServerMessage.instance.SendChatMessage (chatMsg, (int)ChatMode.Public);
			}

            // Clearing both flags keeps a later item opening from re-entering the gem block.
            receivedGem = null;
            isGem = false;
		}
	}

	/// <summary>
	/// Turns a stored option into the number shown. Percentage types are fractions times 100, so
	/// 0.05 gives 5. Additive options pass through unchanged. Multiplying options show their excess
	/// over 1 as a percent, so 1.15 gives about 15. MoveSpeed is then scaled by 10, so an additive
	/// 0.3 gives 3.
	/// </summary>
	float GetItemOptionValue(OptionType optionType) {
		float value = 0f;

		if (optionType.optionType == SkillOption.Critical 
		    || optionType.optionType == SkillOption.Dodge
		    || optionType.optionType == SkillOption.AddFireDamage
		    || optionType.optionType == SkillOption.AddWaterDamage
		    || optionType.optionType == SkillOption.AddNatureDamage
		    || optionType.optionType == SkillOption.AddLightDamage
		    || optionType.optionType == SkillOption.AddDarknessDamage
		    || optionType.optionType == SkillOption.ReduceFireDamage
		    || optionType.optionType == SkillOption.ReduceWaterDamage
		    || optionType.optionType == SkillOption.ReduceNatureDamage
		    || optionType.optionType == SkillOption.ReduceLightDamage
		    || optionType.optionType == SkillOption.ReduceDarknessDamage
		    )
		{
			value = optionType.optionValue * (float)100f;
		}
		else {
			value = (optionType.optionOperator != OptionOperator.Multiply) ? optionType.optionValue : (optionType.optionValue - 1) * (float)100f;
			if (optionType.optionType == SkillOption.MoveSpeed)
				value *= 10f;
		}

		return value;
	}

	/// <summary>
	/// Does nothing until the confirm button is visible, so it cannot close mid-animation. It then
	/// frees LuckyBox for another opening, destroys the box and effect, refreshes the box unless it
	/// came from a reward, lets GemInventoryUI confirm any upgrade, restores the list camera, and
	/// deactivates the popup, which unregisters the closer.
	/// </summary>
	public void CloseInfo() {
		if (!btnConfirm.gameObject.activeSelf)
			return;

		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);

		Destroy(tempEffect1);
		Destroy(boxPrefab);

		if (calledBox.boxType != Server.LuckyBoxType.TicketGuardian) {
			calledBox.InitAttribute(luckyBoxAttribute);
		}

		if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.IsInitInstance) {
			GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.GemUpgradeConfirm ();
		}

		menuMainItemListUI2.transform.FindChild ("Camera").gameObject.SetActive (true);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Frees LuckyBox and opens the same box again with its attribute refreshed.
	/// </summary>
	void MessageOneMore() {
		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.SetIsOnGoing(false);

		calledBox.InitAttribute(luckyBoxAttribute);
		calledBox.OpenBox(true);
	}

	/// <summary>
	/// With a usable ticket the price is 1 ticket and the icon is the ticket item's. Otherwise the
	/// price comes from the cost table row for the starting character's class level, picked by box
	/// index, and the icon is the box's cash type. Box indexes not listed keep the previous
	/// tempCost. The price is shown with thousands grouping, so 1500 shows as "1,500".
	/// </summary>
	void SetOneMorePrice() {
		int itemID = DataType.GetUseableLuckyboxTicketItemID(calledBox.boxType);

		if(calledBox.TicketCheck()) {
			if (GHGlobal.ShowDebugLog) {Debug.Log("have Ticket");}

			oneMorePriceIconName = GlobalData.instance.itemAttributesMap[itemID].IconIndex;
			tempCost = 1;
		}
		else {
			if (GHGlobal.ShowDebugLog) {Debug.Log("have not Ticket");}
			oneMorePriceIconName = StringConverter.ConvertCashTypeToString (luckyBoxAttribute.CashType);
			int classLevel = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level;
			switch ((LuckyBoxType)luckyBoxAttribute.Index) {
			case LuckyBoxType.CharacterItemNormal:
				tempCost = GlobalData.instance.costAttributeMap[classLevel].ItemGachaCost;
				break;
			case LuckyBoxType.WeaponCash:
				tempCost = GlobalData.instance.costAttributeMap[classLevel].WeaponGachaCost;
				break;
			case LuckyBoxType.ArmorCash:
				tempCost = GlobalData.instance.costAttributeMap[classLevel].ArmorGachaCost;
				break;
			case LuckyBoxType.AccessoryCash:
				tempCost = GlobalData.instance.costAttributeMap[classLevel].AccessoryGachaCost;
				break;
			}
		}

		if (GHGlobal.ShowDebugLog) {Debug.Log("SetOneMorePrice" + tempCost);}
		oneMorePrice.text = string.Format("{0:n0}", tempCost);

		StagePropertie.RegisteUnload(this, true);
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(oneMorePriceType, oneMorePriceIconName));
	}


	/// <summary>
	/// Raises GHGlobal.TimeScale to 10 only before the result is drawn; OpenAni sets it back to 1.
	/// </summary>
	void MessageSkip() {
		//이펙트 넘기기
		if (isBoxOpen == false) {
			GHGlobal.TimeScale = 10;
		}
	}
}
