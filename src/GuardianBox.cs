/*
 * Drives one guardian tile in the scrolling guardian lists. The init methods store the
 * GuardianInfo and sort type but hide the tile's ui root, and UIVisibleStart builds the face,
 * level, star and mark visuals once, when Unity first reports the renderer as visible. A tap goes
 * through OnClick, which routes on GHGlobal.myGuardianListType to a list-specific handler; each
 * handler gates on the owning list's isSelectOK flag, then updates that list's selection, buttons
 * and guide text and moves the shared SelectSlot outline onto this tile. EnableCheck,
 * RaidDeckEnableCheck, CostCheck and SameGuardianCheckForDeck apply the placement rules, and
 * itemCurrentType, set by the SetXGuardian methods, changes how later taps in compose lists are
 * handled.
 */
using UnityEngine;
using Client;
using System.Collections;
using System.Collections.Generic;

public class GuardianBox : MonoBehaviour
{
    /// <summary>
    /// Role a tile is given by SetDeployedMark, SetComposeBaseGuardian, SetComposeMaterialGuardian
    /// and the other SetXGuardian methods; a fresh tile holds Normal, the enum's default. Click
    /// handlers read it to ignore a compose base in the material list, to keep Deployed and
    /// ComposeBase tiles out of material toggling, and to offer selling only for Normal tiles in
    /// the All list.
    /// </summary>
    public enum GuardianListType
    {
        Normal,
        ComposeBase,
        ComposeMaterial,
        Deployed
    }

	GuardianBox.GuardianListType itemCurrentType;
	public  GuardianBox.GuardianListType ItemCurrentType { get { return itemCurrentType; } }
	/// <summary>
	/// Shows the stat chosen by sortType once UIVisibleStart runs: attack damage for Attack, max HP
	/// for Hp, and an empty string for None, Level and Grade.
	/// </summary>
	public	UILabel	valueText;
	public	UILabel	levelText;
	public	UITexture faceIcon;
	/// <summary>
	/// Level background. UIVisibleStart swaps in a sub-icon sprite and activates it for Evolution
	/// and Enchant materials, and recolours it through GHGlobal.ChangeLevelBgColor for every other
	/// kind.
	/// </summary>
	public  UISprite levelBg;
    /// <summary>
    /// Copies of the IsDeployed, IsUsedMark, isDontUseable and isDontUseableMark templates that sit
    /// under the tile's parent. Each one stays null until its setter first turns it on, and that
    /// copy is then reused on every later call.
    /// </summary>
    private GameObject isDeployed;
    private UISprite isUsedMark;
    private GameObject isDontUseable;
    private UISprite isDontUsealbeMark;
    public  UISprite isSelectedMark;
	public	UISprite starGrades;
	/// <summary>
	/// Guardian shown by this tile. The click handlers and the deck and cost checks read its fields
	/// directly, so those paths expect it to be assigned first.
	/// </summary>
	public	GuardianInfo	guardianInfo;
	/// <summary>
	/// Set to true by SetDeployedMark when the tile is deployed for something other than attack;
	/// nothing in this class sets it back to false.
	/// </summary>
	public	bool	isDefender;
	public	UILabel	skillLevel;
    /// <summary>
    /// Destroyed on the first accepted tap in each click handler, and at the same moment the tile's
    /// UID is removed from GHGlobal.instance.newGuardianAlarm.
    /// </summary>
    public  GameObject newIcon;
	private	GameObject likeIcon;
	/// <summary>
	/// Looked up in GHGlobal.instance.likeGuardianList by itemUID during init. Liked tiles are
	/// greyed in the compose-material and delete lists and are routed to ToggleMaterialLikeGuardian
	/// in place of the plain material toggle.
	/// </summary>
	[HideInInspector]
	public	bool	isLikeGuardian;

    /// <summary>
    /// Picks the face shader: StagePropertie.AlphaTest when true, UnlitTransparentColored when
    /// false. InitEmptyBox forces it to true.
    /// </summary>
    private bool isAlphaTestShader = false;
    /// <summary>
    /// Grey tint given to liked guardians in the material and delete lists, and to a faceIcon
    /// component created by Init or InitBattleGuardian.
    /// </summary>
    private Color icongrayColor = new Color32(128, 128, 128, 255);
    /// <summary>
    /// Shine object made by EnchantIconCopyCo. It is parented to the tile's parent, not to the tile
    /// or ui, which is why showUI toggles it separately.
    /// </summary>
    private GameObject enchantIcon;

    /// <summary>
    /// faceRect and starGradeGroup are found under UI/ the first time UIVisibleStart or
    /// SetGuardianInfo needs them, then handed to GHGlobal.SetGuardianBoxEtcInfo.
    /// </summary>
    UISprite faceRect;
    GameObject starGradeGroup;
    GameObject hpGroup;
    /// <summary>
    /// Stored by InitGuardianInfo and InitMonsterInfo and read only when UIVisibleStart chooses
    /// which stat goes in valueText.
    /// </summary>
    MyGuardianList.SortType sortType;
	
	/// <summary>
	/// Set at the start of UIVisibleStart's real work so that later visibility events do not
	/// rebuild the tile; nothing in this class clears it.
	/// </summary>
	bool	init;
    /// <summary>
    /// Set only by InitEmptyBox; while true, UIVisibleStart returns at once so guardian data is
    /// never painted over the placeholder.
    /// </summary>
    bool isEmptyBox = false;

    /// <summary>
    /// Root of the tile's visuals. InitGuardianInfo, InitMonsterInfo, InitEmptyBox and both
    /// InitSellGuardianInfo overloads hide it, and it stays hidden until OnBecameVisible shows it
    /// again.
    /// </summary>
    public GameObject ui;

    private	void	OnDisable()
    {
        // Clears the selection mark whenever the tile is disabled. The mark then stays off until
        // an init method, UIVisibleStart or a click handler sets it again from the owning list.
        if (isSelectedMark != null)
        {
            isSelectedMark.enabled = false; 
        }
    }
	
	/// <summary>
	/// Sets up a tile for an owned guardian without drawing it. Level, stars, stat value and marks
	/// are filled in later by UIVisibleStart, which relies on guardianInfo and sortType being
	/// stored here.
	/// </summary>
	internal	void	InitGuardianInfo(GuardianInfo item, MyGuardianList.SortType sortType, bool isAlphaTestShader = false)
	{
        // faceIcon may be left empty in the inspector; the UITexture is then added to the
        // UI/faceIcon child. The other init methods, UIVisibleStart and SetGuardianInfo repeat
        // this same lazy step.
        if (faceIcon == null)
        {
            faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }

		guardianInfo	=	item;
		this.sortType	=	sortType;
        this.isAlphaTestShader = isAlphaTestShader;

        isSelectedMark.enabled = false;
        ui.SetActive(false);

        // A null item leaves isLikeGuardian as it was, and UIVisibleStart returns early for a null
        // guardianInfo.
        if (guardianInfo != null)
        {
            isLikeGuardian = GHGlobal.instance.likeGuardianList.Contains(guardianInfo.itemUID);
        }
    }

    /// <summary>
    /// Shows a bare monster icon for a guardianID with no item behind it: the level row, stars and
    /// face rect are hidden, and the icon loads at once instead of waiting for visibility.
    /// </summary>
    internal void InitMonsterInfo(int _guardianID, MyGuardianList.SortType sortType, bool isAlphaTestShader = false)
    {
        if (faceIcon == null)
        {
            faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }

        this.sortType = sortType;
        this.isAlphaTestShader = isAlphaTestShader;

        isSelectedMark.enabled = false;
        // Writes into the GuardianInfo object already assigned to the tile, so one must exist; its
        // other fields, such as itemUID and lev, keep their old values.
        guardianInfo.guardianID = _guardianID;
        levelBg.gameObject.SetActive(false);
        levelText.gameObject.SetActive(false);
        ui.SetActive(false);

        // starGradeGroup and faceRect are only filled after UIVisibleStart or SetGuardianInfo has
        // looked them up, so on a fresh tile both are still null and nothing is hidden here.
        if (starGradeGroup != null)
        {
            starGradeGroup.SetActive(false);
        }
        if (faceRect != null)
        {
            faceRect.gameObject.SetActive(false);
        }

        GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(_guardianID);
        // The load runs as a coroutine owned by BundleManager.instance. It therefore keeps going
        // if this tile is disabled, because Unity stops a coroutine only together with its owner.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, monsterAttribute.IconIndex, StagePropertie.AlphaTest));
    }

