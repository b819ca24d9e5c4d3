/*
 * Moves a character on the XZ plane from WASD input. Update reads keys into a direction and
 * switches between run and idle animations when movement starts or stops. FixedUpdate then moves
 * and turns the transform at a fixed speed. Speed reads and writes the NavMeshAgent, so the agent
 * must be assigned first.
 */
using UnityEngine;

public class TestCharacter : MonoBehaviour
{
    private bool                    isMoving;
    private bool                    previousIsMoving;
    private Vector3                 moveVector = Vector3.zero;
    private Vector3                 moveDistance;
    private float                   chaseSpeed = 5;
    private UnityEngine.NavMeshAgent navMeshAgent;
    private Animation                childAnimation;

    public bool IsMoving
    {
        get { return isMoving; }
        set { isMoving = value; }
    }

    public UnityEngine.NavMeshAgent   NavMeshAgent
    {
        get { return navMeshAgent; }
        set { navMeshAgent = value; }
    }

    public float Speed
    {
        get { return navMeshAgent.speed; }
        set { navMeshAgent.speed = value; }
    }

    void Awake()
    {
        childAnimation = GetComponentInChildren<Animation>();
    }
    void Start()
    {
        childAnimation.Play("Warrior_M_04__idle");
    }

	void Update () 
    {
        UpdateInputMove();
	}

    public void UpdateInputMove()
    {
        IsMoving = false;
        Vector3 Direction = new Vector3();
        Direction.y  = 0;


        if (Direction.magnitude < 0.3)
        {
            // Key axes are negative here and FixedUpdate subtracts the step, so W moves toward +z,
            // S toward -z, D toward +x and A toward -x. W wins over S, and D wins over A, when
            // both are held.
            if (Input.GetKey(KeyCode.W))
            {
                Direction.z = -1;
                IsMoving = true;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                Direction.z = 1;
                IsMoving = true;
            }
            else
            {
                Direction.z = 0;
            }
            if (Input.GetKey(KeyCode.D))
            {
                Direction.x = -1;
                IsMoving = true;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                Direction.x = 1;
                IsMoving = true;
            }
            else
            {
                Direction.x = 0;
            }
        }
        else
        {
            IsMoving = true;
        }

        // Animations restart only when the moving state changes, so holding a key does not replay
        // the run clip every frame.
        if (IsMoving != previousIsMoving)
        {
            if (IsMoving)
            {
                childAnimation.Play("Warrior_M_04__run");
            }
            else
            {
                childAnimation.Play("Warrior_M_04__idle");
            }
        }

        previousIsMoving = IsMoving;

        // Normalizing keeps diagonal speed equal to straight speed: W plus D gives (-1, 0, -1),
        // which becomes about (-0.707, 0, -0.707). A zero vector stays zero.
        Direction.Normalize();
        MoveMonster(Direction);
    }


    // 몬스터의 이동
    public void MoveMonster(Vector3 moveVector)
    {
        this.moveVector = moveVector;
    }

    void FixedUpdate()
    {
        if (!IsMoving)
        {
            moveVector = Vector3.zero;
        }
        if (moveVector != Vector3.zero)
        {
            Vector3 nextPos = transform.position;

            float fCalcTime = Time.fixedDeltaTime;
            // The step length is fixedDeltaTime times chaseSpeed 5; with a 0.02 s fixed step, that
            // is 0.1 units per physics step.
            fCalcTime *= chaseSpeed;

            moveDistance.x = moveVector.x * fCalcTime;
            moveDistance.z = moveVector.z * fCalcTime;

            nextPos.x = transform.position.x - moveDistance.x;
            nextPos.z = transform.position.z - moveDistance.z;

            transform.LookAt(nextPos);

            transform.position = nextPos;
        }
    }
}
