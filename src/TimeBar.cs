/*
 * Spawns a fill bar above this object on Start and drains it from full to empty over overallTime
 * seconds, then destroys the bar. The bar is placed at GetEffectPos plus offSetPoint and parented
 * to this transform.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 패턴관련 타임 바 
/// </summary>
public class TimeBar : MonoBehaviour
{
	public float overallTime;
	public Vector3 offSetPoint;

	private UIFilledSprite barMesh;
	private GameObject barObject;

	// Use this for initialization
	void Start()
	{
		SettingPrefabCo();
	}

	/// <summary>
	/// 이펙트 나오는 곳의 포지션 확인
	/// </summary>
	/// <returns></returns>
	public Vector3 GetEffectPos()
	{
		Vector3 absPos = transform.position;
		// Raises the point by the object's local y scale; for example, a scale of 2 puts it 2
		// units above the pivot.
		absPos.y += transform.localScale.y;

		return absPos;
	}

	private void SettingPrefabCo()
	{
		string boundleAssetsName = "TimeBarHP";

		barObject = (GameObject)BundleManager.InstantiateObject(boundleAssetsName);
		barObject.transform.position = GetEffectPos() + offSetPoint;
		barObject.transform.parent = transform;
		barMesh = barObject.GetComponentInChildren<UIFilledSprite>();

		StartCoroutine(PlayBar());
	}

	private IEnumerator PlayBar()
	{
		float tempfillAmount = 0;
		float remainTime = 0;
		float maxTime = 0;

		remainTime = overallTime;
		maxTime = overallTime;

		// With overallTime 0 the fill stays at 0 and the loop is skipped, so the bar is destroyed
		// at once. With overallTime 2, the fill is 0.75 after 0.5 seconds.
		if (remainTime != 0 && maxTime != 0)
		{
			tempfillAmount = remainTime / maxTime;
		}

		barMesh.fillAmount = tempfillAmount;

		while (tempfillAmount > 0 && remainTime > 0)
		{
			remainTime -= Time.deltaTime;
			tempfillAmount = remainTime / maxTime;

			barMesh.fillAmount = tempfillAmount;

			yield return null;
		}

		BarDestroy();
	}

	public void BarDestroy()
	{
		if (barObject != null)
		{
			Destroy(barObject.gameObject);
		}
	}
}
