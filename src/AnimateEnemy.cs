/*
 * Base enemy behaviour that drives a legacy Animation component and a NavMeshAgent on top of
 * EnemyAttackable. OnAwake caches both components and the agent's starting speed and radius, which
 * NavAgentUpdate later restores. The animation helpers check that a clip exists before touching
 * it, and they route playback through PlayAnimation(string, float), which also records the clip
 * actually played. Enabled instances are listed in a shared static registry kept in step by
 * OnEnable, OnDisable and OnDestroy. The AttackTarget setter applies lock and confusion rules, and
 * in monster arena mode it recolours target outlines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class AnimateEnemy : EnemyAttackable
{
    /// <summary>
    /// Shared registry of enabled enemies. OnEnable adds an instance only if it is absent, so
    /// re-enabling never duplicates it, and both OnDisable and OnDestroy remove it.
    /// </summary>
    static public List<AnimateEnemy> animateEnemys = new List<AnimateEnemy>();

    /// <summary>
    /// Name of the clip last passed to CrossFade, after any run or walk clip has been swapped for
    /// idle.
    /// </summary>
    protected string lastPlayAnimationName = string.Empty;
    [HideInInspector]
    public UnityEngine.Animation m_bip;
    public NavMeshAgent navMeshAgent;
    protected float normalMoveSpeed;
    protected float normalRadius;
    
    
    
    
    
    

    /// <summary>
    /// Assignments are ignored when a different locked target is set, or when an arena lock is on
    /// and the current target is still alive. Otherwise the lock flag is cleared. In arena mode the
    /// old target's outline turns red and the new one's turns yellow. While confused, a value is
    /// stored only if it is non-null, on this enemy's own side and not this enemy; anything else
    /// leaves the target unchanged.
    /// </summary>
    public override Attackable AttackTarget
    {
        set
        {
            if(lockAttackTarget != null && lockAttackTarget != value)
            {
                return;
            }
            if(isLockAttackTarget == true && StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena  && attackTarget.state != Attackable.State.Die)
            {
                return;
            }
            isLockAttackTarget = false;
            if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
            {
                if (attackTarget)
                {
                    // In arena mode both targets are cast to MonsterFSM, so a target of any other
                    // type fails the cast.
                    MonsterFSM prevMonsterFsm = (MonsterFSM)attackTarget;
                    if (prevMonsterFsm.meshRenderer)
                    {
                        prevMonsterFsm.meshRenderer.material.SetColor("_OutlineColor", Color.red);                        
                    }
                }

                if (value)
                {
                    MonsterFSM newMonsterFsm = (MonsterFSM)value;
                    if (newMonsterFsm.meshRenderer)
                    {
                        newMonsterFsm.meshRenderer.material.SetColor("_OutlineColor", Color.yellow);
                    }
                }                
            }

            // Reached only after the lock flag has been cleared and the outlines recoloured, so
            // those side effects happen even when confusion then rejects the value.
            if (GetisConfusion().Equals(true))
            {
                if (value && value.isAlly.Equals(isAlly) && value != this)
                    attackTarget = value;
            }
            else
            {
                attackTarget = value;
            }
        }
    }

    public float attackedMove = 0.2f;
    /// <summary>
    /// Extra factor applied to every knock-back distance in AttackedMoveBack.
    /// </summary>
    protected float attackMoveWeight = 1.2f;
    /// <summary>
    /// Per-unit weight on the random sideways jitter; each axis draws from -90 to 90, so at 0.01
    /// the jitter is up to ±0.9 before scaling.
    /// </summary>
    public float moveBackNoise = 0.01f;
    protected override void OnDestroy()
    {
        base.OnDestroy();
        animateEnemys.Remove(this);
    }

    void OnDisable()
    {
        animateEnemys.Remove(this);
    }

    void OnEnable()
    {
        if(animateEnemys == null)
        {
            animateEnemys = new List<AnimateEnemy>();
        }
        if(animateEnemys.Contains(this) == false)
        {
            animateEnemys.Add(this);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // m_bip is taken from the first Animation found on this object or its children, and every
        // animation helper below depends on it.
        m_bip = GetComponentInChildren<UnityEngine.Animation>();
        navMeshAgent = GetComponent<NavMeshAgent>();

        if (navMeshAgent)
        {
            

            navMeshAgent.autoTraverseOffMeshLink = false;
            navMeshAgent.walkableMask = 1;
            int prevWalkableMask = navMeshAgent.walkableMask;
            navMeshAgent.walkableMask = -1;
            navMeshAgent.walkableMask = prevWalkableMask;
            // Captured once here so that NavAgentUpdate(true) can restore the speed and radius
            // after they have been zeroed.
            NormalMoveSpeed = navMeshAgent.speed;
            normalRadius = navMeshAgent.radius;
        }
        if (logOn)
        {
            Transform b = transform.FindChild("StateMsg");
            if (b)
            {
                LogtextMesh = b.GetComponent<TextMesh>();
                b.GetComponent<MeshRenderer>().enabled = true;
                b.GetComponent<BillboardFor3DText>().enabled = true;
            }
        }
    }

    protected void StopAnimation()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so calls
        // made after destruction return early.
        if (this == null)
        {
            return;
        }
        m_bip.GetComponent<Animation>().Stop();
    }

    protected void PlayAnimation(string clipString)
    {
        if (this == null)
        {
            return;
        }
        PlayAnimation(clipString, startBerserkOnHpRate);
    }

    protected bool IsPlayingAnimation()
    {
        if (this == null)
        {
            return false;
        }
        return m_bip.isPlaying;
    }

    protected bool IsPlayingAnimation(string clipName)
    {
        if (this == null)
        {
            return false;
        }
        return m_bip.IsPlaying(clipName);
    }

    protected float GetAnimationLength(string clipName)
    {
        if (this == null)
        {
            return 0f;
        }
        if (m_bip.GetClip(clipName) == null)
        {
            if (logOn)
            {
                Debug.Log("Error!!, Not exist clip : " + clipName);
                LogString("Error!!, Not exist clip : " + clipName);
            }
            return 0;
        }
        // Gives the real playing time: a 2-second clip at speed 0.5 lasts 4 seconds.
        return m_bip[clipName].length / m_bip[clipName].speed;
    }

    protected void SetAnimationSpeed(float speed, string clipName)
    {
        if (this == null)
        {
            return;
        }
        if (m_bip.GetClip(clipName) == null)
        {
            if (logOn)
            {
                Debug.Log(clipName);

                LogString(clipName);
            }
            return;
        }

        m_bip[clipName].speed = speed;
    }

    protected void PlayAnimationWantSpeed(string clipString, float speed)
    {
        if (this == null)
        {
            return;
        }
        if (m_bip.GetClip(clipString) == null)
        {
            if (logOn)
            {
                Debug.Log("Error!!, Not exist clip : " + clipString);
                LogString("Error!!, Not exist clip : " + clipString);
            }
            return;
        }
        // The speed is stored on the clip's state, so it also applies to later plays of the same
        // clip.
        m_bip[clipString].speed = speed;

        PlayAnimation(clipString);
    }

    protected void PlayAnimation(string clipString, float fadeLength)
    {
        if (this == null)
        {
            return;
        }
        // A zero fade stops every clip first, so the new clip starts at once instead of blending.
        // This stop happens even when the clip then turns out to be missing.
        if (fadeLength == 0)
        {
            m_bip.GetComponent<Animation>().Stop();
        }
        if (m_bip.GetClip(clipString) == null)
        {
            if (logOn)
            {
                Debug.Log("Error!!, Not exist clip : " + clipString);
                LogString("Error!!, Not exist clip : " + clipString);
            }
            return;
        }
        // While movement is stopped, movement clips are replaced with idle so the enemy does not
        // run in place.
        if (isMoveStop)
        {
            if (clipString == AniKind.run || clipString == AniKind.walk || clipString == AniKind.monster_run || clipString == AniKind.monster_walk)
            {
                clipString = AniKind.idle;
            }
        }

        lastPlayAnimationName = clipString;

        m_bip.CrossFade(clipString, fadeLength);
    }

    protected void AddClip(AnimationClip clip)
    {
        if (clip == null)
        {
            return;
        }
        // Clips are keyed by their own name, and a name that already exists is left untouched.
        if (m_bip.GetClip(clip.name) == null)
        {
            m_bip.AddClip(clip, clip.name);

        }
    }


    internal override void SetNetworkNavMeshAgent()
    {        

        navMeshAgent.walkableMask = -1;
    }

    internal override void ForceMovePositoin(Vector3 startPosition)
    {
        // The agent is disabled while the transform moves and is then re-enabled, so it takes the
        // new position rather than keeping its old one.
        navMeshAgent.enabled = false;
        transform.position = startPosition;                
        navMeshAgent.enabled = true;
    }

    public float SetNavSpeed
    {
        set
        {
            navMeshAgent.speed = value;
        }
    }

    protected virtual float NormalMoveSpeed
    {
        get
        {
            return normalMoveSpeed;
        }
        set
        {
            normalMoveSpeed = value;
        }
    }

    /// <summary>
    /// false freezes the agent: speed and radius drop to zero and rotation updates stop. true
    /// re-enables the agent to reset it, then restores the radius and speed captured in OnAwake.
    /// Nothing happens if the agent is missing or disabled.
    /// </summary>
    protected void NavAgentUpdate(bool state)
    {
        if (navMeshAgent && navMeshAgent.enabled)
        {
            if (state == false)
            {
                SetNavSpeed = 0;
                navMeshAgent.radius = 0;
            }
            else
            {
                navMeshAgent.enabled = false;
                navMeshAgent.enabled = true;
                navMeshAgent.radius = normalRadius;
                SetNavSpeed = NormalMoveSpeed;
            }
            navMeshAgent.updateRotation = state;
        }
    }

    protected Vector3 GetNavPosition(Vector3 fromPosition)
    {
        return GetNavPosition(fromPosition, false);
    }
    /// <summary>
    /// Raycasts on the navmesh from the agent toward fromPosition. If the path meets a navmesh
    /// edge, the hit point is returned; otherwise fromPosition is returned unchanged. With
    /// keepHeight the hit keeps the requested y. The input is also returned as-is when there is no
    /// usable agent or the normal speed is zero.
    /// </summary>
    protected Vector3 GetNavPosition(Vector3 fromPosition, bool keepHeight)
    {        
        if(navMeshAgent == null || navMeshAgent.enabled == false || NormalMoveSpeed == 0)
        {            
            return fromPosition;        
        }
        NavMeshHit hit;
        navMeshAgent.Raycast(fromPosition, out hit);
        if(hit.hit == false)
        {
            return fromPosition;
        }
        
        if (keepHeight)
        {
            Vector3 tempPosition = hit.position;
            tempPosition.y = fromPosition.y;
            return tempPosition;
        }
        return hit.position;
    }

    protected void AttackedMoveBack(float attackMoveBack, Vector3 attackPosition)
    {
        AttackedMoveBack(attackMoveBack, attackPosition, false);
    }
    protected void AttackedMoveBack(float attackMoveBack, Vector3 attackPosition,bool forceMoveBackPlayerFrontDirection)
    {
        if (forceMoveBackPlayerFrontDirection)
        {
            // The forced mode pushes the enemy back along the attack target's facing: with
            // attackMoveBack 1 and weight 1.2, it moves 1.2 units.
            transform.position -= AttackTarget.transform.forward * attackMoveBack * attackMoveWeight;
        }
        else
        {
            // Moves away from the attack point: unit direction plus jitter, scaled by attackedMove
            // × attackMoveBack × weight. With the defaults and attackMoveBack 1, the factor is 0.2
            // × 1 × 1.2 = 0.24 units. The transform is moved directly, not through the agent.
            Vector3 position = transform.position - attackPosition;

            position.Normalize();
            position += new Vector3(UnityEngine.Random.Range(-90f, 90f), 0, UnityEngine.Random.Range(-90f, 90f)) * moveBackNoise;
            position *= attackedMove * attackMoveBack * attackMoveWeight;

            transform.position += position;
        }




    }



    /// <summary>
    /// The default ignores the attack and reports 0, and subclasses override it.
    /// </summary>
    public virtual int OnDamage(MonsterAttackOption monsterAttackOption, bool sendNetwork = true)
    {
        return 0;
    }
}
