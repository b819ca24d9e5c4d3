/*
 * Provides the popup where two helper guardians are chosen before entering a window dungeon. The
 * attribute class gives GHSingleton its panel path and prefab name. Init finds the child widgets
 * once and grays attributes the current dungeon disallows. It also shows the starting hunter,
 * rebuilds the two guardian boxes and shows the stamina cost. All dungeon state comes from
 * GHGlobal.windowdungeonData: the two guardian UIDs, the current dungeon record and the
 * difficulty. MessageStart checks the picks and the stamina, then sends one enter request. Its
 * callback deducts stamina and loads the dungeon scene on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowDungeonGuardianChangeAttribute : GHSingletonAttribute
{
	
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuAttackMonsterPopUpUIPanel;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "WindowDungeonGuardianChange";
		}
	}
}

public class WindowDungeonGuardianChange : GHSingleton< WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute >
{
	UITexture m_HunterIcon		= null;
	UILabel m_HunterLevel		= null;
	TextMesh m_HunterClass		= null;

	UISprite m_FireBG	= null;
	UISprite m_FireIcon	= null;
	UISprite m_WaterBG	= null;
	UISprite m_WaterIcon= null;
	UISprite m_NatureBG	= null;
	UISprite m_NatureIcon= null;
	UISprite m_LightBG	= null;
	UISprite m_LightIcon= null;
	UISprite m_DarkBG	= null;
	UISprite m_DarkIcon	= null;
	
	UISprite m_spriteStamina	= null;
	UILabel	m_lblStaminaCnt		= null;

	Transform m_Guardian1BoxPosition;
	Transform m_Guardian2BoxPosition;
	 
	/// <summary>
	/// Lets the FindChild lookups run once per instance, although Init runs on every open.
	/// </summary>
	bool initPrefab = false;

	void OnEnable()
	{
		// Before the stage starts, no tween or closer is pushed. OnDisable still removes by
		// instance ID.
		if ( !StagePropertie.instance.StageStart )
			return;

		GHGlobal.UIScaleTween (gameObject);
		// Keyed by this object's instance ID, so OnDisable removes the same entry. Closing through
		// the stack calls MessageClose.
		GHGlobal.UICloser nowLoader = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		nowLoader.tr = transform;
		nowLoader.closeFn = MessageClose;
		
		GHGlobal.PushUiCloserStack( nowLoader );
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack ( gameObject.GetInstanceID() );
	}

	void InitPrefab()
	{
		if (initPrefab == false)
		{
			m_Guardian1BoxPosition = transform.FindChild("Guardian1/GuardianInfoBox");
			m_Guardian2BoxPosition = transform.FindChild("Guardian2/GuardianInfoBox");

			m_FireBG	= transform.FindChild("AttributeBox/Attribute/Fire/BG").GetComponent<UISprite>();
			m_FireIcon	= transform.FindChild("AttributeBox/Attribute/Fire/Icon").GetComponent<UISprite>();
			m_WaterBG	= transform.FindChild("AttributeBox/Attribute/Water/BG").GetComponent<UISprite>();
			m_WaterIcon	= transform.FindChild("AttributeBox/Attribute/Water/Icon").GetComponent<UISprite>();
			m_NatureBG	= transform.FindChild("AttributeBox/Attribute/Nature/BG").GetComponent<UISprite>();
			m_NatureIcon= transform.FindChild("AttributeBox/Attribute/Nature/Icon").GetComponent<UISprite>();
			m_LightBG	= transform.FindChild("AttributeBox/Attribute/Light/BG").GetComponent<UISprite>();
			m_LightIcon	= transform.FindChild("AttributeBox/Attribute/Light/Icon").GetComponent<UISprite>();
			m_DarkBG	= transform.FindChild("AttributeBox/Attribute/Dark/BG").GetComponent<UISprite>();
			m_DarkIcon	= transform.FindChild("AttributeBox/Attribute/Dark/Icon").GetComponent<UISprite>();

			m_HunterIcon	= transform.FindChild("Hunter/HunterIcon").GetComponent<UITexture>();
			m_HunterLevel	= transform.FindChild("Hunter/HunterLevel").GetComponent<UILabel>();
			m_HunterClass	= transform.FindChild("Hunter/HunterClass").GetComponent<TextMesh>();

			m_lblStaminaCnt = transform.FindChild("BtnStart/StaminaCnt").GetComponent< UILabel >();
			m_spriteStamina = transform.FindChild("BtnStart/StaminaIcon").GetComponent< UISprite >();

			initPrefab = true;
		}
	}

	/// <summary>
	/// Guardian boxes created by SetGuardianBox. They are destroyed and cleared before each
	/// rebuild, so reopening the popup does not stack duplicates.
	/// </summary>
	List<GameObject> boxList = new List<GameObject>();
	void DestroyItemBox()
	{
		if(boxList != null)
		{
			foreach (GameObject box in boxList) 
			{
				Destroy(box);
			}
			
			boxList.Clear();
		}
	}

	/// <summary>
	/// Requires currentWindowDungeonInfo to be set. A disallowed attribute is grayed here, both
	/// background and icon, rather than hidden as in WindowDungeonBox.
	/// </summary>
	void SetUseableGuardianAttribute()
	{
		Color grayColor = new Color32(70,70,70,220);
		Color whiteColor = UIColor.white;

		m_FireBG.color = whiteColor;
		m_FireIcon.color = whiteColor;
		m_WaterBG.color = whiteColor;
		m_WaterIcon.color = whiteColor;
		m_NatureBG.color = whiteColor;
		m_NatureIcon.color = whiteColor;
		m_LightBG.color = whiteColor;
		m_LightIcon.color = whiteColor;
		m_DarkBG.color = whiteColor;
		m_DarkIcon.color = whiteColor;
		
		var data = GHGlobal.windowdungeonData.currentWindowDungeonInfo;
		
		if(data.AbleFire == 0)
		{
			m_FireBG.color = grayColor;
			m_FireIcon.color = grayColor;
		}
		
		if(data.AbleWater == 0)
		{
			m_WaterBG.color = grayColor;
			m_WaterIcon.color = grayColor;
		}
		
		if(data.AbleNature == 0)
		{
			m_NatureBG.color = grayColor;
			m_NatureIcon.color = grayColor;
		}
		
		if(data.AbleLight == 0)
		{
			m_LightBG.color = grayColor;
			m_LightIcon.color = grayColor;
		}
		
		if(data.AbleDark == 0)
		{
			m_DarkBG.color = grayColor;
			m_DarkIcon.color = grayColor;
		}
	}

	public void Init()
	{
		StagePropertie.RegisteUnload( this, false, null );

		// InitPrefab must come before the later calls, which all use the widgets it finds.
		InitPrefab();

		SetUseableGuardianAttribute();

		SetHunterInfo();

		SetGuardianBox();

		InitEnterCostUI();
	}

	void SetHunterInfo()
	{
		//################################## setting  user hunter info
				
		// user hunter icon
		Server.ClassType clsType = GHGlobal.instance.userInfo.startCharacterClassType;
		
		m_HunterClass.text = StringConverter.ConvertToClassString(clsType);
		
		// Level comes from classAttributeMap for the user's starting class.
		m_HunterLevel.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[clsType].Level);
		
		// The texture name is the hero name for the class followed by "Circle".
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_HunterIcon, StringConverter.ConverHeroName((short)clsType) + "Circle", StagePropertie.AlphaTest, false));
	}

	public void SetGuardianBox()
	{
		// Old boxes go first, so each call leaves at most two boxes.
		DestroyItemBox();
		
		GameObject box01 = GHGlobal.instance.CreateGuardianBoxGeneral(m_Guardian1BoxPosition, GHGlobal.windowdungeonData.guardian01UID , GuardianBox_General.BoxGroupType.eNoneGroup, false);
		// A box that was not created is not tracked, so DestroyItemBox never receives null.
		if(box01 != null)
		{
			boxList.Add(box01);
		}
		
		GameObject box = GHGlobal.instance.CreateGuardianBoxGeneral(m_Guardian2BoxPosition,GHGlobal.windowdungeonData.guardian02UID, GuardianBox_General.BoxGroupType.eNoneGroup, false);
		if(box != null)
		{
			boxList.Add(box);
		}

		GHGlobal.windowdungeonData.SetWindowDungeonGuardianData();
	}
	
	/// <summary>
	/// Opens the guardian list on slot 1 as Attacker and hides this popup. Slot 2 below uses
	/// SubAttacker.
	/// </summary>
	void MessageChangeGuardian1()
	{
		MyGuardianListMenuAttackMonster.instance.Init(GHGlobal.windowdungeonData.guardian01UID, MyGuardianList.ListType.Attacker);
		
		gameObject.SetActive(false);
	}
	
	void MessageChangeGuardian2()
	{
		MyGuardianListMenuAttackMonster.instance.Init(GHGlobal.windowdungeonData.guardian02UID, MyGuardianList.ListType.SubAttacker);
		
		gameObject.SetActive(false);
	}
	
	public void MessageClose()
	{
		gameObject.SetActive(false);

		// With no current dungeon the popup just hides. Otherwise WindowDungeonInfoUI is
		// re-initialized with the Normal, Hard, Elite, Hell IDs and the end time.
		if(GHGlobal.windowdungeonData.currentWindowDungeonInfo != null)
		{
			int[] dungeons = new int[4];
			dungeons[0] = GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Normal;
			dungeons[1] = GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Hard;
			dungeons[2] = GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Elite;
			dungeons[3] = GHGlobal.windowdungeonData.currentWindowDungeonInfo.DungeonID_Hell;
			
			WindowDungeonInfoUI.instance.Init(dungeons, GHGlobal.windowdungeonData.currentWindowDungeonInfo.m_EndTime);
		}
	}

	// Message : Start Button
	void MessageStart()
	{
		// Both slots must hold a nonzero UID.
		if(GHGlobal.windowdungeonData.guardian01UID == 0 || GHGlobal.windowdungeonData.guardian02UID == 0)
		{
			ConfirmUI.ShowOnlyConfirm(null,
			                     GetLoc.Get ("_용병 설정"),
			                     GetLoc.Get("헬퍼가디언을 선택해 주세요."),
			                     Modalable.ModalType.Modal,
			                     string.Empty, 
			                     string.Empty,
			                     true
			                     );

			return;
		}

		// Both UIDs must also exist in guardianInfoMap. This shows the same message as the
		// empty-slot case.
		if(GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian01UID) == null ||
		   GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian02UID) == null)
		{
			ConfirmUI.ShowOnlyConfirm(null,
			                     GetLoc.Get ("_용병 설정"),
			                     GetLoc.Get("헬퍼가디언을 선택해 주세요."),
			                     Modalable.ModalType.Modal,
			                     string.Empty, 
			                     string.Empty,
			                     true
			                     );
			
			return;
		}

		int guardianID01	= GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian01UID).guardianID;
		int guardianID02	= GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian02UID).guardianID;

		if(GHGlobal.windowdungeonData.guardian02UID != 0)
		{
			// Two different UIDs of the same guardian ID are rejected.
			if( guardianID01 == guardianID02)
			{
				ConfirmUI.ShowOnlyConfirm(null,
				                          GetLoc.Get ("_구성오류"),
				                          GetLoc.Get("동일가디언배치시_교체문구"),
				                          Modalable.ModalType.Modal,
				                          string.Empty, 
				                          string.Empty,
				                          true
				                          );

				return;
			}
		}
	
		bool isUseable01	= true;
		bool isUseable02	= true;

		string	guardian01Name	= string.Empty;
		string	guardian02Name	= string.Empty;
		// Starts with a header line, and each unusable guardian's name is appended in
		// [0088ff]...[-] color markup. If both fail: header, newline, name1, newline, name2. If
		// only slot 2 fails: header, newline, newline, name2.
		string	message			= GetLoc.Get("속성및타입오류") + "\n";

		if(GHGlobal.windowdungeonData.guardian01UID != 0)
		{
			GlobalData.MonsterAttribute	dMonsterAttribute = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian01UID).monsterAttribute;	
			GlobalData.GuardianAttribute dGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID (guardianID01);
			
			// Usability depends on the guardian's monster kind and attribute type, checked against
			// the current dungeon.
			isUseable01 = GHGlobal.windowdungeonData.GetIsUseableGuardianCurrentWindowDungeon (dMonsterAttribute.MonsterKind, dGuardianAttribute.AttributeType);
			
			guardian01Name = string.Format("[0088ff]{0}[-]", GetLoc.Get(dMonsterAttribute.Name));
			
			if(isUseable01 == false)
			{
				message += guardian01Name;
			}
		}

		if(GHGlobal.windowdungeonData.guardian02UID != 0)
		{
			GlobalData.MonsterAttribute	dMonsterAttribute2 = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian02UID).monsterAttribute;	
			GlobalData.GuardianAttribute dGuardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID (guardianID02);
			isUseable02 = GHGlobal.windowdungeonData.GetIsUseableGuardianCurrentWindowDungeon (dMonsterAttribute2.MonsterKind, dGuardianAttribute2.AttributeType);
			
			guardian02Name = string.Format("[0088ff]{0}[-]",GetLoc.Get(dMonsterAttribute2.Name));
			
			if(isUseable02 == false)
			{
				message += "\n";

				message += guardian02Name;
			}
		}

		if(isUseable01 == false || isUseable02 == false )
		{
			ConfirmUI.ShowOnlyConfirm(null,
			                          GetLoc.Get("_구성오류"),
			                          message,
			                          Modalable.ModalType.Modal,
			                          string.Empty, 
			                          string.Empty,
			                          true
			                          );

			return;
		}

		// The cost is the first entry of the CostWindowDungeonStamina code, parsed with int.Parse.
		// Too little stamina opens a modeless purchase prompt that runs InsufficientCrystalkFn.
		if( GHGlobal.instance.CurrentCharacterStamina < int.Parse(CodeMGR.GetCode("WindowDungeon", "CostWindowDungeonStamina", true)[0]))
		{
			// 소요 재화가 부족합니다
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
				new ConfirmUI.ExcuteFn(CashBuyWindow.InsufficientCrystalkFn),
				GetLoc.Get("스테미너 부족"),
				GetLoc.Get("스테미너부족_구입질의"),
				Modalable.ModalType.Modeless,
				GetLoc.Get("확인"),
				GetLoc.Get("취소"),
				true
			);

			return;
		}

		// "0" turns the loading flag off; any other value turns it on.
		string strIsWindowDungeonLoading = CodeMGR.GetCode("WindowDungeon", "isWindowDungeonLoading", true)[0];
		
		if( strIsWindowDungeonLoading == "0")
			GHGlobal.windowdungeonData.isWindowDungeonLoading = false;
		else
			GHGlobal.windowdungeonData.isWindowDungeonLoading = true;

		//################################## EnterWindowDungeon Request

		# region  param 설정
		// send to server current select dungeon infomation
		int windowDungeonID	= GHGlobal.windowdungeonData.currentWindowDungeonInfo.m_UID;
		// Each difficulty is sent as its index: Normal 0, Hard 1, Elite 2, Hell 3.
		int windowDungeonDifficulty = 0; // base difficulty
		// The previous stage's ID is sent along with the request.
		int currentStageId = StagePropertie.prevStagePropertieInfo.prev_StageID;
		
		//window dungeon default value 0
		switch(GHGlobal.windowdungeonData.currentWindowDungeonDifficulty)
		{
		case WindowdungeonGlobalData.WindowDungeonDifficulty.Normal:
			windowDungeonDifficulty = 0;
			break;
		case WindowdungeonGlobalData.WindowDungeonDifficulty.Hard:
			windowDungeonDifficulty = 1;
			break;
		case WindowdungeonGlobalData.WindowDungeonDifficulty.Elite:
			windowDungeonDifficulty = 2;
			break;
		case WindowdungeonGlobalData.WindowDungeonDifficulty.Hell:
			windowDungeonDifficulty = 3;
			break;
		}
		#endregion
		
		// Blocks repeat presses while a request is pending. The flag clears in the callback or on
		// stage unload. The checks above run before this guard, so their dialogs still show on a
		// repeat press.
		if( sendRequestEnterWindowDungeon ) return;
		sendRequestEnterWindowDungeon = true;

		StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => { sendRequestEnterWindowDungeon = false; });
		
		//window dungeon enter
		ServerMessage.instance.SendRequestEnterWindowDungeon (
			windowDungeonID,
			windowDungeonDifficulty,
			currentStageId,
			OnResultEnterWindowDungeonCB
		);
	}

	/// <summary>
	/// True from sending the enter request until the reply arrives or the stage unloads.
	/// </summary>
	bool sendRequestEnterWindowDungeon = false;

	void OnResultEnterWindowDungeonCB(byte[] receiveByte)
	{
		
	//************************** struct **************************
		//uint32_t uid; => 유저id
		//int windowDungeonStamina;
		//int64_t eidGame
		//int   nResult;
	//************************** struct **************************
		
		Server.MsgStruct.SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON msgResult = 
			new Server.MsgStruct.SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON(receiveByte);

		sendRequestEnterWindowDungeon = false;

		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("uid = {0}, stamina = {1}, result = {2}, eidGame = {3}",
			                        msgResult.uid, msgResult.windowDungeonStamina, msgResult.nResult, msgResult.eidGame));
		
		bool isWindowDungeonOpen = false;
		
		// Success needs nResult 1 and a positive returned stamina. For example, nResult 1 with
		// stamina 0, nResult 0, or any other code shows the failure dialog.
		if(msgResult.nResult == 1)
		{
			if(msgResult.windowDungeonStamina > 0)
			{
				isWindowDungeonOpen = true;
			}
		}
		else if(msgResult.nResult == 0) // 구동되지 않는 시간에
		{
			isWindowDungeonOpen = false;
		}
		
		if(isWindowDungeonOpen)
		{
			//Get EID Game
			GHGlobal.windowdungeonData.currentEidGame = msgResult.eidGame;

			//윈던 스테미너 남은 수 체크 하여 Data 갱신
			GHGlobal.classAttributeMap [GHGlobal.instance.userInfo.startCharacterClassType].StageStaminaCount -= int.Parse( CodeMGR.GetCode("WindowDungeon", "CostWindowDungeonStamina", true)[0] );
			
			//Enter Window Dungeon
			EnterWindowDungeon();
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(null,
			                          GetLoc.Get("참가가능횟수부족"),
			                          GetLoc.Get("윈도우던전입장불가"),
			                          Modalable.ModalType.Modal,
			                          string.Empty, 
			                          string.Empty,
			                          true
			                          );
		}
	}

	void EnterWindowDungeon()
	{
		//set windowdungeon scene
		SceneLoader.LoadScene(GHGlobal.windowdungeonData.currentWindowDungeonInfo.SceneName);
	}

	void InitEnterCostUI()
	{

		// The sprite comes from GHGlobal's StaminaName, and the label shows the raw cost code
		// text.
		m_spriteStamina.spriteName = GHGlobal.instance.StaminaName();
		m_lblStaminaCnt.text = CodeMGR.GetCode("WindowDungeon", "CostWindowDungeonStamina", true)[0];
		
		CheckEnoughStamina();
	}

	void CheckEnoughStamina()
	{
		// Returns early when the label was never found.
		if ( null == m_lblStaminaCnt )
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("return" + m_lblStaminaCnt);
			
			return;
		}

		// For example, stamina 4 against cost 5 gives the limit color; 5 or more gives yellow.
		if( GHGlobal.instance.CurrentCharacterStamina < int.Parse(CodeMGR.GetCode("WindowDungeon", "CostWindowDungeonStamina", true)[0]))
		{
			m_lblStaminaCnt.color = UIColor.limit;
		}
		else
		{
			m_lblStaminaCnt.color = UIColor.Yellow;
		}
	}
}
