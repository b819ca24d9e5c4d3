/*
 * Shows a popup with the user's bought and free crystal counts. While the popup is active it sits
 * on the global UI-closer stack, whose close callback hides it. OnEnable pushes the closer entry
 * and OnDisable removes it.
 */
using UnityEngine;

public class BuyInfoAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "BuyInfo"; } }
    public override MessageVector3 LocalPosition { get { return new Vector3(0.00002306851f, 9.536743e-07f, -718.4842f); } }
}

public class BuyInfo : GHSingleton<BuyInfo, BuyInfoAttribute>
{
	public void Init()
	{
        StagePropertie.RegisteUnload(this, false);

		TextMesh tInfo = transform.Find("Info/TextBuyInfo").GetComponent<TextMesh>();

        // Builds two lines of text, each made of a localized label, a crystal count and a
        // localized unit suffix.
        tInfo.text = string.Format("{0} {1}{2}\n{3} {4}{5}", GetLoc.Get("크리스탈 구입분"), GHGlobal.instance.userInfo.CashCrystal, GetLoc.Get("개"),
                                                            GetLoc.Get("크리스탈 무료배분분"), GHGlobal.instance.userInfo.FreeCrystal, GetLoc.Get("개"));		
	}
	
	void MessageConfirm()
	{
		// Deactivating the object fires OnDisable, which removes the closer entry that OnEnable
		// pushed.
		gameObject.SetActive(false);
	}

    void OnEnable()
    {
        // The closer is keyed by this object's instance ID, so OnDisable can remove exactly this
        // entry.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = (GHGlobal.ReturnVoidFn)MessageConfirm;
        uiCloser.tr = transform;

        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
}
