/*
 * Adds a status-up shine next to this guardian-book icon when GHGlobal.GuardianParameterList has
 * an entry for guardianID, and opens that guardian's detail view on click. Clicks are ignored
 * while the NewGuardianBook object is inactive.
 */
using UnityEngine;
using System.Collections;
using Data;

public class GuardianBookBoxIcon : MonoBehaviour {

	public int guardianID;
	public GameObject newIcon;
	public int isReady;
	
	IEnumerator Start ()
	{
		// Find returns null when no entry matches guardianID, and then no shine is created.
		GuardianParameter enchantParameter = GHGlobal.GuardianParameterList.Find(delegate(GuardianParameter x) { return x.m_GuardianID == guardianID; });
		if (enchantParameter != null) {
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("guardianIconStatusUPShine"));
			GameObject enchantIcon = TG.Instantiate(BundleManager.Load("guardianIconStatusUPShine") as GameObject, transform.localPosition, Quaternion.identity) as GameObject;  
			enchantIcon.transform.parent = transform.parent;
			// The shine sits at this icon's position plus (30, 32) with z set to 0. For example,
			// an icon at (100, 50) puts the shine at (130, 82).
			enchantIcon.transform.localPosition = new Vector3(transform.localPosition.x + 30, transform.localPosition.y + 32, 0);
			enchantIcon.transform.localScale = transform.localScale;			
			NGUITools.SetLayer(enchantIcon.gameObject, gameObject.layer);
		}
	}

	void OnClick ()
	{
		if (GHSingleton<NewGuardianBook, NewGuardianBookAttribute>.instance.gameObject.activeSelf == false)
			return;
		StartCoroutine(ClickDeley());
		if (newIcon) Destroy(newIcon);
	}

	IEnumerator ClickDeley()
	{
		GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.gameObject.SetActive(true);
		GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.Init();
		yield return null;
		// This coroutine runs on GHGlobal.instance, so it is not stopped if this icon's GameObject
		// is disabled or destroyed.
		GHGlobal.instance.StartCoroutine(GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.SelectGuardianIcon(guardianID));
		GHSingleton<NewGuardianBook, NewGuardianBookAttribute>.instance.IconClickEvent();
	}
}
