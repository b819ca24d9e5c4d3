using UnityEngine;

/// <summary>
/// 캐릭터 이동 처리
/// </summary>
public partial class GHKeyboardMove : MonoBehaviour
{

	public delegate void FunctionPointer();

	// ref : Player
	protected Player player;														// Player
	protected GameObject playerGo;													// playerGo
	protected UnityEngine.NavMeshAgent navMeshAgent;								// navMeshAgent

	// Condition flag
	public bool  lockSpeed = false;													// lockSpeed
	/// <summary>
	/// keepLastFunctionPointer is never read in the code shown here.
	/// </summary>
	private FunctionPointer keepLastFunctionPointer = null;							// keepLastFunctionPointer	
	public bool  lockDirection = false;												// lockDirection
	
	protected bool isFall = false;													// isFall

	// 점프 시 소리
	public AudioClip jumpAudio = null;												// jumpAudio
	public float jumpVolume = 1f;													// jumpVolume
	public float jumpPitch	= 1f;													// jumpPitch

	// 착지 시 소리
	public AudioClip landingAudio = null;											// landingAudio
	public float landingVolume = 1f;												// landingVolume
	public float landingPitch = 1f;													// landingPitch


	// 이동 값
	public float moveSpeed = 5.0f;													// moveSpeed
	public float attackedSpeedRatio = 1f;											// attackedSpeedRatio

	// 방향벡터
	[SerializeField]
	protected Vector3 moveVector = Vector3.zero;									// moveVector
	protected Vector3 moveDistance = Vector3.zero;									// moveDistance
	
	/// <summary>
	/// There is no getter; subclasses read moveVector directly.
	/// </summary>
	public Vector3 MoveVector{ set { moveVector = value; } }						// MoveVector
	
	/// <summary>
	/// enableUpdate is only changed by SetMoveSpeed, and only for network actors.
	/// </summary>
	protected bool enableUpdate = true;												// enableUpdate

	//////////////////////////////////////////////////////////////////////////////////////////
	// 자동 점프 관련 변수

	// 낙하를 감지하기 위한 offset
	public float fallingOffset = 0.05f;												// fallingOffset
	
	// 올라갈때 offset. fallingOffset이 높이가 낮으면 올라갈 때 진동하는 경우가 있음. 그래서 올라갈때는 오프셋을 높게 설정할 수 있음.
	public float upOffset = 0.05f;													// upOffset
	
	// 떨어질 때 플레이할 애니메이션. 지형에서 낙하했을 때에만 애니메이션을 플레이 시킴.
	// NaviMesh에서 낙하 상황에 이 높이를 넘는 곳에만 떨어지는 액션을 취함
	public float fallingAniPlayHeight = 1f;											// fallingAniPlayHeight

	// 낙하할 때 지연된 시간 후 이동을 멈출 것
	public float fallDelayMoveTime = 0.1f;											// fallDelayMoveTime

	// 낙하시 ray를 쏘는 높이
	public float rayHitOffset = 50f;												// rayHitOffset

	// 현재 이동속도의 배수로 계산.  moveSpeed * maxSlop = 1초간 이동 거리 배수	
	public float maxSlop = 1f;														// maxSlop (1배는 아주 빠른 속도)

	//////////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		this.OnAwake();
	}

	protected virtual void OnAwake()
	{
		
	}
	
	void Start()
	{
		this.OnStart();
	}

	protected virtual void OnStart()
	{
		// Adds a NavMeshAgent if none exists, so later code can rely on one being there.
		this.navMeshAgent = this.GetComponent<UnityEngine.NavMeshAgent>();
		if( this.navMeshAgent == null )
			this.navMeshAgent = this.gameObject.AddComponent<UnityEngine.NavMeshAgent>();
		
		this.player = this.GetComponent<Player>();
		// Throws if no Player component is on this object; the movement component needs one
		// alongside it.
		playerGo = this.player.gameObject;
	}

	public float GetMoveSpeed()
	{
		return moveSpeed;
	}


	/// <summary>
	/// 속도를 세팅한다. lockSpeed가 잠겨있으면 세팅하지 않으나 functionPointer 함수는 세팅한다. 
	/// functionPointer는 원래 상태로 돌아갈때 함수를 호출할 때 쓰인다.
	/// </summary>
	/// <param name="_speed"></param>
	/// <param name="functionPointer"></param>
	/// <returns>속도 변경 여부</returns>
	public bool SetSpeed( float _speed, FunctionPointer functionPointer = null )
	{
		return this.SetSpeed( _speed, functionPointer, false );
	}

	/// <summary>
	/// As above; force sets the speed even while lockSpeed is on.
	/// </summary>
	public bool SetSpeed( float _speed, FunctionPointer functionPointer, bool force )
	{
		this.keepLastFunctionPointer = functionPointer;
		if( force == false && this.lockSpeed )
			return false;
		this.SetMoveSpeed( _speed, force );
		return true;
	}

	/// <summary>
	/// 속도를 변경한다.
	/// </summary>
	/// <param name="speed"></param>
	public void SetMoveSpeed(float speed)
	{
		this.SetMoveSpeed( speed, false );
	}

	/// <summary>
	/// 속도를 변경한다. 단 force의 값이 false이고 lockSpeed가 잠겨있으면 변경되지 않는다.
	/// </summary>
	/// <param name="speed"></param>
	/// <param name="force"></param>
	public void SetMoveSpeed(float speed, bool force)
	{
		// force overrides lockSpeed; without it a locked speed stays as it is.
		if( force || this.lockSpeed == false )
			moveSpeed = speed;

		// Done even when lockSpeed blocked the change, so a network actor stops updating whenever
		// 0 or less is requested.
		if( this.player && this.player.IsNetworkActor)
			this.enableUpdate = speed > 0 ? true : false;
	}


}
