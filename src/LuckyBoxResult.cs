/*
 * Shows the outcome of opening a lucky box in two stages. When more than one guardian was drawn,
 * it first shows a grid of guardian icons, then a row of bonus reward icons if there are any. Init
 * resolves child references once, hides both windows and picks the first stage to show. Closing
 * the guardian window leads into the bonus stage, and closing the bonus window or having no
 * rewards hides the object and calls SetFalseIsWaitDirectPopup. Icons are created for each opening
 * and destroyed when their window closes; the icon arrays hold 11 guardians and 5 rewards.
 */
using UnityEngine;

public class LuckyBoxResultAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName { get { return "LuckyBoxResult"; } }
	public override MessageVector3 LocalPosition
	{
		get {
			return new MessageVector3(-0.0001333952f, 0f, -1442.542f);
		}
	}
}

public class LuckyBoxResult : GHSingleton<LuckyBoxResult, LuckyBoxResultAttribute>
{
	private TextMesh textTitle;
	private GameObject getGuardianIcon;
	private UILabel getAddItemLabel;

	private Transform getGuardian;
	private GameObject getGuardianWindow;
	private GameObject bonusItemWindow;

	private UITexture[] getGuardianIcons = new UITexture[11];
	private UITexture[] itemIconTexture = new UITexture[5];
	private UITexture[] getAddItemIconsBg = new UITexture[5];
	private UILabel[] getAddItemLabels = new UILabel[5];

	/// <summary>
	/// Kept from Init so InitBounsItem can run later from the guardian window's close handler.
	/// </summary>
	private REWARD_OBJECT[] infoRewards;

	private bool isSetedPrefabs = false;


	void OnEnable()
	{
		GHGlobal.UIScaleTween(this.gameObject);

		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		// Back closes whichever window is showing; closing the bonus window also finishes the pending popup wait.
		uiCloser.closeFn = () =>
		{
			if (getGuardianWindow != null && getGuardianWindow.activeSelf)
				MessageCloseGuardianWindow();
			else
				MessageCloseAddItemWindow();
		};
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void SettingPrefabs()
	{
		getGuardianWindow = transform.FindChild("GetGuardianWindow").gameObject;
		bonusItemWindow = transform.FindChild("BonusItemWindow").gameObject;
		textTitle = transform.FindChild("GetGuardianWindow/GetGuardian/Title/TextTitle").GetComponent<TextMesh>();
		getGuardianIcon = transform.FindChild("GetGuardianWindow/GetGuardian/GetGuardianIcon").gameObject;
		getAddItemLabel = transform.FindChild("BonusItemWindow/GetAddItemLabel").GetComponent<UILabel>();
		getGuardian = transform.FindChild("GetGuardianWindow/GetGuardian");
	}

	public void Init(int[] getGuardianListIDs, REWARD_OBJECT[] infoRewards)
	{
		if(isSetedPrefabs == false)
		{
			SettingPrefabs();
			isSetedPrefabs = true;
		}
		getGuardianWindow.SetActive(false);
		bonusItemWindow.SetActive(false);
		this.infoRewards = infoRewards;
		// The title is the guardian count followed by localized text, e.g. "10" plus the string
		// for 10 draws.
		textTitle.text = string.Format("{0}{1}", getGuardianListIDs.Length, GetLoc.Get("연속뽑기결과_타이틀"));
		
		// A single guardian goes straight to the bonus stage; with no rewards as well, the panel
		// is hidden at once.
		if (getGuardianListIDs.Length > 1)
		{
			GameObject getGuardianUI = null;
			// Grid of four columns and rows 97 apart from (-145, 40). For example, i = 5 lands in
			// column 1, row 1 at (-48, -57).
			Vector3 getGuardianUIPos = new Vector3(-145f, 40f, -100f);

			for (int i = 0; i < getGuardianListIDs.Length; i++)
			{				
				GlobalData.GuardianAttribute guardian = GlobalData.GetGuardianAttributeByGuardianID(getGuardianListIDs[i] );
				// Each clone of the template icon gets its own UITexture, stored by index so
				// MessageCloseGuardianWindow can destroy it.
				getGuardianUI = (GameObject)TG.Instantiate (getGuardianIcon);
				
				getGuardianUI.transform.parent = getGuardian;
				getGuardianUI.transform.localScale = new Vector3(80f, 80f, 1);
				getGuardianUI.transform.localPosition = new Vector3(getGuardianUIPos.x + 97 * (i % 4),
				                                                    getGuardianUIPos.y - 97 * (i / 4),
				                                                    -100f);
				getGuardianIcons[i] = getGuardianUI.AddComponent<UITexture>();
				
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(getGuardianIcons[i], GlobalData.instance.monsterAttributeMap[guardian.GuardianBaseID].IconIndex, StagePropertie.AlphaTest));
			}
			getGuardianWindow.SetActive(true);

			StagePropertie.RegisteUnload(this);
		}
		// 상자를 열고 나온 가디언이 1개 이면서 받은 추가 아이템이 있으면
		else if(infoRewards.Length > 0)
		{
			InitBounsItem ();
			StagePropertie.RegisteUnload(this);
		}
		else
			gameObject.SetActive (false);
	}

