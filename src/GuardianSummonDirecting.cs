using UnityEngine;
using System.Collections;

/// <summary>
/// Summon staging after a soul stone summon: shows the summoned guardian's name for
/// directingTime seconds, then closes.
/// </summary>
public class GuardianSummonDirecting : GHSingleton<GuardianSummonDirecting, GuardianSummonDirectingAttribute>
{
	public float directingTime = 2f;

	public void AnimationStart(int guardianID)
	{
		gameObject.SetActive(true);

		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = monsterAttribute == null ? string.Empty : GetLoc.Get(monsterAttribute.Name);

		StopAllCoroutines();
		StartCoroutine(EndCo());
	}

	IEnumerator EndCo()
	{
		yield return new WaitForSeconds(directingTime);
		gameObject.SetActive(false);
	}
}
