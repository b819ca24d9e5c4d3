/*
 * Drives the arena guardian editing panel. Show binds the prefab's child labels and sprites, keeps
 * the object across scene loads, then redraws both the attacker and defender sides. Each redraw
 * destroys the old guardian boxes in five slots, refills them from shared global state (the
 * selected attacker deck or the user's defender UIDs) and shows the summed population cost against
 * the league cap for the user's max level. Button messages switch the attacker deck, open the
 * deploy UI for one side, rename the deck or close the panel.
 */
using UnityEngine;
using Client;

/// <summary>
/// Gives the singleton base the anchor path and prefab name to load this UI from.
/// </summary>
public class ArenaGuardianManagingUIAttribute : GHSingletonAttribute
{
	public ArenaGuardianManagingUIAttribute() {}

	//! 이 UI 클래스에서 prefab의 path와 name을 반환합니다.
	public override string OrigianlPath { get { return GHSingletonAttribute.ContentsUI1_MiddleAnchor; } }
	public override string PrefabName { get { return "ArenaGuardianManagingUI"; } }
}
//! 수호신 편집창
public class ArenaGuardianManagingUI : GHSingleton<ArenaGuardianManagingUI, ArenaGuardianManagingUIAttribute>
{
	/// <summary>
	/// Shows the attacker deck's name; OnSubmit also writes to it after a rename.
	/// </summary>
	UILabel decName;

	UILabel attackerDeployCost;
	UILabel defenceDeployCost;
	public static readonly int DECK_COUNT = 4;
	/// <summary>
	/// One background sprite per attacker deck button, bound in InitPrefab from
	/// "AttackerGuardian/dec1" to "dec4".
	/// </summary>
	UISprite[] deckBackground = new UISprite[DECK_COUNT];

	/// <summary>
	/// Five defender slots, created once and reused; Refresh binds each slot's parent transform on
	/// first use.
	/// </summary>
	GaurdianBoxSetting[] myDefenceGuardianBoxes = new GaurdianBoxSetting[5];

	GaurdianBoxSetting[] myAttackerGuardianBoxes = new GaurdianBoxSetting[5];

	public enum RefreshType
	{
		NotInit,
		Attacker, Defender,
		RaidMainDeck, RaidSubDeck,
		
		//! 크루세이더
		Crusader,
	};


	/// <summary>
	/// Guards InitPrefab so child lookups and slot allocation happen only once per instance.
	/// </summary>
	bool initPrefab = false;
	internal void Show()
	{
		// Must run before either refresh, since both write to labels and slots that InitPrefab
		// binds.
		InitPrefab();

		gameObject.SetActive(true);
		// Keeps the panel alive across scene changes; OnLevelWasLoadedCallBack destroys it outside
		// the three allowed scenes.
		TG.DontDestroyOnLoad(gameObject);

		RefreshDefenderGuardianBox();
		RefreshAttackerGuardianBox();
	}

	/*!
	 * \brief
	 * Destroy
	 * 
	 * \returns
	 * void
	 */
	void OnDestroy()
	{
		base.OnDestroy();
	}

	void OnLevelWasLoadedCallBack()
	{
		string levelName = Application.loadedLevelName;
		// The panel survives only the main menu, defence field and stage select scenes; any other
		// scene removes it from the unload list and destroys it.
		if( levelName != SceneLoader.GetSceneFileName(StageKind.MenuMain)
		&&  levelName != SceneLoader.GetSceneFileName(StageKind.DefenceField)
		&&  levelName != SceneLoader.GetSceneFileName(StageKind.SelectStage)
		)
		{
			StagePropertie.destroyOnUnloadObjects.Remove(gameObject);
			UnityEngine.GameObject.Destroy(gameObject);
		}
	}

