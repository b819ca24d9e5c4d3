/*
 * Drives a Unity panel that shows one owned guardian: name, level, experience bar, attack and HP,
 * active skill, equipped runes, awakening slots, a rotatable 3D preview and a favourite toggle.
 * Awake binds every widget by child path and then ClearInfo blanks the panel and deactivates it.
 * Init is a coroutine that looks the guardian up by UID, rebuilds the preview model under
 * guardianPosition and then calls InitTextInfo, keeping isSelectOK false until it finishes.
 * InitTextInfo fills the text. It multiplies base stats by parameter, rune and awakening factors
 * gathered through SetRuneIcon and SetAwakeSkillIcon, and caches the results for the skill popup
 * that MessageShowSKill opens. The Message methods switch the stat view, open or close that popup
 * and toggle the favourite flag.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Client;
using UnityEngine;
using Data;

public class MyGuardianInfoUI : MonoBehaviour
{
    /// <summary>
    /// Bound in Awake to "Stat/Skill". It is hidden for Enchant and Evolution kinds, which show no
    /// skill line.
    /// </summary>
    GameObject skillInfoBox;
    public TextMesh activeSkillTitle;
    public TextMesh activeSkillValue;
    public TextMesh attackValue;

    public UILabel exp;
    public Transform expBar;
    /// <summary>
    /// Full-length scale of the experience bar, captured in Awake. The bar's x scale is this x
    /// times the fill fraction, and the whole vector is restored at max level.
    /// </summary>
    Vector3 originalExpBarSize;
    public TextMesh guardianName;

    public TextMesh enchantPoint;
    public TextMesh hPValue;
    public TextMesh monsterTypeValue;
    public TextMesh attributeValue;
    public GameObject isBossText;
    public UILabel level;
    public UILabel Enc_Evo_;

    public UISprite guardianInfoBG;
    public UITexture textureIcon;
    public UITexture textureIconBoss;
    public UITexture textureIconBox;

    /// <summary>
    /// Passed to SetGuardianBoxEtcInfo, which receives the awakening level along with it when
    /// InitTextInfo runs.
    /// </summary>
    GameObject starGradeGroup;
    GameObject iconHelp;
    UISprite iconLike;

    /// <summary>
    /// Init assigns this only when the UID matches the attacker or sub-attacker slot; otherwise it
    /// keeps its previous value. The boss icons compare it against DefenderBoss.
    /// </summary>
    MyGuardianList.ListType listType;
    /// <summary>
    /// Set by Init. A value of 0 means no guardian is shown. MessageLikeToggle checks it against
    /// the owning list's deleteGuardianUIDs.
    /// </summary>
    public long guardianUID;

    public TextMesh needCoinTitle;
    UISprite needCoinIcon;

    public TextMesh takeExpTitle;

    GameObject statInfo;
    GameObject skillInfo;
    GameObject changeButton;

    GameObject enchantGroup;
    UILabel enchantValue;

    UITexture rune1;
    UITexture rune2;
    UITexture rune3;
    UITexture rune4;

    TextMesh notAbleAwakeningText;
    UITexture awakeSkill1;
    UITexture awakeSkill2;
    UITexture awakeSkill3;
    UITexture awakeSkill4;

    UISprite awakeSkill1lock;
    UISprite awakeSkill2lock;
    UISprite awakeSkill3lock;
    UISprite awakeSkill4lock;
    GameObject btnAwake;

    UISprite statOpenBtn;

    /// <summary>
    /// strSkillName through strType are written at the end of InitTextInfo and read only by
    /// MessageShowSKill to fill the skill popup.
    /// </summary>
    string strSkillName;
    int strAttack;
    int strHp;
    int strDefence;
    string strElement;
    string strType;
    GlobalData.MonsterAttribute monsterAttribute;
    /// <summary>
    /// Set only in Init from the selected guardian's ID. MessageShowSKill reads ActiveID from it,
    /// so that popup needs Init to have run, not just InitTextInfo.
    /// </summary>
    GlobalData.GuardianAttribute guardianCollectRateAttribute;
    /// <summary>
    /// Set only in Init from guardianInfoMap. MessageLikeToggle and MessageShowSKill dereference it
    /// without a null check.
    /// </summary>
    GuardianInfo selectGuardianInfo;

    /// <summary>
    /// Each entry is a two-int pair {rune cid, rune iLevel} added by SetRuneIcon in the order the
    /// runes were passed. The 4 is only an initial capacity. InitTextInfo clears the list before
    /// every refill and passes it to MonsterFSM.GetRuneStatus.
    /// </summary>
    List<int[]> runeIdEquipped = new List<int[]>(4);
    /// <summary>
    /// Index of the next rune slot SetRuneIcon will fill: 0 maps to rune1 and 3 maps to rune4. It
    /// advances only for nonzero rune ids.
    /// </summary>
    int runeIndex = 0;

    private bool isLikeGuardian = false;

    GameObject previewGuardian;
    public Transform guardianPosition;
    /// <summary>
    /// False while Init is rebuilding the panel and true once InitTextInfo has returned. When Init
    /// gets UID 0 it exits before restoring this, so the flag stays false.
    /// </summary>
    private bool isSelectOK = true;

    /// <summary>
    /// Tracks whether the skill popup is open. MessageShowSKill flips it, and Init resets it after
    /// closing any open popup.
    /// </summary>
    private bool isSkillInfoOn = false;

    /// <summary>
    /// Deactivation, including the one at the end of ClearInfo, destroys the instantiated preview
    /// model so it does not outlive the panel's visible state.
    /// </summary>
    void OnDisable()
    {
        if (previewGuardian)
        {
            Destroy(previewGuardian);
        }
    }

    /// <summary>
    /// Paths fetched without a null check (Stat, Stat/Skill and its labels, ExpGroup, GuardianName,
    /// Level, AwakeningGroup/BtnAwakening) must exist, or binding fails here. Every other widget is
    /// optional and stays null when its child is absent.
    /// </summary>
    void Awake()
    {
        starGradeGroup = transform.FindChild("StarGradeGroup").gameObject;
        statInfo = transform.FindChild("Stat").gameObject;
        skillInfoBox = transform.FindChild("Stat/Skill").gameObject;
        activeSkillTitle = transform.FindChild("Stat/Skill/ActiveSkillTitle").GetComponent<TextMesh>();
        activeSkillValue = transform.FindChild("Stat/Skill/ActiveSkillValue").GetComponent<TextMesh>();
        attackValue = transform.FindChild("Stat/AttackValue").GetComponent<TextMesh>();
        hPValue = transform.FindChild("Stat/HPValue").GetComponent<TextMesh>();

        if (transform.FindChild("Stat/IconHelp") != null)
            iconHelp = transform.FindChild("Stat/IconHelp").gameObject;

        var attributeValueCash = transform.FindChild("Stat/AttributeValue");

        if (attributeValueCash != null)
        {
            attributeValue = attributeValueCash.GetComponent<TextMesh>();
        }

        attributeValueCash = transform.FindChild("Stat/TypeValue");

        if (attributeValueCash != null)
        {
            monsterTypeValue = attributeValueCash.GetComponent<TextMesh>();
        }

        if (transform.FindChild("LikeSprite") != null)
            iconLike = transform.FindChild("LikeSprite").GetComponent<UISprite>();

        exp = transform.FindChild("ExpGroup/Exp").GetComponent<UILabel>();

        expBar = transform.FindChild("ExpGroup/ExpBarParent/ExpBar");

        // This must be captured before ClearInfo runs below. ClearInfo shrinks the bar's x to
        // 0.01, and the full size could not be recovered after that.
        originalExpBarSize = expBar.transform.localScale;

        guardianName = transform.FindChild("GuardianName").GetComponent<TextMesh>();

        level = transform.FindChild("Level").GetComponent<UILabel>();

        if (transform.FindChild("EnchantPoint") != null)
            enchantPoint = transform.FindChild("EnchantPoint").GetComponent<TextMesh>();

        if (transform.FindChild("isBossText") != null)
            isBossText = transform.FindChild("isBossText").gameObject;

        if (transform.FindChild("Enc_Evo_") != null)
            Enc_Evo_ = transform.FindChild("Enc_Evo_").GetComponent<UILabel>();

        if (transform.FindChild("SkillInfo") != null)
            skillInfo = transform.FindChild("SkillInfo").gameObject;

        if (transform.FindChild("TextureIcon") != null)
            textureIcon = transform.FindChild("TextureIcon").GetComponent<UITexture>();

        if (transform.FindChild("TextureIconBoss") != null)
            textureIconBoss = transform.FindChild("TextureIconBoss").GetComponent<UITexture>();

        if (transform.FindChild("TextureIconBox") != null)
            textureIconBox = transform.FindChild("TextureIconBox").GetComponent<UITexture>();

        if (transform.FindChild("ChangeButton") != null)
            changeButton = transform.FindChild("ChangeButton").gameObject;

        Transform tmp = null;

        tmp = transform.FindChild("NeedCoinTitle");

        if (tmp)
            needCoinTitle = tmp.GetComponent<TextMesh>();

        tmp = transform.FindChild("NeedCoinIcon");

        if (tmp)
            needCoinIcon = tmp.GetComponent<UISprite>();

        tmp = transform.FindChild("TakeExpTitle");

        if (tmp)
            takeExpTitle = tmp.GetComponent<TextMesh>();

        tmp = transform.FindChild("EnchantGroup");

        if (tmp)
            enchantGroup = tmp.gameObject;

        tmp = transform.FindChild("EnchantGroup/EnchantValue");

        if (tmp)
            enchantValue = tmp.GetComponent<UILabel>();

        guardianPosition = transform.Find("GuardianPosition");

        tmp = transform.FindChild("RuneGroup/Rune1");

        if (tmp)
            rune1 = tmp.GetComponent<UITexture>();

        tmp = transform.FindChild("RuneGroup/Rune2");

        if (tmp)
            rune2 = tmp.GetComponent<UITexture>();

        tmp = transform.FindChild("RuneGroup/Rune3");

        if (tmp)
            rune3 = tmp.GetComponent<UITexture>();

        tmp = transform.FindChild("RuneGroup/Rune4");

        if (tmp)
            rune4 = tmp.GetComponent<UITexture>();

        tmp = transform.FindChild("AwakeningGroup/notAbleAwakeningText");

        if (tmp)
            notAbleAwakeningText = tmp.gameObject.GetComponent<TextMesh>();

        tmp = transform.FindChild("AwakeningGroup/Awakening1/AwakeningIcon");

        // These four calls add a new UITexture to each awakening icon object, whereas the rune
        // slots fetch an existing one with GetComponent.
        if (tmp)
            awakeSkill1 = tmp.gameObject.AddComponent<UITexture>();

        tmp = transform.FindChild("AwakeningGroup/Awakening2/AwakeningIcon");

        if (tmp)
            awakeSkill2 = tmp.gameObject.AddComponent<UITexture>();

        tmp = transform.FindChild("AwakeningGroup/Awakening3/AwakeningIcon");

        if (tmp)
            awakeSkill3 = tmp.gameObject.AddComponent<UITexture>();

        tmp = transform.FindChild("AwakeningGroup/Awakening4/AwakeningIcon");

        if (tmp)
            awakeSkill4 = tmp.gameObject.AddComponent<UITexture>();

        tmp = transform.FindChild("AwakeningGroup/Awakening1/AwakeningLock");
        if (tmp)
            awakeSkill1lock = tmp.GetComponent<UISprite>();

        tmp = transform.FindChild("AwakeningGroup/Awakening2/AwakeningLock");
        if (tmp)
            awakeSkill2lock = tmp.GetComponent<UISprite>();

        tmp = transform.FindChild("AwakeningGroup/Awakening3/AwakeningLock");
        if (tmp)
            awakeSkill3lock = tmp.GetComponent<UISprite>();

        tmp = transform.FindChild("AwakeningGroup/Awakening4/AwakeningLock");
        if (tmp)
            awakeSkill4lock = tmp.GetComponent<UISprite>();

        tmp = transform.FindChild("StatOpenBtn");

        if (tmp)
            statOpenBtn = tmp.GetComponent<UISprite>();

        // This lookup is required. Init, SetAwakeSkillIcon and HideAwakeBtn all use btnAwake
        // without a null check.
        btnAwake = transform.FindChild("AwakeningGroup/BtnAwakening").gameObject;

        // The panel ends Awake blank and inactive.
        ClearInfo();
    }

    public bool Get_isSelectOK()
    {
        return isSelectOK;
    }

    /// <summary>
    /// Closes any open skill popup, resolves the guardian's data, and rebuilds the 3D preview over
    /// several frames when a GuardianPosition child exists. It then fills the text through
    /// InitTextInfo, keeping the current position. UID 0 only clears the panel.
    /// </summary>
    public IEnumerator Init(long guardianUID, Vector3 newLocalPos)
    {
        // Outside General top-menu mode the awaken button is hidden here. SetAwakeSkillIcon
        // changes it only in General mode, so it stays hidden.
        if (MenuBtnTopUI.topMenuMode != MenuBtnTopUI.TopMenuMode.General)
        {
            btnAwake.SetActive(false);
        }

        transform.localPosition = newLocalPos;
        isSelectOK = false;
        StagePropertie.RegisteUnload(this, false, null);
        isSkillInfoOn = false;

        // A popup left open for the previous guardian is closed, matching the isSkillInfoOn reset
        // just above.
        if (GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.IsInitInstance)
        {
            GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.instance.Close();
        }

        this.guardianUID = guardianUID;

        // UID 0 blanks and deactivates the panel through ClearInfo, and no lookup is attempted.
        if (guardianUID == 0)
        {
            ClearInfo();
            yield break;
        }

        selectGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID);

        guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(selectGuardianInfo.guardianID);

        monsterAttribute = selectGuardianInfo.monsterAttribute;

        if (GHGlobal.instance.userInfo.attackGuardianUID == guardianUID)
            listType = MyGuardianList.ListType.Attacker;
        else if (GHGlobal.instance.userInfo.subAttackGuardianUID == guardianUID)
            listType = MyGuardianList.ListType.SubAttacker;

        // The boss icon and box show only for the DefenderBoss list type, which this method itself
        // never assigns.
        if (transform.FindChild("TextureIconBoss") != null)
            textureIconBoss.enabled = (listType == MyGuardianList.ListType.DefenderBoss);

        if (transform.FindChild("TextureIconBox") != null)
            textureIconBox.enabled = (listType == MyGuardianList.ListType.DefenderBoss);

        // With a stat toggle button present, each Init starts with the stat block hidden and the
        // left arrow shown.
        if (statOpenBtn != null)
        {
            statOpenBtn.spriteName = "IconArrowLeft";
            statOpenBtn.enabled = true;
            statInfo.SetActive(false);
        }

        if (guardianPosition)
        {
            const float guardianScale = 75f;
            // Waits until the asset bundle named after the guardian is ready, so
            // MonsterList.LoadResource below can find the model.
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

            if (previewGuardian)
            {
                Destroy(previewGuardian);
            }

            // Children are copied to an array first and then destroyed in a second pass. Unity's
            // Destroy takes effect at the end of the frame, so the following yield lets the old
            // models go before the new one is parented.
            yield return null;
            int childCount = guardianPosition.childCount;
            Transform[] _child = new Transform[childCount];

            for (int i = 0; i < childCount; i++)
            {
                _child[i] = guardianPosition.GetChild(i);
            }

            for (int i = 0; i < _child.Length; i++)
            {
                if (_child[i] != null)
                {
                    Destroy(_child[i].gameObject);
                }
            }

            yield return null;

            previewGuardian = MonsterList.LoadResource(monsterAttribute.GuardianName, Vector3.zero) as GameObject;
            // The collider is turned off so the preview does not block or receive physics and
            // raycast hits in the UI.
            previewGuardian.GetComponent<Collider>().enabled = false;

            RotateByDrag rotateByDrag = previewGuardian.AddComponent<RotateByDrag>();

            // The drag-rotation camera depends on which list hosts the panel. Any other list type
            // leaves uiCamera unset.
            if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.Stage
            || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
            {
                rotateByDrag.uiCamera = GameObject.Find("MenuContentsUI/Camera").GetComponent<Camera>();
            }
            else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
            {
                rotateByDrag.uiCamera = GameObject.Find("MenuAttackMonsterPopUpUI/Camera").GetComponent<Camera>();
            }

            SkinnedMeshRenderer skinnedMeshRenderer = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
            GHGlobal.LoadBigTexture(skinnedMeshRenderer);

            MonsterFSM monsterFSM = previewGuardian.GetComponent<MonsterFSM>();
            Vector3 originalScale = previewGuardian.transform.localScale;
            Animation m_bip = previewGuardian.GetComponentInChildren<Animation>();
            previewGuardian.transform.parent = guardianPosition;
            // Example: a prefab scale of (1,1,1) with viewScale 0.8 gives a preview scale of
            // (60,60,60), that is 1 × 75 × 0.8 on each axis.
            previewGuardian.transform.localScale = originalScale * guardianScale * monsterFSM.viewScale;
            previewGuardian.transform.localPosition = Vector3.zero;
            // The model is turned 180 degrees plus its own viewAngle about Y, and
            // NGUITools.SetLayer then moves it and its children onto this panel's layer.
            previewGuardian.transform.localRotation = Quaternion.Euler(0, 180f + monsterFSM.viewAngle, 0);
            NGUITools.SetLayer(previewGuardian, gameObject.layer);

            // The defense idle clip is preferred when the model has one, and plain idle is used
            // otherwise.
            if (m_bip.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
                m_bip.Play(AniKind.monster_defenseIdle);
            else
                m_bip.Play(AniKind.idle);
            // The gameplay components are removed only after viewScale and viewAngle have been
            // read from MonsterFSM above. The preview then keeps just its mesh, animation and drag
            // rotation.
            Destroy(previewGuardian.GetComponent<MonsterFSM>());
            Destroy(previewGuardian.GetComponent<AudioSource>());
            Destroy(previewGuardian.GetComponent<NavMeshAgent>());
            Destroy(previewGuardian.GetComponent<Rigidbody>());
        }

        // Passes the guardian's itemUID as InitTextInfo's UID argument, and the current
        // localPosition so the panel does not move.
        InitTextInfo(selectGuardianInfo.itemUID, selectGuardianInfo.guardianID, (int)selectGuardianInfo.lev, selectGuardianInfo.skillLev, selectGuardianInfo.awakeLev, (int)selectGuardianInfo.exp, false, transform.localPosition);

        isSelectOK = true;
    }

    /// <summary>
    /// Can be called without Init. If the UID is not in guardianInfoMap, a temporary GuardianInfo
    /// with UID 0 is built from the given ID and levels. Stats are base values from MonsterFSM
    /// times the parameter, rune and awakening multipliers, truncated to int. The guardianUID
    /// parameter here shadows the field of the same name.
    /// </summary>
    public void InitTextInfo(long guardianUID, int guardianID, int guardianLevel, int guardianSkillLevel, int _guardianAwakeLevel, int guardianExp, bool hideChangeButton, Vector3 newLocalPos)
    {
        transform.localPosition = newLocalPos;

        Data.GuardianParameter tmpGuardianParameter = null;

        // Neutral multipliers. A matching GuardianParameter replaces one of them.
        float plusHP = 1f;
        float plusAttack = 1f;

        // A parameter of m_Type 0 sets the attack multiplier and m_Type 1 sets the HP multiplier.
        // Example: m_Type 0 with m_Value 1.5 makes plusAttack 1.5. m_Type 2 is used only by
        // MessageShowSKill as a cooldown percentage.
        tmpGuardianParameter = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == guardianID);

        if (tmpGuardianParameter != null)
        {
            if (enchantGroup)
            {
                enchantGroup.SetActive(true);
                // The enchant group gets a small upward punch animation on every refresh that
                // finds a parameter.
                iTween.PunchPosition(enchantGroup, new Vector3(0, 0.1f, 0), 0.5f, false);

                enchantValue.text = GHGlobal.instance.GuardianEnchantValue(tmpGuardianParameter);
            }

            if (tmpGuardianParameter.m_Type == 0)
            {
                plusAttack = tmpGuardianParameter.m_Value;
            }
            else if (tmpGuardianParameter.m_Type == 1)
            {
                plusHP = tmpGuardianParameter.m_Value;
            }
        }
        else if (enchantGroup)
        {
            enchantGroup.SetActive(false);
        }

        // One colour, chosen from the skill level, tints the attack, HP, skill level and enchant
        // point text.
        string color = StringConverter.ConvertStatColor(guardianSkillLevel);

        if (skillInfo != null)
            skillInfo.SetActive(false);

        if (changeButton != null)
            changeButton.SetActive(!hideChangeButton);

        GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
        GuardianInfo _guardianInfo = null;

        // A guardian found in the map brings its stored runes and awakening level. The fallback
        // object is built only from the arguments.
        if (GHGlobal.instance.guardianInfoMap.ContainsUID(guardianUID))
        {
            _guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID);
        }
        else
        {
            _guardianInfo = new GuardianInfo(0, guardianID, guardianLevel, guardianSkillLevel, _guardianAwakeLevel);
        }

        GHGlobal.instance.SetGuardianBoxEtcInfo(null, guardianAttribute, starGradeGroup, _guardianInfo.awakeLev, 11.5f);

        GlobalData.MonsterAttribute monsterAttribute = _guardianInfo.monsterAttribute;

        // All rune slots are hidden and the equipped list is emptied before the four rune ids are
        // replayed. Zero ids are skipped without advancing the slot, so runes pack left. For
        // example, runeEid1 = 0 with runeEid2 nonzero shows that rune in rune1.
        if (rune1)
            rune1.enabled = false;

        if (rune2)
            rune2.enabled = false;

        if (rune3)
            rune3.enabled = false;

        if (rune4)
            rune4.enabled = false;

        runeIndex = 0;
        runeIdEquipped.Clear();

        SetRuneIcon(_guardianInfo.runeEid1);
        SetRuneIcon(_guardianInfo.runeEid2);
        SetRuneIcon(_guardianInfo.runeEid3);
        SetRuneIcon(_guardianInfo.runeEid4);

        // The rune bonuses are added to 1, so a runeBaseAttack of 0.25 multiplies attack by 1.25.
        MonsterFSM.MonsterRuneStatus monsterRuneStatus =
            MonsterFSM.GetRuneStatus(runeIdEquipped);

        // plusAttackSpeed is what SetAwakeSkillIcon receives as _plusAttack, so awakening attack
        // bonuses reach _attack through it. plusHP2 carries the awakening HP bonus, and plusDef
        // carries the defence bonus.
        float plusAttackSpeed = 1f;
        float plusDef = 1f;
        float plusHP2 = 1f;

        SetAwakeSkillIcon(_guardianInfo, ref plusAttackSpeed, ref plusDef, ref plusHP2);

        int guardianLevelInt = (int)_guardianInfo.lev;

        // Looked up with the guardianLevel argument, while the level label below uses
        // _guardianInfo.lev.
        GlobalData.GuardianLevelAttribute guardianLevelAttribute =
            GlobalData.instance.guardianLevelAttributesMap[guardianLevel];

        int _defence = (int)(monsterAttribute.Defense * plusDef);

        // Example: a base damage of 1000, plusAttack 1.5, runeBaseAttack 0.25 and an awakening
        // factor of 1.5 give 1000 × 1.5 × 1.25 × 1.5 = 2812.5, which the int cast truncates to
        // 2812.
        int _attack = (int)(
            MonsterFSM.SetAttackDamege(monsterAttribute, guardianLevelAttribute, guardianSkillLevel) *
            plusAttack * (1 + monsterRuneStatus.runeBaseAttack) * plusAttackSpeed);

        int _hp = (int)(
            MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, guardianLevelAttribute, guardianSkillLevel) *
            plusHP * (1 + monsterRuneStatus.runeBaseHP) * plusHP2);

        activeSkillTitle.text = GetLoc.Get("스킬");

        Dictionary<int, GlobalData.GuardianSkillAttribute> srcGuardianActiveSkillAttribute =
            GlobalData.instance.guardianActiveSkillAttributeMap;

        // The skill name is empty when the guardian's ActiveID has no entry in the skill table.
        string skillName = (srcGuardianActiveSkillAttribute.ContainsKey(guardianAttribute.ActiveID))
            ? srcGuardianActiveSkillAttribute[guardianAttribute.ActiveID].SkillName
            : String.Empty;

        if (monsterAttribute.MonsterKind == MonsterType.Enchant || monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            // 강화, 진화몬스터는 스텟을 가지지 않는다
            skillInfoBox.SetActive(false);

            // Attack, HP and attribute are shown as "???" for these kinds, but the values computed
            // above are still cached for the popup at the end.
            attackValue.text = "???";
            hPValue.text = "???";

            if (attributeValue){
                attributeValue.text = "???";
            }
            activeSkillValue.text = string.Empty;

            if (monsterTypeValue)
            {
                monsterTypeValue.text = GetLoc.Get(StringConverter.MosnterTypeToString(monsterAttribute.MonsterKind));
            }
        }
        else
        {
            skillInfoBox.SetActive(true);

            // "{1:n0}" prints the integer with group separators and no decimals, following the
            // current culture, inside a colour tag.
            attackValue.text = String.Format("<color={0}>{1:n0}</color>", color, _attack);
            hPValue.text = String.Format("<color={0}>{1:n0}</color>", color, _hp);

            if (attributeValue)
            {
                attributeValue.text = StringConverter.ConvertRuneAttribute(guardianAttribute.AttributeType, false, true);
            }

            if (monsterTypeValue)
            {
                monsterTypeValue.text = GetLoc.Get(StringConverter.MosnterTypeToString(monsterAttribute.MonsterKind));
            }

            activeSkillValue.text = String.Format("{0} <color={1}>Lv.{2}</color>", GetLoc.Get(skillName), color, _guardianInfo.skillLev);
        }

        // The fill never drops below 1 percent. Example: 3 of 1000 exp gives 0.003, which is
        // raised to 0.01, while 250 of 1000 gives 0.25 of the original width. Zero exp or a zero
        // NextExp keeps 0.01 and avoids dividing by zero.
        float expPercent = 0.01f;

        // At the level cap the label reads MAX and the bar returns to full size. Otherwise the
        // label shows the guardianExp argument against the info's NextExp.
        if (_guardianInfo.lev == guardianAttribute.MaxLV)
        {
            exp.text = String.Format("MAX");
            expBar.localScale = originalExpBarSize;
        }
        else
        {
            exp.text = String.Format("{0} / {1}", guardianExp, _guardianInfo.NextExp);

            if (guardianExp != 0 && _guardianInfo.NextExp != 0)
            {
                expPercent = (float)guardianExp / (float)_guardianInfo.NextExp;

                if (expPercent < 0.01f)
                {
                    expPercent = 0.01f;
                }
            }

            expBar.localScale = new Vector3(expPercent * originalExpBarSize.x, originalExpBarSize.y, originalExpBarSize.z);
        }

        guardianName.text = GetLoc.Get(monsterAttribute.Name);

        // Skill level 1 shows no enchant point, and skill level 4 shows "+3" in the stat colour.
        if (transform.FindChild("EnchantPoint") != null)
        {
            if (_guardianInfo.skillLev > 1)
            {
                enchantPoint.text = String.Format("<color={0}>+{1}</color>", color, _guardianInfo.skillLev - 1);
            }
            else
            {
                enchantPoint.text = String.Empty;
            }
        }

        // Material kinds always show MAX as their level, with a bracketed material label when
        // Enc_Evo_ exists. Other kinds clear that label.
        if (monsterAttribute.MonsterKind == MonsterType.Enchant || monsterAttribute.MonsterKind == MonsterType.Evolution)
        {
            level.text = String.Format("MAX");

            if (monsterAttribute.MonsterKind == MonsterType.Enchant)
            {
                if (Enc_Evo_ != null)
                {
                    Enc_Evo_.text = String.Format("[{0}]", GetLoc.Get("강화재료"));
                }
            }
            else if (monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                if (Enc_Evo_ != null)
                {
                    Enc_Evo_.text = String.Format("[{0}]", GetLoc.Get("진화재료"));
                }
            }
        }
        else
        {
            level.text = String.Format("Lv {0}", guardianLevelInt);

            if (Enc_Evo_ != null)
            {
                Enc_Evo_.text = String.Empty;
            }
        }

        // The icon load runs as a coroutine on BundleManager rather than on this panel, so
        // deactivating the panel does not stop it.
        if (transform.FindChild("TextureIcon") != null)
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(textureIcon, monsterAttribute.IconIndex, StagePropertie.AlphaTest, false));

        // 수호몬 도움말은 항상 보이도록 한다
        if (iconHelp != null)
            iconHelp.SetActive(true);

        if (iconLike != null)
        {
            // The favourite state is read from the guardianUID passed in here.
            isLikeGuardian = GHGlobal.instance.likeGuardianList.Contains(guardianUID);

            if (isLikeGuardian)
            {
                iconLike.spriteName = "iconLikeOn";
            }
            else
            {
                iconLike.spriteName = "iconLikeOff";
            }
        }

        // Inspector의 Attack Value,Hp Value옆 [?]버튼 눌렀을 때 팝업에 활용
        strSkillName = GetLoc.Get(skillName);
        // These copies feed MessageShowSKill's popup. The element and type strings are computed
        // here even when the labels show "???".
        strAttack = _attack;
        strHp = _hp;
        strDefence = _defence;
        strElement = StringConverter.ConvertRuneAttribute(guardianAttribute.AttributeType, false, true);
        strType = GetLoc.Get(StringConverter.MosnterTypeToString(monsterAttribute.MonsterKind));
    }

    /// <summary>
    /// Resets all four awakening slots to hidden and locked. It then shows one slot frame per
    /// MaxAwakeCount, fills icons for the awakening levels reached, adds matching stat bonuses into
    /// the ref multipliers and finally raises each multiplier to at least 1.
    /// </summary>
    void SetAwakeSkillIcon(GuardianInfo _guardianInfo, ref float _plusAttack, ref float _plusDef, ref float _plusHP)
    {
        // If any slot widget or the text is missing, the method returns before touching the
        // multipliers, so they stay at whatever the caller passed.
        if (awakeSkill1 == null || awakeSkill2 == null || awakeSkill3 == null || awakeSkill4 == null
            || awakeSkill1lock == null || awakeSkill2lock == null || awakeSkill3lock == null || awakeSkill4lock == null
            || notAbleAwakeningText == null)
        {
            return;
        }

        notAbleAwakeningText.gameObject.SetActive(true);
        awakeSkill1.transform.parent.gameObject.SetActive(false);
        awakeSkill2.transform.parent.gameObject.SetActive(false);
        awakeSkill3.transform.parent.gameObject.SetActive(false);
        awakeSkill4.transform.parent.gameObject.SetActive(false);

        awakeSkill1.enabled = false;
        awakeSkill2.enabled = false;
        awakeSkill3.enabled = false;
        awakeSkill4.enabled = false;

        awakeSkill1.gameObject.SetActive(false);
        awakeSkill2.gameObject.SetActive(false);
        awakeSkill3.gameObject.SetActive(false);
        awakeSkill4.gameObject.SetActive(false);

        awakeSkill1lock.enabled = true;
        awakeSkill2lock.enabled = true;
        awakeSkill3lock.enabled = true;
        awakeSkill4lock.enabled = true;

        // With no info, the slots stay in the reset state and no bonus is applied.
        if (_guardianInfo == null)
        {
            return;
        }

        int awakeLev = _guardianInfo.awakeLev;
        int _guardianID = _guardianInfo.guardianID;

        int maxAwakeCount = 0;

        GlobalData.GuardianAttribute attribute =
            GlobalData.GetGuardianAttributeByGuardianID(_guardianID);

        List<GlobalData.AwakeningName> awakeningSkillNames = new List<GlobalData.AwakeningName>(awakeLev);
        List<int> awakeningSlotIndex = new List<int>(awakeLev);

        GlobalData.AwakeningAttribute awakeningAttribute =
        GlobalData.instance.GetAwakeningAttribute(_guardianID);

        maxAwakeCount = attribute.MaxAwakeCount;

        // The awaken button's visibility is decided here only in General top-menu mode, and it is
        // shown only for guardians that can awaken at least once.
        if (MenuBtnTopUI.topMenuMode == MenuBtnTopUI.TopMenuMode.General)
        {
            if (maxAwakeCount < 1)
            {
                btnAwake.SetActive(false);
            }
            else
            {
                btnAwake.SetActive(true);
            }
        }

        // isImpossibleAwake becomes true as soon as one slot frame is shown, and then the "not
        // able" text is hidden. With MaxAwakeCount 0 the text stays.
        bool isImpossibleAwake = false;

        if (maxAwakeCount >= 1)
        {
            awakeSkill1.transform.parent.gameObject.SetActive(true);
            isImpossibleAwake = true;
        }

        if (maxAwakeCount >= 2)
        {
            awakeSkill2.transform.parent.gameObject.SetActive(true);
            isImpossibleAwake = true;
        }

        if (maxAwakeCount >= 3)
        {
            awakeSkill3.transform.parent.gameObject.SetActive(true);
            isImpossibleAwake = true;
        }

        if (maxAwakeCount >= 4)
        {
            awakeSkill4.transform.parent.gameObject.SetActive(true);
            isImpossibleAwake = true;
        }

        if (isImpossibleAwake)
        {
            notAbleAwakeningText.gameObject.SetActive(false);
        }

        // Without an awakening table entry, the slot frames stay visible but locked, and the
        // multipliers are not changed.
        if (awakeningAttribute == null)
        {
            return;
        }

        // Each reached awakening level contributes its name and slot index in order. For example,
        // awakeLev 2 adds Awake1 and Awake2 with Awake1Index and Awake2Index.
        if (awakeLev >= 1)
        {
            awakeningSkillNames.Add(awakeningAttribute.Awake1);
            awakeningSlotIndex.Add(awakeningAttribute.Awake1Index);
        }

        if (awakeLev >= 2)
        {
            awakeningSkillNames.Add(awakeningAttribute.Awake2);
            awakeningSlotIndex.Add(awakeningAttribute.Awake2Index);
        }

        if (awakeLev >= 3)
        {
            awakeningSkillNames.Add(awakeningAttribute.Awake3);
            awakeningSlotIndex.Add(awakeningAttribute.Awake3Index);
        }

        if (awakeLev == 4)
        {
            awakeningSkillNames.Add(awakeningAttribute.Awake4);
            awakeningSlotIndex.Add(awakeningAttribute.Awake4Index);
        }

        // Entry i goes to slot i + 1. Its slot index selects the row of the awakening value table
        // and is passed to the icon's info. An entry is skipped when its name is missing from the
        // table or the slot has no AwakeningIconInfo.
        for (int i = 0; i < awakeningSkillNames.Count; i++)
        {
            AwakeningIconInfo _info = null;
            UITexture _tex = null;
            UISprite _lock = null;
            switch (i)
            {
                case 0:
                    _info = awakeSkill1.GetComponent<AwakeningIconInfo>();
                    _tex = awakeSkill1;
                    _lock = awakeSkill1lock;
                    break;
                case 1:
                    _info = awakeSkill2.GetComponent<AwakeningIconInfo>();
                    _tex = awakeSkill2;
                    _lock = awakeSkill2lock;
                    break;
                case 2:
                    _info = awakeSkill3.GetComponent<AwakeningIconInfo>();
                    _tex = awakeSkill3;
                    _lock = awakeSkill3lock;
                    break;
                case 3:
                    _info = awakeSkill4.GetComponent<AwakeningIconInfo>();
                    _tex = awakeSkill4;
                    _lock = awakeSkill4lock;
                    break;
            }

            GlobalData.AwakeningName _name = awakeningSkillNames[i];
            int _levelTimer = awakeningSlotIndex[i];

            if (!GlobalData.instance.awakeningValueAttributeMap.ContainsKey(_name))
            {
                continue;
            }

            if (_tex == null)
            {
                continue;
            }

            if (_info == null)
            {
                continue;
            }

            _info.SetInfo(GlobalData.instance.awakeningValueAttributeMap[_name][_levelTimer], _levelTimer);
            _tex.gameObject.SetActive(true);

            // The icon texture loads asynchronously, and the lock sprite for that slot is hidden
            // right away.
            if (awakeLev > i)
            {
                StartCoroutine(AwakeningIconLoad(_tex, GlobalData.instance.awakeningValueAttributeMap[_name][_levelTimer].AwakeIcon));
                _lock.enabled = false;
            }
        }

        // 어웨이크닝에 의한 몬스터 버프
        Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue> awakeStatus =
            MonsterFSM.GetAwakeningStatus(awakeningSkillNames, awakeningSlotIndex);

        foreach (KeyValuePair<GlobalData.AwakeningName, GlobalData.AwakeningValue> dic in awakeStatus)
        {
            GlobalData.AwakeningName key = dic.Key;
            float value = awakeStatus[key].Value1;
			
			switch(key)
			{
				case GlobalData.AwakeningName.None:
					break;
				case GlobalData.AwakeningName.increase_MaxHP:
					_plusHP += value;
					break;
				case GlobalData.AwakeningName.increase_AttackPoint:
					_plusAttack += value;
					break;
				case GlobalData.AwakeningName.increase_DefencePoint:
					_plusDef += value;
					break;
			}
        }

        // Each multiplier is raised back to 1 at least, so a net negative bonus such as -0.2,
        // which would give 0.8, cannot lower stats below base.
        if (_plusHP < 1f)
        {
            _plusHP = 1f;
        }

        if (_plusAttack < 1f)
        {
            _plusAttack = 1f;
        }

        if (_plusDef < 1f)
        {
            _plusDef = 1f;
        }
    }

    /// <summary>
    /// Waits for the icon's bundle and then starts the texture load on BundleManager without
    /// waiting for it to finish. The texture is enabled at once, so it may show before the image
    /// arrives.
    /// </summary>
    IEnumerator AwakeningIconLoad(UITexture _tex, string _iconName)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_iconName));
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_tex, _iconName, StagePropertie.AlphaTest, false));
        if (!_tex.enabled)
        {
            _tex.enabled = true;
        }
    }

    /// <summary>
    /// Rune id 0 means an empty slot and returns without advancing runeIndex. For any other id the
    /// rune is looked up in the inventory map, its icon and RuneIconInfo are set on the next free
    /// slot, and its {cid, iLevel} pair is appended for the stat calculation. Past the fourth slot
    /// no texture is set, but the pair is still appended.
    /// </summary>
    void SetRuneIcon(long runeEid)
    {
        if (runeEid == 0)
        {
            return;
        }

        UITexture _runeTexture = null;

        if (runeIndex == 0)
            _runeTexture = rune1;
        else if (runeIndex == 1)
            _runeTexture = rune2;
        else if (runeIndex == 2)
            _runeTexture = rune3;
        else if (runeIndex == 3)
            _runeTexture = rune4;

        // The slot texture is enabled before the inventory lookups, so it becomes visible even if
        // a lookup below fails.
        if (_runeTexture)
            _runeTexture.enabled = true;

        DATA_RUNE_INFO runeInfo =
            GHGlobal.inventoryRuneUIDMap[runeEid];

        var initInfo = GlobalData.instance.runeInfoAttributeMap[runeInfo.cid];

        if (_runeTexture)
        {
            _runeTexture.mainTexture = TG.GetIcon(initInfo.IconIndex);
            _runeTexture.shader = StagePropertie.AlphaTest;
            _runeTexture.gameObject.GetComponent<RuneIconInfo>().RuneInfo = runeInfo;
        }

        runeIndex++;

        int[] id = new int[2];
        id[0] = GHGlobal.inventoryRuneUIDMap[runeEid].cid;
        id[1] = GHGlobal.inventoryRuneUIDMap[runeEid].iLevel;

        runeIdEquipped.Add(id);
    }

    void SetStarGrade(int starGrade)
    {
    }

    /// <summary>
    /// Blanks every text field, shrinks the experience bar to its minimum and hides the optional
    /// extras. It then deactivates the panel, which runs OnDisable and destroys any preview model.
    /// The fields it uses without checks come from Awake's required lookups.
    /// </summary>
    void ClearInfo()
    {
        activeSkillValue.text = String.Empty;

        if (iconHelp != null)
            iconHelp.SetActive(false);

        if (iconLike != null)
            iconLike.spriteName = "iconLikeOff";

        attackValue.text = String.Empty;

        exp.text = string.Empty;
        // This sets an absolute x scale of 0.01, not a fraction of originalExpBarSize.
        SetLocalScaleX(expBar, 0.01f);

        guardianName.text = String.Empty;

        hPValue.text = String.Empty;

        if (transform.FindChild("isBossText") != null)
            isBossText.SetActive(false);

        level.text = String.Empty;

        if (needCoinTitle)
            needCoinTitle.gameObject.SetActive(false);

        if (needCoinIcon)
            needCoinIcon.gameObject.SetActive(false);

        if (takeExpTitle)
            takeExpTitle.gameObject.SetActive(false);

        // The enchant group is left active here, and InitTextInfo hides it again when no parameter
        // matches.
        if (enchantGroup)
            enchantGroup.SetActive(true);

        if (rune1)
            rune1.enabled = false;

        if (rune2)
            rune2.enabled = false;

        if (rune3)
            rune3.enabled = false;

        if (rune4)
            rune4.enabled = false;

        // Deactivating an active object runs OnDisable, which removes the preview model.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clamps the requested x into the range [0.01, 1] and keeps y and z. Example: 1.5 becomes 1
    /// and 0 becomes 0.01.
    /// </summary>
    void SetLocalScaleX(Transform srcTranform, float xScale)
    {
        Vector3 temp = srcTranform.localScale;

        if (xScale > 1f)
        {
            xScale = 1f;
        }
        else if (xScale < 0.01f)
        {
            xScale = 0.01f;
        }

        temp.x = xScale;
        srcTranform.localScale = temp;
    }

    /// <summary>
    /// Shows the stat block again with a short grow animation from 0.8 toward full scale over 0.2
    /// seconds, and hides the skill info object.
    /// </summary>
    void MessageShowStat()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("스탯정보로 되돌아간다.");
        }

        statInfo.SetActive(true);

        statInfo.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        iTween.ScaleTo(statInfo, new Vector2(1, 1), 0.2f, true);

        if (skillInfo != null)
            skillInfo.SetActive(false);
    }

    /// <summary>
    /// Toggles the favourite state for selectGuardianInfo.itemUID. It does nothing when guardianUID
    /// is in the active list's deleteGuardianUIDs. The new state is saved, and the owning list's
    /// like icon is updated to match.
    /// </summary>
    private void MessageLikeToggle()
    {
        // The current state is read from the saved favourites before any early return, so the
        // toggle always starts from the persisted value.
        bool isLike = GHGlobal.instance.likeGuardianList.Contains(selectGuardianInfo.itemUID);
        //				회수 몬스터는 like 이벤트 무시 
        if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.Stage
        || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
        {
            if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.deleteGuardianUIDs.Contains(guardianUID))
                return;
        }
        else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
        {
            if (GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.deleteGuardianUIDs.Contains(guardianUID))
                return;
        }

        if (!isLike)
        {
            isLike = true;

            // The Contains check keeps a UID from being added twice.
            if (!GHGlobal.instance.likeGuardianList.Contains(selectGuardianInfo.itemUID))
            {
                GHGlobal.instance.likeGuardianList.Add(selectGuardianInfo.itemUID);
            }

            iconLike.spriteName = "iconLikeOn";

            if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.Stage
            || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
            {
                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetLikeIcon(true);
            }
            else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
            {
                GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetLikeIcon(true);
            }
        }
        else
        {
            isLike = false;

            GHGlobal.instance.likeGuardianList.Remove(selectGuardianInfo.itemUID);

            if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.Stage
            || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
            {
                GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetLikeIcon(false);
            }
            else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
            {
                GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetLikeIcon(false);
            }

            iconLike.spriteName = "iconLikeOff";
        }

        // Both branches reach this point, so every toggle persists the list, and the owning list
        // then gets the final state.
        GHGlobal.instance.likeGuardianList.Save();

        if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.Stage
        || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.SetLikeIcon(isLike);
        }
        else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
        {
            GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>.instance.SetLikeIcon(isLike);
        }
    }

    public void SetisSkillInfoOn(bool _is)
    {
        isSkillInfoOn = _is;
    }

    public bool GetisSkillInfoOn()
    {
        return isSkillInfoOn;
    }

    /// <summary>
    /// Opens the skill popup when it is closed, and closes it otherwise. Cooldown is (CoolTime −
    /// (skillLev − 1) × ReduceCoolTime) × coolTimeDelta. Example: CoolTime 20, ReduceCoolTime 1,
    /// skillLev 5 and an m_Type 2 parameter of 10 give (20 − 4) × 0.9 = 14.4, passed as 14.
    /// </summary>
    private void MessageShowSKill()
    {
        if (!isSkillInfoOn)
        {
            Data.GuardianParameter gp = null;
            gp = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == selectGuardianInfo.guardianID);

            isSkillInfoOn = true;
            float coolTimeDelta = 1f;   // 강화몬, 진화몬에 의해 추가되는 값

            // An m_Type 2 parameter is read as a percentage cut, so m_Value 10 gives a factor of
            // 0.9.
            if (gp != null && gp.m_Type == 2)
            {
                coolTimeDelta = 1f - gp.m_Value * 0.01f;
            }

            Dictionary<int, GlobalData.GuardianSkillAttribute> srcGuardianActiveSkillAttribute2 =
                GlobalData.instance.guardianActiveSkillAttributeMap;

            // Explain, CoolTime and ReduceCoolTime fall back to an empty string and zeros when the
            // ActiveID has no table entry.
            string skillExplain = (srcGuardianActiveSkillAttribute2.ContainsKey(guardianCollectRateAttribute.ActiveID)) ?
                srcGuardianActiveSkillAttribute2[guardianCollectRateAttribute.ActiveID].Explain : string.Empty;

            float skillCoolTime = (srcGuardianActiveSkillAttribute2.ContainsKey(guardianCollectRateAttribute.ActiveID)) ?
                srcGuardianActiveSkillAttribute2[guardianCollectRateAttribute.ActiveID].CoolTime : 0f;

            float reduce_CoolTime = (srcGuardianActiveSkillAttribute2.ContainsKey(guardianCollectRateAttribute.ActiveID)) ?
                srcGuardianActiveSkillAttribute2[guardianCollectRateAttribute.ActiveID].ReduceCoolTime : 0f;

            float _coolTime = (skillCoolTime - (selectGuardianInfo.skillLev - 1) * reduce_CoolTime) * coolTimeDelta;

            GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.instance.SkillSet(selectGuardianInfo.skillLev, (int)_coolTime, GetLoc.Get(skillExplain), strAttack, strHp, strDefence, strElement, strType, strSkillName, -323f, -187f);

            // This method is handed to the popup as its close callback. Calling it while
            // isSkillInfoOn is true takes the else branch, which clears the flag, closes the popup
            // and shows statOpenBtn again.
            GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.instance.SetfnClose(MessageShowSKill);
            statOpenBtn.enabled = false;
        }
        else
        {
            isSkillInfoOn = false;
            GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.instance.Close();

            statOpenBtn.enabled = true;
        }
    }

    /// <summary>
    /// The awaken button is hidden only while the panel is active in the hierarchy. Otherwise the
    /// call does nothing.
    /// </summary>
    public void HideAwakeBtn()
    {
        if (gameObject.activeInHierarchy)
        {
            btnAwake.SetActive(false);
        }
    }
}
