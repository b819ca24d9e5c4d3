/*
 * Shows a timed popup for an obtained guardian. Init finds the child objects once.
 * ShowGuardianAlert then fills in the text and icon, shows the popup for 2.5 s, slides it up and
 * hides it. InitInstance must run first, because it records the resting position that each showing
 * starts from.
 */
using System.Collections;
using UnityEngine;

public class NewGuardianAlert : MonoBehaviour
{
	public static NewGuardianAlert instance;

	private TextMesh alertText;

	private GameObject newIcon;

	private UISprite[] gradeStars = new UISprite[7];

	private UITexture guardianIcon;

	private Vector3 originalPosition;

	private GameObject Sub_Enc;

	private GameObject Sub_Evo;

	private bool initPrefab;

	public void InitInstance()
	{
		instance = this;
		// Every showing ends with a relative upward move, so each showing restores this stored
		// position first.
		originalPosition = base.transform.localPosition;
	}

	private void OnEnable()
	{
		GHGlobal.UIScaleTween(base.gameObject);
	}

	private void Destroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		GHGlobal.Release(guardianIcon);
	}

	public void SceneStart()
	{
		newIcon.SetActive(false);
		Sub_Enc.SetActive(false);
		Sub_Evo.SetActive(false);
	}

	public void Init(string guardianName, string guardianIconName, int starGarde, bool isNew, int nKind)
	{
		// A new callback is added on every Init call; each one hides the popup when the stage
		// unloads.
		StagePropertie.OnUnLoadExcuteOnlyOnce.Add(delegate
		{
			base.gameObject.SetActive(false);
		});
		// Child lookups run only once. Sub_Enc and Sub_Evo stay null when those children are
		// absent.
		if (!initPrefab)
		{
			alertText = base.transform.FindChild("AlertText").GetComponent<TextMesh>();
			newIcon = base.transform.FindChild("IconNew").gameObject;
			if (base.transform.FindChild("Sub_Enc") != null)
			{
				Sub_Enc = base.transform.FindChild("Sub_Enc").gameObject;
			}
			if (base.transform.FindChild("Sub_Evo") != null)
			{
				Sub_Evo = base.transform.FindChild("Sub_Evo").gameObject;
			}
			guardianIcon = base.transform.FindChild("GuardianIcon").GetComponent<UITexture>();
			SceneStart();
			initPrefab = true;
		}
		// All seven stars, StarGrade/Star1 to Star7, are looked up and hidden on every call.
		for (int i = 0; i < 7; i++)
		{
			gradeStars[i] = base.transform.FindChild(string.Format("StarGrade/Star{0}", new object[1]{i+1})).GetComponent<UISprite>();
			gradeStars[i].gameObject.SetActive(false);
		}
		StagePropertie.RegisteUnload(this, false, null);
		StartCoroutine(ShowGuardianAlert(guardianName, guardianIconName, starGarde, isNew, nKind));
	}

	private IEnumerator ShowGuardianAlert(string guardianName, string guardianIconName, int starGarde, bool isNew, int nKind)
	{
		base.transform.localPosition = originalPosition;
		alertText.text = string.Format(GetLoc.Get("NewGuardianAlert_가디언획득"), GetLoc.Get(guardianName));
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianIconName));
		guardianIcon.mainTexture = TG.GetIcon(guardianIconName);
		guardianIcon.shader = StagePropertie.AlphaTest;
		// nKind 1 shows Sub_Enc, 2 shows Sub_Evo and 0 hides both; any other value leaves them
		// unchanged.
		switch (nKind)
		{
		case 0:
			Sub_Enc.SetActive(false);
			Sub_Evo.SetActive(false);
			break;
		case 1:
			Sub_Enc.SetActive(true);
			Sub_Evo.SetActive(false);
			break;
		case 2:
			Sub_Enc.SetActive(false);
			Sub_Evo.SetActive(true);
			break;
		}
		newIcon.SetActive(isNew);
		yield return new WaitForSeconds(2.5f);
		// Moves the popup up one unit in local space over 0.4 s, matching the wait before it is
		// hidden.
		iTween.MoveAdd(base.gameObject, new Vector3(0f, 1f, 0f), 0.4f, true);
		yield return new WaitForSeconds(0.4f);
		base.gameObject.SetActive(false);
	}

	private void SetStarGrade(int starGrade)
	{
		for (int i = 0; i < gradeStars.Length; i++)
		{
			// Stars below starGrade are lit. With starGrade 3, stars 0 to 2 are on and stars 3 to
			// 6 are off.
			gradeStars[i].spriteName = ((i >= starGrade) ? "iconStarOffForGrade" : "iconStarForGrade");
		}
	}
}
