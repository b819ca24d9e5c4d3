using System.Collections.Generic;
using Server;
using UnityEngine;

public class ReviveUI : MonoBehaviour
{
	public static ReviveUI Instante;

	private TextMesh textContents;
	private TextMesh btnText;
	private UITexture priceIcon;
	private UILabel price;
	private UILabel itemCount;
	private TextMesh itemType;

	private int crystalRevivePrice;

	private Transform TextTitle;
	private Transform TextTitleUnderline;
	private Transform UIMainBG;

	private Player riviveTargetPlayer;

	private bool initPrefab;

	private GameObject takeStageGuardiansParent;
	private GameObject takeStageGuardianIcon;
	private TextMesh takeStageGuardiansCount;
	private GameObject textTakeMonster;
	GameObject[] takeStageGuardianIcons = new GameObject[GHMenu.maxTakeStageGuardianNumber];

	void OnDestroy()
	{
		Instante = null;
		riviveTargetPlayer = null;
		itemCount = null;
	}

	public void InitInstance()
	{
		Instante = this;
	}
	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = CancelBtn;
		uiCloser.tr = transform;

		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void Update()
	{
		// 레이드 또는 보스(패턴이 겹쳐서) 제외하고는 0으로 만든다.
		if (StagePropertie.IsStageRaidOrBoss == false)
			GHGlobal.TimeScale = 0;
	}

	public void Popup(Player player)
	{
		if (initPrefab == false)
		{
			itemCount = transform.FindChild("ItemCount").GetComponent<UILabel>();
			itemType = transform.FindChild("ItemType").GetComponent<TextMesh>();
			textContents = transform.FindChild("TextContents").GetComponent<TextMesh>();
			btnText = transform.FindChild("BtnRevive/Text").GetComponent<TextMesh>();

			priceIcon = transform.FindChild("BtnRevive/Icon").GetComponent<UITexture>();
			price = transform.FindChild("BtnRevive/Price").GetComponent<UILabel>();

			TextTitle = transform.FindChild("TextTitle");
			TextTitleUnderline = transform.FindChild("TextTitleUnderline");
			UIMainBG = transform.FindChild("Bg");

			SettingTakeGuardianIconPrefab();

			initPrefab = true;
		}

		StagePropertie.RegisteUnload(this);
		gameObject.SetActive(true);

		riviveTargetPlayer = player;

		//현재 버튼의 가격. 
		crystalRevivePrice = System.Convert.ToInt32(GlobalData.instance.configDataMap["CharacterRevival"]);

		//가격 표시
		RefreshInfo();
	}

