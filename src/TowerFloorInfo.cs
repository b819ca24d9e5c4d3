/*
 * Fills a floor-detail panel for the underground prison tower: a boss icon, up to five monster
 * icons, up to four boss-ability icons, three reward slots, limit time, recommended level, reset
 * count and a remaining-time countdown. Init must run before SetInfo, because its SettingPrefab
 * call finds or adds the child widgets that SetInfo and SetIcon write into. SetInfo stores the
 * floor, monster and prop data and the selected TowerBoxInfo, then redraws the panel. Both the
 * start button and actual entry depend on CheckUnderPrisonClear, which looks for the previous
 * floor of the same ServerID in the user's prison records. Entering copies the three floor data
 * sets into UnderPrisonManager, and the Message handlers open reward, guardian and ability popups
 * or run the reset dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TowerFloorInfo : MonoBehaviour
{
    //=======================================================
    public static TowerFloorInfo instance = null;
    //=======================================================
    private const int BOSS_SKILL_NUMBER = 4;
    /// <summary>
    /// These counts size the widget arrays below and bound the SettingPrefab loops, which look up
    /// children named Monster1..Monster5, Reward1..Reward3 and SkillIcon1..SkillIcon4, so each
    /// count has to match the prefab's children.
    /// </summary>
    private const int MONSTER_BOX_NUMBER = 5;
    private const int REWARD_BOX_NUMBER = 3;

    //외부 노출 없이 SettingPrefab 함수 호출시 SettingPrefab 역할
    UILabel m_Explanation;
    UILabel m_Title;
    UITexture m_BossIcon;
    GameObject m_SkillText;
    UITexture[] m_SkillIcon = new UITexture[BOSS_SKILL_NUMBER];
    BoxCollider[] m_SkillBox = new BoxCollider[BOSS_SKILL_NUMBER];
    /// <summary>
    /// Indexed by the position of the displayed ability icon, not by the ability's number in
    /// floorInfo; SetAbilityIcon fills it and ShowSkillInfo reads it.
    /// </summary>
    GlobalData.TowerBossAbilityValue[] skillInfo = new GlobalData.TowerBossAbilityValue[BOSS_SKILL_NUMBER];
    UITexture[] m_Monster = new UITexture[MONSTER_BOX_NUMBER];
    BoxCollider[] m_MonsterCol = new BoxCollider[MONSTER_BOX_NUMBER];
    UITexture[] m_RewardIcon = new UITexture[REWARD_BOX_NUMBER];
    BoxCollider[] m_RewardCol = new BoxCollider[REWARD_BOX_NUMBER];
    UILabel[] m_RewardText = new UILabel[REWARD_BOX_NUMBER];
    Transform remainTime;
    UILabel m_remainTime;
    UISprite m_ResetButton;
    UILabel m_ResetCount;

    //Init해야 하는 정보들
    GameObject effectFire;
    GameObject bottomObj;
    GameObject completeObj;
    GameObject m_BtnStart;
    UILabel m_LimitTime;
    UILabel m_RecommendLevel;

    //데이터 입력에 필요한 정보들
    public GlobalData.TowerInfoAttribute floorInfo;
    public GlobalData.TowerMonsterAttribute floorMonstersInfo;
    public GlobalData.TowerPropAttribute floorPropsInfo;
    /// <summary>
    /// The box the panel was opened for; OffImage compares other boxes against it and SetInfo hands
    /// its GameObject to TowerInfo.MoveS.
    /// </summary>
    TowerBoxInfo currentBox = null;
    /// <summary>
    /// Chooses between the completion panel and the reward panel, and makes MessageStart ask for
    /// confirmation before re-entering.
    /// </summary>
    bool isThisFloorClear = false;

    //===============================================================
    public void InitInstance()
    {
        instance = this;
    }
    //===============================================================
    void OnDestroy()
    {
        instance = null;
    }
    //===============================================================
    void OnDisable()
    {
        // The fire effect is a separately instantiated object, so it is hidden here while the
        // panel is disabled and Init turns it on again.
        if(null != effectFire)
            effectFire.SetActive(false);
    }
    //===============================================================
    //RetainUI의 데이터 추출
    void SettingPrefab()
    {
        // Plain labels and objects are looked up again on every call, while children that receive
        // an added UITexture are guarded by null checks so repeated Init calls do not stack a
        // second UITexture on the same child.
        m_Explanation = transform.Find("MainUI/BG/ExplanationBoss").GetComponent<UILabel>();
        m_Title = transform.Find("MainUI/BG/Title").GetComponent<UILabel>();

        if (m_BossIcon == null)
        {
            // The UITexture is added at runtime rather than found, and SetIcon later fills it with
            // the boss icon.
            m_BossIcon = transform.Find("MainUI/Top/BossIcon").gameObject.AddComponent<UITexture>();
        }

        for(int i=0; i<MONSTER_BOX_NUMBER; ++i)
        {
            if(m_Monster[i] == null)
            {
                // i+1 maps array slot 0 to the child Monster1, slot 4 to Monster5.
                string PathName = string.Format("MainUI/Top/Monster{0}", i+1);
                m_Monster[i] = transform.Find(PathName).gameObject.AddComponent<UITexture>();
                // The collider is only stored here; SetIcon enables it only for slots that get a
                // monster.
                m_MonsterCol[i] = transform.Find(PathName).GetComponent<BoxCollider>();
            }
        }

        for (int i = 0; i < REWARD_BOX_NUMBER; ++i)
        {
            if (m_RewardIcon[i] == null)
            {
                string PathName = string.Format("MainUI/Bottom/Reward{0}/Icon", i+1);
                m_RewardIcon[i] = transform.Find(PathName).gameObject.AddComponent<UITexture>();
                m_RewardCol[i] = transform.Find(PathName).GetComponent<BoxCollider>();

                PathName = string.Format("MainUI/Bottom/Reward{0}/Text", i + 1);
                // The text label sits beside the icon under the same Reward{n} parent and shows
                // the reward count.
                m_RewardText[i] = transform.Find(PathName).GetComponent<UILabel>();
            }
        }

        m_SkillText = transform.Find("MainUI/Top/SkillText").gameObject;
        completeObj = transform.Find("MainUI/Bottom_Complete").gameObject;
        bottomObj = transform.Find("MainUI/Bottom").gameObject;

        for (int i = 0; i < BOSS_SKILL_NUMBER; ++i)
        {
            if (m_SkillIcon[i] == null)
            {
                string PathName = string.Format("MainUI/Top/SkillIcon{0}", i + 1);
                m_SkillIcon[i] = transform.Find(PathName).gameObject.AddComponent<UITexture>();
                m_SkillBox[i] = transform.Find(PathName).GetComponent<BoxCollider>();
            }
        }

        m_LimitTime = transform.Find("MainUI/BG/limitTime/Text").GetComponent<UILabel>();
        m_RecommendLevel = transform.Find("MainUI/BG/recommendLevel/Text").GetComponent<UILabel>();
        
        // remainTime is the container that SavePositionRemainTimeBox makes visible; the label
        // inside it receives the countdown text.
        remainTime = transform.Find("SubUI/BG/remainTime");
        m_remainTime = transform.Find("SubUI/BG/remainTime/Text(time)").GetComponent<UILabel>();
        
        m_BtnStart = transform.Find("BtnStart").gameObject;

        m_ResetButton = transform.Find("SubUI/BG/remainTime/Sprite (iconReGame)").GetComponent<UISprite>();
        
        m_ResetCount = transform.Find("SubUI/BG/remainTime/Text(try)").GetComponent<UILabel>();
    }
    //===============================================================
    public void Init()
    {
        // Must come first, since every widget used below and in SetInfo is assigned by
        // SettingPrefab.
        SettingPrefab();

        if (null == effectFire)
        {            
            // Created only once; later Init calls reuse the same effect and just reactivate it.
            effectFire = (GameObject)BundleManager.InstantiateObject("UnderPrisonUI_Effect", transform.position, transform.rotation);
        }
        effectFire.SetActive(true);
             
        //리셋 가능 횟수
        //"리셋 가능 횟수 : {0}/{1}"
        m_ResetCount.text = string.Format(GetLoc.Get("_AbleResetCount"), 
            UnderPrisonManager.instance.underPrisonInfo.nNowResetCount,
            UnderPrisonManager.instance.underPrisonInfo.nUnderPrisonResetValue);

        //지하감옥 완료 시간이 있다면 리셋 하는 UI표시
        if (0 < UnderPrisonManager.instance.underPrisonInfo.infoUserUnderPrison.Count)
        {
            // The reset button appears only when the user has at least one prison record.
            m_ResetButton.gameObject.SetActive(true);

            //버튼 컬러 표시 리셋 횟수를 넘어선 경우 false색을 표시
            if (UnderPrisonManager.instance.underPrisonInfo.nNowResetCount 
                >= UnderPrisonManager.instance.underPrisonInfo.nUnderPrisonResetValue)
            {
                // Gray once nNowResetCount has reached nUnderPrisonResetValue, the same comparison
                // MessageReset uses to refuse a reset.
                m_ResetButton.color = UIColor.gray150;
            }
            else
            {
                m_ResetButton.color = UIColor.white;
            }
        }
        else
        {
            m_ResetButton.gameObject.SetActive(false);
        }
    }
    //=======================================================
    public void SavePositionRemainTimeBox(float _pos)
    {
        // Shows the countdown box and starts the coroutine that keeps its label updated.
        remainTime.gameObject.SetActive(true);
        StartCoroutine(Show_RemainTime());
    }
    //=======================================================
    IEnumerator Show_RemainTime()
    {
        // Seconds between label refreshes; the text only has minute precision, so one update per
        // minute keeps it current.
        float waittime = 60;
        SYSTEMTIME    _endTime = UnderPrisonManager.instance.underPrisonInfo.timeEnd;
        // Converts the server SYSTEMTIME end time to a DateTime, dropping milliseconds.
        System.DateTime upEndTime = new System.DateTime((int)_endTime.wYear, (int)_endTime.wMonth, (int)_endTime.wDay, (int)_endTime.wHour, (int)_endTime.wMinute, (int)_endTime.wSecond);
        System.DateTime newEndDay = upEndTime;
  
        TimeSpan span = newEndDay - GHGlobal.GetCurrentRealDateTime();
        // Day offset added to the end time; it is kept across outer passes, so each later roll
        // continues from the last offset instead of starting over.
        int count = 1;
        while (true)
        {
            span = newEndDay - GHGlobal.GetCurrentRealDateTime();
            
            int loopCount = 1;
            // While the end time is past, it moves forward one day at a time; for an end 2.5 days
            // ago, offsets 1 and 2 are still past and offset 3 leaves 0.5 days.
            while (span.TotalMilliseconds < 0)
            {
                newEndDay = upEndTime.AddDays(count++*1);
                span = newEndDay - GHGlobal.GetCurrentRealDateTime();
                loopCount++;

                // loopCount starts at 1 and rises once per roll, so after 101 rolls that are all
                // still in the past the coroutine stops for good.
                if(loopCount > 101)
                {
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log(string.Format("ErrorLoop , {0}, {1}", loopCount,1));
                    }
                    yield break;
                }
            }
            

            // Under one day only hours and minutes are shown, e.g. 5 and 20; otherwise days are
            // prefixed.
            if (span.Days < 1)
            {
                m_remainTime.text = string.Format("{0}{1} {2}{3}", span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
            else
            {
                m_remainTime.text = string.Format("{0}{1} {2}{3} {4}{5}", span.Days, GetLoc.Get("일"), span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
            

            yield return new WaitForSeconds(waittime);
        }
    }
    //=======================================================
    public void SetInfo(GlobalData.TowerInfoAttribute _Info, GlobalData.TowerMonsterAttribute _monsterInfo, GlobalData.TowerPropAttribute _propsinfo, TowerBoxInfo _currentBox, bool _isClear)
    {
        // All five values are stored before any drawing, because SetIcon and CheckUnderPrisonClear
        // read these fields rather than parameters.
        this.floorInfo = _Info;
        this.floorMonstersInfo = _monsterInfo;
        this.floorPropsInfo = _propsinfo;
        this.currentBox = _currentBox;
        this.isThisFloorClear = _isClear;

        // The localized StageExplanation text is used as a format string with StageOrder as its
        // {0}.
        m_Title.text = string.Format(GetLoc.Get(floorInfo.StageExplanation), floorInfo.StageOrder);       //지하감옥 타이틀

        //지하감옥 제한시간 표기
        string tmpTime = (floorInfo.EndTime /60).ToString("00") + ":" + (floorInfo.EndTime % 60).ToString("00");
        // tmpTime splits EndTime into two-digit minutes and seconds, so 125 gives 02:05; the
        // bracketed hex codes are NGUI color tags and [-] ends each color.
        m_LimitTime.text = string.Format("[aaaaaa]{0}[-] [99ff88]{1}[-]",GetLoc.Get("_제한시간"),tmpTime);


        //"[aaaaaa]추천레벨[-] : [99ff88]{0}[-]"
        m_RecommendLevel.text = string.Format("[aaaaaa]{0}[-] : [99ff88]{1}[-]",
            GetLoc.Get("_RecommendLevel"), floorInfo.RecommendLevel);      //추천레벨

        // Redraws boss, monster, ability and reward icons from the fields just set.
        SetIcon();
        
        // Passes the selected box and the floor's StageOrder to TowerInfo.MoveS.
        GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance.MoveS(currentBox.gameObject, floorInfo.StageOrder);  //위치조정해주고
        
        // The completion panel and the reward panel are shown exclusively of each other.
        completeObj.SetActive(isThisFloorClear);
        bottomObj.SetActive(!isThisFloorClear);

        // The start button appears only when the previous floor of this ServerID is cleared or
        // this is the first floor.
        bool isOpen = CheckUnderPrisonClear();

        m_BtnStart.SetActive(isOpen);

        // 같은 층의 몬스터를 클릭했을 때 이미 클리어 한 몬스터는 clear창 아니라면 버튼이 보이도록 설정
        bool isFloorDataInfo = false; // 임시적으로 막음.
        if (isFloorDataInfo && isOpen)
        {
            m_BtnStart.SetActive(!isThisFloorClear);
        }
    }
    //=======================================================
    public void EffectOn(Vector3 _vec)
    {
        // Places the fire effect 0.03 below the given point and 0.1 lower on z.
        effectFire.transform.position = new Vector3(_vec.x, _vec.y-0.03f, _vec.z-0.1f);
    }
    //=======================================================
    public void OffImage(TowerBoxInfo _box)
    {
        // Switches off the icon of the previously selected box when a different box is chosen;
        // passing the current box changes nothing.
        if (currentBox != null && currentBox != _box)
            currentBox.SetIcon(false);
    }
    //=======================================================
    //일반 몬스터, 보스몬스터, 스킬 셋팅
    public void SetIcon()
    {
        // Counts visible monsters and doubles as the next slot: 0 is the boss icon, n goes to
        // m_Monster[n-1].
        int maxMonsterCount = 0;

        // Every slot is hidden first so icons from the previous floor do not linger in slots this
        // floor leaves empty.
        m_BossIcon.enabled = false;

        for (int i = 0; i < MONSTER_BOX_NUMBER; ++i)
        {
            if(m_Monster[i] != null)
            {
                m_Monster[i].enabled      = false;
                m_MonsterCol[i].enabled   = false;
            }
        }

        // Monsters flagged isDontShowIcon are skipped without using up a slot.
        for (int i = 0; i < floorMonstersInfo.AllMonsterInfo.Count; ++i)
        {
            GlobalData.TowerMonsterInfo infoTowerMonst = floorMonstersInfo.AllMonsterInfo[i];
            //내부용 몬스터인 경우 안출력함.
            if(infoTowerMonst.isDontShowIcon == true)
            {                
                continue;
            }

            string      currentIconIndex = string.Empty;
            GlobalData.MonsterAttribute _monsterInfo = null;

            // The regular monster map takes priority; a raid boss entry is wrapped in a
            // MonsterAttribute so both paths share the code below.
            if(GlobalData.instance.monsterAttributeMap.ContainsKey(infoTowerMonst.monsterID))
                _monsterInfo = GlobalData.instance.monsterAttributeMap[infoTowerMonst.monsterID];
            else if(GlobalData.instance.raidBossAttributeMap.ContainsKey(infoTowerMonst.monsterID))
                _monsterInfo = new GlobalData.MonsterAttribute(GlobalData.instance.raidBossAttributeMap[infoTowerMonst.monsterID]);

            if (_monsterInfo == null)                                       return;

            // For visible monsters A, B and C in list order, A becomes the boss icon, B goes to
            // m_Monster[0] and C to m_Monster[1].
            int slot = maxMonsterCount;


            UITexture tmpTex;
            BoxCollider tmpCol;


            if(slot == 0)
            {
                tmpTex = m_BossIcon;
                tmpCol = null;
                // Only the first visible monster is named in the boss explanation line.
                m_Explanation.text = string.Format("[e69b46]{0} :[-] {1}", GetLoc.Get("_보스"), GetLoc.Get(_monsterInfo.Name));
            }
            else
            {
                tmpTex = m_Monster[slot-1];
                tmpCol = m_MonsterCol[slot-1];
            }


            // The boss icon has no collider, so only the regular monster slots become clickable.
            if (slot != 0)
                tmpCol.enabled = true;

            tmpTex.enabled = true;

            // The icon source follows the same map priority as the attribute lookup above.
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(infoTowerMonst.monsterID))
            {
                currentIconIndex = GlobalData.instance.monsterAttributeMap[infoTowerMonst.monsterID].IconIndex;
                tmpTex.mainTexture = TG.GetIcon(currentIconIndex);
                tmpTex.shader = StagePropertie.AlphaTest;
            }
            else if (GlobalData.instance.raidBossAttributeMap.ContainsKey(infoTowerMonst.monsterID))
            {
                currentIconIndex = GlobalData.instance.raidBossAttributeMap[infoTowerMonst.monsterID].IconIndex;
                tmpTex.mainTexture = TG.GetIcon(currentIconIndex);
                tmpTex.shader = StagePropertie.AlphaTest;
            }


            // Each icon object carries a PreviewGuardianInfo that receives the monster's
            // guardianId and this floor's attack and HP weights.
            PreviewGuardianInfo info = tmpTex.transform.GetComponent<PreviewGuardianInfo>();                            
            info.SettingInfo(_monsterInfo.guardianId, 1, 1, infoTowerMonst.attackPowerWeight, infoTowerMonst.hpWeight);
            maxMonsterCount++;
        }
        // The skill caption stays hidden unless at least one ability is drawn below.
        m_SkillText.SetActive(false);

        int abilityCount = 0;

        // Abilities are packed into the leftmost icons: if ability 1 and ability 3 exist but
        // ability 2 does not, they appear in icons 0 and 1, and skillInfo[1] holds ability 3.
        for(int i=0; i<BOSS_SKILL_NUMBER; ++i)
        {
            m_SkillIcon[i].enabled = false;
            m_SkillBox[i].enabled = false;

            GlobalData.TowerBossAbilityValue infoAbilityValue = null;
            switch(i)
            {
                case 0:
                    infoAbilityValue = GlobalData.instance.GetTowerAbiltyOption(floorInfo.BossAbility1_type, floorInfo.BossAbility1_index);
                    break;
                case 1:
                    infoAbilityValue = GlobalData.instance.GetTowerAbiltyOption(floorInfo.BossAbility2_type, floorInfo.BossAbility2_index);
                    break;
                case 2:
                    infoAbilityValue = GlobalData.instance.GetTowerAbiltyOption(floorInfo.BossAbility3_type, floorInfo.BossAbility3_index);
                    break;
                case 3:
                    infoAbilityValue = GlobalData.instance.GetTowerAbiltyOption(floorInfo.BossAbility4_type, floorInfo.BossAbility4_index);
                    break;
            }

            // An ability counts only when the lookup returns a value with a non-empty AbilityName.
            if(null != infoAbilityValue)
            {
                if(string.IsNullOrEmpty(infoAbilityValue.AbilityName))
                {
                    continue;
                }
            }
            else
            {
                continue;
            }

            SetAbilityIcon(m_SkillIcon[abilityCount], m_SkillBox[abilityCount], infoAbilityValue, abilityCount);
            abilityCount++;
            // Turns on the caption the first time an ability is drawn in this pass.
            if (false == m_SkillText.activeInHierarchy)
            {
                m_SkillText.SetActive(true);
            }
        }

        //일반 드랍
        SetItemIcon(m_RewardIcon[0], m_RewardCol[0], m_RewardText[0], floorInfo.Reward1_ID, floorInfo.Reward1_Type, floorInfo.Reward1_Count);

        //보물
        SetItemIcon(m_RewardIcon[1], m_RewardCol[1], m_RewardText[1], floorInfo.Reward2_ID, floorInfo.Reward2_Type, floorInfo.Reward2_Count);

        //조각
        SetItemIcon(m_RewardIcon[2], m_RewardCol[2], m_RewardText[2], floorInfo.Reward3_ID, floorInfo.Reward3_Type, floorInfo.Reward3_Count);
    }
    //=======================================================
    void SetAbilityIcon(UITexture _uiTexture, BoxCollider _col, GlobalData.TowerBossAbilityValue _Ability, int _index)
    {
        if (_Ability != null)
        {
            _uiTexture.enabled = true;
            _col.enabled = true;
            _uiTexture.mainTexture = TG.GetIcon(_Ability.AbilityIcon);
            // Stored by displayed position so that ShowSkillInfo(n) describes the icon in position
            // n.
            skillInfo[_index] = _Ability;
        }
        else
        {
            _uiTexture.enabled = false;
            _col.enabled = false;
        }
    }
    //=======================================================
    void SetItemIcon(UITexture _uiTexture, BoxCollider _col, UILabel _text, int _itemID, REWARD_TYPE _itemType, int _itemCount)
    {
        // An ID of zero or below marks an empty reward slot; icon, collider and count are all
        // hidden, and ShowItemInfo ignores the same slot.
        if (_itemID <= 0)
        {
            _uiTexture.enabled = false;
            _col.enabled = false;
            _text.enabled = false;
            return;
        }

        string _iconIndex = string.Empty;

        // Item, guardian ticket and rune rewards take their icon from itemAttributesMap, guardian
        // rewards from monsterAttributeMap, and currencies use fixed sprite names.
        switch (_itemType)
        {
            case REWARD_TYPE.eREWARD_ITEM:
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
            case REWARD_TYPE.eREWARD_RUNE:
                if (!GlobalData.instance.itemAttributesMap.ContainsKey(_itemID) && GHGlobal.ShowDebugLog)
                    Debug.LogError(_itemID);
                _iconIndex = (GlobalData.instance.itemAttributesMap[_itemID].IconIndex);                
                break;
            case REWARD_TYPE.eREWARD_GOLD:                
                _iconIndex = ("IconGold");          
                break;
            case REWARD_TYPE.eREWARD_CRYSTAL:           
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:               
                _iconIndex = ("iconCrystalBig");        
                break;
            case REWARD_TYPE.eREWARD_MEDAL:         
                _iconIndex = ("iconMedal");     
                break;
            case REWARD_TYPE.eREWARD_MILEAGE:       
                _iconIndex = ("iconMileageBig");    
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                if (!GlobalData.instance.monsterAttributeMap.ContainsKey(_itemID) && GHGlobal.ShowDebugLog)
                    Debug.LogError(_itemID);
                _iconIndex = GlobalData.instance.monsterAttributeMap[_itemID].IconIndex;
                break;
            default:
                Debug.LogError(string.Format("invaild Type : {0}", _itemType));
                break;
        }
	
		_uiTexture.mainTexture = TG.GetIcon(_iconIndex);
		
        //테그정보를 통해 alpha가 강제로 0으로 가는문제를 체크를 해야하지만
        // 원격으로 테스트 할수 없기 때문에 우선 아래의 로직을 체크하도록 하겠습니다.
        if (_uiTexture.material == null)
            _uiTexture.material = new Material(UITexture.UnlitTransparentColored);
        
        // The count label appears only above 1, so a single item shows no number while 3 shows
        // "3".
        if (_itemCount > 1)
        {
            _text.enabled = true;
            _text.text = _itemCount.ToString();
        }
        else
        {
            _text.enabled = false;
        }
        _uiTexture.enabled = true;
        _col.enabled = true;
    }
    //=======================================================
    bool CheckUnderPrisonClear()
    {
        // A floor whose ClientID is not in the tower map is treated as closed.
        if (GlobalData.instance.towerInfoAttributeMap.ContainsKey(floorInfo.ClientID) == false)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.LogError("잘못된 지하 감옥 정보를 가지고 있습니다.");
            return false;
        }

        int prePrison_ClientID = 0;

        // Counts the entries with this floor's ServerID that come before it in the map's
        // enumeration order.
        int removeCul = 0;
        //전 단계 Layer를 검색 
        foreach (System.Collections.Generic.KeyValuePair<int, GlobalData.TowerInfoAttribute> kvInfoTower in GlobalData.instance.towerInfoAttributeMap)
        {
            //Layer가 다른경우 넘어감.
            if (this.floorInfo.ServerID != kvInfoTower.Value.ServerID)
                continue;

            //현재 Layer를 찾았다면 종료
            if (kvInfoTower.Value.ClientID == floorInfo.ClientID)
            {
                // Stops at the current floor, leaving prePrison_ClientID on the entry enumerated
                // just before it.
                break;
            }

            // With ClientIDs 101, 102, 103 enumerated for the same ServerID and 103 current, this
            // ends as 102 and removeCul as 2.
            prePrison_ClientID = kvInfoTower.Value.ClientID;
            removeCul++;
        }
        // No earlier entry means this is the first floor, which is always open.
        if (removeCul == 0)
            return true;

        //전 단계 Layer의 Clear여부 검색
        for (int i = 0; i < UnderPrisonManager.instance.underPrisonInfo.infoUserUnderPrison.Count; ++i)
        {
            UNDER_PRISON_USER_INFO infoUnderPrisonInfo = UnderPrisonManager.instance.underPrisonInfo.infoUserUnderPrison[i];
            if (infoUnderPrisonInfo == null)
                continue;

            // A prison record for the previous floor's ClientID is enough to open this floor.
            if (infoUnderPrisonInfo.cidClientID == prePrison_ClientID)
                return true;
        }

        return false;
    }
    //=======================================================
    void MessageStart()
    {

        // Entry waits until TowerInfo reports all boxes ended; when no TowerInfo instance exists
        // the check is skipped.
        if(GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance && GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance.IsEndAllBox() == false)
        {
            return;
        }
        // A floor not yet cleared is entered directly; a cleared one asks first and enters only on
        // Yes.
        if ((false == isThisFloorClear))
        {
            EnterUnderPrison();
        }
        else
        { 
            ConfirmUI.confirmUIMap[(ConfirmUI.ConfirmTypes.defaultConfirm)].ShowConfirmUI(
                                EnterUnderPrisonConfirmCB,
                                GetLoc.Get("안내"), GetLoc.Get("_UnderPrison_DoesClearThisFloor"));
        }        
    }
    //=======================================================
    void EnterUnderPrisonConfirmCB(ConfirmUI.QueryType queryType)
    {
        // Only Yes enters; No closes the dialog with no further action.
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                EnterUnderPrison();
                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }
    //=======================================================
    void EnterUnderPrison()
    {
        //조건에 맞을 경우에만 입장 가능
        bool isOpen = CheckUnderPrisonClear();
        // Checked again here because this also runs from the confirmation callback, not only from
        // the start button.
        if (isOpen == true)            
        {
            // The floor data is copied and the mode flag set before TowerInfo is closed and
            // TowerMonsterChange is initialized.
            UnderPrisonManager.instance.floorInfo         = floorInfo;
            UnderPrisonManager.instance.floorMonstersInfo = floorMonstersInfo;
            UnderPrisonManager.instance.floorPropsInfo    = floorPropsInfo;

            UnderPrisonManager.instance.isUnderPrisonMode = true;

            GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance.MessageClose();
            GHSingleton<TowerMonsterChange, TowerMonsterChangeAttribute>.instance.Init();
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("_UnderPrison_NotClearBeforeFloor"));
        }
    }
    //=======================================================
    void MessageShowItem1()
    {
        // The three reward buttons map to reward slots 0, 1 and 2.
        ShowItemInfo(0);
    }
    void MessageShowItem2()
    {
        ShowItemInfo(1);
    }
    void MessageShowItem3()
    {
        ShowItemInfo(2);
    }
    void MessageCloseItemInfo()
    {
        // Hides both popups, since a reward may have opened either one.
        MiniItemInfo.instance.HideItemInfo();
        MiniGuardianInfo.instance.HideItemInfo();
    }
    //=======================================================
    void ShowItemInfo(int _index)
    {
        int itemId = 0;
        int itemCount = 0;

        Transform iconTransform = null;
        REWARD_TYPE rewardType = REWARD_TYPE.eREWARD_NONE;

        // The icon's position is used below to place the item popup beside the clicked slot.
        iconTransform = m_RewardIcon[_index].transform;
            
        switch (_index)
        {
            case 0:
                itemId = floorInfo.Reward1_ID;
                itemCount = floorInfo.Reward1_Count;
                rewardType = floorInfo.Reward1_Type;
                break;
            case 1:
                itemId = floorInfo.Reward2_ID;
                itemCount = floorInfo.Reward2_Count;
                rewardType = floorInfo.Reward2_Type;
                break;
            case 2:
                itemId = floorInfo.Reward3_ID;
                itemCount = floorInfo.Reward3_Count;
                rewardType = floorInfo.Reward3_Type;
                break;
        }

        // Empty reward slots open no popup.
        if (itemId <= 0)
            return;

        if( rewardType == REWARD_TYPE.eREWARD_GUARDIAN )
        {

            // Guardian rewards store a monster ID, which is mapped to its guardian attribute here.
            GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByMonsterID(itemId);

            if (null == guardianAttribute)
                return;

            MiniGuardianInfo.instance.ShowGuardianInfoFixedStat(guardianAttribute.ID, 1, 1, 1, 1, false);
            
            
            Vector3 localPosition = this.transform.localPosition;
            localPosition.x = this.transform.localPosition.x - 80f;
            // The guardian popup sits 80 left of and 10 above the panel, corrected by the local y
            // of the parent Camera object.
            localPosition.y = this.transform.localPosition.y + 10f - TG.FindParentCamera("Camera", this.transform).transform.localPosition.y;

            MiniGuardianInfo.instance.transform.localPosition = localPosition;

        }
        else
        {

            // The count is passed only when it is above 1, matching the count label in
            // SetItemIcon.
            if (itemCount > 1)
            {
                MiniItemInfo.instance.ShowItemInfo(itemId, true, itemCount);
            }
            else
            {
                MiniItemInfo.instance.ShowItemInfo(itemId, true);
            }
        }

        // The item popup is placed 70 left of and 30 above the clicked icon; this also runs after
        // the guardian branch.
        Vector3 vec = this.transform.localPosition;

        float x = 70;
        float y = 30;

        if (iconTransform != null)
        {
            vec.x = iconTransform.localPosition.x + -x;
            vec.y = iconTransform.localPosition.y + y;
        }

        MiniItemInfo.instance.transform.localPosition = vec;
    }
    //=======================================================
    void ShowSkillInfo(int _index)
    {
        Vector3 vec;
        vec = new Vector3();
        // World position of the clicked ability icon, used to anchor the popup.
        vec = m_SkillIcon[_index].transform.position;

        GlobalData.TowerBossAbilityValue _Info = skillInfo[_index];

        // Positions without a stored ability open nothing.
        if (skillInfo[_index] == null)
            return;

        float val1 = _Info.Value1;
        float val2 = _Info.Value2;
        float val3 = _Info.Value3;
        float max = 3.0f;
        // Percent values of 3 or less are read as fractions and scaled, so 0.25 shows as 25 while
        // 5 stays 5.
        if (_Info.ValueType == "%")
        {
            if (val1 <= max)
                val1 *= 100;
            if (val2 <= max)
                val2 *= 100;
            if (val3 <= max)
                val3 *= 100;
        }

        string explanation = string.Format(GetLoc.Get(_Info.AbilityExplanation), val1, val2, val3);
        // Shifts the popup 0.1 left and 0.64 up from the icon in world units.
        vec = new Vector3(vec.x - 0.1f, vec.y + 0.64f, vec.z);

        MiniItemInfo.instance.ShowItemInfo(_Info.AbilityName, explanation, vec);
    }
    void MessageShowSkill1()
    {
        ShowSkillInfo(0);
    }
    void MessageShowSkill2()
    {
        ShowSkillInfo(1);
    }
    void MessageShowSkill3()
    {
        ShowSkillInfo(2);
    }
    void MessageShowSkill4()
    {
        ShowSkillInfo(3);
    }
    //=======================================================
    void MessageReset()
    {
        // At the reset limit only a notice with the current count is shown.
        if(UnderPrisonManager.instance.underPrisonInfo.nNowResetCount 
            >= UnderPrisonManager.instance.underPrisonInfo.nUnderPrisonResetValue)
        {
            string strMsg = string.Format("{0}\n{1}",
                GetLoc.Get("지하감옥_리셋횟수초과"),
                string.Format(GetLoc.Get("_AbleResetCount"),
                UnderPrisonManager.instance.underPrisonInfo.nNowResetCount,
                UnderPrisonManager.instance.underPrisonInfo.nUnderPrisonResetValue));
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), strMsg);
            
        }
        else
        {
            string strMsg = string.Format("{0}\n{1}",
                string.Format(GetLoc.Get("지하감옥초기화크리스탈"),
                int.Parse(CodeMGR.GetCode("UnderPrison", "ResetValue", true)[1])),
                string.Format(GetLoc.Get("_AbleResetCount"),
                UnderPrisonManager.instance.underPrisonInfo.nNowResetCount,
                UnderPrisonManager.instance.underPrisonInfo.nUnderPrisonResetValue));

            // On Yes, ResetUnderPrisonCB checks the crystal balance and performs the reset.
            ConfirmUI.confirmUIMap[(ConfirmUI.ConfirmTypes.defaultConfirm)].ShowConfirmUI(
                ResetUnderPrisonCB,
                GetLoc.Get("지하감옥입장초기화"),
                strMsg);    //"크리스탈 필요"            
        }
    }
    //=======================================================
    void CloseAndMoveBuyCrystalk(ConfirmUI.QueryType quaryType)
    {
        // Yes closes TowerInfo before forwarding to the crystal purchase flow.
        switch (quaryType)
        {
            case ConfirmUI.QueryType.Yes:
                GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance.MessageClose();
                CashBuyWindow.InsufficientCrystalkFn(quaryType);
                break;
            case ConfirmUI.QueryType.No:
                // 취소했다고 해서 딱히 행동할 것은 없다.                
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("상점 이동 취소");
                break;
        }
    }
    //=======================================================
    void ResetUnderPrisonCB(ConfirmUI.QueryType query)
    {
        switch (query)
        {
            case ConfirmUI.QueryType.Yes:
                // The balance is checked at confirmation time against the same parsed cost shown
                // in the message.
                if (GHGlobal.instance.UserCrystal >= int.Parse(CodeMGR.GetCode("UnderPrison", "ResetValue", true)[1]))
                {
                    // Existing item boxes are destroyed before the prison season is reset.
                    GHSingleton<TowerInfo, TowerInfoUIAttribute>.instance.DestroyItemBoxs();
                    //지하감옥을 리셋
                    UnderPrisonManager.instance.ResetUnderPrisonSeason();
                }
                else
                {
                    ConfirmUI.confirmUIMap[(ConfirmUI.ConfirmTypes.defaultConfirm)].ShowConfirmUI(
                                        CloseAndMoveBuyCrystalk,
                                        GetLoc.Get("크리스탈 부족"), GetLoc.Get("크리스탈부족안내"),
                                        Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                }
                break;
            default:
                // Any answer other than Yes, including No, leaves without resetting.
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("return : QueryType.No");
                return;
        }
    }
}
