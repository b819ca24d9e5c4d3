/*
 * Drives one stage button on the stage-select map. Init decides from the parent's name whether the
 * stage lies past the configured limit, caches child widgets, and marks the button playable when
 * the player's highest level and the entered stage count meet the dungeon's conditions. SetState
 * then paints the button: difficulty badge, quest stars, NEW icon and clickable collider for
 * playable stages, or transparent widgets and a disabled collider for locked ones, plus extra
 * styling for premium and second-continent dungeons. OnClick records the clicked stage and opens
 * the shared StageInfoUI popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;

public class StageNumberButton : MonoBehaviour 
{
    /// <summary>
    /// Shared registry of buttons. Awake adds each instance and OnDestroy removes it.
    /// </summary>
    static public HashSet<StageNumberButton> list = new HashSet<StageNumberButton>();

    public int              mapID = 0;
    public bool             isPrimium = false;
    public bool             isSecondContinent = false;
    public static StageLoader activeStageLoader;
    public StageInfoUI      popup;
    public string           recommandLevelColor;
    public int[]            liveGuardianId;

    private GHGlobal        gHGlobal;
    /// <summary>
    /// Cached in Init and compared with the dungeon's EnterLimitLevel.
    /// </summary>
    private int             highestLevel;

	private UISprite background;
	private UISprite stageIcon;
	private UISlicedSprite textBox;
	private UILabel stageNumberLabel;
	private UISprite stageNumbBg;
	private UISprite newQuestAchiveSprite;

    private GameObject      newIcon;
	
	void Awake()
	{
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public void Init (int enterableStageNumber)
	{
        // 해금 값이 제한 스테이지보다 크다면 Return
		if(IsLimitStage())
			return;

        // Without a StageIcon child nothing is cached. That leaves background null, so any later
        // SetState call returns at its guard.
        if (transform.FindChild("StageIcon") == null)
            return;

        gHGlobal = GHGlobal.instance;
        popup = StageInfoUI.instance;

       // Each of these children must exist. A missing one makes GetComponent run on null and
       // throws before the button is styled.
       background = transform.FindChild("Background").GetComponent<UISprite>();
       stageIcon = transform.FindChild("StageIcon").GetComponent<UISprite>();
       textBox = transform.FindChild("TextBox").GetComponent<UISlicedSprite>();
       stageNumberLabel = transform.FindChild("Stage").GetComponent<UILabel>();
       stageNumbBg = transform.FindChild("StageNumbBg").GetComponent<UISprite>();
       newQuestAchiveSprite = transform.FindChild("QuestAchiveSprite").GetComponent<UISprite>();

       highestLevel = gHGlobal.GetHighestLevel();

        // An unknown mapID returns before SetState, so the button keeps its prefab appearance.
        if (!GlobalData.instance.dungeonAttributeMap.ContainsKey(mapID))
        {
            Debug.LogWarning(mapID + " is not Contains Key");
            return;
        }
        int limitLevel = GlobalData.instance.dungeonAttributeMap[mapID].EnterLimitLevel;
        int enableNumber = GlobalData.instance.dungeonAttributeMap[mapID].EnableStageCondition;
        
    	// Premium buttons skip the level and stage checks and are always shown as playable.
    	// SetState runs before the Stage label is hidden, so the text it writes is not visible.
    	if (isPrimium)        {
            transform.FindChild("StageNumbBg").gameObject.SetActive(false);
    		transform.FindChild("StageIcon").gameObject.SetActive(false);
    		SetState(true);
    		transform.FindChild("Stage").gameObject.SetActive(false);
    	
    		Transform _stageIcon = transform.FindChild("DungeonIcon");
    
    		if(_stageIcon)
    		{
    			UITexture _icon = _stageIcon.GetComponent<UITexture>();
    
    			if(_icon)
    			{
    				_icon.gameObject.SetActive(true);
    			}
    
    			Transform eventIcon = transform.FindChild("EventIcon");
    			
    			if(eventIcon)
    			{
    				eventIcon.localPosition = new Vector3(eventIcon.localPosition.x, eventIcon.localPosition.y, -220);
    			}
    		}
        }
        else
        {
            if (isSecondContinent)
            {
                transform.FindChild("StageIcon").gameObject.SetActive(false);
            }   

            // Both conditions must hold. Example: highestLevel 30, limitLevel 25, enableNumber 12.
            // With enterableStageNumber 15 the stage is playable; with 10 it is locked.
            if (highestLevel >= limitLevel && enableNumber <= enterableStageNumber)
            {
                SetState(true);
            }
            else
            {
                SetState(false);
            }
        }
	}
	
	/// <summary>
	/// 제한 스테이지인지 판단
	/// </summary>
	/// <returns></returns>
	bool IsLimitStage()
	{
        // The configured limit, read from the config table and cast to int.
        int _limitMap = (int)GlobalData.instance.configDataMap["LimitStageGlobal"];
        
		// Group parents P1 to P5 map to stage numbers 10 to 50. Any other parent name must be an
		// integer, because int.Parse throws otherwise. Example: with parent P3 and a limit of 25,
		// 30 > 25, so the stage counts as limited and Init returns early.
		int stageNumber = 0;
        if (transform.parent.name == "P1")
        {
            stageNumber = 10;
        }
        else if (transform.parent.name == "P2")
        {
            stageNumber = 20;
        }
        else if (transform.parent.name == "P3")
        {
            stageNumber = 30;
        }
        else if (transform.parent.name == "P4")
        {
            stageNumber = 40;
        }
        else if (transform.parent.name == "P5")
        {
            stageNumber = 50;
            if (_limitMap < stageNumber)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("MenuAttackMonster.instance.LimitStage = " + _limitMap + ", stageNumber = " + stageNumber);
                // Only the P5 group also hides the button itself. The other groups are merely left
                // uninitialised.
                gameObject.SetActive(false);
            }
        }
        else
        {
            stageNumber = int.Parse(transform.parent.name);
        }

		if (_limitMap < stageNumber)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// 활성/ 비활성 표시
	/// </summary>
	/// <param name="playable">활성화 여부</param>
	public void SetState (bool playable)
	{
		// background is only assigned by Init, so calls made before a successful Init do nothing.
		if(background == null || background.transform == null || stageNumberLabel == null || transform.parent == null)
			return;
	
		background.gameObject.SetActive(true);
		background. transform.localPosition = new Vector3(6f, -45f);
		// The label shows the parent's name, which is the stage number or group name.
		stageNumberLabel.text = transform.parent.name;

		if (playable)
		{
			// The dungeon's stage number indexes the per-class clear and quest arrays for the
			// character class the user started with.
			int stageNumber = GlobalData.instance.dungeonAttributeMap[mapID].Stagenumber;
			int stageClear = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].stageClearInfo[stageNumber];
            byte stageQuest = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].stageQuestInfo[stageNumber];
			
			// An uncleared stage always shows the easy badge. Its quest stars come from the normal
			// quest table.
			if(stageClear == 0)
			{		
				background.spriteName = "modeEasy";
				background.transform.localScale = new Vector3(84, 16, 1);
			}
			else
			{
                {
                    // The warrior table is the fallback for class types that the switch below does
                    // not list.
                    DungeonType _type = (DungeonType)gHGlobal.keepDifficultLevelWarrior.Get(mapID);

                    switch (GHGlobal.instance.userInfo.startCharacterClassType)
                    {
                        case ClassType.PC_Warrior:
                            _type = (DungeonType)gHGlobal.keepDifficultLevelWarrior.Get(mapID);
                            break;
                        case ClassType.PC_Archer:
                            _type = (DungeonType)gHGlobal.keepDifficultLevelArcher.Get(mapID);
                            break;
                        case ClassType.PC_Magician:
                            _type = (DungeonType)gHGlobal.keepDifficultLevelWizard.Get(mapID);
                            break;
                    }

                    // Normal types keep the normal quest flags read above, while hard and elite
                    // replace them with their own tables. An unknown type logs an error and leaves
                    // the sprite and quest flags as they were.
                    switch (_type)
                    {
                        case DungeonType.StageNormal:
                        case DungeonType.SecondContinentNormal:
                        case DungeonType.PremiumNormal:
                            background.spriteName = "modeEasy";
                            background.transform.localScale = new Vector3(84, 16, 1);
                            break;
                        case DungeonType.StageHard:
                        case DungeonType.SecondContinentHard:
                            background.spriteName = "modeHard";
                            background.transform.localScale = new Vector3(55, 16, 1);
                            stageQuest = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].hardStageQuestInfo[stageNumber];                           
                            break;
                        case DungeonType.StageElite:
                        case DungeonType.SecondContinentElite:
                            background.spriteName = "modeElite";
                            background.transform.localScale = new Vector3(55, 16, 1);
                            stageQuest = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].eliteStageQuestInfo[stageNumber];
                            break;
                        default:
                            Debug.LogError(string.Format("invaild type : {0}, stage : {1}", _type, transform.parent.name));
                            break;
                    }
                }
			}

			// The three stage quests are read as flags 1, 2 and 4 of stageQuest. If only flags 1
			// and 4 are set, two entries are true.
			bool[]	stageCompleteQuestCleared = new bool[3];

			// 스테이지 퀘스트
		      //              1  2  4
	        stageCompleteQuestCleared[0] = ByteFlags.IsSet(stageQuest, 1);                 
            stageCompleteQuestCleared[1] = ByteFlags.IsSet(stageQuest, 2);                
            stageCompleteQuestCleared[2] = ByteFlags.IsSet(stageQuest, 4);
                    
			// 스테이지 퀘스트 결과
			Transform stageStarIcon = transform.FindChild("QuestAchiveSprite");
			// Without the star sprite child the method returns here. The collider is then not
			// enabled, the NEW check is skipped, and so is the premium and second-continent
			// styling below.
			if(stageStarIcon == null)
				return;
			
			UISprite stageResult = stageStarIcon.GetComponent<UISprite>();
			if(stageResult == null)
				return;

			// The star count picks the sprite. Two cleared quests give iconStarTwo.
			int stageStarCount = 0;
			for(int i = 0; i< stageCompleteQuestCleared.Length; i++)
			{
				if(stageCompleteQuestCleared[i])
					stageStarCount++;
			}
            
			switch(stageStarCount)
			{
				case 0:
					stageResult.spriteName = "iconStarZero";
					break;
				case 1:
					stageResult.spriteName = "iconStarOne";
					break;
				case 2:
					stageResult.spriteName = "iconStarTwo";
					break;
				case 3:
					stageResult.spriteName = "iconStarThree";
					break;
			}

			// Playable buttons take clicks. The locked branch below disables the same collider.
			GetComponent<BoxCollider>().enabled = true;
	
			// The NEW icon appears only if this mapID is in the alarm set for the current start
			// class.
			if(GHGlobal.instance.newStageAlarm[GHGlobal.instance.userInfo.startCharacterClassType].Contains(mapID))
			{
				// NEW 아이콘 생성 및 표시
			    StartCoroutine(InstantiateIconNewCo());
			}
		}
		else
		{
			// Colour (0,0,0,0) has zero alpha, so the badge, text box, number backdrop, star
			// sprite and label all become invisible while the icon switches to the deactivated
			// sprite.
			Color color = new Color(0f, 0f, 0f, 0f);

	        background.spriteName = "modeEasyLock";
	        background.color = color;
	        background.transform.localScale = new Vector3(84, 16, 1);
				        
	        stageIcon.spriteName = "BtnAttackDeactive";
	        textBox.color = color;
	        stageNumbBg.color = color;
	        newQuestAchiveSprite.color = color;
	        stageNumberLabel.color = color;
	        GetComponent<BoxCollider>().enabled = false;
		}

        // 프리미엄 던전
        if (isPrimium)
        {
            // Premium buttons hide the badge and force the text box back to white, overriding the
            // transparent colour set for a locked state.
            background.enabled = false;

            Transform textBoxTrans = transform.FindChild("TextBox");
            if (textBoxTrans == null)
            {
                return;
            }

            textBoxTrans.GetComponent<UISlicedSprite>().color = Color.white;

            TextMesh guerrillaMark = transform.FindChild("GuerrillaMark").GetComponent<TextMesh>();
            guerrillaMark.gameObject.SetActive(true);
            Vector3 markPos = guerrillaMark.transform.localPosition;
            markPos.y = -48f;
            guerrillaMark.transform.localPosition = markPos;

            string description = string.Empty;
            // Only these seven mapIDs get a localised name. Any other premium mapID shows an empty
            // description.
            switch (this.mapID)
            {
                case 405001:
                    description = GetLoc.Get("돌골램의 주둔지");
                    break;
                case 405002:
                    description = GetLoc.Get("만티코어의 주둔지");
                    break;
                case 405003:
                    description = GetLoc.Get("다크워리어의 주둔지");
                    break;
                case 405004:
                    description = GetLoc.Get("암흑드래곤의 주둔지");
                    break;
                case 405005:
                    description = GetLoc.Get("얼음지배자의 주둔지");
                    break;
                case 405006:
                    description = GetLoc.Get("GuerrillaName405006");
                    break;
                case 405007:
                    description = GetLoc.Get("GuerrillaName405007");
                    break;
            }
            textBox.transform.localScale = new Vector3(190, 37, 1);
            // The TextMesh colour tag marks playable premium dungeons in orange and locked ones in
            // grey.
            if (playable)
            {
                guerrillaMark.text = string.Format("<color=#ff6600>{0}</color>", description);
            }
            else
            {
                guerrillaMark.text = string.Format("<color=#a4a4a4>{0}</color>", description);
            }
        }

        // 2대륙 던전
        if (isSecondContinent)
        {
            // Second-continent icons swap shader instead of colour: GrayWithAlpha when locked,
            // UnlitTransparentColored when playable.
            Transform stageIcon = transform.FindChild("DungeonIcon");
            if (stageIcon)
            {
                UITexture icon = stageIcon.GetComponent<UITexture>();
                if (icon)
                {
                    if (!playable)
                    {
                        icon.shader = StagePropertie.GrayWithAlpha;
                    }
                    else
                    {
                        icon.shader = StagePropertie.UnlitTransparentColored;
                    }
                }
            }
        }
	}

	/// <summary>
	/// NEW 아이콘을 생성하고 표시한다.
	/// </summary>
    IEnumerator InstantiateIconNewCo()
    {
        // Waits until the iconNew bundle is ready. An existing icon is then destroyed, so repeated
        // SetState calls leave only one NEW icon.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
        
        if (newIcon)
        {
            Destroy(newIcon);
        }

        newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
            
        newIcon.transform.parent = transform;
        newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
        // Puts the spawned icon on the same layer as this button.
        NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
        newIcon.transform.localPosition = new Vector3(0f, 36f, -50f);

		UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
		sprite.depth = 1;
		sprite.MakePixelPerfect();
	}

	/// <summary>
	/// Looks up the stage number of normalMapID, then returns the id of the first StageHard dungeon
	/// with that number. If none exists, normalMapID itself is returned. normalMapID must be a key
	/// of dungeonAttributeMap, or the indexer throws.
	/// </summary>
	public static int GetHardMapID(int normalMapID)
	{
		int stageNumber = GlobalData.instance.dungeonAttributeMap[normalMapID].Stagenumber;
		int hardMapID = 0;

		foreach(GlobalData.DungeonAttribute _dungeonAttribute in GlobalData.instance.dungeonAttributeMap.Values)
		{
			if(_dungeonAttribute.Stagenumber == stageNumber && _dungeonAttribute.DungeonType == DungeonType.StageHard)
			{
				hardMapID = _dungeonAttribute.Id;
				return hardMapID;
			}
		}
        return normalMapID;
	}
    /// <summary>
    /// Same search as GetHardMapID, but matches StageElite. It returns normalMapID when no elite
    /// dungeon shares the stage number.
    /// </summary>
    public static int GetEliteMapID(int normalMapID)
	{
		int stageNumber = GlobalData.instance.dungeonAttributeMap[normalMapID].Stagenumber;
		int hardMapID = 0;

        foreach (GlobalData.DungeonAttribute _dungeonAttribute in GlobalData.instance.dungeonAttributeMap.Values)
		{
			if(_dungeonAttribute.Stagenumber == stageNumber && _dungeonAttribute.DungeonType == DungeonType.StageElite)
			{
				hardMapID = _dungeonAttribute.Id;
				return hardMapID;
			}
		}
        return normalMapID;
	}
	
	void closePopup()
	{
		popup.Hide();
	}
	
	/// <summary>
	/// 버튼 이벤트 함수
	/// </summary>
	void OnClick ()
	{
        // While attackMonster is false, only a maintenance notice is shown and the popup does not
        // open.
        if (GHGlobal.instance.attackMonster == false)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("점검_타이틀"), GetLoc.Get("_점검가이드"), Modalable.ModalType.Modal, GetLoc.Get("_확인"), string.Empty, true);
            return;
        }
        
		if(popup == null)
			return;

        int _mapNumber = 0;
        string stageNumber = transform.parent.name;

        // Group names such as P1 fail TryParse, which leaves _mapNumber at 0.
        int.TryParse(stageNumber, out _mapNumber);

        MenuAttackMonster.instance.SetLatestClickStage(_mapNumber);

        // The popup's Init coroutine receives this button and reads its data from it.
        StartCoroutine(popup.Init(this));
	}	
}
