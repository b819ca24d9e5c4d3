/*
 * Shows the user's crystal count on a button and animates the label counting from the old total to
 * the new one. Each instance adds itself to a shared static list in Awake and leaves it in
 * OnDestroy; the list is released and nulled once empty. RefreshUI reads the count from GHGlobal
 * and plays the child animations. It then either sets the label at once when the time scale is
 * zero, or starts a coroutine that interpolates over half a second.
 */
using UnityEngine;
using System.Collections;

public class GHCrystalButtonUI : MonoBehaviour {
    public static BetterList<GHCrystalButtonUI> gHCrystalButtonUIs;
    public UISprite cashIcon;
    UILabel uILabel;
    UnityEngine.Animation[] anis;
    int previousValue;
    int currentValue;
    bool ingAnimate;
    float animateTime;
    float animateEndTime;

    void Awake()
    {
        if (gHCrystalButtonUIs == null)
        {
            gHCrystalButtonUIs = new BetterList<GHCrystalButtonUI>();
        }

        if (!gHCrystalButtonUIs.Contains(this))
        {
            gHCrystalButtonUIs.Add(this);
        }
        uILabel = GetComponentInChildren<UILabel>();
        anis = GetComponentsInChildren<UnityEngine.Animation>();
    }

    void OnDestroy()
    {
        if (gHCrystalButtonUIs != null)
        {
            gHCrystalButtonUIs.Remove(this);
            if(gHCrystalButtonUIs.size == 0)
            {
                gHCrystalButtonUIs.Release();
                gHCrystalButtonUIs = null;
            }
        }
    }

	void Start () {
        RefreshUI();
	}
	
    public void RefreshUI()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (GHGlobal.instance && GHGlobal.instance.userInfo == null)
            return;
        foreach(UnityEngine.Animation ani in anis)
        {
            if(ani != null)
                ani.Play();
        }

        // The last shown total becomes the animation's start value before the new total is read.
        previousValue = currentValue;
        currentValue = (!GHGlobal.instance ? 0 : GHGlobal.instance.UserCrystal);
        animateTime = 0.5f;
        animateEndTime = Time.time + animateTime;
        if (GHGlobal.TimeScale == 0)
        {
            uILabel.text = string.Format("{0:n0}", currentValue);
        }
        else if (!ingAnimate)
        {
            StartCoroutine(AnimateChangeNumberCo());
        }
    }

    IEnumerator AnimateChangeNumberCo()
    {
        if(uILabel == null)
        {
            yield break;
        }
        ingAnimate = true;
        while (Time.time < animateEndTime)
        {
            // This runs from 1 down to 0. For example, going from 100 to 200, at the halfway point
            // it is 0.5 and the label shows 150.
            float lerpValue = (animateEndTime - Time.time) / animateTime;
            if(uILabel)
                uILabel.text = string.Format("{0:n0}", (int)Mathf.Lerp(currentValue, previousValue, lerpValue));
            yield return new WaitForSeconds(0.05f);
        }
        uILabel.text = string.Format("{0:n0}", currentValue);
        ingAnimate = false;
        if(cashIcon != null)
        {
            cashIcon.MakePixelPerfect();
        }
    }

    void OnEnable()
    {
        // Disabling the object stops its coroutines without clearing ingAnimate, so the flag is
        // reset here. With currentValue zeroed, the next refresh counts up from 0.
        ingAnimate = false;
        currentValue = 0;
        StopAllCoroutines();
        RefreshUI();
    }

    void OnClick()
    {
        if (!GHGlobal.instance.useMoneyShop)
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }
        if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index < 5800)
            return;
        CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL);
    }
}
