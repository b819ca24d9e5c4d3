/*
 * Runs one window-dungeon stage from loading to result screen and drives the stage camera by
 * touch. Start is a coroutine: it waits for the global singletons, wires up cameras and UI, and
 * reads the hunter count. It then spawns a helper guardian if needed, places the configured
 * monsters and enables the cameras once the loading animation ends. SetManagerWhereEndLoad then
 * starts the fight. When HunterCount is below 1, no helper is loaded and InputCheckProcessCo pans
 * and zooms the camera each frame while GHStage.IsFight holds. The end of a run goes through
 * GameOverCo or FightTimeCal into PopupResultWindow, which also resets the talk state through
 * InitWindowDungeonValue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WindowDungeonManager : MonoBehaviour
{
	/// <summary>
	/// Marked Serializable so Unity stores and edits one set of these values in each of
	/// normalStatus, hardStatus and eliteStatus.
	/// </summary>
	[Serializable]
	public class MonsterStatus
	{
		public int Level;

		public float HPweight;

		public float ATKweight;

		public float DEFsum;

		public int SkillLevel;
	}

	private const int MaxPlayTime = 500;

	private const int monsterCountWD = 5;

	private const float DoubleClickTime = 0.3f;

	public WindowDungeonManager.MonsterStatus normalStatus;

	public WindowDungeonManager.MonsterStatus hardStatus;

	public WindowDungeonManager.MonsterStatus eliteStatus;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only by the same object, so other code reaches the
	/// live manager without a scene search.
	/// </summary>
	public static WindowDungeonManager instance;

	public bool isEndLoadWindowdungeon;

	private GlobalData globaldataInstance;

	public int hunterCount;

	/// <summary>
	/// Holds five slots, but PlayTalk only maps talk unit numbers 4 to 7 onto indices 0 to 3.
	/// </summary>
	public MonsterFSM[] fsmMonster = new MonsterFSM[5];

	private int fightTime;

	private bool IsGameOver;

	private GameObject stageUIRootGo;

	/// <summary>
	/// Filled by SettingPrefab with StageUIRoot's "Camera" at index 0 and "SubCamera" at index 1;
	/// Start enables both after loading.
	/// </summary>
	private Camera[] cameras = new Camera[2];

	private UICamera[] uICameras;

	private Camera mainCamera;

	private Camera effectCamera;

	private GameObject iconSpriteSwapBtn;

	public MonsterFSM fsmBoss;

	public MonsterFSM fsmHelper;

	private GHScreenTouchZoom gHScreenTouchZoom;

	private Vector3 touchBeginPosition;

	private Vector3 touchIngMovePosition;

	private Vector3 touchEndPosition;

	private Vector3 touchLastPosition;

	private bool isSelectedGuardianTouchBegin;

	private Ray ray;

	/// <summary>
	/// Horizontal plane through y = 0; touch screen points are projected onto it so a pan is
	/// measured in world units on the ground.
	/// </summary>
	private Plane cameraPanPlane = new Plane(Vector3.up, 0f);

	private bool isStartTwoMulti;

	private float lastZoomDistance;

	/// <summary>
	/// Pinch zoom accumulator, clamped to [zoomMinValue, zoomMaxValue]. The camera sits this value
	/// times zoomScale along its forward axis, so 50 gives 5 units forward and -100 gives 10 units
	/// back.
	/// </summary>
	public float currentZoomDistance;

	public float zoomMinValue = -100f;

	public float zoomMaxValue = 50f;

	public float zoomScale = 0.1f;

	/// <summary>
	/// Camera position captured in SettingPrefab; every pan and zoom is rebuilt from this base, so
	/// offsets never drift from repeated frames.
	/// </summary>
	public Vector3 originalPosition;

	/// <summary>
	/// Accumulated pan offset added to originalPosition; only x and z are changed by panning.
	/// </summary>
	public Vector3 currentMovePos;

	public float minX = -13f;

	public float maxX = 11f;

	/// <summary>
	/// Pan keeps currentMovePos.z between maxZ (-20) and minZ (5), so here maxZ is the lower bound
	/// and minZ the upper.
	/// </summary>
	public float maxZ = -20f;

	public float minZ = 5f;

	/// <summary>
	/// Real time before which single-finger panning is ignored; each pinch frame pushes it 0.3 s
	/// ahead.
	/// </summary>
	private float nextEnableClickTime;

	public Dictionary<int, int> guardianIndexMap = new Dictionary<int, int>(8);

	private List<TalkWindow.TalkWindowInfo> talkWindowInfoList = new List<TalkWindow.TalkWindowInfo>();

	private void Awake()
	{
		WindowDungeonManager.instance = this;
	}

	private void OnDestroy()
	{
		// The check stops a newer manager that already ran Awake from being cleared by this one's
		// destruction.
		if (WindowDungeonManager.instance == this)
		{
			WindowDungeonManager.instance = null;
		}
		// The stance is static and outlives this object, so it is put back to FreeFight when the
		// dungeon ends.
		MonsterFSM.sg_MonsterStance = MonsterFSM.MonsterStanceType.FreeFight;
	}

	public int GetFightTimeWhereWindowdungeon()
	{
		return this.fightTime;
	}

	public void SetisGameOverWhereWindowdungeon(bool _isB)
	{
		this.IsGameOver = _isB;
	}

	public bool GetIsGameOverWhereWindowdungeon()
	{
		return this.IsGameOver;
	}

	/// <summary>
	/// Puts the load flag and the shared TalkWindow back to their first state; PopupResultWindow
	/// calls it after showing the result.
	/// </summary>
	public void InitWindowDungeonValue()
	{
		this.isEndLoadWindowdungeon = false;
		if (TalkWindow.instance)
		{
			TalkWindow.instance.isEndTalkEvent = false;
			TalkWindow.instance.talkIndex = 0;
			TalkWindow.instance.currentBoxIndex = 0;
			TalkWindow.instance.isAbleNext = true;
		}
	}

	public Camera GetEffectCamera()
	{
		return this.effectCamera;
	}

	/// <summary>
	/// Needs GHCameraMove.instance and a "StageUIRoot" object with the named children in the scene;
	/// Start waits for the singleton before calling this.
	/// </summary>
	private void SettingPrefab()
	{
		this.mainCamera = GHCameraMove.instance.Get_mainCamera();
		this.effectCamera = this.mainCamera.transform.FindChild("EffectCamera").GetComponent<Camera>();
		this.stageUIRootGo = GameObject.Find("StageUIRoot");
		this.cameras = new Camera[2];
		this.cameras[0] = this.stageUIRootGo.transform.FindChild("Camera").GetComponent<Camera>();
		this.cameras[1] = this.stageUIRootGo.transform.FindChild("SubCamera").GetComponent<Camera>();
		this.uICameras = this.stageUIRootGo.GetComponentsInChildren<UICamera>();
		this.iconSpriteSwapBtn = this.stageUIRootGo.transform.FindChild("Camera/NoneStaticPanel/TopRightAnchor/BossRaidDeck/BtnSwap/Background").gameObject;
		this.iconSpriteSwapBtn.SetActive(false);
		this.gHScreenTouchZoom = base.GetComponent<GHScreenTouchZoom>();
		// Taken before any touch input runs, so it is the base for all later pan and zoom offsets.
		this.originalPosition = GHCameraMove.instance.transform.position;
	}

	private IEnumerator Start()
	{
		this.isEndLoadWindowdungeon = false;
		// Each wait loop yields one frame until its singleton exists, in this order, because later
		// steps read all of them.
		while (GHGlobal.instance == null)
		{
			yield return null;
		}
		while (!GHGlobal.instance.initLoginData)
		{
			yield return null;
		}
		while (FightTime.instance == null)
		{
			yield return null;
		}
		while (GlobalData.instance == null)
		{
			yield return null;
		}
		while (GHCameraMove.instance == null)
		{
			yield return null;
		}
		this.SettingPrefab();
		this.globaldataInstance = GlobalData.instance;
		this.LoadDungeondata();
		// The helper must finish spawning, which itself waits for the player, before monsters are
		// placed and cameras are enabled.
		yield return base.StartCoroutine(this.LoadHelper());
		this.SetMonsterInfo();
		// Cameras stay off until the loading animation ends, so the stage is not drawn under it.
		while (LoadingAnimatiion.ingLoadingAnimation)
		{
			yield return null;
		}
		Camera[] cameraList = this.cameras;
		for (int i = 0; i < cameraList.Length; i++)
		{
			Camera camera = cameraList[i];
			camera.enabled = true;
		}
		UICamera[] uiCameraList = this.uICameras;
		for (int j = 0; j < uiCameraList.Length; j++)
		{
			UICamera uICamera = uiCameraList[j];
			uICamera.enabled = true;
		}
		this.effectCamera.enabled = true;
		// Player navigation is turned off here and back on in SetManagerWhereEndLoad, once the
		// fight starts.
		if (Player.SelectPlayer)
		{
			Player.SelectPlayer.NavAgentUpdate(false);
		}
		TalkWindow.instance.isEndTalkEvent = true;
		yield return base.StartCoroutine(this.SetManagerWhereEndLoad());
		// Only dungeons without hunters get touch camera control; the same condition makes
		// LoadHelper skip the helper.
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.HunterCount < 1)
		{
			base.StartCoroutine(this.InputCheckProcessCo());
		}
		yield break;
	}

	/// <summary>
	/// A position of 0 or less marks an empty slot, so up to one boss and five monsters are placed
	/// by their position number and ID.
	/// </summary>
	private void SetMonsterInfo()
	{
		if (MonsterSpawnTrigger.instance == null)
		{
			return;
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossPos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossPos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID);
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_Pos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_Pos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster1_ID);
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_Pos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_Pos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster2_ID);
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_Pos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_Pos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster3_ID);
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_Pos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_Pos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster4_ID);
		}
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_Pos > 0)
		{
			MonsterSpawnTrigger.instance.FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_Pos, GHGlobal.windowdungeonData.currentWindowDungeonInfo.Monster5_ID);
		}
	}

	/// <summary>
	/// Starts PlayTalk, then yields until TalkWindow reports the talk finished, either by the last
	/// line or by MessageTalkSkip.
	/// </summary>
	private IEnumerator TalkStartCo()
	{
		TalkWindow.instance.TalkWindowInit();
		base.StartCoroutine(this.PlayTalk());
		while (!TalkWindow.instance.isEndTalkEvent)
		{
			yield return null;
		}
		yield break;
	}

	private void MessageTalkSkip()
	{
		TalkWindow.instance.isEndTalkEvent = true;
	}

	/// <summary>
	/// Polls touch once per frame and ends by itself as soon as GHStage.IsFight becomes false.
	/// </summary>
	private IEnumerator InputCheckProcessCo()
	{
		if (this.gHScreenTouchZoom == null)
		{
			this.gHScreenTouchZoom = base.GetComponent<GHScreenTouchZoom>();
		}
		while (GHStage.IsFight)
		{
			this.InputCheckProcess();
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Sets IsFight first, which the input loop depends on. For the first second the camera follows
	/// the player, or the boss when there is no player. After that it follows the player or
	/// nothing, and pan mode switches to Auto.
	/// </summary>
	private IEnumerator SetManagerWhereEndLoad()
	{
		GHStage.IsFight = true;
		StagePlayTime.instance.OpenUI();
		GHCameraMove.instance.enableUpdate = true;
		if (Player.SelectPlayer != null)
		{
			GHCameraMove.instance.playerTransform = Player.SelectPlayer.transform;
			Player.SelectPlayer.NavAgentUpdate(true);
		}
		else if (this.fsmBoss != null)
		{
			GHCameraMove.instance.playerTransform = this.fsmBoss.transform;
		}
		yield return new WaitForSeconds(1f);
		if (Player.SelectPlayer != null)
		{
			GHCameraMove.instance.playerTransform = Player.SelectPlayer.transform;
		}
		else
		{
			GHCameraMove.instance.playerTransform = null;
		}
		MatchModeManager.CameraPanMode = MatchModeManager.CameraPanModeType.Auto;
		this.isEndLoadWindowdungeon = true;
		yield break;
	}

	private void LoadDungeondata()
	{
		this.hunterCount = GHGlobal.windowdungeonData.currentWindowDungeonInfo.HunterCount;
	}

	/// <summary>
	/// Loads the boss only when BossID is positive and present in guardianCollectRateAttributeMap.
	/// The asset bundle is made ready before the guardian is created at the origin at level 50.
	/// </summary>
	private IEnumerator LoadBoss()
	{
		Vector3 BossVector = default(Vector3);
		bool ableLoadBoss = true;
		if (!this.globaldataInstance.guardianCollectRateAttributeMap.ContainsKey(GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID) || GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID <= 0)
		{
			ableLoadBoss = false;
		}
		if (ableLoadBoss)
		{
			GlobalData.GuardianAttribute guardianInfo = this.globaldataInstance.guardianCollectRateAttributeMap[GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID];
			GlobalData.MonsterAttribute monsterInfo = this.globaldataInstance.monsterAttributeMap[guardianInfo.GuardianBaseID];
			yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterInfo.GuardianName));
			this.fsmBoss = MatchModeManager.LoadAttackGuardian(GHGlobal.windowdungeonData.currentWindowDungeonInfo.BossID, 50, 1, null, BossVector, false, null);
			if (this.fsmBoss != null)
			{
				this.fsmBoss.isBoss = true;
				// Level and attribute are set only after the monster reports its own start-up
				// done, so they are applied on top of it.
				while (!this.fsmBoss.GetisOnStarted())
				{
					yield return null;
				}
				this.fsmBoss.GuardianLevel = 50;
				this.fsmBoss.monsterAttribute = monsterInfo;
			}
		}
		yield break;
	}

	/// <summary>
	/// Skips when HunterCount is below 1. Otherwise it waits for a selected player and spawns the
	/// Helper_ID guardian 2 units in front of that player, with the same ID check as LoadBoss.
	/// </summary>
	private IEnumerator LoadHelper()
	{
		if (GHGlobal.windowdungeonData.currentWindowDungeonInfo.HunterCount < 1)
		{
			yield break;
		}
		while (Player.SelectPlayer == null)
		{
			yield return null;
		}
		Vector3 helperVector = Player.SelectPlayer.transform.position + Player.SelectPlayer.transform.forward * 2f;
		bool ableLoadHelper = true;
		if (!this.globaldataInstance.guardianCollectRateAttributeMap.ContainsKey(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_ID) || GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_ID <= 0)
		{
			ableLoadHelper = false;
		}
		if (ableLoadHelper)
		{
			GlobalData.GuardianAttribute guardianInfo = this.globaldataInstance.guardianCollectRateAttributeMap[GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_ID];
			GlobalData.MonsterAttribute monsterInfo = this.globaldataInstance.monsterAttributeMap[guardianInfo.GuardianBaseID];
			yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterInfo.GuardianName));
			this.fsmHelper = MatchModeManager.LoadAttackGuardian(GHGlobal.windowdungeonData.currentWindowDungeonInfo.Helper_ID, 50, 1, null, helperVector, true, null);
			if (this.fsmHelper != null)
			{
				this.fsmHelper.SetisHelper(true);
				this.fsmHelper.isBoss = false;
				while (!this.fsmHelper.GetisOnStarted())
				{
					yield return null;
				}
				this.fsmHelper.GuardianLevel = 50;
				this.fsmHelper.monsterAttribute = monsterInfo;
				// Binds the helper to the player once its own start-up has finished, together with
				// its level and attribute.
				this.fsmHelper.SetOwnerPlayer(Player.SelectPlayer, false);
			}
		}
		yield break;
	}

	/// <summary>
	/// Parses a comma-separated "x,y,z" string; missing, empty or unparsable parts become 0 and
	/// extra parts are ignored. For example "1.5,,3" gives (1.5, 0, 3) and "7" gives (7, 0, 0). The
	/// string itself must not be null, since Split is called on it.
	/// </summary>
	private Vector3 GetPositionFromPosString(string _posStr)
	{
		Vector3 result = default(Vector3);
		string[] posParts = _posStr.Split(new char[]
		{
			','
		});
		float x = 0f;
		float y = 0f;
		float z = 0f;
		if (posParts.Length > 0 && !string.IsNullOrEmpty(posParts[0]))
		{
			float.TryParse(posParts[0], out x);
		}
		if (posParts.Length > 1 && !string.IsNullOrEmpty(posParts[1]))
		{
			float.TryParse(posParts[1], out y);
		}
		if (posParts.Length > 2 && !string.IsNullOrEmpty(posParts[2]))
		{
			float.TryParse(posParts[2], out z);
		}
		result = new Vector3(x, y, z);
		return result;
	}

	/// <summary>
	/// Counts down from 500 seconds of real time taken from GHGlobal, not from frame time. The
	/// first frame shows 500; later frames truncate the remaining seconds, so 0.4 s left becomes 0
	/// and ends the loop.
	/// </summary>
	private IEnumerator FightTimeCal()
	{
		this.fightTime = 500;
		DateTime startTime = GHGlobal.GetCurrentRealDateTime();
		DateTime endTime = startTime.AddSeconds(500.0);
		do
		{
			RaidBossStateUI.instance.ShowTime(this.fightTime);
			yield return null;
			this.fightTime = (int)(endTime - GHGlobal.GetCurrentRealDateTime()).TotalSeconds;
		}
		while (this.fightTime > 0);
		// Stops further spawns before the TIME OVER text, then shows the lost result after two
		// seconds.
		GHStage.instance.spawnMonster = false;
		TextAlert.instance.Init("TIME OVER");
		yield return new WaitForSeconds(2f);
		this.PopupResultWindow(false);
		yield break;
	}

	internal void ShowWindowDungeonResultUI(bool isWin)
	{
		base.StopCoroutine("FightTimeCal");
		base.StartCoroutine(this.GameOverCo(isWin));
	}

	/// <summary>
	/// The IsGameOver guard lets only the first call show CLEAR or GAME OVER and the result window;
	/// later calls do nothing.
	/// </summary>
	private IEnumerator GameOverCo(bool isWin)
	{
		if (!this.IsGameOver)
		{
			GHStage.instance.spawnMonster = false;
			this.IsGameOver = true;
			if (isWin)
			{
				TextAlert.instance.ShowText("CLEAR");
			}
			else
			{
				TextAlert.instance.ShowText("GAME OVER");
			}
			yield return new WaitForSeconds(4f);
			this.PopupResultWindow(isWin);
		}
		yield break;
	}

	/// <summary>
	/// Stops the coroutines on every Attackable and hides attack effects before showing the result,
	/// so no fight logic runs behind the window.
	/// </summary>
	private void PopupResultWindow(bool _isWin)
	{
		StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = false;
		foreach (Attackable current in Attackable.attackables)
		{
			current.StopAllCoroutines();
		}
		MatchAttackMonster.HideAllEffect();
		WindowDungeonResult.instance.Init(_isWin);
		this.InitWindowDungeonValue();
	}

	public void ClearWindowDungeon()
	{
		base.StartCoroutine(this.ClearWindowDungeonCo());
	}

	/// <summary>
	/// Plays the clear slow motion, then after 3.5 more seconds hides the HUD and disables the
	/// player's attack, movement and component, leaving the idle animation.
	/// </summary>
	private IEnumerator ClearWindowDungeonCo()
	{
		GHStage.instance.StageClear();
		// Brief slow motion on clear. Time scale starts at 0.1 and rises by 0.02 per frame for one
		// second of game time, then snaps back to 1.
		GHGlobal.TimeScale = 0.1f;
		yield return new WaitForSeconds(0.2f);
		float rampEndTime = Time.time + 1f;
		while (Time.time < rampEndTime)
		{
			GHGlobal.TimeScale += 0.02f;
			yield return null;
		}
		GHGlobal.TimeScale = 1f;
		yield return new WaitForSeconds(3.5f);
		HUDController.instance.Hide();
		if (Player.SelectPlayer != null)
		{
			Player.SelectPlayer.playerAttackBase.enabled = false;
			Player.SelectPlayer.PlayAnimation(AniKind.idle);
			Player.SelectPlayer.enabled = false;
			if (Player.SelectPlayer.moveControll != null)
			{
				Player.SelectPlayer.moveControll.enabled = false;
			}
		}
		GHStage.instance.DontMoveCharacter();
		yield break;
	}

	/// <summary>
	/// Only the most recent touch drives the phase flags, so one finger pans and a second finger
	/// adds pinch zoom.
	/// </summary>
	private void InputCheckProcess()
	{
		bool touchBegan = false;
		bool touchMoved = false;
		bool touchEnded = false;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(Input.touchCount - 1);
			switch (touch.phase)
			{
			case TouchPhase.Began:
				touchBegan = true;
				this.touchBeginPosition = touch.position;
				this.touchLastPosition = this.touchBeginPosition;
				break;
			case TouchPhase.Moved:
				touchMoved = true;
				this.touchIngMovePosition = touch.position;
				break;
			case TouchPhase.Ended:
				touchEnded = true;
				this.touchEndPosition = touch.position;
				break;
			}
			// When any finger lifts during a multi-touch, the pan reference jumps to the current
			// finger's position, so the remaining finger does not pan by the gap between the
			// fingers.
			if (Input.touchCount > 1)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch otherTouch = Input.GetTouch(i);
					if (otherTouch.phase == TouchPhase.Ended)
					{
						this.touchLastPosition = touch.position;
						break;
					}
				}
			}
		}
		// Both screen points are projected onto the ground plane. The pan delta is last minus
		// current, so the camera moves against the drag and the ground point stays under the
		// finger.
		if (touchMoved && !this.isSelectedGuardianTouchBegin)
		{
			this.ray = Camera.main.ScreenPointToRay(this.touchLastPosition);
			float hitDistance;
			this.cameraPanPlane.Raycast(this.ray, out hitDistance);
			Vector3 lastPoint = this.ray.GetPoint(hitDistance);
			this.ray = Camera.main.ScreenPointToRay(this.touchIngMovePosition);
			this.cameraPanPlane.Raycast(this.ray, out hitDistance);
			Vector3 currentPoint = this.ray.GetPoint(hitDistance);
			Vector3 panDelta = lastPoint - currentPoint;
			if (Input.touchCount == 2)
			{
				Touch secondTouch = Input.GetTouch(Input.touchCount - 2);
				Vector3 secondPosition = secondTouch.position;
				if (touchBegan)
				{
					this.isStartTwoMulti = true;
				}
				else
				{
					// The pinch delta is the previous finger spacing minus the current one, capped
					// to ±10 pixels per frame. For example, spacing going from 200 to 215 gives
					// -15, capped to -10, so currentZoomDistance rises by 10.
					float touchDistance = Vector3.Distance(secondPosition, this.touchIngMovePosition);
					float zoomDelta = this.lastZoomDistance - touchDistance;
					// When this flag is set, that frame's delta is discarded, so a stale spacing
					// from an earlier pinch causes no jump.
					if (this.isStartTwoMulti)
					{
						zoomDelta = 0f;
						this.isStartTwoMulti = false;
					}
					if (zoomDelta > 10f)
					{
						zoomDelta = 10f;
					}
					if (zoomDelta < -10f)
					{
						zoomDelta = -10f;
					}
					this.lastZoomDistance = touchDistance;
					this.currentZoomDistance -= zoomDelta;
					this.currentZoomDistance = Math.Min(this.currentZoomDistance, this.zoomMaxValue);
					this.currentZoomDistance = Math.Max(this.currentZoomDistance, this.zoomMinValue);
					GHCameraMove.instance.transform.position = this.originalPosition + this.currentMovePos + GHCameraMove.instance.transform.forward * this.currentZoomDistance * this.zoomScale;
				}
				// Blocks single-finger panning for 0.3 s after each pinch frame, so the finger
				// left on screen after a pinch does not pan the camera.
				this.nextEnableClickTime = Time.realtimeSinceStartup + 0.3f;
			}
			else if (!touchBegan)
			{
				if (this.nextEnableClickTime > Time.realtimeSinceStartup)
				{
					Debug.LogWarning("nextEnableClickTime > Time.realtimeSinceStartup");
					return;
				}
				this.currentMovePos.x = this.currentMovePos.x + panDelta.x;
				this.currentMovePos.z = this.currentMovePos.z + panDelta.z;
				this.currentMovePos.x = Math.Min(this.currentMovePos.x, this.maxX);
				this.currentMovePos.x = Math.Max(this.currentMovePos.x, this.minX);
				// With the defaults, x stays in [-13, 11] and z in [-20, 5] relative to
				// originalPosition.
				this.currentMovePos.z = Math.Min(this.currentMovePos.z, this.minZ);
				this.currentMovePos.z = Math.Max(this.currentMovePos.z, this.maxZ);
				Vector3 newPosition = this.originalPosition + this.currentMovePos + GHCameraMove.instance.transform.forward * this.currentZoomDistance * this.zoomScale;
				// Panning keeps the original height, while pinch zoom along the forward axis may
				// change y.
				newPosition.y = this.originalPosition.y;
				GHCameraMove.instance.transform.position = newPosition;
			}
			// Runs on every moved frame, so the next pan delta is measured from this frame's
			// point.
			this.touchLastPosition = this.touchIngMovePosition;
		}
		if (touchEnded)
		{
			// The flag is cleared on every touch end, so each gesture starts without a selected
			// guardian.
			if (this.isSelectedGuardianTouchBegin)
			{
				float dragDistance = Vector3.Distance(this.touchBeginPosition, this.touchEndPosition);
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log(string.Format("dragDistace = {0}", dragDistance));
				}
			}
			this.isSelectedGuardianTouchBegin = false;
		}
	}

	private IEnumerator PlayTalk()
	{
		yield return null;
		// When the dungeon's talkID has no entry, the talk is marked ended at once, so TalkStartCo
		// stops waiting.
		if (GlobalData.instance.windowDungeonTalkDataMap.ContainsKey(GHGlobal.windowdungeonData.currentWindowDungeonInfo.talkID))
		{
			List<GlobalData.WindowDungeonTalkDataInfo> tempInfo = new List<GlobalData.WindowDungeonTalkDataInfo>();
			tempInfo = GlobalData.instance.windowDungeonTalkDataMap[GHGlobal.windowdungeonData.currentWindowDungeonInfo.talkID];
			if (tempInfo.Count > 0)
			{
				Attackable tempFsm = new Attackable();
				for (int i = 0; i < tempInfo.Count; i++)
				{
					// Maps the unit number to a speaker: 0 none, 1 player, 2 boss, 3 helper, 4 to
					// 7 the first four monster slots. Any other number leaves tempFsm as it was
					// for the previous line.
					switch (tempInfo[i].talkUnitNumber)
					{
					case 0:
						tempFsm = null;
						break;
					case 1:
						tempFsm = Player.SelectPlayer;
						break;
					case 2:
						tempFsm = this.fsmBoss;
						break;
					case 3:
						tempFsm = this.fsmHelper;
						break;
					case 4:
						tempFsm = this.fsmMonster[0];
						break;
					case 5:
						tempFsm = this.fsmMonster[1];
						break;
					case 6:
						tempFsm = this.fsmMonster[2];
						break;
					case 7:
						tempFsm = this.fsmMonster[3];
						break;
					}
					// Lines whose speaker is missing, such as a helper that never spawned, are
					// dropped instead of shown.
					if (tempFsm != null)
					{
						this.talkWindowInfoList.Add(new TalkWindow.TalkWindowInfo(GetLoc.Get(tempInfo[i].talkLoc), tempFsm));
					}
				}
			}
			TalkWindow.instance.ShowText(this.talkWindowInfoList);
		}
		else
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.LogWarning("WindowDungeon Talk Not Found");
			}
			TalkWindow.instance.isEndTalkEvent = true;
		}
		yield break;
	}
}