	void MessageCloseGuardianWindow()
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log ("MessageCloseGuardianWindow");

		// Removes every guardian icon, then moves on to the bonus stage.
		for (int i = 0; i < getGuardianIcons.Length; i++)
		{
			if(getGuardianIcons[i] != null)
				Destroy(getGuardianIcons[i].gameObject);
		}
		getGuardianWindow.SetActive(false);
			
		InitBounsItem();
	}

	void InitBounsItem()
	{
		// With no rewards the flow ends here, hiding the panel and releasing the popup wait.
		if (infoRewards.Length == 0)
		{
			gameObject.SetActive(false);
			BMEvent.instance.SetFalseIsWaitDirectPopup();
			return;
		}
		
		bonusItemWindow.SetActive (true);

		GHGlobal.UIScaleTween(bonusItemWindow);
		SetBonusItems ();
	}

	void SetBonusItems()
	{
		GameObject getAddItemIcon;
		// Start x for each count, with icons 96 apart; five or more use -192. For example, three
		// rewards sit at -96, 0 and 96.
		float bounsItemXPosition = -192f;

		//보상 아이템 수에 따른 시작 X 위치
		switch(infoRewards.Length)
		{
			case 1:
				bounsItemXPosition = 0f;
				break;
			case 2:
				bounsItemXPosition = -51f;
				break;
			case 3:
				bounsItemXPosition = -96f;
				break;
			case 4:
				bounsItemXPosition = -143f;
				break;
		}


		for (int i = 0; i < infoRewards.Length; i++) 
		{
			// 아이템 아이콘 생성
			getAddItemIcon = new GameObject("GetAddItemIcon");
			getAddItemIcon.transform.parent = bonusItemWindow.transform;
			getAddItemIcon.transform.localScale = new Vector3(80f, 80f, 1);
			getAddItemIcon.transform.localPosition = new Vector3(bounsItemXPosition + 96 * i,
				27f, -100f);
			
			itemIconTexture[i] = getAddItemIcon.AddComponent<UITexture>();

			// Currency types get a named icon, the grade-1 background and an amount label. Items
			// get a grade background and a count label. Guardians get only an icon, while guardian
			// tickets and group items get the grade-1 background with no label.
			switch (infoRewards [i].nType) 
			{
			case (int)REWARD_TYPE.eREWARD_GOLD :
				case (int)REWARD_TYPE.eREWARD_HEIM:
				case (int)REWARD_TYPE.eREWARD_CRYSTAL:
				case (int)REWARD_TYPE.eREWARD_CASH_MAIL:
				case (int)REWARD_TYPE.eREWARD_GUILD_POINT:
					string fileName = StringConverter.ConvertRewardTypeToString ((REWARD_TYPE)infoRewards [i].nType);
					
					BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconTexture [i], fileName, StagePropertie.AlphaTest));

					// 해당 아이템 아이콘 배경 생성
					SetLuckyBoxIconBG (getAddItemIcon, bounsItemXPosition, i, 1); // 3성 배경
					
					// 해당 아이템 개수 텍스트 생성
					SetLuckyBoxLable (bounsItemXPosition + 96 * i + 30f, i, infoRewards [i].nAdditionalInfo.ToString());
					break;

				// 아이템 Item
				case (int)REWARD_TYPE.eREWARD_ITEM:
					
					GlobalData.NormalItemAttribute item = GlobalData.instance.itemAttributesMap [infoRewards [i].cid];
					
					// 해당 아이템 아이콘 생성
					BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconTexture [i], item.IconIndex, StagePropertie.AlphaTest));
					
					// 해당 아이템 등급에 맞는 아이콘 배경 생성
					SetLuckyBoxIconBG (getAddItemIcon, bounsItemXPosition, i, item.Grade);

					// The count label stays empty for a single item: nAdditionalInfo 1 shows
					// nothing, and 3 shows "3".
					SetLuckyBoxLable (bounsItemXPosition + 96 * i + 25f, i, infoRewards[i].nAdditionalInfo > 1 ? infoRewards[i].nAdditionalInfo.ToString() : string.Empty);
					break;
				
				// 가디언
				case (int)REWARD_TYPE.eREWARD_GUARDIAN:
					
					GlobalData.GuardianAttribute guardian = GlobalData.GetGuardianAttributeByGuardianID (infoRewards [i].cid);
					
					// 해당 가디언 아이콘 생성
					BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIconTexture[i], GlobalData.instance.monsterAttributeMap[guardian.GuardianBaseID].IconIndex, StagePropertie.AlphaTest));
					break;

				// 가디언 랜덤 소환권
				case (int)REWARD_TYPE.eREWARD_GUARDIAN_BOX:
					// 해당 아이템 아이콘 배경 생성
					SetLuckyBoxIconBG (getAddItemIcon, bounsItemXPosition, i, 1); // 3성 배경
					// 소환권 아이콘 생성
					BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconTexture [i], "Icon_RandomGuardianTicket", StagePropertie.AlphaTest));
					break;

				case (int)REWARD_TYPE.eREWARD_GROUP_ITEM:
					// 해당 아이템 아이콘 배경 생성
					SetLuckyBoxIconBG (getAddItemIcon, bounsItemXPosition, i, 1); // 3성 배경
					// 해당 아이템 아이콘 생성
					BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconTexture [i], GHGlobal.GetGroupItemName (infoRewards [i].cid), StagePropertie.AlphaTest));
					break;
				default:
					// Unknown reward types leave the icon object without a texture.
					Debug.LogWarning("infoRewards[i].nType is None chech! nType");
					break;
			}
		}
	}

	/// <summary>
	/// Clones the template label and stores it by slot so MessageCloseAddItemWindow can destroy it.
	/// </summary>
	void SetLuckyBoxLable(float posX, int i, string text)
	{
		getAddItemLabels[i] = (UILabel)TG.Instantiate (getAddItemLabel);
		getAddItemLabels[i].transform.parent = bonusItemWindow.transform;
		getAddItemLabels[i].transform.localScale = new Vector3(24f, 24f, 1);
		getAddItemLabels[i].transform.localPosition = new Vector3(posX, -5f, -100f);
		getAddItemLabels[i].text = text;
	}

	void SetLuckyBoxIconBG(GameObject iconGo, float bounsItemXPosition, int i, int grade)
	{
		// Clones the icon object so the copy already carries a UITexture, whose texture is then
		// replaced by the grade background; its z of -90 layers it apart from the icon at -100.
		GameObject getAddItemIconBg = (GameObject)TG.Instantiate (iconGo);
		getAddItemIconBg.transform.parent = bonusItemWindow.transform;
		getAddItemIconBg.transform.localScale = new Vector3(80f, 80f, 1);
		getAddItemIconBg.transform.localPosition = new Vector3(bounsItemXPosition + 96 * i,
		                                                    27f, -90f);

		getAddItemIconsBg[i] = getAddItemIconBg.GetComponent<UITexture>();
		getAddItemIconsBg[i].mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade (grade);
		getAddItemIconsBg [i].shader = StagePropertie.AlphaTest;
	}

	void MessageCloseAddItemWindow()
	{
		if(GHGlobal.ShowDebugLog)
			Debug.Log ("MessageCloseAddItemWindow");
		// Walks all five slots; slots not used by this reward count are null and skipped.
		for(int i = 0; i < itemIconTexture.Length; i++)
		{
			if(itemIconTexture[i] != null)
				Destroy(itemIconTexture[i].gameObject);
			if(getAddItemIconsBg[i] != null)
				Destroy(getAddItemIconsBg[i].gameObject);
			if(getAddItemLabels[i] != null)
				Destroy(getAddItemLabels[i].gameObject);
		}
		
		gameObject.SetActive(false);
		// Releases the BMEvent popup wait only after the panel is hidden.
		BMEvent.instance.SetFalseIsWaitDirectPopup();
	}
}
