/*
 * Makes a breakable prop act as a door that cannot be damaged until its FightArea is cleared.
 * While the area is not cleared, hits instead spawn a navigation arrow from the selected player
 * toward the nearest living goblin. Once the door is broken, by damage or by OpenDoor, it stays as
 * a hidden, untagged trigger. Its trigger callbacks change the NavMesh walkable masks of hunters
 * and goblins that pass through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackableDoor : AttackableProp
{
	// select fight area to keep the door when monster alive in fight area.
	private FightArea fightArea;
	public string arrow;
	/// <summary>
	/// Static, so every door in the scene shares the one-second arrow cooldown.
	/// </summary>
	private static float enableInstantiateArrowTime;
	public float findEnemyDistance = 5f;
	public int defenceDamage = 5;
	private static readonly float instantiateArrowInterval = 1f;
	public float soCloseDistance = 5f;

	protected override void OnStart ()
	{
		if (string.IsNullOrEmpty(arrow)) {
			arrow = GoblinHunterOption.instance.navigateArrowName;
		}
		base.OnStart();
		// The door must sit two levels under an object that carries FightArea, because
		// GetRealDamage reads it on every hit.
		fightArea = transform.parent.parent.GetComponent<FightArea> ();
	}
		
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}


	protected override IEnumerator InitHPBar() 
	{
		SetHPBarTransform();
		yield break;
	}

	void SetHPBarTransform() 
	{
		// The base OnAwake runs this in place of loading an HP bar, so the door removes the bar
		// under its parent and shows none.
		Transform tr = transform.parent.FindChild("HPbarScale/HPbarMesh");
		if (tr) {
			Destroy(tr.gameObject);
		}
	}

	public void OpenDoor()
	{
		// Zero HP makes CanDamage reject later hits and lets the trigger callbacks treat the door
		// as open.
		HP = 0f;
		if (destroyEffect) {
			TG.Instantiate(destroyEffect, transform.position, transform.rotation);
		}
		OnDestroyState();
	}

	protected override void OnDestroyState()
	{
		base.OnDestroyState();
		tag = "Untagged";
		// The base disables the collider; it is turned back on so trigger callbacks keep firing
		// for units walking through the opened door.
		GetComponent<Collider>().enabled = true;
		GetComponent<Renderer>().enabled = false;
		SendMessage("OnBroken", SendMessageOptions.DontRequireReceiver);
	}

	GameObject FindMonster()
	{
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag ("Goblin");
		float min = 1000.0f;
		GameObject monster = null;

		Vector3 direction = Player.SelectPlayer.transform.position - transform.position;
		direction.Normalize ();

		float distance = 0;

		foreach (GameObject go in gameObjects) {
			MonsterFSM monsterFSM = go.GetComponent<MonsterFSM>();
			distance = (go.transform.position - transform.position).sqrMagnitude;
			// Keeps the nearest living goblin by squared distance and skips any goblin closer than
			// soCloseDistance; since min starts at 1000, goblins beyond about 31.6 units are never
			// chosen.
			if (min > distance && !monsterFSM.IsDie()) {
				if (distance < soCloseDistance) {
					continue;
				}
				min = distance;
				monster = go;
			}
		}
		return monster;
	}


	protected override float GetRealDamage(float damage)
	{
		// In an uncleared area every hit becomes 0, so SetHP still returns true and the door plays
		// hit feedback without losing HP.
		if (!fightArea.IsClearArea()) {
			if (Time.time > enableInstantiateArrowTime) {
				enableInstantiateArrowTime = Time.time + instantiateArrowInterval;
				GameObject monster = FindMonster();
				if (monster) 
				{
					StartCoroutine(InstantiateNaviArrow(monster.transform.position));
				}
			}
			ChattingUI.AddChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("메시지_몬스터처치후문제거"))
			                          , Server.MessageType.GameNotice);
			return 0f;
		}
		return damage;
	}

	public IEnumerator InstantiateNaviArrow(Vector3 desPosition)
	{
		yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle (arrow));
		Object bundleObject = BundleManager.Load (arrow, typeof(GameObject));
		// The arrow spawns at the selected player and steers its NavMeshAgent to the goblin
		// position captured when the coroutine began.
		GameObject newNavigator  = (GameObject)TG.Instantiate (bundleObject, Player.SelectPlayer.transform.position, transform.rotation);
		newNavigator.GetComponent<NavMeshAgent>().destination = desPosition;
		newNavigator.name = "Z_NavigatorArrow";
	}

	public void OnTriggerStay(Collider other)
	{
		if (HP <= 0f){
			SetNavMeshLayerMask(other, -1);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (HP <= 0f){
			SetNavMeshLayerMask(other, -1);
		}
	}

	void OnTriggerExit(Collider other)
	{		
		// Leaving resets the mask to 1 whether or not the door is open.
		SetNavMeshLayerMask(other, 1);
	}
	void SetNavMeshLayerMask(Collider other, int mask)
	{		
		if (other.transform.root.tag == "Hunter") {
			Player player = other.transform.root.GetComponent<Player>();
			if (player.navMeshAgent) {
				// If the selected player is inside, every player gets mask -1, all areas, while an
				// exit resets only the leaving player.
				if (mask == -1 && player == Player.SelectPlayer) {
					foreach (Player item in Player.AllPlayers) {
						item.WalkableMask = -1;
					}
				}else{
					player.WalkableMask = mask;
				}
			}else{
				Debug.Log("error, player have not navMeshAgent");
			}
		}
		
		if (other.transform.root.tag == "Goblin") {
			NavMeshAgent navMeshAgent = other.transform.root.GetComponent<NavMeshAgent>();
			if (navMeshAgent) {
				navMeshAgent.walkableMask = mask;
			}else{
				Debug.Log("error, player have not navMeshAgent");
			}
		}
	}
}
