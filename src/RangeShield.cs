/*
 * Shield trigger that removes hostile Damageable objects and projectiles entering it and shows a
 * short-lived guard effect between the shield's centre and the hit.
 */
using UnityEngine;
using System.Collections;

public class RangeShield : MonoBehaviour
{
	public bool			isAlly;
	private Vector3		dmgPos;
	public string		damageGuardEffectName = "ShieldEffect";
	public float		effectDistance = 2.0f;
	public float		liveTime = 10.0f;
	public bool			guardMonsterProjectile = true;
	public bool			guardDamageable = true;
	
	public void OnTriggerEnter( Collider other )
	{
		bool				isGuard = false;
		MonsterProjectile	monsterProjectile = other.GetComponent< MonsterProjectile >();
		Damageable			damageable = other.GetComponent< Damageable >();
		Vector3				collisionPoint;
		
		collisionPoint = new Vector3();
		
		// When one object carries both components, the projectile check runs second, so its
		// position is the one used; FieldDotDMG projectiles pass through.
		if( damageable != null && guardDamageable == true && damageable.isAlly != isAlly )
		{
			isGuard = true;
			collisionPoint = damageable.transform.position;
		}
		
		if( monsterProjectile != null && guardMonsterProjectile == true && monsterProjectile.isAlly != isAlly &&
		    monsterProjectile.explosionType != MonsterProjectile.ExplosionType.FieldDotDMG )
		{
			isGuard = true;
			collisionPoint = monsterProjectile.transform.position;
		}

		if( isGuard == false )
			return;

		if( isGuard == true )
		{
			Destroy( other.gameObject );
		}
		
		Vector3		dir = collisionPoint - transform.position;
		// The effect sits effectDistance units from the centre toward the hit, at the shield's
		// height. With the default distance of 2, a hit 4 units east gives a point 2 units east.
		Vector3		newDamageGuardEffectPos = transform.position + dir.normalized * effectDistance;
		newDamageGuardEffectPos.y = transform.position.y;
		dmgPos = newDamageGuardEffectPos;
		
		StartCoroutine( ShowGuardEffect() );
	}

	public IEnumerator ShowGuardEffect ()
	{
		// dmgPos is read only after the bundle is ready, so if another trigger fires in between,
		// its position is the one used. The effect follows the shield and is destroyed after one
		// second.
		yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( damageGuardEffectName ) );
		GameObject newBundleObject = BundleManager.Load( damageGuardEffectName, typeof( GameObject ) ) as GameObject;
		GameObject newDamageGuardEffect = ( GameObject )TG.Instantiate( newBundleObject, dmgPos, Quaternion.identity );
		MoveToTarget moveToTarget = newDamageGuardEffect.AddComponent< MoveToTarget >();
		moveToTarget.target = transform;
		Destroy( newDamageGuardEffect, 1.0f );
	}
}
