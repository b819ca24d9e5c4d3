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
		// OptionGV's handlers answer the mapping (HspCbManager calls them); made here for that, it stays hidden.
		// Only the answer that the identity may be taken over needs it on screen: the overwrite runs as its
		// coroutine once the question is answered. It is filled (Init, which resets the provider flag) before
		// it shows and hidden again when that coroutine has sent the link, so the options window the link was
		// started from is the one left.
		bool made = !OptionGV.IsInitInstance;
		OptionGV handler = OptionGV.instance;
		if (made)
			handler.gameObject.SetActive(false);
		HSPCore.GetInstance().RequestMappingToAccount(facebook ? HSPCore.HSPMappingType.FACEBOOK : HSPCore.HSPMappingType.GOOGLE, false,
			new HspCbManager.CallbackReqRemapping(delegate (byte[] answer)
			{
				if (new Server.MsgStruct.SMESSAGE_RESULT_IS_EXIST_MACHINE_UID(answer).nResult == 0)
				{
					handler.Init();
					GHGlobal.ingFaceMapping = facebook;
					handler.gameObject.SetActive(true);
					GHGlobal.instance.StartCoroutine(HideAfterOverwrite(handler));
				}
				handler.OnReceiveIsExistAccount(answer);
			}, facebook ? HSPCore.HSPOAuthProviderType.FACEBOOK : HSPCore.HSPOAuthProviderType.GOOGLE));
	}

	/// <summary>
	/// Hides the handler once the take-over question is answered and its overwrite coroutine, which
	/// waits until the platform is online, has sent the link (a "no" closes it itself).
	/// </summary>
	static System.Collections.IEnumerator HideAfterOverwrite(OptionGV handler)
	{
		yield return null;
		while (ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].gameObject.activeSelf
			|| HSPCore.GetInstance().GetState() != HSPCore.HSPState.HSP_STATE_ONLINE)
		{
			yield return null;
		}
		yield return null;
		handler.gameObject.SetActive(false);
	}
}
