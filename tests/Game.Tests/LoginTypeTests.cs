using System.IO;
using NE.Hsp;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The provider of the last sign-in is kept in PlayerPrefs "HSP_LastLoginType"; the next start
	// signs in with it and sends it as the login request's IDP type. Without one it is Google.
	public class LoginTypeTests
	{
		public LoginTypeTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			HSPCore.CreateInstance();
		}

		[Theory]
		[InlineData(HSPCore.HSPLoginType.GOOGLE, HSPCore.HSPOAuthProviderType.GOOGLE)]
		[InlineData(HSPCore.HSPLoginType.FACEBOOK, HSPCore.HSPOAuthProviderType.FACEBOOK)]
		[InlineData(HSPCore.HSPLoginType.GUEST, HSPCore.HSPOAuthProviderType.GUEST)]
		public void SetLastLoginType_IsReadBackByGetLastLoginType(HSPCore.HSPLoginType signedIn, HSPCore.HSPOAuthProviderType expected)
		{
			HspCoreImpl.Instance.LoginType = signedIn;
			ServerMessage.SetLastLoginType();
			Assert.Equal(expected, NewServerMessage().GetLastLoginType());
		}

		[Fact]
		public void GetLastLoginType_WithoutAStoredTypeIsGoogle()
		{
			PlayerPrefs.DeleteKey("HSP_LastLoginType");
			Assert.Equal(HSPCore.HSPOAuthProviderType.GOOGLE, NewServerMessage().GetLastLoginType());
		}

		// An inactive object, so ServerMessage's Awake (sockets, UI) does not run.
		static ServerMessage NewServerMessage()
		{
			var go = new GameObject("ServerMessage");
			go.SetActive(false);
			return go.AddComponent<ServerMessage>();
		}
	}
}
