/*
 * Shows a growth hint for the selected character. Init caches the panel's child widgets, clears
 * the need flags and list, and then runs ChackNeedGrowth. That method compares skill grades,
 * equipped items and the attack guardian with the character level, and records each category that
 * applies. It then picks one category at random and sets the guide text, the action button's label
 * and icon, and the method name held by the button's SendMessageParent. When no category applies
 * it returns before touching the text or the button.
 */
using UnityEngine;
using System.Collections.Generic;

#region GrowGuide

public class GrowGuide : GHSingleton<GrowGuide, GrowGuideAttribute>
{
	#region Variables
	TextMesh guideText;
	TextMesh actionButtonText;
	UISprite actionButtonIcon;
	
	SendMessageParent actionButtonMessage;

	bool needTraining = false;
	bool needNewItem = false;
	bool needItemEnchant = false;
	bool needGuardianEnchant = false;

	/// <summary>
	/// Filled in a fixed order (new item, item enchant, training, guardian enchant), with each
	/// category at most once, and then sampled by index.
	/// </summary>
	List<allNeedItemType> needItemList = new List<allNeedItemType>();

	enum allNeedItemType
	{
		traning,
		newItem,
		itemEnchant,
		guardianEnchant,
	}

	#endregion
	
	#region Methods

	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);
	}

	public void Init()
	{
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("init");
		}
		// Each FindChild path must exist under this object, because a missing child gives null and
		// the following GetComponent call throws.
		guideText = transform.FindChild("GuideText").GetComponent<TextMesh>();
		
		actionButtonText = transform.FindChild ("ButtonAction/Text").GetComponent<TextMesh>();
		actionButtonIcon = transform.FindChild ("ButtonAction/Icon").GetComponent<UISprite>();
		actionButtonMessage = transform.FindChild("ButtonAction").GetComponent<SendMessageParent>();

		transform.FindChild("Texture").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;

		// Init can run again on the same instance, so it clears the old state first; otherwise
		// earlier flags would stay set and the list would collect duplicate entries.
		needTraining = false;
		needNewItem = false;
		needItemEnchant = false;
		needGuardianEnchant = false;
		needItemList.Clear ();

		ChackNeedGrowth();
	}

	void ChackNeedGrowth()
	{
		var playerSkillAttribute = GlobalData.instance.playerDataMap[MenuMainCastle.SelectCharacterType].playerSkillAttributeMap;
		
		int classStrartSkillID = Server.DataType.GetClassSkillIDStartIndex(MenuMainCastle.SelectCharacterType);
		
		// Scans a fixed block of 20 skill IDs starting at the class's start index. IDs that have
		// no attributes are logged and skipped.
		for(int i = 0; i < 20; i++)
		{
			int skillID = classStrartSkillID + i;
			
			if(playerSkillAttribute.ContainsKey(skillID) == false)
			{
				Debug.LogWarning("if (playerSkillAttribute.ContainsKey(skillID) == false)::" + skillID, transform);
				continue;
			}

			int clientSkillGrade = 0;
			
			//유저가 보유한 스킬인지 확인.
			if(GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType))
			{
				clientSkillGrade = GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].skillGradeMap[skillID];
			}

			//패시브 스킬은 이하의 판단에 의해 프레임이 그려지는 걸 방지
			if(playerSkillAttribute[skillID].Length == 1)
				continue;
			
			// Skips skills already at their top grade. With 5 grade entries and grade 4, 4 + 1
			// equals the length, so there is no next grade; at grade 2 the next entry is index 3.
			if(clientSkillGrade + 1 == GlobalData.instance.playerDataMap[MenuMainCastle.SelectCharacterType].playerSkillAttributeMap[skillID].Length)
				continue;
			
			var nextGradeAttribute = GlobalData.instance.playerDataMap[MenuMainCastle.SelectCharacterType].playerSkillAttributeMap[skillID][clientSkillGrade + 1];

			int studyLv = nextGradeAttribute.StudyLv;

			// Training is flagged only when the level is strictly above the next grade's StudyLv:
			// level 11 against StudyLv 10 counts, but level 10 does not.
			if(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level > studyLv)
			{
				needTraining = true;
			}
		}

		if(needTraining)
		{
			actionButtonMessage.functionName = "MessageOpenTraning";
		}




		// Potion slots are ignored. An empty slot flags a new item, and so does an item whose Lv
		// plus 5 is below the character level (Lv 20 at level 26, since 25 < 26). A weapon or
		// armour below enchant index 3 flags enchanting.
		foreach(var itemData in GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap)
		{
			if(itemData.Key == Server.ITEM_TYPE.POTION1 || itemData.Key == Server.ITEM_TYPE.POTION2)
				continue;

			if(itemData.Value != null)
			{
				if(itemData.Value.attribute.Lv + 5 < GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level)
				{
					needNewItem = true;
				}

				if(itemData.Key == Server.ITEM_TYPE.WEAPON || itemData.Key == Server.ITEM_TYPE.ARMOR)
				{
					if(itemData.Value.enchantIndex < 3)
					{
						needItemEnchant = true;
					}
				}
			}
			
			if(itemData.Value == null)
			{
				needNewItem = true;
			}
		}

		// A UID of 0 means no attack guardian is set. The guardian counts as behind when its level
		// plus 2 is below the character level, for example lev 8 at level 11.
		if(GHGlobal.instance.userInfo.attackGuardianUID != 0)
		{
			var guardian = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID);
		
			if((int)guardian.lev + 2 < GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level)
			{
				needGuardianEnchant = true;
			}
		}

		if(needNewItem)
		{
			needItemList.Add (allNeedItemType.newItem);
		}

		if(needItemEnchant)
		{
			needItemList.Add (allNeedItemType.itemEnchant);
		}

		if(needTraining)
		{
			needItemList.Add (allNeedItemType.traning);
		}
		
		if(needGuardianEnchant)
		{
			needItemList.Add (allNeedItemType.guardianEnchant);
		}

		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("needItemList.Count=" + needItemList.Count);
		}

		// The panel registers with StagePropertie only when there is a suggestion. With an empty
		// list the method returns, and the labels and button keep whatever they showed before.
		if(needItemList.Count > 0) {
			StagePropertie.RegisteUnload(this, true);
			Debug.Log(this.gameObject.activeInHierarchy);
		} else {

			return;
		}

		// Unity's integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
		// can be chosen, each with equal chance.
		int randomSelectNumber = Random.Range (0, needItemList.Count);

		Debug.Log("randomSelectNumber = " + randomSelectNumber);

		allNeedItemType selectGuideItem = needItemList [randomSelectNumber];

		Debug.Log("selectGuideItem = " + selectGuideItem);

		// Every branch sets the same five things: the label, the icon sprite, the icon scale, the
		// guide text and functionName. The default branch repeats the new-item setup.
		switch(selectGuideItem) {
		case allNeedItemType.traning:
			
			actionButtonText.text = GetLoc.Get("수련 하기");
			actionButtonIcon.spriteName = "iconSkill";
			actionButtonIcon.transform.localScale = new Vector3(48, 38, 1);
			guideText.text = GetLoc.Get ("수련 하기_설명");
			actionButtonMessage.functionName = "MessageOpenTraning";
			break;
			
		case allNeedItemType.newItem:
			actionButtonText.text = GetLoc.Get("상점 가기");
			actionButtonIcon.spriteName = "IconShop";
			actionButtonIcon.transform.localScale = new Vector3(48, 46, 1);
			guideText.text = GetLoc.Get ("상점 가기_설명");
			actionButtonMessage.functionName = "MessageOpenShop";
			break;
			
		case allNeedItemType.itemEnchant:
			actionButtonText.text = GetLoc.Get("가방 열기");
			actionButtonIcon.spriteName = "IconInventory";
			actionButtonIcon.transform.localScale = new Vector3(44, 46, 1);
			guideText.text = GetLoc.Get ("가방 열기_설명");
			actionButtonMessage.functionName = "MessageOpenInventory";
			break;
			
		case allNeedItemType.guardianEnchant:
			actionButtonText.text = GetLoc.Get("강화 하기");
			actionButtonIcon.spriteName = "iconGuardianInventory";
			actionButtonIcon.transform.localScale = new Vector3(60, 46, 1);
			guideText.text = GetLoc.Get ("강화 하기_설명");
			actionButtonMessage.functionName = "MessageOpenCompose";
			break;
			
		default:
			actionButtonText.text = GetLoc.Get("상점 가기");
			actionButtonIcon.spriteName = "IconShop";
			actionButtonIcon.transform.localScale = new Vector3(48, 46, 1);
			guideText.text = GetLoc.Get ("상점 가기_설명");
			actionButtonMessage.functionName = "MessageOpenShop";
			break;
		}

	}
	
	/// <summary>
	/// The strings assigned to actionButtonMessage.functionName above match these method names, so
	/// renaming a handler means changing both. Each handler deactivates the panel after opening its
	/// menu.
	/// </summary>
	void MessageOpenTraning()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.ChangeCharacter, false);
		gameObject.SetActive(false);
	}

	void MessageOpenShop()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.LuckyBox, true);
		gameObject.SetActive(false);
	}

	void MessageOpenInventory()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.Inventory, false);
		gameObject.SetActive(false);
	}

	void MessageOpenCompose()
	{
		MyGuardianList.instance.Init(0, MyGuardianList.ListType.ComposeInit);
		gameObject.SetActive(false);
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}

	#endregion
}

#endregion
