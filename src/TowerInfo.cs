/*
 * Builds and drives a scrolling list of tower floors. Init asks UnderPrisonManager for data, and
 * its callback AfterInit finds the shared list UI, sets up the draggable camera and starts two
 * coroutines. CreateFloorBox stacks one box per floor of the player's server downward, while
 * CreateBackImage tiles a pattern behind them, pacing itself against boxBestLowYvalue, which the
 * box coroutine keeps lowering. The camera is placed on the floor to clear as it is built and is
 * later eased to a chosen floor by MoveS. Disabling the object stops both coroutines and destroys
 * everything they made.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerInfo : GHSingleton<TowerInfo, TowerInfoUIAttribute> {
	//prefab--------
	GameObject m_ItemBox;
	Transform m_ItemListParent;
	Transform menuMainItemListUI;
    UIDraggableCamera m_uiDraggableCamera;
    Transform m_CameraInitPosTr;
	GameObject m_UnderPrisonFloorInfoObj;
	UISprite m_TopImage;
	UISprite m_patternImage;
	Transform m_patternImageParent;
	UIViewport m_uiviewport;

	//gameObject---------
	internal BetterList<GameObject> towerBoxInfoList = new BetterList<GameObject>();
	internal BetterList<GameObject> towerBackImageList = new BetterList<GameObject>();
	Transform cameraTr;
	Camera mCamera;

	/// <summary>
	/// isEndCreateFloorBox is set once CreateFloorBox has walked the whole map. isCreateBoxs is set
	/// only when CreateBackImage finishes after that, so IsEndAllBox needs both.
	/// </summary>
	bool isEndCreateFloorBox = false;
	bool isCreateBoxs = false;
	/// <summary>
	/// dungeonCount is the number of floors on the player's server. boxBestLowYvalue lies five box
	/// heights below the lowest box so far. yOneValue is one box's height, taken from the
	/// StageOrder 1 box.
	/// </summary>
	int dungeonCount = 0;
	float boxBestLowYvalue = 0f;
	float yOneValue = 0f;
	int currentStageOrder = 1;

	/// <summary>
	/// Registers MessageHome as this window's close action, keyed by instance ID so OnDisable
	/// removes the same entry.
	/// </summary>
	void OnEnable () {
		GHGlobal.PushUiCloserStack (new GHGlobal.UICloser(gameObject.GetInstanceID()) {
			closeFn = MessageHome,
			tr = transform
		});
	}

	void OnDisable () {
		if (GHGlobal.instance)
			GHGlobal.RemoveUiCloseStack (gameObject.GetInstanceID());
		if (UserInfoWindow.IsActive)
			UserInfoWindow.instance.MessageClose();

		// Tearing down here means a window hidden mid-build leaves no half-made list or running
		// coroutine behind.
		OffSc ();
	}

	/// <summary>
	/// Stops both build coroutines before destroying their output, so neither adds boxes after the
	/// lists are cleared.
	/// </summary>
	public void OffSc () {
		StopAllCoroutines ();
		DestroyItemBoxs ();
		SetIsCreateBoxs (false);
		if (m_UnderPrisonFloorInfoObj != null)
			m_UnderPrisonFloorInfoObj.SetActive (false);
	}

	void OnDestroy () {
		base.OnDestroy ();
		SetIsCreateBoxs (false);
	}

	/// <summary>
	/// The list parent is looked up in the scene only on the first call, and later calls reuse
	/// menuMainItemListUI. This must run before SetCamera, which reads menuMainItemListUI and
	/// m_ItemBox.
	/// </summary>
	void SettingPrefab () {
		m_ItemBox = transform.Find ("UI/Box").gameObject;
		m_CameraInitPosTr = transform.Find("UI/ListArea");

		if (m_ItemListParent == null) {
			menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
			m_ItemListParent = menuMainItemListUI.Find ("AnchorCenter/Panel/UnderPrisonFloorInfo/UnderPrisonFloorInfoList");
			m_ItemListParent.parent.gameObject.SetActive(true);
		}
		m_UnderPrisonFloorInfoObj = menuMainItemListUI.Find ("AnchorCenter/Panel/UnderPrisonFloorInfo").gameObject;
		m_TopImage = menuMainItemListUI.Find ("AnchorCenter/Panel/UnderPrisonFloorInfo/TopImage").GetComponent<UISprite> ();
		m_TopImage.gameObject.SetActive (true);
		m_patternImage = menuMainItemListUI.Find ("AnchorCenter/Panel/UnderPrisonFloorInfo/PatternImage").GetComponent<UISprite> ();
		m_patternImage.gameObject.SetActive (true);
		m_patternImageParent = menuMainItemListUI.Find ("AnchorCenter/Panel/UnderPrisonFloorInfo/PatternImageList");
		SetCamera ();
	}

	/// <summary>
	/// Makes a "dot" sprite child from the bigatlas atlas, on the parent's layer and at unit scale,
	/// and returns its transform.
	/// </summary>
	Transform CreateDot (Transform parentTransform) {
		GameObject dotObj = new GameObject("dot");
		UISprite sp_dot = dotObj.AddComponent<UISprite>();
		sp_dot.atlas = AtlasInfo.atlasMap["bigatlas"];
		sp_dot.spriteName = "dot";
		dotObj.layer = parentTransform.gameObject.layer;
		dotObj.transform.parent = parentTransform;
		dotObj.transform.localScale = Vector3.one;

		return dotObj.transform;
	}

	/// <summary>
	/// Resets the camera to a full-screen rect with orthographic size 1. Drag scale (0,1) lets
	/// drags move it only vertically, and MoveScroll runs when scrolling stops.
	/// </summary>
	void SetCamera() {
		if (cameraTr == null) {
			cameraTr = menuMainItemListUI.Find("Camera");
		}
		mCamera = cameraTr.GetComponent<Camera>();
		m_uiviewport = cameraTr.GetComponent<UIViewport>();
		m_uiviewport.topLeft = null;
		m_uiviewport.bottomRight = null;
		m_uiviewport.fullSize = 1f;
		mCamera.rect = new Rect(0f, 0f, 1f, 1f);
		mCamera.orthographicSize = 1f;
		m_uiDraggableCamera = cameraTr.GetComponent<UIDraggableCamera>();
		m_uiDraggableCamera.gameObject.SetActive(true);
		m_uiDraggableCamera.InitStopScrollFn(MoveScroll);

		// Set on the template box, so every box cloned from it in CreateFloorBox already drags
		// this camera.
		m_ItemBox.transform.Find("Image/Icon").GetComponent<UIDragCamera>().draggableCamera = m_uiDraggableCamera;

		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		m_uiDraggableCamera.rootForBounds = menuMainItemListUI;
		m_uiDraggableCamera.scale = new Vector2(0f, 1f);
		m_uiDraggableCamera.Press(true);

		// The list area gets a UIDragCamera too, added only if absent, so drags between boxes also
		// scroll.
		UIDragCamera tpDCam = m_CameraInitPosTr.GetComponent<UIDragCamera>();
		if (tpDCam == null) {
			tpDCam = m_CameraInitPosTr.gameObject.AddComponent<UIDragCamera>();
		}
		tpDCam.draggableCamera = m_uiDraggableCamera;
	}

	/// <summary>
	/// Both lists are cleared, so the next build starts again at index 0.
	/// </summary>
	public void DestroyItemBoxs()
	{
		if (towerBoxInfoList != null) {
			foreach (GameObject boxInfoObject in towerBoxInfoList) {
				if (boxInfoObject != null && boxInfoObject.gameObject != null)
					Destroy (boxInfoObject.gameObject);
			}
			towerBoxInfoList.Clear ();
		}

		if (towerBackImageList != null) {
			foreach (GameObject backObj in towerBackImageList) {
				if (backObj != null && backObj.gameObject != null)
					Destroy (backObj.gameObject);
			}
			towerBackImageList.Clear ();
		}
	}

	public void Init () {
		UnderPrisonManager.instance.RequestUnderPrisonInfo (AfterInit);
	}

	public bool IsEndAllBox () {
		if (isEndCreateFloorBox && isCreateBoxs)
			return true;
		else
			return false;			
	}

	public void SetIsCreateBoxs (bool _b) {
		if (isCreateBoxs != _b)
			isCreateBoxs = _b;
	}

	/// <summary>
	/// Uses the same ServerID filter as CreateFloorBox, so dungeonCount equals the number of boxes
	/// that get built.
	/// </summary>
	void GetMaxCount () {
		dungeonCount = 0;
		int cidServerID = UnderPrisonManager.instance.underPrisonInfo.cidServerID;
		foreach (KeyValuePair<int, GlobalData.TowerInfoAttribute> pair in GlobalData.instance.towerInfoAttributeMap) {
			if (cidServerID == pair.Value.ServerID)
				dungeonCount++;
		}
	}

	public void AfterInit () {
		SettingPrefab ();
		transform.Find("TowerFloorInfo").GetComponent<TowerFloorInfo>().InitInstance();
		TowerFloorInfo.instance.Init ();
		m_UnderPrisonFloorInfoObj.SetActive (true);
		gameObject.SetActive (true);

		// Counted before the coroutines start: CreateFloorBox runs up to its first yield (floor 10)
		// at once, so floors 3 to 9 reach CameraMoveToBoxInfo, which reads dungeonCount, right away.
		GetMaxCount ();
		StartCoroutine (CreateFloorBox ());
		StartCoroutine (CreateBackImage ());
	}

    bool isMove = false;
	IEnumerator CreateBackImage () {
		// Waits one frame so CreateFloorBox, started just before, has run to its first yield.
		yield return null;

		int tIndex = 0;
		float yValue = 0f;
		bool isWhile = true;
		while (isWhile) {
			GameObject _boxObj = TG.Instantiate (m_patternImage.gameObject, true);
			_boxObj.name = string.Format ("{0}{1}", m_patternImage.name, tIndex);
			_boxObj.transform.parent = m_patternImageParent;
			_boxObj.layer = m_patternImageParent.gameObject.layer;
			// Tile n sits n*yValue below the template. yValue is computed after tile 0 as the
			// template's Y scale minus 1.4, so a scale of 101.4 puts tile 3 300 units down.
			_boxObj.transform.localPosition = new Vector3 (m_patternImage.transform.localPosition.x, m_patternImage.transform.localPosition.y - yValue * tIndex, m_patternImage.transform.localPosition.z);
			_boxObj.SetActive (true);
			if (tIndex == 0)
				yValue = m_patternImage.transform.localScale.y - 1.4f;
			
			towerBackImageList.Add (_boxObj);

			tIndex++;

			// Tiles above the bound are made back to back in one frame. Once a tile lies below
			// boxBestLowYvalue, the loop waits a frame at a time for the boxes to reach further
			// down, and it stops tiling once box creation has ended.
			while (boxBestLowYvalue > _boxObj.transform.localPosition.y) {
				if (isEndCreateFloorBox) {
					isWhile = false;
					break;
				}
				yield return null;
			}
		}
		// Setting isCreateBoxs here is what makes IsEndAllBox true. The template is hidden so only
		// its copies show.
		isCreateBoxs = true;
		TowerFloorInfo.instance.SavePositionRemainTimeBox(m_ItemListParent.transform.position.x);
		m_patternImage.gameObject.SetActive (false);
	}

    IEnumerator CreateFloorBox () {
        isEndCreateFloorBox = false;
        int tIndex = 0;
        // 200 is the spacing used until the StageOrder 1 box reports its real height through
        // PublishYSize.
        float yValue = 200f;

        currentStageOrder = 1;
        // Without a positive client ID found in the map, floor 1 gets the active icon and the
        // camera.
        int currentClientID = UnderPrisonManager.instance.CurrentHaveToClearClientID();
        if (currentClientID > 0) {
            if (GlobalData.instance.towerInfoAttributeMap.ContainsKey (currentClientID)) {
                currentStageOrder = GlobalData.instance.towerInfoAttributeMap [currentClientID].StageOrder;
            }
        }
        
        foreach (KeyValuePair<int, GlobalData.TowerInfoAttribute> pair in GlobalData.instance.towerInfoAttributeMap) {
            if (UnderPrisonManager.instance.underPrisonInfo.cidServerID != pair.Value.ServerID)
                continue;

            GameObject _boxObj = TG.Instantiate (m_ItemBox, true);
            _boxObj.name = string.Format ("{0}{1}", m_ItemBox.name, tIndex);
            _boxObj.transform.parent = m_ItemListParent;
            _boxObj.layer = m_ItemListParent.gameObject.layer;
            _boxObj.transform.localScale = Vector3.one;
            _boxObj.transform.localPosition = new Vector3 (m_ItemBox.transform.localPosition.x, m_ItemBox.transform.localPosition.y - yValue * tIndex, m_ItemBox.transform.localPosition.z);
            _boxObj.SetActive (true);

            TowerBoxInfo _boxInfo = _boxObj.GetComponent<TowerBoxInfo>();
            _boxInfo.Init (pair.Value); 
			_boxInfo.SetIcon (false);

			// Yielding on every tenth floor spreads the instantiation over several frames.
			if (_boxInfo.boxFloorInfo.StageOrder % 10 == 0)
				yield return null;

			if (_boxInfo.boxFloorInfo.StageOrder == 1) {
				yValue = _boxInfo.PublishYSize ();
				yOneValue = yValue;
			}

			if (_boxInfo.boxFloorInfo.StageOrder == currentStageOrder) {
				_boxInfo.SetIcon (true);
				_boxInfo.SetFloorInfo();
				TowerFloorInfo.instance.EffectOn(_boxInfo.GetDoorIconPosition());
				CameraMoveToBoxInfo(_boxObj, currentStageOrder);
			}
			
			towerBoxInfoList.Add (_boxObj);
			// Example: a box at local y -1000 under a parent at 0, with yValue 200, gives -2000.
			boxBestLowYvalue = _boxObj.transform.localPosition.y + m_ItemListParent.localPosition.y - yValue * 5;
            
            tIndex++;
		}
		isEndCreateFloorBox = true;
	}

	/// <summary>
	/// Moves the camera to the box's world height, then offsets it in local space for the two
	/// floors at each end. With dungeonCount 20 and yOneValue 200, order 1 goes down 400 and order
	/// 2 down 200. Order 19 goes up 200 and order 20 up 400, while orders 3 to 18 stay on their
	/// box.
	/// </summary>
	public void CameraMoveToBoxInfo (GameObject _boxObj, int _order) {

		cameraTr.position = new Vector3 (cameraTr.position.x, _boxObj.transform.position.y, cameraTr.position.z);
		float yPoint = cameraTr.localPosition.y;
		if (_order < 3)
			yPoint -= yOneValue * (3 - _order);
		else if (_order > dungeonCount - 2) {
			yPoint += yOneValue * (_order - (dungeonCount - 2));
		}
		cameraTr.localPosition = new Vector3 (cameraTr.localPosition.x, yPoint, cameraTr.localPosition.z);
	}

	/// <summary>
	/// Runs as the draggable camera's stop-scroll callback and calls SetFloorInfo on the box kept
	/// in tpTr.
	/// </summary>
	void MoveScroll () {
		Transform tpTr = null;
		float minDist = 0;

		if (towerBoxInfoList != null) {
			Vector3 _vec = Vector3.one;
			bool isFindHit = true;
			foreach (GameObject obj in towerBoxInfoList) {
				if (obj != null) {
					_vec = cameraTr.position - obj.transform.position;
					if (_vec.magnitude < minDist){
						isFindHit = true;
					}

					if (isFindHit) {
						minDist = _vec.magnitude;
						tpTr = obj.transform;

						isFindHit = false;
					}
				}
			}
		}

		if (tpTr != null && tpTr.GetComponent<TowerBoxInfo>() != null) {
			tpTr.GetComponent<TowerBoxInfo>().SetFloorInfo ();
		}
	}

	public void MoveS (GameObject _boxObj, int _order) {
		currentStageOrder = _order;
		isMove = false;
		StartCoroutine (MoveSCo(_boxObj, _order));

	}

	IEnumerator MoveSCo (GameObject _boxObj, int _order) {
		yield return null;

		isMove = true;
		// The target is found by moving the camera to the box's world height, reading the local Y,
		// then restoring the old position and adding 30.
		float originYpoint = cameraTr.localPosition.y;
		
		cameraTr.position = new Vector3 (cameraTr.position.x, _boxObj.transform.position.y, cameraTr.position.z);
		float yPoint = cameraTr.localPosition.y;
		cameraTr.localPosition = new Vector3 (cameraTr.localPosition.x, originYpoint, cameraTr.localPosition.z);

		yPoint += 30f;
		float currentPoint = originYpoint;
		// Each step is a thirtieth of the distance, and the camera snaps to the target once within
		// 5 units. Example: from 0 to a box at -570, the target is -540 and the step is 18, so the
		// target is reached on frame 30.
		float speedValue = (originYpoint - yPoint) / 30f;

		if (speedValue < 0)
			speedValue *= -1;
		float minusP = 0f;
		while (isMove) {
			if (originYpoint > yPoint)
				currentPoint -= speedValue;
			else
				currentPoint += speedValue;
			
			cameraTr.localPosition = new Vector3 (cameraTr.localPosition.x, currentPoint, cameraTr.localPosition.z);
			minusP = currentPoint - yPoint;
			if (minusP < 0)
				minusP *= -1;
			if (minusP < 5)
				break;
			yield return null;
		}
		cameraTr.localPosition = new Vector3 (cameraTr.localPosition.x, yPoint, cameraTr.localPosition.z);
	}

	public void MessageHome () {
		MenuBtnTopUI.instance.MessageHome ();
	}

	/// <summary>
	/// Hiding the object triggers OnDisable, which removes the closer entry and destroys the built
	/// list.
	/// </summary>
	public void MessageClose () {
		if (m_patternImage != null)
			m_patternImage.gameObject.SetActive (false);

		gameObject.SetActive (false);
	}
}
