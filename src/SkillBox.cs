/*
 * Builds a skill upgrade popup for the character class selected in MenuMainCastle and handles the
 * gold-paid upgrade request. InitSkillUpgradeUI is a coroutine that reads the skill's per-grade
 * attribute array. It fills in the current grade's description and help button, and the next
 * grade's icon, name, required level, progress gauge and before/after stat rows. MessageUpgrade
 * checks max grade, gold, a prerequisite skill and character level before opening a confirm
 * dialog. SkillUpgradeCB sends the request, OnResultUpgradeSkill applies a successful result
 * locally, and the completion callback runs InitSkillUpgradeUI again with the new grade. The
 * HeroUI flag IngEnchantMessage is set while a request is pending, which blocks a second one.
 */
using UnityEngine;
using System;
using System.Collections;
using static Definition;
using Server;
using static Server.MsgStruct;

//스킬 업그레이드 팝업 관련 코드

public class SkillBox : MonoBehaviour
{
    /// <summary>
    /// Found under "Scale/Explain" on the first init and reused afterwards.
    /// </summary>
    private UILabel explain = null;
    public TextMesh needLevel = null;
    public UITexture skillIcon = null;
    public UISprite skillLevelGuage = null;
    public TextMesh skillName = null;
    public UILabel skillLevel = null;
    public UILabel upgradePrice = null;
	
	/// <summary>
	/// Three rows: for active skills they hold damage, SP cost and cooldown; passive skills use
	/// only row 0.
	/// </summary>
	public TextMesh[] statBefore = new TextMesh[3];
	public GameObject[] StatArrowIcon = new GameObject[3];
	public TextMesh[] statAfter = new TextMesh[3];

	/// <summary>
	/// Font colour applied to needLevel when the character's level is below the next grade's
	/// StudyLv.
	/// </summary>
	public Color needLevelAlert = Color.red;
	public Color needMoneyAlert = Color.red;
	
	public GameObject btnQuestion = null;
	public GameObject btnUpgrade = null;
	
	private int skillID = 0;
	private int skillGrade = 0;
	private GlobalData.PlayerSkillAttribute playerSkillAttribute;
	/// <summary>
	/// Attribute of the grade after the current one, or the current grade itself at max grade;
	/// MessageUpgrade and the server callbacks read it.
	/// </summary>
	private GlobalData.PlayerSkillAttribute nextSkillAttribute = null;
	/// <summary>
	/// Highest grade index, the attribute array length minus one; for example, 6 entries give
	/// grades 0 to 5.
	/// </summary>
	private int allGrade = 0;
	private int nextGrade = 0;
	
	private Server.ClassType classType;
	
	private UISprite gemIcon = null;
	
	private GameObject newIcon = null;
	
	private bool isMaxGrade = false;

