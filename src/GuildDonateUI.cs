/*
 * Guild gold donation popup. GuildDonateUIAttribute gives the singleton base its parent path,
 * prefab name and position. GuildDonateUI reads an amount from the input label, checks it against
 * the user's gold, and sends a donation request. The reply sets the user's gold to the server's
 * remaining amount and converts the spent gold into guild points at 100 gold per point. It then
 * refreshes whichever guild views apply.
 */
using static Server.MsgStruct;
using UnityEngine;

public class GuildDonateUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }
    public override string PrefabName
    {
        get
        {
            return "GuildDonate";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(-0.00007933378f, 0.00007927418f, -718.4842f);
        }
    }
}
public class GuildDonateUI : GHSingleton<GuildDonateUI, GuildDonateUIAttribute>
{
    private UILabel goldAmountLabel;

    private bool initPrefab = false;
    
    private void InitPrefab()
    {
        if (!initPrefab)
        {
            goldAmountLabel = transform.FindChild("InputUI/label").GetComponent<UILabel>();
            initPrefab = true;
        }
    }
    /// <summary>
    /// While enabled, the popup sits on the global closer stack under its instance ID, so the stack
    /// can close it through MessageClose. OnDisable removes the same ID.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser item = new GHGlobal.UICloser(gameObject.GetInstanceID());
        item.closeFn = MessageClose;
        item.tr = transform;
        GHGlobal.PushUiCloserStack(item);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

	/// <summary>
	/// Must run before MessageConfirm, which reads the goldAmountLabel resolved here.
	/// </summary>
	public void OpenUI()
	{
        InitPrefab();
        StagePropertie.RegisteUnload(this);
	}


    /// <summary>
    /// Empty text returns silently. Non-numeric text, or a number outside the int range, shows an
    /// invalid-input dialog. An amount above the user's gold clears the field and shows an error.
    /// </summary>
    void MessageConfirm()
    {
        if (string.IsNullOrEmpty(goldAmountLabel.text))
        {
            if (GHGlobal.ShowDebugLog)
                print("골드값 입력하지 않고 확인 눌렀음");
            return;
        }

        int resultNumber = 0;
        if (int.TryParse(goldAmountLabel.text, out resultNumber))
        {
            if (GHGlobal.instance.UserGold < resultNumber)
            {
                goldAmountLabel.text = string.Empty;
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("에러"), GetLoc.Get("골드가 부족합니다."));
                return;
            }
            ServerMessage.instance.RequestGuildDonate(resultNumber, RequestDonateCB);
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("에러"), GetLoc.Get("_유효하지_않은_입력입니다"));
            return;
        }
    }

    /// <summary>
    /// nGold is the remaining gold, so the donated amount is the difference. For example, 5000
    /// before and 3750 after give 1250 donated and 12 points, since 12.5 is truncated.
    /// </summary>
    void RequestDonateCB(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_RESULT_GUILD_POINT_DONATION resultData = new Server.MsgStruct.SMESSAGE_RESULT_GUILD_POINT_DONATION(receiveByte);
       
        int currentDonationGold = GHGlobal.instance.UserGold - resultData.nGold;

        GHGlobal.instance.UserGold = resultData.nGold;

        if(GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("{0}을 기부함, 남은 골드 : {1}",(currentDonationGold), GHGlobal.instance.UserGold));

        MessageClose();

        int resultPoint = (int)(currentDonationGold / 100.0f);

        GHSingleton<GuildInfo, GuildInfoAttribute>.instance.GetGuildPoint(resultPoint);

		if (GHSingleton<GuildWindow, GuildWindowAttribute>.instance.CurrentMode == GuildWindow.GuildWindowMode.GuildInfo_Member)
            GHSingleton<GuildInfo, GuildInfoAttribute>.instance.RefreshGuildPointUI();
        
        // Refreshes BossRaidInfo's point display if that instance exists. Otherwise the
        // GuildMember view is reinitialized.
        if (GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.IsInitInstance)
            GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.RefreshGuildPoint();
        else
            GHSingleton<GuildMember, GuildMemberAttribute>.instance.Init();


        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확인"), string.Format(GetLoc.Get("{0}을 기부함, 남은 골드 : {1}"), currentDonationGold, GHGlobal.instance.UserGold));

    }

    void MessageClose()
    {
        this.gameObject.SetActive(false);
    }

}
