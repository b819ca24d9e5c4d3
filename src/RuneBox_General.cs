/*
 * Displays one rune inside a generic box slot. Init looks up the rune's attribute record in the
 * global rune table by class id, hides the black overlay and passes the box basic info to
 * InitComplete with the rune box type. Child object lookups happen once. The icon and background
 * textures are created on demand when UI setup starts, then filled from the bundle icon and the
 * grade-1 background.
 */
using UnityEngine;

public class RuneBox_General : Boxinterface
{
    private GameObject m_UI;
    private UITexture m_RuneIcon = null, m_RuneBG = null;
    private UISprite m_Black;
    private UISprite m_SelectMark;

    private bool IsSettingPrefabs = false;

    public DATA_RUNE_INFO m_RuneInfo { get; private set; }
    public GlobalData.RuneInfoAttribute m_RuneAttribute { get; private set; }

    private void SettingPrefabs()
    {
        if (!IsSettingPrefabs)
        {
            m_UI = transform.FindChild("UI").gameObject;
            m_Black = transform.FindChild("UI/Black").GetComponent<UISprite>();
            m_SelectMark = transform.FindChild("UI/SelectedMark").GetComponent<UISprite>();

            IsSettingPrefabs = true;
        }
    }

    /// <summary>
    /// Builds a level-1 rune record from the box's item ids and hands it to Init, so it returns
    /// false whenever that class id has no attribute entry.
    /// </summary>
    public bool Defalutinit(Boxinterface.BoxBasicInfo _boxInfo)
    {
        DATA_RUNE_INFO pInfo = new DATA_RUNE_INFO(_boxInfo.ItemEID , _boxInfo.ItemCID , 1);

        return Init(pInfo, _boxInfo);
    }

    public bool Init(DATA_RUNE_INFO _reunInfo,Boxinterface.BoxBasicInfo _boxInfo)
    {
        SettingPrefabs();

        m_RuneInfo = _reunInfo;

        // On a missing class id the method returns before InitComplete, with m_RuneInfo already
        // set but the box not completed.
        if (GlobalData.instance.runeInfoAttributeMap.ContainsKey(_reunInfo.cid))
            m_RuneAttribute = GlobalData.instance.runeInfoAttributeMap[_reunInfo.cid];
        else
            return false;

        m_Black.enabled = false;

        InitComplete(_boxInfo, BoxType.eRune);
        return true;
    }

    protected override void UISettingStart()
    {
        // The UITexture components are added only while the fields are null, so repeated setup
        // reuses them instead of stacking duplicates.
        if (m_RuneIcon == null)
            m_RuneIcon = transform.FindChild("UI/RuneIcon").gameObject.AddComponent<UITexture>();
        if (m_RuneBG == null)
            m_RuneBG = transform.FindChild("UI/RuneIconBG").gameObject.AddComponent<UITexture>();

        // The icon load runs as a coroutine on BundleManager rather than on this component, so the
        // icon may appear after this method returns.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_RuneIcon, m_RuneAttribute.IconIndex, StagePropertie.AlphaTest, false));

        m_RuneBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);

    }

    protected override void ShowUI(bool _isShow)
    {
        if (m_UI)
            m_UI.SetActive(_isShow);
    }

    public override void SetSelectMark(bool isActive)
    {
        if (m_SelectMark)
            m_SelectMark.gameObject.SetActive(isActive);
    }
    public override bool IsSelectMark()
    {
        if (m_SelectMark)
            return m_SelectMark.gameObject.activeInHierarchy;
        else
            return false;
    }
}