    /// <summary>
    /// Shows a placeholder slot with the emptyGuardian texture and the alpha-test shader. It clears
    /// the skill and level labels and the level background, and setting isEmptyBox keeps
    /// UIVisibleStart away from the tile afterwards.
    /// </summary>
    internal void InitEmptyBox()
    {
        if (faceIcon == null)
        {
            faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }

        isEmptyBox = true;
        sortType = MyGuardianList.SortType.None;
        this.isAlphaTestShader = true;

        isSelectedMark.enabled = false;
        ui.SetActive(false);

        // Reads guardianInfo.itemUID, so even an empty box expects a GuardianInfo to be assigned.
        isLikeGuardian = GHGlobal.instance.likeGuardianList.Contains(guardianInfo.itemUID);
        transform.FindChild("UI/StarGradeGroup").gameObject.SetActive(false);
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, "emptyGuardian", StagePropertie.AlphaTest));
        faceIcon.shader = StagePropertie.AlphaTest;
        levelBg.enabled = false;
        skillLevel.text = string.Empty;
        levelText.text = string.Empty;
    }
	
	/// <summary>
	/// Builds the tile's visuals the first time it becomes visible. It does nothing when
	/// StagePropertie.instance is null, when the stage has not started, for empty boxes, without a
	/// guardianInfo, and after the first run.
	/// </summary>
	void UIVisibleStart()
	{
        if((StagePropertie.instance == null) )return;
        if (!StagePropertie.IsStageStart) return;
        if (isEmptyBox) return;
		if (this.guardianInfo ==	null)	return;
		if(init)										return;
		
		// init is set before the GlobalData and level-table checks below. If either check fails on
		// the first visible frame, the tile keeps only its skill text and is not rebuilt on later
		// visibility.
		init	=	true;
		
		GuardianInfo	guardianInfo = this.guardianInfo;
		
        // The label counts steps above the first skill level: skillLev 1 shows nothing and
        // skillLev 3 shows +2.
        if (guardianInfo.skillLev > 1)
        {
            skillLevel.text = string.Format("+{0}", guardianInfo.skillLev - 1);
        }
        else
        {
            skillLevel.text = string.Empty;
        }
		if(GlobalData.instance ==	null)															return;
        // A level absent from guardianLevelAttributesMap stops the build here, because that row
        // feeds the Attack and Hp formulas below.
        if (!GlobalData.instance.guardianLevelAttributesMap.ContainsKey(guardianInfo.lev)) return;
		
        if (faceIcon == null)
        {
            faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }
		
        GlobalData.GuardianLevelAttribute GuardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[guardianInfo.lev];
		GlobalData.MonsterAttribute	monsterAttribute	=	guardianInfo.monsterAttribute;
		GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);

        levelText.text = string.Format("Lv {0}", guardianInfo.lev);
		// Only Attack and Hp put a number in valueText. The MonsterFSM formulas get the monster
		// attributes, the level row and a third argument of 1, and the cast to int truncates, so a
		// result of 152.9 shows as 152.
		switch(sortType)
		{
		case MyGuardianList.SortType.None:
			valueText.text	=	string.Empty;
			break;

		case MyGuardianList.SortType.Level:
			valueText.text	=	string.Empty;
			break;

		case MyGuardianList.SortType.Attack:
            int damage = (int)MonsterFSM.SetAttackDamege(monsterAttribute, GuardianLevelAttribute, 1);
            valueText.text = string.Format("{0}", damage);
			break;
			
		case MyGuardianList.SortType.Hp:
                int maxHp = (int)MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, GuardianLevelAttribute, 1);
                valueText.text = string.Format("{0}", maxHp);
			break;

		case MyGuardianList.SortType.Grade:
			valueText.text	=	string.Empty;
			break;
		}

        if (starGradeGroup == null)
        {
            starGradeGroup = transform.FindChild("UI/StarGradeGroup").gameObject;
        }
        if (faceRect == null)
        {
            faceRect = transform.FindChild("UI/faceRect").GetComponent<UISprite>();
        }

        // Star grade and awake-level decorations are delegated to GHGlobal.SetGuardianBoxEtcInfo,
        // using the two objects found just above.
        GHGlobal.instance.SetGuardianBoxEtcInfo(faceRect, guardianAttribute, starGradeGroup, guardianInfo.awakeLev);

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, guardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest));
        
        // The load is always passed AlphaTest, but the shader is then set from the flag stored by
        // the init call. This assignment is made right after the load coroutine starts.
        faceIcon.shader = isAlphaTestShader ? StagePropertie.AlphaTest : StagePropertie.UnlitTransparentColored;
        // Evolution and Enchant materials show a sub-icon in place of a level number. Other kinds
        // keep their level text and get their levelBg colour from ChangeLevelBgColor further down.
        if (monsterAttribute.MonsterKind == MonsterType.Enchant)
        {
            levelText.text = string.Empty;
            levelBg.spriteName = "SubIcon_Enchant";
            levelBg.gameObject.SetActive(true);
        }
        else if (monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            levelText.text = string.Empty;
            levelBg.spriteName = "SubIcon_Evol";
            levelBg.gameObject.SetActive(true);
        }

        // In the compose-material list the selection mark mirrors
        // GuardianCompose.materialGuardianUIDs, and liked guardians are greyed.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeMaterial)
        {
            isSelectedMark.enabled = GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.materialGuardianUIDs.Contains(guardianInfo.itemUID);
            if (isLikeGuardian)
            {
                faceIcon.color = icongrayColor;
            }
        }
        // DeleteMode works the same way, mirroring MyGuardianList.deleteGuardianUIDs.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.DeleteMode)
        {
            isSelectedMark.enabled = GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.deleteGuardianUIDs.Contains(guardianInfo.itemUID);
            if (isLikeGuardian)
            {
                faceIcon.color = icongrayColor;
            }
        }

        // The like icon is only switched on here, never off. A tile whose parent has no LikeSprite
        // template gets no icon.
        if (isLikeGuardian)
        {
            SetLikeIcon(isLikeGuardian);
        }

        StartCoroutine(EnchantIconCopyCo());

        if(monsterAttribute.MonsterKind != MonsterType.Enchant && monsterAttribute.MonsterKind != MonsterType.Evolution)
        {
            GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref levelBg);
        }

        // _isActive becomes true once SetUsedMark has shown the used mark, so tiles already marked
        // as used skip this block, as do monsters with a guardianId of 0. While the attack-monster
        // menu is initialized and active, a guardian the current window dungeon cannot use, or any
        // Evolution or Enchant material, gets the dont-useable mark and text.
        if(!_isActive && monsterAttribute.guardianId != 0)
        {
            if(GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.IsInitInstance && GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.gameObject.activeInHierarchy)
            {
                GlobalData.GuardianAttribute guardianAttr = GlobalData.GetGuardianAttributeByGuardianID(monsterAttribute.guardianId);
                bool isUseable = GHGlobal.windowdungeonData.GetIsUseableGuardianCurrentWindowDungeon(monsterAttribute.MonsterKind, guardianAttr.AttributeType);
                if (!isUseable || monsterAttribute.MonsterKind == MonsterType.Enchant || monsterAttribute.MonsterKind == MonsterType.Evolution)
                {
                    SetDontUsealbeMark(true, "usedMark");
                    SetDontUsealbeText(true);
                }
            }

        }
	}
	
	/// <summary>
	/// Adds the shine effect only for guardians that have an entry in
	/// GHGlobal.GuardianParameterList. The asset bundle is made ready before BundleManager.Load is
	/// called, hence the yield.
	/// </summary>
	private IEnumerator	EnchantIconCopyCo()
	{
		Data.GuardianParameter enchantParameter = GHGlobal.GuardianParameterList.Find(x=>x.m_GuardianID == guardianInfo.guardianID);
		
		if(enchantParameter != null)
		{
			yield	return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("guardianIconStatusUPShine"));
			enchantIcon = TG.Instantiate(BundleManager.Load("guardianIconStatusUPShine") as GameObject, transform.localPosition, Quaternion.identity) as GameObject;
			// The copy becomes a sibling of the tile at the tile's local position plus (30, 32,
			// -20). It takes the tile's scale and layer, so the same camera draws it at the same
			// size.
			enchantIcon.transform.parent		= transform.parent;
			enchantIcon.transform.localPosition	= transform.localPosition	+	new Vector3(30, 32, -20);
			enchantIcon.transform.localScale	= transform.localScale;
			NGUITools.SetLayer(enchantIcon.gameObject, gameObject.layer);
		}
	}

    /// <summary>
    /// Needs a LikeSprite template under the tile's parent; without one the call does nothing. The
    /// icon object is made once and only toggled on later calls.
    /// </summary>
    public void SetLikeIcon(bool isLike)
    {
        if (transform.parent.FindChild("LikeSprite") == null)
        {
            return;
        }

        if (likeIcon == null)
        {
            // The copy goes under this tile's UI child at (31, -28, 0) with scale (16, 14, 1), so
            // it shows and hides together with ui.
            GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("LikeSprite").gameObject);
            targetGo.transform.parent = transform.FindChild("UI");
            targetGo.transform.localPosition = new Vector3(31, -28, 0);
            targetGo.transform.localScale = new Vector3(16, 14, 1);

            likeIcon = targetGo;
        }
        likeIcon.SetActive(isLike);
    }

    /// <summary>
    /// Turning the text off before it exists does nothing. Turning it on makes the IsDeployed copy
    /// at (0, 3, -200) on first use. The Normal-list click code treats a non-null isDeployed as a
    /// reason to suppress the overlap balloon.
    /// </summary>
    private void SetDeployedText(bool isActive)
    {
        if (isActive)
        {
            if (isDeployed == null)
            {
                GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("IsDeployed").gameObject);
                targetGo.transform.parent = transform.FindChild("UI");
                targetGo.transform.localPosition = new Vector3(0, 3, -200);
                targetGo.transform.localScale = new Vector3(10, 10, 1);

                isDeployed = targetGo;
            }
            isDeployed.SetActive(true);
        }
        else
        {
            if (isDeployed != null)
            {
                isDeployed.SetActive(false); 
            }
        }
    }
	/// <summary>
	/// Latches to true on the first SetUsedMark(true) and is not cleared by SetUsedMark(false).
	/// UIVisibleStart reads it to skip the window-dungeon usability marks.
	/// </summary>
	bool _isActive = false;
    /// <summary>
    /// On first activation, makes the IsUsedMark copy under UI at (0, 0, -15). After that, each
    /// call only changes the sprite name, and MakePixelPerfect sizes the widget to the chosen
    /// sprite.
    /// </summary>
    private void SetUsedMark(bool isActive, string spriteName = "usedMark")
    {
        if (isActive)
        {
			_isActive = isActive;
            if (isUsedMark == null)
            {
                GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("IsUsedMark").gameObject);
                targetGo.transform.parent = transform.FindChild("UI");
                targetGo.transform.localPosition = new Vector3(0, 0, -15);
				targetGo.transform.localScale = new Vector3(90, 90, 1);

                isUsedMark = targetGo.GetComponent<UISprite>();
            }
            isUsedMark.spriteName = spriteName;
            isUsedMark.MakePixelPerfect();
			isUsedMark.gameObject.SetActive(true);
        }
        else
        {
            isUsedMark.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Uses the same lazy pattern as SetUsedMark with the isDontUseableMark template, but skips
    /// MakePixelPerfect, so the (90, 90, 1) scale set at creation stays.
    /// </summary>
    private void SetDontUsealbeMark(bool isDontUseable, string spriteName = "usedMark")
    {
        if (isDontUseable)
        {
            if (isDontUsealbeMark == null)
            {
                GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("isDontUseableMark").gameObject);
                targetGo.transform.parent = transform.FindChild("UI");
                targetGo.transform.localPosition = new Vector3(0, 0, -15);
                targetGo.transform.localScale = new Vector3(90, 90, 1);

                isDontUsealbeMark = targetGo.GetComponent<UISprite>();
            }
            isDontUsealbeMark.spriteName = spriteName;
            isDontUsealbeMark.gameObject.SetActive(true);
        }
        else
        {
            isDontUsealbeMark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Text counterpart of SetDontUsealbeMark. It is built from the isDontUseable template at the
    /// same place and scale as the deployed text, and turning it off before it exists does nothing.
    /// </summary>
    private void SetDontUsealbeText(bool _isDontUseable)
    {
        if (_isDontUseable)
        {
            if (isDontUseable == null)
            {
                GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("isDontUseable").gameObject);
                targetGo.transform.parent = transform.FindChild("UI");
                targetGo.transform.localPosition = new Vector3(0, 0, -200);
                targetGo.transform.localScale = new Vector3(10, 10, 1);

                isDontUseable = targetGo;
            }
            isDontUseable.SetActive(true);
        }
        else
        {
            if (isDontUseable != null)
            {
                isDontUseable.SetActive(false);
            }
        }
    }
	
	
    void OnBecameInvisible()
    {  
    }

    /// <summary>
    /// Unity calls this when a renderer on this object enters any camera's view. Showing ui and
    /// then building the tile means off-screen tiles of a long list cost only their init until they
    /// are scrolled into view.
    /// </summary>
    void OnBecameVisible()
    {
        showUI(true);
		UIVisibleStart();
    }


    /// <summary>
    /// The enchant shine lives outside ui, so it is switched here along with it. If ui is null,
    /// neither changes.
    /// </summary>
    void showUI(bool visible)
    {
        if (ui != null) 
        {
            ui.SetActive(visible);
            if(enchantIcon)
            {
                enchantIcon.SetActive(visible);
            }
        }
    }
	
	/// <summary>
	/// Marks a tile as placed in a deck: the used mark with the IconStarAwakeBG sprite, the
	/// deployed text, and the Deployed role, which keeps it out of material toggling.
	/// </summary>
	internal	void	SetDeployedMark(bool isAttacker)
	{
		itemCurrentType	=	GuardianBox.GuardianListType.Deployed;
		SetUsedMark(true, "IconStarAwakeBG");
        SetDeployedText(true);
		
		if(!isAttacker)
		{
			isDefender = true;
		}
	}

    /// <summary>
    /// Handles taps in the Stage and PartyPlayRoom lists. An accepted tap records this tile as the
    /// list's selection and clears its new flag, then, depending on listType, updates selection
    /// info, material toggles, buttons, guide text and the outline. A tap while isSelectOK is false
    /// only schedules isListSelectOK to allow taps again after one second.
    /// </summary>
    private void FuncOnClickMyGuardianList()
    {
        bool isSelectOK = GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Get_isSelectOK();

        bool b_OpenRightList = true;
        // b_OpenRightList is still true at this test, so the branch depends on isSelectOK alone.
        if (isSelectOK && b_OpenRightList)
        {
            if (newIcon)
            {
                Destroy(newIcon);
            }
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetSelectGuardianBox(this); // 리스트에서 고른 가디언 박스를 가디언 리스트에 가지고 있다.
            GHGlobal.instance.newGuardianAlarm.Remove(guardianInfo.itemUID);

            // A compose base tapped in the material list has already been recorded as selected
            // above, but nothing further happens for it.
            if ((GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeMaterial) && (itemCurrentType == GuardianBox.GuardianListType.ComposeBase))
            {
                return;
            }
            else if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeBase &&
                        itemCurrentType != GuardianBox.GuardianListType.ComposeMaterial)
            {
                // 합성 시작 시 InitUID를 입력
                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.initGuardianUID = guardianInfo.itemUID;
            }

            b_OpenRightList = false;
            
            // Outside the material list the tap selects the guardian. In AwakeningReady it becomes
            // material only when GetisAbleMaterial approves its guardianID; every other list gets
            // its itemUID (0 when there is no guardianInfo) through SelectInfo and hands it to
            // GuardianCompose.
            if(GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType != MyGuardianList.ListType.SelectComposeMaterial)
            {
                if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.AwakeningReady)
                {
                    if (GHSingleton<AwakeningReady, AwakeningReadyAttribute>.IsInitInstance)
                    {
                        if(GHSingleton<AwakeningReady, AwakeningReadyAttribute>.instance.GetisAbleMaterial(guardianInfo.guardianID)) GHSingleton<AwakeningReady, AwakeningReadyAttribute>.instance.SetMaterialGuardian(guardianInfo);
                    }
                }
                else
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SelectInfo(guardianInfo == null ? 0 : guardianInfo.itemUID);
                    GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.selectGuardianInfo = guardianInfo;
                }
            }

            // In the material list only tiles with a real item that are neither the compose base
            // nor deployed react. Unliked guardians are toggled with isSelectedMark passed along,
            // and liked ones go to ToggleMaterialLikeGuardian instead.
            if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeMaterial
                && guardianInfo != null && guardianInfo.itemUID != 0 && itemCurrentType != GuardianBox.GuardianListType.ComposeBase && itemCurrentType != GuardianBox.GuardianListType.Deployed)
            {
                if(isLikeGuardian == false)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.ToggleMaterialGuardian(guardianInfo.itemUID, isSelectedMark);
                }
                else if(isLikeGuardian)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.ToggleMaterialLikeGuardian();
                }
            }

			// attackGuardianInfo is read from userInfo.subAttackGuardianUID and
			// subAttackGuardianInfo from userInfo.attackGuardianUID. The Attacker and
			// PartyAttackGuardianSwap cases compare the tapped guardian with the first, and
			// SubAttacker compares it with the second.
			GuardianInfo attackGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.subAttackGuardianUID);
            GuardianInfo subAttackGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID);
            switch (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType)
            {
                case MyGuardianList.ListType.All:
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnCompose(true);
                    // Compose is always offered here, while SetBtnSell is on only for Normal
                    // tiles, so deployed or compose-marked tiles cannot be put up for sale from
                    // this list.
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSell(itemCurrentType == GuardianBox.GuardianListType.Normal);
                    break;

                case MyGuardianList.ListType.ComposeInit:
                    // ComposeInit enables compose only for guardians that are not Evolution or
                    // Enchant materials, and outlines the tile with the enchantTargetMark sprite.
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnCompose(!(guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant || guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution));
                    ShowSelectedBoxOutline("enchantTargetMark");
                    break;

                case MyGuardianList.ListType.SelectComposeBase:
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(itemCurrentType == GuardianBox.GuardianListType.ComposeMaterial ? false : true);
                    break;
                case MyGuardianList.ListType.Attacker:
                case MyGuardianList.ListType.PartyAttackGuardianSwap:
                    // Checks run in order, and the first hit writes the red guide text and
                    // disables the change button: same group with a different star grade, then the
                    // very same guardianID, then Evolution, then Enchant. For example, tapping
                    // another copy of the guardianID already in that slot passes the group check
                    // because the star grades match, and is then caught by the second test.
                    bool containAttackGuardian = false;
                    if (attackGuardianInfo != null)
                    {
                        containAttackGuardian = SameGuardianCheckForDeck(attackGuardianInfo.guardianID, guardianInfo.guardianID);
                    }  
                    
                    if(containAttackGuardian)
                    {
                        // [ff0000]...[-] is NGUI colour markup, so refusal messages show in red
                        // while the accepted prompt stays plain.
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (attackGuardianInfo != null && attackGuardianInfo.guardianID == guardianInfo.guardianID)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_강화재료배치불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = GetLoc.Get("가디언_배치할가디언선택");
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(true);
                    }

                    ShowSelectedBoxOutline();
                    break;
                // Uses the same order of checks as the case above, compared with
                // subAttackGuardianInfo instead.
                case MyGuardianList.ListType.SubAttacker:
                    bool subContainAttackGuardian = false;
                    if (subAttackGuardianInfo != null)
                    {
                        subContainAttackGuardian = SameGuardianCheckForDeck(subAttackGuardianInfo.guardianID, guardianInfo.guardianID);
                    }
                    
					if(subContainAttackGuardian)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (subAttackGuardianInfo != null && subAttackGuardianInfo.guardianID == guardianInfo.guardianID)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_강화재료배치불가"));
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(false);
                    }
                    else
                    {
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = GetLoc.Get("가디언_배치할가디언선택");
                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(true);
                    }

                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.DefenderBoss:
                    // Each defender slot passes the UID that LeagueInfo holds at slot index 0
                    // (boss) through 4, cast to int.
                    EnableCheck((int)GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.GetGuardianUID(0) , GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.DefenderNormal1:
                    EnableCheck((int)GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.GetGuardianUID(1), GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.DefenderNormal2:
                    EnableCheck((int)GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.GetGuardianUID(2), GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.DefenderNormal3:
                    EnableCheck((int)GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.GetGuardianUID(3), GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.DefenderNormal4:
                    EnableCheck((int)GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.GetGuardianUID(4), GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.RaidDeck1:
                case MyGuardianList.ListType.RaidDeck2:
                case MyGuardianList.ListType.RaidDeck3:
                case MyGuardianList.ListType.RaidDeck4:
                case MyGuardianList.ListType.RaidDeck5:
                case MyGuardianList.ListType.RaidDeck6:
                case MyGuardianList.ListType.RaidDeck7:
                case MyGuardianList.ListType.RaidDeck8:
                    // The outline is moved before RaidDeckEnableCheck rewrites the change button
                    // and guide text for the chosen raid slot.
                    ShowSelectedBoxOutline();
                    RaidDeckEnableCheck(GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType);
                    break;
                case MyGuardianList.ListType.Normal:
                    // The enchant and rune buttons start enabled and are turned off again further
                    // down only for Evolution or Enchant materials that pass every duplicate
                    // check.
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetEnchant(true);
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetRune(true);

                    // geryon and ani hold the group check against the two deployed guardians. A
                    // hit on either, or the same guardianID as either, disables SetBtnSetAttacker
                    // and shows the overlap balloon unless isDeployed exists.
                    bool geryon = false;
                    if (subAttackGuardianInfo != null)
                    {
                        geryon = SameGuardianCheckForDeck(subAttackGuardianInfo.guardianID, guardianInfo.guardianID);
                    }
                    bool ani = false;
                    if (attackGuardianInfo != null)
                    {
                        ani = SameGuardianCheckForDeck(attackGuardianInfo.guardianID, guardianInfo.guardianID);
                    }
					
                    if (geryon || ani)
                    {
                        if (isDeployed == null) // onEnable때 리스트 문구 출력하는 것을 방지하기 위해서
                        {
                            GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("_GuardianSetOverLap"), new Vector3(187, -197, 0), 2.0f, 48, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown); //"중복설정 불가"
                        }

                        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetAttacker(false);
                    }
                    else
                    {
                        // When the group checks pass, any open overlap balloon is closed before
                        // the direct ID checks, which may open it again.
                        if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.IsInitInstance)
                        {
                            GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Close();
                        }

                        if (attackGuardianInfo != null && attackGuardianInfo.guardianID == guardianInfo.guardianID)
                        {
                            if (isDeployed == null) // onEnable때 리스트 문구 출력하는 것을 방지하기 위해서
                            {
                                GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("_GuardianSetOverLap"), new Vector3(187, -197, 0), 2.0f, 48, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown); //"중복설정 불가"
                            }

                            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetAttacker(false);
                        }
                        else if (subAttackGuardianInfo != null && subAttackGuardianInfo.guardianID == guardianInfo.guardianID)
                        {
                            if (isDeployed == null) // onEnable때 리스트 문구 출력하는 것을 방지하기 위해서
                            {
                                GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("_GuardianSetOverLap"), new Vector3(187, -197, 0), 2.0f, 48, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown); //"중복설정 불가"
                            }
                            
                            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetAttacker(false);
                        }
                        else
                        {
                            if(guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution || guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
                            {
                                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetAttacker(false);
                                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetEnchant(false);
                                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetRune(false);
                            }
                            else
                            {
                                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnSetAttacker(true);
                            }
                        }
                    }

                    ShowSelectedBoxOutline();
                    break;
                case MyGuardianList.ListType.CrusaderGuardian:
                    break;
            }

            b_OpenRightList = true;
        }
        else if(!isSelectOK)
        {
            // The blocked tap itself is dropped; isListSelectOK only allows taps again after one
            // second.
            StartCoroutine(isListSelectOK());
        }

        // Runs after both branches, so the guide text material is refreshed even for blocked taps,
        // as long as the list singleton has been initialized.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.IsInitInstance)
        {
            GHGlobal.RefreshTextMaterial(GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.transform);
        }
    }

    /// <summary>
    /// Follows the same flow for the attack-monster menu list, but takes the two deployed guardians
    /// from GHGlobal.windowdungeonData's guardian01UID and guardian02UID and handles only the
    /// ComposeInit, Attacker and SubAttacker list types.
    /// </summary>
    private void FuncOnClickMyGuardianListMenuAttackMonster()
    {
        bool isSelectOK = GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.Get_isSelectOK();

        bool b_OpenRightList = true;
        if (isSelectOK && b_OpenRightList)
        {
            if (newIcon)
            {
                Destroy(newIcon);
            }
            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetSelectGuardianBox(this); // 리스트에서 고른 가디언 박스를 가디언 리스트에 가지고 있다.
            GHGlobal.instance.newGuardianAlarm.Remove(guardianInfo.itemUID);

            if ((GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeMaterial) && (itemCurrentType == GuardianBox.GuardianListType.ComposeBase))
            {
                return;
            }

            b_OpenRightList = false;

            if (GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.listType != MyGuardianList.ListType.SelectComposeMaterial)
            {
                GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SelectInfo(guardianInfo == null ? 0 : guardianInfo.itemUID);
                GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.selectGuardianInfo = guardianInfo;
            }

            // Only liked guardians react in the material list here, through
            // ToggleMaterialLikeGuardian; other tiles are not toggled by this handler.
            if (GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.listType ==
                MyGuardianList.ListType.SelectComposeMaterial
                && guardianInfo != null && guardianInfo.itemUID != 0 && itemCurrentType != GuardianBox.GuardianListType.ComposeBase
                && itemCurrentType != GuardianBox.GuardianListType.Deployed &&
                isLikeGuardian)
            {
                GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.ToggleMaterialLikeGuardian();
            }

            GuardianInfo attackGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian01UID);
            GuardianInfo subAttackGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.windowdungeonData.guardian02UID);

            switch (GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.listType)
            {
                case MyGuardianList.ListType.ComposeInit:
                    ShowSelectedBoxOutline("enchantTargetMark");
                    break;
                // Window-dungeon usability is checked first, and its message wins. Only usable
                // guardians go on to the same-group, same-ID, Evolution and Enchant checks, which
                // for this slot are compared with guardian02.
                case MyGuardianList.ListType.Attacker:
                    GlobalData.MonsterAttribute monsterAttribute = guardianInfo.monsterAttribute;
                    GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);
                    bool isUseable = GHGlobal.windowdungeonData.GetIsUseableGuardianCurrentWindowDungeon(monsterAttribute.MonsterKind, guardianAttribute.AttributeType);
                    if (!isUseable)
                    {
                        GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("속성및타입오류"));
                        GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                    }
                    else
                    {
                        bool isContain = false;
                        if (subAttackGuardianInfo != null)
                        {
                            isContain = SameGuardianCheckForDeck(subAttackGuardianInfo.guardianID, guardianInfo.guardianID);
                        }

                        if (isContain)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (subAttackGuardianInfo != null && subAttackGuardianInfo.guardianID == guardianInfo.guardianID)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_강화재료배치불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = GetLoc.Get("가디언_배치할가디언선택");
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(true);
                        }
                    }

                    ShowSelectedBoxOutline();
                    break;

                // Mirrors the case above, with the duplicate checks compared with guardian01.
                case MyGuardianList.ListType.SubAttacker:
                    GlobalData.MonsterAttribute monsterAttribute1 = guardianInfo.monsterAttribute;
                    GlobalData.GuardianAttribute guardianAttribute1 = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);
                    bool isUseable1 = GHGlobal.windowdungeonData.GetIsUseableGuardianCurrentWindowDungeon(monsterAttribute1.MonsterKind, guardianAttribute1.AttributeType);
                    if (!isUseable1)
                    {
                        GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("속성및타입오류"));
                        GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                    }
                    else
                    {
                        bool isContain = false;
                        if (attackGuardianInfo != null)
                        {
                            isContain = SameGuardianCheckForDeck(attackGuardianInfo.guardianID, guardianInfo.guardianID);
                        }

                        if (isContain)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (attackGuardianInfo != null && attackGuardianInfo.guardianID == guardianInfo.guardianID)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_강화재료배치불가"));
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(false);
                        }
                        else
                        {
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.text = GetLoc.Get("가디언_배치할가디언선택");
                            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetBtnChange(true);
                        }
                    }

                    ShowSelectedBoxOutline();
                    break;
            }

            b_OpenRightList = true;
        }
        else if (!isSelectOK)
        {
            StartCoroutine(isMenuAttackMonsterListSelectOK());
        }

        if (GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.IsInitInstance)
        {
            GHGlobal.RefreshTextMaterial(GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.guideText.transform);
        }
    }
	
	/// <summary>
	/// NGUI sends OnClick to the object that holds the collider. During extra growth,
	/// GuardianExtraGrowth.SetMaterial takes the tap entirely and its result sets the selection
	/// mark; otherwise the global list type picks a handler, and list types not named in the switch
	/// ignore the tap.
	/// </summary>
	public	void	OnClick()
	{
        if (GuardianExtraGrowth.IsInitInstance && GuardianExtraGrowth.instance.GetIsExtraGrowth())
        {
            isSelectedMark.enabled = GuardianExtraGrowth.instance.SetMaterial(this);
            return;
        }
        switch (GHGlobal.myGuardianListType)
        {
            case GHGlobal.MyGuardianListType.Stage:
			case GHGlobal.MyGuardianListType.PartyPlayRoom:	
                FuncOnClickMyGuardianList();
                break;
            case GHGlobal.MyGuardianListType.MenuAttackMonster:
                FuncOnClickMyGuardianListMenuAttackMonster();
                break;
            case GHGlobal.MyGuardianListType.SellGuardian:
                FuncOnClickSellGuardian();
                break;
			case GHGlobal.MyGuardianListType.CrusaderGuardian:
                FuncOnClickCrusaderGuardian();
                break;
        }
	}
	
	private	IEnumerator	isListSelectOK()
	{
		// This coroutine is owned by the tile, so it only completes if the tile stays active for
		// the full second.
		yield return new	WaitForSeconds(1f);
		
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Change_isSelectOK(true);
	}

	/// <summary>
	/// Re-enables selection on the attack-monster list one second after a blocked tap.
	/// </summary>
	private	IEnumerator	isMenuAttackMonsterListSelectOK()
	{
		yield return new	WaitForSeconds(1f);
		
		GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.Change_isSelectOK(true);
	}
	
	/// <summary>
	/// After the wait, the blocked tap partly takes effect: taps are allowed again, the UID leaves
	/// newItemAlarm and the guardian is selected in the list, but it is not toggled.
	/// </summary>
	private	IEnumerator	isCruGuardianListSelectOK()
	{		
		yield return new	WaitForSeconds(1f);
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Change_isSelectOK(true);
		GHGlobal.instance.newItemAlarm.Remove(guardianInfo.itemUID);
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SelectInfo(guardianInfo.itemUID);
	}

    /// <summary>
    /// Decides whether this guardian may go into the raid slot named by listType in the currently
    /// selected deck of GHGlobal.RaidGuardian, then sets the change button and the guide text from
    /// that result.
    /// </summary>
    private void RaidDeckEnableCheck(MyGuardianList.ListType listType)
    {
        RaidGuardianInfo _raidGuardianInfo = GHGlobal.RaidGuardian;
        RadeGuardianDeck _radeGuardianDeck = _raidGuardianInfo.deck[_raidGuardianInfo.CurrentSelectIndex];

        // RaidDeck1 to RaidDeck8 map to slots 0 to 7. slotID is the item UID (eid) already in that
        // slot, and an eid of 0 marks an empty slot in the tests below.
        long slotID = 0;
        switch (listType)
        {
            case MyGuardianList.ListType.RaidDeck1:
                slotID = _radeGuardianDeck.guardians[0].eid;
                break;
            case MyGuardianList.ListType.RaidDeck2:
                slotID = _radeGuardianDeck.guardians[1].eid;
                break;
            case MyGuardianList.ListType.RaidDeck3:
                slotID = _radeGuardianDeck.guardians[2].eid;
                break;
            case MyGuardianList.ListType.RaidDeck4:
                slotID = _radeGuardianDeck.guardians[3].eid;
                break;
            case MyGuardianList.ListType.RaidDeck5:
                slotID = _radeGuardianDeck.guardians[4].eid;
                break;
            case MyGuardianList.ListType.RaidDeck6:
                slotID = _radeGuardianDeck.guardians[5].eid;
                break;
            case MyGuardianList.ListType.RaidDeck7:
                slotID = _radeGuardianDeck.guardians[6].eid;
                break;
            case MyGuardianList.ListType.RaidDeck8:
                slotID = _radeGuardianDeck.guardians[7].eid;
                break;
        }

        // isEnableSetting starts true and is only cleared by a duplicate or by a material kind;
        // the other flags decide which refusal message is shown.
        bool isEnableSetting = true;
        bool isEvolSetting = false;
        bool isEnchantSetting = false;

        bool isEnableDubleSetting = false;

        int leagueCost;
        int sumSelectContaninCost;
        CostCheck(out sumSelectContaninCost, out leagueCost);

        // Scans every slot. Example: slots hold items 11 and 12 with guardianIDs 500 and 600.
        // Tapping another item of guardianID 500 while editing slot 2 (slotID 12) meets item 11,
        // whose eid differs from both the slot and the tapped item, so it is refused as a
        // duplicate; while editing slot 1 (slotID 11) the loop breaks at once and the guardian
        // stays allowed.
        foreach (RadeGuardianInfo radeGuardian in _radeGuardianDeck.guardians)
        {
            
            int workingGuardianID = 0;
            if (radeGuardian.eid != 0)
            {
                workingGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(radeGuardian.eid).guardianID;
            }

            if (workingGuardianID == this.guardianInfo.guardianID)
            {
                if(slotID == radeGuardian.eid)
                {
                    // 같은 가디언을 중복 선택하려는데 self를 누름  
                    break;
                }
                
                if(radeGuardian.eid != this.guardianInfo.itemUID)
                {
                    // 같은 가디언을 중복 선택하려 함. 하지만 내가 눌린 rect가 아님
                    isEnableSetting = false;
                    isEnableDubleSetting = true;
                    break;
                }                
            }
            else
            {
                // A guardian with a different ID in another occupied slot only blocks this one
                // through the group rule, that is, same group with another star grade. The slot
                // being replaced is never compared.
                if (radeGuardian.eid != 0)
                {
                    if (slotID == radeGuardian.eid)
                    {
                        // 슬롯1에 이미 배치된 가디언
                    }
                    else
                    {
                        bool isContain = SameGuardianCheckForDeck(workingGuardianID, this.guardianInfo.guardianID);
                        if (isContain)
                        {
                            isEnableSetting = false;
                            isEnableDubleSetting = true;
                            break;
                        }
                    }
                }
            }
        }

        // Evolution and Enchant materials are refused whatever the scan found, and their messages
        // take priority over the duplicate message.
        if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            isEvolSetting = true;
            isEnableSetting = false;
        }
        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
        {
            isEnchantSetting = true;
            isEnableSetting = false;
        }

        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(isEnableSetting);
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("{0}",GetLoc.Get("가디언_배치할가디언선택"));
        // On the list's first click the plain prompt stays and isFirstClick is cleared, so refusal
        // messages appear only from the second click on; the button state above is set either way.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.isFirstClick)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("{0}", GetLoc.Get("가디언_배치할가디언선택"));
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.isFirstClick = false;
        }
        else
        {
            if (isEnableSetting== false)
            {
                //"해당 가디언을 배치할 수 없습니다"
                if (isEvolSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                }
                else if (isEnchantSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_강화재료배치불가"));
                }
                else if (isEnableDubleSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_같은종류선택불가"));
                }
                else
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_이미배치됨"));
                }
            }
        }
    }
    
    /// <summary>
    /// Placement check for the league defender slots. It runs CostCheck, compares every guardian
    /// already in userInfo.myMatchGuardianInfoMap by exact guardianID and by the group rule, and
    /// then refuses material kinds. The change button needs both the cost and the placement test to
    /// pass.
    /// </summary>
    private void EnableCheck(int checkUID,  MyGuardianList.ListType _Listtype)
    {
        bool isEnableSetting = true;
        bool isEvolSetting = false;
        bool isEnchantSetting = false;
        bool isUseUIDSetting = false;
        bool isEnableDubleSetting = false;
        bool isEnableGuildActionDubleSetting = false;
        
        int leagueCost ;
        int sumSelectContaninCost ;
        bool isenableCost = CostCheck(out sumSelectContaninCost, out leagueCost);

        UserInfo userInfo = GHGlobal.instance.userInfo;
        switch (_Listtype)
        {
            case MyGuardianList.ListType.DefenderBoss:
            case MyGuardianList.ListType.DefenderNormal1:
            case MyGuardianList.ListType.DefenderNormal2:
            case MyGuardianList.ListType.DefenderNormal3:
            case MyGuardianList.ListType.DefenderNormal4:
				// Every defender entry is compared, including the one in the slot being edited,
				// and the first match ends the loop.
				foreach(Client.MyMatchGuardianInfo info in userInfo.myMatchGuardianInfoMap.Values)
                {
                    if(info.guardianID == guardianInfo.guardianID)
                    {
                        isEnableSetting = false;
                        isEnableDubleSetting = true;
                        break;
                    }

                    bool isContain = SameGuardianCheckForDeck(info.guardianID, guardianInfo.guardianID);
                    if (isContain)
                    {
                        isEnableSetting = false;
                        isEnableDubleSetting = true;
                        break;
                    }
                }
                break;
        }

        // 강화재료는 배치할 수 없다
        if(guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            isEvolSetting = true;
            isEnableSetting = false;
        }
        else if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
        {
            isEnchantSetting = true;
            isEnableSetting = false;
        }

        // Example: defenders needing 3 and 4, no initGuardianUID, and this guardian needing 5 give
        // a sum of 12 against a LeagueCost of 10. The button is disabled, and the red cost text,
        // showing 12 / 10, replaces the normal prompt.
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetBtnChange(isenableCost == false ? false : isEnableSetting);
        // Cost 정보 출력
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("{0}\n({1} {2} / {3})", GetLoc.Get("가디언_배치할가디언선택"), GetLoc.Get("현재 코스트"), sumSelectContaninCost, leagueCost);
        
        if (isenableCost == false)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}\r\n{1} {2} / {3}[-]", GetLoc.Get("가디언_코스트부족"), GetLoc.Get("현재 코스트"), sumSelectContaninCost, leagueCost);
        }
        // isFirstClick then overrides both texts. On later clicks, a refusal message overrides the
        // cost text as well.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.isFirstClick)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("{0}", GetLoc.Get("가디언_배치할가디언선택"));
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.isFirstClick = false;
        }
        else
        {
            if (isEnableSetting == false)
            {
                //"해당 가디언을 배치할 수 없습니다"
                if(isEvolSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_재료배치불가"));
                }
                else if(isEnchantSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]",GetLoc.Get("가디언_강화재료배치불가"));
                }
                else if (isEnableDubleSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]",GetLoc.Get("가디언_같은종류선택불가"));
                }
                else if (isEnableGuildActionDubleSetting)
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]",GetLoc.Get("가디언_길드워다른곳배치됨")); // "길드워에 다른 가디언이 이미 배치됨."
                }
                else
                {
                    GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.guideText.text = string.Format("[ff0000]{0}[-]",GetLoc.Get("가디언_이미배치됨"));
                }
            }
        }
    }
        
    
    /// <summary>
    /// The same guardianID, or a guardian of _usedID's group with another star grade.
    /// </summary>
    internal static bool IsSameGuardianCheckForDeck(int _usedID, int _joinID)
    {
        // Unlike the private check, equal IDs count as the same here, and a _usedID with no group
        // entry returns false before the group map is indexed.
        if (_usedID == _joinID)
            return true;
        if (!GlobalData.instance.guardianGroupMap.ContainsKey(_usedID))
            return false;
        return SameGuardianCheckForDeck(_usedID, _joinID);
    }

    /// <summary>
    /// True only when _joinID is in _usedID's group and the two star grades differ. Example: if
    /// 100's group holds 101, a 3-star 100 and a 4-star 101 give true, while two 3-stars give
    /// false, which is why callers test equal IDs on their own. The map is indexed without a
    /// presence check, so _usedID needs an entry.
    /// </summary>
    private	static bool	SameGuardianCheckForDeck(int _usedID, int _joinID)
    {
		List<int>	group = GlobalData.instance.guardianGroupMap[_usedID];
		
        if (group.Contains(_joinID))
        {
            GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByGuardianID(_usedID);
            GlobalData.GuardianAttribute ga2 = GlobalData.GetGuardianAttributeByGuardianID(_joinID);

            if (ga.StarGrade == ga2.StarGrade)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }
	
	/// <summary>
	/// Sums NeedPopulation over myMatchGuardianInfoMap, subtracts the guardian named by
	/// initGuardianUID when it is non-zero, adds this tile's guardian, and returns false only when
	/// the total exceeds the limit. Both out values are set on every path, so callers can print
	/// them even on failure. Example: 3 + 4 - 4 + 5 = 8 against 10 returns true, and a total equal
	/// to the limit still passes.
	/// </summary>
	private	bool	CostCheck(out int sumSelectContaninCost, out int leagueCost)
	{
        int containCost = 0;
        UserInfo userInfo = GHGlobal.instance.userInfo;

		Client.MyMatchGuardianInfo	myMatchGuardianInfo;
		
		foreach(Client.MyMatchGuardianInfo info in userInfo.myMatchGuardianInfoMap.Values)
        {
            myMatchGuardianInfo = info;
			
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(myMatchGuardianInfo.guardianID);
            containCost += monsterAttribute.NeedPopulation;
        }
		
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.initGuardianUID != 0)
        {
            // A non-zero initGuardianUID is looked up and its guardianID read directly, so it must
            // name a guardian present in guardianInfoMap.
            int initGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.initGuardianUID).guardianID;
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(initGuardianID);
            containCost -= monsterAttribute.NeedPopulation;
        }
		
        GlobalData.MonsterAttribute monsterAttribute1 = GlobalData.GetMonsterAttributeByGuardianID(guardianInfo.guardianID);
        // The limit is the LeagueCost of the costAttributeMap row keyed by userInfo.MaxLevel.
        leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        sumSelectContaninCost = containCost + monsterAttribute1.NeedPopulation;
        if (sumSelectContaninCost > leagueCost)
        {
			return	false;
        }
        return	true;
	}
	
	/// <summary>
	/// One SelectSlot singleton serves every tile, so showing it here moves it off any previously
	/// selected tile. It is reparented beside this tile, offset by -20 on z, and given this tile's
	/// layer, the requested sprite and a (90, 90, 1) scale before it is shown.
	/// </summary>
	void	ShowSelectedBoxOutline(string spriteName = "selectSlot")
	{
		GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.parent			= transform.parent;
		GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.localPosition	= transform.localPosition + new Vector3(0, 0, -20);
		GHSingleton<SelectSlot, SelectSlotAttribute>.instance.gameObject.layer	= transform.gameObject.layer;

		GHSingleton<SelectSlot, SelectSlotAttribute>.instance.GetComponent<UISprite>().spriteName	= spriteName;
		GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.localScale	= new Vector3(90, 90, 1);
		
		SelectSlot.Show(true);
	}
	
    /// <summary>
    /// Base of a compose: the deployed text is hidden, the used mark uses enchantTargetMark, and
    /// the ComposeBase role makes the material list ignore later taps on it.
    /// </summary>
    internal void SetComposeBaseGuardian()
    {
        itemCurrentType = GuardianBox.GuardianListType.ComposeBase;
        SetDeployedText(false);
        SetUsedMark(true, "enchantTargetMark");
    }
    /// <summary>
    /// Material of a compose: it gets the deployed text and the default used mark, and in the
    /// SelectComposeBase list this role keeps the change button off.
    /// </summary>
    internal void SetComposeMaterialGuardian()
    {
        itemCurrentType = GuardianBox.GuardianListType.ComposeMaterial;
        SetDeployedText(true);
        SetUsedMark(true);
    }

    /// <summary>
    /// SetAttackerGuardian, SetSubAttackerGuardian and SetDefenderGuardian all apply the Deployed
    /// role, the deployed text and the default used mark; only this one logs when
    /// GHGlobal.ShowDebugLog is on.
    /// </summary>
    internal void SetAttackerGuardian()
    {
		if(GHGlobal.ShowDebugLog) Debug.Log("SetAttackerGuardian");
        itemCurrentType = GuardianBox.GuardianListType.Deployed;
        SetDeployedText(true);
        SetUsedMark(true);
    }

    internal void SetSubAttackerGuardian()
    {
        itemCurrentType = GuardianBox.GuardianListType.Deployed;
        SetDeployedText(true);
        SetUsedMark(true);
    }

    internal void SetDefenderGuardian()
    {
        itemCurrentType = GuardianBox.GuardianListType.Deployed;
        SetDeployedText(true);
        SetUsedMark(true);
    }

    /// <summary>
    /// Same as the deck setters above, but without the deployed text.
    /// </summary>
    internal void SetUsedGuardian()
    {
        itemCurrentType = GuardianBox.GuardianListType.Deployed;
        SetUsedMark(true);
    }
	
	/// <summary>
	/// Deactivation greys the three labels, the level background, the face icon and the like icon
	/// to (128, 128, 128), and turns off the collider so taps stop reaching OnClick. Activation
	/// restores white to the labels, level background and like icon. The face icon is reset only in
	/// the compose-material list, where liked guardians stay grey; elsewhere it keeps its current
	/// colour.
	/// </summary>
	public void SetActivation(bool isActive)
	{
		if (isActive)
		{
            if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType == MyGuardianList.ListType.SelectComposeMaterial)
            {
                if (isLikeGuardian)
                {
                    faceIcon.color = icongrayColor;
                }
                else
                {
                    faceIcon.color = Color.white; 
                }
            }
			
            valueText.color = Color.white;
            levelText.color = Color.white;
            levelBg.color = Color.white;
            skillLevel.color = Color.white;
            if(likeIcon != null)
            {
                likeIcon.GetComponent<UISprite>().color = Color.white;
            }

            GetComponent<Collider>().enabled = true;
		}
		else
		{
		    Color newColor = new Color32(128, 128, 128, 255);
            faceIcon.color = newColor;

            valueText.color = newColor;
            levelText.color = newColor;
            levelBg.color = newColor;
            skillLevel.color = newColor;
            if (likeIcon != null)
            {
                likeIcon.GetComponent<UISprite>().color = newColor;
            }

            GetComponent<Collider>().enabled = false;
		}
	}

    /// <summary>
    /// Tints the same widgets as SetActivation, without touching the collider or applying the
    /// list-type rules.
    /// </summary>
    public void SetColor(Color color)
    {
        faceIcon.color = color;

        valueText.color = color;
        levelText.color = color;
        levelBg.color = color;
        skillLevel.color = color;
        if (likeIcon != null)
        {
            likeIcon.GetComponent<UISprite>().color = color;
        }
    }

	/// <summary>
	/// Sell-list setup. The selection mark mirrors GuardianSellUI's delete list. item must be
	/// non-null, because item.itemUID is read before the null check. Visuals are still built later
	/// by UIVisibleStart.
	/// </summary>
	// True while the selection mark is shown.
	public bool GetisOnOffSelectMark()
	{
		// All three must hold: the mark exists, its widget is enabled, and its own GameObject is
		// active. activeSelf ignores parents, so a mark under an inactive parent still counts.
		return isSelectedMark != null && isSelectedMark.enabled && isSelectedMark.gameObject.activeSelf;
	}

	/// <summary>
	/// The same set-up for SellUI's list, done at once: the selection mark mirrors SellUI's
	/// delete list.
	/// </summary>
	internal void InitSellGuardianInfo(GuardianInfo item, bool isAlphaTestShader)
	{
		if (faceIcon == null)
		{
			faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
		}

		guardianInfo = item;
		this.isAlphaTestShader = isAlphaTestShader;
		// Reads SellUI.instance, not the GuardianSellUI singleton used by the coroutine overload
		// and by the sell click handler.
		isSelectedMark.enabled = SellUI.instance.deleteGuardianUIDs.Contains(item.itemUID);

		ui.SetActive(false);
		isLikeGuardian = GHGlobal.instance.likeGuardianList.Contains(item.itemUID);
	}

	/// <summary>
	/// All the setup runs in the coroutine's first step, before the yield, so it is finished as
	/// soon as StartCoroutine returns; the one-frame yield only delays a caller that waits on it.
	/// </summary>
	internal IEnumerator InitSellGuardianInfo(GuardianInfo item, GuardianSellUI.SortType sortType, bool isAlphaTestShader = false)
	{
        if (faceIcon == null)
        {
			faceIcon	=	transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }
        
		guardianInfo	=	item;
		this.isAlphaTestShader = isAlphaTestShader;
		
		if(GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.deleteGuardianUIDs.Contains(item.itemUID))
		{		
			isSelectedMark.enabled	=	true;
		}
		else
		{
			isSelectedMark.enabled	=	false;
		}
		
        ui.SetActive(false);
        if (guardianInfo != null)
        {
            isLikeGuardian = GHGlobal.instance.likeGuardianList.Contains(guardianInfo.itemUID);
        }
		
		yield	return	null;
	}
	
	/// <summary>
	/// Handles taps in the sell list. An accepted tap drops the new icon, toggles the UID in
	/// GuardianSellUI's delete list with isSelectedMark passed along, and selects the item together
	/// with this tile's transform.
	/// </summary>
	void	FuncOnClickSellGuardian()
	{
		bool isSelectOK = GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.Get_isSelectOK();
		
		if(isSelectOK)
		{
			if (newIcon)
			{
				Destroy(newIcon);
			}
			
			GHGlobal.instance.newGuardianAlarm.Remove(guardianInfo.itemUID);
			GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.ToggleDeleteGuardian(guardianInfo.itemUID, isSelectedMark);
		    GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.SelectItem(guardianInfo, transform);
		}
		else if(!isSelectOK)
		{
			// A blocked tap is not lost: isSellListSelectOK allows taps again after one second and
			// then makes the same SelectItem call, without toggling the delete list.
			StartCoroutine(isSellListSelectOK());
		}
	}
	
	private	IEnumerator	isSellListSelectOK()
	{
		yield return new	WaitForSeconds(1f);
		GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.Change_isSelectOK(true);
		// The delayed path removes the UID from newItemAlarm, while the direct path removes it
		// from newGuardianAlarm.
		GHGlobal.instance.newItemAlarm.Remove(guardianInfo.itemUID);
		GHSingleton<GuardianSellUI, GuardianSellUIAttribute>.instance.SelectItem(guardianInfo, transform);
	}
	/// <summary>
	/// Icon-only setup that bypasses UIVisibleStart. It registers the tile with
	/// StagePropertie.RegisteUnload, enables UIDragCamera only when isScroll is true, and assigns
	/// the icon texture once its asset bundle is ready.
	/// </summary>
	internal	IEnumerator	Init(GuardianInfo	_guardianInfo, bool isScroll)
	{
		StagePropertie.RegisteUnload(this, false, null);
		
		guardianInfo	=	_guardianInfo;
		
        GetComponent<UIDragCamera>().enabled = isScroll;

        // A faceIcon created here starts with the unlit shader and the grey tint; one set in the
        // inspector keeps its own shader and colour.
        if (faceIcon == null)
        {
			faceIcon	=	transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
            faceIcon.shader = StagePropertie.UnlitTransparentColored;
            faceIcon.color = icongrayColor;
        }
        
        isSelectedMark.enabled = false;
        
		yield	return	StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianInfo.monsterAttribute.IconIndex));
		faceIcon.mainTexture = TG.GetIcon(guardianInfo.monsterAttribute.IconIndex);
	}
	
	
	
	/// <summary>
	/// Handles taps in the crusader list: the guardian is toggled through ToggleSelectGuardian and
	/// then selected. A blocked tap is replayed one second later by isCruGuardianListSelectOK,
	/// without the toggle.
	/// </summary>
	void	FuncOnClickCrusaderGuardian()
	{
		bool	isSelectOK	=	GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Get_isSelectOK();
		
		if(isSelectOK)
		{
			if (newIcon)
			{
				Destroy(newIcon);
			}
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetSelectGuardianBox(this);
			GHGlobal.instance.newGuardianAlarm.Remove(guardianInfo.itemUID);
			
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.ToggleSelectGuardian(guardianInfo, isSelectedMark);
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SelectInfo(guardianInfo.itemUID);
		}
		else if(!isSelectOK)
		{
			StartCoroutine(isCruGuardianListSelectOK());
		}
	}
	
	/// <summary>
	/// Does the same icon setup as Init, then shows UI/HpGroup, hides the UI/IsSelectedMark child
	/// and disables the BoxCollider, so the battle tile shows HP and does not take taps.
	/// </summary>
	internal	IEnumerator	InitBattleGuardian(Client.GuardianInfo	_guardianInfo)
	{
		StagePropertie.RegisteUnload(this, false, null);
		
		guardianInfo	=	_guardianInfo;
		
        if (faceIcon == null)
        {
			faceIcon	=	transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
            faceIcon.shader = StagePropertie.UnlitTransparentColored;
            faceIcon.color = icongrayColor;
        }
		
		isSelectedMark.enabled	=	false;
        
		yield	return	StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianInfo.monsterAttribute.IconIndex));
		faceIcon.mainTexture = TG.GetIcon(guardianInfo.monsterAttribute.IconIndex);
		hpGroup = transform.FindChild("UI/HpGroup").gameObject;
		hpGroup.SetActive(true);
		transform.FindChild("UI/IsSelectedMark").gameObject.SetActive(false);
		GetComponent<Collider>().GetComponent<BoxCollider>().enabled = false;
	}
	
    /// <summary>
    /// Immediately repaints the tile for the given guardian using the same steps as UIVisibleStart,
    /// but without the init flag, the stage and empty-box guards, the sort value, and the like and
    /// selection marks. It can therefore be called again to repaint.
    /// </summary>
    public void SetGuardianInfo(GuardianInfo _info)
    {
        guardianInfo = _info;

        if (faceIcon == null)
        {
            faceIcon = transform.FindChild("UI/faceIcon").gameObject.AddComponent<UITexture>();
        }
		
		if(GlobalData.instance ==	null)															return;
        if (!GlobalData.instance.guardianLevelAttributesMap.ContainsKey(_info.lev)) return;

        if (guardianInfo.skillLev > 1)
        {
            skillLevel.text = string.Format("+{0}", guardianInfo.skillLev - 1);
        }
        else
        {
            skillLevel.text = string.Empty;
        }
        GlobalData.MonsterAttribute monsterAttribute = guardianInfo.monsterAttribute;
        GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(_info.guardianID);
        
        // The level is shown as the bare number here, while UIVisibleStart prefixes it with Lv.
        levelText.text = string.Format("{0}", _info.lev);

        if (starGradeGroup == null)
        {
            starGradeGroup = transform.FindChild("UI/StarGradeGroup").gameObject;
        }
        if (faceRect == null)
        {
            faceRect = transform.FindChild("UI/faceRect").GetComponent<UISprite>();
        }

        GHGlobal.instance.SetGuardianBoxEtcInfo(faceRect, guardianAttribute, starGradeGroup, _info.awakeLev);
        
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, _info.monsterAttribute.IconIndex, StagePropertie.AlphaTest));

        faceIcon.shader = isAlphaTestShader ? StagePropertie.AlphaTest : StagePropertie.UnlitTransparentColored;
        // For material kinds levelBg only gets the sub-icon sprite; its active state is left as it
        // is.
        if (monsterAttribute.MonsterKind == MonsterType.Enchant)
        {
            levelText.text = string.Empty;
            levelBg.spriteName = "SubIcon_Enchant";
        }
        else if (monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            levelText.text = string.Empty;
            levelBg.spriteName = "SubIcon_Evol";
        }

        if (monsterAttribute.MonsterKind != MonsterType.Enchant && monsterAttribute.MonsterKind != MonsterType.Evolution)
        {
            GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref levelBg);
        }
    }

    /// <summary>
    /// Marks a tile as a camp mercenary: the default used mark plus an IsDeployed copy whose
    /// TextMesh shows the localized label. Each call adds another copy, because this path does not
    /// go through the isDeployed field.
    /// </summary>
    public void ShowMercenary()
    {
        SetUsedMark(true);
        GameObject targetGo = (GameObject)TG.Instantiate(transform.parent.FindChild("IsDeployed").gameObject);
        targetGo.transform.parent = transform.FindChild("UI");
        targetGo.transform.localPosition = new Vector3(0, 3, -200);
        targetGo.transform.localScale = new Vector3(10, 10, 1);
        targetGo.GetComponent<TextMesh>().text = GetLoc.Get("캠프용병");
        targetGo.SetActive(true);
    }
	
	
}