	//! 해당 타입의 UI만 리프레쉬합니다. 비 표시되는 경우에 대한 고려는 외부에서 해주어야 합니다.
	internal void RefreshUI(RefreshType refreshType)
	{
		switch (refreshType)
		{
		case RefreshType.Attacker:
			RefreshAttackerGuardianBox();
			break;
		case RefreshType.Defender:
			RefreshDefenderGuardianBox();
			break;
		case RefreshType.RaidMainDeck:
		case RefreshType.RaidSubDeck:
			break;

		case RefreshType.Crusader:
			break;
		}
	}
	void OnEnable()
	{
		// Registers MessageClose under this object's instance ID so a global close action can hide
		// the panel; OnDisable removes the same ID.
		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser (gameObject.GetInstanceID()){closeFn = MessageClose, tr = transform});
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	//! 전투로그
	void MessageShowBattleLog()
	{
        Debug.Log("MessageShowBattleLog");

	}

	//! 방어, 공성로그
	void MessageShowArenaLog()
	{
        Debug.Log("MessageShowArenaLog");
	}

	//! 출전버튼임. 출전.
	void MessageFight()
	{
        Debug.Log("MessageFight");
	}

	void ChangeDecK(int setIndex)
	{
		// Stores the index in the shared deck manager; the refresh that follows reads the deck and
		// button highlight back from it.
		GHGlobal.ArenaGuardianDeckManager.ArenaAttackerIndex = setIndex;
		RefreshAttackerGuardianBox();
	}

	void RefreshDecKIndexUI()
	{
		for (int i = 0; i < deckBackground.Length; i++)
		{
			// For example, if the index is 2, dec3 gets "BtnD_On" and the other three get
			// "BtnD_Off".
			deckBackground[i].spriteName = i == GHGlobal.ArenaGuardianDeckManager.ArenaAttackerIndex ? "BtnD_On" : "BtnD_Off";
		}
	}

	void MessageDec1()
	{
        Debug.Log("MessageDec1");
		ChangeDecK(0);
	}
	void MessageDec2()
	{
        Debug.Log("MessageDec2");
		ChangeDecK(1);
	}
	void MessageDec3()
	{
        Debug.Log("MessageDec3");
		ChangeDecK(2);
	}
	void MessageDec4()
	{
        Debug.Log("MessageDec4");
		ChangeDecK(3);
	}
	void MessageDec5()
	{
        Debug.Log("MessageDec5");
		ChangeDecK(4);
	}

	void MessageMyGuardian (int clickedIndex)
	{
		// clickedIndex is only logged; every slot opens the same attacker deploy UI.
		Debug.Log("MessageMyGuardian:" + clickedIndex);
		MessageManageAtkGuardian ();
	}
	void MessageMyGuardian1 ()
	{
		Debug.Log("MessageMyGuardian1");
		MessageMyGuardian (0);
	}
	void MessageMyGuardian2 ()
	{
		Debug.Log("MessageMyGuardian2");
		MessageMyGuardian (1);
	}
	void MessageMyGuardian3 ()
	{
		Debug.Log("MessageMyGuardian3");
		MessageMyGuardian (2);
	}
	void MessageMyGuardian4 ()
	{
		Debug.Log("MessageMyGuardian4");
		MessageMyGuardian (3);
	}
	void MessageMyGuardian5 ()
	{
		Debug.Log("MessageMyGuardian5");
		MessageMyGuardian (4);
	}

	void MessageMyDefGuardian()
	{
		Debug.Log("MessageMyDefGuardian");
		MessageManageDefGuardian ();
	}
	void MessageMyDefGuardian1 ()
	{
		Debug.Log("MessageMyDefGuardian1");
		MessageMyDefGuardian ();
	}
	void MessageMyDefGuardian2 ()
	{
		Debug.Log("MessageMyDefGuardian2");
		MessageMyDefGuardian ();
	}
	void MessageMyDefGuardian3 ()
	{
		Debug.Log("MessageMyDefGuardian3");
		MessageMyDefGuardian ();
	}
	void MessageMyDefGuardian4 ()
	{
		Debug.Log("MessageMyDefGuardian4");
		MessageMyDefGuardian ();
	}
	void MessageMyDefGuardian5 ()
	{
		Debug.Log("MessageMyDefGuardian5");
		MessageMyDefGuardian ();
	}

