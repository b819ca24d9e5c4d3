/*
 * Fills a panel with the code, the password and an expiry one month past the current real time,
 * and hides the panel on confirm. InitInstance must run before the static instance is usable, and
 * OnDestroy clears that instance only if it still points here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class DataTransferInfo : MonoBehaviour
{
    public static DataTransferInfo	instance = null;

    public void InitInstance()
	{
		instance = this;
	}
	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}

	public void Init(string nickname, string password)
    {
        StagePropertie.RegisteUnload(this);
		// AddMonths clamps to the target month's last day when the same day doesn't exist there.
		DateTime expiredDate = GHGlobal.GetCurrentRealDateTime().AddMonths(1);

		var code = transform.Find("Code/CodeText").GetComponent<TextMesh>();
		var pw = transform.Find("Password/PasswordText").GetComponent<TextMesh>();
		var valid = transform.Find("VaildDate/ValidText").GetComponent<TextMesh>();

		code.text = nickname;
		pw.text = password;
		valid.text = string.Format(GetLoc.Get("DataTransferInfo_이전기간"), expiredDate.Year, expiredDate.Month, expiredDate.Day, expiredDate.Hour, expiredDate.Minute, expiredDate.Second);
	}
    void MessageConfirm()
    {
        gameObject.SetActive(false);
    }
    void EndGame(ConfirmUI.QueryType quaryType)
    {
        GHGlobal.DoCloseApp();
    }

}
