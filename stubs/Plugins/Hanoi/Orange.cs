// Stand-in for the Hanoi / Orange sign-in SDK (Hanoi.Orange, Hanoi.ProfileInfo, Hanoi.DetailProfileInfo, Hanoi.GenderType, OrangeResult):
// every login succeeds as a guest with the member number of HspNative; no profile is stored, so profile queries give empty results and
// profile changes succeed.
using System;
using System.Collections.Generic;

public class OrangeResult
{
	public OrangeResult(int code, int detailCode, string message)
	{
		Code = code;
		DetailCode = detailCode;
		Message = message;
	}

	internal static OrangeResult Success()
	{
		return new OrangeResult(0, 0, string.Empty);
	}

	/// <summary>0 is success.</summary>
	public int Code { get; private set; }
	public int DetailCode { get; private set; }
	public string Message { get; private set; }

	public bool IsSuccess()
	{
		return Code == 0;
	}
}

namespace Hanoi
{
	public enum GenderType
	{
		None,
		Male,
		Female,
	}

	public class ProfileInfo
	{
		public long MemberNo { get; set; }
		public string Nickname { get; set; }
		public string ThumbnailURL { get; set; }
		public string PhotoURL { get; set; }
		public string LastLoggedInTime { get; set; }
	}

	public class DetailProfileInfo
	{
		public int Age { get; set; }
		public GenderType Gender { get; set; }
		public string StatusMessage { get; set; }
	}

	public static class Orange
	{
		/// <summary>Provider name of the current login ("guest" after any login here); null before one.</summary>
		public static string LoggedInType { get; private set; }

		public static long MemberNo { get { return HspNative.MemberNo; } }

		/// <summary>Every provider signs in as a guest: the stand-in holds no provider accounts.</summary>
		public static void Login(string loginType, IDictionary<string, string> parameters, Action<OrangeResult> callback)
		{
			LoginAsGuest(callback);
		}

		public static void TestLogin(string uuid, Action<OrangeResult> callback)
		{
			LoginAsGuest(callback);
		}

		private static void LoginAsGuest(Action<OrangeResult> callback)
		{
			LoggedInType = "guest";
			if (callback != null)
				callback(OrangeResult.Success());
		}

		public static void Profile(List<long> memberNos, Action<OrangeResult, Dictionary<long, ProfileInfo>> callback)
		{
			if (callback != null)
				callback(OrangeResult.Success(), new Dictionary<long, ProfileInfo>());
		}

		public static void DetailProfile(long memberNo, Action<OrangeResult, DetailProfileInfo> callback)
		{
			if (callback != null)
				callback(OrangeResult.Success(), new DetailProfileInfo { Age = -1, Gender = GenderType.None, StatusMessage = string.Empty });
		}

		public static void ModifyNickname(string nickname, Action<OrangeResult> callback)
		{
			Done(callback);
		}

		public static void ModifyAge(string birthDate, Action<OrangeResult> callback)
		{
			Done(callback);
		}

		public static void ModifyGender(GenderType gender, Action<OrangeResult> callback)
		{
			Done(callback);
		}

		public static void ModifyStatusMessage(string statusMessage, Action<OrangeResult> callback)
		{
			Done(callback);
		}

		private static void Done(Action<OrangeResult> callback)
		{
			if (callback != null)
				callback(OrangeResult.Success());
		}
	}
}
