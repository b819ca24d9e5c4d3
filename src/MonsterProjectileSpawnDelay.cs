/*
 * Delays a projectile after spawn: on the first enable with isDelay set, it turns off the
 * MonsterProjectile, its colliders and every child object. Update turns them all back on once
 * delayTime has passed, and the component then removes itself.
 */
using UnityEngine;

public class MonsterProjectileSpawnDelay : MonoBehaviour {
	public float delayTime = 0f;

	public bool isDelay = true;

	private MonsterProjectile monsterProjectile;

	private Collider[] collider;

	private GameObject m_Obj;

	private Transform[] childObj;

	private float waitTime = 0.0f; 
	void OnEnable() {
		if(isDelay == true) {
			// Cleared so that enabling the object again does not restart the delay.
			isDelay = false;
			waitTime = Time.time + delayTime;
			monsterProjectile = this.transform.GetComponent<MonsterProjectile>();
			collider = this.transform.GetComponents<Collider>();
			m_Obj = this.gameObject;
			childObj = this.transform.GetComponentsInChildren<Transform>();

			ActiveFalse();
		}
	}

	void Update() {
		if(waitTime < Time.time) {
			ActiveTrue();
		}
	}

	void ActiveFalse() {
		if (monsterProjectile != null) {
			monsterProjectile.enabled = false;
		}

		if(collider != null) {
			foreach(Collider col in collider) {
				col.enabled = false;
			}
		}

		for (int i = 0; i < childObj.Length; i++) {
			// The component's own object is left active, since turning it off would also stop this
			// Update that ends the delay.
			if (m_Obj == childObj[i].gameObject) {
				continue;
			}
			else {
				childObj[i].gameObject.SetActive(false);
			}
		}
	}

	void ActiveTrue() {
		waitTime = 0.0f;

		if (monsterProjectile != null) {
			monsterProjectile.enabled = true;
		}

		if(collider != null) {
			foreach(Collider col in collider) {
				col.enabled = true;
			}
		}

		for (int i = 0; childObj != null && i < childObj.Length; i++) {
			childObj[i].gameObject.SetActive(true);
		}
		// Removing the component makes the re-enable run only once.
		Destroy(this);
	}
}
