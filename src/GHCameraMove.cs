/*
 * Keeps a camera rig following a chase target, either a player or an anchor object built at
 * start-up, and plays clip-based moves on its child camera. Start positions the rig for the
 * current game mode, waiting for a selected player in most play modes. It ends by setting
 * isLiveCameraMove. After that, LateUpdate eases the rig toward GetCameraPos each frame, but only
 * while enableUpdate is true and pan mode is Auto. When a raid boss transform is set, the rig
 * frames both boss and player. StartCameraMove runs at most one animation coroutine at a time and
 * afterwards restores the child camera's saved local position.
 */
using UnityEngine;
using System.Collections;
using static GHGlobal;

public class GHCameraMove : MonoBehaviour
{
	public static GHCameraMove instance;

	public float mobilePadStartDistance = 25f;
	public float mobilePhoneStartDistance = 22f;
	
	public float MaxmumZoomDistance = 30f;
	public float MinimumZoomDistance = 10f;
	public float zoomOutDistance = 20f;
	private GameObject m_go;
	
	public bool fixAngle;
	
	
	public float lerpValue = 1.3f;
	
	public bool enableUpdate = true;
	
	/// <summary>
	/// Clears the singleton only when this object owns it, so destroying a duplicate leaves the
	/// live instance in place.
	/// </summary>
	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}
	
	void Awake() 
	{
		// A duplicate still sets m_go so its StartCameraMove calls work, but it is neither made
		// the instance nor registered with SceneLoader.
		if (instance)
		{
			m_go = gameObject;
			Debug.LogWarning("instance already work");
			return;
		}
		
		instance = this;
		m_go = gameObject;
		
		SceneLoader.needStopAllCorutineComponents.Add(this);
	}
	
		

	private bool isLiveCameraMove;
	private Vector3 childCameraOriginalLocalPosition;

	public Transform playerTransform;

	private Transform raidBossTransform;

	public Vector3 cameraTargetPosition;
	
	private Camera mainCamera;
	private Vector3 targetAngle;
	
	/// <summary>
	/// Setting clamps into [MinimumZoomDistance, MaxmumZoomDistance]. With the defaults, setting 35
	/// stores 30 and setting 5 stores 10.
	/// </summary>
	public float ZoomOutDistance
	{
		get
		{
			return zoomOutDistance;
		}
		set
		{
			zoomOutDistance = value;
			
			if (zoomOutDistance > MaxmumZoomDistance)
			{
				zoomOutDistance = MaxmumZoomDistance;
			}
			
			if (zoomOutDistance < MinimumZoomDistance)
			{
				zoomOutDistance = MinimumZoomDistance;
			}
		}
	}
	public bool GetisLiveCameraMove() { return isLiveCameraMove;}

	
	public void SetRaidBossTransform( Transform tr )
	{
		raidBossTransform = tr;
	}
	
	
	public void ChangeChaseTarget(Transform newTargetTransform)
	{
		playerTransform = newTargetTransform;
	}
	
	
	public void ReStart()
	{
		// Runs the whole set-up again, and each run builds a new CameraTarget object.
		StartCoroutine(Start());	
	}
	
	IEnumerator Start()
	{
		childCameraTransform = GetComponentInChildren<Camera>().transform;
		
		if(StagePropertie.instance != null && StagePropertie.GameMode == GameMode.Menu)
		{
			childCameraOriginalLocalPosition = childCameraTransform.localPosition;
			var cameraTarget = new GameObject("CameraTarget");
			cameraTarget.transform.position = cameraTargetPosition;
			
			playerTransform = cameraTarget.transform;
			// The tilt is applied to the new object before its up vector becomes the rig's offset
			// direction.
			if(fixAngle == false)
			{
				cameraTarget.transform.RotateAround(Vector3.right, -0.7f);
				
				transform.position = GetCameraPos();
				transform.LookAt(cameraTarget.transform);
			}
			
			targetAngle = cameraTarget.transform.up;
			transform.position = GetCameraPos();
		}
		else
		{
			this.enabled = false;

			var cameraTarget = new GameObject("CameraTarget");
			var characterSpawnPoint = GHStage.GetStartPoint();
			cameraTarget.transform.RotateAround(Vector3.right, -0.7f);
			targetAngle = cameraTarget.transform.up;
			
			if (characterSpawnPoint != null)
				transform.position = characterSpawnPoint.transform.position + targetAngle * ZoomOutDistance;
			
			switch (StagePropertie.GameMode)
			{
				case GameMode.Stage:
				case GameMode.InfiniteWar:
				case GameMode.BossRaid:
				case GameMode.StageRaid:
				case GameMode.StageRaidBoss:
				{
					while (Player.SelectPlayer == null) yield return null;
					break;
				}
				case GameMode.MonsterArena:
				{
					mobilePhoneStartDistance = 25f;
					break;
				}
				
				case GameMode.WindowDungeon:
				{
					// Waits for a player only when hunters are present; otherwise it goes on with
					// no selected player.
					if(WindowDungeonManager.instance != null && WindowDungeonManager.instance.hunterCount >0)
					{
						while (Player.SelectPlayer == null) yield return null;
					}
					break;
				}
				default:
				{
					Debug.LogError(string.Format("정의되지 않은 게임 모드 입니다.:{0}", StagePropertie.GameMode));
					while (Player.SelectPlayer == null) yield return null;
					break;
				}
			}//switch (StagePropertie.GameMode)
			
			this.enabled = true;
			
			if(StagePropertie.GameMode ==GameMode.WindowDungeon)
			{
				childCameraOriginalLocalPosition = Vector3.zero;
			}
			else
			{
				// Boss raid zeroes the saved position, so camera moves there end with the child at
				// the rig's origin.
				childCameraOriginalLocalPosition = StagePropertie.GameMode != GameMode.BossRaid ?  childCameraTransform.localPosition : Vector3.zero;
			}
				
			if (Player.SelectPlayer != null)
			{
				var playerPosition = Player.SelectPlayer.transform.position;
				playerTransform = Player.SelectPlayer.transform;
				
				var positionX = playerPosition.x;
				var newPos = transform.position;
				
				newPos.x = positionX;
				transform.position = newPos;

				cameraTarget.transform.RotateAround(Vector3.right, 0.7f);
				cameraTarget.transform.position = playerPosition;
			}
			else if (characterSpawnPoint != null)
				cameraTarget.transform.position = characterSpawnPoint.transform.position;
			
			if (!fixAngle)
			{
				cameraTarget.transform.RotateAround(Vector3.right, -0.7f);
			}
			
			cameraTarget.AddComponent<GHMoveToPlayer>();
			
			
			// The setter clamps the pad or phone start distance, so the MonsterArena value of 25
			// stays inside the default 10 to 30 range.
			ZoomOutDistance = !UiScaleChanger.IsPadResolution() ? mobilePhoneStartDistance  : mobilePadStartDistance;
				
			if (StagePropertie.GameMode != GameMode.MonsterArena && StagePropertie.GameMode != GameMode.WindowDungeon)
			{
				if (!fixAngle)
				{
					transform.position = GetCameraPos();
					transform.LookAt(cameraTarget.transform);
					targetAngle = cameraTarget.transform.up;
				}
				else
				{
					// Fixed offset direction used in place of the target's up vector when fixAngle
					// is set.
					targetAngle = new Vector3(0f, 0.8f, -0.6f);
				}
				transform.position = GetCameraPos();
			}
			else
			if (StagePropertie.GameMode == GameMode.WindowDungeon)
			{
				
			}
			
		}//if (StagePropertie.GameMode == GameMode.Menu) , else 
		
		// Read through GetisLiveCameraMove; set before the boss raid wait below.
		isLiveCameraMove = true;


		if (StagePropertie.GameMode == GameMode.BossRaid )
		{
			enableUpdate = false;
			// Following is paused until the raid manager exists and the boss camera walk has
			// ended.
			while(BossRaidWarManager.instance == null )
				yield return null;
				
			while( BossRaidWarManager.instance && RaidBossAnimationPlayer.ingCameraWalk)
				yield return null;

			enableUpdate = true;
		}
	}

	public Transform childCameraTransform;
	
	public Camera Get_mainCamera()
	{
		// Looks up the child named "mainCamera" on every call and caches it in mainCamera.
		mainCamera = transform.FindChild("mainCamera").GetComponent<Camera>();
		return mainCamera;
	}

	Vector3 GetCameraPos()
	{	
		Vector3 rtn = Vector3.zero;
		
		if (raidBossTransform != null )
		{
			// Example: boss 20 units from player gives 20 × 1.3 = 26, which is inside [10, 30]. At
			// 5 units the result is 6.5, which is raised to 10.
			float distanceRtoP = Vector3.Distance(raidBossTransform.position, playerTransform.position) * lerpValue ;
			distanceRtoP = Mathf.Min( distanceRtoP, MaxmumZoomDistance ) ;
			distanceRtoP = Mathf.Max( distanceRtoP, MinimumZoomDistance ) ;
				
			// The anchor sits 70% of the way from boss to player, then is offset along
			// targetAngle.
			rtn = Vector3.Lerp(raidBossTransform.position , playerTransform.position, 0.7f) + targetAngle * distanceRtoP ;
		}
		else
		 	rtn = playerTransform.position + targetAngle * ZoomOutDistance;
			
			
		return rtn;
	}
	
	void LateUpdate()
	{
		if (!enableUpdate) return ;
		
		if (
			(MatchModeManager.CameraPanMode == MatchModeManager.CameraPanModeType.Auto)
		)
		{
			UpdatePosition();
		}
	}
	
	void UpdatePosition()
	{
		if (playerTransform == null) return;
		
		Vector3 targetPosition = GetCameraPos() ;
		
		// Without a boss the rig covers 10% of the remaining gap each frame; with a boss it snaps
		// to the target at once.
		float lerpVal = raidBossTransform != null ? 1.0f :  0.1f;
		transform.position = Vector3.Lerp(transform.position, targetPosition , lerpVal);
		
	}
	
	public void StartCameraMove(float startDelay, AnimationClip clip)
	{
		// m_go is set in Awake, so calls made before Awake are ignored.
		if (m_go == null) return;
				
		// Only a previous camera move is ended; a Start coroutine that is still waiting keeps
		// running.
		if (cameraMoveCoroutine != null) StopCoroutine(cameraMoveCoroutine);
		cameraMoveCoroutine = StartCoroutine(SetChildAnimation(startDelay, clip));
	}
	
	private Coroutine cameraMoveCoroutine;
	
	public void StartCameraMove(float startDelay, AnimationClip clip, float cameraMoveTime)
	{
		if (cameraMoveCoroutine != null) StopCoroutine(cameraMoveCoroutine);
		cameraMoveCoroutine = StartCoroutine(SetChildAnimation(startDelay, clip, cameraMoveTime));
	}

	
	
	IEnumerator SetChildAnimation(float StartDelay, AnimationClip clip)
	{
		if (StartDelay > 0)
			yield return new WaitForSeconds(StartDelay);
		
		Animation ani = childCameraTransform.GetComponent<Animation>();
		ani.clip = clip;
		ani.AddClip(clip, clip.name);
		ani.Play();

		// Waits the clip's played duration; for example, a 2 second clip at speed 0.5 waits 4
		// seconds.
		yield return new WaitForSeconds( ani[clip.name].length / ani[clip.name].speed);
		ani.Stop();
		
		// Restores the local position saved in Start, undoing any offset the clip left.
		childCameraTransform.localPosition = childCameraOriginalLocalPosition;
	}
	
	IEnumerator SetChildAnimation(float StartDelay, AnimationClip clip, float cameraMoveTime)
	{
		if (StartDelay > 0)
			yield return new WaitForSeconds(StartDelay);

		childCameraTransform.GetComponent<Animation>().clip = clip;
		childCameraTransform.GetComponent<Animation>().AddClip(clip, clip.name);
		childCameraTransform.GetComponent<Animation>().Play();
		
		// cutscene 카메라 연출용도
		if (cameraMoveTime > 0)
			yield return new WaitForSeconds(cameraMoveTime);

		childCameraTransform.GetComponent<Animation>().Stop();

		childCameraTransform.localPosition = childCameraOriginalLocalPosition;
	}


}