	internal void MessageClose()
	{
		LeagueInfo.instance.ChangeUI(MenuBtnTopUI.TopMenuMode.LeagueInfo);
		// Disabling the object fires OnDisable, which removes this panel's close-stack entry.
		gameObject.SetActive(false);

	}
	void InitPrefab ()
	{
		if (initPrefab)
			return;
		initPrefab = true;

		decName = transform.Find("AttackerGuardian/decNameScle/decName").GetComponent<UILabel> ();

		attackerDeployCost = transform.Find ("AttackerGuardian/costInfo/cost").GetComponent<UILabel> ();
		defenceDeployCost = transform.Find ("DefenderGuardian/costInfo/cost").GetComponent<UILabel> ();

		// The check looks only at the first element, so all five slots are allocated together on
		// the first call.
		if (myDefenceGuardianBoxes [0] == null)
		{
			for (int i = 0; i < myDefenceGuardianBoxes.Length; i++)
			{
				myDefenceGuardianBoxes [i] = new GaurdianBoxSetting ();
			}
		}
		if (myAttackerGuardianBoxes [0] == null)
		{
			for (int i = 0; i < myAttackerGuardianBoxes.Length; i++)
			{
				myAttackerGuardianBoxes [i] = new GaurdianBoxSetting ();
			}
		}

		for (int i = 0; i < DECK_COUNT; i++)
		{
			deckBackground [i] = transform.Find(string.Format("AttackerGuardian/dec{0}/Background", i+1)).GetComponent<UISprite>();
		}
	}

	public override void AllDestroyBox()
	{
		DestroyMyDefenderGBox ();
		DestroyMyAttackerGBox ();
	}

	void DestroyMyDefenderGBox()
	{
		for (int i = 0; i < myDefenceGuardianBoxes.Length; i++)
		{
			// Clears the slot's guardian data and destroys its spawned box, so the next refresh
			// rebuilds each slot from scratch.
			myDefenceGuardianBoxes [i].data_guardian_info = null;
			if (myDefenceGuardianBoxes [i].guardianBox_General != null)
			{
				Destroy (myDefenceGuardianBoxes [i].guardianBox_General.gameObject);
				myDefenceGuardianBoxes [i].guardianBox_General = null;
			}
		}
	}

	void DestroyMyAttackerGBox()
	{
		for (int i = 0; i < myAttackerGuardianBoxes.Length; i++)
		{
			myAttackerGuardianBoxes [i].data_guardian_info = null;
			if (myAttackerGuardianBoxes [i].guardianBox_General != null)
			{
				Destroy (myAttackerGuardianBoxes [i].guardianBox_General.gameObject);
				myAttackerGuardianBoxes [i].guardianBox_General = null;
			}
		}
	}
								
