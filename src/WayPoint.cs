using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 캐릭터가 도착하거나 부셔지면 체크인 처리되는 way point
/// </summary>
public class WayPoint : MonoBehaviour {
	#region checkInEffect
	public GameObject checkInEffect;
	#endregion

	#region CheckIn 도착 유뮤
	/// <summary>
	/// 체크인 시 자신의 collider를 끈다
	/// </summary>
	public bool selfColliderOff = false;
	/// <summary>
	/// set도착상태
	/// </summary>
	public bool checkIn = false;
	#endregion
	#region useDoorControl
	private DoorControl doorControl;
	private bool useDoorControlFlag = false;
	#endregion
	#region spawn box 발동
	private SpawnTrigger spawnTrigger;
	private bool useSpawnBoxFlag = false;
	#endregion

	#region 우선순위 맞쳐지면 먼저 감지됨 (낮을수록 우선순위 높음)
	public float priority = 10.0f;
	#endregion

	/// <summary>
	/// 가야할 way point를 찾기위해 쓰이다
	/// key : priority, value list of waypoint
	/// </summary>
	public static SortedList<float, List<WayPoint>> WayPointList = new SortedList<float, List<WayPoint>>();

	/// <summary>
	/// Hunter가 닿으면 체크인한다
	/// </summary>
	void OnTriggerEnter(Collider other) {
		// A door or spawn trigger on the same object handles arrival itself, so this component
		// never checks in on touch.
		if (this.useDoorControlFlag)
			return;

		if (this.useSpawnBoxFlag)
			return;

		if(other.tag == "Hunter") {
			// Setting CheckIn removes this point from WayPointList before the flag is stored, so
			// route searches stop offering it.
			CheckIn = true;

			if(this.selfColliderOff && this.GetComponent<Collider>()) {
				this.GetComponent<Collider>().enabled = false;
			}

			// instantiate effect
			if(checkInEffect) {
				TG.Instantiate(checkInEffect, transform.position, Quaternion.identity);
			}
				
		}
	}

	public bool CheckIn {
		get {
			return this.checkIn;
		}
		// Setting false only clears the flag; the point is not re-added to WayPointList.
		set {
			if(value) {
				RemoveWayPoint(this);
			}

			this.checkIn = value;
		}
	}

	static void RemoveWayPoint(WayPoint wayPoint) {
		if(WayPointList.ContainsKey(wayPoint.priority) == false) {
			return;
		}
		
		// Empty priority buckets are dropped so the search loop does not walk lists with no
		// entries.
		WayPointList[wayPoint.priority].Remove(wayPoint);

		if(WayPointList[wayPoint.priority].Count == 0) {
			WayPointList.Remove(wayPoint.priority);
		}
	}

	void Awake() {
		if(WayPointList == null) {
			WayPointList = new SortedList<float, List<WayPoint>>();
		}

		// Points with equal priority share one list; SortedList keeps the keys ascending, so lower
		// numbers are searched first.
		if(WayPointList.ContainsKey(this.priority) == false) {
			// 공간은 미리 만든다
			WayPointList[this.priority] = new List<WayPoint>(1);
		}

		// 자신을 추가시킨다
		WayPointList[this.priority].Add(this);

		// useDoorControl flag init
		this.doorControl = GetComponent< DoorControl >();

		if(this.doorControl != null) {
			useDoorControlFlag = true;
		}

		// useSpawnBox flag init
		this.spawnTrigger = GetComponent< SpawnTrigger >();
		
		if(this.spawnTrigger != null) {
			useSpawnBoxFlag = true;
		}
	}

	/// <summary>
	/// A destroyed waypoint leaves the shared registry; the others stay in it.
	/// </summary>
	void OnDestroy() { 
		RemoveWayPoint(this);
	}


	public void OnBroken() {
		CheckIn = true;
	}

	/// <summary>
	/// 우선순위가 있다면 그 중 가장 가까운 놈을 선택하여 준다
	/// 모두 지나치거나 목적지가 없다면 null
	/// </summary>
	public static WayPoint GetHighPriorityNearDistance(Vector3 fromPosition) {
		if(WayPointList == null || WayPointList.Count == 0) {
			return null;
		}
		
		// Buckets are visited in ascending priority; the first bucket holding any unvisited point
		// decides the result, even if a lower-priority point is closer.
		IList<List<WayPoint>> listList = WayPointList.Values;

		for(int i = 0; i < listList.Count; ++i) {
			// 게임 도중의 GameObject의 destroy 후의 검사이다
			if(listList[i] == null)
				continue;

			WayPoint nearWayPoint = null;

			for(int j = 0; j < listList[i].Count; ++j) {
				WayPoint nowPoint = listList[i][j];

				// Destroyed Unity objects compare equal to null here, so stale entries are skipped
				// instead of throwing.
				if(nowPoint == null)
					continue;

				if(nowPoint.CheckIn == true)
					continue;

				if(nearWayPoint == null) {
					nearWayPoint = nowPoint;
					continue;
				}

				// Squared distances keep the ordering without a square root, e.g. 3 and 4 compare
				// as 9 and 16.
				Vector3 toNowPoint = nowPoint.transform.position - fromPosition;
				float nowDistance = toNowPoint.sqrMagnitude;

				Vector3 toTmpNearPoint = nearWayPoint.transform.position - fromPosition;
				float tmpDistance = toTmpNearPoint.sqrMagnitude;

				if(nowDistance < tmpDistance) {
					nearWayPoint = nowPoint;
				}
			}

			if(nearWayPoint != null)
				return nearWayPoint;
		}

		return null;
	}


}
