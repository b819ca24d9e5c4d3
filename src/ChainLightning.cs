/*
 * Builds one link of a chain lightning effect. ChainLightningRoot spawns the link. Init picks the
 * nearest enemy not yet hit, and PlayChain damages it. While the root's shared count is below
 * targetMaxCount, PlayChain asks the root for the next link at that enemy. Every link reads and
 * updates state owned by its root: chainlightningCount and the chainAttackable hit list. Update
 * stretches the link from start to end each frame, and OnDestroy lowers the shared count so the
 * root resets once the last started link is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ChainLightning : MonoBehaviour
{
    /// <summary>
    /// Candidate pairing an enemy with its distance from the search origin, collected by
    /// FindNearestEnemy before the smallest is chosen.
    /// </summary>
    public struct ChainLightningTarget
    {
        public float distance;
        public AnimateEnemy animateEnemy;
    }


    /// <summary>
    /// Copy of the root's chainlightningCount taken in Init; 0 marks the first link, which starts
    /// at the player and searches with range1st.
    /// </summary>
    private int lightningCount = 0;
    private DamageableProjectile myDamageableProjectile;

    public float range1st = 10f;
    public float range2nd = 5f;
    public float range2ndAfter = 3f;
    public float angleChainLightning = 90f;
    public int targetMaxCount = 3;
    public float destroyTime = 3f;

    /// <summary>
    /// Base local scale for the line: x and y stay 1 while z is replaced by the length, so a
    /// zero-length line keeps z at 0.
    /// </summary>
    private Vector3 zZeroPos = new Vector3(1f, 1f, 0f);
    private Vector3 lineScale;
    private Vector3 lineMyPos;
    private Vector3 lineEnemyPos;
    private Vector3 lineTargetDir;
    private Vector3 lineLastPos;

    public Transform startTransform;
	public Transform endTransform;
	private bool isStart = false;
	private ChainLightningRoot chainRoot;
    private Transform tempTransform;

    private float lineDistance;


    public void SetEndTransform(Transform _transform)
    {
        this.endTransform = _transform;
	}

	public void SetChainLightningPrefab(ChainLightningRoot _root)
	{
		this.chainRoot = _root;
	}

	/// <summary>
	/// Only links that reached PlayChain count toward the root's total, so a link that found no
	/// enemy leaves the count untouched when destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (isStart) {
			this.chainRoot.chainlightningCount -= 1;
			if (this.chainRoot.chainlightningCount <= 0) {
				this.chainRoot.DestroyLightningOri();
			}
		}
	}

    /// <summary>
    /// Must run after SetChainLightningPrefab and SetEndTransform, as ChainLightningRoot does,
    /// because it reads chainRoot at once. The end transform handed in is the previous link's
    /// target; it moves into tempTransform so PlayChain can use it as this link's start.
    /// </summary>
    public void Init()
    {
        if (this.endTransform != null)
        {
            tempTransform = endTransform;

            this.endTransform = null;
        }
        
        if (this.startTransform != null)
        {
            this.startTransform = null;
        }

        isStart = false;
        
		myDamageableProjectile = this.GetComponent<DamageableProjectile>();

		// Every link removes itself after destroyTime seconds, target or not.
		Destroy(gameObject, destroyTime);
		this.lightningCount = this.chainRoot.chainlightningCount;
		AnimateEnemy animateEnemy;

		// The search radius shrinks with chain depth: with the default values it is 10 for the
		// first link, 5 for the second and 3 for every later one.
		switch (lightningCount)
		{
		case 0:
            animateEnemy = FindNearestEnemy(range1st, angleChainLightning, lightningCount);
			break;
		case 1:
            animateEnemy = FindNearestEnemy(range2nd, angleChainLightning, lightningCount);
			break;
		default:
            animateEnemy = FindNearestEnemy(range2ndAfter, angleChainLightning, lightningCount);
			break;
		}
		if (animateEnemy != null) {
			PlayChain(animateEnemy);
		} else {
			// No target ends the chain here, and the count stays as it was.
			Destroy (gameObject);
		}
    }

    void PlayChain(AnimateEnemy _enemy)
    {
        if (lightningCount == 0)
        {
            this.startTransform = Player.SelectPlayer.transform;
        }
        else if (tempTransform != null)
        {
            this.startTransform = tempTransform;
        }

        this.endTransform = _enemy.transform;
		// Added to the hit list before the next link searches, so later links skip this enemy.
		this.chainRoot.chainAttackable.Add(_enemy);

        // Also recorded in the static list that ChainLightningCombo walks later to hit every
        // chained enemy.
        ChainLightningCombo.chainAttackableComboList.Add(_enemy);

        isStart = true;

        // The first link created by the root gets no projectile data copied, so damage is dealt
        // only when a DamageableProjectile exists and the enemy has a MonsterFSM.
        if (myDamageableProjectile != null)
        {
            var mon = _enemy.GetComponent<MonsterFSM>();

            if (mon != null)
            {
                myDamageableProjectile.makePlayer = Player.SelectPlayer;
                myDamageableProjectile.OnDamageMonster(mon);
            }
        }


        // 4개 째 생성 안함.
        if (targetMaxCount > this.chainRoot.chainlightningCount)
		{
            // Started on GHGlobal so the wait outlives this link. With the default 3 and no link
            // destroyed meanwhile, links read counts 0, 1, 2 and 3, and the one reading 3 requests
            // no more.
            GHGlobal.instance.StartCoroutine(CreateAddedLightning());
        }
    }

    /// <summary>
    /// Waits one frame, then raises the shared count before creating the next link at this link's
    /// target, so the new link's Init reads the raised count.
    /// </summary>
    IEnumerator CreateAddedLightning()
    {
        yield return null;

        //count added and create other lightning
        this.chainRoot.chainlightningCount++;
        this.chainRoot.CreateLightning(this.chainRoot.chainLightningEffectPrefab, this.endTransform, Quaternion.identity, myDamageableProjectile);
    }

    /// <summary>
    /// Points forward from the target back toward the start on a plane at the start's height,
    /// places the link at the start keeping its own height, and sets z to a tenth of the full 3D
    /// distance; a distance of 8 gives z 0.8.
    /// </summary>
    private void SetLightningLine()
    {
        this.lineMyPos = this.startTransform.position;
        this.lineEnemyPos = this.endTransform.position;
        this.lineEnemyPos.y = this.lineMyPos.y;

        //방향 설정
        this.lineTargetDir = this.lineMyPos - this.lineEnemyPos;
        this.transform.forward = this.lineTargetDir;

        //위치 설정
        this.lineLastPos = this.startTransform.position;
        this.lineLastPos.y = this.transform.position.y;
        this.transform.position = this.lineLastPos;

        this.lineScale = this.zZeroPos;

        this.lineDistance = Vector3.Distance(this.startTransform.position, this.endTransform.position);
        if (this.lineDistance != 0)
        {
            this.lineScale.z = this.lineDistance * 0.1f;
        }

        transform.localScale = this.lineScale;
    }

	void Update()
	{
        // Init clears both transforms and isStart, so nothing is drawn until PlayChain sets them.
        if (this.isStart && startTransform != null && endTransform != null)
        {
            SetLightningLine();
        }
	}

    /// <summary>
    /// Returns the closest living, non-ally enemy within _range that is not yet in the root's hit
    /// list, or null. The first link measures from the player and also needs the enemy's direction
    /// within _limitAngle of the reverse of the player's last valid input. Later links measure from
    /// this link's position and skip the angle test.
    /// </summary>
    public AnimateEnemy FindNearestEnemy(float _range, float _limitAngle, int _lightningCount)
    {
        if (AnimateEnemy.animateEnemys == null)
        {
            return null;
        }

        AnimateEnemy nearEnemy = null;
        float near = float.MaxValue;
        List<ChainLightningTarget> nearEnemys = new List<ChainLightningTarget>();
        List<AnimateEnemy> enemys = AnimateEnemy.animateEnemys;
        Vector3 playerDirection = -Player.SelectPlayer.moveControll.lastValidInputVector;
        for (int i = 0; i < enemys.Count; i++)
        {

            //BlackList Check
			if (enemys [i].IsDie() || enemys [i].isAlly || chainRoot.chainAttackable.Contains(enemys [i])) {
				continue;
			}

            float dis;
            if (_lightningCount == 0)
            {
                dis = Vector3.Distance(enemys[i].transform.position, Player.SelectPlayer.transform.position);
            }
            else
            {
                dis = Vector3.Distance(enemys[i].transform.position, this.transform.position);
            }

			if (dis < _range)
            {
                if (_lightningCount == 0)
                {
                    Vector3 to = (enemys[i].transform.position - Player.SelectPlayer.transform.position);
                    to.Normalize();
                    // Vector3.Angle yields 0 to 180 degrees, so with the default 90 only enemies
                    // on the playerDirection side qualify.
                    float angle = Vector3.Angle(to, playerDirection);
                    float absAngle = Mathf.Abs(angle);

                    if (absAngle < _limitAngle)
                    {
                        nearEnemys.Add(new ChainLightningTarget() { distance = dis, animateEnemy = enemys[i] });
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    nearEnemys.Add(new ChainLightningTarget() { distance = dis, animateEnemy = enemys[i] });
                }
            }
        }

        // Strict less-than keeps the earliest candidate when distances tie.
        for (int i = 0; i < nearEnemys.Count; i++)
        {
            if (nearEnemys[i].distance < near)
            {
                near = nearEnemys[i].distance;
                nearEnemy = nearEnemys[i].animateEnemy;
            }
        }

        return nearEnemy;
    }

}
