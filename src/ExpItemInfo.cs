/*
 * Shows a popup for the active experience item while its top-menu button is held. Start finds the
 * popup and its labels under MenuBtnTopUI and adds two GHButtonMessage components: press calls
 * MessageShowExpItemInfo and release calls MessageHideExpItemInfo. Showing fills in the item's
 * name and text from its attributes and starts a coroutine that counts down to the item's end
 * time.
 */
using UnityEngine;
using System.Collections;

public class ExpItemInfo : MonoBehaviour 
{
    //menu top 경험치 아이템 버튼
	private GameObject expItemInfo;
    private UILabel titleLabel;
    private UILabel textLabel;
    private UILabel timeLabel;

    GlobalData.NormalItemAttribute itemAttribute;

    private void SettingPrefab()
    {
        //Main Top 경험치 아이템 얻기
        expItemInfo = MenuBtnTopUI.instance.transform.FindChild("Camera/Panel/TopAnchor/BtnExpItem/ExpItemPopupWindow").gameObject;

        titleLabel = expItemInfo.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        textLabel = expItemInfo.transform.FindChild("TextLabel").GetComponent<UILabel>();
        timeLabel = expItemInfo.transform.FindChild("TimeLabel").GetComponent<UILabel>();

        GHButtonMessage btnExpItemShow = this.gameObject.AddComponent<GHButtonMessage>();
        btnExpItemShow.target = this.gameObject;
        btnExpItemShow.functionName = "MessageShowExpItemInfo";
        btnExpItemShow.trigger = UIButtonMessage.Trigger.OnPress;

        GHButtonMessage btnExpItemHide = this.gameObject.AddComponent<GHButtonMessage>();
        btnExpItemHide.target = this.gameObject;
        btnExpItemHide.functionName = "MessageHideExpItemInfo";
        btnExpItemHide.trigger = UIButtonMessage.Trigger.OnRelease;
    }

    void Start()
    {
        SettingPrefab();
        expItemInfo.SetActive(false);
    }

    private void MessageShowExpItemInfo()
    {
        StartCoroutine(ShowExpItemInfo());

        if(expItemInfo.activeInHierarchy == false)
		{
			expItemInfo.SetActive(true);
		}

		// The active item key in the user info selects the attribute entry, so GlobalData's
		// itemAttributesMap must hold that key.
		int itemKindKey = GHGlobal.instance.userInfo.isActiveExpItem;
		itemAttribute = GlobalData.instance.itemAttributesMap[itemKindKey];

		titleLabel.text = GetLoc.Get(itemAttribute.Name);
		textLabel.text = GetLoc.Get(itemAttribute.Explanation);
    }

    private void MessageHideExpItemInfo()
    {
        if (expItemInfo.activeInHierarchy == true)
        {
            expItemInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the remaining time every second until the end time passes, then hides the popup.
    /// Only the Hours, Minutes and Seconds of the span are shown, so 1 day 2 hours 5 minutes
    /// displays as 2 hours 5 minutes. An already expired item skips the loop and is hidden at once.
    /// </summary>
    IEnumerator ShowExpItemInfo()
    {
        print("사용중인 경험치 아이템정보 보기");
        System.DateTime dtEnd = GHGlobal.instance.userInfo.isActiveExpItemTime;
        System.TimeSpan span = dtEnd - GHGlobal.GetCurrentRealDateTime();
        expItemInfo.SetActive(true);
        
        while(span.TotalMilliseconds > 0)
        {
            span = dtEnd - GHGlobal.GetCurrentRealDateTime();
            timeLabel.text = string.Format(GetLoc.Get("_남은시간"), span.Hours, span.Minutes, span.Seconds);
            yield return new WaitForSeconds(1f);
        }

        if(expItemInfo.activeInHierarchy == true)
        {
            expItemInfo.SetActive(false);
        }
	}

}
