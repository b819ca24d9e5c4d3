/*
 * Places a sell-result confirmation popup and runs it as a singleton. ShowConfirm registers the
 * window for unload, looks up its labels and icon once, fills them from the given strings and
 * stores an optional callback. MessageConfirm runs that callback and hides the window. It is also
 * the closer pushed onto the global stack while enabled, so closing through the stack confirms
 * rather than cancels.
 */
using UnityEngine;

public class SellResultConfirmAttribute : GHSingletonAttribute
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
            return "SellResultConfirm";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, -1000.2f);
        }
    }

}

public class SellResultConfirm : GHSingleton<SellResultConfirm, SellResultConfirmAttribute>
{
    TextMesh m_lblTitle;
    TextMesh m_lblMain;
    TextMesh m_GetGoods;
    UILabel m_lblResultGoods;

    UISprite m_ResultIcon;

    public delegate void ExcuteFn();
    public ExcuteFn m_ExcuteFunction;

    bool IsSettingPrefabs;

    void OnEnable()
    {
        GHGlobal.UICloser stackPack = new GHGlobal.UICloser(gameObject.GetInstanceID());
        stackPack.closeFn = MessageConfirm;
        stackPack.tr = transform;
        GHGlobal.PushUiCloserStack(stackPack);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Child lookups run once, guarded by IsSettingPrefabs. Each path must exist in the prefab,
    /// since FindChild returning null makes the GetComponent call throw.
    /// </summary>
    void SettingPrefabs()
    {
        if (!IsSettingPrefabs)
        {
            m_lblTitle = transform.FindChild("lblTitleText").GetComponent<TextMesh>();
            m_lblMain = transform.FindChild("MainInfo/lblMainText").GetComponent<TextMesh>();
            m_GetGoods = transform.FindChild("MainInfo/GoodsInfo/lblGetGoods").GetComponent<TextMesh>();
            m_lblResultGoods = transform.FindChild("MainInfo/GoodsInfo/lblResultGoods").GetComponent<UILabel>();
            m_ResultIcon = transform.FindChild("MainInfo/GoodsInfo/GoodsIcon").GetComponent<UISprite>();

            IsSettingPrefabs = true;
        }
    }

    /// <summary>
    /// Only sets content and the callback. It does not enable the window itself.
    /// </summary>
    public void ShowConfirm(ExcuteFn excuteFn, string _lblTitleText, string _lblMainText, string _lblGetGoods, string _lblResultGoods, string _ResultIcon)
    {
        StagePropertie.RegisteUnload(this, false);
        SettingPrefabs();

        // Both branches store excuteFn as given, so passing null clears a callback left from an
        // earlier show.
        if (excuteFn != null)
        {
            m_ExcuteFunction = excuteFn;
        }
        else
        {
            m_ExcuteFunction = null;
        }
        
        m_lblTitle.text = _lblTitleText;
        m_lblMain.text= _lblMainText;
        m_lblResultGoods.text = _lblResultGoods;
        m_GetGoods.text = _lblGetGoods;
        m_ResultIcon.spriteName = _ResultIcon;
    }

    void MessageConfirm()
    {
        // The callback runs before the window is hidden, so it still sees the window active.
        if (m_ExcuteFunction != null)
        {
            m_ExcuteFunction();
        }
        gameObject.SetActive(false);
    }
}
