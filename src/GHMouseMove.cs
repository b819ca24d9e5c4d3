/*
 * Drives the player's character from gamepad input and applies timed speed and facing changes on
 * top of the keyboard mover it extends. Two button layouts turn presses into the player's skill,
 * potion and helper calls. Two matching routines fold stick, D-pad and button state into a
 * caller-supplied input vector and moving flag. Coroutines change attackedSpeedRatio, lockLookAt
 * and lockDirection for a while and put them back when they finish;
 * StopAllCoroutinesAndRestoreProperties cancels all of them and resets the lock flags. FixedUpdate
 * shifts the transform straight from moveVector, scaled by the same three factors that
 * GetRealMoveSpeed multiplies.
 */
using UnityEngine;
using System.Collections;

public class GHMouseMove : GHKeyboardMove
{
	public delegate void voidFn();
	const float DoubleClickTime = 0.3f;
	
	public float moveableDistance = 5.0f;

	/// <summary>
	/// Facing mode. LockRotationCo switches to FixDirection while it runs and sets
	/// KeyboardDirection at the end, whatever the mode was before.
	/// </summary>
	public enum LookAtType
	{
		KeyboardDirection = 0,
		FreeDirection,
		FixDirection
	}

	[SerializeField]
	private LookAtType lockLookAt = LookAtType.KeyboardDirection;

	public LookAtType LockLookAt
	{
		get
		{
			return lockLookAt;
		}

		set
		{
			lockLookAt = value;
		}
	}

	// 흡혈귀 회피 대쉬 사용을 위한 플래그.
	public bool jumpAttacking = false;
	Vector3 lookAt = Vector3.forward;
	public bool isMoving = false; // 터치로 이동중이면.
	public float jumpStartTime = 0.0f;
	UICamera uICamera = null;
	/// <summary>
	/// Bit mask with only the GUI layer's bit set, built in OnStart.
	/// </summary>
	int uiLayer = 0;
	public bool onTarget;
	public RaycastHit targetObject;

	public LayerMask mask;

	public bool notMove = false;
	public float notMoveTime = 0.0f;
	public bool bIsMoving = false;

	private float doubleClickEnableTime = 0;
	private Vector3 clickPosition = Vector3.zero;

	public GHScreenPad moveJoystick;

	public Vector3 lastLookAt = Vector3.forward;

	// Rotation 보간.
	public float rotateLerp = 10f;

	/// <summary>
	/// The setter stores any value, zero included, and only logs a zero vector. LockRotationCo
	/// assigns a zero LastLookAt to the facing directly instead of lerping toward it.
	/// </summary>
	public Vector3 LastLookAt
	{
		get
		{
			return lastLookAt;
		}

		set
		{
			if ( value == Vector3.zero )
			{
				Debug.Log( string.Format("lastLookAt == Vector3.zero") );
			}

			lastLookAt = value;
		}
	}

	/// <summary>
	/// Direction that LookAtMousePosition turns the character to; it stays +X until something
	/// assigns it.
	/// </summary>
	public Vector3 lastValidInputVector = Vector3.right;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		// Only a locally controlled player takes the on-screen move pad; for a network actor
		// moveJoystick keeps whatever it was given.
		if ( player.IsNetworkActor == false )
			moveJoystick = GHScreenPad.screenPads[(int)GHScreenPad.GHScreenPadType.movePad];

