/*
 * A singleton popup that shows a guide text in a TextMesh. ExplanationWindowAttribute gives its
 * GHSingleton base the parent path, prefab name and local position. Init sets the text. While
 * enabled, the window sits on GHGlobal's closer stack so it can be closed through MessageClose.
 */
using UnityEngine;

public class ExplanationWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }
    public override string PrefabName
    {
        get
        {
            return "ExplanationWindow";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, -1000f);
        }
    }
}

public class ExplanationWindow : GHSingleton<ExplanationWindow, ExplanationWindowAttribute>
{
    TextMesh guideText;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // The closer is keyed by this object's instance ID, the same ID OnDisable uses to remove
        // it, so deactivating in MessageClose also takes it off the stack.
        GHGlobal.UICloser newCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        newCloser.closeFn = MessageClose;
        newCloser.tr = transform;
        GHGlobal.PushUiCloserStack(newCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Init(string showText)
    {
        guideText = transform.FindChild("GuideText").GetComponent<TextMesh>();
        guideText.text = showText;

        UITexture box = transform.FindChild("Texture").GetComponent<UITexture>();
        box.shader = StagePropertie.AlphaTest;
        StagePropertie.RegisteUnload(this);
    }

    void MessageClose()
    {
        Debug.Log("ExplanationWindow close");
        gameObject.SetActive(false);
    }
}