	/// <summary>
	/// Must be started with StartCoroutine, and skillGrade must be a valid index into the attribute
	/// array. The skillID and skillGrade fields are assigned only at the end, so across the yields
	/// they still hold the previous call's values.
	/// </summary>
	public IEnumerator InitSkillUpgradeUI(int skillID, int skillGrade)
	{
		StagePropertie.RegisteUnload(this);
		
		isMaxGrade = false;
		
		classType = MenuMainCastle.SelectCharacterType;
		
		//데이타 요청
		GlobalData globalData = GlobalData.instance;
		
		// The attribute array for this class and skill, indexed by grade.
		GlobalData.PlayerSkillAttribute[] playerSkillAttributes
			= globalData.playerDataMap[classType].playerSkillAttributeMap[skillID];
		allGrade = playerSkillAttributes.Length - 1;
		
		gemIcon = transform.FindChild("BtnUpgrade/GemIcon").GetComponent<UISprite>();
		
		// A skill flagged as new gets the "iconNew" bundle object as a child at a fixed local
		// position. The flag is then removed, so the icon appears only on this first init.
		if(GHGlobal.instance.newSkillAlarm.Contains(skillID))
		{
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
			
			newIcon = BundleManager.InstantiateObject("iconNew") as GameObject;
			newIcon.transform.parent = transform;
			// Puts the icon on the parent's layer so the same camera renders it.
			NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
			
			newIcon.transform.localScale = new Vector3(1, 1, 1);
			newIcon.transform.localPosition = new Vector3(217, 50, -25);
			
			UISprite child = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
			child.depth = 17;
			
			child.MakePixelPerfect();
			
			GHGlobal.instance.newSkillAlarm.Remove(skillID);
		}

		//현재 단계
		playerSkillAttribute = playerSkillAttributes[skillGrade];
		// A positive QuestionType enables the help button; MessageQuestionSkillUse passes that
		// value on.
		if(playerSkillAttribute.QuestionType > 0)
		{
			btnQuestion.SetActive(true);				
		}
		else
		{
			btnQuestion.SetActive(false);	
		}

		
		
		//다음 단계
		nextGrade = skillGrade + 1;
		// At max grade, the next grade falls back to the current one so that reads of the next
		// attribute stay in range. For example, with 6 entries and grade 5, nextGrade 6 exceeds
		// allGrade 5 and becomes 5.
		if(nextGrade > allGrade)
		{
			//최고레벨
			nextGrade = skillGrade;
			isMaxGrade = true;
		}
		
		// Stops before any text is set if nextGrade is still past the array's end.
		if(playerSkillAttributes.Length <= nextGrade)
		{
			yield break;
		}
			
		nextSkillAttribute = playerSkillAttributes[nextGrade];	
	
		if (explain == null) explain = transform.FindChild("Scale/Explain").GetComponent<UILabel>();
		explain.text = GetLoc.Get(playerSkillAttribute.Info);

		
		needLevel.text = string.Empty;
		
		// When the class's level is below the next grade's StudyLv, the required level is shown in
		// the alert colour. The upgrade button's collider is disabled and the button, gem icon and
		// price are dimmed.
		if(GHGlobal.classAttributeMap.ContainsKey(classType))
		if(GHGlobal.classAttributeMap[classType].Level < nextSkillAttribute.StudyLv)
		{
			needLevel.text = "Lv " + nextSkillAttribute.StudyLv;

			MaterialConfig materialConfig = needLevel.GetComponent<MaterialConfig>();
			materialConfig.ChangeFontColor(needLevelAlert);
			
			//버튼비활성
			btnUpgrade.GetComponent<Collider>().enabled = false;
			btnUpgrade.transform.FindChild("Background").GetComponent<UISprite>().color = UIColor.tr20;
			gemIcon.color = UIColor.tr20;
			upgradePrice.color = UIColor.tr20;
		}
		
		// The texture component is added on first use, with StagePropertie's alpha-test shader.
		if (skillIcon == null)
		{
			skillIcon = transform.FindChild("SkillIcon").gameObject.AddComponent<UITexture>();
			skillIcon.shader = StagePropertie.AlphaTest;
		}
		
		// The icon's bundle is loaded first, before TG.GetIcon fetches the texture.
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(nextSkillAttribute.IconIndex));
		skillIcon.mainTexture = TG.GetIcon(nextSkillAttribute.IconIndex);
		
		skillName.text = GetLoc.Get(nextSkillAttribute.Name);                                                                                                                     
		
	    float guageBarWholeLenth = 79;
		// Gauge width is the grade fraction of 79 units; for example, grade 2 of 5 gives 31.6.
		float guageBarLenth = ((float)skillGrade / (float)allGrade) * guageBarWholeLenth;                                                                                        
	    
		skillLevel.text = string.Format("{0} / {1}", skillGrade, allGrade);	
		
		guageBarLenth = Math.Max(guageBarLenth,0.01f);
		
		// At grade 0 the width is 0, Math.Max raises it to 0.01, and this branch hides the gauge
		// instead of scaling it.
		if(guageBarLenth == 0.01f)
		{
			skillLevelGuage.enabled = false;
		}
		else
		{
		skillLevelGuage.transform.localScale = new Vector3(guageBarLenth, 19f, 1);
			skillLevelGuage.enabled = true;
		}
		
