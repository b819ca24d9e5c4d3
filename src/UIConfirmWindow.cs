/*
 * A modal confirm dialog held in a static instance. Awake registers it and finds both button sets,
 * and Start fetches the text mesh and hides the window. ShowMessage sets the text, can redirect
 * the receiver, disables every scene collider except this window's own, registers with
 * StagePropertie and shows the button set for the type. A click sends the configured message name
 * to messageReceiver and then CloseWindow restores the saved collider states. ShowMessage must
 * therefore run before CloseWindow, whose arrays are otherwise null.
 */
using UnityEngine;
 
public class UIConfirmWindow : MonoBehaviour {
	public enum ConfirmType	{
		YesNo,
		Ok
	};
	TextMesh confirmText	= null;
	/// <summary>
	/// Awake always overwrites this with the newest window, only logging if one existed, and
	/// OnDestroy clears it only while it still points at the destroyed window.
	/// </summary>
	public static UIConfirmWindow instance;		// 유일 객체
	bool[] keepEnabled		= null;
	Collider[] keptColliders	= null;
	
	GameObject yesButtonSet;
	GameObject yesNoButtonSet;
	
	[SerializeField] private bool initTextOnStart	= true;
	
	public GameObject messageReceiver;
	public string confirmReceiveName = "OnClickConfirm";
	public string cancleReceiveName = "OnClickCancle";
	
	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}
	
	void Awake () 
	{
		if( instance != null ) Debug.Log(" instance is not null !!");
		instance = this;		
		yesButtonSet = transform.FindChild( "YesButtonSet").gameObject;
		yesNoButtonSet = transform.FindChild( "YesNoButtonSet").gameObject;		
	}
	
	void Start () 
	{
		confirmText = transform.FindChild("ConfirmText").GetComponent<TextMesh>();
		// With initTextOnStart false, the text authored in the scene is kept.
		if(initTextOnStart) confirmText.text = string.Empty;
			
		gameObject.SetActive( false );
	}
	
	public void ShowMessage( string message )
	{
		ShowMessage( message, ConfirmType.YesNo, null );
	}
	
	public void ShowMessage( string message, ConfirmType type )
	{
		ShowMessage( message,  type, null);
	}
	
	public void ShowMessage( string message, ConfirmType type, GameObject sender)
	{
		// A null sender keeps the previous messageReceiver, so one must already be assigned before
		// a button is clicked.
		if(sender)
		{
			messageReceiver = sender;	
		}

		confirmText.text = message;
		
		// Every collider's enabled state is saved with the collider so the dialog is the only touch
		// target; CloseWindow restores these same colliders, so none may be destroyed until then.
		Collider[] colliders = keptColliders = (Collider[])FindObjectsOfType(typeof( Collider ));
		keepEnabled = new bool[colliders.Length];
		
		for( int i=0;i<colliders.Length;++i)
		{
			keepEnabled[i] = colliders[i].enabled;
			colliders[i].enabled = false;
		}
		// The loop above also disabled this window's collider, so it is turned back on here to
		// keep the dialog clickable; this requires a Collider on the same object.
		GetComponent<Collider>().enabled = true;

		StagePropertie.RegisteUnload( this, false, null );
		
		switch( type )
		{
		case ConfirmType.Ok:
			yesButtonSet.SetActive( true );
			yesNoButtonSet.SetActive( false );
			break;
		case ConfirmType.YesNo:
			yesNoButtonSet.SetActive( true );
			yesButtonSet.SetActive( false );
			break;
		}
	}
	
	
	public void OnClickConfirm( )
	{
		if(GHGlobal.ShowDebugLog)		Debug.Log(confirmReceiveName);
		if(GHGlobal.ShowDebugLog) 		Debug.Log(gameObject);
		// The window itself is passed as the argument, and DontRequireReceiver avoids an error
		// when the receiver has no such method.
		messageReceiver.SendMessage( confirmReceiveName, gameObject, SendMessageOptions.DontRequireReceiver );
		CloseWindow();
	}
	
	public void OnClickCancle()
	{
		if(GHGlobal.ShowDebugLog) 		Debug.Log(confirmReceiveName);
		if(GHGlobal.ShowDebugLog) 		Debug.Log(gameObject);
		messageReceiver.SendMessage( cancleReceiveName, gameObject, SendMessageOptions.DontRequireReceiver );
		CloseWindow();
	}
	
	void CloseWindow()
	{
		
		// The colliders ShowMessage saved, this window's own among them when it was shown while
		// active.
		gameObject.SetActive( false );
		Collider[] colliders = keptColliders;
		
		for( int i=0;i<colliders.Length;++i)
		{
			// keepEnabled is filled index by index with keptColliders, so both arrays must come
			// from the same ShowMessage call.
			colliders[i].enabled = keepEnabled[i];
		}
	}
}
