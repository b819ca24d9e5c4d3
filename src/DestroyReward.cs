/*
 * Serializable item prefab with its drop chance, rolled on destruction.
 */
using UnityEngine;


[System.Serializable]
public class DestroyReward {

	public GameObject item;
	public float ratio;
}
