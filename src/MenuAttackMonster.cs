/*
 * Drives the stage-select map for the AttackMonster game mode. Awake collects the child cameras
 * and registers SceneStart and SceneEnd with StagePropertie's repeating scene lists. SceneStart
 * runs CoroutineStart, which waits for bundles and login data, builds the two continent maps once,
 * and then refreshes every stage button. RefreshDungeonEvent walks the dungeon attribute map,
 * decorates each matching button through UpdateStageUI, and schedules coroutines that refresh
 * again when a dungeon event starts or ends. The last-clicked stage is stored per class in
 * PlayerPrefs, and SetCameraPosition reads it back to scroll the map camera.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using Server;
using Client;

#region class define

public class MenuAttackMonster : MonoBehaviour
{
	/// <summary>
	/// BY_TIME shows the events listed in the active event list. FORCE_DISABLE skips that lookup,
	/// so every event icon is hidden.
	/// </summary>
	public enum DUNGEON_EVENT_EXCUTE_TYPE
	{
		BY_TIME,
		FORCE_DISABLE
	}
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static MenuAttackMonster instance;
	
	Transform textBox;
	GameObject stageNumberBg;
	GameObject stageIcon;
	GameObject questAchiveSprite;
	/// <summary>
	/// Button transforms cached by RefreshDungeonEvent, indexed in the order each dungeon type is
	/// met in the attribute map.
	/// </summary>
	Transform[] stageTransforms = new Transform[50];
	Transform[] dungeonTransforms = new Transform[5];
	Transform[] secondTransforms = new Transform[5];
	int enterableStageNumber;
	GameObject eventIcon;
	
	Transform firstContinent;
	Transform secondContinent;
	GameObject m_go;

	List<Camera> childCamera = new List<Camera>();
	Vector3 secondmapPos = new Vector3();
	bool startComplet = false;
	bool initPrefab = false;
	int latestClickStageNumber = 0;

	/// <summary>
	/// A destroyed Unity object compares equal to null, so once m_go is gone the handler removes
	/// itself from the list instead of touching cameras. In AttackMonster mode it re-enables every
	/// collected camera and runs the setup coroutine again.
	/// </summary>
	void SceneStart()
	{
		if (m_go == null) {
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);	
			return;
		}
		if (StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
		{
			childCamera.ForEach(x => x.enabled = true);
			StartCoroutine(CoroutineStart());
		}
	}

	void SceneEnd()
	{
		if (m_go == null) {
			StagePropertie.OnEndSceneExecuteRepeat.Remove(SceneEnd);	
			return;
		}
		if (StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
		{
			childCamera.ForEach(x => x.enabled = false);
		}
	}

	void OnDestroy()
	{

		StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);	
		StagePropertie.OnEndSceneExecuteRepeat.Remove(SceneEnd);	
		
		instance = null;
	}

	void Awake()
	{
		instance = this;
		m_go = this.gameObject;
		Camera[] listChild = GetComponentsInChildren<Camera>(true);

		for (int i = 0; i < listChild.Length; i++) {
			childCamera.Add(listChild[i]);
		}

		StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
		StagePropertie.OnEndSceneExecuteRepeat.Add(SceneEnd);
	}

	IEnumerator CoroutineStart()
	{
		// Building the maps and buttons needs loaded bundles and login data, so this polls once
		// per frame until both are ready.
		while(BundleManager.LoadComplete == false || GHGlobal.instance.initLoginData == false)
		{
			yield return null;
		}

		// Template lookup and map loading happen only once per component lifetime. Later scene
		// starts skip straight to the refresh steps below.
		if (!initPrefab) {

			initPrefab = true;

			// Button 0 holds hidden templates that UpdateStageUI clones onto each stage button.
			// The refresh must therefore run after these fields are set, or the clones would have
			// no source.
			textBox = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn/0/NumberButton/OrigianlTextBox");
			textBox.gameObject.SetActive(false);
			
			stageNumberBg = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn/0/NumberButton/OrigianlStageNumbBg").gameObject;
			stageNumberBg.SetActive(false);
			
			stageIcon = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn/0/NumberButton/OrigianlStageIcon").gameObject;
			stageIcon.gameObject.SetActive(false);
			
			questAchiveSprite = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn/0/NumberButton/OrigianlQuestAchiveSprite").gameObject;
			questAchiveSprite.SetActive(false);
			
			eventIcon = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn/0/NumberButton/EventIcon").gameObject;
			eventIcon.SetActive(false);

			firstContinent = transform.FindChild("Anchor/Panel/FirstContinent");

			// Waits until the bundle object is instantiated, then looks it up in the scene by
			// name.
			yield return StartCoroutine(BundleManager.DownLoadAndInstantiateObject("Map50"));
			GameObject go = GameObject.Find("Map50");
			
			go.transform.parent = firstContinent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(1f,4f,0);
			
			UIDraggableCamera mapCamera = transform.FindChild("MapCamera").GetComponent<UIDraggableCamera>();
			childCamera.Add( mapCamera.GetComponent<Camera>() );
			mapCamera.transform.localPosition = new Vector3(13.277f,5.6f,0);
			
			// Includes inactive children, so every drag area on the map scrolls the shared
			// MapCamera.
			UIDragCamera[] uidragCamera =  go.GetComponentsInChildren<UIDragCamera>(true);
			for (int i = 0; i < uidragCamera.Length; i++) {
				uidragCamera[i].draggableCamera = mapCamera;
			}

			secondContinent = transform.FindChild("Anchor/Panel/SecondContinent");

			yield return StartCoroutine(BundleManager.DownLoadAndInstantiateObject("SecondMap"));
			
			go = GameObject.Find("SecondMap");

			go.transform.parent = secondContinent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(64f,69f,0);
			// The world position is taken after parenting. OnContinentObject moves the camera here
			// when the second continent is shown.
			secondmapPos = go.transform.position;    

			mapCamera = transform.FindChild("MapCamera").GetComponent<UIDraggableCamera>();
			childCamera.Add( mapCamera.GetComponent<Camera>() );
			mapCamera.transform.localPosition = new Vector3(13.277f,5.6f,0);
			
			uidragCamera =  go.GetComponentsInChildren<UIDragCamera>(true);
			for (int i = 0; i < uidragCamera.Length; i++) {
				uidragCamera[i].draggableCamera = mapCamera;
			}	
		}
		while(MenuBtnTopUI.instance == null)
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("MenuBtnTopUI.instance == null");
			yield return null;
		}
		
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MenuAttackMonster;
		//refresh dungeon

		RefreshDungeonEvent(DUNGEON_EVENT_EXCUTE_TYPE.BY_TIME);
		
		SetCameraPosition(enterableStageNumber);

		OnContinentObject(BtnOtherContinent.continentType);

		// The notice popup opens only when the previous scene's lowercased name is "menumain01"
		// and no tutorial is running.
		string previousSceneName = SceneLoader.instance.PreviousSceneName.ToLower();

		if (TutorialProcess.instance == null && previousSceneName == "menumain01") {
			
			while(NoticePopup.IsInitInstance == false) {
				yield return null;
			}

			NoticePopup.instance.Init(Server.NoticePlaceType.SelectMap);
		}

		// Nothing in this class resets this flag. After the first completed start, IsStartComplet
		// keeps returning true.
		startComplet = true;
	}

	public bool IsStartComplet()
	{
		return startComplet;
	}
	public void OnContinentObject(BtnOtherContinent.ContinentType _continentType)
	{
		// Shows one continent and hides the other. For the first continent, SetCameraPosition sets
		// the final camera position. For the second, the camera's world position becomes the saved
		// secondmapPos.
		Transform mapCamera = transform.FindChild("MapCamera");
		switch (_continentType) {
			case BtnOtherContinent.ContinentType.First_Continent:
				firstContinent.gameObject.SetActive(true);
				secondContinent.gameObject.SetActive(false);
				mapCamera.transform.localPosition = new Vector3(15.8f , 1.122932f ,0);
				SetCameraPosition(enterableStageNumber);
				break;
			case BtnOtherContinent.ContinentType.Second_Continent:
				firstContinent.gameObject.SetActive(false);
				secondContinent.gameObject.SetActive(true);
				mapCamera.transform.position = secondmapPos;
				break;
		}
	}

	#region dungeon event procedure
	/// <summary>
	/// Button names are numbered by the order each type appears while enumerating
	/// dungeonAttributeMap: premium dungeons map to P1, P2 and so on, first-continent stages to 1
	/// through 50, and second-continent stages from 51 up. Types not listed are ignored, and a
	/// missing button skips that dungeon without advancing its counter. It also re-initialises the
	/// side buttons and every StageNumberButton, then schedules the event timers.
	/// </summary>
	public void RefreshDungeonEvent(DUNGEON_EVENT_EXCUTE_TYPE excuteType)
	{
		int firstContinentIndex = 0;
		int premiumIndex = 0;
		int secondContinentIndex = 0;
		int secondMaxCount = 50;
		
		foreach(var dungeonAttribute in GlobalData.instance.dungeonAttributeMap.Values)
		{
			switch (dungeonAttribute.DungeonType) 
			{
			case DungeonType.PremiumNormal:
				
				Transform premiumTransform = transform.FindChild(string.Format("Anchor/Panel/FirstContinent/StageBtn/P{0}", premiumIndex + 1));
				if (premiumTransform == null) {
					break;
				}
				dungeonTransforms[premiumIndex] = premiumTransform;

				UpdateStageUI(dungeonAttribute, dungeonTransforms[premiumIndex], excuteType);
				premiumIndex++;
				break;
				
			case DungeonType.StageNormal:
				// Caps the first continent at 50 buttons. With firstContinentIndex at 50, the test
				// 50 < 51 is true, so the dungeon is skipped.
				if(secondMaxCount < firstContinentIndex + 1)
					break;
				
				Transform stageNormalTransform = transform.FindChild(string.Format("Anchor/Panel/FirstContinent/StageBtn/{0}", firstContinentIndex + 1));
				if (stageNormalTransform == null) {
					break;
				}
				stageTransforms[firstContinentIndex] = stageNormalTransform;
				stageTransforms[firstContinentIndex] = transform.FindChild(string.Format("Anchor/Panel/FirstContinent/StageBtn/{0}", firstContinentIndex + 1));
				UpdateStageUI(dungeonAttribute, stageTransforms[firstContinentIndex], excuteType);
				firstContinentIndex++;
				break;
				
			case DungeonType.SecondContinentNormal:
				
				// Second-continent numbering continues after the first: index 0 with
				// secondMaxCount 50 looks up button "51".
				Transform secondContinentTransform = transform.FindChild(string.Format("Anchor/Panel/SecondContinent/StageBtn/{0}", secondContinentIndex + secondMaxCount + 1));
				if (secondContinentTransform == null) {
					break;
				}
				secondTransforms[secondContinentIndex] = secondContinentTransform;
				UpdateStageUI(dungeonAttribute, secondTransforms[secondContinentIndex], excuteType);
				secondContinentIndex++;
				break;
			}
		}
		
		BtnEventDungeon.instance.Init();
		BtnWindowDungeon.instance.Init();
		BtnOtherContinent.instance.Init();

		// The enterable stage comes from the current class's attributes. Each stage button gets
		// it, and CoroutineStart uses it for the camera.
		enterableStageNumber = GHGlobal.classAttributeMap[GHGlobal .instance.userInfo.startCharacterClassType].GetEnterableStageNumber();
		StageNumberButton[] stageNumberButtons = GetComponentsInChildren<StageNumberButton>();
		foreach(StageNumberButton stageNumberButton in stageNumberButtons)
		{
			stageNumberButton.Init(enterableStageNumber);
		}
		
		// Up to three timers can be scheduled. A future event start triggers a BY_TIME refresh at
		// that moment. An event that has already ended asks the server for a new list when the
		// next event begins. An event still running triggers a FORCE_DISABLE refresh once it ends.
		// The string-named coroutines let StopCoroutine cancel an earlier timer before a new one
		// starts.
		DateTime currentTime = GHGlobal.GetCurrentRealDateTime();
		if( GHGlobal.startDungeonEventTime > currentTime)
		{
			TimeSpan remainDeungeonStartTime = GHGlobal.startDungeonEventTime - currentTime;
			StartCoroutine("DelayStartDungeonEvent", (float)remainDeungeonStartTime.TotalSeconds);		
		}

		if( GHGlobal.endDungeonEventTime < currentTime)
		{
			TimeSpan remainNextEventStartTime = GHGlobal.nextDungeonEventStartTime - currentTime;
			
			if(GHGlobal.ShowDebugLog)
				Debug.Log( string.Format("remainNextEventStartTime.TotalSeconds : {0}, {1},{2} - {3}", remainNextEventStartTime.TotalSeconds, GHGlobal.nextDungeonEventStartTime.ToShortTimeString(), GHGlobal.nextDungeonEventStartTime.ToShortDateString(), currentTime.ToShortTimeString()) );
			
			if(remainNextEventStartTime.TotalSeconds > 0)
			{
				StopCoroutine("RefreshEventListTimerCo");
				StartCoroutine("RefreshEventListTimerCo", (float)remainNextEventStartTime.TotalSeconds);
			}
		}	
		
		
		TimeSpan remainTime = GHGlobal.endDungeonEventTime - currentTime ;
		if( remainTime.TotalSeconds > 0)
		{
			StopCoroutine("FinishDungeonEventTimer");
			StartCoroutine("FinishDungeonEventTimer", (float)remainTime.TotalSeconds);
		}
	}
	
	/// <summary>
	/// The extra second ensures the current time is past the end when the forced refresh runs. That
	/// refresh hides the icons, and because the remaining time is then negative it does not
	/// reschedule itself.
	/// </summary>
	IEnumerator FinishDungeonEventTimer(float waitTime)
	{
		if(GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("FinishDungeonEventTimer : {0}", waitTime));
		
		yield return new WaitForSeconds(waitTime + 1);

		RefreshDungeonEvent(DUNGEON_EVENT_EXCUTE_TYPE.FORCE_DISABLE); 
	}
	#endregion

	public void SetLatestClickStage(int _StageNumber)
	{
		this.latestClickStageNumber = _StageNumber;
	}

	/// <summary>
	/// Only the warrior, archer and magician classes have a key. For any other class, nothing is
	/// stored.
	/// </summary>
	public void SetLatestPlayedStage()
	{
		switch (GHGlobal.instance.userInfo.startCharacterClassType) {
			case ClassType.PC_Warrior:
				PlayerPrefs.SetInt("LatestWarriorStage_Camera", latestClickStageNumber);
				break;
			case ClassType.PC_Archer:
				PlayerPrefs.SetInt("LatestArcherStage_Camera", latestClickStageNumber);
				break;
			case ClassType.PC_Magician:
				PlayerPrefs.SetInt("LatestMagicianStage_Camera", latestClickStageNumber);
				break;
		}
	}
	/// <summary>
	/// Scrolls the map camera to the last stage stored for the class. When none is stored, GetInt
	/// returns 0 and the player's level is used instead. For example, at level 10 with 20
	/// enterable, 10+8 &lt; 20 gives stage 13. At level 15, 23 is not below 20, so it uses 20. A
	/// stage button at local x 1500 puts the camera at x 700.
	/// </summary>
	void SetCameraPosition(int enterableStageNumber)
	{
		//move camera to Latest playing stage 
		Transform firstContinentStageBtn = transform.FindChild("Anchor/Panel/FirstContinent/StageBtn");
		ClassType classType = GHGlobal .instance.userInfo.startCharacterClassType;
		int latestStageNumber = 0;

		switch (classType) {
			case ClassType.PC_Warrior:
				latestStageNumber = PlayerPrefs.GetInt("LatestWarriorStage_Camera");
				break;
			case ClassType.PC_Archer:
				latestStageNumber = PlayerPrefs.GetInt("LatestArcherStage_Camera");
				break;
			case ClassType.PC_Magician:
				latestStageNumber = PlayerPrefs.GetInt("LatestMagicianStage_Camera");
				break;
			default:
				// Classes without a stored key start from stage 1 and skip the level-based
				// fallback.
				latestStageNumber = 1;
				break;
		}

		if(latestStageNumber <= 0) {

			latestStageNumber = GHGlobal.classAttributeMap [classType].Level;

			if(latestStageNumber + 8 < enterableStageNumber) {
				latestStageNumber += 3;
			} else {
				latestStageNumber = enterableStageNumber;
			}
		}

		// Clamps the target so that stage numbers above 44 all scroll to button 44.
		if (latestStageNumber > 44) {
			latestStageNumber = 44;
		}

		Transform stageNumTransform = firstContinentStageBtn.FindChild(latestStageNumber.ToString());
		float x = 0;
		
		// If no button has that name, x stays 0. Negative offsets are also clamped to 0, which
		// keeps the camera at the left edge.
		if(stageNumTransform != null) {
			x = stageNumTransform.localPosition.x - 800.0f;
		}

		if(x <0) {
			x = 0;
		}
		
		Transform mapCamera = transform.FindChild("MapCamera");
		
		mapCamera.transform.localPosition = new Vector3(x,0,0);
	}
	
	/// <summary>
	/// Decorates one stage button. It shows or hides the event icon, colours the recommended-level
	/// label, and on the first call adds the cloned stage decorations. A mismatch between the
	/// attribute id and the button's mapID is only logged, and processing continues.
	/// </summary>
	void UpdateStageUI(GlobalData.DungeonAttribute dungeonAttribute, Transform parentTr, DUNGEON_EVENT_EXCUTE_TYPE excuteType)
	{
		int stageNum = dungeonAttribute.Stagenumber;

		StageNumberButton stageNumberButton = parentTr.FindChild("NumberButton").GetComponent<StageNumberButton>();
		if(dungeonAttribute.Id != stageNumberButton.mapID) {
			Debug.LogError( string.Format("dungeonAttribute.Id != stageNumberButton.mapID ::{0}, {1}", dungeonAttribute.Id, stageNumberButton.mapID) );
		}
		Data.DUNGEON_EVENT dungeonEvent = null;

		// Events are looked up only under BY_TIME, when the list exists and has not expired. The
		// first entry whose stage number matches wins.
		if(GHGlobal.instance.ActiveEventList != null && GHGlobal.instance.IsValidExpiryActiveEventList() && excuteType == DUNGEON_EVENT_EXCUTE_TYPE.BY_TIME) 
		{
			foreach(Data.DUNGEON_EVENT dungeonEventInfo in GHGlobal.instance.ActiveEventList.dungeonEventList) 
			{
				if(dungeonEventInfo.nStageNumber == dungeonAttribute.Stagenumber) {
					dungeonEvent = dungeonEventInfo;
					break;
				}
			}
		}

		string spriteName = string.Empty;
		float value = 0.0f;

		// An icon needs both a matching event and GHGlobal's DungeonEvent flag. An nEventType of
		// -1 hides the icon even when an event matches.
		if( dungeonEvent != null && GHGlobal.instance.DungeonEvent ) {
			
			DungeonEventIconNAmount(dungeonEvent, ref spriteName, ref value );
			
			if(dungeonEvent.nEventType != -1) {
				
				Transform eventIconTr = parentTr.FindChild("NumberButton/EventIcon");
				GameObject eventIconObj = null;
				if(eventIconTr != null)
				{
					eventIconObj = eventIconTr.gameObject;
					eventIconObj.SetActive(true);
				}else {
					// The button has no icon yet, so the hidden template is cloned and given the
					// same name. The next lookup then reuses it instead of cloning again.
					eventIconObj = (GameObject)TG.Instantiate(eventIcon);
				}
				
				eventIconObj.SetActive(true);
				eventIconObj.transform.parent = parentTr.FindChild("NumberButton");
				eventIconObj.name = "EventIcon";
				eventIconObj.transform.localPosition = new Vector3(62, -6, -110);
				eventIconObj.transform.localScale = new Vector3(25,25,1);
				
				GameObject icon  = eventIconObj.transform.FindChild("Icon").gameObject;
				icon.GetComponent<UISprite>().spriteName = spriteName;
				
				GameObject Amount = eventIconObj.transform.FindChild("Amount").gameObject;
				Amount.GetComponent<UILabel>().text = string.Format("x{0}", value);
			}else {
				
				Transform eventIconTr = parentTr.FindChild("NumberButton/EventIcon");
				
				if(eventIconTr)
					eventIconTr.gameObject.SetActive(false);
			}
		}else {
			Transform eventIconTr = parentTr.FindChild("NumberButton/EventIcon");
			if(eventIconTr != null) {
				eventIconTr.gameObject.SetActive(false);
			}
		}
		
		StageColorChange(parentTr, stageNumberButton);

		#region not initiallized porcedure
		// The StageIcon child marks a button as already decorated. Without this check, each
		// refresh would add another set of the four clones.
		if(parentTr.FindChild("NumberButton/StageIcon") == null)
		{
			GameObject stage_Icon = (GameObject) TG.Instantiate(stageIcon);
			stage_Icon.SetActive(true);
			stage_Icon.transform.parent = parentTr.FindChild("NumberButton");
			stage_Icon.name = "StageIcon";
			stage_Icon.transform.localPosition = new Vector3(-2, -4, 0);
			stage_Icon.transform.localScale = new Vector3(68,58,1);
			
			//TextBox
			GameObject Textbox = (GameObject) TG.Instantiate(textBox.gameObject);
			Textbox.SetActive(true);
			Textbox.transform.parent = parentTr.FindChild("NumberButton");
			Textbox.name = "TextBox";
			Textbox.transform.localPosition = new Vector3(0, -46, 0);
			Textbox.transform.localScale = new Vector3(120,37,1);
			
			//StageNumberBg
			GameObject stage_Number_Bg = (GameObject) TG.Instantiate(stageNumberBg);
			stage_Number_Bg.SetActive(true);
			stage_Number_Bg.transform.parent = parentTr.FindChild("NumberButton");
			stage_Number_Bg.name = "StageNumbBg";
			stage_Number_Bg.transform.localPosition = new Vector3(-56, -44, 0);
			stage_Number_Bg.transform.localScale = new Vector3(39,39,1);
			
			//QuestAchiveSprite
			GameObject quest_Achive_Sprite = (GameObject) TG.Instantiate(questAchiveSprite);
			quest_Achive_Sprite.SetActive(true);
			quest_Achive_Sprite.transform.parent = parentTr.FindChild("NumberButton");
			quest_Achive_Sprite.name = "QuestAchiveSprite";
			quest_Achive_Sprite.transform.localPosition = new Vector3(0, -65, 0);
			quest_Achive_Sprite.transform.localScale = new Vector3(83,32,1);
		}
		#endregion

		if(GHGlobal.ShowDebugLog)
		{
			ClassAttribute classAttribute = GHGlobal.classAttributeMap [GHGlobal .instance.userInfo.startCharacterClassType];
			
			//check monster data 
			if(stageNum >= 128 && GHGlobal.ShowDebugLog) {
				Debug.Log(string.Format("{2} :: {0}, {1}", classAttribute.stageClearInfo.Length, stageNum, dungeonAttribute.DungeonName));
			}
			
		}
	}
	
	/// <summary>
	/// Coin events use the gold sprite and drop events the guardian sprite, and the amount is the
	/// multiplier shown as "x1.5" and so on. Any unlisted type falls back to guardian with 1.5.
	/// </summary>
	public void DungeonEventIconNAmount (Data.DUNGEON_EVENT dungeonEvent, ref string eventSpriteName, ref float eventAmount)
	{	
		switch ( (eStageEventType) dungeonEvent.nEventType ) 
		{
				case eStageEventType.eSE_COIN_1point5:
					eventSpriteName = "IconGold";
					eventAmount = 1.5f;
					break;
				case eStageEventType.eSE_COIN_2point0:
					eventSpriteName = "IconGold";
					eventAmount = 2.0f;
					break;
				case eStageEventType.eSE_COIN_2point5:
					eventSpriteName = "IconGold";
					eventAmount = 2.5f;
					break;
				case eStageEventType.eSE_COIN_3point0:
					eventSpriteName = "IconGold";
					eventAmount = 3.0f;
					break;
				case eStageEventType.eSE_Drop_1point5:
					eventSpriteName = "IconGuardian";
					eventAmount = 1.5f;
					break;
				case eStageEventType.eSE_Drop_2point0:
					eventSpriteName = "IconGuardian";
					eventAmount = 2.0f;
					break;
				case eStageEventType.eSE_Drop_2point5:
					eventSpriteName = "IconGuardian";
					eventAmount = 2.5f;
					break;
				case eStageEventType.eSE_Drop_3point0:
					eventSpriteName = "IconGuardian";
					eventAmount = 3.0f;
					break;
				default:
					eventSpriteName = "IconGuardian";
					eventAmount = 1.5f;
					break;
		}
	}
	
	/// <summary>
	/// Stage level comes from the button name. P1 to P4 become 10 to 40; other names are parsed as
	/// numbers, and a failed parse leaves 0. With the player at level 20, stage 21 shows red, 19 or
	/// 20 yellow, and 18 or lower white.
	/// </summary>
	static void StageColorChange(Transform parentTr, StageNumberButton stageNumberButton)
	{
		GameObject stage_Icon  = parentTr.FindChild("NumberButton/Stage").gameObject;
		stage_Icon.SetActive(true);
		stage_Icon.transform.localScale = new Vector3(24, 24, 1);
		stage_Icon.transform.localPosition = new Vector3(-56, -42, 0);
		
		int stageLevel = 0;
		string levelName = parentTr.name.ToString ();
		
		if(parentTr.name.ToString() == "P1") {
			stageLevel = 10;
		} else if(parentTr.name.ToString() == "P2") {
			stageLevel = 20;
		} else if(parentTr.name.ToString() == "P3") {
			stageLevel = 30;
		} else if(parentTr.name.ToString() == "P4") {
			stageLevel = 40;
		} else {
			int.TryParse (levelName, out stageLevel);
		}
		
		ClassType classType = GHGlobal .instance.userInfo.startCharacterClassType;
		int playerLevel = GHGlobal.classAttributeMap[classType].Level;
		
		if(stageLevel > playerLevel) {
			stage_Icon.GetComponent<UILabel>().color = Color.red;
			stageNumberButton .recommandLevelColor = "ff0000";
			
		} else if(stageLevel < (playerLevel - 1)) {
			stage_Icon.GetComponent<UILabel>().color = Color.white;
			stageNumberButton .recommandLevelColor = "ffffff";
			
		} else {
			stage_Icon.GetComponent<UILabel>().color = Color.yellow;
			stageNumberButton .recommandLevelColor = "fff200";
		}
	}

	/// <summary>
	/// Shifts the base start hour by the user's event group relative to the start group, adding 5
	/// when that shift lands earlier. For example, start 12, start group 3 and user group 1 give
	/// 10, which becomes 15. The hours are added to today's midnight, so a value past 24 rolls into
	/// the next day.
	/// </summary>
	static DateTime SetGuerrillaTime (int guerrillaStartTime, int startGroup)
	{
		int userGroup = GHGlobal.instance.userInfo.nEventGroup;
		int startHours = guerrillaStartTime - startGroup + userGroup;
		
		if (startHours < guerrillaStartTime) {
			startHours += 5;
		}
		
		DateTime serverTime = GHGlobal.GetCurrentRealDateTime();
		DateTime guerrillaStartDayTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 0, 0, 0);
		
		return guerrillaStartDayTime.AddHours(startHours);
	}

	/// <summary>
	/// Guerrilla windows last one hour, at the computed start, 5 hours later and 10 hours later.
	/// The comparisons are strict, so the exact boundary instants count as outside. The out value
	/// is the current time unless a window is open, in which case it is that window's end.
	/// </summary>
	public static bool IsGuerrillaTime (out DateTime endDGuerrillaTime)
	{
		DateTime currentTime = GHGlobal.GetCurrentRealDateTime();	
		if(GHGlobal.instance.ActiveEventList == null) {
			endDGuerrillaTime = currentTime; 
			return false;
		}
		
		DateTime startEvent01 = SetGuerrillaTime(GHGlobal.instance.ActiveEventList.guerrillaDungeonInfo.nTimeStartHour, GHGlobal.instance.ActiveEventList.guerrillaDungeonInfo.nStartGroup) ;
		
		endDGuerrillaTime = currentTime;
		
		if (startEvent01 < currentTime && currentTime < startEvent01.AddHours(1)) {
			endDGuerrillaTime = startEvent01.AddHours(1);
			if(GHGlobal.ShowDebugLog)
				Debug.Log( "return :: " + endDGuerrillaTime );
			return true;
		}
		if (startEvent01.AddHours(5) < currentTime && currentTime < startEvent01.AddHours(6)) {
			endDGuerrillaTime = startEvent01.AddHours(6);
			if(GHGlobal.ShowDebugLog)
				Debug.Log( "return :: " + endDGuerrillaTime );
			return true;
		}
		if (startEvent01.AddHours(10) < currentTime && currentTime < startEvent01.AddHours(11)) {
			endDGuerrillaTime = startEvent01.AddHours(11);
			if(GHGlobal.ShowDebugLog)
				Debug.Log( "return :: " + endDGuerrillaTime );
			return true;
		}
		
		return false;
	}
	
	// timer for refresh eventList ui
	IEnumerator RefreshEventListTimerCo(float totalSecond)
	{
		if(GHGlobal.ShowDebugLog)
			Debug.Log( string.Format("RefreshEventListTimerCo : {0}", totalSecond) );
		
		yield return new WaitForSeconds(totalSecond);
		// The request only asks the server for a new event list after the wait. This coroutine
		// does not refresh the buttons itself.
		ServerMessage.instance.SendRequestActiveEventList();
	}

	IEnumerator DelayStartDungeonEvent(float delay)
	{
		if(GHGlobal.ShowDebugLog)
			Debug.Log( string.Format("DelayStartDungeonEvent : {0}", delay) );
		
		yield return new WaitForSeconds(delay);
	
		// Re-runs the whole refresh under BY_TIME, so event icons appear once the start time
		// passes.
		RefreshDungeonEvent(DUNGEON_EVENT_EXCUTE_TYPE.BY_TIME);
	}
}

#endregion
