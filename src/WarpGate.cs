/*
 * A destructible warp gate prop that takes damage only when the base allows and no object in
 * bossMonsters remains. Each started gate joins a static list that GetNearestBossWarpGate
 * searches, and leaves that list on destroy. When a gate reaches its destroyed state it hides its
 * totem, tints its magic circle and leaves the stage's gate list. It also enables its child box
 * colliders and shows the EndResult UI once no stage gates remain. InstantiateArrow spawns a
 * short-lived navigator arrow from the player toward the gate when the player is farther than
 * miniMumDistnace.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Warp gate
/// </summary>
public class WarpGate : AttackableProp
{
	/// <summary>
	/// Shared by all gates; it is Released when its last gate is removed, but the object stays, so
	/// later gates can still Add.
	/// </summary>
	[HideInInspector]
	private static BetterList<WarpGate> warpGateList = new BetterList<WarpGate>();		// All boss warp gates

	private GHStage gHStage;

	private BoxCollider[] activeTriggerCollider;

	public Color endEffectColor;

	public BetterList<GameObject> bossMonsters = new BetterList<GameObject>();
	public GameObject arrow;
	public float createInterval = 1.0f;
	public float toCharacterDistance = 5;
	public float miniMumDistnace = 5;

	public float displayNavigatorTime = 2;

	void Awake()
	{

	}

	protected override void  OnStart ()
	{
		base.OnStart();

		warpGateList.Add(this);

		/// <summary>Totem renderer</summary>
		meshRenderer = transform.FindChild("UI/Totem").GetComponent<Renderer>();

		gHStage = GHStage.instance;

		// All child box colliders start disabled until OnDestroyState; only the collider under the
		// boss child is turned back on here.
		activeTriggerCollider = GetComponentsInChildren<BoxCollider>();
		
		foreach(BoxCollider box in activeTriggerCollider)
		{
			box.enabled = false;
		}

		Transform trBoss = transform.FindChild("boss");
		if (trBoss != null)
		{
			trBoss.GetComponentInChildren<Collider>().enabled = true;
		}
	}

	/// <summary>Navigator arrow creation</summary>
	public void InstantiateArrow()
	{
		Vector3 playerPos = Player.SelectPlayer.transform.position;

		float distnace = Vector3.Distance(playerPos, transform.position);
		
		// No arrow is made when the player is within miniMumDistnace of the gate.
		if (distnace > miniMumDistnace)
		{
			Vector3 dirVec;
			dirVec = playerPos - transform.position;
			dirVec.Normalize();

			Vector3 dest = playerPos;
			dest -= dirVec * toCharacterDistance;

			GameObject navigatorArrow
					=	(GameObject)TG.Instantiate(arrow
						, Player.SelectPlayer.transform.position, transform.rotation);

			// The arrow's NavMeshAgent moves it from the player's position toward the gate, and it
			// is destroyed after displayNavigatorTime seconds.
			navigatorArrow.GetComponent<NavMeshAgent>().destination = transform.position; // target gate
			navigatorArrow.name = "Z_NavigatorArrow";

			Destroy(navigatorArrow, displayNavigatorTime);
		}
	}

	protected override bool CanDamage()
	{
		if (!base.CanDamage())
		{
			return false;
		}

		bool bossLive = false;

		// Unity's overloaded null check makes destroyed bosses compare equal to null, so damage
		// opens once every listed boss is destroyed; an empty list allows damage at once.
		foreach (GameObject boss in bossMonsters)
		{
			if (boss != null)
			{
				bossLive = true;

				break;
			}
		}

		if (bossLive)
		{
			/// <summary>Currently there is a boss is alive</summary>
			return false;
		}

		return true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (warpGateList != null)
		{
			warpGateList.Remove(this);

			if (warpGateList.size == 0)
			{
				warpGateList.Release();
			}
		}
	}

	protected override void OnDestroyState()
	{
		base.OnDestroyState();

		/// <summary>Hide the totem of the destroyed gate</summary>
		meshRenderer.enabled = false;
		StagePropertie.RegisteUnload(this);

		/// <summary>Change the magic circle color</summary>
		Renderer red = transform.FindChild("UI/magicCircle3/magicCircle3").GetComponent<Renderer>();
		// Renderer.material gives this renderer its own material instance, so only this gate's
		// circle changes color.
		red.material.SetColor("_TintColor", endEffectColor);

		/// <summary>Remove this gate from the stage list</summary>
		gHStage.warpGateList.Remove(this);

		/// <summary>Show the result UI once all gates are destroyed</summary>
		if (gHStage.warpGateList.size == 0)
		{
			/// <summary>Desired clear result display animation</summary>
			ShowEndResult();
		}

		/// <summary>Collider activation</summary>
		foreach (BoxCollider box in activeTriggerCollider)
		{
			box.enabled = true;
		}
	}

	/// <summary>Show Result</summary>
	void ShowEndResult()
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("showendREsutl");

		GameObject.Find("StageUIRoot/Camera/MiddleAnchor/EndResult").SetActive(true);
	}

	/// <summary>Get the nearest boss Warp Gate</summary>
	public static WarpGate GetNearestBossWarpGate(Vector3 fromPosition)
	{
		if (warpGateList == null || warpGateList.size == 0)
		{
			Debug.LogWarning("warpGateList == null || warpGateList.size == 0");
			return null;
		}

		// ret starts as the first gate whether or not it is hidden, and a visible gate replaces it
		// only when closer than the current ret.
		WarpGate ret = warpGateList[0];

		foreach (WarpGate gate in warpGateList)
		{
			if (!gate.meshRenderer.enabled)
			{
				/// <summary>Vanished</summary>
				continue;
			}

			float gateDistance;

			float dist = Vector3.Distance(gate.transform.position, fromPosition);
			gateDistance = Vector3.Distance(ret.transform.position, fromPosition);

			if (dist < gateDistance)
			{
				ret = gate;
			}
		}

		return ret;
	}
}
