/*
 * Popup that compares two accounts by level and by class plus nickname, and lets the player either
 * load the previous account or save to the new one. Init fills every label and then activates the
 * object, which triggers OnEnable to register a closer for back navigation. OnDisable removes that
 * closer and hides the mapping wait overlay. The load and save handlers pass the prevID and nextID
 * stored by Init to AccountSetting, so Init must run before either handler fires.
 */
using UnityEngine;

public class AccountLoadNSave : GHSingleton<AccountLoadNSave , AccountLoadNSaveAttribute> {

    UILabel loadLevel;
    GHLocalize loadLevelLoc;
    TextMesh loadID;
    GHLocalize loadIDLoc;
    UILabel saveLevel;
    GHLocalize saveLevelLoc;
    TextMesh saveID;
    GHLocalize saveIDLoc;

    /// <summary>
    /// Both IDs are stored by Init and passed unchanged to AccountSetting.LoadAccount or
    /// SaveAccount; they stay empty until Init runs.
    /// </summary>
    string prevID = string.Empty;
    string nextID = string.Empty;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // The closer is keyed by this object's instance ID so that a back action runs
        // MessageConfirm; OnDisable removes the same key, which keeps the stack balanced when the
        // popup is shown and hidden repeatedly.
        GHGlobal.UICloser login = new GHGlobal.UICloser(gameObject.GetInstanceID());
        login.closeFn = MessageConfirm;
        login.tr = this.transform;
        GHGlobal.PushUiCloserStack(login);
    }
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        // Turns the account-mapping wait overlay off in case the popup is closed while the overlay
        // is showing.
        ServerMessage.InfiniteShowWaitingUIfromMappingfn(false);
    }

    public void Init(string _prevNick, string _prevID, string _nextNick, string _nextID, int _prevMaxLevel, int _prevCharacterType) {

        if( GHGlobal.ShowDebugLog ) Debug.Log("Account Load And Save Init");
        prevID = _prevID;
        nextID = _nextID;

        // Each label is fetched together with the GHLocalize on the same child, so the shown text
        // and its localization key can be set together.
        loadLevel = transform.FindChild("LoadGroup/LoadLevel").GetComponent<UILabel>();
        loadLevelLoc = transform.FindChild("LoadGroup/LoadLevel").GetComponent<GHLocalize>();
        loadID = transform.FindChild("LoadGroup/LoadID").GetComponent<TextMesh>();
        loadIDLoc = transform.FindChild("LoadGroup/LoadID").GetComponent<GHLocalize>();
        saveLevel = transform.FindChild("SaveGroup/SaveLevel").GetComponent<UILabel>();
        saveLevelLoc = transform.FindChild("SaveGroup/SaveLevel").GetComponent<GHLocalize>();
        saveID = transform.FindChild("SaveGroup/SaveID").GetComponent<TextMesh>();
        saveIDLoc = transform.FindChild("SaveGroup/SaveID").GetComponent<GHLocalize>();

        string loadClassName = string.Empty;
        string saveClassName = string.Empty;

        // The previous class comes from the int argument cast to Server.ClassType; a value outside
        // the three cases leaves the name empty, so the ID label begins with the format's two
        // spaces.
        switch( (Server.ClassType)_prevCharacterType ) {
            case Server.ClassType.PC_Warrior :
                loadClassName = GetLoc.Get("워리어");
                break;
            case Server.ClassType.PC_Archer :
                loadClassName = GetLoc.Get("아처");
                break;
            case Server.ClassType.PC_Magician :
                loadClassName = GetLoc.Get("위자드");
                break;
        }
        // The save side takes its class from the current user's start class, not from an argument.
        switch( GHGlobal.instance.userInfo.startCharacterClassType ) {
            case Server.ClassType.PC_Warrior :
                saveClassName = GetLoc.Get("워리어");
                break;
            case Server.ClassType.PC_Archer :
                saveClassName = GetLoc.Get("아처");
                break;
            case Server.ClassType.PC_Magician :
                saveClassName = GetLoc.Get("위자드");
                break;
        }

        loadLevel.text = string.Format( "Lv {0}" , _prevMaxLevel );
        // The key is set to the already formatted text, for example "Lv 12" for a max level of 12.
        loadLevelLoc.key = loadLevel.text;
        saveLevel.text = string.Format( "Lv {0}" , GHGlobal.instance.userInfo.MaxLevel );
        saveLevelLoc.key = saveLevel.text;
        loadID.fontSize = 15;
        loadID.text = string.Format( "{0}  {1}" , loadClassName , _prevNick );
        loadIDLoc.key = string.Format( "{0}  {1}" , loadClassName , _prevNick );
        saveID.fontSize = 15;
        saveID.text = string.Format( "{0}  {1}" , saveClassName , _nextNick );
        saveIDLoc.key = string.Format( "{0}  {1}" , saveClassName , _nextNick );

        if( GHGlobal.ShowDebugLog ) Debug.Log(string.Format( "LoadLV : {0}, LoadNick : {1}" , _prevMaxLevel , _prevNick));
        // Activation comes last, so OnEnable pushes the closer only after every label is filled.
        gameObject.SetActive(true);
    }

    void MessageLoadAccount()
    {
        if( GHGlobal.ShowDebugLog ) Debug.Log("MessageLoadAccount");
        // AccountSetting decides whether to show a confirm first or to start the transfer
        // coroutine directly.
        GHSingleton<AccountSetting , AccountSettingAttribute>.instance.LoadAccount( prevID , nextID);
    }

    void MessageSaveAccount()
    {
        if( GHGlobal.ShowDebugLog ) Debug.Log("MessageSaveAccount");
        GHSingleton<AccountSetting , AccountSettingAttribute>.instance.SaveAccount( prevID , nextID );
    }

    /// <summary>
    /// Runs as the closer callback; it only hides the object, and OnDisable then unregisters it.
    /// </summary>
    void MessageConfirm()
    {
        MessageClose();
    }

    public void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
