/*
 * Places the license information popup and handles how it opens and closes. The attribute supplies
 * the parent anchor path, the prefab name and the local position, and the popup registers a closer
 * on enable that hides it.
 */
using UnityEngine;

public class LicenseInfoAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "LicenseInfo";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0.0001176596f, 0.0000000000f, -91.8592f);
        }
    }
}

public class LicenseInfo : GHSingleton<LicenseInfo, LicenseInfoAttribute>
{
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // Pushed on enable and removed on disable under the same instance ID, so the closer only
        // exists while the popup is shown.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Init()
    {
        StagePropertie.RegisteUnload(this);
    }

    private void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
