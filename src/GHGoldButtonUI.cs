/*
 * Shows the player's gold on an NGUI label and counts up to each new value over half a second,
 * replaying child animations on each refresh that runs. All live instances register in a shared
 * static list, which is released when the last one is destroyed. A click opens the gold purchase
 * window unless the money shop is off or the tutorial is still at an early step.
 */
using System.Collections;
using UnityEngine;

public class GHGoldButtonUI : MonoBehaviour
{
	public static BetterList<GHGoldButtonUI> gHGoldButtonUIs;
	private UILabel uILabel;
	public UISprite cashIcon;
	private Animation[] anis;

	//gold
	private int previousValue = 0; //... 금액차
	private int currentValue = 0; //... 금액차
	private bool ingAnimate = false;
	private float animateTime;
	private float animateEndTime;

	// Use this for initialization
	void Awake()
	{
		if (gHGoldButtonUIs == null)
		{
			gHGoldButtonUIs = new BetterList<GHGoldButtonUI>();
		}

		if (!gHGoldButtonUIs.Contains(this))
		{
			gHGoldButtonUIs.Add(this);
		}

		uILabel = GetComponentInChildren<UILabel>();
		anis = GetComponentsInChildren<Animation>();
	}

	void Start()
	{
		RefreshUI();
	}

	void OnDestroy()
	{
		if (gHGoldButtonUIs != null)
		{
			gHGoldButtonUIs.Remove(this);
			if (gHGoldButtonUIs.size == 0)
			{
				gHGoldButtonUIs.Release();
				gHGoldButtonUIs = null;
			}
		}
	}

	public void RefreshUI()
	{
		if (!this.gameObject.activeInHierarchy)
			return;
		if (GHGlobal.instance && GHGlobal.instance.userInfo == null)
			return;

		foreach (Animation ani in anis)
		{
			if ( ani != null ) 
			{
				ani.Play();
			}
		}

		previousValue = currentValue;
		currentValue = (GHGlobal.instance != null) ? GHGlobal.instance.UserGold : 0;

		animateTime = 0.5f;
		animateEndTime = Time.time + animateTime;

		// Time.time and WaitForSeconds follow the time scale, so at zero the count would never
		// finish; the label is set directly instead.
		if (GHGlobal.TimeScale == 0.0f)
		{
			uILabel.text = string.Format("{0:n0}", currentValue);
		}
		else
		{
			// The running coroutine reads animateEndTime on every pass, so a refresh during a
			// count extends that count rather than starting a second one.
			if (!ingAnimate)
				StartCoroutine(AnimateChangeNumberCo());
		}
	}

	private IEnumerator AnimateChangeNumberCo()
	{
		if (uILabel == null)
			yield break;
		ingAnimate = true;

		while (Time.time < animateEndTime)
		{
			// lerpValue falls from 1 to 0, so previousValue shows first: counting from 1,000 to
			// 2,000 with 0.25 s of 0.5 s left gives 0.5, and the label reads 1,500.
			float lerpValue = (animateEndTime - Time.time) / animateTime;
			if (uILabel)
				uILabel.text = string.Format("{0:n0}", (int)Mathf.Lerp(currentValue, previousValue, lerpValue));

			yield return new WaitForSeconds(0.05f);
		}
		uILabel.text = string.Format("{0:n0}", currentValue);

		ingAnimate = false;

		if (cashIcon != null)
		{
			cashIcon.MakePixelPerfect();
		}
	}

	void OnEnable()
	{
		ingAnimate = false;
		currentValue = 0;
		StopAllCoroutines(); //혹을 모르니 예외처리
		RefreshUI();
	}

	void OnClick()
	{
        if (!GHGlobal.instance.useMoneyShop)
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }

        // 튜토리절 접근은 무시
        if (TutorialProcess.instance != null
			&& TutorialProcess.instance.currentStep.Index < 5800)
		{
			return;
		}

		CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);
	}
}
