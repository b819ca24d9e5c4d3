using Client;
using UnityEngine;

public class ReviveGuardianUI : MonoBehaviour
{
	public static ReviveGuardianUI instance;

	public TextMesh price;
	public TextMesh textContents;

	public UITexture faceIcon;
	public UILabel heldCrystal;

	private GlobalData.GuardianAttribute guardianAttribute;

	private GuardianInfo guardianInfo;
	private MatchAttackMonster matchAttackMonster;

	public void InitInstance()
	{
		instance = this;
	}

	public void Init(int guardianID, MatchAttackMonster matchAttackMonster)
	{
		if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.None)
		{
			return;
		}

		UIManager.instance.SetCurrentMenu(UIManager.MenuType.GuardianRevive);

		StagePropertie.RegisteUnload(this);
		gameObject.SetActive(true);

		// 레이드 또는 보스(패턴이 겹쳐서) 제외하고는 0으로 만든다.
		if (StagePropertie.IsStageRaidOrBoss == false)
		{
			GHGlobal.TimeScale = 0;
		}

		this.matchAttackMonster = matchAttackMonster;

		Client.UserInfo userInfo = GHGlobal.instance.userInfo;
		if (userInfo.friendInfo != null && userInfo.friendInfo.guardianID == guardianID)
		{
			guardianInfo = new GuardianInfo(0, userInfo.friendInfo.guardianID,
				userInfo.friendAattackerGuardianLevel, userInfo.friendInfo.guardianSkillLevel,
				userInfo.friendInfo.guardianAwakeLevel);
		}
		else
		{
			guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(matchAttackMonster.attackGuardianUID);
		}

		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
		guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);

		textContents.text = string.Format(GetLoc.Get("ReviveGuardianUI_가디언부활확인"), guardianAttribute.RevivalCrystal, GetLoc.Get(monsterAttribute.Name));

		price.text = guardianAttribute.RevivalCrystal.ToString();

		heldCrystal.text = GHGlobal.instance.userInfo.allCrystal.ToString();
    
		// 얼굴 아이콘을 설정한다.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, monsterAttribute.IconIndex, StagePropertie.AlphaTest));
	}

	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.tr = transform;
		uiCloser.closeFn = CancelBtn;

		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	private void ReviveBtn()
	{
		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log("ReviveBtn");
#endif
		}

		// 부족하면 
		if (GHGlobal.instance.UserCrystal < guardianAttribute.RevivalCrystal)
		{
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL);

			return;
		}

		if (PartyPlayManager.IsNetworkGameMode && StagePropertie.IsStageOrStageRaid == true && GHStage.IsFight == true)
		{
			PartyPlayManager.instance.SendPartyPlayStageRevival(1, (uint)guardianAttribute.RevivalCrystal        );
		}
		else
		{
			ServerMessage.instance.SendSpendCrystal(Server.CrystalSpendType.GuardianRevive, guardianAttribute.RevivalCrystal);

			GHGlobal.instance.UserCrystal -= guardianAttribute.RevivalCrystal;
			RevivalLocalOrNetworkGuardian(guardianInfo, matchAttackMonster, true);

			if (GHGlobal.ShowDebugLog)
			{
#if TEST || DEBUG
				Debug.Log("ReviveBtn :: Time.timeScale = 1");
#endif
			}
			GHGlobal.TimeScale = 1;
		}

		UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
		gameObject.SetActive(false);
	}

	public static void RevivalLocalOrNetworkGuardian(GuardianInfo guardianInfo, MatchAttackMonster matchAttackMonster, bool isLocalMainGuardian, CNetUserInfo netUserInfo=null)
	{
		MonsterFSM ghMonster = GHStage.LoadAttackGuardian(
			guardianInfo.guardianID,
			guardianInfo.lev,
			guardianInfo.skillLev,
			matchAttackMonster,
			false, true, guardianInfo);

		NavMeshAgent agent = ghMonster.GetComponent<NavMeshAgent>();

		if (matchAttackMonster)
		{
			matchAttackMonster.SetGaurdianRevive();
		}

		Vector3 revivePosition = Vector3.zero;

		if (isLocalMainGuardian == true)
		{
			GHStage.SetLocalUserMainGuardian(ghMonster, guardianInfo);

			revivePosition = Player.SelectPlayer.transform.position;
			ghMonster.MatchAttackMonster.SetGaurdianRevive();
		}
		else
		{
			ghMonster.NetworkID = guardianInfo.itemUID;
			ghMonster.SetNetworkActor(netUserInfo, true);
			if (netUserInfo != null && netUserInfo.player != null)
			{
				ghMonster.SetOwnerPlayer(netUserInfo.player, true);
				revivePosition = netUserInfo.player.transform.position;
			}
		}

		agent.enabled = false;
		ghMonster.transform.position = revivePosition;
		agent.enabled = true;

		if (netUserInfo != null)
		{
			PartyPlayManager.KeepActorStatus actorStatus = PartyPlayManager.GetActorStatus(netUserInfo.guardians[0].eid);
			ghMonster.NetworkAttackCommandIndex = actorStatus.attackCommandIndex + 10;
			ghMonster.NetworkCommandIndex = actorStatus.commandIndex + 10;
		}

		GHStage.useReviveGuardianCount++;

		if (StagePropertie.IsStageOrStageRaid)
		{
			if (GHGlobal.instance.userInfo.attackGuardianUID == guardianInfo.itemUID)
			{
				Player.SelectPlayer.helperGuardians[0] = ghMonster;
			}
			else
			{
				Player.SelectPlayer.helperGuardians[1] = ghMonster;
			}
		}
	}

	private void NeedMoney(ConfirmUI.QueryType queryType)
	{
		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log(queryType);
#endif
		}

		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log("NeedMoney :: Time.timeScale = 1");
#endif
		}
		// 부족해도 게임을 속행한다.
		GHGlobal.TimeScale = 1;
	}

	public void CancelBtn()
	{
		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log("CancelBtn");
#endif
		}

		UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
		gameObject.SetActive(false);

		if (GHGlobal.ShowDebugLog)
		{
#if TEST || DEBUG
			Debug.Log("CancelBtn :: Time.timeScale = 1");
#endif
		}
		GHGlobal.TimeScale = 1;
	}
}
