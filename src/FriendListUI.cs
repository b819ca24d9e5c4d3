/*
 * A Unity popup that lists the player's friends, their pending incoming friend requests, a
 * find/invite page and their Facebook friends, switching between these with tab handlers. Init
 * finds the scene objects, raises the list camera's depth and opens the friend list tab. Each tab
 * handler restyles the tab buttons, toggles panels, destroys the rows held in the static itemBoxs
 * and rebuilds them by cloning a hidden template row. Server replies arrive as byte arrays in
 * callbacks that parse them into message structs and update friendInfoRequestList or
 * GHGlobal.instance.friendInfos. Facebook work runs as coroutines that poll GHFacebookManager
 * flags each frame before continuing, and OnEnable/OnDisable register and remove a closer on the
 * shared UI close stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Client;
using CodeStage.AntiCheat.ObscuredTypes;
using static Definition;
using static Server.MsgStruct;
using UnityEngine;

public class FriendListUI : GHSingleton<FriendListUI, FriendListUIAttribute>
{
	/// <summary>
	/// Current tab. It is Closed (-1) while hidden and is read by ReceiveFriendRequestList and the
	/// notify handlers to decide whether rows must be rebuilt right away.
	/// </summary>
	public FriendListUI.FriendListUIType friendListUIType = FriendListUI.FriendListUIType.Closed;

	private UIAnchor m_ItemBoxUIAnchor;

	private GameObject inviteFriend;

	/// <summary>
	/// Hidden template row that every list row is cloned from; Init deactivates it after finding
	/// it.
	/// </summary>
	private GameObject m_ItemBox;

	/// <summary>
	/// Parent of all row clones; SortByReceiveDateTime places rows relative to it.
	/// </summary>
	private Transform itemListParent;

	private UIViewport uIViewport;

	private Transform topLeft;

	private Transform bottomRight;

	/// <summary>
	/// Tab handlers move the draggable list camera back to this local position whenever a list is
	/// rebuilt.
	/// </summary>
	private Transform cameraInitPosTr;

	private UIDraggableCamera uIDraggableCamera;

	private Camera listCamera;

	private GameObject tabFind;

	private GameObject tabList;

	private GameObject tabRequest;

	private GameObject tabFacebookFriend;

	private GameObject listBg;

	private GameObject findFriend;

	private TextMesh friendCount;

	private TextMesh challengeCount;

	private GameObject friendCountInfo;

	private GameObject standBy;

	private TextMesh standByAccept;

	private TextMesh standByCount;

	private GameObject BtnRefuseAll;

	private TextMesh refuseAll;

	private Transform menuMainItemListUI;

	private Transform menuContentsUI;

	private TextMesh friendCountSocialText;

	private GameObject _TapRequestNewAlram;

	/// <summary>
	/// One label per invite tier box, index 0 to 4 matching the 10 to 50 boxes;
	/// CheckInvitedSocialFriend fills them by the same index.
	/// </summary>
	private UILabel[] inviteRewardText = new UILabel[5];

	/// <summary>
	/// Starts at 4 but Init overwrites it with the list camera's real depth before raising that
	/// camera by one; OnDisable writes this value back.
	/// </summary>
	private float listCameraDepth = 4f;

	/// <summary>
	/// Nickname to search for, set by SetNickName or AddFriendFB and checked by MessageAddFriend
	/// before any request is sent.
	/// </summary>
	private string sendName = string.Empty;

	/// <summary>
	/// Target of a single refusal; RequestRefuseCB and RefuseFriendResult read its ids and
	/// nickname, so it must be assigned before the refusal confirm is answered.
	/// </summary>
	public FriendInfo friendInfo;

	private GameObject invitedSocialFriendsCheckBox10;

	private GameObject invitedSocialFriendsCheckBox20;

	private GameObject invitedSocialFriendsCheckBox30;

	private GameObject invitedSocialFriendsCheckBox40;

	private GameObject invitedSocialFriendsCheckBox50;

	/// <summary>
	/// Static, so every live row clone is tracked in one shared list; SettingPrefabs assigns a new
	/// empty list and DestroyItemBox destroys the clones and empties it.
	/// </summary>
	private static BetterList<GameObject> itemBoxs;

	/// <summary>
	/// Incoming requests. ReceiveFriendRequestList replaces its contents, while
	/// DeleteFriendRequestItem, DeleteAllFriendRequestItem and RemoveBox trim it.
	/// </summary>
	private List<FriendInfo> friendInfoRequestList = new List<FriendInfo>();

	private SMESSAGE_RESULT_FIND_USER findUserInfo;

	/// <summary>
	/// Merged Facebook entries keyed by Facebook id, filled by AfterPlayLoadHspId once member
	/// numbers are known; rows are built from this map.
	/// </summary>
	private Dictionary<string, FriendListUI.FacebookFriendInfoST> facebookFriendInfoMap = new Dictionary<string, FriendListUI.FacebookFriendInfoST>();

	/// <summary>
	/// Raw Facebook entries keyed by Facebook id, filled by LoadFriendsfromFacebook before member
	/// numbers arrive.
	/// </summary>
	private Dictionary<string, FriendListUI.FacebookFriendInfoST> TempFacebookFriendInfoMap = new Dictionary<string, FriendListUI.FacebookFriendInfoST>();

	/// <summary>
	/// Facebook id to member number, as passed to AfterPlayLoadHspId.
	/// </summary>
	private Dictionary<string, long> memberNoDic = new Dictionary<string, long>();

	/// <summary>
	/// True only while the Facebook tab is selected; CreatFriendRequestBoxFacebook checks it after
	/// its wait so rows are not built once another tab is chosen.
	/// </summary>
	private bool isTabFBFriend;

	/// <summary>
	/// Request count at the last request-row build; MessageRefuseAll uses it to choose between the
	/// refuse-all confirm and the nothing-to-refuse notice.
	/// </summary>
	private int nCount;

	/// <summary>
	/// One-shot callback: MessageClose invokes it and then clears it.
	/// </summary>
	public FriendListUI.CloseCB closeCB;

	public UILabel newNickNameLabel;

	/// <summary>
	/// Set in Init to the same list object as GHGlobal.instance.friendInfos.
	/// ReceiveFriendListResponse clears and refills that object in place, so this alias sees the
	/// new entries.
	/// </summary>
	private List<FriendInfo> friendInfos;

	private int invitedSocialFriendCount;

	/// <summary>
	/// No-op when the singleton has not been created. Only the first request whose friendUID
	/// matches is removed; when none matches, Find returns null and Remove changes nothing. Rows on
	/// screen are left as they are.
	/// </summary>
	public static void DeleteFriendRequestItem(long userEID)
	{
		if (!GHSingleton<FriendListUI, FriendListUIAttribute>.IsInitInstance || GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendInfoRequestList == null)
		{
			return;
		}
		GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendInfoRequestList.Remove(GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendInfoRequestList.Find((FriendInfo x) => x.friendUID == userEID));
	}

	/// <summary>
	/// Empties only the data list; any rows already shown stay until DestroyItemBox runs.
	/// </summary>
	public static void DeleteAllFriendRequestItem()
	{
		if (!GHSingleton<FriendListUI, FriendListUIAttribute>.IsInitInstance || GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendInfoRequestList == null)
		{
			return;
		}
		GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendInfoRequestList.Clear();
	}

	/// <summary>
	/// Resolves every child by a fixed hierarchy path, so a renamed or missing child makes the
	/// chained gameObject or GetComponent call throw. Runs from Init and, when the check boxes are
	/// still unset, from CheckInvitedSocialFriend.
	/// </summary>
	private void SettingPrefabs()
	{
		this.inviteFriend = base.transform.FindChild("InviteFriend").gameObject;
		this.inviteFriend.SetActive(false);
		// Assigns a fresh empty row list; the older list object is not walked here.
		FriendListUI.itemBoxs = new BetterList<GameObject>();
		this.tabFind = base.transform.FindChild("TabFind").gameObject;
		this.tabList = base.transform.FindChild("TabList").gameObject;
		this.listBg = base.transform.FindChild("ListBg").gameObject;
		this.findFriend = base.transform.FindChild("FindFriend").gameObject;
		this.tabFacebookFriend = base.transform.FindChild("TabFacebookFriend").gameObject;
		this.tabRequest = base.transform.FindChild("TabRequest").gameObject;
		this.friendCount = base.transform.FindChild("FriendCountInfo/FriendCount").GetComponent<TextMesh>();
		this.challengeCount = base.transform.FindChild("FriendCountInfo/ChallengeCount").GetComponent<TextMesh>();
		this.friendCountInfo = base.transform.FindChild("FriendCountInfo").gameObject;
		this.standBy = base.transform.FindChild("StandBy").gameObject;
		this.standByAccept = base.transform.FindChild("StandBy/StandByAccept").GetComponent<TextMesh>();
		this.standByCount = base.transform.FindChild("StandBy/StandByCount").GetComponent<TextMesh>();
		this.BtnRefuseAll = base.transform.FindChild("BtnRefuseAll").gameObject;
		this.refuseAll = base.transform.FindChild("BtnRefuseAll/Text").GetComponent<TextMesh>();
		base.transform.FindChild("FindFriend/NoFinededUser/Texture").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		this.invitedSocialFriendsCheckBox10 = base.transform.FindChild("FindFriend/InviteReward/invite10box/Check").gameObject;
		this.invitedSocialFriendsCheckBox20 = base.transform.FindChild("FindFriend/InviteReward/invite20box/Check").gameObject;
		this.invitedSocialFriendsCheckBox30 = base.transform.FindChild("FindFriend/InviteReward/invite30box/Check").gameObject;
		this.invitedSocialFriendsCheckBox40 = base.transform.FindChild("FindFriend/InviteReward/invite40box/Check").gameObject;
		this.invitedSocialFriendsCheckBox50 = base.transform.FindChild("FindFriend/InviteReward/invite50box/Check").gameObject;
		this.friendCountSocialText = base.transform.FindChild("FindFriend/InviteReward/FriendCountSocial/FriendCountSocial").GetComponent<TextMesh>();
		// Index i here corresponds to the box for 10 times (i+1) invited friends.
		this.inviteRewardText[0] = base.transform.FindChild("FindFriend/InviteReward/invite10box/InviteRewardText").GetComponent<UILabel>();
		this.inviteRewardText[1] = base.transform.FindChild("FindFriend/InviteReward/invite20box/InviteRewardText").GetComponent<UILabel>();
		this.inviteRewardText[2] = base.transform.FindChild("FindFriend/InviteReward/invite30box/InviteRewardText").GetComponent<UILabel>();
		this.inviteRewardText[3] = base.transform.FindChild("FindFriend/InviteReward/invite40box/InviteRewardText").GetComponent<UILabel>();
		this.inviteRewardText[4] = base.transform.FindChild("FindFriend/InviteReward/invite50box/InviteRewardText").GetComponent<UILabel>();
		this._TapRequestNewAlram = base.transform.FindChild("TabRequest/iconNew").gameObject;
		this.SetFriendFindTabShowOnOff();
	}

	/// <summary>
	/// Reads a code table switch for the Find tab. When it is off the tab is hidden and the Request
	/// tab moves 200 units left, from x 299 to x 99, into the freed slot.
	/// </summary>
	private void SetFriendFindTabShowOnOff()
	{
		bool codeTableOnOff = GHGlobal.GetCodeTableOnOff("Facebook", "zFindFriend", 0);
		this.tabFind.gameObject.SetActive(codeTableOnOff);
		if (codeTableOnOff)
		{
			this.tabRequest.transform.localPosition = new Vector3(299f, 195f, 0f);
		}
		else
		{
			this.tabRequest.transform.localPosition = new Vector3(99f, 195f, 0f);
		}
	}

	/// <summary>
	/// The scale tween always runs. The closer is registered only when the stage has started (or no
	/// StagePropertie instance exists) and login data is ready.
	/// </summary>
	private void OnEnable()
	{
		GHGlobal.UIScaleTween(base.gameObject);
		if (StagePropertie.instance && !StagePropertie.instance.StageStart)
		{
			return;
		}
		if (!GHGlobal.instance.initLoginData)
		{
			return;
		}
		// Keyed by this object's instance ID, the same key OnDisable passes to RemoveUiCloseStack.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		uiCloser.tr = base.transform;
		uiCloser.closeFn = new GHGlobal.ReturnVoidFn(this.MessageClose);
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	/// <summary>
	/// Destroy is deferred by Unity to the end of the frame, so the objects still exist for the
	/// rest of this frame; Release then empties the shared list.
	/// </summary>
	private void DestroyItemBox()
	{
		if (FriendListUI.itemBoxs != null)
		{
			foreach (GameObject obj in FriendListUI.itemBoxs)
			{
				UnityEngine.Object.Destroy(obj);
			}
			FriendListUI.itemBoxs.Release();
		}
	}

	/// <summary>
	/// Restores the font spacing that CheckInvitedSocialFriend set to zero and the camera depth
	/// that Init raised, removes the closer and destroys all rows.
	/// </summary>
	private void OnDisable()
	{
		if (this.inviteRewardText[0] != null && this.inviteRewardText[0].font != null)
		{
			this.inviteRewardText[0].font.verticalSpacing = GHGlobal.FontVerticalSpacing;
		}
		if (this.listCamera)
		{
			this.listCamera.depth = this.listCameraDepth;
		}
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
		this.DestroyItemBox();
	}

	/// <summary>
	/// Keeps the search result and hands it to AddFriendWindow in find-friend mode.
	/// </summary>
	internal void ShowFindUserInfo(SMESSAGE_RESULT_FIND_USER _findUserInfo)
	{
		this.findUserInfo = _findUserInfo;
		AddFriendWindow.instance.Init(this.findUserInfo, AddFriendWindow.AddFriendWindowType.FindFriend);
	}

	/// <summary>
	/// Rows are destroyed before RefreshFriendList because that method only appends to itemBoxs, so
	/// without this each visit would stack a second set of rows.
	/// </summary>
	private void MessageTabList()
	{
		this.isTabFBFriend = false;
		this.friendListUIType = FriendListUI.FriendListUIType.FriendList;
		this.uIDraggableCamera.transform.localPosition = this.cameraInitPosTr.localPosition;
		this.TabButtonSet(this.tabList, true);
		this.TabButtonSet(this.tabFind, false);
		this.TabButtonSet(this.tabRequest, false);
		this.TabButtonSet(this.tabFacebookFriend, false);
		this.listBg.SetActive(true);
		this.findFriend.SetActive(false);
		this.friendCountInfo.SetActive(true);
		this.inviteFriend.SetActive(false);
		this.standBy.SetActive(false);
		this.BtnRefuseAll.SetActive(false);
		this.DestroyItemBox();
		this.RefreshFriendList();
	}

	/// <summary>
	/// Builds no rows; the invite-reward coroutine is started on GHGlobal.instance, so it is tied
	/// to that object's life rather than this one's.
	/// </summary>
	private void MessageTabFind()
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log("MessageTabFind");
		}
		this.friendListUIType = FriendListUI.FriendListUIType.Find;
		this.TabButtonSet(this.tabList, false);
		this.TabButtonSet(this.tabFind, true);
		this.TabButtonSet(this.tabRequest, false);
		this.TabButtonSet(this.tabFacebookFriend, false);
		this.listBg.SetActive(false);
		this.findFriend.SetActive(true);
		this.inviteFriend.SetActive(false);
		this.standBy.SetActive(false);
		this.BtnRefuseAll.SetActive(false);
		GHGlobal.instance.StartCoroutine(this.CheckInvitedSocialFriend());
		this.friendCountInfo.SetActive(false);
		this.DestroyItemBox();
		this.isTabFBFriend = false;
	}

	/// <summary>
	/// Clearing newFriendAlarm before NewAlramRefresh hides the new-request badge once the tab has
	/// been opened.
	/// </summary>
	private void MessageTabRequest()
	{
		this.friendListUIType = FriendListUI.FriendListUIType.Requst;
		this.uIDraggableCamera.transform.localPosition = this.cameraInitPosTr.localPosition;
		this.TabButtonSet(this.tabList, false);
		this.TabButtonSet(this.tabFind, false);
		this.TabButtonSet(this.tabRequest, true);
		this.TabButtonSet(this.tabFacebookFriend, false);
		this.listBg.SetActive(true);
		this.findFriend.SetActive(false);
		this.friendCountInfo.SetActive(true);
		this.inviteFriend.SetActive(false);
		this.standBy.SetActive(true);
		this.BtnRefuseAll.SetActive(true);
		this.CreatFriendRequestBox();
		GHGlobal.instance.newFriendAlarm.Clear();
		this.NewAlramRefresh();
	}

	/// <summary>
	/// Highlights no tab button and leaves standBy and BtnRefuseAll in whatever state the previous
	/// tab left them.
	/// </summary>
	private void MessageTabInvite()
	{
		this.isTabFBFriend = false;
		this.friendListUIType = FriendListUI.FriendListUIType.Invite;
		this.TabButtonSet(this.tabList, false);
		this.TabButtonSet(this.tabFind, false);
		this.TabButtonSet(this.tabRequest, false);
		this.TabButtonSet(this.tabFacebookFriend, false);
		this.inviteFriend.SetActive(true);
		this.listBg.SetActive(false);
		this.findFriend.SetActive(false);
		this.friendCountInfo.SetActive(false);
		this.DestroyItemBox();
	}

	/// <summary>
	/// Rows for this tab are built asynchronously: ShowFacebookFriend starts a coroutine and the
	/// rows appear only after CreatFriendRequestBoxFacebook finishes waiting.
	/// </summary>
	private void MessageTabShowFacebookFriend()
	{
		this.isTabFBFriend = true;
		this.friendListUIType = FriendListUI.FriendListUIType.FacebookFriendList;
		this.uIDraggableCamera.transform.localPosition = this.cameraInitPosTr.localPosition;
		this.TabButtonSet(this.tabFacebookFriend, true);
		this.TabButtonSet(this.tabList, false);
		this.TabButtonSet(this.tabFind, false);
		this.TabButtonSet(this.tabRequest, false);
		this.DestroyItemBox();
		this.ShowFacebookFriend();
		this.listBg.SetActive(true);
		this.findFriend.SetActive(false);
		this.friendCountInfo.SetActive(true);
		this.inviteFriend.SetActive(false);
		this.standBy.SetActive(false);
		this.BtnRefuseAll.SetActive(false);
	}

	/// <summary>
	/// Deactivating the object triggers OnDisable, so rows are destroyed and the closer removed
	/// before closeCB runs.
	/// </summary>
	internal void MessageClose()
	{
		this.friendListUIType = FriendListUI.FriendListUIType.Closed;
		this.newNickNameLabel.text = string.Empty;
		base.gameObject.SetActive(false);
		if (this.closeCB != null)
		{
			this.closeCB();
		}
		this.closeCB = null;
	}

	/// <summary>
	/// The inputName argument is only logged; the name actually kept is a copy of
	/// newNickNameLabel's text.
	/// </summary>
	private void SetNickName(string inputName)
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(inputName);
		}
		this.sendName = string.Copy(this.newNickNameLabel.text);
	}

	public void AddFriendFB(string _str)
	{
		this.sendName = _str;
		this.MessageAddFriend();
	}

	/// <summary>
	/// Checks in order and stops at the first failure with a modal notice: length 2 to 8 chars (a
	/// 1-char or 9-char name is rejected), allowed characters, not the player's own nickname, not
	/// already a friend, not already in the incoming request list. Only a name that passes all five
	/// reaches the server.
	/// </summary>
	private void MessageAddFriend()
	{
		if (this.sendName.Length < 2 || this.sendName.Length > 8)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), string.Format(GetLoc.Get("FriendListUI_이름길이체크"), 8), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		int nickNameSize;
		if (!GHGlobal.IsValidNickNameUniCode(this.sendName, out nickNameSize, true))
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("이름_특수문자체크"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		if (this.sendName == GHGlobal.instance.userInfo.nickName)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("친구_본인검색불가"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		if (GHGlobal.instance.friendInfos.Find((FriendInfo p) => p.userNickName == this.sendName) != null)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("친구_기존친구"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		if (this.friendInfoRequestList.Find((FriendInfo x) => x.userNickName == this.sendName) != null)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("친구 요청"), GetLoc.Get("ERROR_REASON_TO_REQUEST_FRIEND_ALREADY_REQUEST_TO_ME"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		// Asks the server to find the user; the reply is handled by FindFrinedRequestTrigger.
		ServerMessage.instance.AddFriendInfo(this.sendName, Protocol.CGNETMESSAGE_RESULT_FIND_USER, new ServerMessage.CallBackFn(this.FindFrinedRequestTrigger));
	}

	/// <summary>
	/// Turns the nickname window's confirm button back on if that window exists, then parses the
	/// reply and routes it through the singleton instance.
	/// </summary>
	public void FindFrinedRequestTrigger(byte[] byteData)
	{
		if (GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.IsInitInstance)
		{
			GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.instance.SetConfirmButtonState(true);
		}
		SMESSAGE_RESULT_FIND_USER smessage_RESULT_FIND_USER = new SMESSAGE_RESULT_FIND_USER(byteData);
		GHSingleton<FriendListUI, FriendListUIAttribute>.instance.ShowFindUserInfo(smessage_RESULT_FIND_USER);
	}

	/// <summary>
	/// A reply with zero entries is ignored, so friendInfoRequestList keeps whatever it held
	/// before.
	/// </summary>
	public void ReceiveFriendRequestListResponse(byte[] byteData)
	{
		SMESSAGE_RESULT_FRIEND_REQUEST_LIST s_MESSAGE_RESULT_FRIEND_REQUEST_LIST = new SMESSAGE_RESULT_FRIEND_REQUEST_LIST(byteData);
		if (s_MESSAGE_RESULT_FRIEND_REQUEST_LIST.friendInfos.Count > 0)
		{
			this.ReceiveFriendRequestList(s_MESSAGE_RESULT_FRIEND_REQUEST_LIST.friendInfos);
		}
	}

	/// <summary>
	/// Refills the global friend list in place; Init's friendInfos alias points at the same list.
	/// </summary>
	public void ReceiveFriendListResponse(byte[] byteData)
	{
		SMESSAGE_RESULT_FRIEND_LIST s_MESSAGE_RESULT_FRIEND_LIST = new SMESSAGE_RESULT_FRIEND_LIST(byteData);
		GHGlobal.instance.friendInfos.Clear();
		for (int i = 0; i < s_MESSAGE_RESULT_FRIEND_LIST.friend_infos.Count; i++)
		{
			GHGlobal.instance.friendInfos.Add(new FriendInfo(s_MESSAGE_RESULT_FRIEND_LIST.friend_infos[i]));
		}
	}

	/// <summary>
	/// Replaces the request list, registers each sender with newFriendAlarm, and rebuilds rows only
	/// if the Request tab is the one currently shown.
	/// </summary>
	internal void ReceiveFriendRequestList(List<FRIEND_REQUEST_RECV> list)
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log("새로운 친구 요청 목록을 저장한다. 친구 요청 알람을 등록한다.");
		}
		this.friendInfoRequestList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			FRIEND_REQUEST_RECV friend_REQUEST_RECV = list[i];
			FriendInfo friendInfo = new FriendInfo();
			friendInfo.userNickName = friend_REQUEST_RECV.aNickName;
			friendInfo.friendUID = friend_REQUEST_RECV.eidSender;
			friendInfo.ratingPoint = friend_REQUEST_RECV.nRankScore;
			friendInfo.guardianID = friend_REQUEST_RECV.cidPartnerGuardian;
			// The server's level values are widened to int before conversion to ObscuredInt.
			friendInfo.guardianLevel = (ObscuredInt)((int)friend_REQUEST_RECV.sPartnerGuardianLev);
			friendInfo.guardianSkillLevel = (ObscuredInt)((int)friend_REQUEST_RECV.sPartnerGuardianSkillLev);
			friendInfo.eidItem = friend_REQUEST_RECV.eid;
			friendInfo.iSenderIndex = friend_REQUEST_RECV.iSenderIndex;
			// Last login time converted to ticks; this is the key SortByReceiveDateTime sorts the
			// request list by.
			friendInfo.lastGamePlayTime = TG.GetTickFromDBTIMESTAMP(friend_REQUEST_RECV.timeLastLogin);
			this.friendInfoRequestList.Add(friendInfo);
			GHGlobal.instance.newFriendAlarm.AddID(friendInfo.friendUID);
		}
		if (this.friendListUIType == FriendListUI.FriendListUIType.Requst && base.gameObject.activeInHierarchy)
		{
			this.CreatFriendRequestBox();
		}
	}

	/// <summary>
	/// Returns without building when the object is inactive in the hierarchy. Otherwise replaces
	/// all rows with one per request and wires each row's delete button to MessageRequestRefuse.
	/// </summary>
	private void CreatFriendRequestBox()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			if (GHGlobal.ShowDebugLog)
			{
				UnityEngine.Debug.Log("CreatFriendRequestBox :: gameObject.activeInHierarchy == false");
			}
			return;
		}
		this.DestroyItemBox();
		for (int i = 0; i < this.friendInfoRequestList.Count; i++)
		{
			GameObject gameObject = TG.Instantiate(this.m_ItemBox) as GameObject;
			FriendListItemBox component = gameObject.GetComponent<FriendListItemBox>();
			gameObject.transform.parent = this.itemListParent;
			component.btnDeleteMessage.functionName = "MessageRequestRefuse";
			FriendListUI.itemBoxs.Add(gameObject);
			// Every row gets the same flag: true once there are more than three requests, e.g. 4
			// requests give true to all four rows.
			bool isScroll = this.friendInfoRequestList.Count > 3;
			component.Init(this.friendInfoRequestList[i], FriendListItemBox.FriendListType.FriendRequest, isScroll);
		}
		this.nCount = this.friendInfoRequestList.Count;
		// Shows the count against a fixed 50, e.g. "7 / 50".
		this.standByCount.text = string.Format("{0} / 50", this.friendInfoRequestList.Count);
		this.SortByReceiveDateTime();
	}

	/// <summary>
	/// Order matters: SettingPrefabs and the camera and template lookups must run before
	/// MessageTabList, which uses the tab objects, itemBoxs and uIDraggableCamera.
	/// </summary>
	internal void Init(FriendListUI.FriendListUIType friendListUIType)
	{
		this.SettingPrefabs();
		this.menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		this.menuContentsUI = GameObject.Find("MenuContentsUI").transform;
		this.listCamera = this.menuMainItemListUI.Find("Camera").GetComponent<Camera>();
		this.uIDraggableCamera = this.menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		this.m_ItemBox = this.menuMainItemListUI.Find("AnchorCenter/Panel/FriendListItemBox").gameObject;
		this.m_ItemBox.SetActive(false);
		this.m_ItemBoxUIAnchor = this.menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		this.itemListParent = this.menuMainItemListUI.Find("AnchorCenter/Panel/FriendListItemBoxList").transform;
		this.uIViewport = this.menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		this.topLeft = this.menuContentsUI.Find("Camera/FriendListItemArea/TopLeft").transform;
		this.bottomRight = this.menuContentsUI.Find("Camera/FriendListItemArea/BottomRight").transform;
		this.cameraInitPosTr = this.menuContentsUI.Find("Camera/FriendListItemArea/CameraInitPos").transform;
		StagePropertie.RegisteUnload(this, false, null);
		this.friendInfos = GHGlobal.instance.friendInfos;
		this.friendListUIType = friendListUIType;
		PopupListCamera.Show(true);
		this.uIViewport.topLeft = this.topLeft;
		this.uIViewport.bottomRight = this.bottomRight;
		this.uIViewport.sourceCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		this.m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		// Saves the camera's depth and raises it by one while the popup is open, e.g. 4 becomes 5;
		// OnDisable puts back 4.
		this.listCameraDepth = this.listCamera.depth;
		this.listCamera.depth = this.listCameraDepth + 1f;
		this.uIDraggableCamera.Press(true);
		this.uIDraggableCamera.transform.localPosition = this.cameraInitPosTr.localPosition;
		// A zero x scale keeps drag input from moving the list camera sideways, so lists scroll
		// only vertically.
		this.uIDraggableCamera.scale = new Vector2(0f, 1f);
		this.MessageTabList();
		this.standByAccept.text = string.Format("<color=#ab9f85>{0} </color>", GetLoc.Get("StandByAccept"));
		this.refuseAll.text = string.Format("<color=#999999>{0} </color>", GetLoc.Get("모두거절"));
		this.NewAlramRefresh();
	}

	/// <summary>
	/// Appends one row per friend, then lays them out through SortByReceiveDateTime; the challenge
	/// text is cleared.
	/// </summary>
	private void RefreshFriendList()
	{
		foreach (FriendInfo friendInfo in this.friendInfos)
		{
			GameObject gameObject = TG.Instantiate(this.m_ItemBox) as GameObject;
			FriendListItemBox component = gameObject.GetComponent<FriendListItemBox>();
			bool isScroll = this.friendInfos.Count > 3;
			component.Init(friendInfo, FriendListItemBox.FriendListType.FriendList, isScroll);
			FriendListUI.itemBoxs.Add(gameObject);
			gameObject.transform.parent = this.itemListParent;
		}
		this.SortByReceiveDateTime();
		this.challengeCount.text = string.Empty;
	}

	/// <summary>
	/// Sorts the request list ascending by last login ticks, then stacks the rows in itemBoxs order
	/// 105 units apart downward: the first at y 0, the third at y -210. Scale is reset to one after
	/// reparenting. The friend count is skipped on the Facebook tab, which writes its own count
	/// text.
	/// </summary>
	private void SortByReceiveDateTime()
	{
		this.friendInfoRequestList.Sort((FriendInfo p1, FriendInfo p2) => p1.lastGamePlayTime.CompareTo(p2.lastGamePlayTime));
		int boxIndex = 0;
		foreach (GameObject gameObject in FriendListUI.itemBoxs)
		{
			gameObject.transform.localPosition = new Vector3(0f, (float)(-105 * boxIndex), 0f);
			gameObject.transform.localScale = Vector3.one;
			boxIndex++;
		}
		if (!this.isTabFBFriend)
		{
			this.UpdateFriendCount();
		}
	}

	/// <summary>
	/// Expects child objects "Text" with a MaterialConfig and "Background" with a UISprite; "Icon"
	/// is optional and dimmed when the tab is inactive.
	/// </summary>
	private void TabButtonSet(GameObject Btn, bool state)
	{
		MaterialConfig component = Btn.transform.FindChild("Text").GetComponent<MaterialConfig>();
		UISprite component2 = Btn.transform.FindChild("Background").GetComponent<UISprite>();
		component.ChangeFontColor((!state) ? UIColor.DeactiveTabText : UIColor.ActiveTabText);
		component2.spriteName = ((!state) ? "BtnTabADeactive" : "BtnTabAActive");
		if (Btn.transform.FindChild("Icon") != null)
		{
			Btn.transform.FindChild("Icon").GetComponent<UISprite>().color = ((!state) ? UIColor.tr20 : Color.white);
		}
	}

	/// <summary>
	/// Does nothing while the popup is inactive. Otherwise drops the request data and the row, then
	/// relays out the remaining rows so the gap closes.
	/// </summary>
	internal void RemoveBox(FriendListItemBox friendListItemBox)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (friendListItemBox.friendInfo != null)
		{
			this.friendInfoRequestList.Remove(friendListItemBox.friendInfo);
		}
		if (friendListItemBox != null)
		{
			FriendListUI.itemBoxs.Remove(friendListItemBox.gameObject);
			UnityEngine.Object.Destroy(friendListItemBox.gameObject);
			this.SortByReceiveDateTime();
		}
	}

	/// <summary>
	/// While the popup is visible, the friend list is rebuilt only if that tab is showing, but the
	/// count text is refreshed on any tab.
	/// </summary>
	internal void OnReceiveNotifyRemoveFriend(long eidFriend)
	{
		if (GHSingleton<FriendListUI, FriendListUIAttribute>.IsInitInstance && GHSingleton<FriendListUI, FriendListUIAttribute>.instance.gameObject.activeInHierarchy)
		{
			if (this.friendListUIType == FriendListUI.FriendListUIType.FriendList)
			{
				this.MessageTabList();
			}
			this.UpdateFriendCount();
		}
	}

	/// <summary>
	/// Same handling as a removal notice: rebuild only on the friend list tab, count refresh on any
	/// visible tab.
	/// </summary>
	internal void OnReceiveNotifyAddFriend()
	{
		if (GHSingleton<FriendListUI, FriendListUIAttribute>.IsInitInstance && GHSingleton<FriendListUI, FriendListUIAttribute>.instance.gameObject.activeInHierarchy)
		{
			if (this.friendListUIType == FriendListUI.FriendListUIType.FriendList)
			{
				this.MessageTabList();
			}
			this.UpdateFriendCount();
		}
	}

	/// <summary>
	/// Shows current friends against the player's maximum, e.g. "12 / 50".
	/// </summary>
	private void UpdateFriendCount()
	{
		this.friendCount.text = string.Format("<color=#ab9f85>{0} </color> {1} / {2}", GetLoc.Get("친구수"), GHGlobal.instance.friendInfos.Count, GHGlobal.instance.userInfo.maxHaveFriendCount);
	}

	/// <summary>
	/// For the other-user-max-friends error the reason text is formatted with the nickname from
	/// FriendListItemBox.sendFriendInfo, or an empty string when that is null; every other reason
	/// uses the generic error confirm.
	/// </summary>
	internal void OnErrorReceive(ERROR_REASON eRROR_REASON)
	{
		if (eRROR_REASON == ERROR_REASON.ERROR_REASON_OVER_OTHER_USER_MAX_FRIEND_COUNT)
		{
			string errorTitleString = ErrorDefinition.GetErrorTitleString(eRROR_REASON);
			string errorReasonString = ErrorDefinition.GetErrorReasonString(eRROR_REASON);
			if (FriendListItemBox.sendFriendInfo != null)
			{
				ConfirmUI.ShowOnlyConfirm(null, errorTitleString, string.Format(errorReasonString, FriendListItemBox.sendFriendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			}
			else
			{
				ConfirmUI.ShowOnlyConfirm(null, errorTitleString, string.Format(errorReasonString, string.Empty), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			}
		}
		else
		{
			ErrorDefinition.ShowErrorConfirmMessage((int)eRROR_REASON, null);
		}
	}

	private void ShowFacebookFriend()
	{
		GHGlobal.instance.StartCoroutine(this.LoadFriendsfromFacebook());
	}

	/// <summary>
	/// If not logged in, asks the player first, and a Yes starts the login coroutine. Then polls
	/// isEndFaceBookLogin once per frame until it is true and requests registered friends whatever
	/// the login outcome.
	/// </summary>
	public IEnumerator LoginCheckFacebook()
	{
		GHFacebookManager.instance.isEndFaceBookLogin = false;
		if (!FB.IsLoggedIn)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.LoginCheckFacebookConfirm), GetLoc.Get("커뮤니티"), GetLoc.Get("페이스북_로그인설명"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
		else
		{
			GHFacebookManager.instance.isEndFaceBookLogin = true;
		}
		while (!GHFacebookManager.instance.isEndFaceBookLogin)
		{
			yield return null;
		}
		GHFacebookManager.instance.GetRegistFacebookFriend();
		yield break;
	}

	private void LoginCheckFacebookConfirm(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			GHGlobal.instance.StartCoroutine(GHFacebookManager.instance.FaceBookLogin());
		}
	}

	public void LoginFailedFacebook()
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log("LoginFailedFacebook");
		}
	}

	/// <summary>
	/// Waits for the login check, then requests installed friends and polls
	/// isEndFaceBookInstalledFriend. An empty list shows a notice; otherwise the entries fill
	/// TempFacebookFriendInfoMap and their ids go to onFBMemberNosLoad. Not being logged in falls
	/// through to LoginFailedFacebook.
	/// </summary>
	public IEnumerator LoadFriendsfromFacebook()
	{
		yield return GHGlobal.instance.StartCoroutine(this.LoginCheckFacebook());
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log("yield return GHGlobal.instance.StartCoroutine(LoginCheckFacebook()); After");
		}
		if (FB.IsLoggedIn)
		{
			this.TempFacebookFriendInfoMap.Clear();
			this.facebookFriendInfoMap.Clear();
			GHFacebookManager.instance.isEndFaceBookGetInstalledFriend = false;
			GHFacebookManager.instance.FaceBookGetInstalledFriend();
			if (GHGlobal.ShowDebugLog)
			{
				UnityEngine.Debug.Log("isEndFaceBookGetInstalledFriend Wait");
			}
			while (!GHFacebookManager.instance.isEndFaceBookGetInstalledFriend)
			{
				yield return null;
			}
			if (GHGlobal.ShowDebugLog)
			{
				UnityEngine.Debug.Log("isEndFaceBookGetInstalledFriend End");
			}
			if (GHFacebookManager.instance.facebookFriendInfoList.Count <= 0)
			{
				ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("FriendListUI_FacebookFriendInvite"), GetLoc.Get("FriendListUI_FacebookFriendZero"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			}
			else
			{
				for (int i = 0; i < GHFacebookManager.instance.facebookFriendInfoList.Count; i++)
				{
					FriendListUI.FacebookFriendInfoST TempFBFriendInfoST;
					// Each entry must hold "id", "name" and a "picture" map containing a "data"
					// map with "url". A missing key throws from the dictionary indexer, and a
					// non-map value becomes null through "as" and then throws on lookup.
					TempFBFriendInfoST.id = (GHFacebookManager.instance.facebookFriendInfoList[i]["id"] as string);
					TempFBFriendInfoST.name = (GHFacebookManager.instance.facebookFriendInfoList[i]["name"] as string);
					Dictionary<string, object> dictionary = GHFacebookManager.instance.facebookFriendInfoList[i]["picture"] as Dictionary<string, object>;
					Dictionary<string, object> dictionary2 = dictionary["data"] as Dictionary<string, object>;
					TempFBFriendInfoST.pictureurl = (dictionary2["url"] as string);
					TempFBFriendInfoST.isGamefriend = false;
					TempFBFriendInfoST.gameid = string.Empty;
					TempFBFriendInfoST.hspID = string.Empty;
					// When an id repeats, the later entry overwrites the earlier one.
					if (!this.TempFacebookFriendInfoMap.ContainsKey(TempFBFriendInfoST.id))
					{
						this.TempFacebookFriendInfoMap.Add(TempFBFriendInfoST.id, TempFBFriendInfoST);
					}
					else
					{
						this.TempFacebookFriendInfoMap[TempFBFriendInfoST.id] = TempFBFriendInfoST;
					}
				}
				List<string> TempFBIDList = new List<string>();
				foreach (KeyValuePair<string, FriendListUI.FacebookFriendInfoST> item in this.TempFacebookFriendInfoMap)
				{
					if (GHGlobal.ShowDebugLog)
					{
						UnityEngine.Debug.LogWarning(string.Format("ID = {0}, Name = {1}, Picture = {2}", item.Value.id, item.Value.name, item.Value.pictureurl));
					}
					TempFBIDList.Add(item.Value.id);
				}
				GHFacebookManager.instance.onFBMemberNosLoad(TempFBIDList);
			}
		}
		else
		{
			this.LoginFailedFacebook();
		}
		yield break;
	}

	/// <summary>
	/// For each raw entry, looks up its member number (0 when absent) and scans the global friend
	/// list for a matching nSNO. A match marks the entry as a game friend carrying that friend's
	/// nickname. Results are written into facebookFriendInfoMap, and the row-building coroutine is
	/// restarted by name on this object.
	/// </summary>
	public void AfterPlayLoadHspId(Dictionary<string, long> _memberNoDic)
	{
		this.memberNoDic = _memberNoDic;
		foreach (KeyValuePair<string, FriendListUI.FacebookFriendInfoST> keyValuePair in this.TempFacebookFriendInfoMap)
		{
			bool isGameFriend = false;
			string nickName = string.Empty;
			ulong memberNo = 0uL;
			if (this.memberNoDic.ContainsKey(keyValuePair.Value.id))
			{
				// A negative long wraps when cast to ulong, e.g. -1 becomes 18446744073709551615.
				memberNo = (ulong)this.memberNoDic[keyValuePair.Value.id];
			}
			for (int i = 0; i < GHGlobal.instance.friendInfos.Count; i++)
			{
				// Entries without a member number compare 0 here, so they match any friend whose
				// nSNO is 0.
				if (GHGlobal.instance.friendInfos[i].nSNO == memberNo && !isGameFriend)
				{
					nickName = GHGlobal.instance.friendInfos[i].userNickName;
					isGameFriend = true;
					break;
				}
				else
				{
					isGameFriend = false;
				}
			}
			// The struct is a value type, so value is a copy that has to be written back into the
			// map.
			FriendListUI.FacebookFriendInfoST value = keyValuePair.Value;
			value.pictureurl = keyValuePair.Value.pictureurl;
			value.isGamefriend = false;
			value.gameid = string.Empty;
			// The member number as text, e.g. "0" for an id with no entry, becomes the key used
			// for game info lookup and de-duplication.
			value.hspID = memberNo.ToString();
			if (isGameFriend)
			{
				value.isGamefriend = true;
				value.gameid = nickName;
			}
			if (!this.facebookFriendInfoMap.ContainsKey(value.id))
			{
				this.facebookFriendInfoMap.Add(value.id, value);
			}
			else
			{
				this.facebookFriendInfoMap[value.id] = value;
			}
		}
		if (base.gameObject.activeInHierarchy)
		{
			// StopCoroutine with a string only stops coroutines started with the same string,
			// which is why both calls use the method name.
			base.StopCoroutine("CreatFriendRequestBoxFacebook");
			base.StartCoroutine("CreatFriendRequestBoxFacebook");
		}
	}

	/// <summary>
	/// Sends the distinct hspID values for game info, destroys the current rows and polls
	/// isEndLoadedFacebookFriendGameinfo. If the Facebook tab is no longer selected after the wait,
	/// nothing is built.
	/// </summary>
	private IEnumerator CreatFriendRequestBoxFacebook()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			if (GHGlobal.ShowDebugLog)
			{
				UnityEngine.Debug.Log("CreatFriendRequestBoxFacebook:gameObject.activeInHierarchy == false");
			}
		}
		else
		{
			List<string> _facebookIDList = new List<string>();
			foreach (KeyValuePair<string, FriendListUI.FacebookFriendInfoST> keyValuePair in this.facebookFriendInfoMap)
			{
				if (!_facebookIDList.Contains(keyValuePair.Value.hspID))
				{
					_facebookIDList.Add(keyValuePair.Value.hspID);
				}
			}
			GHFacebookManager.instance.ShowFacebookFriendUserInfo(_facebookIDList);
			this.DestroyItemBox();
			while (!GHFacebookManager.instance.isEndLoadedFacebookFriendGameinfo)
			{
				yield return null;
			}
			if (!this.isTabFBFriend)
			{
				if (GHGlobal.ShowDebugLog)
				{
					UnityEngine.Debug.Log("CreatFriendRequestBoxFacebook:isTabFBFriend == false");
				}
			}
			else
			{
				int fbFriendCount = 0;
				List<string> fbgameidpool = new List<string>();
				foreach (KeyValuePair<string, FriendListUI.FacebookFriendInfoST> keyValuePair in this.facebookFriendInfoMap)
				{
					// Only the first entry per hspID gets a row, so several entries sharing "0"
					// yield a single row.
					if (!fbgameidpool.Contains(keyValuePair.Value.hspID))
					{
						fbgameidpool.Add(keyValuePair.Value.hspID);
					}
					else
					{
						UnityEngine.Debug.LogWarning(string.Format("fbgameidpool.Contains(item.Value.gameid)  : {0}", keyValuePair.Value.hspID));
						continue;
					}
					// Entries with no game info are logged and skipped and do not count toward the
					// shown total.
					FACEBOOK_FRIEND_GAMEINFO _facebookFriendInfo = FriendListItemBox.GetFacebookFriendGameinfo(keyValuePair.Value.hspID);
					if (_facebookFriendInfo == null)
					{
						UnityEngine.Debug.LogWarning("FriendListItemBox.GetFacebookFriendGameinfo(item.Value.id);");
					}
					else
					{
						GameObject gameObject = TG.Instantiate(this.m_ItemBox) as GameObject;
						FriendListItemBox friendItem = gameObject.GetComponent<FriendListItemBox>();
						gameObject.transform.parent = this.itemListParent;
						friendItem.btnDeleteMessage.gameObject.SetActive(false);
						FriendListUI.itemBoxs.Add(gameObject);
						// Measured after the row is added, so the first three rows get false and
						// the fourth and later get true.
						bool isScroll = FriendListUI.itemBoxs.size > 3;
						friendItem.FacebookFriendBoxInit(keyValuePair.Value, FriendListItemBox.FriendListType.FriendRequest, isScroll);
						fbFriendCount++;
					}
				}
				this.SortByReceiveDateTime();
				// Shows how many Facebook rows were actually built, not how many entries the map
				// holds.
				this.friendCount.text = string.Format("<color=#ab9f85>{0} </color>  {1}", GetLoc.Get("페북친구수"), fbFriendCount);
				if (!this.isTabFBFriend)
				{
					this.DestroyItemBox();
				}
			}
		}
		yield break;
	}

	private void MessageBtnRequestKakaoTalk()
	{
	}

	private void MessageBtnRequestLine()
	{
	}

	/// <summary>
	/// Starts the invite flow on GHGlobal.instance: login check, installed-friend fetch, then the
	/// app request.
	/// </summary>
	private void MessageBtnRequestFacebook()
	{
		GHGlobal.instance.StartCoroutine(this.RequestFacebookFriends());
	}

	/// <summary>
	/// Same login and installed-friend wait as LoadFriendsfromFacebook, but ends by sending app
	/// requests instead of building rows.
	/// </summary>
	private IEnumerator RequestFacebookFriends()
	{
		yield return GHGlobal.instance.StartCoroutine(this.LoginCheckFacebook());
		if (FB.IsLoggedIn)
		{
			GHFacebookManager.instance.isEndFaceBookGetInstalledFriend = false;
			GHFacebookManager.instance.FaceBookGetInstalledFriend();
			while (!GHFacebookManager.instance.isEndFaceBookGetInstalledFriend)
			{
				yield return null;
			}
			GHFacebookManager.instance.AppRequestFacebookFriends();
		}
		else
		{
			this.LoginFailedFacebook();
		}
		yield break;
	}

	/// <summary>
	/// Bumps the local count by one; CheckInvitedSocialFriend overwrites it with the manager's
	/// value when it finishes loading.
	/// </summary>
	public void SetInvitedSocialFriendCount()
	{
		this.invitedSocialFriendCount++;
	}

	/// <summary>
	/// The try wraps only the setup because C# forbids yield return inside a try block that has a
	/// catch. Any setup exception is logged and skips the wait and the check-box update.
	/// </summary>
	private IEnumerator CheckInvitedSocialFriend()
	{
		bool isPlayCheckInvitedSocialFriend = true;
		try
		{
			if (this.invitedSocialFriendsCheckBox10 == null)
			{
				this.SettingPrefabs();
			}
			if (Localization.instance != null)
			{
				string numberCountryCodeStr = GHGlobal.GetCountryCode(Localization.instance.currentLanguage);
				string TempFBstr = "Facebook";
				// Reward texts come from the "Facebook" code table row for the current language's
				// country code, index i filling label i.
				for (int i = 0; i < 5; i++)
				{
					this.inviteRewardText[i].text = CodeMGR.GetCode(TempFBstr, numberCountryCodeStr, true)[i];
				}
				this.inviteRewardText[0].font.verticalSpacing = 0;
			}
			// All five check marks are hidden first so a lower count never leaves a stale mark
			// from an earlier visit.
			this.invitedSocialFriendsCheckBox10.gameObject.SetActive(false);
			this.invitedSocialFriendsCheckBox20.gameObject.SetActive(false);
			this.invitedSocialFriendsCheckBox30.gameObject.SetActive(false);
			this.invitedSocialFriendsCheckBox40.gameObject.SetActive(false);
			this.invitedSocialFriendsCheckBox50.gameObject.SetActive(false);
			GHFacebookManager.instance.GetRegistFacebookFriend();
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError(string.Format("L 1059 , {0}", ex.Message));
			isPlayCheckInvitedSocialFriend = false;
		}
		if (isPlayCheckInvitedSocialFriend)
		{
			while (!GHFacebookManager.instance.isEndLoadinginvitedSocialFriendCount)
			{
				yield return null;
			}
			this.invitedSocialFriendCount = GHFacebookManager.instance.invitedSocialFriendCount;
			// Tiers are cumulative: a count of 27 shows the 10 and 20 marks only.
			if (this.invitedSocialFriendCount >= 10)
			{
				this.invitedSocialFriendsCheckBox10.gameObject.SetActive(true);
			}
			if (this.invitedSocialFriendCount >= 20)
			{
				this.invitedSocialFriendsCheckBox20.gameObject.SetActive(true);
			}
			if (this.invitedSocialFriendCount >= 30)
			{
				this.invitedSocialFriendsCheckBox30.gameObject.SetActive(true);
			}
			if (this.invitedSocialFriendCount >= 40)
			{
				this.invitedSocialFriendsCheckBox40.gameObject.SetActive(true);
			}
			if (this.invitedSocialFriendCount >= 50)
			{
				this.invitedSocialFriendsCheckBox50.gameObject.SetActive(true);
			}
			this.friendCountSocialText.text = string.Format(GetLoc.Get("FriendInfo_FriendCountSocialText"), this.invitedSocialFriendCount);
			// Resetting the flag makes the next call wait for a fresh load instead of reusing this
			// one.
			GHFacebookManager.instance.isEndLoadinginvitedSocialFriendCount = false;
		}
		yield break;
	}

	/// <summary>
	/// Uses the count from the last request-row build, so zero rows shows a notice instead of the
	/// confirm.
	/// </summary>
	private void MessageRefuseAll()
	{
		if (this.nCount > 0)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.RequestRefuseAllCB), GetLoc.Get("친구_타이틀_요청거절"), GetLoc.Get("FriendListItemBox_요청모두거절확인"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("친구_타이틀_요청거절"), GetLoc.Get("친구요청없음_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
	}

	/// <summary>
	/// Yes sends AddFriend with 1 and zero ids, while RequestRefuseCB passes 0 and the target's
	/// ids. The popup list camera is shown again whichever answer was given.
	/// </summary>
	private void RequestRefuseAllCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			ServerMessage.instance.AddFriend(1, 0L, 0L, 0, false, Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER, new ServerMessage.CallBackFn(this.RefuseAllFriendResult));
		}
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// The reply bytes are not parsed. Rows and request data are cleared, a notice is shown, and
	/// the Request tab is rebuilt, now empty with "0 / 50".
	/// </summary>
	private void RefuseAllFriendResult(byte[] byteData)
	{
		this.DestroyItemBox();
		FriendListUI.DeleteAllFriendRequestItem();
		ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.RemoveRequestList), GetLoc.Get("친구거절"), GetLoc.Get("FriendListItemBox_요청모두거절완료"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		this.MessageTabRequest();
	}

	/// <summary>
	/// Reads eidItem, friendUID and iSenderIndex from the friendInfo field, so that field must hold
	/// the request being refused.
	/// </summary>
	private void RequestRefuseCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			ServerMessage.instance.AddFriend(0, this.friendInfo.eidItem, this.friendInfo.friendUID, this.friendInfo.iSenderIndex, false, Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER, new ServerMessage.CallBackFn(this.RefuseFriendResult));
		}
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// When ShowErrorConfirmMessage returns true the success notice is skipped. For result 510 the
	/// request is still removed locally by friendInfo.friendUID, and a mismatch with the answered
	/// eid is only logged.
	/// </summary>
	private void RefuseFriendResult(byte[] byteData)
	{
		SMESSAGE_RESULT_FRIEND_ANSWER smessage_RESULT_FRIEND_ANSWER = new SMESSAGE_RESULT_FRIEND_ANSWER(byteData);
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(string.Format("{0}, {1}", smessage_RESULT_FRIEND_ANSWER.eid, smessage_RESULT_FRIEND_ANSWER.sResultAnswer));
		}
		if (ErrorDefinition.ShowErrorConfirmMessage(smessage_RESULT_FRIEND_ANSWER.nResult, null))
		{
			if (smessage_RESULT_FRIEND_ANSWER.nResult == 510)
			{
				if (this.friendInfo.friendUID != smessage_RESULT_FRIEND_ANSWER.eid)
				{
					UnityEngine.Debug.Log(string.Format("friendInfo.friendUID != requestJoinFriendResultData.eid :: {0}, {1}", smessage_RESULT_FRIEND_ANSWER.eid, this.friendInfo.friendUID));
				}
				FriendListUI.DeleteFriendRequestItem(this.friendInfo.friendUID);
			}
		}
		else
		{
			// Success path: only the notice is shown here; rows are left as they are.
			ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.RemoveRequestList), GetLoc.Get("친구거절"), string.Format(GetLoc.Get("FriendListItemBox_요청거절완료"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
	}

	/// <summary>
	/// Despite its name this only shows the popup list camera again; no list is changed.
	/// </summary>
	private void RemoveRequestList(ConfirmUI.QueryType queryType)
	{
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// Badge shows while newFriendAlarm holds any id; MessageTabRequest clears the alarm before
	/// calling this.
	/// </summary>
	private void NewAlramRefresh()
	{
		if (GHGlobal.instance.newFriendAlarm.Count > 0)
		{
			this._TapRequestNewAlram.SetActive(true);
		}
		else
		{
			this._TapRequestNewAlram.SetActive(false);
		}
	}

	/// <summary>
	/// Values run from -1 to 5: Closed is -1, FriendList 0, SendMail 1, then Find 2, Requst 3,
	/// Invite 4 and FacebookFriendList 5.
	/// </summary>
	public enum FriendListUIType
	{
		Closed = -1,
		FriendList,
		SendMail = 1,
		Find,
		Requst,
		Invite,
		FacebookFriendList
	}

	public delegate void CloseCB();

	/// <summary>
	/// Value type, so copies read out of a map must be stored back to take effect, as
	/// AfterPlayLoadHspId does.
	/// </summary>
	public struct FacebookFriendInfoST
	{
		public string id;

		public string name;

		public string pictureurl;

		public bool isGamefriend;

		public string gameid;

		public string hspID;
	}
}