		// Requires an object at this scene path that carries a UICamera; if there is none,
		// GameObject.Find returns null and the GetComponent call throws here.
		uICamera = GameObject.Find("StageUIRoot/Camera").GetComponent<UICamera>();
		// The shift turns the layer index into a one-bit mask, e.g. layer 5 gives 32.
		uiLayer = 1 << LayerMask.NameToLayer("GUI");
	}

	/// <summary>
	/// Write-only relay, so every facing change in this class goes through player.Forward.
	/// </summary>
	private Vector3 Forward
	{
		set
		{
			player.Forward = value;
		}
	}

	public float rotateSlerp = 1.0f;
	/// <summary>
	/// Starting at float.MinValue makes the first call's factor enormous; Vector3.Slerp clamps it
	/// to 1, so the first call turns fully at once.
	/// </summary>
	private float lastSlerpCallTime = float.MinValue;
	// 현재 프레임
	protected void LookAtMoveDestination()
	{
		// The step grows with the time since the previous call: rotateSlerp 1 and 0.02 s elapsed
		// give a factor of 0.02, so frequent calls turn gradually toward the vector from the
		// agent's destination to the character.
		float diffTime = Time.time - lastSlerpCallTime;
		// 타겟 공격 하는 경우 너무 붙어 있으면 방향이 한번에 틀어짐
		// 이를 방지함

		if(this.transform.position != this.navMeshAgent.destination)
		{
			// Skipped when standing on the destination, since the direction vector would then be
			// zero.
			this.Forward = Vector3.Slerp( this.transform.forward, this.transform.position - this.navMeshAgent.destination, rotateSlerp * diffTime);
		}
		// Updated even when no turn happened, so the next step is measured from this call.
		lastSlerpCallTime = Time.time;
	}

	/// <summary>
	/// In the IPEGA layout a right-analog axis must pass this before it counts, and it then snaps
	/// to a full ±1.
	/// </summary>
	float analogValue = 0.9f;
	/// <summary>
	/// Dead zone for stick and D-pad axes; readings within ±0.2 are ignored.
	/// </summary>
	float digitalValue = 0.2f;

	public float lerpRotateTime = 0.2f;

	public float GetRealMoveSpeed()
	{
		// Product of the three speed factors, e.g. 0.5 × 6 × 1.2 = 3.6. FixedUpdate scales its
		// per-step distance by the same product.
		return this.attackedSpeedRatio * this.moveSpeed * this.player.buffSpeedRatio;
	}

	void ShowTestInputLog(string _str)
	{
		// The message is dropped when no StagePlayTime instance exists.
		if ( StagePlayTime.instance )
			StagePlayTime.instance.ShowTestBattleLog(_str);
	}

	void InPutGamePadActionIPEGA()
	{
		// Presses go through an else-if chain, so if several buttons go down in the same frame
		// only the first in this order is sent. Buttons 4 and 5 both map to dash.
		if ( Input.GetKeyDown(KeyCode.JoystickButton0) )
		{
			player.GetButtonDownSkillNormalAttack( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton1) )
		{
			player.GetButtonDownSkill1( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton2) )
		{
			player.GetButtonDownSkill2( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton3) )
		{
			player.GetButtonDownSkill3( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton4) )
		{
			player.GetButtonDownSkillDash( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton5) )
		{
			player.GetButtonDownSkillDash( true );
		}

		// Releases are checked apart from presses, so a press and a release in one frame both
		// reach the player; each release sends false to its skill.
		if ( Input.GetKeyUp(KeyCode.JoystickButton0) )
		{
			player.GetButtonDownSkillNormalAttack( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton1) )
		{
			player.GetButtonDownSkill1( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton2) )
		{
			player.GetButtonDownSkill2( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton3) )
		{
			player.GetButtonDownSkill3( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton4) )
		{
			player.GetButtonDownSkillDash( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton5) )
		{
			player.GetButtonDownSkillDash( false );
		}
	}

	/// <summary>
	/// Set while button 8 is held and cleared on its release at the end of
	/// InPutGamePadActionMADCATZ, so it stays true for the whole frame in which button 8 is let go.
	/// </summary>
	bool isPushButtonL1 = false;

	void InPutGamePadActionMADCATZ()
	{
		// While button 8 is held, buttons 12 to 15 trigger helper guardians 0 to 3 instead of
		// skills; helperGuardians needs at least four slots for these indexes.
		if ( Input.GetKey(KeyCode.JoystickButton8) )
		{
			isPushButtonL1 = true;

			if ( Input.GetKeyDown(KeyCode.JoystickButton12) )
			{
				if ( GHStage.instance != null && GHStage.instance.helperGuardians[0] != null )
				{
					GHStage.instance.helperGuardians[0].HelperGuardianOnClick();
				}
			}
			else if ( Input.GetKeyDown(KeyCode.JoystickButton13) )
			{
				if ( GHStage.instance != null && GHStage.instance.helperGuardians[1] != null )
				{
					GHStage.instance.helperGuardians[1].HelperGuardianOnClick();
				}
			}
			else if ( Input.GetKeyDown(KeyCode.JoystickButton14) )
			{
				if ( GHStage.instance != null && GHStage.instance.helperGuardians[2] != null )
				{
					GHStage.instance.helperGuardians[2].HelperGuardianOnClick();
				}
			}
			else if ( Input.GetKeyDown(KeyCode.JoystickButton15) )
			{
				if ( GHStage.instance != null && GHStage.instance.helperGuardians[3] != null )
				{
					GHStage.instance.helperGuardians[3].HelperGuardianOnClick();
				}
			}
		}	
	
		// Presses on 12 to 15 give no skill while the modifier flag is set, including the frame in
		// which button 8 is released. Buttons 9, 10 and 11 act whatever the modifier's state.
		if ( Input.GetKeyDown(KeyCode.JoystickButton15) && isPushButtonL1 == false )
		{
			if ( Input.GetKey(KeyCode.JoystickButton8) == false )
				player.GetButtonDownSkillNormalAttack( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton14) && isPushButtonL1 == false )
		{
			if ( Input.GetKey(KeyCode.JoystickButton8) == false && isPushButtonL1 == false )
				player.GetButtonDownSkillDash( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton12) && isPushButtonL1 == false )
		{
			if ( Input.GetKey(KeyCode.JoystickButton8) == false )
				player.GetButtonDownSkill1( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton13) && isPushButtonL1 == false )
		{
			if ( Input.GetKey(KeyCode.JoystickButton8) == false )
				player.GetButtonDownSkill2( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton9) )
		{
			player.GetButtonDownSkill3( true );
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton10) )
		{
			player.DrinkMpPotion();
		}
		else if ( Input.GetKeyDown(KeyCode.JoystickButton11) )
		{
			player.DrinkHpPotion();
		}

		if ( Input.GetKeyUp(KeyCode.JoystickButton8) )
		{
			isPushButtonL1 = false;
		}
		// Releases ignore the modifier, so letting go of a button that called a guardian still
		// sends false to its skill.
		if ( Input.GetKeyUp(KeyCode.JoystickButton15) )
		{
			player.GetButtonDownSkillNormalAttack( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton14) )
		{
			player.GetButtonDownSkillDash( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton12) )
		{
			player.GetButtonDownSkill1( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton13) )
		{
			player.GetButtonDownSkill2( false );
		}
		else if ( Input.GetKeyUp(KeyCode.JoystickButton9) )
		{
			player.GetButtonDownSkill3( false );
		}
		
	}

	/// <summary>
	/// Adds movement from the current gamepad state into the ref arguments. It only ever sets the
	/// flag to true and writes only the components it touches, so the starting values come from the
	/// caller.
	/// </summary>
	void InPutGamePadMoveKeyMADCATZ( ref bool _isMoveing, ref Vector3 _inputVector )
	{
		if ( GHGlobal.ShowDebugLog )
		{
			if ( Input.GetAxis("Horizontal") > 0.2f || Input.GetAxis("Horizontal") < -0.2f )
			{
				ShowTestInputLog("Horizontal");
				Debug.Log(Input.GetAxis("Horizontal"));
			}
			if ( Input.GetAxis("Vertical") > 0.2f || Input.GetAxis("Vertical") < -0.2f )
			{
				ShowTestInputLog("Vertical");
				Debug.Log(Input.GetAxis("Vertical"));
			}
			if ( Input.GetAxis("RightD_horizontal") > 0.2f || Input.GetAxis("RightD_horizontal") < -0.2f )
			{
				ShowTestInputLog("RightD_horizontal");
				Debug.Log(Input.GetAxis("RightD_horizontal"));
			}
			if ( Input.GetAxis("RightD_vertical") > 0.2f || Input.GetAxis("RightD_vertical") < -0.2f )
			{
				ShowTestInputLog("RightD_vertical");
				Debug.Log(Input.GetAxis("RightD_vertical"));
			}
		}

		// Buttons first set an axis to exactly ±1, then axis readings are added on top, with
		// vertical inverted into z. Example: button 6 held and Vertical at 0.5 give z = 1 − 0.5 =
		// 0.5.
		if ( Input.GetKey(KeyCode.JoystickButton4) )
		{
			_inputVector.z = -1f;
			_isMoveing = true;
		}
		else if ( Input.GetKey(KeyCode.JoystickButton6) )
		{
			_inputVector.z = 1f;
			_isMoveing = true;
		}
        if ( Input.GetKey(KeyCode.JoystickButton7) )
		{
			_inputVector.x = 1f;
			_isMoveing = true;
		}
        else if ( Input.GetKey(KeyCode.JoystickButton5) )
		{
			_inputVector.x = -1f;
			_isMoveing = true;
		}

		if ( Input.GetAxis("Vertical") > digitalValue || Input.GetAxis("Vertical") < -digitalValue )
		{
			_inputVector.z -= Input.GetAxis("Vertical");
			_isMoveing = true;
		}
        if ( Input.GetAxis("Horizontal") < -digitalValue || Input.GetAxis("Horizontal") > digitalValue )
		{
			_inputVector.x += Input.GetAxis("Horizontal");
			_isMoveing = true;
		}

		// The D-pad axes add to the same components, so with stick and D-pad both pushed a
		// component can exceed 1; the vector is not normalized here.
		if ( Input.GetAxis("RightD_vertical") > digitalValue || Input.GetAxis("RightD_vertical") < -digitalValue )
		{
			_inputVector.z -= Input.GetAxis("RightD_vertical");
			_isMoveing = true;
		}
        if ( Input.GetAxis("RightD_horizontal") < -digitalValue || Input.GetAxis("RightD_horizontal") > digitalValue )
		{
			_inputVector.x += Input.GetAxis("RightD_horizontal");
			_isMoveing = true;
		}
	}

	/// <summary>
	/// Same contract as the MADCATZ routine, but the right analog stick takes the place of the
	/// buttons: only readings past analogValue count, and they snap to ±1, with positive vertical
	/// giving z = −1.
	/// </summary>
	void InPutGamePadMoveKeyIPEGA( ref bool _isMoveing, ref Vector3 _inputVector )
	{
		if ( GHGlobal.ShowDebugLog )
		{
			if ( Input.GetAxis("Horizontal") > 0.2f || Input.GetAxis("Horizontal") < -0.2f )
			{
				ShowTestInputLog("Horizontal");
				Debug.Log(Input.GetAxis("Horizontal"));
			}
			if ( Input.GetAxis("Vertical") > 0.2f || Input.GetAxis("Vertical") < -0.2f )
			{
				ShowTestInputLog("Vertical");
				Debug.Log(Input.GetAxis("Vertical"));
			}
			if ( Input.GetAxis("RightAnalog_horizontal") > 0.2f || Input.GetAxis("RightAnalog_horizontal") < -0.2f )
			{
				ShowTestInputLog("RightAnalog_horizontal");
				Debug.Log(Input.GetAxis("RightAnalog_horizontal"));
			}
			if ( Input.GetAxis("RightAnalog_vertical") > 0.2f || Input.GetAxis("RightAnalog_vertical") < -0.2f )
			{
				ShowTestInputLog("RightAnalog_vertical");
				Debug.Log(Input.GetAxis("RightAnalog_vertical"));
			}
			if ( Input.GetAxis("RightD_horizontal") > 0.2f || Input.GetAxis("RightD_horizontal") < -0.2f )
			{
				ShowTestInputLog("RightD_horizontal");
				Debug.Log(Input.GetAxis("RightD_horizontal"));
			}
			if ( Input.GetAxis("RightD_vertical") > 0.2f || Input.GetAxis("RightD_vertical") < -0.2f )
			{
				ShowTestInputLog("RightD_vertical");
				Debug.Log(Input.GetAxis("RightD_vertical"));
			}
		}

		if ( Input.GetAxis("RightAnalog_vertical") > analogValue )
		{
			_inputVector.z = -1f;
			_isMoveing = true;
		}
		else if ( Input.GetAxis("RightAnalog_vertical") < -analogValue )
		{
			_inputVector.z = 1f;
			_isMoveing = true;
		}
		
	
		if ( Input.GetAxis("RightAnalog_horizontal") < -analogValue )
		{
			_inputVector.x = -1f;
			_isMoveing = true;
		}
		else if ( Input.GetAxis("RightAnalog_horizontal") > analogValue )
		{
			_inputVector.x = 1f;
			_isMoveing = true;
		}

		if ( Input.GetAxis("Vertical") > digitalValue || Input.GetAxis("Vertical") < -digitalValue )
		{
			_inputVector.z -= Input.GetAxis("Vertical");
			_isMoveing = true;
		}
        if ( Input.GetAxis("Horizontal") < -digitalValue || Input.GetAxis("Horizontal") > digitalValue )
		{
			_inputVector.x += Input.GetAxis("Horizontal");
			_isMoveing = true;
		}

		if ( Input.GetAxis("RightD_vertical") > digitalValue || Input.GetAxis("RightD_vertical") < -digitalValue )
		{
			_inputVector.z -= Input.GetAxis("RightD_vertical");
			_isMoveing = true;
		}
        if ( Input.GetAxis("RightD_horizontal") < -digitalValue || Input.GetAxis("RightD_horizontal") > digitalValue )
		{
			_inputVector.x += Input.GetAxis("RightD_horizontal");
			_isMoveing = true;
		}
	}
	
	private Ray ray;
	private RaycastHit hit;

	/// <summary>
	/// Moves the transform here only when moveSpeed is at least 10; below that, a physics step does
	/// nothing in this method.
	/// </summary>
	void FixedUpdate()
	{
		if ( !enableUpdate )
			return;

		if ( moveVector != Vector3.zero )
		{
			if ( moveSpeed >= 10 )
			{
				Vector3 oldPosition = this.transform.position;

				// Example: ratio 1, moveSpeed 10, fixedDeltaTime 0.02 and buff 1 give 0.2 units
				// per physics step.
				float calculatedMoveDistance = attackedSpeedRatio * moveSpeed * Time.fixedDeltaTime * player.buffSpeedRatio;
				moveDistance.x = moveVector.x * calculatedMoveDistance;
				moveDistance.z = moveVector.z * calculatedMoveDistance;

				Vector3 nextPosition = this.transform.position;
				// The displacement is subtracted, so the position moves against moveVector and y
				// is untouched. With moveVector (1,0,0) and 0.2 per step, x drops by 0.2.
				oldPosition.x = nextPosition.x - moveDistance.x;
				oldPosition.z = this.transform.position.z - moveDistance.z;

				transform.position = oldPosition;
			}
		}
	}
	
	/// <summary>
	/// Negative times are clamped to zero. Speed drops to zero at once, holds for stopTime, then
	/// climbs linearly back to 1 over recoveryTime before endFn runs.
	/// </summary>
	public IEnumerator SetStunedSpeed( float stopTime, float recoveryTime, voidFn endFn )
	{
		if ( stopTime < 0.0f )
			stopTime = 0.0f;
		if ( recoveryTime < 0.0f )
			recoveryTime = 0.0f;

		this.attackedSpeedRatio = 0.0f;

		if ( stopTime > 0.0f )
			yield return new WaitForSeconds( stopTime );

		float endStunedSpeedTime = Time.time + recoveryTime;
		
		while( Time.time < endStunedSpeedTime )
		{
			// lerpValue falls from 1 to 0, so the ratio rises from 0 to 1: with recoveryTime 2,
			// half a second in gives lerpValue 0.75 and ratio 0.25. With recoveryTime 0 the loop
			// never runs, so nothing is divided by zero.
			float lerpValue = ( endStunedSpeedTime - Time.time )/ recoveryTime;
			this.attackedSpeedRatio = Mathf.Lerp( 1.0f, 0.0f, lerpValue );
			yield return null;
		}

		this.attackedSpeedRatio = 1.0f;

		// Not reached if the coroutine is stopped early, e.g. by
		// StopAllCoroutinesAndRestoreProperties, which also leaves attackedSpeedRatio wherever it
		// was.
		if ( null != endFn )
			endFn();
	}

	/// <summary>
	/// Overlapping calls share one field: the last to start sets the ratio, and the first to finish
	/// resets it to 1.
	/// </summary>
	public IEnumerator SetAttackedSpeedRatio( float attackedSpeed, float attackedSpeedMaintainTime )
	{
		this.attackedSpeedRatio = attackedSpeed;

		if ( attackedSpeedMaintainTime > 0.0f )
			yield return new WaitForSeconds( attackedSpeedMaintainTime );

		this.attackedSpeedRatio = 1.0f;
	}

	/// <summary>
	/// Holds the facing for lockTime. For lerpRotateTime seconds after that, each frame eases the
	/// facing toward LastLookAt with factor deltaTime × rotateLerp, e.g. 0.016 × 10 = 0.16. Then it
	/// returns to KeyboardDirection.
	/// </summary>
	private IEnumerator LockRotationCo( float lockTime )
	{
		this.lockLookAt = LookAtType.FixDirection;

		if ( lockTime > 0.0f )
			yield return new WaitForSeconds( lockTime );

		float lertRotateStartTime = Time.time;
		while( Time.time < lertRotateStartTime + this.lerpRotateTime )
		{
			if ( this.LastLookAt != Vector3.zero )
				this.Forward = Vector3.Lerp( this.transform.forward, this.LastLookAt, Time.deltaTime * this.rotateLerp );
			else
				this.Forward = this.LastLookAt;
				
			yield return null;
		}

		this.lockLookAt = LookAtType.KeyboardDirection;
	}

	public void LockRatation( float lockTime )
	{
		// AutoControl players never get rotation locks; the same check guards both direction-lock
		// entry points and LookAtMousePosition.
		if ( player.HunterType == Player.HunterTypeEnum.AutoControl )
			return;

		StartCoroutine( LockRotationCo(lockTime) );
	}

	/// <summary>
	/// endLockTime counts from when the lock starts, not from the call: start 0.2 and end 0.5 lock
	/// from 0.2 s to 0.7 s.
	/// </summary>
	private IEnumerator LockDirectionCo( float startLockTime, float endLockTime, bool lookAtMousePosition )
	{
		if ( startLockTime > 0.0f )
			yield return new WaitForSeconds( startLockTime );

		this.lockDirection = true;	

		this.LookAtMousePosition( lookAtMousePosition, false );

		if ( endLockTime > 0.0f )
			yield return new WaitForSeconds( endLockTime );

		this.lockDirection = false;
	}

	/// <summary>
	/// Acts only when both flags are false, turning the character to lastValidInputVector and
	/// recording it as LastLookAt; every other combination leaves the facing unchanged.
	/// </summary>
	void LookAtMousePosition( bool lookAtMousePosition, bool useManualRotation )
	{
		if ( player.HunterType == Player.HunterTypeEnum.AutoControl )
			return;

		if ( useManualRotation == false && lookAtMousePosition == false )
		{
			this.Forward = lastValidInputVector;	

			// 마지막 룩엣 방향
			this.LastLookAt = lastValidInputVector;	
		}
	}

	/// <summary>
	/// Locks at once instead of after a delay; otherwise it matches the delayed overload.
	/// </summary>
	private IEnumerator LockDirectionCo( float lockTime, bool lookAtMousePosition, bool useManualRotation )
	{
		this.lockDirection = true;	

		this.LookAtMousePosition( lookAtMousePosition, useManualRotation );

		if ( lockTime > 0.0f )
			yield return new WaitForSeconds( lockTime );

		this.lockDirection = false;
	}

	public void LockDirectionDuration( float startLockTime, float endLockTime, bool lookAtMousePosition )
	{
		if ( player.HunterType == Player.HunterTypeEnum.AutoControl )
			return;

		StartCoroutine( LockDirectionCo(startLockTime, endLockTime, lookAtMousePosition) );
	}

	public void LockDirectionDuration( float lockTime, bool lookAtMousePosition, bool useManualRotation )
	{
		if ( player.HunterType == Player.HunterTypeEnum.AutoControl )
			return;

		StartCoroutine( LockDirectionCo(lockTime, lookAtMousePosition, useManualRotation) );
	}

	/// <summary>
	/// The flags are reset here because a stopped lock coroutine never reaches its own reset.
	/// StopAllCoroutines ends every coroutine on this component, speed changes included.
	/// </summary>
	public void StopAllCoroutinesAndRestoreProperties()
	{
		this.lockDirection = false;
		this.lockSpeed = false;

		this.lockLookAt = LookAtType.KeyboardDirection;

		this.StopAllCoroutines();
	}
}
