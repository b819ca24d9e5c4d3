/*
 * Stores per-point box settings with no behaviour of its own; ItemBoxDropPointList reads each
 * point and copies many of its values into the ItemBox it spawns there.
 */
using UnityEngine;

/*
	상자 프랍을 배치하기위함.
*/

public class ItemBoxDropPoint : MonoBehaviour {

	public float attackedMoveDistance = 0.1f;

	public float HP  = 100f;

	public GameObject destroyEffect;

	public int dropItemMinCount = 2;

	public int dropItemMaxCount = 10;

	public float dropItemRatio = 0.1f;

	public float dropItemRange = 2f;
	
	public float regenTime = 1f;
	
	public float luckyRatio = 1f;

	public GameObject unluckilyObject;


	public int dropCoinCount;

	public int dropHpPotionCount;

	public int dropMpPotionCount;

	public GameObject destroyReward;
	public DestroyReward[] destroyRewardMulti;
}
