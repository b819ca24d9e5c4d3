/*
 * Renders the rune detail popup: a name, three ability name and value pairs and, when present, a
 * level, an exp text and a fill bar. Up to two windows are kept, one registered for the menu scene
 * and one for the stage scene through InitInstance, and the static instance property returns the
 * one for the current game mode. The inventory overload shows an owned rune at its level and
 * experience; the tip overload shows the rune type at level 1 with the bar hidden. Each overload
 * looks up the child widgets on its first call.
 */
using UnityEngine;

public class RuneInfoWindow : MonoBehaviour
{
    /// <summary>
    /// Set by InitInstance; stays null until a window registers for that scene type.
    /// </summary>
    public static RuneInfoWindow menuInstance;
    public static RuneInfoWindow stageInstance;

    // Prefabs
    TextMesh runeName;
    TextMesh ability1Name;
    TextMesh ability2Name;
    TextMesh ability3Name;

    TextMesh ability1Value;
    TextMesh ability2Value;
    TextMesh ability3Value;

    UILabel level;
    UILabel exp;
    UISprite sliderFill;

    /// <summary>
    /// Full slider scale, captured once; the fill width is always computed from it and not from the
    /// current scale.
    /// </summary>
    Vector3 originalSliderFillSize;

    bool isSetedPrefabs = false;

    public static RuneInfoWindow instance
    {
        get
        {
            // Menu and AttackMonster modes use the menu window; every other mode uses the stage
            // window, which is null if none has registered.
            if (StagePropertie.GameMode == GHGlobal.GameMode.Menu || StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
            {
                return menuInstance;
            }
            return stageInstance;
        }
    }

    public void InitInstance(UISceneType uiType)
    {
        // Any other UISceneType registers nothing.
        switch (uiType)
        {
            case UISceneType.MenuUI:
                menuInstance = this;
                break;
            case UISceneType.StageUI:
                stageInstance = this;
                break;
        }
    }


    void SettingPrefabs()
    {
        runeName = transform.FindChild("RuneName").GetComponent<TextMesh>();
        ability1Name = transform.FindChild("Ability1Name").GetComponent<TextMesh>();
        ability2Name = transform.FindChild("Ability2Name").GetComponent<TextMesh>();
        ability3Name = transform.FindChild("Ability3Name").GetComponent<TextMesh>();

        ability1Value = transform.FindChild("Ability1Value").GetComponent<TextMesh>();
        ability2Value = transform.FindChild("Ability2Value").GetComponent<TextMesh>();
        ability3Value = transform.FindChild("Ability3Value").GetComponent<TextMesh>();

        // The ExpGroup node is optional. Without it, level, exp and sliderFill stay unset, and
        // both ShowRuneInfo overloads skip them.
        if (transform.FindChild("ExpGroup"))
        {
            level = transform.FindChild("ExpGroup/Level").GetComponent<UILabel>();
            exp = transform.FindChild("ExpGroup/Exp").GetComponent<UILabel>();
            sliderFill = transform.FindChild("ExpGroup/SliderFill").GetComponent<UISprite>();
            originalSliderFillSize = sliderFill.transform.localScale;
        }
    }

    // for Inventory
    public void ShowRuneInfo(DATA_RUNE_INFO runeInfo)
    {
        if (isSetedPrefabs == false)
        {
            SettingPrefabs();
            isSetedPrefabs = true;
        }

        StagePropertie.RegisteUnload(this);

        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeInfo.cid];

        runeName.text = GetLoc.Get(runeInfoAttribute.Name);
        ability1Name.text = StringConverter.ConvertRuneStatus(runeInfoAttribute.RuneStatusType);
        ability2Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType1);
        ability3Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType2);

        // Option names are always written, but a value of zero or less blanks its value cell with
        // a single space.
        if (runeInfoAttribute.Value1 > 0)
        {
            ability2Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType1,
                    runeInfoAttribute.Value1);
        }
        else
        {
            ability2Value.text = " ";
        }

        if (runeInfoAttribute.Value2 > 0)
        {
            ability3Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType2,
                    runeInfoAttribute.Value2);
        }
        else
        {
            ability3Value.text = " ";
        }

        // Main ability at the rune's own level as a whole percent, so 0.25 shows as 25%.
        ability1Value.text = string.Format("{0:n0}%", StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade,
            runeInfoAttribute.RuneStatusType, runeInfo.iLevel) * 100);

        if (level == null) return;
        level.text = string.Format("Lv {0}", runeInfo.iLevel);
        int maxExp = StringConverter.ConvertRuneNextExp(runeInfoAttribute.RuneGrade, runeInfo.iLevel);
        exp.text = string.Format("{0} / {1}", runeInfo.iExp, maxExp);
        // Width is full width times iExp / maxExp in floating point: full width 100, iExp 25 and
        // maxExp 100 give 25.
        sliderFill.transform.localScale = new Vector3(originalSliderFillSize.x * runeInfo.iExp / maxExp,
            originalSliderFillSize.y, originalSliderFillSize.z);
        // Enabled again because the tip overload disables it.
        sliderFill.enabled = true;
        
    }

    // for tip
    public void ShowRuneInfo(int runeID)
    {
        if (isSetedPrefabs == false)
        {
            SettingPrefabs();
            isSetedPrefabs = true;
        }

        StagePropertie.RegisteUnload(this);

        // Looks up the rune type by id directly, so no owned level or exp takes part.
        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeID];

        runeName.text = GetLoc.Get(runeInfoAttribute.Name);
        ability1Name.text = StringConverter.ConvertRuneStatus(runeInfoAttribute.RuneStatusType);
        ability2Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType1);
        ability3Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType2);

        if (runeInfoAttribute.Value1 > 0)
        {
            ability2Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType1,
                    runeInfoAttribute.Value1);
        }
        else
        {
            ability2Value.text = " ";
        }

        if (runeInfoAttribute.Value2 > 0)
        {
            ability3Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType2,
                    runeInfoAttribute.Value2);
        }
        else
        {
            ability3Value.text = " ";
        }

        // Level 1 is fixed here, which matches the Lv 1 label below.
        ability1Value.text = string.Format("{0:n0}%", StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade,
            runeInfoAttribute.RuneStatusType, 1) * 100);

        if (level == null) return;
        level.text = string.Format("Lv 1");
        // The exp text keeps whatever it showed before, and the fill bar is hidden instead.
        sliderFill.enabled = false;

    }

    public void HideRuneInfo()
    {
        gameObject.SetActive(false);
    }
}
