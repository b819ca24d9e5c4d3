/*
 * Turns server ERROR_REASON codes into localized titles and messages and shows them.
 * ShowErrorConfirmMessage is the entry point. It treats 1 as success. For any other code it gets a
 * message from GetErrorReasonString and a title from GetErrorTitleString, then opens a ConfirmUI
 * dialog or a native popup. Both lookups go through GetLoc.Get: a few codes map to shared keys,
 * and the rest are keyed from the enum name.
 */
using UnityEngine;

public class ErrorDefinition
{
	private static string TEXT( string text  )
	{
		return text;
	}

	/// <summary>
	/// Writes the localized reason text for the code to the Unity log.
	/// </summary>
	public static void PrintErrorReasonString( ERROR_REASON p_iCode    )
	{
        Debug.Log(GetErrorReasonString(p_iCode));
	}	

    /// <summary>
    /// Picks a fixed title key for codes that share a title, and several input-related codes share
    /// one. Every other code falls through to the per-code lookup in GetErrorTitle.
    /// </summary>
    public static string GetErrorTitleString(ERROR_REASON eRROR_REASON)
    {
        string strResult = string.Empty;

        switch (eRROR_REASON)
        {
            case ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_DEFFERENT_OS:
                strResult = GetLoc.Get("데이터이행상의_주의");
                break;
                
			case ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_INVALID_PASSWORD:
			case ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_NOT_EXIST:
			case ERROR_REASON.ERROR_REASON_NOT_EXIST_COUPON_ID:
			case ERROR_REASON.ERROR_REASON_NOT_EXIST_NICKNAME:
                strResult = GetLoc.Get("입력_오류");
                break;
                
			case ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_ALEADY_USE:
				strResult = GetLoc.Get("데이터이행_이용_완료");
				break;

			case ERROR_REASON.ERROR_REASON_ALREADY_USE_COUPON_GROUP:
                strResult = GetLoc.Get("쿠폰_등록");
                break;
                
			case ERROR_REASON.ERROR_REASON_OVER_OTHER_USER_MAX_FRIEND_COUNT:
				strResult = GetLoc.Get("_친구신청자격제한");
				break;

			case ERROR_REASON.ERROR_REASON_TO_REQUEST_FRIEND_ALREADY_REQUEST_TO_ME:
				strResult = GetLoc.Get("_오류");
				break;

			case ERROR_REASON.ERROR_REASON_EVENT_GACHA_LIMIT_COUNT_OVER:
				strResult = GetLoc.Get("이용횟수초과");
				break;

			case ERROR_REASON.ERROR_REASON_NOT_EXIST_LOGIN_INFO:
				strResult = GetLoc.Get(string.Format("TITLE_{0}", eRROR_REASON));
				strResult = ErrorDefinition.GetErrorTitle(eRROR_REASON);
				break;
                
            default:
                strResult = ErrorDefinition.GetErrorTitle(eRROR_REASON);
                break;
        }

        return strResult;
    }

    /// <summary>
    /// Builds a per-code key from the enum name, so ERROR_REASON_INVALID_DATA gives
    /// TITLE_ERROR_REASON_INVALID_DATA. A lookup result equal to that key is treated as no entry,
    /// and the generic error title is used instead.
    /// </summary>
    public static string GetErrorTitle(ERROR_REASON eRROR_REASON)
    {
        string strResult = string.Empty;

        string strNew = string.Format("TITLE_{0}", eRROR_REASON);
        string strOLD = GetLoc.Get(strNew);
        Debug.Log(strOLD);

        if (strNew == strOLD)
        {
            strResult = GetLoc.Get("_오류");
        }
        else
        {
            strResult = strOLD;
        }

        return strResult;
    }

    /// <summary>
    /// Three IAP codes share one message key and two other codes are remapped; any other code is
    /// looked up by its own enum name.
    /// </summary>
    public static string GetErrorReasonString( ERROR_REASON p_iCode )
    {
        string strResult = string.Empty;

        switch(p_iCode)
        {
		case ERROR_REASON.ERROR_REASON_IAP_INVALID_RECEIVE_DATA:
		case ERROR_REASON.ERROR_REASON_IAP_INVALID_RECEIPT_DATA:
		case ERROR_REASON.ERROR_REASON_IAP_NOT_EXIST_CONFIG_INFO:
			strResult = GetLoc.Get("IAP_ERROR");
			break;
		case ERROR_REASON.ERROR_REASON_INVALID_DATA:
            strResult = GetLoc.Get("CLIENT_INVALID_DATA");
            break;
		case ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_NOT_EXIST:
			strResult = GetLoc.Get("NOT_EXIST_REQUEST_OF_TRANSFER_ACCOUNT");
			break;
		default:
			// An int cast to ERROR_REASON with no named member gives its number from ToString, so
			// a code of 9999 is looked up under the key 9999.
			strResult = GetLoc.Get(p_iCode.ToString());
            break;
        }

        return strResult;
    }
    
    /// <summary>
    /// Only 1 means no error: nothing is shown and false is returned. Any other value is cast to
    /// ERROR_REASON and shown, and true is returned. confirmType picks the dialog (a Yes/No one
    /// for defaultConfirm).
    /// </summary>
    internal static bool ShowErrorConfirmMessage(int checkResult, ConfirmUI.ExcuteFn fn = null, ConfirmUI.ConfirmTypes confirmType = ConfirmUI.ConfirmTypes.onlyConfirm)
    {
        if (checkResult == 1)
        {
            return false;
        }

        ERROR_REASON eErrorKey = (ERROR_REASON)checkResult;
        // Turns off the server wait UI before the dialog opens, when a ServerMessage instance
        // exists.
        if (ServerMessage.instance) ServerMessage.instance.ServerWaitUI(false);
        string strErrorReason = ErrorDefinition.GetErrorReasonString(eErrorKey);
        string strErrorTitle = ErrorDefinition.GetErrorTitleString(eErrorKey);

        // Without a registered UI of that type this falls back to a native alert. fn is not passed
        // there, so the callback never runs on that path.
        if (ConfirmUI.confirmUIMap.ContainsKey(confirmType))
        {
            ConfirmUI.confirmUIMap[confirmType].ShowConfirmUI(fn, strErrorTitle, strErrorReason, Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }
        else
        {
            Debug.LogWarning(strErrorReason);
            ServerMessage.ShowNativePopupMessage(strErrorTitle, strErrorReason);
        }
        return true;
    }
}
