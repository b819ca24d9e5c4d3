/*
 * Shows a horizontal strip of reward icons for the current crusade round and offers confirm and
 * HP-recovery actions. Init looks up scene objects, raises the list camera above other UI and
 * hides the character camera. It then has LoadRewardInfo ask the server for the round's reward
 * group, and the reply callback has LoadRewardIcon build the boxes. MessageCancel undoes Init's
 * camera changes and destroys the boxes. It runs through the closer entry that OnEnable registers,
 * and first thing in the confirm and HP-recovery paths before their follow-up dialogs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Server;
using static Boxinterface;

public class RewardConfirm : GHSingleton<RewardConfirm, RewardConfirmAttribute>
{
	private Transform menuMainItemListUI2;
	private Transform menuContentsUI;

	private Transform rewardItemList;
	private GameObject rewardItemBox;
	private UIDraggableCamera uIDraggableCamera;

	private UIViewport uIViewport;
	private Transform topLeft;
	private Transform bottomRight;
	/// <summary>
	/// RefreshDragList moves the draggable camera to this transform's local position each time the
	/// list is rebuilt.
	/// </summary>
	private Transform cameraInitPosTr;

	private UIAnchor m_ItemBoxUIAnchor;

	/// <summary>
	/// Camera on the same Camera2 object as the draggable camera; Init raises its depth to 20 and
	/// MessageCancel restores it from m_OriginalCameraDepth.
	/// </summary>
	private Camera camera2;

	private GameObject itemListDot;

	private float m_OriginalCameraDepth;

	/// <summary>
	/// Parts of the HP-recovery button that SetBtnDisable restyles together.
	/// </summary>
	private GameObject m_btnHPRegen;
	private TextMesh m_btnHPRegenText;
	private UISprite m_btnHPRegenBackground;
	private UISprite m_btnHPRegenIconA;
	private UISprite m_btnHPRegenIconB;

	public ExcuteFn m_ExcuteFunction;

	/// <summary>
	/// Static, so the created boxes belong to the class rather than to one instance; DestroyItemBox
	/// destroys and clears them all.
	/// </summary>
	static List<GameObject> itemBoxs = new List<GameObject>();

	/// <summary>
	/// Icon indices that already got a box during the current LoadRewardIcon call, used to skip
	/// repeats; cleared at the start of each call.
	/// </summary>
	private List<string> strRewards = new List<string>();

	/// <summary>
	/// Pushes a closer entry keyed by this object's instance id with MessageCancel as its close
	/// function; OnDisable removes the entry by the same id once MessageCancel deactivates the
	/// object.
	/// </summary>
	void OnEnable(){
		GHGlobal.UICloser _uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		_uiCloser.closeFn  = MessageCancel;
		_uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(_uiCloser);
	}

	void OnDisable(){
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	static private void DestroyItemBox()
	{
		if (itemBoxs != null){
			foreach (GameObject obj in itemBoxs){
				Destroy(obj);
			}
			itemBoxs.Clear();
		}
	}

	private bool IsSettingPrefabs = false;
	/// <summary>
	/// Finds the shared list UI, its Camera2 components, the crusade reward area corners and this
	/// window's HP-recovery button by hierarchy path, and runs in full on every Init; a missing
	/// path makes the chained call throw a null reference. It then binds the viewport to the area
	/// corners and binds both viewport and anchor to the Camera returned by TG.FindParent for this
	/// window.
	/// </summary>
	private void SettingPrefabs()
	{
		menuMainItemListUI2 	              = GameObject.Find("MenuMainItemListUI2").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;

		uIDraggableCamera = menuMainItemListUI2.FindChild("Camera2").GetComponent<UIDraggableCamera>();

		uIViewport = menuMainItemListUI2.FindChild("Camera2").GetComponent<UIViewport>();
		camera2 = menuMainItemListUI2.FindChild("Camera2").GetComponent<Camera>();
		topLeft = menuContentsUI.FindChild("Camera/CrusadeRewardItemArea/TopLeft").transform;
		bottomRight = menuContentsUI.FindChild("Camera/CrusadeRewardItemArea/BottomRight").transform;
		cameraInitPosTr = menuContentsUI.FindChild("Camera/CrusadeRewardItemArea/CameraInitPos").transform;

		m_ItemBoxUIAnchor 	          = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		rewardItemList				  = menuMainItemListUI2.FindChild("AnchorCenter/Panel3/CrusaderRewardItemList").transform;
		rewardItemBox				  = menuMainItemListUI2.FindChild("AnchorCenter/Panel3/SimpleItemBox_General").gameObject;
		itemListDot = rewardItemList.FindChild("Dot").gameObject;

		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		m_ItemBoxUIAnchor.uiCamera 	  = TG.FindParent("Camera", transform).GetComponent<Camera>();

		m_btnHPRegen = transform.FindChild("BtnHpRegen").gameObject;
		m_btnHPRegenText = transform.FindChild("BtnHpRegen/Text").GetComponent<TextMesh>();
		m_btnHPRegenBackground = transform.FindChild("BtnHpRegen/Background").GetComponent<UISprite>();
		m_btnHPRegenIconA = transform.FindChild("BtnHpRegen/IconHp").GetComponent<UISprite>();
		m_btnHPRegenIconB = transform.FindChild("BtnHpRegen/IconArrow").GetComponent<UISprite>();

		if (!IsSettingPrefabs)
        {
			IsSettingPrefabs = true;
		}
	}

	/// <summary>
	/// Order matters: SettingPrefabs must run before camera2 is read, and the depth must be saved
	/// before it is set to 20, because MessageCancel restores exactly the saved value; a second
	/// Init without MessageCancel in between would save 20 as the original.
	/// </summary>
	public void Init()
	{
		StagePropertie.RegisteUnload(this, false);

		SettingPrefabs();
		gameObject.SetActive(true);
		m_OriginalCameraDepth = camera2.depth;
		camera2.depth = 20f;
		// The character camera under the main camera stays hidden while the window is open;
		// MessageCancel turns it back on.
		UnityEngine.Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>().gameObject.SetActive(false);
		uIDraggableCamera.gameObject.SetActive(true);
		// The boxes are built in the server reply callback, not here.
		LoadRewardInfo();
	}

	/// <summary>
	/// Passing true makes the HP-recovery button usable (full icon alpha, light text, btnC sprite,
	/// collider on); false greys it out with 0.3 alpha and the btnCB sprite and turns the collider
	/// off so it takes no taps.
	/// </summary>
	void SetBtnDisable(bool b)
    {
		if (b)
		{
			m_btnHPRegenIconA.alpha = 1.0f;
			m_btnHPRegenIconB.alpha = 1.0f;

			m_btnHPRegenText.color = new Color32(246, 235, 219, 255);
			m_btnHPRegenBackground.color = new Color32(255, 255, 255, 255);
			m_btnHPRegenBackground.spriteName = string.Format("btnC");
			m_btnHPRegen.GetComponent<BoxCollider>().enabled = true;
		}
		else
        {
			m_btnHPRegenIconA.alpha = 0.3f;
			m_btnHPRegenIconB.alpha = 0.3f;
			
			m_btnHPRegenText.color = new Color32(133, 124, 110, 255);
			m_btnHPRegenBackground.color = new Color32(199, 199, 199, 255);
			m_btnHPRegenBackground.spriteName = string.Format("btnCB");
			m_btnHPRegen.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// The round number is padded to two digits for the code id: round 7 gives "07 Round", round 12
	/// gives "12 Round". The fourth field of that Crusade code entry is parsed as the reward group
	/// id, and int.Parse throws if it is not numeric.
	/// </summary>
	void LoadRewardInfo()
	{
		int nRound = CrusaderModeManager.instance._nRound;
		string _strCodeId = null;

		if (nRound >= 10)
		{
			_strCodeId = string.Format("{0} Round", nRound);
		}
		else if (nRound < 10)
		{
			_strCodeId = string.Format("0{0} Round", nRound);
		}

		Server.MsgStruct.SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM msg = new Server.MsgStruct.SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM();
		msg.cidGroupItem = int.Parse(CodeMGR.GetCode("Crusade", _strCodeId)[3]);
		msg.nDepth       = 2;

		Debug.Log(string.Format("Send : {0}", msg.ToString()));

		// The reply is parsed from raw bytes and each reward is logged; an empty reward list
		// builds nothing, so RefreshDragList does not run either.
		ServerMessage.instance.SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM, (byte[] rByte)=>
		{
			Server.MsgStruct.SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM result = new Server.MsgStruct.SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM(rByte);

			Debug.Log(string.Format("Recv : {0}", Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM.ToString()));

			for(int i =0; i < result.infoRewards.Count; i++)
            {
				Debug.Log(result.infoRewards[i].ToString());
			}

			if (result.infoRewards.Count > 0){
				LoadRewardIcon(result.infoRewards);
			}
		});
	}

	/// <summary>
	/// Creates one box per reward and lays them out left to right, 90 units apart. Entries with an
	/// empty IconIndex always get a normal box. Entries with an icon index get a custom icon box
	/// the first time that index appears and are skipped after that, with n counting the skips so
	/// positions stay contiguous. Example: indices A, A, B put A at x 0, skip the second A (n
	/// becomes 1) and put B at 90 × (2 − 1) = 90.
	/// </summary>
	void LoadRewardIcon(List<REWARD_PREVIEW_OBJECT> _rewardObjs)
	{
		strRewards.Clear();

		int n = 0;

		for (int i = 0; i < _rewardObjs.Count; i++)
		{
			GameObject g      = (GameObject)TG.Instantiate(rewardItemBox);

			Boxinterface.BoxBasicInfo info = new Boxinterface.BoxBasicInfo();

			info.ItemCID = _rewardObjs[i].cid;
			info.nType   = _rewardObjs[i].nType;
			info.IsScroll = true;

			SimpleItemBox_General _box = g.GetComponent<SimpleItemBox_General>();

			if (_rewardObjs[i].IconIndex.Equals(string.Empty))
            {
				_box.Init(info, Server.ClassType.LastClassIndex);
			}
			else if (!strRewards.Contains(_rewardObjs[i].IconIndex))
			{
				// Custom boxes start from an empty BoxBasicInfo, so only the icon index is passed
				// on, not the cid and type set above.
				_box.CustomInit(new Boxinterface.BoxBasicInfo(), _rewardObjs[i].IconIndex);
				strRewards.Add(_rewardObjs[i].IconIndex);
			}
			else
            {
				n++;
				continue;
			}

			//box의 icon배경을 끈다. 투명으로 하면 UILayer 가 달라지면서 보이는 순서가 변경됨.
			_box.SetIconBGActive(false);

			g.transform.parent = rewardItemList;
			g.transform.localPosition = new Vector3(90 * (i - n), 0f, 0);
			g.transform.localScale	  = new Vector3(1.0f,1.0f, 1.0f);
			g.SetActive(true);

			// Enabled so that drags starting on a box move the list's draggable camera.
			g.GetComponent<UIDragCamera>().enabled = true;
			
			itemBoxs.Add(g);
		}

		RefreshDragList(itemBoxs.Count);
	}

	/// <summary>
	/// With five or fewer boxes both scale components are zero, so drags do not move the camera;
	/// with six or more only horizontal drag is allowed (x 1, y 0). The spring is disabled before
	/// the position reset so it cannot move the camera away from the initial position.
	/// </summary>
	private void RefreshDragList(int _count)
    {
		//item box 갯수가 변동됐을 때, UIDraggableCamera의 초기 세팅이 잘못되는 문제를 해결하기 위해 
		//SpringPosition 컴포넌트 - enabled : false
		//item 갯수세팅 (scale)
		//강제로 drag List 갱신
		
		itemListDot.SetActive(true);

		PopupListCamera.Show(true);

		SpringPosition spring = uIDraggableCamera.transform.GetComponent<SpringPosition>();
		if (spring != null){
			spring.enabled        = false;
		}
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
		
		if (_count <= 5)
        {
			uIDraggableCamera.scale = new Vector2(0.0f, 0.0f);
		}
        else
        {
			uIDraggableCamera.scale = new Vector2(1.0f, 0.0f);
		}
	}

	/// <summary>
	/// Closes this window first. Round 2 and up opens the crusade complete window, round 1 asks in
	/// a modal confirm whether to give up the crusade, and round 0 or below does nothing more.
	/// </summary>
	void MessageConfirm()
	{
		MessageCancel();

		if (CrusaderModeManager.instance._nRound > 1)
        {
			GHSingleton<CrusaderCompleteWindow, CrusaderCompleteWindowAttribute>.instance.Init();
		}
        else if (CrusaderModeManager.instance._nRound == 1)
        {
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpCrusaderCB, GetLoc.Get("성전포기"), GetLoc.Get("성전포기메시지"), Modalable.ModalType.Modal);
		}
	}

	/// <summary>
	/// Only a Yes answer closes the complete window through CrusaderMatchInfo; any other answer
	/// does nothing.
	/// </summary>
	void GiveUpCrusaderCB(ConfirmUI.QueryType query)
	{
		if(query == ConfirmUI.QueryType.Yes)
		{
			GHSingleton<CrusaderMatchInfo, CrusaderMatchInfoAttribute>.instance.MessageCloseCompleteWindow();
		}
	}

	/// <summary>
	/// The first field of the HP_RECOVERY code is parsed as an integer and formatted into the
	/// question text; int.Parse throws if it is not numeric.
	/// </summary>
	void MessageHPRegen()
	{
		MessageCancel();
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SetHPRegenCB, GetLoc.Get("성전체력회복"), 
			string.Format(GetLoc.Get("성전체력회복질문"), int.Parse(CodeMGR.GetCode("Crusade", "HP_RECOVERY")[0])), Modalable.ModalType.Modal);
	}

	/// <summary>
	/// On Yes, CrusaderMatchInfo completes the recovery and the window teardown runs again; other
	/// answers do nothing.
	/// </summary>
	void SetHPRegenCB(ConfirmUI.QueryType query)
	{
		if (query == ConfirmUI.QueryType.Yes)
		{
			GHSingleton<CrusaderMatchInfo, CrusaderMatchInfoAttribute>.instance.MessageHPRegenComplete();
			MessageCancel();
		}
	}

	/// <summary>
	/// Undoes Init: resets the draggable camera to the origin, restores camera2's saved depth and
	/// destroys all boxes. It then hides this window, the list dot and the draggable camera and
	/// shows the character camera again; deactivating this object triggers OnDisable, which removes
	/// the closer entry.
	/// </summary>
	void MessageCancel()
	{
		uIDraggableCamera.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		camera2.depth = m_OriginalCameraDepth;
		DestroyItemBox();

		gameObject.SetActive(false);

		itemListDot.SetActive(false);
		uIDraggableCamera.gameObject.SetActive(false);

		UnityEngine.Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>().gameObject.SetActive(true);
	}

	public delegate void ExcuteFn();
}
