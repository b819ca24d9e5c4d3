using UnityEngine;

/// <summary>
/// The game's sign-in front for the option and login-type windows, over the HSP platform: it
/// signs in with, or links the account to, an identity provider (IdP). Game center and Google
/// both go to Google on this Android build. currentLoginType is the provider of the current
/// sign-in.
/// </summary>
public class GuardianHunterSDKManager
{
	public enum GHLoginType
	{
		TROLL_GAMECENTER,
		TROLL_GOOGLE,
		TROLL_FACEBOOK,
		TROLL_GUEST,
	}

	public enum ProcessType
	{
		Login,
		Mapping,
	}

	private static GuardianHunterSDKManager m_instance;

	public static GuardianHunterSDKManager instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new GuardianHunterSDKManager();
			return m_instance;
		}
	}

	public GHLoginType currentLoginType;

	private GuardianHunterSDKManager()
	{
		if (ServerMessage.instance == null)
		{
			currentLoginType = GHLoginType.TROLL_GUEST;
			return;
		}
		switch (ServerMessage.instance.GetLastLoginType())
		{
			case HSPCore.HSPOAuthProviderType.FACEBOOK:
				currentLoginType = GHLoginType.TROLL_FACEBOOK;
				break;
			case HSPCore.HSPOAuthProviderType.GUEST:
				currentLoginType = GHLoginType.TROLL_GUEST;
				break;
			default:
				currentLoginType = GHLoginType.TROLL_GOOGLE;
				break;
		}
	}

	/// <summary>
	/// Login signs in with the provider (remembered as the last sign-in type, which
	/// ServerMessage's login reads); Mapping links the signed-in account to the provider, and the
	/// option window handles the answer.
	/// </summary>
	public void SetIDP(GHLoginType loginType, ProcessType processType)
	{
		if (processType == ProcessType.Login)
		{
			currentLoginType = loginType;
			string lastLoginType;
			switch (loginType)
			{
				case GHLoginType.TROLL_FACEBOOK:	lastLoginType = "HSPFACEBOOK"; break;
				case GHLoginType.TROLL_GUEST:		lastLoginType = "HSPGUEST"; break;
				default:							lastLoginType = "HSPGOOGLE"; break;
			}
			PlayerPrefs.SetString("HSP_LastLoginType", lastLoginType);
			PlayerPrefs.Save();
			ServerMessage.instance.StartHspLogin(new HspCbManager.LoginCB(ServerMessage.instance.loginCB));
			return;
		}

		bool facebook = loginType == GHLoginType.TROLL_FACEBOOK;
		GHGlobal.ingFaceMapping = facebook;
		// OptionGV's handlers answer the mapping (HspCbManager calls them); made here for that, it stays hidden.
		bool made = !OptionGV.IsInitInstance;
		OptionGV handler = OptionGV.instance;
		if (made)
			handler.gameObject.SetActive(false);
		HSPCore.GetInstance().RequestMappingToAccount(facebook ? HSPCore.HSPMappingType.FACEBOOK : HSPCore.HSPMappingType.GOOGLE, false,
			new HspCbManager.CallbackReqRemapping(handler.OnReceiveIsExistAccount, facebook ? HSPCore.HSPOAuthProviderType.FACEBOOK : HSPCore.HSPOAuthProviderType.GOOGLE));
	}
}
