/*
 * Builds the ranking list for this menu: Awake stores the static instance and clones one template
 * RankingItemDetailBox into a fixed pool of rows stacked downward under the template's parent, and
 * may mark a tutorial condition complete. Start waits until login data is loaded, then moves the
 * list and its camera onto a map anchor. The static instance is cleared again when the object is
 * destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuAttackCastle : MonoBehaviour {
	public static MenuAttackCastle instance;
	const int MaxTopRankingCount = 50;
	public RankingItemDetailBox listRankingItemBox;
	public RankingItemDetailBox myRankingItemBox;
	/// <summary>
	/// Slot 0 holds the template itself; slots 1 to 49 are filled with clones in Awake.
	/// </summary>
	RankingItemDetailBox[] listRankingItemBoxs = new RankingItemDetailBox[MaxTopRankingCount];

	Transform topLeft;
	Transform viewCamera;
	Transform itemListParent;

	void Awake() {
		MenuAttackCastle.instance = this;
		itemListParent = listRankingItemBox.transform.parent;
		viewCamera = GameObject.Find("ItemListUI/Camera").transform;
		Transform panelTrans = GameObject.Find("MatchUI/Camera/Panel/RightAnchor").transform;
		topLeft = panelTrans.Find("MapArea/LeftTop");
		
		Vector3 itemListPos = listRankingItemBox.transform.localPosition;
		// Each clone sits 105 units below the previous one, so row 49 ends 5145 units below the
		// template.
		float addYPos = -105f;
		listRankingItemBoxs[0] = listRankingItemBox;
		for(int i=1; i < MaxTopRankingCount; i++) {			
			GameObject newRankingItem = TG.Instantiate(listRankingItemBox.gameObject) as GameObject;
			listRankingItemBoxs[i] = newRankingItem.GetComponent<RankingItemDetailBox>();
			listRankingItemBoxs[i].transform.parent = itemListParent;
			itemListPos.y += addYPos;
			listRankingItemBoxs[i].transform.localScale = Vector3.one;
			listRankingItemBoxs[i].transform.localPosition = itemListPos;
			listRankingItemBoxs[i].name = i.ToString();
		}

		if(TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 6700) {
			TutorialProcess.instance.CompleteCondition = true;
		}
	}

	IEnumerator Start() {
		while(GHGlobal.instance.initLoginData == false) {
			yield return null;
		}

		itemListParent.transform.position = topLeft.position;
		viewCamera.transform.position = topLeft.position;
		// The offset is added in local space after the camera is snapped to the anchor's world
		// position.
		viewCamera.transform.localPosition += new Vector3(140f,40f,0f);
	}
	
	void ClearRankingListData() {
		for(int i=1; i < MaxTopRankingCount; i++) {
			listRankingItemBoxs[i].ClearData();
		}
	}

	void OnDestroy() {
		MenuAttackCastle.instance = null;
	}
}