	void RefreshAttackerGuardianBox ()
	{
		DestroyMyAttackerGBox();
		RefreshDecKIndexUI();

		ArenaGuardianDeckGroup deck = GHGlobal.ArenaGuardianDeckManager.deck;

		decName.text = deck.deckName;
		int attackerCost = 0;
		const int MONSTER_LANE_COUNT = 5;
		for (int index = 0; index < MONSTER_LANE_COUNT; ++index)
		{
			// Slots beyond the deck's list get ID 0. For example, a deck with 3 IDs passes 0 for
			// index 3 and index 4.
			long guardianID = deck.guardianEids.Count > index ? deck.guardianEids[index] : 0;
			// On first use, a slot is bound to "AttackerGuardian/pos{n}" and gets a click handler;
			// later refreshes reuse them.
			if (myAttackerGuardianBoxes[index].parentTr == null)
			{
				myAttackerGuardianBoxes[index].SetParentTr(transform.Find (string.Format("AttackerGuardian/pos{0}", index+1)));
				myAttackerGuardianBoxes[index].SetChildTr();

				myAttackerGuardianBoxes[index].onClickFn = delegate(Boxinterface _boxInfo) { 
					MessageManageAtkGuardian();

				};
			}
			GuardianInfo info = GaurdianBoxSetting.RefreshGuardianBox (myAttackerGuardianBoxes, guardianID, index, true);
			if (info != null)
			{
				// Only slots that return a GuardianInfo add their NeedPopulation to the total.
				attackerCost = attackerCost + info.monsterAttribute.NeedPopulation;
			}
		}
		int maxCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		if (attackerCost > maxCost)
		{
			// Totals over the cap are wrapped in NGUI colour tags. For example, cost 12 with cap
			// 10 shows as red "12 / 10".
			attackerDeployCost.text = string.Format ("[ff0000]{0} / {1}[-]", attackerCost, maxCost);
		}
		else
		{

			attackerDeployCost.text = string.Format ("{0} / {1}", attackerCost, maxCost);
		}
	}

	void RefreshDefenderGuardianBox ()
	{
		DestroyMyDefenderGBox();

		int population = 0;
		for (int index = 0; index < 5; ++index)
		{
			// Defender slots read their IDs from user info by index rather than from the attacker
			// deck.
			long EUID = GHGlobal.instance.userInfo.GetArenaGuardianUID(index);
			if (myDefenceGuardianBoxes[index].parentTr == null)
			{
				myDefenceGuardianBoxes[index].SetParentTr(transform.Find (string.Format("DefenderGuardian/pos{0}", index+1)));
				myDefenceGuardianBoxes[index].SetChildTr();

				myDefenceGuardianBoxes[index].onClickFn = delegate(Boxinterface _boxInfo) { 
					MessageManageDefGuardian();

				};
			}
			GuardianInfo info =
				GaurdianBoxSetting.RefreshGuardianBox (myDefenceGuardianBoxes,
					EUID,
					index,
					true);
			if (info != null)
			{
				population = population + info.monsterAttribute.NeedPopulation;
			}
		}
		int maxCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		if (population > maxCost)
		{
			defenceDeployCost.text = string.Format ("[ff0000]{0} / {1}[-]", population, maxCost);
		}
		else
		{

			defenceDeployCost.text = string.Format ("{0} / {1}", population, maxCost);
		}
	}

	void MessageManageAtkGuardian ()
	{
		// Opens the deploy UI in Attacker mode, so it knows which side is being edited.
		ArenaGuardianDeployUI.instance.Show(ArenaGuardianManagingUI.RefreshType.Attacker);

	}

	void MessageManageDefGuardian ()
	{
		ArenaGuardianDeployUI.instance.Show(ArenaGuardianManagingUI.RefreshType.Defender);
	}

	void OnSubmit(string inString)
	{
		Debug.Log (inString);
		if (string.IsNullOrEmpty (inString))
		{
			return;
		}

		ArenaGuardianDeckGroup deck = GHGlobal.ArenaGuardianDeckManager.deck;

		if (inString == deck.deckName)
			return;

		// The comparison with the current name above uses the untruncated text. For example, 20
		// characters keep only the first 14.
		if (inString.Length > 14)
		{
			inString = inString.Substring (0, 14);
		}
			
		int errCh = 0;
		// Rejected names show a modal error, and both the deck and the label stay unchanged.
		if (!GHGlobal.IsValidNickNameUniCode (inString, out errCh, true))
		{
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("이름_특수문자체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

		deck.deckName = inString;
		// The new name is persisted locally before the label is updated.
		GHGlobal.ArenaGuardianDeckManager.SaveLocalData ();
		decName.text = deck.deckName;
	}


}
