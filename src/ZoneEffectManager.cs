/*
 * Runs once on Awake and picks one of five effect groups, A to E, from the boss raid's remaining
 * time. Group A covers time above timeB, B covers timeB down to just above timeC, and so on down
 * to E, which ends above 0. If a group's size equals its spawn count, every effect in it is
 * switched on; otherwise that many distinct random effects are. An empty chosen group, or a
 * remaining time that fits no range, destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneEffectManager : MonoBehaviour {
	
	public int spawnCountA = 0;
	public int timeB = 0;
	public int spawnCountB = 0;
	public int timeC = 0;
	public int spawnCountC = 0;
	public int timeD = 0;
	public int spawnCountD = 0;
	public int timeE = 0;
	public int spawnCountE = 0;
	
	public List<GameObject> EffectGroupA = new List<GameObject>();
	public List<GameObject> EffectGroupB = new List<GameObject>();
	public List<GameObject> EffectGroupC = new List<GameObject>();
	public List<GameObject> EffectGroupD = new List<GameObject>();
	public List<GameObject> EffectGroupE = new List<GameObject>();
	
	List<int> spawnedEffects = new List<int>();

	
	void Awake(){
		
		// Stays 0 when there is no BossRaidWarManager, which reaches the final else and destroys
		// the object.
		int REMAINTIME = 0;
		
		if (BossRaidWarManager.instance != null)
		{
			REMAINTIME = BossRaidWarManager.instance.GetLeftTime();
		}

		int count = 0;
		int itemNumber = 0;



		
		// spawnedEffects holds the indices already picked, so it starts empty before the random
		// draw.
		if (spawnedEffects != null)
		{
			spawnedEffects.Clear();
		}
		// The transform is reset to the world origin with no rotation and unit scale.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		// Thresholds must descend (timeB > timeC > timeD > timeE > 0) for every range to be
		// reachable; for example, timeB 600 and timeC 300 put a remaining 450 in group B.
		if(REMAINTIME > timeB) 
		{
			if(EffectGroupA.Count != 0)
			{
				if(EffectGroupA.Count == spawnCountA)
				{
					// When the group size equals the spawn count, every listed effect is activated
					// in order.
					for(int j = 0; j < spawnCountA; j++)
						EffectGroupA[j].SetActive(true);
				}
				else
				{
					count = EffectGroupA.Count;
					if(count > 0)
					{
						// Draws random indices 0..count−1, rejecting repeats, until spawnCountA
						// distinct effects are active; the loop finishes only if spawnCountA does
						// not exceed the group size.
						while(spawnedEffects.Count < spawnCountA){
							itemNumber = Random.Range (0, count);
							if(spawnedEffects.Contains(itemNumber)) {
								continue;
							}
							spawnedEffects.Add(itemNumber);	
							EffectGroupA[itemNumber].SetActive(true);
						}
					}
					else if(count == 0) EffectGroupA[0].SetActive(true);
				}
			}
			else
			{
				// An empty group for the current time range destroys the whole manager.
				Destroy (gameObject);
			}
		}
		else if(REMAINTIME <= timeB && REMAINTIME > timeC)
		{
			// Group B uses the same pattern as group A, with spawnCountB.
			if(EffectGroupB.Count != 0)
			{
				if(EffectGroupB.Count == spawnCountB)
				{
					for(int j = 0; j < spawnCountB; j++)
						EffectGroupB[j].SetActive(true);
				}
				else
				{
					count = EffectGroupB.Count;
					if(count > 0)
					{
						while(spawnedEffects.Count < spawnCountB){
							itemNumber = Random.Range (0, count);
							if(spawnedEffects.Contains(itemNumber)) {
								continue;
							}
							spawnedEffects.Add(itemNumber);	
							EffectGroupB[itemNumber].SetActive(true);
						}
					}
					else if(count == 0) EffectGroupB[0].SetActive(true);
				}
			}
			else
			{
				Destroy (gameObject);
			}
		}
		else if(REMAINTIME <= timeC && REMAINTIME > timeD)
		{
			// Group C uses the same pattern, with spawnCountC.
			if(EffectGroupC.Count != 0)
			{
				if(EffectGroupC.Count == spawnCountC)
				{
					for(int j = 0; j < spawnCountC; j++)
						EffectGroupC[j].SetActive(true);
				}
				else
				{
					count = EffectGroupC.Count;
					if(count > 0)
					{
						while(spawnedEffects.Count < spawnCountC){
							itemNumber = Random.Range (0, count);
							if(spawnedEffects.Contains(itemNumber)) {
								continue;
							}
							spawnedEffects.Add(itemNumber);	
							EffectGroupC[itemNumber].SetActive(true);
						}
					}
					else if(count == 0) EffectGroupC[0].SetActive(true);
				}
			}
			else
			{
				Destroy (gameObject);
			}
		}
		else if(REMAINTIME <= timeD && REMAINTIME > timeE)
		{
			// Group D uses the same pattern, with spawnCountD.
			if(EffectGroupD.Count != 0)
			{
				if(EffectGroupD.Count == spawnCountD)
				{
					for(int j = 0; j < spawnCountD; j++)
						EffectGroupD[j].SetActive(true);
				}
				else
				{
					count = EffectGroupD.Count;
					if(count > 0)
					{
						while(spawnedEffects.Count < spawnCountD){
							itemNumber = Random.Range (0, count);
							if(spawnedEffects.Contains(itemNumber)) {
								continue;
							}
							spawnedEffects.Add(itemNumber);	
							EffectGroupD[itemNumber].SetActive(true);
						}
					}
					else if(count == 0) EffectGroupD[0].SetActive(true);
				}
			}
			else
			{
				Destroy (gameObject);
			}
		}
		else if(REMAINTIME <= timeE && REMAINTIME > 0)
		{
			// Group E covers the last stretch before the time reaches 0.
			if(EffectGroupE.Count != 0)
			{
				if(EffectGroupE.Count == spawnCountE)
				{
					for(int j = 0; j < spawnCountE; j++)
						EffectGroupE[j].SetActive(true);
				}
				else
				{
					count = EffectGroupE.Count;
					if(count > 0)
					{
						while(spawnedEffects.Count < spawnCountE){
							itemNumber = Random.Range (0, count);
							if(spawnedEffects.Contains(itemNumber)) {
								continue;
							}
							spawnedEffects.Add(itemNumber);	
							EffectGroupE[itemNumber].SetActive(true);
						}
					}
					else if(count == 0) EffectGroupE[0].SetActive(true);
				}
			}
			else
			{
				Destroy (gameObject);
			}
		}
		else
		{
			// Reached when no range matches, such as a remaining time of 0 or less.
			Destroy (gameObject);
		}
	}
	
}