	public void RefreshInfo()
	{
		if (GHGlobal.instance.UserReviveStone.Count == 0)
		{
			itemType.text = GetLoc.Get("보유한 크리스탈");
			itemCount.text = string.Format("{0}", GHGlobal.instance.UserCrystal);

			textContents.fontSize = 18;
			textContents.text = string.Format(GetLoc.Get("부활_크리스탈부활질의"), GlobalData.instance.configDataMap["CharacterRevival"]);
			btnText.text = GetLoc.Get("부활");

			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(priceIcon, "iconCrystal", StagePropertie.AlphaTest));
			price.text = crystalRevivePrice.ToString();

			IsEnoughCrystalCB();
		}
		else
		{
			itemType.text = GetLoc.Get("보유한 부활석");
			itemCount.text = string.Format("{0}", GHGlobal.instance.UserReviveStone);

			textContents.fontSize = 24;
			textContents.text = GetLoc.Get("부활_질의메시지");
			btnText.text = GetLoc.Get("부활");

			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(priceIcon, "iconReviveStone01", StagePropertie.AlphaTest));
			price.text = 1.ToString();
		}

		priceIcon.shader = StagePropertie.AlphaTest;

		DungeonType StageType = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID].DungeonType;

		if( StageType == DungeonType.Event )
		{
			this.transform.localPosition = new Vector3( 0f, 102f, -200f );
			TextTitle.localPosition = new Vector3(14f, 61f, -125f );
			TextTitleUnderline.localPosition = new Vector3(0f, 40f, 0f);
			UIMainBG.localPosition = new Vector3(0f, -45f, -0.01f );
			UIMainBG.localScale = new Vector3(595f, 315f, 1f);
			takeStageGuardiansParent.SetActive(false);
		}
		else
		{
			this.transform.localPosition = new Vector3( 0f, -17f, -200f );
			TextTitle.localPosition = new Vector3(14f, 219f, -125f );
			TextTitleUnderline.localPosition = new Vector3(0f, 201f, 0f);
			UIMainBG.localPosition = new Vector3(0f, 34f, -0.01f );
			UIMainBG.localScale = new Vector3(595f, 450f, 1f);
			takeStageGuardiansParent.SetActive(true);
			ShowTakeStageGuardiansIcon();
		}
	}

	// 부활창의 부활 버튼 클릭
	public void ReviveBtn()
	{
		System.GC.Collect();

		if (GHGlobal.instance.UserReviveStone.Count == 0)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(ConfirmUseCrystalCB),
			                                                                             GetLoc.Get("_크리스탈으로 부활"),
			                                                                             string.Format(GetLoc.Get("부활_크리스탈부활질의확인"), GlobalData.instance.configDataMap["CharacterRevival"]),
			                                                                             Modalable.ModalType.Modal,
			                                                                             GetLoc.Get("확인"),
			                                                                             GetLoc.Get("취소"));
		}
		else
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(ConfirmUseReviveStoneCB),
			                                                                             GetLoc.Get("_부활석으로 부활"),
			                                                                             GetLoc.Get("부활_질의확인"),
			                                                                             Modalable.ModalType.Modal,
			                                                                             GetLoc.Get("확인"),
			                                                                             GetLoc.Get("취소"));
		}
	}

	private void IsEnoughCrystalCB()
	{
		if (GHGlobal.instance.UserCrystal < crystalRevivePrice)
		{
			price.color = Color.red;
		}
		else
		{
			price.color = Color.white;
		}
	}

	private void ConfirmUseCrystalCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			if (GHGlobal.instance.EnoughPrice(REWARD_TYPE.eREWARD_CRYSTAL, (int)GlobalData.instance.configDataMap["CharacterRevival"]) == false)
			{
				CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL, IsEnoughCrystalCB);
			}
			else
			{
				int useCrystal = (int)GlobalData.instance.configDataMap["CharacterRevival"];
				GHGlobal.instance.UserCrystal -= useCrystal;
				ServerMessage.instance.SendSpendCrystal(CrystalSpendType.CharacterRevive, useCrystal);

				ReviveHero();
			}
		}
	}

	private void ConfirmUseReviveStoneCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			ServerMessage.instance.SendUseItemEvent(GHGlobal.instance.UserReviveStone.UseItem());

			ReviveHero();
		}
	}

	private void ReviveHero()
	{
		GHStage.useRevivePlayerCount++;

		riviveTargetPlayer.RevivePlayer();
		Destroy(riviveTargetPlayer.dieSpawnEffect);

		Player.RefreshSelectPlayer();

		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log("ReviveHero :: Time.timeScale = 1");
#endif
		}
		GHGlobal.TimeScale = 1;

		gameObject.SetActive(false);
	}


	public void CancelBtn()
	{
		string contents = "마을이동_가디언포기확인";
		DungeonType StageType = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID].DungeonType;
		if (StageType == DungeonType.Event)
		{
			 contents = "마을이동_속성던전";
		}

		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(CancelBtnCB),
		                                                                    GetLoc.Get("포기"),
			GetLoc.Get(contents),
		                                                                    Modalable.ModalType.Modal,
		                                                                    GetLoc.Get("확인"),
		                                                                    GetLoc.Get("취소"));
	}

	private void CancelBtnCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			GHStage.instance.SendStageGiveUpRequest(StageKind.MenuMain);
			gameObject.SetActive(false);
		}
	}

	private void SettingTakeGuardianIconPrefab()
	{
		takeStageGuardiansParent = transform.FindChild("TakeStageGuardiansParent").gameObject;

		takeStageGuardianIcon = transform.FindChild("TakeStageGuardiansParent/TakeStageGuardianIcon").gameObject;

		takeStageGuardiansCount = transform.FindChild("TakeStageGuardiansParent/TakeStageGuardiansCount").GetComponent<TextMesh>();

		textTakeMonster = transform.FindChild("TakeStageGuardiansParent/TextTakeMonster").gameObject;
	}

	private void ShowTakeStageGuardiansIcon()
	{
		int tempCount = 0;
		int[] takeStageGuardianIconIDs = new int[5] {0,0,0,0,0};

		textTakeMonster.SetActive(false);

		//arg:{guradian id, use count}
		foreach (KeyValuePair<int, int> GuardianIDUseCount in GHStage.instance.getGuardianID)
		{
			for (int i = 0; i < GuardianIDUseCount.Value; i++)
			{
				takeStageGuardianIconIDs[tempCount] = GuardianIDUseCount.Key;
				tempCount++;
			}
		}

		takeStageGuardiansCount.text = string.Format("({0}/{1})", tempCount, GHMenu.maxTakeStageGuardianNumber);

		float plusIconsSpace = 0;

		switch (tempCount)
		{
			case 0:
				textTakeMonster.SetActive(true);
				break;
			case 1: plusIconsSpace = 0;
				break;
			case 2: plusIconsSpace = -44f;
				break;
			case 3: plusIconsSpace = -94f;
				break;
			case 4: plusIconsSpace = -144f;
				break;
			case 5: plusIconsSpace = -194f;
				break;
			default: plusIconsSpace = 0;
				break;
		}

	

		for ( int i = 0; i < 5; ++i)
		{	
			if (takeStageGuardianIcons[i] == null)
			{
				takeStageGuardianIcons[i] = TG.Instantiate(takeStageGuardianIcon) as GameObject;
			}

			if (takeStageGuardianIconIDs[i] != 0)
			{
				int icon = GlobalData.GetMonsterAttributeByGuardianID(takeStageGuardianIconIDs[i]).Id;

				if (gameObject.activeSelf == false)
					gameObject.SetActive(true);

				UITexture texture = takeStageGuardianIcons[i].GetComponent<UITexture>() != null ?
				                    takeStageGuardianIcons[i].GetComponent<UITexture>() :
				                    takeStageGuardianIcons[i].AddComponent<UITexture>();
				BundleManager.instance.StartCoroutine(
					BundleManager.BundleTextureLoad(texture, GlobalData.instance.monsterAttributeMap[icon].IconIndex, StagePropertie.AlphaTest));
			}

			takeStageGuardianIcons[i].transform.parent = takeStageGuardianIcon.transform.parent;

			Vector3 localPosition = takeStageGuardianIcon.transform.localPosition + new Vector3(plusIconsSpace + i * 96, 0, 0);
			takeStageGuardianIcons[i].transform.localPosition = localPosition;
			takeStageGuardianIcons[i].transform.localScale = new Vector3(88, 88, 1);
			takeStageGuardianIcons[i].SetActive(true);
		}
	}
}
