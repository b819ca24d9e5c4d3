using UnityEngine;
using System.Collections.Generic;
using Client;

/// <summary>
/// The arena cost of a line-up (the summed NeedPopulation of its guardians against the league
/// cost of the user's maximum level), the scale tween with an end scale and a callback, and a
/// guardian box from a box info.
/// </summary>
public partial class GHGlobal : MonoBehaviour {
	/// <summary>
	/// NeedPopulation summed over the guardians with these eids; 0 and unknown eids add nothing.
	/// </summary>
	public static int GetSumCost(long[] guardianEids) {
		int sumCost = 0;
		for (int i = 0; i < guardianEids.Length; i++) {
			if (guardianEids[i] == 0L) {
				continue;
			}
			GuardianInfo guardianInfo = instance.guardianInfoMap.GetByUID(guardianEids[i]);
			if (guardianInfo != null) {
				sumCost += guardianInfo.monsterAttribute.NeedPopulation;
			}
		}
		return sumCost;
	}

	/// <summary>
	/// The league cost allowed at the user's maximum level.
	/// </summary>
	public static int GetLeagueCost() {
		return GlobalData.instance.costAttributeMap[instance.userInfo.MaxLevel].LeagueCost;
	}

	/// <summary>
	/// UIScaleTween that ends at scale and then calls onComplete (when given). Before the stage
	/// has started there is no tween and onComplete is called at once.
	/// </summary>
	static public void UIScaleTween(GameObject go, System.Action onComplete, Vector3 scale) {
		if (StagePropertie.instance == null || !StagePropertie.instance.StageStart) {
			if (onComplete != null)
				onComplete();
			return;
		}
		go.transform.localScale = scale * 0.9f;
		iTween.ScaleTo(go, scale, 0.5f, true);
		if (onComplete != null)
			instance.StartCoroutine(InvokeAfter(onComplete, 0.5f));
	}

	static public void UIScaleTween(GameObject go, System.Action onComplete) {
		UIScaleTween(go, onComplete, Vector3.one);
	}

	/// <summary>
	/// A guardian box made by the box factory from boxInfo (its ItemEID, click callback and
	/// scroll settings), under the parent.
	/// </summary>
	public GameObject CreateGuardianBoxGeneral(Transform _parentTranform, Boxinterface.BoxBasicInfo boxInfo) {
		return BoxFctoryManager.instance.CreateGuardianBox_General(boxInfo, _parentTranform).gameObject;
	}
}
