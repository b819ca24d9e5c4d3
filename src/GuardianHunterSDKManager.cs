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

	/// <summary>
	/// The last sign-in type that ServerMessage keeps; a sign-in here and a link that succeeds
	/// (HspCbManager, ServerMessage.SetLastLoginType) set it.
	/// </summary>
	public GHLoginType currentLoginType
	{
		get
		{
			if (ServerMessage.instance == null)
				return GHLoginType.TROLL_GUEST;
			switch (ServerMessage.instance.GetLastLoginType())
			{
				case HSPCore.HSPOAuthProviderType.FACEBOOK:
					return GHLoginType.TROLL_FACEBOOK;
				case HSPCore.HSPOAuthProviderType.GUEST:
					return GHLoginType.TROLL_GUEST;
				default:
					return GHLoginType.TROLL_GOOGLE;
			}
		}
	}

	private GuardianHunterSDKManager()
	{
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
		// OptionGV's handlers answer the mapping (HspCbManager calls them); made here for that, it stays hidden
		// until the identity turns out to be another member's. That answer is handled on the options screen the
		// handlers were written for: it is shown under the question whether to take the identity over (the
		// overwrite runs as its coroutine) or under the account load window (which closes it after a load).
		bool made = !OptionGV.IsInitInstance;
		OptionGV handler = OptionGV.instance;
		if (made)
			handler.gameObject.SetActive(false);
		HSPCore.GetInstance().RequestMappingToAccount(facebook ? HSPCore.HSPMappingType.FACEBOOK : HSPCore.HSPMappingType.GOOGLE, false,
			new HspCbManager.CallbackReqRemapping(delegate (byte[] answer)
			{
				handler.gameObject.SetActive(true);
				handler.OnReceiveIsExistAccount(answer);
			}, facebook ? HSPCore.HSPOAuthProviderType.FACEBOOK : HSPCore.HSPOAuthProviderType.GOOGLE));
	}
}
