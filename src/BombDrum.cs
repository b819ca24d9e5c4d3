/*
 * Turns a destroyed drum into a delayed explosion. Entering the destroy state starts a coroutine
 * that tints the child renderer toward red and shakes the drum for explosionDelayTime seconds. It
 * then spawns explosionDamageObject, hands it both ranges and both damage values, and destroys the
 * drum.
 */
using UnityEngine;
using System.Collections;

public class BombDrum : AttackableProp {

	public bool ________________;

	
	public GameObject explosionDamageObject;
	public float explosionDelayTime     = 1f;
	public float randomRange            = 0.5f;


	public float enemyDistance  = 6f;
	public float playerDistance = 3f;
	

	public float enemyDamage = 50f;
	public float playerDamage	= 10f;

	protected override void OnStart() {
		base.OnStart ();
	}
	protected override void OnDestroy() {
		base.OnDestroy ();
	}
	
	protected override void OnDestroyState() {
		StartCoroutine(ExplosionDrum());

	}

	IEnumerator ExplosionDrum() {
		// 한프레임 쉰 후 처리
		yield return null;

		Renderer childRenderer = GetComponentInChildren<Renderer>();
		Color originalColor = childRenderer.material.color;
		
		float changeEndTime	= Time.time + explosionDelayTime;
		
		float startTime = Time.time;

		Vector3 initPos = transform.position;
		
		while ( Time.time < changeEndTime )
		{
			// Lerp의 시간
			float lerpTime = (Time.time - startTime) / explosionDelayTime;
			childRenderer.material.color = Color.Lerp(originalColor, Color.red, lerpTime);
			// Offsets are added to the starting position each frame rather than accumulated, and
			// they grow with progress: with randomRange 0.5 and lerpTime 0.5, x and z each shift
			// by 0 to 0.25.
			transform.position = initPos + new Vector3(Random.value * randomRange * lerpTime, 0f, Random.value * randomRange * lerpTime);
			yield return null;
		}
		
		GameObject explosionObj = (GameObject)TG.Instantiate( explosionDamageObject, transform.position, Quaternion.identity );

		// The spawned prefab is expected to carry IRangeable and IDamageable components, or these
		// calls throw; range 1 takes the enemy distance and range 2 the player distance.
		IRangeable rangeable = (IRangeable)explosionObj.GetComponent (typeof(IRangeable));
		rangeable.SetRange1 (enemyDistance);
		rangeable.SetRange2 (playerDistance);

		IDamageable damageable = (IDamageable)explosionObj.GetComponent (typeof(IDamageable));
		damageable.SetMonsterDamage(enemyDamage);
		damageable.SetPlayerDamage (playerDamage);

		Destroy(gameObject);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, enemyDistance);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, playerDistance);
	}

}
