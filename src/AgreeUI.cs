/*
 * Shows the terms screen, active from the start, under the terms UI anchor. Its buttons open the
 * service and privacy terms pages in a web view. Closing sets TitleScene.termsAgreeComplete and
 * then hides the screen.
 */
using UnityEngine;

public class AgreeUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return "TermsUIPrefab/Camera/Panel/MiddleAnchor"; }
    }
    public override string PrefabName
    {
        get { return "AgreeUI"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0, 0, -718.4842f); }
    }

    public override bool InitActiveState
    {
        get { return true; }
    }
}

public class AgreeUI : GHSingleton<AgreeUI, AgreeUIAttribute>
{
    public static void ShowKrServiceAgree()
    {
        EtceteraUtil.ShowWebView("http://cdn.example/resource/ETC/terms_service.html");
    }
    public static void ShowKrPrivateAgree()
    {
        EtceteraUtil.ShowWebView("http://cdn.example/resource/ETC/terms_private.html");
    }

    void MessageGoKrService()
    {
        ShowKrServiceAgree();
    }
    void MessageGoKrPrivate()
    {
        ShowKrPrivateAgree();
    }
    /// <summary>
    /// Closing counts as agreement: the flag is set before the screen hides.
    /// </summary>
    void MessageClose()
    {
        TitleScene.termsAgreeComplete = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty; the screen needs no setup beyond its prefab.
    /// </summary>
    internal void Init()
    {
    }
}
