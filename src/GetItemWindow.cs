/*
 * Shows a singleton popup for a rune the player obtained. The Init coroutine looks up child
 * components once, fills the icon, name and stat columns from the rune's attribute record, and
 * loads and attaches a celebration effect. OnEnable pushes a closer onto GHGlobal's UI close
 * stack, keyed by the instance ID, and OnDisable removes it. MessageClose hides the window, clears
 * the boss raid shop info if that singleton exists, and destroys the effect.
 */
using UnityEngine;
using System;
using System.Collections;

public class GetItemWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "GetItemWindow"; }
    }
}

public class GetItemWindow : GHSingleton<GetItemWindow, GetItemWindowAttribute> 
{
    private UITexture icon;
    private TextMesh itemName;
    private TextMesh statName;
    private TextMesh statValue;

    private GameObject getEffectGo;
	
    private bool isSettingPrefabs = false;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // The instance ID is the key that lets OnDisable remove this exact closer entry.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    private void SettingPrefabs()
    {
        icon = transform.FindChild("IconGroup/Icon").GetComponent<UITexture>();
        itemName = transform.FindChild("ItemName").GetComponent<TextMesh>();
        statName = transform.FindChild("StatGroup/StatName").GetComponent<TextMesh>();
        statValue = transform.FindChild("StatGroup/StatValue").GetComponent<TextMesh>();
    }

    /// <summary>
    /// The body runs only when iterated, so callers must start it as a coroutine. The component
    /// lookups run once per instance.
    /// </summary>
    public IEnumerator Init(int runeID)
    {
        if(!isSettingPrefabs)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeID];

        Debug.Log("inventorySlotData = " + runeInfoAttribute.Name);

        icon.mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
        itemName.text = GetLoc.Get(runeInfoAttribute.Name);

        // The name and value columns are separate TextMeshes that stay aligned row by row through
        // the \n separators: attribute, grade, then status.
        statName.text = string.Format("{0}\n{1}\n{2}\n", GetLoc.Get("_Attribute"), GetLoc.Get("등급"), StringConverter.ConvertRuneStatus(runeInfoAttribute.RuneStatusType));
        // The status ability is multiplied by 100 and formatted with no decimals, so 0.15 displays
        // as "15%".
        statValue.text = string.Format("{0}\n{1}\n{2}\n", StringConverter.ConvertRuneAttribute(runeInfoAttribute.RuneAttributeType, false, true), StringConverter.ConvertRuneGrade(runeInfoAttribute.RuneGrade), string.Format("{0:n0}%", StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade, runeInfoAttribute.RuneStatusType, 1) * 100));
        // Option rows appear only for positive values. The first adds a trailing \n so a second
        // option starts on its own line.
        if (runeInfoAttribute.Value1 > 0)
        {
            statName.text += StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType1) + "\n";
            statValue.text += String.Format("{0:n0}%\n", runeInfoAttribute.Value1);
        }
        if (runeInfoAttribute.Value2 > 0)
        {
            statName.text += StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType2);
            statValue.text += String.Format("{0:n0}%", runeInfoAttribute.Value2);
        }

        // Load runs only after the bundle is ready. The instance is parented and given this
        // window's layer so it renders with the UI.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("QuestGetCrystal"));
        var getEffect = BundleManager.Load("QuestGetCrystal");
        getEffectGo = (GameObject)Instantiate(getEffect);
        getEffectGo.transform.parent = transform;
        getEffectGo.transform.localPosition = new Vector3(0, 100, -50);
        getEffectGo.transform.localScale = new Vector3(200, 200, 200);
        NGUITools.SetLayer(getEffectGo, gameObject.layer);

        StagePropertie.RegisteUnload(this);
    }

    private void MessageClose()
    {
        gameObject.SetActive(false);
        // The shop info is cleared only when the BossRaidPointShop singleton has been initialised.
        if(GHSingleton<BossRaidPointShop, BossRaidPointShopAttribute>.IsInitInstance) GHSingleton<BossRaidPointShop, BossRaidPointShopAttribute>.instance.ClearInfo();
        // Init creates a new effect each time, so the close step removes the current one.
        Destroy(getEffectGo);
    }
}
