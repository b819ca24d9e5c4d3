/*
 * Base for singleton main UI panels that opens and closes them under option flags. UIOpen stores
 * the options and a close callback before activating the object, so OnEnable can register an entry
 * on the global UI closer stack. OnDisable removes that entry by instance ID. UIClose runs only
 * when the subclass's Clear returns true; it then unloads bundles and unused assets, stops
 * coroutines and hides the panel.
 */
using UnityEngine;

public abstract class BasicMainUI<T, T2> : GHSingleton<T, T2>
    where T : MonoBehaviour
    where T2 : GHSingletonAttribute, new()
{
    [System.Flags]
    protected enum OPTION
    {
        NoOption = 0,
        UITween = 1,
        UICloser = (1 << 1),

        /// <summary>
        /// int.MaxValue sets every non-sign bit, so every option tests as set.
        /// </summary>
        ALLOption = int.MaxValue,
    }

    //기본 함수
    //메모리 초기화 함수
    protected abstract bool Clear();
    protected BasicMainUI<T,T2>.OPTION UIOption { get; set; }

    GHGlobal.ReturnVoidFn _CloseFn;

    protected bool OptionCheck(OPTION checkOption)
    {
        // True when any bit of checkOption is set: UIOption 3 checked with UICloser gives 3 & 2 =
        // 2.
        if ((UIOption & checkOption) != 0)
        {
            return true;
        }

        return false;
    }

    protected void AddOption(OPTION addOption)
    {
        UIOption |= addOption;
    }

    protected void DelOption(OPTION DelOption)
    {
        UIOption &= ~DelOption;
    }

    protected void NoOption()
    {
        UIOption = OPTION.NoOption;
    }

    protected void AllOption()
    {
        UIOption = OPTION.ALLOption;
    }

    public void UIClose()
    {
        if (!Clear())
        {
            return;
        }

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("메모리 초기화");
        }
        BundleManager.UnLoadBundles();
        Resources.UnloadUnusedAssets();
        StopAllCoroutines();
        AllDestroyBox();
        gameObject.SetActive(false);
    }

    protected void UIOpen(OPTION uiOption = OPTION.UICloser, GHGlobal.ReturnVoidFn cbClose = null)
    {
        UIOption = uiOption;
        // Must be set before SetActive(true), because OnEnable hides the object again when no
        // close callback exists.
        _CloseFn = cbClose == null ? new GHGlobal.ReturnVoidFn(UIClose) : cbClose;

        gameObject.SetActive(true);

        if (OptionCheck(OPTION.UITween))
        {
            GHGlobal.UIScaleTween(gameObject);
        }
    }

    void OnEnable()
    {
        // Before the stage starts, enabling registers nothing and leaves the object active.
        if (!StagePropertie.instance.StageStart)
        {
            return;
        }

        if (_CloseFn == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!OptionCheck(OPTION.UICloser)) return;

        GHGlobal.UICloser _uicloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _uicloser.closeFn = _CloseFn;
        _uicloser.tr = transform;

        GHGlobal.PushUiCloserStack(_uicloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
}
