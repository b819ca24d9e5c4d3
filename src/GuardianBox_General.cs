/*
 * Fills one guardian card in a list from a GuardianInfo and a set of display options. init (or
 * Defalutinit, which first builds the info from box data) looks up the child widgets once, stores
 * and clamps its inputs, then hands off through InitComplete. The overridden UISettingStart reads
 * the level and monster tables, writes the value and level labels, shows either the star row or
 * the HP gauge, loads the icon texture and sets the awakening frame. SettingPrefabs must run
 * before UISettingStart because every widget field is filled there. Effects spawned for high
 * awakening levels are kept in effectList and destroyed when the frame is refreshed or the object
 * is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;
using Client;

public class GuardianBox_General : Boxinterface
{
    /// <summary>
    /// Root of the visible card; ShowUI toggles it, and ClearInfo hides it through ShowUI.
    /// </summary>
    private GameObject m_UI;
    /// <summary>
    /// Not looked up in SettingPrefabs: UISettingStart adds a UITexture to the GuardianIcon child
    /// the first time and reuses it after that.
    /// </summary>
    private UITexture m_GuardianIcon;
    private UISprite m_MarkBG;
    private UILabel m_Value;
    private UILabel m_Level;
    private UILabel m_SkillLevel;

    private UISprite m_SelectMark;
    private GameObject m_HPGroup;
    private UISprite m_HPGauge;

    private UISprite m_AwakeRect;

    private GameObject m_StarGradeGroup;
    /// <summary>
    /// Holds the sprites StarGradeValue1 to StarGradeValue7, so MaxGrade values passed to
    /// SetStarGradeViewMax must stay within these seven slots.
    /// </summary>
    private UISprite[] m_StarGrades = new UISprite[7];

    public  GuardianInfo m_GuardianInfo { get; private set; }

    /// <summary>
    /// Set to true only in eHPGroup mode when the clamped HP rate gives a zero gauge.
    /// </summary>
    public bool m_isHPZero { get; private set; }
    /// <summary>
    /// Remaining HP as a percentage, clamped to 0..100 in init.
    /// </summary>
    public float m_GuardianHPRate { get; private set; }

    private BoxGroupType m_BoxGroupType;
    public enum BoxGroupType
    {
        eStarGroup, eHPGroup, eNoneGroup, eReStarGroup
    }

    private MyGuardianList.SortType m_SortType;
    private bool m_IsMark = false ;
	/// <summary>
	/// Guards SettingPrefabs so the child lookups run only once per instance.
	/// </summary>
	private bool isSettingPrefabs ;
    private bool isMiniIcon;
	/// <summary>
	/// Set by AllOffCollider so that later UISettingStart passes do not re-enable the collider.
	/// </summary>
	private bool isColliderOff ;

    /// <summary>
    /// Effect instances created by PlayAwakeningMaxEffect, owned by this card and destroyed with
    /// it.
    /// </summary>
    List<GameObject> effectList = new List<GameObject>();

    void OnDestroy()
    {
        if (effectList != null)
        {
            foreach (var effect in effectList)
            {
                Object.Destroy(effect);
            }
            effectList.Clear();
        }
    }

	/// <summary>
	/// Caches the widgets by their child paths; a missing child throws here. All star sprites start
	/// hidden and are shown again by SetStarGradeViewMax.
	/// </summary>
	void SettingPrefabs()
	{
		if( isSettingPrefabs == false )
		{
			m_UI			= this.transform.FindChild("UI").gameObject;
			m_Value			= this.transform.FindChild("UI/Value").GetComponent<UILabel>();
			m_Level 		= this.transform.FindChild("UI/Level").GetComponent<UILabel>();
			m_SkillLevel 	= this.transform.FindChild("UI/SkillLevel").GetComponent<UILabel>();
			
			m_AwakeRect		= this.transform.FindChild("UI/AwakeRect").GetComponent<UISprite>();
			
			m_SelectMark	= this.transform.FindChild("UI/SelectedMark").GetComponent<UISprite>();
			m_MarkBG 		= this.transform.FindChild("UI/MarkBG").GetComponent<UISprite>();
			
			m_HPGroup = this.transform.FindChild("UI/HPGroup").gameObject;
			m_HPGauge = this.transform.FindChild("UI/HPGroup/GaugeImage").GetComponent<UISprite>();
			
			m_StarGradeGroup = this.transform.FindChild("UI/StarGradeGroup").gameObject;
			for (int i = 0; i < m_StarGrades.Length; i++)
			{
				m_StarGrades[i] = this.transform.FindChild("UI/StarGradeGroup/StarGradeValue" + (i + 1).ToString()).GetComponent<UISprite>();
				m_StarGrades[i].gameObject.SetActive(false);
			}

			isSettingPrefabs = true ;
		}
	}
    //생성하려는 몬스터의 GuardianID인덱스와 공격력 혹은 체력을 보여줄것인지를 인자로 받는다.
    public bool Defalutinit(MyGuardianList.SortType _sortType, bool _isMark, Boxinterface.BoxBasicInfo _boxInfo, BoxGroupType _BoxGroupType = BoxGroupType.eStarGroup, float _GuardianHP = 0f)
    {
        // Builds a fresh GuardianInfo from the box's ItemEID and ItemCID with fixed remaining
        // arguments; a null monsterAttribute makes this return false without touching the card.
        Client.GuardianInfo guardian = new Client.GuardianInfo(_boxInfo.ItemEID,_boxInfo.ItemCID,1,1,0);
        if (guardian.monsterAttribute == null)
            return false;
        return init(guardian, _sortType, _isMark, _boxInfo, _BoxGroupType, _GuardianHP);
    }

    public bool init(Client.GuardianInfo _guardianInfo, MyGuardianList.SortType _sortType, bool _isMark, Boxinterface.BoxBasicInfo _boxInfo,BoxGroupType _BoxGroupType = BoxGroupType.eStarGroup,float _GuardianHP = 0f)
    {
        SettingPrefabs();
        m_GuardianInfo = _guardianInfo;
        m_SortType = _sortType;
        m_IsMark = _isMark;
        m_BoxGroupType = _BoxGroupType;

        // Clamps the percentage, e.g. 150 becomes 100 and -5 becomes 0.
        m_GuardianHPRate = _GuardianHP;
        if (m_GuardianHPRate >= 100F)
            m_GuardianHPRate = 100F;

        if (m_GuardianHPRate < 0F)
            m_GuardianHPRate = 0F;

        InitComplete(_boxInfo, Boxinterface.BoxType.eGuardian);

        // Always reports success; only Defalutinit can return false.
        return true; 
    }
    protected override void UISettingStart()
    {
        // If the level has no table row, the method returns with the widgets still showing
        // whatever an earlier fill left.
        if (!GlobalData.instance.guardianLevelAttributesMap.ContainsKey((int)m_GuardianInfo.lev))
            return;

        GlobalData.GuardianLevelAttribute guardianLevel = GlobalData.instance.guardianLevelAttributesMap[(int)m_GuardianInfo.lev];
        GlobalData.GuardianAttribute guardian = GlobalData.GetGuardianAttributeByGuardianID(m_GuardianInfo.guardianID);

        // Replaces the info's monsterAttribute with the table entry found through the guardian's
        // ID.
        m_GuardianInfo.monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardian.ID);
        GlobalData.MonsterAttribute monsterAttribute = m_GuardianInfo.monsterAttribute;

        // Skill level 1 shows nothing; skill level 3 shows "+2".
        if (m_GuardianInfo.skillLev > 1)
            m_SkillLevel.text = string.Format("+{0}", (m_GuardianInfo.skillLev - 1));
        else
            m_SkillLevel.text = string.Empty;

        m_Level.text = string.Format("Lv {0}", m_GuardianInfo.lev);

        // May overwrite the "Lv" text with a capped level; the mark branch below can still clear
        // it.
        DownGuardianLevelCaterForHunterLevel();

        // Sort types other than Attack and Hp leave the value label empty.
        m_Value.text = string.Empty;
        switch (m_SortType)
        {
                //공격력
            case MyGuardianList.SortType.Attack:
                // Stats are computed from the table row for the guardian's level; the label shows
                // the value truncated to an integer.
                float attackDamage = MonsterFSM.SetAttackDamege(monsterAttribute, guardianLevel, 1);
                m_Value.text = ( (int)attackDamage ).ToString();
                break;
                //체력
            case MyGuardianList.SortType.Hp:
                float HPMax = MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, guardianLevel, 1);
                m_Value.text = ( (int)HPMax ).ToString();
                break;
        }

        // With marks on, Enchant and Evolution guardians show a badge instead of a level; other
        // kinds recolor the badge and then hide it. With marks off, both the level and the badge
        // are hidden.
        if (m_IsMark)
        {
            switch (monsterAttribute.MonsterKind)
            {
                case MonsterType.Enchant:
                    m_Level.text = string.Empty;
                    m_MarkBG.spriteName = "SubIcon_Enchant";
                    break;
                case MonsterType.Evolution:
                    m_Level.text = string.Empty;
                    m_MarkBG.spriteName = "SubIcon_Evol";
                    break;
                default:
                    GHGlobal.ChangeLevelBgColor(ref guardian, ref m_MarkBG);
                    m_MarkBG.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            m_Level.text = string.Empty;
            m_MarkBG.gameObject.SetActive(false);
        }

        m_isHPZero = false;

        // Hides both footers first so only the one chosen by the group type ends up visible.
        m_HPGroup.SetActive(false);
        m_StarGradeGroup.SetActive(false);
        switch (m_BoxGroupType)
        {
            case BoxGroupType.eStarGroup:
                m_StarGradeGroup.SetActive(true);
                SetStarGradeViewMax(guardian, m_GuardianInfo.awakeLev, true);
                break;
            case BoxGroupType.eReStarGroup:
                m_StarGradeGroup.SetActive(true);
                SetStarGradeViewMax(guardian, m_GuardianInfo.awakeLev, false);
                break;
            case BoxGroupType.eHPGroup:
                m_HPGroup.SetActive(true);
                // Converts the percentage to a fill fraction, e.g. 45 gives 0.45; a rate of 0
                // marks the guardian as out of HP.
                float gaugeRate = m_GuardianHPRate * 0.01F;
                m_HPGauge.fillAmount = gaugeRate;
                if (gaugeRate <= 0)
                {
                    m_isHPZero = true;
                }
                break;
            case BoxGroupType.eNoneGroup:
                m_HPGroup.SetActive(false);
                m_StarGradeGroup.SetActive(false);
                // A card without a footer stays unclickable, and the else branch below leaves the
                // collider as it is.
                gameObject.GetComponent<BoxCollider>().enabled = false;
                break;
        }

        if (m_GuardianIcon == null)
        {
            m_GuardianIcon = this.transform.FindChild("UI/GuardianIcon").gameObject.AddComponent<UITexture>();
        }


        // An out-of-HP guardian hides its labels and gauge, becomes unclickable and loads its icon
        // in gray.
        if (m_isHPZero && m_BoxGroupType == BoxGroupType.eHPGroup)
        {
            m_Value.gameObject.SetActive(false);
            m_Level.gameObject.SetActive(false);
            m_SkillLevel.gameObject.SetActive(false);
            m_HPGroup.gameObject.SetActive(false);
            gameObject.GetComponent<BoxCollider>().enabled = false;
            //아이콘 이미지를 회색으로.
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIcon, monsterAttribute.IconIndex, StagePropertie.GrayWithAlpha, false));
        }
        else
        {
            m_Value.gameObject.SetActive(true);
            m_Level.gameObject.SetActive(true);
            m_SkillLevel.gameObject.SetActive(true);
            if (m_BoxGroupType != BoxGroupType.eNoneGroup)
            {

				// The collider is re-enabled here only if AllOffCollider has not been called.
				if( isColliderOff == false )
				{
                	gameObject.GetComponent<BoxCollider>().enabled = true;
				}
            }
            // The texture load runs on BundleManager's coroutine, so it does not depend on this
            // card being active.
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIcon, monsterAttribute.IconIndex, StagePropertie.AlphaTest, false));
        }
        // Uses the unclamped awake level; ChangeAwakeningIconRect does its own clamping.
        ChangeAwakeningIconRect(m_AwakeRect, guardian, m_GuardianInfo.awakeLev);
    }

    /// <summary>
    /// Empties the card: no guardian, no select mark and nothing shown, until init fills it again.
    /// </summary>
    public void ClearInfo()
    {
        m_GuardianInfo = null;
        SetSelectMark(false);
        ShowUI(false);
    }

    /// <summary>
    /// The null check lets ClearInfo run before SettingPrefabs has filled m_UI.
    /// </summary>
    protected override void ShowUI(bool _isShow)
    {
        if (m_UI)
        {
            m_UI.SetActive(_isShow);
        }
    }

    public override void SetSelectMark(bool isActive)
    {
        if (m_SelectMark)
            m_SelectMark.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Uses activeInHierarchy, so the mark counts as selected only while its parents are active
    /// too.
    /// </summary>
    public override bool IsSelectMark()
    {
        return (m_SelectMark && m_SelectMark.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Shows MaxGrade stars, with the first StarGrade filled and the rest off. For example,
    /// MaxGrade 5 and gap 5.5 give startX -22 and positions -22, -11, 0, 11, 22 when _isMove is
    /// set, centering the row.
    /// </summary>
    private void SetStarGradeViewMax(GlobalData.GuardianAttribute _attribute, int _awakeLev, bool _isMove = false)
    {
        float startX = 0f;
        float starViewGap = 5.5f;
        int starMaxValue = _attribute.MaxGrade;
        int guardianStarValue = _attribute.StarGrade;

        if (_awakeLev > _attribute.MaxAwakeCount)
        {
            _awakeLev = _attribute.MaxAwakeCount;
        }

        if (starMaxValue > 1)
        {
            startX = (starMaxValue - 1) * -starViewGap;
        }

        string spriteName = "iconStar";
        // Any awakening switches the filled stars to the awake sprite.
        if (_awakeLev > 0)
        {
            spriteName = "IconStarAwake";
        }

        // Hides the slots beyond MaxGrade that an earlier fill may have shown.
        for (int i = starMaxValue; i < m_StarGrades.Length; i++)
            m_StarGrades[i].gameObject.SetActive(false);

        for (int i = 0; i < starMaxValue; i++)
        {
            m_StarGrades[i].spriteName = i >= guardianStarValue ? "iconStarOff" : spriteName;
            if (_isMove)
            {
                m_StarGrades[i].transform.localPosition = new Vector3(startX + (i * (starViewGap * 2f)), m_StarGrades[i].transform.localPosition.y, m_StarGrades[i].transform.localPosition.z);
            }
            m_StarGrades[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the frame sprite and spawns the high-awakening effect. The sprite name is built before
    /// the clamp, so level 2 gives "faceRect" plus the attribute type name plus "Level2".
    /// </summary>
    public void ChangeAwakeningIconRect(UISprite _faceRect, GlobalData.GuardianAttribute _guardianAttribute, int _awakeLevel)
    {
        string guardianFaceRectName = string.Empty;

        guardianFaceRectName = string.Format("faceRect{0}Level{1}",
                                             _guardianAttribute.AttributeType.ToString(),
                                             _awakeLevel.ToString());

        if (_awakeLevel > _guardianAttribute.MaxAwakeCount)
        {
            _awakeLevel = _guardianAttribute.MaxAwakeCount;
        }

        if (_faceRect != null)
        {
            // Destroys the effects from an earlier fill so that refilling the card does not stack
            // them.
            foreach (var effect in effectList)
                Object.Destroy(effect);
            effectList.Clear();
            _faceRect.spriteName = guardianFaceRectName;
            _faceRect.MakePixelPerfect();
            if (_awakeLevel > 0)
            {
                _faceRect.gameObject.SetActive(true); // 가디언 박스 내에 awakeRect를 보이게 한다
                // Only levels above 3 get the effect, and only while the object is active in the
                // hierarchy, which StartCoroutine on this component needs.
                if (_awakeLevel > 3 && gameObject.activeInHierarchy)
                {
                    StartCoroutine(PlayAwakeningMaxEffect(_faceRect.transform, _guardianAttribute.AttributeType));
                }
            }
            else
            {
                _faceRect.gameObject.SetActive(false); // 가디언 박스 내에 awakeRect를 표시하지 않는다
            }
        }
    }

    /// <summary>
    /// Switches PlayAwakeningMaxEffect to its alternate effect bundle; it must be set before init
    /// to take effect.
    /// </summary>
    public void SetIsMiniIcon(bool _isb)
    {
        isMiniIcon = _isb;
    }

    /// <summary>
    /// Waits until the bundle is ready, instantiates the effect under the frame and turns on the
    /// particle child that matches the element. The instance joins effectList only after the load
    /// finishes.
    /// </summary>
    IEnumerator PlayAwakeningMaxEffect(Transform _target ,  Attackable.MonsterElement _element)
    {
        string checkBundleName = "AwakenIconEffect";
        if (isMiniIcon)
            checkBundleName = "AwakenIconEffectColosseum";

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(checkBundleName));

        Object obj = BundleManager.Load(checkBundleName);
        GameObject EffectPrefab = (GameObject)TG.Instantiate(obj);

        Transform effectTranform = EffectPrefab.transform;

        effectTranform.parent = _target;
        effectTranform.localPosition = new Vector3(0f, 0f, -15f);
        effectTranform.localScale = new Vector3(1f, 5f, 1f);
        
        // Puts the effect on the frame's layer so it renders with the card.
        NGUITools.SetLayer(EffectPrefab, _target.gameObject.layer);

        Transform childTrans = null;
        switch (_element)
        {
            case Attackable.MonsterElement.Fire:
                childTrans = effectTranform.FindChild("ParticleSystemFire");
                break;
            case Attackable.MonsterElement.Water:
                childTrans = effectTranform.FindChild("ParticleSystemWater");
                break;
            case Attackable.MonsterElement.Nature:
                childTrans = effectTranform.FindChild("ParticleSystemNature");
                break;
            case Attackable.MonsterElement.Light:
                childTrans = effectTranform.FindChild("ParticleSystemLight");
                break;
            case Attackable.MonsterElement.Darkness:
                childTrans = effectTranform.FindChild("ParticleSystemDarkness");
                break;
            default:
                break;
        }

        if (childTrans != null)
        {
            childTrans.gameObject.SetActive(true);
        }

        effectList.Add(EffectPrefab);
    }
	//용병 레벨 표시를 헌터 레벨보다 높게 안나오게 표시방법을 변경
	// forceCheck caps the level in any mode, for screens that the mode checks below do not cover.
	public void DownGuardianLevelCaterForHunterLevel(bool forceCheck = false) 
	{
		// The cap applies when it is forced, when the dungeon guardian change window exists and is
		// active, or in Stage and InfiniteWar modes.
		bool check = forceCheck ;
		if(GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.IsInitInstance && GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.instance.gameObject.activeInHierarchy )
		{
			check = true ;
		}

		switch( StagePropertie.GameMode )
		{
		case GHGlobal.GameMode.Stage:
		case GHGlobal.GameMode.InfiniteWar:
			check = true ;
			break;
		}

		if( check )
		{
			int guardianLevel = (int)m_GuardianInfo.lev ;
			Server.ClassType type = GHGlobal.instance.userInfo.startCharacterClassType ;
			// Caps the shown level at the starting class's level, e.g. a level 35 guardian with a
			// class level of 30 shows "Lv 30".
			if( GHGlobal.classAttributeMap[type].Level < guardianLevel )
			{
				guardianLevel = GHGlobal.classAttributeMap[type].Level ;
			}
			m_Level.text = string.Format ("Lv {0}" , guardianLevel );
		}
	}

	/// <summary>
	/// Disables the collider now and keeps later fills from turning it back on.
	/// </summary>
	public void AllOffCollider()
	{
		isColliderOff = true ;
		transform.GetComponent<BoxCollider>().enabled = false ;
	}
}
