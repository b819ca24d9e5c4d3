// Stand-in for the HSP platform SDK's social parts (HSPSocial, SocialFriendProfile, HSPFacebook, HSPFacebookProfile, HSPAmigo): nobody is linked
// to any other account, so queries call back with empty results.
using System.Collections.Generic;

public static class HSPSocial
{
	public interface HSPQueryHSPMemberNosCB { void onHSPMemberNosReceive(Dictionary<string, long> memberNoMap, HSPResult result); }
	public interface HSPQueryIdpIdsCB { void onOauthIDsReceive(Dictionary<long, string> oauthIDMap, HSPResult result); }
	public interface HSPLoadFriendsCB { void onCompletion(List<SocialFriendProfile> friendProfileList, HSPResult result); }
	public interface HSPFollowMembersCB { void OnMembersFollow(List<long> memberNos, HSPResult result); }
	public interface HSPBlockMembersCB { void OnMembersBlock(List<long> memberNos, HSPResult result); }
	public interface HSPUnfollowMembersCB { void OnMembersUnfollow(HSPResult result); }
	public interface HSPUnblockMembersCB { void OnMembersUnblock(HSPResult result); }
	public interface HSPQueryFollowingMemberCountCB { void OnMemberCountReceive(int count, HSPResult result); }
	public interface HSPQueryBlockingMemberCountCB { void OnMemberCountReceive(int count, HSPResult result); }
	public interface HSPQueryFollowingMembersCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryBlockingMembersCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryFollowersCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryMembersRecommendedCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryMembersWithNicknameCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryMembersPlayedGameCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryFollowingMembersPlayedGameCB { void OnMembersReceive(List<long> memberNos, HSPResult result); }
	public interface HSPQueryFollowingMemberIDsCB { void OnMemberIDsReceive(List<long> memberNos, List<string> idpIds, HSPResult result); }
	public interface HSPSendRecommendingSMSCB { void OnSMSSend(HSPResult result); }
	public interface HSPSendRecommendingEmailCB { void OnEmailSend(HSPResult result); }

	/// <summary>HSP member numbers of the given sign-in provider ids: no id is linked, so the map is empty.</summary>
	public static void QueryHSPMemberNos(List<string> idpIds, HSPQueryHSPMemberNosCB callback)
	{
		if (callback != null)
			callback.onHSPMemberNosReceive(new Dictionary<string, long>(), HSPResult.Success());
	}

	public static void QueryIdpIds(List<long> memberNos, HSPQueryIdpIdsCB callback)
	{
		if (callback != null)
			callback.onOauthIDsReceive(new Dictionary<long, string>(), HSPResult.Success());
	}
}

public class SocialFriendProfile
{
	private readonly int handle;

	public SocialFriendProfile(int handle)
	{
		this.handle = handle;
	}
}

public class HSPFacebook
{
	public interface HSPFacebookLoginCB { void OnLogin(HSPResult result); }
	public interface HSPFacebookLogoutCB { void OnLogout(HSPResult result); }
	public interface HSPFacebookVerifyAuthenticationCB { void OnAuthenticationVerify(HSPResult result); }
	public interface HSPFacebookFeedCB { void OnFeed(HSPResult result); }
	public interface HSPFacebookUploadScreenShotCB { void OnImageUpload(HSPResult result); }
	public interface HSPFacebookUploadImageCB { void OnImageUpload(HSPResult result); }
	public interface HSPFacebookFeedByUICB { void OnFeed(HSPResult result); }
	public interface HSPFacebookUploadScreenShotByUICB { void OnImageUpload(HSPResult result); }
	public interface HSPFacebookUploadImageByUICB { void OnImageUpload(HSPResult result); }
	public interface HSPFacebookRequestUserNameCB { void OnUserNameReceive(string userName, HSPResult result); }
	public interface HSPFacebookQueryHSPMemberNosCB { void OnHSPMemberNosReceive(List<HSPFacebookProfile> profileList, HSPResult result); }
	public interface HSPFacebookSendAppRequestCB { void OnAppRequestSend(HSPResult result); }
}

public class HSPFacebookProfile
{
	private readonly int handle;

	public HSPFacebookProfile(int handle)
	{
		this.handle = handle;
	}

	public string GetFacebookId() { return string.Empty; }
	public long GetMemberNo() { return 0; }
}

public class HSPAmigo
{
	/// <summary>Outcome of a relation request, passed as a number; no value is named by the game.</summary>
	public enum RelationResultType
	{
	}

	/// <summary>State of a relation, passed as a number; no value is named by the game.</summary>
	public enum RelationCode
	{
	}

	public class HSPAmigoRelationResult
	{
		public long MemberNo;
		public long OpponentMemberNo;
		public RelationResultType Result;
	}

	public class HSPAmigoRelationInfo
	{
		public string GroudId;
		public long MemberNo;
		public long OpponentMemberNo;
		public RelationCode Code;
		public long SocialPoint;
		public string ExtraData;
		public string RegDate;
	}

	public interface HSPAmigoCB { void OnResult(HSPResult result); }
	public interface HSPAmigoRelationResultCB { void OnReceive(List<HSPAmigoRelationResult> results, HSPResult result); }
	public interface HSPAmigoRelationsCB { void OnReceive(List<HSPAmigoRelationInfo> results, HSPResult result); }
	public interface HSPAmigoMatesCountCB { void OnReceive(long count, HSPResult result); }
	public interface HSPAmigoMatesCB { void OnReceive(List<long> memberNos, HSPResult result); }
	public interface HSPAmigoQuerySocialPointCB { void OnReceive(long socialPoint, HSPResult result); }
	public interface HSPAmigoQueryExtraDataCB { void OnReceive(string extraData, HSPResult result); }
}
