/*
 * Shows details of one guardian the user owns in the child "ItemInfo" panel. Init stores the
 * guardian UID and list type so that MessageChange can hide this window and reopen MyGuardianList
 * with the same values. Enabling the window registers a closer keyed by this object's instance ID,
 * and disabling removes it by the same ID.
 */
using UnityEngine;

public class GuardianInfoWindow : MonoBehaviour
{
	public static GuardianInfoWindow instance;
	private MyGuardianInfoUI myGuardianInfoUI;
	private MyGuardianList.ListType listType;
	private int guardianUID;

	void Awake()
	{
		// OnDestroy resets this to null.
		instance = this;

		// The child "ItemInfo" must carry MyGuardianInfoUI, because Init uses it directly.
		myGuardianInfoUI = transform.FindChild("ItemInfo").GetComponent<MyGuardianInfoUI>();
	}

	void OnEnable()
	{
		// ESC키 처리를 위해 등록
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;

		GHGlobal.PushUiCloserStack(uiCloser);

		GHGlobal.UIScaleTween(this.gameObject);
	}

	void OnDisable()
	{
		// ESC키 처리 등록 해제
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	// 유저가 보유하고 있는 수호성 정보 창에서 호출하는 Init
	public void Init(int guardianUID, MyGuardianList.ListType listType)
	{
		StagePropertie.RegisteUnload(this, false);
		this.guardianUID = guardianUID;
		this.listType = listType;

		// The child's Init is a coroutine started on this component, and it receives the panel's
		// current local position.
		StartCoroutine(myGuardianInfoUI.Init(guardianUID, myGuardianInfoUI.transform.localPosition));
	}

	private void MessageClose()
	{		
		if (GHGlobal.ShowDebugLog == true)
			Debug.Log("MessageClose");
		gameObject.SetActive(false);
	}

	private void MessageChange()
	{
		gameObject.SetActive(false);
		// Uses the values saved by Init, so guardianUID is 0 if Init never ran.
		MyGuardianList.instance.Init(guardianUID, listType);
	}

	private void MessageConfirm()
	{
		gameObject.SetActive(false);
	}
}
