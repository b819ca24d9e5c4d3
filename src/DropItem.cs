/*
 * Base for dropped pickups: each instance joins a static registry on Awake and leaves it on
 * destroy, and DestroyAllItem and FindNearestItem walk that registry. Start runs the OnStart hook,
 * stamps makeTime, adds an Animation component and clips when any clip is set, then plays the
 * appear sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItem : MonoBehaviour {

	public AnimationClip appear;
	public AnimationClip idle;
	public AnimationClip disappear;

	public AudioClip appearAudio;
	public float appearVolume;
	public float appearPitch;

	public AudioClip disappearAudio;
	public float disappearVolume;
	public float disappearPitch;

	public float minimumActiveTime = 1f;
	public enum DropObjectType { Error, Coin, MonsterEgg, Gem, Item }
	public DropObjectType dropObjectType = DropObjectType.Coin;
	public float pickableRange = 1f;

	protected float makeTime;
	public bool playerAlreadyGet = false;

	private static List<DropItem> dropItems = new List<DropItem>();

	private void Awake() {
		OnAwake();
		dropItems.Add(this);

		// The message says objects derived from DropItem must be a first child; a root-level drop
		// only logs this error.
		if(transform.parent == null) {
			Debug.LogError("transform.parent == null\nDropItem을 상속받는 오브젝트는 꼭 첫번째 차일드여야함. 룰임, 규칙임." + name, transform);
		}
	}

	protected void OnDestroy() {
		dropItems.Remove(this);
	}

	public virtual void OnAwake() {
		
	}

	private void Start() {
		OnStart();

		makeTime = Time.time;

		if(GetComponent<Animation>() == null) {
			if(appear != null || idle != null || disappear != null)
				gameObject.AddComponent<Animation>();
		}

		if(appear != null) {
			AddClip(appear);
			GetComponent<Animation>().Play(appear.name);
		}
		if(idle != null) {
			AddClip(idle);
			// Idle is played with StopAll, so when both clips exist the appear clip stops at once
			// and idle plays.
			GetComponent<Animation>().Play(idle.name, PlayMode.StopAll);
		}
		if(disappear != null) {
			AddClip(disappear);
		}

		GHGlobal.PlaySound(appearAudio, appearVolume, appearPitch, 1, 110);
	}

	public float GetAnimationLength(string clipName) {
		if(GetComponent<Animation>().GetClip(clipName) == null) {
			Debug.LogWarning("Error!!, Not exist clip : " + clipName);
			return 0f;
		}
		// Gives playback duration in seconds: a 2 s clip at speed 0.5 yields 4 s.
		return GetComponent<Animation>()[clipName].length / GetComponent<Animation>()[clipName].speed;
	}

	private void AddClip(AnimationClip clip) {
		if(GetComponent<Animation>().GetClip(clip.name) == null) {
			GetComponent<Animation>().AddClip(clip, clip.name);
		}
	}
	
	protected virtual void OnStart() {
		
	}
	
	/// <summary>
	/// Positive while the drop is younger than minimumActiveTime: made at 10 s with a 1 s minimum,
	/// at 10.4 s it returns 0.6.
	/// </summary>
	public float GetRemainTime() {
		return makeTime + minimumActiveTime - Time.time;
	}

	public enum ItemOption {
		BaseItem     = 0,
		AnyType      = 1,
		HpRecorvery  = 2,
		MpRecorvery  = 3
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, pickableRange);
	}

	public static void DestroyAllItem() {
		for(int loop = 0; loop < dropItems.Count; loop++) {
			// Destroy is deferred, so the list is not shrunk during this loop; the null check
			// skips entries already destroyed.
			if(dropItems[loop])
				Destroy(dropItems[loop].gameObject);
		}
	}

	internal static DropItem FindNearestItem(Vector3 vector3, HashSet<Transform> acNotMovePosition) {
		return FindNearestItem(vector3, acNotMovePosition, null);
	}

	/// <summary>
	/// Picks the closest registered item by squared distance, skipping taken items and excluded
	/// transforms; a non-empty findType requires matching at least one option. Returns null if none
	/// qualify.
	/// </summary>
	internal static DropItem FindNearestItem(Vector3 vector3, HashSet<Transform> acNotMovePosition, ItemOption[] findType) {
		DropItem dropItem = null;

		float radiusCount = float.MaxValue;

		for(int i = 0;i <dropItems.Count; i++) {
			if(findType != null && findType.Length > 0) {
				bool isIncludeType = false;
				foreach(var tempOption in findType) {
					if(dropItems[i].IsIncludeItemOption(tempOption)) {
						isIncludeType = true;
						break;
					}
				}

				if(isIncludeType == false)
					continue;
			}

			if(dropItems[i].playerAlreadyGet) 
				continue;
			
			if(acNotMovePosition.Contains(dropItems[i].transform) == true)
				continue;

			float distance = (dropItems[i].transform.position - vector3).sqrMagnitude;
			if(distance < radiusCount) {
				radiusCount = distance;
				dropItem = dropItems[i];
			}
		}

		return dropItem;
	}

	public virtual bool IsIncludeItemOption(ItemOption findType) {
		// Base items match no option, so a non-empty findType excludes them.
		return false;
	}
}
