/*
 * Configures where the language-selection singleton prefab goes and runs the dialog that picks a
 * starting language from the device country code. Init must be called first: it clears
 * isSelectedLanguage, caches six checkboxes by child path, and starts InitLanguageI. InitLanguageI
 * waits for the country code, flags the matching checkbox, and stores the language name under the
 * PlayerPrefs key "Language". OnEnable pushes MessageClose onto GHGlobal's closer stack under this
 * object's instance ID, and OnDisable removes it. Closing sets isSelectedLanguage and deactivates
 * the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Overrides the GHSingletonAttribute values for this dialog: the parent path, the prefab name and
/// the local offset.
/// </summary>
public class GHLanguageSelectionAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return "TermsUIPrefab/Camera/Panel/MiddleAnchor"; }
	}
	
	public override string PrefabName
	{
		get { return "GHLanguageSelection"; }
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return new Vector3( 0f, 0f, -718.4842f );
		}
	}
}


public class GHLanguageSelection: GHSingleton< GHLanguageSelection, GHLanguageSelectionAttribute >
{
	public string selectedLanguageStr;		// 선택된 언어의 string값
	/// <summary>
	/// False from Init until MessageClose runs.
	/// </summary>
	public bool isSelectedLanguage;			// 선택이 끝났는지
	
	private UICheckbox checkboxKorean;
	private UICheckbox checkboxEnglish;
	private UICheckbox checkboxJapanese;
	private UICheckbox checkboxChineseS;
	private UICheckbox checkboxChineseT;
	private UICheckbox checkboxThai;

	void OnEnable()
	{
		GHGlobal.UIScaleTween(this.gameObject);

		// The closer is keyed by this object's instance ID, so OnDisable removes the same entry.
		GHGlobal.UICloser closer = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
		closer.closeFn = MessageClose;
		closer.tr = this.transform;
		GHGlobal.PushUiCloserStack(closer);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
	}

	public void Init()
	{
		isSelectedLanguage = false;

		checkboxKorean = this.transform.FindChild("SelectionKorean/Checkbox").GetComponent<UICheckbox>();
		checkboxEnglish = this.transform.FindChild("SelectionEnglish/Checkbox").GetComponent<UICheckbox>();
		checkboxJapanese = this.transform.FindChild("SelectionJapanese/Checkbox").GetComponent<UICheckbox>();
		checkboxChineseS = this.transform.FindChild("SelectionChineseS/Checkbox").GetComponent<UICheckbox>();
		checkboxChineseT = this.transform.FindChild("SelectionChineseT/Checkbox").GetComponent<UICheckbox>();
		checkboxThai = this.transform.FindChild("SelectionThai/Checkbox").GetComponent<UICheckbox>();
		
		// The coroutine runs on TitleScene.instance rather than on this object, so it can be
		// started even while this dialog is inactive.
		TitleScene.instance.StartCoroutine(InitLanguageI());
	}	
	
	private IEnumerator InitLanguageI()
	{
		// Polls once per frame and waits indefinitely until the country code flag is set.
		while(GHGlobal.contryCodeInitComplete == false){
			yield return null;
		}

		// A null code and "ZZ" both become "US" and so end in English. Any code not listed, for
		// example "FR", also falls to the default case.
		string contryCode = GHGlobal.contryCode == null? "US": GHGlobal.contryCode;
		if(contryCode == "ZZ")
			contryCode = "US";

		// 기기설정 언어가 화면에 맞는 언어가 없을 시 영어로 변경
		switch(contryCode)
		{
		case "KR":
			SetDefaultCheck(checkboxKorean);			
			CheckMessageSelectionKorean();
			break;
		case "CN":
			SetDefaultCheck(checkboxChineseS);			
			CheckMessageSelectionChineseS();
			break;
		case "JP":
			SetDefaultCheck(checkboxJapanese);
			CheckMessageSelectionJapanese();
			break;
		case "TW":	// 대만,중국,홍콩
		case "HK":
		case "MO":
			SetDefaultCheck(checkboxChineseT);			
			CheckMessageSelectionChineseT();
			break;
		case "TH":
		case "LA":
			SetDefaultCheck(checkboxThai);			
			CheckMessageSelectionThai();
			break;
		case "US":	// 안드로이드 미국 포함 모든 국가 영어가 나온다.
		default:
           	SetDefaultCheck(checkboxEnglish);			
			CheckMessageSelectionEnglish();
			break;
		}

		StagePropertie.RegisteUnload(this, false);
	}

	/// <summary>
	/// Sets startsChecked on all six boxes, so exactly one box is flagged when the argument is one
	/// of them. Only the starting-state flags change here.
	/// </summary>
	private void SetDefaultCheck(UICheckbox defaultCheckbox)
	{
		checkboxKorean.startsChecked = checkboxKorean == defaultCheckbox;
		checkboxEnglish.startsChecked = checkboxEnglish == defaultCheckbox;
		checkboxJapanese.startsChecked = checkboxJapanese == defaultCheckbox;
		checkboxChineseS.startsChecked = checkboxChineseS == defaultCheckbox;
		checkboxChineseT.startsChecked = checkboxChineseT == defaultCheckbox;
		checkboxThai.startsChecked = checkboxThai == defaultCheckbox;
	}

	private void MessageClose()
	{
		isSelectedLanguage = true;
		
		// Logs the value that was actually stored, not the field.
		Debug.Log( "Selected language = " + PlayerPrefs.GetString( "Language" ) );
		
		this.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Each of these handlers writes one fixed name to "Language" and then leaves only its own
	/// checkbox flagged.
	/// </summary>
	private void CheckMessageSelectionKorean()
	{
		PlayerPrefs.SetString( "Language", "Korean" );
		CheckListOut(checkboxKorean);
	}
	
	private void CheckMessageSelectionEnglish()
	{
		PlayerPrefs.SetString( "Language", "English" );
		CheckListOut(checkboxEnglish);
	}
	
	private void CheckMessageSelectionJapanese()
	{
		PlayerPrefs.SetString( "Language", "Japanese" );
		CheckListOut(checkboxJapanese);
	} 
	
	private void CheckMessageSelectionChineseS()
	{
		PlayerPrefs.SetString( "Language", "ChineseS" );
		CheckListOut(checkboxChineseS);
	} 
	
	private void CheckMessageSelectionChineseT()
	{
		PlayerPrefs.SetString( "Language", "ChineseT" );
		CheckListOut(checkboxChineseT);
	}

	private void CheckMessageSelectionThai()
	{
		PlayerPrefs.SetString( "Language", "Thai" );
		CheckListOut(checkboxThai);
	}

	/// <summary>
	/// Only forwards to SetDefaultCheck.
	/// </summary>
	private void CheckListOut(UICheckbox _checkbox)
	{
		SetDefaultCheck(_checkbox);
	}
}
