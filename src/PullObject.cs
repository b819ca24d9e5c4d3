/*
 * A MonsterDamageable that each frame drags opposing monsters, and optionally players, toward its
 * position. Start schedules removal of the component after disableTime and of the whole object
 * after destoryTime. When disabled, it spawns disableEffect with this object's damage settings
 * copied over. If isPullAttack is set, it also hits each opposing target within range once.
 * isConfuse lifts the side checks.
 */
using UnityEngine;

public class PullObject : MonsterDamageable
{
#region Fields
	public float minDistance = 2f;
	public float pullRange = 10f;
	public float pullForce = 6;
	public float disableTime;
	public bool includePlayer = false;
	public Attackable.DamageOption damageOption;
	public int forceDamage;
	public float destoryTime = 3f;
	public Attackable.AttackedType attackedType = Attackable.AttackedType.KnockbackAttack;
	public float moveBack = 5f;
	public float skillStunStopTime = 2f;
	public float skillStunRecoveryTime = 1f;
	public GameObject disableEffect;
	public bool isPullAttack;
#endregion
	
	// Use this for initialization
	void Start()
	{
		// A zero or negative value skips that timer. Destroying only the component still runs
		// OnDisable, which fires the effect and the pull attack.
		if ( disableTime > 0f )
			Destroy( this, disableTime );
		
		if( destoryTime > 0f )
			Destroy( gameObject, destoryTime );
	}
	
	void OnDisable()
	{
		if( disableEffect )
		{
			GameObject effect = TG.Instantiate( disableEffect, transform.position, transform.rotation ) as GameObject;
			MonsterDamageable fsm = effect.GetComponent<MonsterDamageable>();
			if( fsm != null )
			{
				fsm.damage = damage;
				fsm.damageRatio = damageRatio;
				fsm.spawnerMonster = spawnerMonster;
				fsm.isAlly = isAlly;
				fsm.monsterCustomAttack = monsterCustomAttack;
			}
		}
		
		if(isPullAttack)
		{
			// One AttackInfo is built and shared by every target hit below.
			Attackable.AttackInfo	info = new Attackable.AttackInfo();
			info.attackPosition = transform.position;
			info.damage = damage;
			info.damageRatio = damageRatio;
			info.attackedType = attackedType;
			info.damageOption = damageOption;
			info.moveBack = moveBack;
			info.skillStunStopTime = skillStunStopTime;
			info.skillStunRecoveryTime = skillStunRecoveryTime;
			info.attacker = spawnerMonster;
			info.forceDamage = forceDamage;
			info.damageType = Attackable.DamageType.None;
			
			Vector3	here = transform.position;
			foreach(MonsterFSM fsm in MonsterFSM.monsters)
			{
				// Targets on the same side are skipped unless isConfuse is set.
				if(isAlly == fsm.isAlly&& !isConfuse) continue;
					
				// Adding the target's radius lets large targets be hit when their edge is inside
				// pullRange.
				if (Vector3.Distance(here, fsm.transform.position) < pullRange + fsm.GetRadius())
				{
					fsm.OnAttacked(info, Attackable.MessageFrom.FromLocal);
				}
			}
			if(includePlayer)
			{
				foreach(Player fsm in Player.AllPlayers)
				{
					if(isAlly == fsm.isAlly&& !isConfuse) continue;
					
					if (Vector3.Distance(here, fsm.transform.position) < pullRange + fsm.GetRadius())
					{
						fsm.OnAttacked(info, Attackable.MessageFrom.FromLocal);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3	here = transform.position;
		// Monsters marked noCollide and raid bosses are never pulled. Players get neither filter.
		foreach(MonsterFSM fsm in MonsterFSM.monsters)
		{
			if(fsm.monsterOptionPropertie.noCollide == true)
			{
				continue;
			}
			if(fsm.GetisRaidBoss() == true)
			{
				continue;
			}

			PullObjectFn(fsm, ref here);
		}
		if(includePlayer == true)
		{
			foreach(Player player in Player.AllPlayers)
			{
				PullObjectFn(player, ref here);
			}
		}
	}

	void PullObjectFn(Attackable fsm, ref Vector3 here)
	{
		// Same-side or dead targets return early, but isConfuse bypasses both checks.
		if(fsm.isAlly == isAlly || fsm.IsDie()) if(!isConfuse) return;

		float	dist = Vector3.Distance(here, fsm.transform.position);
		
		// Pulling acts only between minDistance and pullRange, so a target stops once it comes
		// within minDistance.
		if (dist > pullRange || dist < minDistance) return;
		
		// Moves the target toward here by pullForce units per second. For example, pullForce 6 at
		// deltaTime 0.02 gives 0.12 units this frame.
		fsm.transform.position -= (fsm.transform.position - here).normalized * pullForce * Time.deltaTime;
	}
}
