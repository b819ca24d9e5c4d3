/*
 * Shows a reward popup for mail attachments or a currency reward. Two static slots, menuInstance
 * and stageInstance, point at the windows for each scene, and OnDestroy clears whichever slot
 * refers to this object. Show and Init both call InitComponent and ShowUI, which find the
 * components, register CloseUI for unload and spawn the get effect, and then each fills the reward
 * text. While the window is enabled, the main item list camera and its UICamera are turned off,
 * and a closer tied to MessageConfirm sits on GHGlobal's close stack. CloseUI runs an optional
 * one-shot callback, hides the window and destroys the effect.
 */
using UnityEngine;
using System;


public class GetRewardWindow : MonoBehaviour
{
    public static GetRewardWindow menuInstance;
    public static GetRewardWindow stageInstance;

    public GameObject getEffect;

    private TextMesh rewardCount;
    private Camera itemListCamera;
    private UICamera itemListUICamera;

    GameObject getEffectGo;
    
    private UITexture rewardItemIcon;

    private Action _cbClose = null;

    private UILabel m_titleLabel;

    void OnDestroy()
    {
        if (GetRewardWindow.menuInstance == this) GetRewardWindow.menuInstance = null;
        if (GetRewardWindow.stageInstance == this) GetRewardWindow.stageInstance = null;
    }


    void Awake()
    {
        // Awake always takes the stage slot. InitInstance can also assign the menu slot, so a menu
        // window can end up referenced by both.
        GetRewardWindow.stageInstance = this;
    }


    public void InitInstance(UISceneType parentType)
    {
        switch (parentType)
        {
            case UISceneType.MenuUI:
                menuInstance = this;
                break;
            case UISceneType.StageUI:
                stageInstance = this;
                break;
        }
    }

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // The cameras are found in ShowUI, so on the first enable they are still null and stay on.
        // They are toggled only on later enables.
        if (itemListCamera != null)
        {
            itemListCamera.enabled = false;
        }
        if (itemListUICamera != null)
        {
            itemListUICamera.enabled = false;
        }

        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageConfirm;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }
    void OnDisable()
    {
        if (itemListCamera != null)
        {
            itemListCamera.enabled = true;
        }
        if (itemListUICamera != null)
        {
            itemListUICamera.enabled = true;
        }

        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Show(Server.MailInfo mailInfo, string titleString)
    {
        print(string.Format("Tester {0}", 4));
        InitComponent();

        m_titleLabel.text = titleString;
        if (GHGlobal.ShowDebugLog)
            print(String.Format("Show {0}, {1}", mailInfo.mailUID, mailInfo.attachedItemID));
        ShowUI();

        // ItemIconSetting sets the icon and returns the reward type. That type becomes an int
        // inside REWARD_OBJECT, together with the mail UID, the attached item ID and the extra
        // info.
        REWARD_TYPE reward_type = ReceiveMailBox.ItemIconSetting(mailInfo, false, null, rewardItemIcon);
        REWARD_OBJECT rewardObject = new REWARD_OBJECT((int)reward_type, mailInfo.mailUID, mailInfo.attachedItemID, mailInfo.nRewardAdditionalInfo);

        // The count text is the string that GHGlobal.ReceiveItem returns for this reward object.
        rewardCount.text = GHGlobal.ReceiveItem(string.Empty, rewardObject, null, false, string.Empty, new SYSTEMTIME(), string.Empty, false);
    }

    /// <summary>
    /// Returns whether the window is active in the hierarchy after setup, so a hidden window
    /// reports false even though its contents were filled.
    /// </summary>
    public bool Init(REWARD_TYPE rewardType, int RewardCount, string titleString, Action cbClose = null)
    {
        if (GHGlobal.ShowDebugLog)
            print(String.Format("{0}, {1}", rewardType, RewardCount));

        InitComponent();
        m_titleLabel.text = titleString;
        this._cbClose = cbClose;

        ShowUI();
        
        // The texture name is the reward type string followed by "Big", so "Crystal" becomes
        // "CrystalBig". The coroutine runs on BundleManager.instance, so loading does not depend
        // on this object staying active.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(rewardItemIcon, StringConverter.ConvertRewardTypeToString(rewardType) + "Big"));
        
        string rewardName = string.Empty;
        // Paid crystals and every unlisted reward type share the crystal counter key.
        switch (rewardType)
        {
            case REWARD_TYPE.eREWARD_CRYSTAL:
                rewardName = GetLoc.Get("크리스탈수량사");
                break;
            case REWARD_TYPE.eREWARD_MEDAL:
                rewardName = GetLoc.Get("메달수량사");
                break;
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            default:
                rewardName = GetLoc.Get("크리스탈수량사");
                break;
        }



        // The localized format string decides the order of the unit, count, "obtain" key and
        // reward name.
        rewardCount.text = String.Format(GetLoc.Get("GetRewardWindow_Get"), GetLoc.Get(MoneyShopItemBox.ConvertRewardUnit(rewardType)), RewardCount, GetLoc.Get("획득"), rewardName);


        if (gameObject.activeInHierarchy)
            return true;
        return false;
    }

    private void InitComponent()
    {
        // The title label is looked up only once, on the first Show or Init.
        if(m_titleLabel == null)
        {
            m_titleLabel = transform.FindChild("Label").GetComponent<UILabel>();
        }
    }

    private void ShowUI()
    {
        // ShowUI looks these components up again on every call.
        rewardCount = transform.FindChild("RewardCount").GetComponent<TextMesh>();
        // GameObject.Find finds only active objects, so both cameras stay null if the item list is
        // absent or inactive. Both components come from the same object.
        if (GameObject.Find("MenuMainItemListUI/Camera") != null)
        {
            itemListCamera = GameObject.Find("MenuMainItemListUI/Camera").GetComponent<Camera>();
        }
        if (GameObject.Find("MenuMainItemListUI/Camera") != null)
        {
            itemListUICamera = GameObject.Find("MenuMainItemListUI/Camera").GetComponent<UICamera>();
        }

        rewardItemIcon = transform.Find("RewardIcon").GetComponent<UITexture>();

        // Registers CloseUI as the unload callback so unloading closes the window the normal way.
        StagePropertie.RegisteUnload(this, true, CloseUI);

        // Each ShowUI spawns a new effect into getEffectGo, and CloseUI destroys the one most
        // recently stored there.
        getEffectGo = (GameObject)Instantiate(getEffect);
        getEffectGo.transform.parent = transform;
        getEffectGo.transform.localPosition = new Vector3(0, 0, -50);
        getEffectGo.transform.localScale = new Vector3(200, 200, 200);
        NGUITools.SetLayer(getEffectGo, gameObject.layer);

    }

    //눌림 확인
    public void MessageConfirm()
    {
        // In stage mode the result screen's next step is started on GHGlobal, so it keeps running
        // after this window deactivates.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage && StageResultUI.instance)
        {
            GHGlobal.instance.StartCoroutine(StageResultUI.instance.NextCo());
        }

        CloseUI();
    }

    private void CloseUI()
    {
        if (_cbClose != null)
        {
            // The field is cleared before the callback runs, so each callback fires at most once,
            // even if the callback triggers another close.
            Action cb = _cbClose;
            _cbClose = null;
            cb.Invoke();
        }

        gameObject.SetActive(false);
        Destroy(getEffectGo);
    }
}
