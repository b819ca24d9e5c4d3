/*
 * Shows one boss-raid result mail. Init parses the mail content into a BR_REWARD_INFO and points
 * the shared draggable camera and viewport at this popup's area. It then passes the parsed data to
 * the ViewRaidResultMailContent component, which does the layout. While the popup is enabled, a
 * closer keyed by this object's instance ID sits on the global UI closer stack, so a close action
 * reaches MessageClose. MessageDelete sends the mail UID to the server and closes at once;
 * DeleteMailCB later confirms the delete and tells MailUI which UIDs went away.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mail UI
/// </summary>
public class ViewRaidResultMail : GHSingleton<ViewRaidResultMail, ViewRaidResultMailAttribute>
{
	TextMesh	receiveDate;
	TextMesh	sandUserName;
	UISprite	boundArea;
	GameObject	btnDelete;
	GameObject	m_ItemBox;

	UIDraggableCamera	uIDraggableCamera;
	UIViewport			uIViewport;

	Transform			cameraInitPosTr;
	Transform			topLeft;       // Area to limit camera viewing area
	Transform			bottomRight;   // Area to limit camera viewing area

	UIAnchor			m_ItemBoxUIAnchor;

	/// <summary>
	/// One instance is kept for the component's life and refilled by ParseFromString on each Init;
	/// the content view is handed this same object.
	/// </summary>
	private BR_REWARD_INFO	bossRaidRewardInfo = new BR_REWARD_INFO();

	Server.MailInfo		_mailInfo;

	/// <summary>
	/// Guards InitPrefab so the child lookups run only once; Init calls it before touching any of
	/// those fields.
	/// </summary>
	bool initPrefab = false;

	/// <summary>
	/// Holds the UIDs of the last delete request, because DeleteMailCB runs later and must pass the
	/// same list to MailUI.
	/// </summary>
	List<long> deleteMailUIDList;

	/// <summary>Enable the component</summary>
	private void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);

		// Register UI closer
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		// Whoever pops this closer from the stack runs MessageClose, the same path MessageDelete
		// ends with.
		closer.closeFn = MessageClose;
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);
	}

	/// <summary>Disable the component</summary>
	private void OnDisable()
	{
		// Remove closer
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void InitPrefab()
	{
		if (!initPrefab)
		{
			receiveDate = transform.FindChild("ReceiveDate").GetComponent<TextMesh>();
			sandUserName = transform.FindChild("SandUserName").GetComponent<TextMesh>();
			btnDelete = transform.FindChild("BtnDelete").gameObject;

			initPrefab = true;
		}
	}

	/// <summary>Initialize status</summary>
	public void Init(Server.MailInfo mailInfo, bool _isGuildRaid = false)
	{
		InitPrefab();
		gameObject.SetActive(true);

		_mailInfo = mailInfo;

		// A failed parse only logs a warning; Init still goes on, and the content view is filled
		// from whatever the info object holds.
		bool isParse = bossRaidRewardInfo.ParseFromString(_mailInfo.content); 
		if (!isParse) {
			Debug.LogWarning("Invalid string split data. please check [mailInfo.mailInfo.content]!");
		}

		Transform subUI1 = GameObject.Find("MenuMainItemListUI2").transform;	// AnchorCenter

		Transform subUI = GameObject.Find("MenuContentsUI2").transform;			// 미션, 편지 등등

		m_ItemBox = subUI1.FindChild("AnchorCenter/Panel/ViewRaidResultMailContent").gameObject;

		// The draggable camera and its viewport both sit on the Camera child of
		// MenuMainItemListUI2, while the bound markers come from MenuContentsUI2.
		uIDraggableCamera = subUI1.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor = subUI1.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		uIViewport = subUI1.Find("Camera").GetComponent<UIViewport>();

		topLeft = subUI.FindChild("Camera/ViewRaidResultMailArea/TopLeft");
		bottomRight = subUI.FindChild("Camera/ViewRaidResultMailArea/BottomRight").transform;
		cameraInitPosTr = subUI.FindChild("Camera/ViewRaidResultMailArea/CameraInitPos").transform;
		boundArea = m_ItemBox.transform.FindChild("BoundArea").GetComponent<UISprite>();

		// Init uiviewport
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		// The viewport's source camera and the anchor's UI camera are both the Camera found by
		// TG.FindParent above this popup.
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		uIDraggableCamera.Press(true);
		// A drag scale of (0, 1) lets the camera scroll only vertically.
		uIDraggableCamera.scale = new Vector2(0, 1);

		m_ItemBox.SetActive(true);
		ViewRaidResultMailContent ci = m_ItemBox.GetComponent<ViewRaidResultMailContent>();
		ci.Init(bossRaidRewardInfo, _isGuildRaid);

		if (GHGlobal.ShowDebugLog) Debug.Log("bossRaidRewardInfo.BossID = " + bossRaidRewardInfo.BossID);

		receiveDate.text = _mailInfo.sendTime.ToString();
		sandUserName.text = string.Format("<color=#dfa031>{0}</color>  {1}", GetLoc.Get("보낸이"), GetLoc.Get("운영자"));

		// This 450 by 500 size holds only until the content's SetBoundArea coroutine runs a frame
		// later and sets the height from the row and reward counts.
		boundArea.transform.localScale = new Vector3(450, 500, 1);

		// Resets the scroll, so each opened mail starts at CameraInitPos.
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

		// Only the first open of an unread mail marks it read, stamps receiveTime from the current
		// real-time ticks and sends the read request; reopening sends nothing.
		if (_mailInfo.isRead == 0)
		{
			_mailInfo.isRead = 1;

			_mailInfo.receiveTime = new System.DateTime(GHGlobal.GetCurrentRealTimeTicks());

			ServerMessage.instance.ReadMailRequest(_mailInfo.mailUID, Definition.Protocol.CGNETMESSAGE_RESULT_READ_MAIL);
		}

		StagePropertie.RegisteUnload(this);
	}

	/// <summary>
	/// With enable false the collider is off and both the background and the label drop to half
	/// alpha; true restores full input and color.
	/// </summary>
	public void BtnDeleteState(bool enable)
	{
		btnDelete.GetComponent<Collider>().enabled = enable;
		btnDelete.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = enable == false ? new Color(1, 1, 1, 0.5f) : new Color(1, 1, 1, 1);
		btnDelete.transform.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor(enable == false ? new Color(1, 1, 1, 0.5f) : new Color(1, 1, 1, 1));
	}
	
	/// <summary>Delete mail</summary>
	void MessageDelete()
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("MessageDelete");

		// A fresh list on each call, so DeleteMailCB reports the UID of the latest request.
		deleteMailUIDList = new List<long>(1);
		deleteMailUIDList.Clear();
		deleteMailUIDList.Add(_mailInfo.mailUID);

		foreach (int item in deleteMailUIDList)
		{
			if (GHGlobal.ShowDebugLog) Debug.Log("item = " + item);
		}

		// The popup closes right after the request is sent, without waiting for the reply; the
		// result is shown from DeleteMailCB.
		ServerMessage.instance.DeleteMail(deleteMailUIDList, Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_MAIL, DeleteMailCB);

		MessageClose();
	}

	/// <summary>Delete Mail callback</summary>
	private void DeleteMailCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_DELETE_MAIL receiveData = new Server.MsgStruct.SMESSAGE_RESULT_DELETE_MAIL(byteData);
		// When ShowErrorConfirmMessage returns true, nothing more runs, so neither the confirm
		// popup nor SortDeleteMail happens.
		if (ErrorDefinition.ShowErrorConfirmMessage(receiveData.nResult))
			return;

		ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get( "삭제_완료" )
				, GetLoc.Get( "해당 메일을 삭제하였습니다." ), Modalable.ModalType.Modal);

		GHSingleton<MailUI, MailUIAttribute>.instance.SortDeleteMail(deleteMailUIDList);
	}

	/// <summary>
	/// Hides the content box and the popup, then asks MailUI to refresh its current tab.
	/// </summary>
	void MessageClose()
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("MessageClose");

		m_ItemBox.SetActive(false);
		gameObject.SetActive(false);

		GHSingleton<MailUI, MailUIAttribute>.instance.CurrentTapRefresh ();
	}
}
