/*
 * Applies one area hit from a spawned attack object, then removes the object after a timer. Start
 * runs OnStart, which arms DelayedDestroy and, if currentUseAttack is set, calls OnDamage at once
 * or after beginDamageTime through BeginDamage. OnDamage first grants buffs or healing to players
 * and same-side monsters inside damageRange. It then damages opposite-side AnimateEnemy and
 * AttackableProp entries found in a flattened circle, filtered by a cone and an optional extra
 * circle, and spawns attackEffect per hit. OnInstantiateDestroy spawns destroyEffect just before
 * removal, and the virtual OnStart, BeginDamage and OnDamage let subclasses change this flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Damageable : MonoBehaviour
{
	/// <summary>
	/// Hits skip targets whose isAlly equals this value, while healing in OnDamage applies only to
	/// monsters whose isAlly matches it.
	/// </summary>
	public bool isAlly;
	public enum projectileType
	{
		normal,
		penetrate,
		splash
	}
	
	public Attackable.DamageType damageType;
	public projectileType type;
	
	public PlayerAttackBase.CustomAttack currentUseAttack;
	
	public float damageRange = 3f;
	public float beginDamageTime;
	/// <summary>
	/// Full width of the hit cone in degrees; Awake halves it into halfAttackAngle, so a value of
	/// 360 or more turns the cone test off and every target inside the circle is hit.
	/// </summary>
	public float attackFullAngle = 120f;
	/// <summary>
	/// Cached once in Awake, so changing attackFullAngle afterwards does not change which targets
	/// are hit.
	/// </summary>
	protected float halfAttackAngle;
	
	/// <summary>
	/// The extra circle is centred this far along -transform.forward, the same side the cone faces;
	/// with the defaults it sits 1 unit out with radius 1.8.
	/// </summary>
	public float addAttackAreaCenterOffset = 1f;
	public float addAttackAreaRadius = 1.8f;
	
	public float damage = 60f;
	public float realDamageRatio = 1f;
	public float targetMoveBack = 1f;
	public Attackable.AttackedType attackType = Attackable.AttackedType.KnockbackAttack;
	
	/// <summary>
	/// InstantiateAttackEffect does nothing while this is null, so hits still deal damage but show
	/// no effect.
	/// </summary>
	[HideInInspector] public Player makePlayer;

	public Attackable.DamageOption damageOption;
	public float stunTime;
	public float stunRecoveryTime;
	public GlobalData.PlayerSkillAttribute skill;

	public GameObject attackEffect;
	public GlobalData.SkillOption skillOption;
	public GlobalData.OptionOperator optionOperator;
	public float optionValue;
	public float continueTime;
	
	protected LimitPool spawnPool;

	/// <summary>
	/// Sent to enemies only when above zero; zero or a negative value means no fixed damage is set.
	/// </summary>
	protected int skillFixedDamage;
	public void SetSkillFixedDamage(int _damage)
	{ skillFixedDamage = _damage; }
	public int GetSkillFixedDamage()
	{ return skillFixedDamage; }
	
	/// <summary>
	/// Passed on only when above zero, together with elementalDoubleDamageType.
	/// </summary>
	protected float elementalDoubleDamage;
	public void SetElementalDoubleDamage(float _value)
	{ elementalDoubleDamage = _value; }
	public float GetElementalDoubleDamage()
	{ return elementalDoubleDamage; }
	protected Attackable.MonsterElement elementalDoubleDamageType;
	public void SetElementalDoubleDamageType(Attackable.MonsterElement _value)
	{ elementalDoubleDamageType = _value; }
	public Attackable.MonsterElement GetElementalDoubleDamageType()
	{ return elementalDoubleDamageType; }
	
	public float destroyTime = 2f;
	public bool useAddAttackZone = true;
	public GameObject destroyEffect;
	public bool destroyEffectUsePool;
	protected Vector3 addAttackZonePosition;

	public bool fixedRotation;
	public Vector3 fixedRotationAulerAngle = new Vector3();
	/// <summary>
	/// None leaves the enemy attack option without an element; any other value is set on it.
	/// </summary>
	protected Attackable.MonsterElement damageableElement;



	/// <summary>
	/// OnAwake runs first, then the half angle is cached for the cone test in OnDamage.
	/// </summary>
	void Awake()
	{
		OnAwake();
		halfAttackAngle = attackFullAngle / 2f;
	}
	
	void OnAwake()
	{
		// When an AudioSource with a clip is attached, the clip is played once through
		// GHGlobal.PlaySound at this position with the source's volume and pitch, and playOnAwake
		// is turned off.
		if(GetComponent<AudioSource>() && GetComponent<AudioSource>().clip){
			GetComponent<AudioSource>().playOnAwake = false;
			GHGlobal.PlaySound(GetComponent<AudioSource>().clip, GetComponent<AudioSource>().volume, GetComponent<AudioSource>().pitch, 2, 100, transform.position);		
		}
		// Every Damageable registers itself in SceneLoader.needStopAllCorutineComponents.
		SceneLoader.needStopAllCorutineComponents.Add(this);
	}

	void Start()
	{
		OnStart();
	}
	
    /// <summary>
    /// Cyan shows the main circle and magenta the extra circle, computed the same way OnDamage
    /// computes them.
    /// </summary>
    void OnDrawGizmos()
    {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, damageRange);
		addAttackZonePosition = transform.position - transform.forward * addAttackAreaCenterOffset;
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(addAttackZonePosition, addAttackAreaRadius);
    }
	

	/// <summary>
	/// Spawns destroyEffect at this object's position and rotation, from LimitPool when
	/// destroyEffectUsePool is set; Application.isPlaying keeps it from running outside play mode.
	/// </summary>
	protected virtual void OnInstantiateDestroy()
	{
		if(destroyEffect && Application.isPlaying)
		{
			if(destroyEffectUsePool)
			{
				GameObject temp = LimitPool.instance.Spawn(destroyEffect);
				temp.transform.position = transform.position;
				temp.transform.rotation = transform.rotation;
			}else{
				TG.Instantiate(destroyEffect, transform.position, transform.rotation);
			}
		}
	}
	
	protected virtual void OnInit()
	{
		
	}
	
	protected virtual void ProcessLog()
	{
	}

	/// <summary>
	/// spawnPool must be set before any hit, because InstantiateAttackEffect spawns from it.
	/// </summary>
	protected virtual void OnStart()
	{
		ProcessLog();
		spawnPool = LimitPool.instance; 
		
		// The lifetime timer runs separately from the damage delay, so a beginDamageTime above
		// destroyTime means the object is destroyed before BeginDamage fires.
		StartCoroutine(DelayedDestroy(destroyTime));
		// Without currentUseAttack no hit is applied; the object only waits for its timer.
		if(currentUseAttack != null)
		{
			if(beginDamageTime > 0f){
				StartCoroutine(BeginDamage());
			}else{
				OnDamage();
			}
		}
	}

    protected IEnumerator DelayedDestroy(float destroyTime)
    {
        yield return new WaitForSeconds(destroyTime);
        
        OnInstantiateDestroy();
        Destroy(gameObject);
    }

	protected virtual IEnumerator BeginDamage()
	{
		yield return new WaitForSeconds(beginDamageTime);
		OnDamage();

	}

	/// <summary>
	/// Distance is measured on the horizontal plane by giving the target this object's height, and
	/// the target's radius widens the range: with damageRange 3 and radius 0.5, a target 3.4 away
	/// counts.
	/// </summary>
	protected bool IsInDamageRange(Attackable attackable)
	{
		Vector3 targetPosition = attackable.transform.position; 
		targetPosition.y = transform.position.y;
		return Vector3.Distance(transform.position, targetPosition) < damageRange + attackable.GetRadius() ? true : false;
	}
	
	protected virtual void OnDamage()
	{
		// This copy takes each target's height in turn, so the enemy and prop distance checks
		// ignore vertical offset.
		Vector3 attackPlayerPosition = transform.position;
		if(currentUseAttack == null) return;
		
		// Support pass: every player in range gets the skillOption effect whatever their side;
		// recovery options go through OnInstanceBuff with makePlayer as source, timed options
		// through OnBuff with operator, value and continueTime, and other options do nothing.
		if(Player.Players != null)
		{
			foreach(Player player in Player.AllPlayers){
				Vector3 targetPosition = player.transform.position; 
				targetPosition.y = transform.position.y;
				if(Vector3.Distance(targetPosition, transform.position) < damageRange + player.GetRadius())
				{
					switch(skillOption)
					{
						case GlobalData.SkillOption.HPRecovery:
						case GlobalData.SkillOption.SPRecovery:
							GHStage.instance.OnInstanceBuff(player, skillOption, optionValue, makePlayer);
							// continue leaves the switch and moves the foreach on to the next
							// player.
							continue;
						case GlobalData.SkillOption.HPMax:
						case GlobalData.SkillOption.SPMax:
						case GlobalData.SkillOption.AttackPower:
						case GlobalData.SkillOption.Defence:
						case GlobalData.SkillOption.MoveSpeed:
						case GlobalData.SkillOption.HPRegen:
						case GlobalData.SkillOption.SPRegen:
						case GlobalData.SkillOption.Critical:
						case GlobalData.SkillOption.Dodge:
						case GlobalData.SkillOption.AddFixedDamage:
							GHStage.instance.OnBuff(player, skillOption, optionOperator, optionValue, continueTime);
							continue;
					}
				}
			}

			// Only monsters on this object's own side are considered, and only HPRecovery affects
			// them.
			foreach(MonsterFSM monster in MonsterFSM.monsters){
				if(monster.isAlly != this.isAlly)	continue;
				
				Vector3 targetPosition = monster.transform.position; 
				targetPosition.y = transform.position.y;
				if(Vector3.Distance(targetPosition, transform.position) < damageRange + monster.GetRadius())
				{
					switch(skillOption)
					{
						case GlobalData.SkillOption.HPRecovery:
							GHStage.instance.OnInstanceBuff(monster, skillOption, optionValue, makePlayer);
							continue;
					}
				}
			}
		}



		// Recomputed here because OnDrawGizmos also writes this field.
		addAttackZonePosition = transform.position - transform.forward * addAttackAreaCenterOffset;
		
		if(AnimateEnemy.animateEnemys != null)
		{
			// One option object is built and handed to every enemy hit in the loop below.
			MonsterAttackOption monsterAttackOption = new MonsterAttackOption();
			monsterAttackOption.damage = damage;
			monsterAttackOption.attackMoveBack = targetMoveBack;
			monsterAttackOption.attackedType = attackType;
			monsterAttackOption.attackPosition = transform.position;
			monsterAttackOption.attacker = makePlayer;
			monsterAttackOption.customAttack = currentUseAttack;
			monsterAttackOption.attackDamageRatio = realDamageRatio;
			monsterAttackOption.skillStunTime = stunTime;
			monsterAttackOption.skillStunRecoveryTime = stunRecoveryTime;
			monsterAttackOption.forceDamage = 0;
			monsterAttackOption.damageOption = damageOption;
			if(damageableElement != Attackable.MonsterElement.None)
			{
				monsterAttackOption.SetuseAttackElement(true);
				monsterAttackOption.SetattackElement(damageableElement);
			}
			
			if(skillFixedDamage > 0)
				monsterAttackOption.SetFixedDamage(skillFixedDamage);
			if(elementalDoubleDamage > 0f)
			{
				monsterAttackOption.SetElementalDamage(elementalDoubleDamage);
				monsterAttackOption.SetElementalDamageType(elementalDoubleDamageType);
			}
			
			for(int i = 0; i < AnimateEnemy.animateEnemys.Count; i++){
				if(AnimateEnemy.animateEnemys[i] == null || AnimateEnemy.animateEnemys[i].IsDie()
				|| AnimateEnemy.animateEnemys[i].isAlly == isAlly
				) continue;
				
				attackPlayerPosition.y = AnimateEnemy.animateEnemys[i].transform.position.y;
				
				float distance = Vector3.Distance(AnimateEnemy.animateEnemys[i].transform.position, attackPlayerPosition); 
				// Enemies count at the exact edge (<=), while the support pass uses a strict <.
				if(distance <= damageRange + AnimateEnemy.animateEnemys[i].GetRadius())
				{
					bool checkInAttackRange = false;
					// Cone test: the angle between the direction to the target and -forward must
					// be at most halfAttackAngle; with the default 120 degrees, a target 70
					// degrees off that axis fails and falls back to the extra circle.
					if(halfAttackAngle >= 180f)
					{
						checkInAttackRange = true;
					}else{
						Vector3 dir = AnimateEnemy.animateEnemys[i].transform.position - transform.position;
						Vector3 fwd = -this.transform.forward;
						float angle = Vector3.Angle(dir, fwd);
						if(Mathf.Abs(angle) <= halfAttackAngle)
						{
							checkInAttackRange = true;
						}
					}
					if(!checkInAttackRange && useAddAttackZone)
					{
						// The zone centre takes the target's height, so this test is horizontal
						// too.
						addAttackZonePosition.y = AnimateEnemy.animateEnemys[i].transform.position.y;
						float target2ZoneDistance = Vector3.Distance(AnimateEnemy.animateEnemys[i].transform.position, addAttackZonePosition);
						if(target2ZoneDistance < addAttackAreaRadius + AnimateEnemy.animateEnemys[i].GetRadius())
						{
							checkInAttackRange = true;
						}
					}
					if(!checkInAttackRange)	continue;

					AnimateEnemy.animateEnemys[i].OnDamage(monsterAttackOption, true);

					// The effect goes on the target's edge facing this object: from the target
					// centre, one radius toward this object, at the target's height.
					Vector3 directionToTarget = transform.position - AnimateEnemy.animateEnemys[i].transform.position;
					Vector3 positionToAttack = AnimateEnemy.animateEnemys[i].transform.position + directionToTarget.normalized * AnimateEnemy.animateEnemys[i].GetRadius();
					positionToAttack.y = AnimateEnemy.animateEnemys[i].transform.position.y;
					
					InstantiateAttackEffect(positionToAttack);
				}
					
			}
		}
		
		// Props are skipped entirely when currentUseAttack.propOnlyRealColliding is set.
		if(!currentUseAttack.propOnlyRealColliding && AttackableProp.attackableProps != null)
		{
			foreach(AttackableProp prop in AttackableProp.attackableProps){
				// Props with no HP left or on this object's side are ignored.
				if(prop == null || prop.HP <= 0f
				|| prop.isAlly == isAlly
				) continue;
				
				attackPlayerPosition.y = prop.transform.position.y;
				
				float distance = Vector3.Distance(prop.transform.position, attackPlayerPosition); 
				if(distance <= damageRange + prop.GetRadius())
				{
					bool checkInAttackRange = false;
					if(halfAttackAngle >= 180f)
					{
						checkInAttackRange = true;
					}else{
						Vector3 dir = prop.transform.position - transform.position;
						Vector3 fwd = -this.transform.forward;
						float angle = Vector3.Angle(dir, fwd);
						if(Mathf.Abs(angle) <= halfAttackAngle)
						{
							checkInAttackRange = true;
						}
					}
					// Unlike the enemy loop, this extra-circle test does not check
					// useAddAttackZone and measures distance without flattening height.
					if(!checkInAttackRange)
					{
						float target2ZoneDistance = Vector3.Distance(prop.transform.position, addAttackZonePosition);
						if(target2ZoneDistance < addAttackAreaRadius + prop.GetRadius())
						{
							checkInAttackRange = true;
						}
					}
					if(!checkInAttackRange)	continue;
					
					prop.OnDamge(damage, transform.position, realDamageRatio );
					
					Vector3 directionToTarget = transform.position - prop.transform.position;
					Vector3 positionToAttack = prop.transform.position + directionToTarget.normalized * prop.GetRadius();
					positionToAttack.y = prop.transform.position.y;
					
					InstantiateAttackEffect(positionToAttack);
				}
					
			}
		}
	}
	
	
	/// <summary>
	/// Records the hit time on makePlayer, then spawns attackEffect from spawnPool unless GHGlobal
	/// reports effects hidden; with no GHGlobal instance, effects are still shown.
	/// </summary>
	private void InstantiateAttackEffect(Vector3 effectPosition)
	{
		if(makePlayer == null)
			return;
		
		makePlayer.LastAttackTime = Time.time;
		if(attackEffect)
		{
			if(GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
			{
				GameObject go = spawnPool.Spawn(attackEffect);
				go.transform.position = effectPosition;
				
				Vector3 lookatBase = transform.position;
				lookatBase.y = go.transform.position.y;
				// The effect is turned toward this object on the horizontal plane.
				go.transform.LookAt(lookatBase);
			}
		}
	}
	
	public Attackable.MonsterElement GetDamageableElement()
	{
		return damageableElement;
	}
	
	public void SetDamageableElement(Attackable.MonsterElement _element)
	{
		damageableElement = _element;
	}
}
