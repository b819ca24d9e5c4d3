/*
 * Spawns a navigation arrow pointing at the player's next goal. Start reads the arrow bundle name
 * and, when it is not null, runs a loop that waits five seconds, stops if there are no waypoints,
 * and then every navigateAlertInterval checks whether the player has gone navigateDelayTime
 * without attacking. The goal is the nearest high-priority waypoint, or the nearest attack target
 * while that waypoint's FightArea still holds monsters. SpawnNextWaypoint spawns an arrow on
 * demand and skips the fight-area check.
 */
using UnityEngine;
using System.Collections;

public class SpawnNavigator : MonoBehaviour
{
	Player player;
	public string arrow;
	public float navigateDelayTime = 1.5f;
	public float navigateAlertInterval = 1.5f;
	public float minimumDistnace = 5;

	void Start()
	{
		SceneLoader.needStopAllCorutineComponents.Add(this);
		player = this.GetComponent<Player>();
		arrow = GoblinHunterOption.instance.navigateArrowName;

		if (arrow != null)
		{
			StartCoroutine(SpawnNavigater());
		}
		else
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log("네비게이션 알림 화살표 프리팹이 비었습니다. arrow에 네비게이션 UI오브젝트를 넣어주세요::" + this.name);
		}
	}

	IEnumerator SpawnNavigater()
	{
		yield return new WaitForSeconds(5);

		if (WayPoint.WayPointList == null || WayPoint.WayPointList.Count == 0)
			yield break;

		while (true)
		{
			// With LastAttackTime 10 and navigateDelayTime 1.5, arrows resume only after time
			// 11.5, so none appear right after an attack.
			if (Time.time > player.LastAttackTime + navigateDelayTime)
			{
				WayPoint nextWaypoint = WayPoint.GetHighPriorityNearDistance(transform.position);
				if (nextWaypoint == null)
				{//다음 경로는 보여주지 않는다.

					yield return new WaitForSeconds(navigateAlertInterval);
					continue;
				}

				Transform navigatorArrowSpawnPosition = nextWaypoint.transform;
				if (nextWaypoint.transform.parent != null)//Transform 타입의 null비교
				{
					FightArea fightArea = nextWaypoint.transform.parent.GetComponent<FightArea>();
					if (fightArea != null && fightArea.MonsterCount != 0)
					{
						Attackable attackable = Attackable.FindNearestAttackTarget(null, transform.position, true);

						if (attackable)
						{
							navigatorArrowSpawnPosition = attackable.transform;
						}
					}
				}

				// Waiting on the arrow coroutine here means the bundle load time is added to the
				// navigateAlertInterval wait below.
				yield return StartCoroutine(InstantiateArrow(navigatorArrowSpawnPosition));
			}

			yield return new WaitForSeconds(navigateAlertInterval);
		}
	}

	public void SpawnNextWaypoint()
	{//화살표 버튼을 누를시 호출됨.
		WayPoint nextWaypoint = WayPoint.GetHighPriorityNearDistance(transform.position);
		if (nextWaypoint)
			StartCoroutine(InstantiateArrow(nextWaypoint.transform));

	}
	public IEnumerator InstantiateArrow(Transform targetTransform)
	{
		//다음 몬스터 , 다음 포탈, 보스 몬스터, 현재 보스포탈 을 가르키는 화살표
		float distance = Vector3.Distance(targetTransform.position, this.transform.position);


		// Targets within minimumDistnace get no arrow; an empty name is caught here because Start
		// only rejects null.
		if (distance > minimumDistnace)
		{
			if (string.IsNullOrEmpty(arrow))
			{
				yield break;
			}

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(arrow));
			Object bundleObject = BundleManager.Load(arrow, typeof(GameObject));

			if (bundleObject == null)
				yield break;

			// The arrow starts at the selected player's position, not at this component's object.
			GameObject newNavigator = (GameObject)TG.Instantiate(bundleObject, Player.SelectPlayer.transform.position, this.transform.rotation);
			NavArrow navAgentControll = newNavigator.GetComponent<NavArrow>();
			navAgentControll.destinationTarget = targetTransform;
			newNavigator.name = "targetTransform";
			newNavigator.transform.LookAt(targetTransform);
		}
	}
}
