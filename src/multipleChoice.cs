/*
 * Shows a confirmation dialog with two or three labeled buttons, each tied to a callback.
 * Init3Button or Init2Button finds the child objects once, sizes the box, places the buttons and
 * shows the dialog. It records each slot's label, and that label also keys a BtnCommand. A button
 * handler looks up its slot's label, calls that command's callback with the label and hides the
 * dialog. Each enable calls GHGlobal.UIScaleTween and pushes a closer that only hides the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Returns fixed values for the OrigianlPath, PrefabName and LocalPosition overrides.
/// </summary>
public class multipleChoiceAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}

    public override string PrefabName
    {
        get
        {
            return "multipleChoice";
        }
    }


    public override MessageVector3 LocalPosition
    {
        get
        {
			return (MessageVector3)new Vector3(-0.0001037121f, 0.0f, -1442.635f);
        }
    }
}

public class multipleChoice : GHSingleton<multipleChoice, multipleChoiceAttribute>
{
	#region prefab
	TextMesh					textTitle;
	TextMesh					textDescription;

	GameObject					btn1;
	TextMesh					btn1Text;
	UISprite					btn1Sprite;

	GameObject					btn2;
	TextMesh					btn2Text;
	UISprite					btn2Sprite;

	GameObject					btn3;
	TextMesh					btn3Text;
	UISprite					btn3Sprite;

	Transform					boxSprite;
	Transform					boxSprite2;
	Transform					textTitleUnderLine;
	
	bool						isSettingPrefabs;
	
	/// <summary>
	/// Caches references to the named children; the Init methods run this once, through
	/// isSettingPrefabs, before touching any of them.
	/// </summary>
	void SettingPrefabs()
	{
		textTitle		= transform.FindChild("TextTitle").GetComponent<TextMesh>();
		textDescription	= transform.FindChild("TextDescription").GetComponent<TextMesh>();
		
		btn1			= transform.FindChild("Btn1").gameObject;
		btn1Text		= transform.FindChild("Btn1/Text").GetComponent<TextMesh>();
		btn1Sprite		= transform.FindChild("Btn1/Icon").GetComponent<UISprite>();
		btn2			= transform.FindChild("Btn2").gameObject;
		btn2Text		= transform.FindChild("Btn2/Text").GetComponent<TextMesh>();
		btn2Sprite		= transform.FindChild("Btn2/Icon").GetComponent<UISprite>();
		btn3			= transform.FindChild("Btn3").gameObject;
		btn3Text		= transform.FindChild("Btn3/Text").GetComponent<TextMesh>();
		btn3Sprite		= transform.FindChild("Btn3/Icon").GetComponent<UISprite>();
		
		boxSprite		= transform.FindChild("BoxSprite");
		boxSprite2		= transform.FindChild("BoxSprite2");
		textTitleUnderLine	= transform.FindChild("TextTitleUnderLine");
	}
	#endregion
	
	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);

        // The closer carries this object's instance ID and transform, and its close function is
        // MessageClose, which only hides the dialog.
        GHGlobal.UICloser uicloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uicloser.closeFn = MessageClose;
		uicloser.tr = transform;
		GHGlobal.PushUiCloserStack(uicloser);
	}
	
	void OnDestroy()
	{
		// Clears the inherited instance field so it no longer points at the destroyed dialog.
		instance = null;
	}
	
	public class BtnCommand
	{
		public string			btnString;
		public string			btnSprite;
        public System.Action<string> btnFunc;
		
		public BtnCommand(string _btnString, string _btnSprite, System.Action<string> _btnFunc)
		{
			btnString	= _btnString;
			btnSprite	= _btnSprite;
			btnFunc		= _btnFunc;
		}
	}
	
	/// <summary>
	/// Keyed by button label, not by slot, so repeated labels share one entry. With labels OK, OK,
	/// Cancel, both of the first two slots call the second OK callback. Entries from earlier
	/// dialogs stay; only btnString picks which ones are used.
	/// </summary>
	Dictionary<string, BtnCommand>	btnCommand		= new Dictionary<string, BtnCommand>(3);
	string[]						btnString		= new string[3];
	
	public void Init3Button(string title, string description,
		                    string btn1String, string btn1Sprite, System.Action<string> btn1Func,
		                    string btn2String, string btn2Sprite, System.Action<string> btn2Func,
		                    string btn3String, string btn3Sprite, System.Action<string> btn3Func)
	{

		// Every line below needs the child references, so they are found on the first call only.
		if(!isSettingPrefabs)
		{
			isSettingPrefabs		= true;
			
			SettingPrefabs();
		}
		
		boxSprite.localScale			= new Vector3(670f, 330f, 1f);
		boxSprite2.localScale			= new Vector3(617f, 160f, 1f);
		textTitleUnderLine.localScale	= new Vector3(617f, 2f, 1f);
		
		btn1.transform.localPosition	= new Vector3(-215f, -120f, -1f);
		btn2.transform.localPosition	= new Vector3(0, -120f, -1f);
		btn3.transform.localPosition	= new Vector3(215f, -120f, -1f);
		// Shown again because Init2Button hides the third button.
		btn3.SetActive(true);
		
		// Activating here runs OnEnable if the dialog was hidden, before the texts are filled in.
		gameObject.SetActive(true);
		
		btnCommand[btn1String]			= new BtnCommand(btn1String, btn1Sprite, btn1Func);
		btnCommand[btn2String]			= new BtnCommand(btn2String, btn2Sprite, btn2Func);
		btnCommand[btn3String]			= new BtnCommand(btn3String, btn3Sprite, btn3Func);
		
		btnString[0]					= btn1String;
		btnString[1]					= btn2String;
		btnString[2]					= btn3String;
		
		textTitle.text					= title;
		textDescription.text			= description;
		
		btn1Text.text					= btn1String;
		this.btn1Sprite.spriteName		= btn1Sprite;
		btn2Text.text					= btn2String;
		this.btn2Sprite.spriteName		= btn2Sprite;
		btn3Text.text					= btn3String;
		this.btn3Sprite.spriteName		= btn3Sprite;
		
	}
	
	public void Init2Button(string title, string description,
		string btn1String, string btn1Sprite, System.Action<string> btn1Func,
		string btn2String, string btn2Sprite, System.Action<string> btn2Func)
	{
		if(!isSettingPrefabs)
		{
			isSettingPrefabs		= true;
			
			SettingPrefabs();
		}
		
		boxSprite.localScale			= new Vector3(548f, 330f, 1f);
		boxSprite2.localScale			= new Vector3(498f, 160f, 1f);
		textTitleUnderLine.localScale	= new Vector3(511f, 2f, 1f);
		
		btn1.transform.localPosition	= new Vector3(-112f, -120f, -1f);
		btn2.transform.localPosition	= new Vector3(112f, -120f, -1f);
		// btnString[2] keeps any label from an earlier three-button call, but the third button
		// stays hidden.
		btn3.SetActive(false);
		
		gameObject.SetActive(true);
		
		btnCommand[btn1String]			= new BtnCommand(btn1String, btn1Sprite, btn1Func);
		btnCommand[btn2String]			= new BtnCommand(btn2String, btn2Sprite, btn2Func);
		
		btnString[0]					= btn1String;
		btnString[1]					= btn2String;
		
		textTitle.text					= title;
		textDescription.text			= description;
		
		btn1Text.text					= btn1String;
		this.btn1Sprite.spriteName		= btn1Sprite;
		btn2Text.text					= btn2String;
		this.btn2Sprite.spriteName		= btn2Sprite;
		
	}
	
	void MessageBtn1()
	{
		// Passes the slot's label to its callback, so one handler can tell several buttons apart;
		// the dialog hides after the callback returns.
		btnCommand[btnString[0]].btnFunc(btnString[0]);
		gameObject.SetActive(false);
	}
	
	void MessageBtn2()
	{
		btnCommand[btnString[1]].btnFunc(btnString[1]);
		gameObject.SetActive(false);
	}
	
	void MessageBtn3()
	{
		btnCommand[btnString[2]].btnFunc(btnString[2]);
		gameObject.SetActive(false);
	}
	
	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
