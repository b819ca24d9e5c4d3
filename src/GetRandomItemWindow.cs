/*
 * Shows a singleton popup that reveals a guardian the player obtained. InitGetZombie stores the
 * ID, finds children once, hides the confirm button, destroys objects left from a previous reveal,
 * and starts the reveal coroutine. The coroutine lays out the window, loads and spawns the effect,
 * clones the hidden icon template, fills it from the guardian's monster record, and then shows the
 * confirm button. Every spawned object goes into a static list, so DestroyItemBox can remove them
 * on the next init or on close.
 */
using UnityEngine;
using System.Collections;

public class GetRandomItemWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "GetRandomItemWindow"; }
    }
}

public class GetRandomItemWindow : GHSingleton<GetRandomItemWindow, GetRandomItemWindowAttribute>
{
    /// <summary>
    /// Static, so the list is shared by all instances and outlives a single window. DestroyItemBox
    /// is static for the same reason.
    /// </summary>
    private static BetterList<GameObject> tempObject = new BetterList<GameObject>();

    private Transform bg;
    private Transform iconGroupBg;
    private Transform title;

    private GameObject icon;
    private int[] zombieIDs = new int[10];
    private UITexture[] guardianIcons = new UITexture[10];
    private TextMesh itemName;
    private GameObject confirmButton;

    private GameObject getEffectGo;

    private int zombieID;

    private bool isSettingPrefabs = false;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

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
        icon = transform.FindChild("IconGroup/Icon").gameObject;
        // The Icon child remains a hidden template, and each reveal clones it.
        icon.SetActive(false);
        itemName = transform.FindChild("IconGroup/ItemName").GetComponent<TextMesh>();
        confirmButton = transform.FindChild("ConfirmButton").gameObject;

        bg = transform.FindChild("Bg");
        iconGroupBg = transform.FindChild("IconGroup/Bg");
        title = transform.FindChild("Title");
    }

    public void InitGetZombie(int guardianID)
    {
        zombieID = guardianID;
        if(!isSettingPrefabs)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }
        // The confirm button stays hidden until the last step of the reveal coroutine turns it on.
        confirmButton.SetActive(false);
        StagePropertie.RegisteUnload(this);

        if (tempObject == null) tempObject = new BetterList<GameObject>();

        // Clears objects from an earlier reveal before the new coroutine adds to the list.
        DestroyItemBox();
        StartCoroutine(ShowIcon1AniCo());
        // zombieID is already set before the coroutine starts, so this later loop does not affect
        // what the reveal shows.
        for (int i = 0; i < 10; i++)
        {
            zombieIDs[i] = guardianID;
        }
    }

    private IEnumerator ShowIcon1AniCo()
    {
        bg.localScale = new Vector3(419, 310, 1);
        iconGroupBg.localScale = new Vector3(378, 148, 1);
        title.localPosition = new Vector3(0, 117, 0);
        confirmButton.transform.localPosition = new Vector3(0, -101, 0);

        // Waits one frame after the layout changes and then clears the name, so no previous name
        // shows during the reveal.
        yield return null;

        itemName.text = string.Empty;
        yield return new WaitForSeconds(.1f);

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("getGuardianEffect"));
        GameObject getEffect = (GameObject)BundleManager.Load("getGuardianEffect");
        AudioVolumeController audioVolumeController = getEffect.GetComponent<AudioVolumeController>();
        // If the effect carries an AudioVolumeController, that controller's clip bundle is also
        // made ready before the effect is instantiated.
        if (audioVolumeController)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(audioVolumeController.clipName));
        }
        getEffectGo = (GameObject)Instantiate(getEffect);
        getEffectGo.transform.parent = icon.transform.parent;
        getEffectGo.transform.localPosition = new Vector3(0, 12, -50);
        getEffectGo.transform.localRotation = Quaternion.identity;
        getEffectGo.transform.localScale = new Vector3(200, 200, 200);
        NGUITools.SetLayer(getEffectGo, gameObject.layer);

        // The effect is tracked in tempObject so that DestroyItemBox removes it.
        tempObject.Add(getEffectGo);

        yield return new WaitForSeconds(.1f);


        // Clones the inactive template, adds a UITexture to the clone, and activates it. The
        // template itself stays hidden for later reveals.
        GameObject tempGo = (GameObject)TG.Instantiate(icon);
        tempGo.transform.parent = icon.transform.parent;
        tempGo.transform.localScale = new Vector3(90, 90, 1);
        tempGo.transform.localPosition = new Vector3(0, 12, -10);
        tempObject.Add(tempGo);
        guardianIcons[0] = tempGo.AddComponent<UITexture>();
        guardianIcons[0].gameObject.SetActive(true);

        // The guardian record supplies GuardianBaseID, which keys the monster record that provides
        // the icon and display name.
        GlobalData.GuardianAttribute guardianAttribute = GlobalData.instance.guardianCollectRateAttributeMap[zombieID];
        GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianAttribute.GuardianBaseID];
        guardianIcons[0].mainTexture = TG.GetIcon(monsterAttribute.IconIndex);
        itemName.text = string.Format(GetLoc.Get("_GetRandomItemWindow_ItemName"), GetLoc.Get(monsterAttribute.Name));
        itemName.transform.localPosition = new Vector3(0f, -55f, -50f);
        confirmButton.SetActive(true);
    }

    private void MessageClose()
    {
        gameObject.SetActive(false);
        // Closing also asks the boss raid shop to show its item info.
        GHSingleton<BossRaidPointShop, BossRaidPointShopAttribute>.instance.ShowItemInfo();
        DestroyItemBox();
    }
    /// <summary>
    /// Destroys every tracked object, and BetterList.Release then empties the list.
    /// </summary>
    private static void DestroyItemBox()
    {
        if (tempObject != null)
        {
            foreach (var go in tempObject)
            {
                Destroy(go);
            }
            tempObject.Release();
        }
    }
}
