// Stand-in for the HSP platform SDK's profiles (HSPProfile, HSPMyProfile, HSPDetailedProfile): no member has a stored profile, so loads call
// back with empty results and reports of one's own profile succeed without storing anything.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HSPProfile : IDisposable
{
	public interface HSPLoadProfilesCB
	{
		void OnProfilesLoad(List<HSPProfile> profileList, HSPResult result);
	}

	public interface HSPLoadDetailedProfileCB
	{
		void OnDetailedProfileLoad(HSPDetailedProfile detailedProfile, HSPResult result);
	}

	public interface HSPRequestProileImageUrlsCB
	{
		void OnProfileImageUrlsReceive(List<string> urlList, HSPResult result);
	}

	public interface HSPQueryCurrentGameNosCB
	{
		void OnCurrentGameNosReceive(Dictionary<long, int> gameNoList, HSPResult result);
	}

	protected readonly int handle;

	public HSPProfile(int handle)
	{
		this.handle = handle;
	}

	public static void LoadProfiles(List<long> memberNos, HSPLoadProfilesCB callback)
	{
		if (callback != null)
			callback.OnProfilesLoad(new List<HSPProfile>(), HSPResult.Success());
	}

	/// <summary>The URL list runs parallel to memberNos; no member has a profile image, so every URL is empty.</summary>
	public static void RequestProfileImageUrls(List<long> memberNos, bool isThumbnail, HSPRequestProileImageUrlsCB callback)
	{
		if (callback == null)
			return;
		List<string> urls = new List<string>();
		for (int i = 0; i < memberNos.Count; i++)
			urls.Add(string.Empty);
		callback.OnProfileImageUrlsReceive(urls, HSPResult.Success());
	}

	public void LoadDetailedProfile(HSPLoadDetailedProfileCB callback)
	{
		if (callback != null)
			callback.OnDetailedProfileLoad(new HSPDetailedProfile(handle), HSPResult.Success());
	}

	public virtual long GetMemberNo() { return 0; }
	public string GetNickname() { return string.Empty; }
	public string GetLastLoginDate() { return string.Empty; }
	public string GetProfileImageURL(bool isThumbnail) { return string.Empty; }

	public void Dispose()
	{
	}
}

public class HSPMyProfile : HSPProfile
{
	public interface HSPLoadMyProfileCB
	{
		void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result);
	}

	public interface HSPChangeMyProfileListener
	{
		void OnMyProfileAllPropertiesChange();
		void OnMyProfileBirthDateChange(int birthYear);
		void OnMyProfileExposeAgeChange(bool exposeAge);
		void OnMyProfileExposeGenderChange(bool exposeGender);
		void OnMyProfileExposeIdpIDChange();
		void OnMyProfileExposeOnlineChange(bool exposeOnline);
		void OnMyProfileGameUserDataChange(string gameUserData);
		void OnMyProfileGenderChange(HSPDetailedProfile.HSPGender gender);
		void OnMyProfileIdpIDChange();
		void OnMyProfileImageChange();
		void OnMyProfileNicknameChange(string nickname);
		void OnMyProfilePhoneNoChange(string phoneNo);
		void OnMyProfileTodayWordsChange(string message);
		void OnMyProfileUseAddressBookChange(bool addressbook);
	}

	public interface HSPReportNicknameCB { void OnReport(HSPResult result); }
	public interface HSPReportTodayWordsCB { void OnReport(HSPResult result); }
	public interface HSPReportGenderCB { void OnReport(HSPResult result); }
	public interface HSPReportBirthDateCB { void OnReport(HSPResult result); }
	public interface HSPRequestCertificationNoCB { void OnReport(HSPResult result); }
	public interface HSPReportPhoneNoCB { void OnReport(HSPResult result); }
	public interface HSPReportIdpIDCB { void OnReport(HSPResult result); }
	public interface HSPReportGameUserDataCB { void OnReport(HSPResult result); }
	public interface HSPUploadProfileImageCB { void OnUpload(HSPResult result); }
	public interface HSPDeleteProfileImageCB { void OnDelete(HSPResult result); }
	public interface HSPConfirmToExposeOnlineCB { void OnConfirm(HSPResult result); }
	public interface HSPConfirmToExposeAgeCB { void OnConfirm(HSPResult result); }
	public interface HSPConfirmToExposeGenderCB { void OnConfirm(HSPResult result); }
	public interface HSPConfirmToExposeIdpIDCB { void OnConfirm(HSPResult result); }
	public interface HSPConfirmToUseAddressbookCB { void OnConfirm(HSPResult result); }

	public HSPMyProfile(int handle) : base(handle)
	{
	}

	/// <summary>The signed-in member's own profile: the member number of the stand-in's guest login, nothing else stored.</summary>
	public static void LoadMyProfile(HSPLoadMyProfileCB callback)
	{
		if (callback != null)
			callback.OnMyProfileLoad(new HSPMyProfile(0), HSPResult.Success());
	}

	public override long GetMemberNo() { return HspNative.MemberNo; }

	public void ReportNickname(string nickname, HSPReportNicknameCB callback)
	{
		if (callback != null)
			callback.OnReport(HSPResult.Success());
	}

	public void ReportTodayWords(string todayWords, HSPReportTodayWordsCB callback)
	{
		if (callback != null)
			callback.OnReport(HSPResult.Success());
	}

	public void ReportGender(HSPDetailedProfile.HSPGender gender, HSPReportGenderCB callback)
	{
		if (callback != null)
			callback.OnReport(HSPResult.Success());
	}

	/// <summary>No profile image is stored: the callback gets a null texture.</summary>
	public void LoadMyProfileImage(Action<HSPResult, Texture2D> callback)
	{
		if (callback != null)
			callback(HSPResult.Success(), null);
	}
}

public class HSPDetailedProfile : IDisposable
{
	public enum HSPGender
	{
		HSP_GENDER_UNKNOWN = 0,
		HSP_GENDER_MALE = 1,
		HSP_GENDER_FEMALE = 2,
	}

	private readonly int handle;

	public HSPDetailedProfile(int handle)
	{
		this.handle = handle;
	}

	public int GetAge() { return -1; }
	public HSPGender GetGender() { return HSPGender.HSP_GENDER_UNKNOWN; }
	public string GetTodayWords() { return string.Empty; }

	public void Dispose()
	{
	}
}
