/*
 * Shows the result of a rune enchant: the icon, old and new level, experience toward the next
 * level with a gauge, and the main stat before and after, plus any option lines. Init looks up the
 * child widgets on first use, then ShowInfo fills them from the rune's attribute record and starts
 * a coroutine that loads an effect and attaches it. Enabling the object pushes a closer entry
 * whose callback is MessageClose, and disabling removes it by the same instance id. MessageClose
 * chooses how to close by whether the rune shown last reached the level cap.
 */
using UnityEngine;
using System.Collections;

public class RuneEnchantResultAttribute : GHSingletonAttribute
{
    public RuneEnchantResultAttribute()
    {
    }

    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "RuneEnchantResult"; }
    }
}

public class RuneEnchantResult : GHSingleton<RuneEnchantResult, RuneEnchantResultAttribute>
{
    // Prefabs
    private UITexture runeIcon;
    private UILabel beforeLevel;
    private UILabel afterLevel;
    private UILabel exp;
    private UISprite expGauge;
    /// <summary>
    /// Full gauge scale, captured once in SettingPrefabs; each gauge width is computed from it, so
    /// earlier shrinking never compounds.
    /// </summary>
    private Vector3 expGaugeOrigianlSize;
    private TextMesh statName;
    private TextMesh statValueBefore;
    private TextMesh statValueAfter;
    private GameObject getEffectGo;

    private bool isSettingPrefabs = false;
    /// <summary>
    /// Set by ShowInfo and read by MessageClose to choose how the dialog closes.
    /// </summary>
    private bool isMaxLevel = false;

    private int runeMaxLevel = 10;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        // The closer is keyed by this object's instance id so OnDisable removes the same entry;
        // its closeFn sends a close request to MessageClose.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void SettingPrefabs()
    {
        runeIcon = transform.FindChild("IconGroup/Icon").GetComponent<UITexture>();
        transform.FindChild("IconGroup/IconBox").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
        beforeLevel = transform.FindChild("StatGroup/BeforeLevel").GetComponent<UILabel>();
        afterLevel = transform.FindChild("StatGroup/AfterLevel").GetComponent<UILabel>();
        exp = transform.FindChild("StatGroup/ExpGroup/Exp").GetComponent<UILabel>();
        expGauge = transform.FindChild("StatGroup/ExpGroup/ExpGauge").GetComponent<UISprite>();
        expGaugeOrigianlSize = expGauge.transform.localScale;
        statName = transform.FindChild("StatGroup/StatName").GetComponent<TextMesh>();
        statValueBefore = transform.FindChild("StatGroup/StatValueBefore").GetComponent<TextMesh>();
        statValueAfter = transform.FindChild("StatGroup/StatValueAfter").GetComponent<TextMesh>();
    }

    /// <summary>
    /// runeItem holds the state after the enchant and previousLevel the level before it.
    /// </summary>
    public void Init(DATA_RUNE_INFO runeItem, int previousLevel)
    {
        if (isSettingPrefabs == false)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        StagePropertie.RegisteUnload(this);

        ShowInfo(runeItem, previousLevel);
    }

    void ShowInfo(DATA_RUNE_INFO runeItem, int previousLevel)
    {
        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeItem.cid];

        // runeIcon
        runeIcon.mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);

        // level
        beforeLevel.text = string.Format("Lv {0}", previousLevel);
        afterLevel.text = string.Format("Lv {0}", runeItem.iLevel);

        // exp & expGauge
        int nextExp = StringConverter.ConvertRuneNextExp(runeInfoAttribute.RuneGrade, runeItem.iLevel);
        // Only a level exactly equal to runeMaxLevel shows Max and a full gauge; any other level
        // shows exp against the requirement for that level.
        if (runeItem.iLevel != runeMaxLevel)
        {
            isMaxLevel = false;
            exp.text = string.Format("{0} / {1}", runeItem.iExp, nextExp);

            // expSize is the full width when iExp is at least 1 and 0 when iExp is 0, so the final
            // width is full width times iExp / nextExp: width 200, iExp 30, nextExp 120 gives
            // 6000, clamped to 200, then 200 * 30 / 120 = 50.
            float expSize = expGaugeOrigianlSize.x * runeItem.iExp;
            if (expSize > expGaugeOrigianlSize.x)
            {
                expSize = expGaugeOrigianlSize.x;
            }
            expGauge.transform.localScale = new Vector3(expSize * runeItem.iExp / nextExp, expGaugeOrigianlSize.y,
                expGaugeOrigianlSize.z);
        }
        else
        {
            isMaxLevel = true;
            exp.text = "Max";
            expGauge.transform.localScale = new Vector3(expGaugeOrigianlSize.x, expGaugeOrigianlSize.y,
                expGaugeOrigianlSize.z);
        }
        
        statName.text = StringConverter.ConvertRuneStatus(runeInfoAttribute.RuneStatusType);

        // The ability ratio is scaled by 100 and printed with no decimals, so 0.153 shows as 15%.
        statValueBefore.text = string.Format("{0:n0}%",
            StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade, runeInfoAttribute.RuneStatusType,
                previousLevel) * 100);

        // Each option with a positive value adds one line to both the name column and the before
        // column, which keeps them aligned; a zero or negative value adds no line.
        if (runeInfoAttribute.Value1 > 0)
        {
            statName.text += string.Format("\n{0}", StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType1));
            statValueBefore.text += string.Format("\n{0:n0}",
                StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType1, runeInfoAttribute.Value1));
        }
        if (runeInfoAttribute.Value2 > 0)
        {
            statName.text += string.Format("\n{0}", StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType2));
            statValueBefore.text += string.Format("\n{0:n0}",
                StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType2, runeInfoAttribute.Value2));
        }

        statValueAfter.text = string.Format("{0:n0}%",
            StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade, runeInfoAttribute.RuneStatusType,
                runeItem.iLevel) * 100);

        
        // The effect appears only once the bundle is ready, which may be some frames after the
        // text is set.
        StartCoroutine(CopyEffect());

    }
    
    IEnumerator CopyEffect()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("QuestGetCrystal"));
        Object getEffect = BundleManager.Load("QuestGetCrystal");
        getEffectGo = (GameObject)Instantiate(getEffect);
        getEffectGo.transform.parent = transform;
        // The effect sits 100 units above the window's center and 50 units toward negative z, at
        // 200 times scale, with its layer matched to the window.
        getEffectGo.transform.localPosition = Vector3.up * 100;
        getEffectGo.transform.localPosition += Vector3.forward * -50;
        getEffectGo.transform.localScale = Vector3.one * 200;
        NGUITools.SetLayer(getEffectGo, gameObject.layer);
    }

    void MessageClose()
    {
        // Both branches destroy the effect and hide this window; below the cap the inventory is
        // re-initialised with nulls, and at the cap it is closed through its own MessageClose.
        if (isMaxLevel == false)
        {
            Destroy(getEffectGo);
            RuneEnchantInventory.instance.Init(null, null);
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(getEffectGo);
            RuneEnchantInventory.instance.MessageClose();
            gameObject.SetActive(false);
        }

    }
}