		// Active skill types fill all three rows; any other type goes to the passive switch below.
		if(nextSkillAttribute.SkillType == GlobalData.SkilllType.HandAttack 
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeA
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeB
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeC
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeD
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeE
			|| nextSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeF
		)  
		{
			// When learning (grade 0) or at max grade, only one grade's values are shown, in the
			// before column. Fixed damage takes priority over the damage ratio, and a ratio prints
			// as a percent, for example 1.5 as "150%".
			if(skillGrade == 0 || isMaxGrade == true)
			{
				//스킬습득시
				if(nextSkillAttribute.SkillFixedDamage != 0.0f)
				{
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> \t{1:n0}", GetLoc.Get("고정데미지"), nextSkillAttribute.SkillFixedDamage);
				}
				else if(nextSkillAttribute.DamageRatio != 0.0f)
				{
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> \t{1:n0}%", GetLoc.Get("공격력"), nextSkillAttribute.DamageRatio * 100);
				}
				else
				{
					statBefore[0].text = string.Empty;
				}
				
				statBefore[1].text = nextSkillAttribute.UseSp == 0.0f ? string.Empty : string.Format("<color=#c0ae9c>{0}</color> \t{1}", GetLoc.Get("SP소모"), nextSkillAttribute.UseSp);
				string strCT = nextSkillAttribute.CoolTime == 0.0f ? string.Empty : string.Format("<color=#c0ae9c>{0}</color> \t{1}{2}", GetLoc.Get("쿨타임"), nextSkillAttribute.CoolTime, GetLoc.Get("초"));
				statBefore[2].text = strCT;
				
				StatArrowIcon[0].SetActive(false);
				StatArrowIcon[1].SetActive(false);
				StatArrowIcon[2].SetActive(false);
				statAfter[0].text = string.Empty;
				statAfter[1].text = string.Empty;
				statAfter[2].text = string.Empty;
			}
			else
			{
				//스킬업그레이드시
				if(playerSkillAttribute.SkillFixedDamage != 0.0f)
				{
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> \t{1:n0}", GetLoc.Get("고정데미지"), playerSkillAttribute.SkillFixedDamage);
				}
				else if(nextSkillAttribute.DamageRatio != 0.0f)
				{
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> \t{1:n0}%", GetLoc.Get("공격력"), playerSkillAttribute.DamageRatio * 100);
				}
				else
				{
					statBefore[0].text = string.Empty;
				}
				
				
				statBefore[1].text = nextSkillAttribute.UseSp == 0.0f ? string.Empty : string.Format("<color=#c0ae9c>{0}</color> \t{1}", GetLoc.Get("SP소모"), playerSkillAttribute.UseSp);
				string strCT = nextSkillAttribute.CoolTime == 0.0f ? string.Empty : string.Format("<color=#c0ae9c>{0}</color> \t{1}{2}", GetLoc.Get("쿨타임"), playerSkillAttribute.CoolTime, GetLoc.Get("초"));
				statBefore[2].text = strCT;
				
				// The damage arrow shows when the next grade has a damage ratio, or when its fixed
				// damage is higher than the current grade's.
				StatArrowIcon[0].SetActive(nextSkillAttribute.DamageRatio == 0.0f ? false : true);
				if(playerSkillAttribute.SkillFixedDamage < nextSkillAttribute.SkillFixedDamage)
				{
					StatArrowIcon[0].SetActive(true);
				}
				StatArrowIcon[1].SetActive(nextSkillAttribute.UseSp == 0.0f ? false : true);
				StatArrowIcon[2].SetActive(nextSkillAttribute.CoolTime == 0.0f ? false : true);
				
				if(nextSkillAttribute.SkillFixedDamage != 0.0f)
				{
					statAfter[0].text = string.Format("{0:n0}", nextSkillAttribute.SkillFixedDamage);
				}
				else if(nextSkillAttribute.DamageRatio != 0.0f)
				{
					statAfter[0].text = string.Format("{0:n0}%", nextSkillAttribute.DamageRatio * 100);
				}
				else
				{
					statAfter[0].text = string.Empty;
				}
				
				statAfter[1].text = nextSkillAttribute.UseSp == 0.0f ? string.Empty : string.Format("{0:n0}", nextSkillAttribute.UseSp);
				string strCT_After = nextSkillAttribute.CoolTime == 0.0f ? string.Empty : string.Format("{0}{1}", nextSkillAttribute.CoolTime, GetLoc.Get("초"));
				statAfter[2].text = strCT_After;
			}
		}
		else
		{
			// Passive skills use only row 0, so rows 1 and 2 and their arrows are cleared first.
			statBefore[1].text = string.Empty;
			statBefore[2].text = string.Empty;
			statAfter[1].text = string.Empty;
			statAfter[2].text = string.Empty;
			
			StatArrowIcon[1].SetActive(false);
			StatArrowIcon[2].SetActive(false);
			
			switch(nextSkillAttribute.SkillType)
			{
			case GlobalData.SkilllType.AttackPassive :
				{//패시브
					// At grade 0 the skill is not yet learned, so the before value is shown as +0.
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1}", GetLoc.Get("공격력"), skillGrade == 0 ? 0 : playerSkillAttribute.AttackDamageMount);
					statAfter[0].text = string.Format("+{0}", nextSkillAttribute.AttackDamageMount);
				}
				break;
			case GlobalData.SkilllType.DefencePassive :
				{//패시브
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1}", GetLoc.Get("방어력"), skillGrade == 0 ? 0 : playerSkillAttribute.DefenseMount);
					statAfter[0].text = string.Format("+{0}", nextSkillAttribute.DefenseMount);
				}
				break;
			case GlobalData.SkilllType.CriticalPassive :
				{//패시브
					// Critical is stored as a fraction and shown as a percent with one decimal;
					// for example, 0.035 prints "+3.5%".
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1:n1}%", GetLoc.Get("치명타"), skillGrade == 0 ? 0.0f : playerSkillAttribute.CriticalMount * 100.0f);
					statAfter[0].text = string.Format("+{0:n1}%", nextSkillAttribute.CriticalMount * 100.0f);
				}
				break;
			case GlobalData.SkilllType.HPPassive :
				{//패시브
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1}", GetLoc.Get("최대HP"), skillGrade == 0 ? 0 : playerSkillAttribute.HPMaxMount);
					statAfter[0].text = string.Format("+{0}", nextSkillAttribute.HPMaxMount);
				}
				break;
			case GlobalData.SkilllType.MpPassive :
				{//패시브
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1}", GetLoc.Get("최대SP"), skillGrade == 0 ? 0 : playerSkillAttribute.SPMaxMount);
					statAfter[0].text = string.Format("+{0}", nextSkillAttribute.SPMaxMount);
				}
				break;
			case GlobalData.SkilllType.FixedAttackDamage :
				{//패시브
					statBefore[0].text = string.Format("<color=#c0ae9c>{0}</color> +{1}", GetLoc.Get("고정데미지"), skillGrade == 0 ? 0 : playerSkillAttribute.FixedDamageMount);
					statAfter[0].text = string.Format("+{0}", nextSkillAttribute.FixedDamageMount);
				}
				break;
			}
		}
		
		// At max grade this overrides the rows set above: the upgrade button is hidden and the
		// after column and arrows are blanked. The price is set only when another grade exists.
		if(isMaxGrade == true)
		{
			//최고레벨
			btnUpgrade.SetActive(false);
			
			StatArrowIcon[0].SetActive(false);
			StatArrowIcon[1].SetActive(false);
			StatArrowIcon[2].SetActive(false);
			statAfter[0].text = string.Empty;
			statAfter[1].text = string.Empty;
			statAfter[2].text = string.Empty;
		}
		else
		{
			upgradePrice.text = string.Format("{0:n0}", nextSkillAttribute.ConsumeGold);
		}
		
		this.skillID = skillID;
		this.skillGrade = skillGrade;
	}
	
	/// <summary>
	/// Clears the new-skill marks first, then stops if a request is pending. Otherwise it runs the
	/// checks in order: max grade, gold, prerequisite, level. Only when all pass does it set
	/// IngEnchantMessage and open the confirm dialog.
	/// </summary>
	void MessageUpgrade()
	{
		if(playerSkillAttribute != null)
		{
			if(playerSkillAttribute.SkillType == GlobalData.SkilllType.HandAttack 
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeA
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeB
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeC
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeD
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeE
				|| playerSkillAttribute.SkillType == GlobalData.SkilllType.ActiveTypeF)
			{
				GHSingleton<HeroUI, HeroUIAttribute>.instance.HideNewIcon_ActiveSkillList();
			}
			else
			{
				GHSingleton<HeroUI, HeroUIAttribute>.instance.HideNewIcon_PassiveSkillList();
			}
		}
		
		if(newIcon)
			Destroy(newIcon);
		
		// Placed after the icon cleanup, so a click during a pending request still removes the new
		// marks.
		if(GHSingleton<HeroUI, HeroUIAttribute>.instance.IngEnchantMessage) return;
		
		if(isMaxGrade == true)
		{
			//스킬레벨 최대치
			ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(PopupListCamera.ShowCameraCB), GetLoc.Get("안내"), 
				string.Format(GetLoc.Get("SkillBox_최고레벨"), GetLoc.Get(playerSkillAttribute.Name)), Modalable.ModalType.Modal, string.Empty, string.Empty,
				true);
		}
		else
		{
			// Not enough gold opens a dialog whose Yes answer goes to OnNeedMoneyConfirmCB.
			if(nextSkillAttribute.ConsumeGold > GHGlobal.instance.UserGold)
			{
				//가진 돈보다 스킬금액이 클경우
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(OnNeedMoneyConfirmCB),  GetLoc.Get("골드 부족"), GetLoc.Get("골드 부족_상점유도"), Modalable.ModalType.Modal, string.Empty, string.Empty,
				true);
				
				return;
			}

			//스킬 선행확인 - 나이트어거스터->방패강타-> 내려치기
			if(skillID == 511011 || skillID == 512010)
			{
				// 511011 내려치기, 511005 방패강타
				// 512010 내려치기, 512005 방패강타
				int nID = 0;
				if(skillID == 511011)
					nID = 511005;
				if(skillID == 512010)
					nID = 512005;
				if(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].skillGradeMap[nID] == 0)
				{
					GlobalData.PlayerSkillAttribute[] pAttri = GlobalData.instance.playerDataMap[classType].playerSkillAttributeMap[nID];
					ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(PopupListCamera.ShowCameraCB), GetLoc.Get("_습득불가"),
						string.Format(GetLoc.Get("SkillBox_선행스킬"), GetLoc.Get(pAttri[0].Name)), Modalable.ModalType.Modal, string.Empty, string.Empty,
						true);
					return;
				}
			}
			
			// The level check is repeated here using the next grade's StudyLv read from the global
			// data.
			if(GHGlobal.classAttributeMap[classType].Level < GlobalData.instance.playerDataMap[classType].playerSkillAttributeMap[skillID][nextGrade].StudyLv)
			{
				ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(PopupListCamera.ShowCameraCB), "Notice",
					 ",Now allow level." , Modalable.ModalType.Modal, string.Empty, string.Empty,
				true); 

				return;
			}
			
			// Set before the dialog opens; cleared on No, on a failed reply, or after a successful
			// reply refreshes the panel.
			GHSingleton<HeroUI, HeroUIAttribute>.instance.IngEnchantMessage = true;
			
			// Grade 0 uses the learning text and higher grades the upgrade text; both are
			// formatted with the price and the next grade's name.
			if(skillGrade == 0)
			{
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(SkillUpgradeCB),  GetLoc.Get("스킬 업그레이드"),
					 string.Format(GetLoc.Get("SkillBox_스킬습득"), nextSkillAttribute.ConsumeGold, GetLoc.Get(nextSkillAttribute.Name)), Modalable.ModalType.Modal, string.Empty, string.Empty,
				true);
			}
			else
			{
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(SkillUpgradeCB),  GetLoc.Get("스킬 업그레이드"), 
					string.Format(GetLoc.Get("SkillBox_스킬강화"), nextSkillAttribute.ConsumeGold, GetLoc.Get(nextSkillAttribute.Name)), Modalable.ModalType.Modal, string.Empty, string.Empty,
				true);
			}
		}   
	}
	
	/// <summary>
	/// Yes opens the gold purchase window; any other answer does nothing.
	/// </summary>
	void OnNeedMoneyConfirmCB(ConfirmUI.QueryType queryType)
	{
		switch(queryType)
		{
		case ConfirmUI.QueryType.Yes :
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);		
			break;
		}
	}
	
	void SkillUpgradeCB(ConfirmUI.QueryType quaryType)
	{
		switch(quaryType)
		{
		case ConfirmUI.QueryType.Yes :
			// The server expects the skill ID relative to the class's first skill ID. For example,
			// if that start index were 511000, an Id of 511005 would be sent as 5.
			short SkillIDSelf = (short)(nextSkillAttribute.Id - Server.DataType.GetClassSkillIDStartIndex(classType));
			ServerMessage.instance.SkillUpgrade((short)classType, SkillIDSelf, (short)nextGrade, 
				Definition.Protocol.CGNETMESSAGE_RESULT_UPGRADE_SKILL,
				new ServerMessage.CallBackFn (OnResultUpgradeSkill));
			break;
		// Cancelling clears the pending flag so a new request can be made.
		case ConfirmUI.QueryType.No :
			GHSingleton<HeroUI, HeroUIAttribute>.instance.IngEnchantMessage = false;
			PopupListCamera.Show(true);
			break;
		}
	}
	
	/// <summary>
	/// Only result 1 updates grade and gold; any other result clears IngEnchantMessage so later
	/// upgrade requests can proceed.
	/// </summary>
	private void OnResultUpgradeSkill(byte[] receiveByte)
	{
		SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(receiveByte);
		
		// 1이면 성공
		if(result.nResult == 1)
		{
			// On success, the grade and gold are updated locally and a completion dialog opens;
			// its callback refreshes the panel.
			GHGlobal.classAttributeMap[classType].skillGradeMap[skillID] = (byte)nextGrade;
			
			GHGlobal.instance.UserGold -= nextSkillAttribute.ConsumeGold;

			ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(SkillUpgradeConfirmCompleteCB), GetLoc.Get("스킬_강화완료"), 
				string.Format(GetLoc.Get("SkillBox_스킬레벨업"), GetLoc.Get(nextSkillAttribute.Name), nextGrade));
		}
		else
		{
			GHSingleton<HeroUI, HeroUIAttribute>.instance.IngEnchantMessage = false;
			PopupListCamera.Show(true);
		}
	}
	
	/// <summary>
	/// Runs the refresh on GHGlobal when it exists, and otherwise on this box. A Unity coroutine
	/// stops if its host object is destroyed or disabled.
	/// </summary>
	private void SkillUpgradeConfirmCompleteCB(ConfirmUI.QueryType quaryType)
	{
		if(GHGlobal.instance != null)
			GHGlobal.instance.StartCoroutine(SkillUpgradeConfirmCompleteCB_Co());
		else
			StartCoroutine(SkillUpgradeConfirmCompleteCB_Co());
	}
	
	private IEnumerator SkillUpgradeConfirmCompleteCB_Co()
	{
		PopupListCamera.Show(true);
				
		// Runs init again with the new grade as the current grade, using the attribute's Id as the
		// skill ID.
		yield return StartCoroutine(InitSkillUpgradeUI(playerSkillAttribute.Id, nextGrade));
		
		TrainingCharacterStateUI.RefreshUI();
		
		// Waits until the HeroUI singleton exists before clearing its pending flag.
		while(GHSingleton<HeroUI, HeroUIAttribute>.IsInitInstance == false)
		{
			yield return null;
		}

		GHSingleton<HeroUI, HeroUIAttribute>.instance.IngEnchantMessage = false;
	}
	
		
	void OnDestroy()
	{
		// Frees the skill icon texture through GHGlobal.
		GHGlobal.Release(skillIcon);
	}
		
	public void MessageQuestionSkillUse()
	{
		
		if(GHGlobal.ShowDebugLog) Debug.Log("playerSkillAttribute.QuestionType = " + playerSkillAttribute.QuestionType);
		// Opens the help popup for the current grade's QuestionType.
		GHSingleton<QuestionSkillPopup, QuestionSkillPopupAttribute>.instance.Init(playerSkillAttribute.QuestionType);
	}
}
