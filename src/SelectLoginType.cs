/*
 * Shows a login-method chooser. The attribute tells the singleton base which prefab to load, under
 * which path, and that it starts active. Init sets a fixed icon and title on the platform button.
 * Each of the three handlers passes a login type with ProcessType.Login to the SDK manager, then
 * hides the chooser and clears a static flag.
 */
using UnityEngine;

public class SelectLoginTypeUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return "TermsUIPrefab/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "SelectLoginType"; }
    }

    public override bool InitActiveState
    {
        get { return true; }
    }
}

public class SelectLoginType : GHSingleton<SelectLoginType, SelectLoginTypeUIAttribute>
{
    /// <summary>
    /// Static, so it is shared by all instances. It starts true and is set false only by CloseUI;
    /// nothing here sets it back.
    /// </summary>
    public static bool waitSelectLoginType = true;

    public void Init()
    {
        // GameObject.Find takes a full hierarchy path and finds only active objects, so the prefab
        // must already be placed and active.
        UISprite iconPlatform = GameObject.Find("TermsUIPrefab/Camera/Panel/MiddleAnchor/SelectLoginType/BtnPlatform/Icon").GetComponent<UISprite>();
        UnityEngine.UI.Text titlePlatform = GameObject.Find("TermsUIPrefab/Camera/Panel/MiddleAnchor/SelectLoginType/BtnPlatform/Text").GetComponent<UnityEngine.UI.Text>();
        
        string platformIcon = "iconGooglePlus";
        string platformTitle = "Google";

        iconPlatform.spriteName = platformIcon;
        titlePlatform.text = platformTitle;
    }
    
    private void MessagePlatformLogin()
    {
        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_GOOGLE, GuardianHunterSDKManager.ProcessType.Login);
        CloseUI();
    }

    private void MessageFacebookLogin()
    {
        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_FACEBOOK, GuardianHunterSDKManager.ProcessType.Login);
        CloseUI();
    }

    private void MessageGuestLogin()
    {
        GuardianHunterSDKManager.instance.SetIDP(GuardianHunterSDKManager.GHLoginType.TROLL_GUEST, GuardianHunterSDKManager.ProcessType.Login);
        CloseUI();
    }

    /// <summary>
    /// Deactivates the chooser rather than destroying it, after clearing the wait flag.
    /// </summary>
    private void CloseUI()
    {
        waitSelectLoginType = false;
        gameObject.SetActive(false);
    }
}
