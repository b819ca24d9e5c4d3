/*
 * Coin drop that adds itself to a static list on awake and removes itself on destroy, loads and
 * plays its sound on start, and destroys its root after disappearTime. GetNearestPickupableItem
 * scans that list for the closest coin whose collider is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropCoin : DropItem {
	public override void OnAwake () {
		base.OnAwake ();
		tag = "DropCoin";
		dropCoins.Add(this);
	}

	void OnDestroy() {
		// Unity calls this method instead of DropItem's, so this base call is what removes the
		// coin from the shared dropItems list.
		base.OnDestroy ();
		dropCoins.Remove(this);
	}

	public float goldRatio;
	public int goldAmount = 0;
	public float disappearTime = 20f;

	public enum RewardType { defaultReward_error, Monster, Box, MonsterEgg }
	public RewardType rewardType = RewardType.defaultReward_error;

	protected override void OnStart() {
		base.OnStart();

		StartCoroutine(PlaySoundCo());

		Destroy(transform.root.gameObject, disappearTime);
	}

	private IEnumerator PlaySoundCo() {
		GoblinHunterOption option = GoblinHunterOption.instance;
		if(string.IsNullOrEmpty(option.dropCoinAudio.audioName))
			yield break;

		// Waits until the asset bundle holding the clip is ready before loading it by name.
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(option.dropCoinAudio.audioName));
		GHGlobal.PlaySound(BundleManager.Load(option.dropCoinAudio.audioName, typeof(AudioClip)) as AudioClip, option.dropCoinAudio.volume, option.dropCoinAudio.pitch, 3, 110, transform.position);
	}

	public static List<DropCoin> dropCoins = new List<DropCoin>();
	public static DropCoin GetNearestPickupableItem(Vector3 fromPosition) {
		DropCoin findCoin = null;

		if(dropCoins.Count == 0)
			return null;

		// When every coin has a disabled collider, this first coin is still returned.
		findCoin = dropCoins[0];
		float nearestDis = float.MaxValue;

		for(int i = 0;i < dropCoins.Count; i++) {
			DropCoin tempCoin = dropCoins[i];

			if(tempCoin.GetComponent<Collider>().enabled == false)
				continue;

			float tempDistance = Vector3.Distance(tempCoin.transform.position, fromPosition);
			if(tempDistance < nearestDis) {
				findCoin = tempCoin;
				nearestDis = tempDistance;
			}
		}
		return findCoin;
	}
}
