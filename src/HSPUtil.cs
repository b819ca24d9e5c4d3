/*
 * A static utility facade over the native bridge. Version, locale, carrier, push-launch and
 * permission checks return synchronously through UtilGet. Alert views, address book loading, auth
 * checks and permission requests go through UtilCall and report later through the callback they
 * take. The nested interfaces and enums define those callback shapes and the values they carry.
 * UtilGet and UtilCall keep separate code numbers, so the same number can mean different
 * operations in each.
 */
using NE.Hsp;
using System;
using System.Collections.Generic;

public class HSPUtil
{
	public interface HSPAlertViewWithAgeRequirementCB
	{
		void OnCheckResult( HSPAgeRequirement ageRequirement );
	}

	public enum HSPAgeRequirement
	{
		HSP_KID_NOT_PERMITTED_BY_PARENTS,
		HSP_KID_PERMITTED_BY_PARENTS,
		HSP_ADULT,
		HSP_ALREADY_AUTHENTICATED_AS_ADULT,
	}
	
	public interface HSPAlertViewWithToastTermsCB
	{
		void onCheckResult( bool isAgree );
	}
	
	public interface HSPAddressBookInfoCB
	{
		void onReceive(List<HSPAddressBookPersonalInfo> addressBookPersonalInfos, HSPResult result);
	}
	
	public enum HSPToastAuthType
	{
		REAUTH_TYPE,
		PAYMENT_TYPE,
	}
	
	public enum HSPJogaResult 
	{
		HSP_JOGA_AGREE,
		HSP_JOGA_CANCELED,
		HSP_JOGA_ALREADY_AGREED, 
	}
	
	public interface HSPJogaWebViewCB
	{
		void onResult(HSPJogaResult resultStatus);
	}

	/// <summary>
	/// Read from the Unity-side plugin, whereas HSPNativeSdkVersion asks the native side on every
	/// access. The two values can therefore differ.
	/// </summary>
	public static string HSPUnitySdkVersion
	{
		get { return HSPUnityPlugin.Version; }
	}
	
	public static string HSPNativeSdkVersion
	{
		get { return HspNativeBridge.UtilGet<String>( 0 ); }
	}

	public static String GetSystemLanguageCode ()
	{
		return HspNativeBridge.UtilGet<String>( 2 );
	}

	public static String GetCountryCode()
	{
		return HspNativeBridge.UtilGet<String>( 3 );
	}

	public static String GetCarrierName()
	{
		return HspNativeBridge.UtilGet<String>( 4 );
	}

	public static String GetCarrierCode()
	{
		return HspNativeBridge.UtilGet<String>( 5 );
	}

	public static void AlertViewWithAgeRequirement(HSPAlertViewWithAgeRequirementCB callback)
	{
		HspNativeBridge.UtilCall( 2, callback );
	}

	[Obsolete("AlertViewWithToastTerms() is deprecated. use ShowTermsView().", false)]
	public static void AlertViewWithToastTerms(HSPAlertViewWithToastTermsCB callback)
	{
		HspNativeBridge.UtilCall( 4, callback );
	}

	/// <summary>
	/// The list of HSPAddressBookPersonalInfo entries arrives through the callback together with an
	/// HSPResult, not as a return value.
	/// </summary>
	public static void QueryAddressBookInfos (HSPAddressBookInfoCB callback)
	{
		HspNativeBridge.UtilCall( 5, callback );
	}


	public static void JogaWebView(HSPJogaWebViewCB callback)
	{
		HspNativeBridge.UtilCall( 3, callback );
	}

	/// <summary>
	/// Both Check methods deliver a result, a string and a bool through one Action. The matching
	/// Get...Url methods return a string synchronously instead.
	/// </summary>
	public static void CheckHangameUserAuthValid( System.Action<HSPResult, string, bool> callback )
	{
		HspNativeBridge.UtilCall( 6, callback );
	}
	
	public static string GetHangameUserAuthValidUrl()
	{
		return HspNativeBridge.UtilGet<string>( 6 );
	}
	
	public static void CheckToastUserAuthValid( System.Action<HSPResult, string, bool> callback )
	{
		HspNativeBridge.UtilCall( 7, callback );
	}

	public static string GetToastUserAuthValidUrl(HSPToastAuthType certType)
	{
		// Defaults to "TR" for REAUTH_TYPE, and only PAYMENT_TYPE switches it to "TP". The bridge
		// receives this two-letter code, not the enum.
		string toastCertType = "TR";
		/**
         * 재인증 타입.
         */
		if (certType == HSPToastAuthType.PAYMENT_TYPE)
		{
			/**
             * 결제 재인증 타입. 
             */
			toastCertType = "TP";
		}

		return HspNativeBridge.UtilGet<String>( 7, toastCertType );
	}

	public static bool IsLaunchedFromPush()
	{
		return HspNativeBridge.UtilGet<bool>( 9 );
	}

	[Obsolete("GetUniqueDeviceID() is deprecated.", false)]
	public static string GetUniqueDeviceID()
	{
		return HspNativeBridge.UtilGet<String>( 1 );
	}

	/// <summary>
	/// Checks the whole list in one synchronous call and returns a single bool. RequestPermissions
	/// is the asynchronous counterpart, reporting through a ResultDelegate.
	/// </summary>
	public static bool CheckPermissions(List<string> permissions)
	{
		return HspNativeBridge.UtilGet<bool>( 21, permissions );
	}
	
	public static void RequestPermissions (List<string> permissions, HSPCore.ResultDelegate callback)
	{
		HspNativeBridge.UtilCall( 29, callback, permissions );
	}

	/// <summary>
	/// This is the replacement named by the obsolete AlertViewWithToastTerms. Its callback is a
	/// plain Action&lt;bool&gt; instead of an HSPAlertViewWithToastTermsCB, and showAdPush is
	/// forwarded unchanged.
	/// </summary>
	public static void ShowTermsView (bool showAdPush, System.Action<bool> callback)
	{
		HspNativeBridge.UtilCall( 30, callback, showAdPush );
	}
}
