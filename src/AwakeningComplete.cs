/*
 * Plays an awakening success effect and then shows the result panel. Init opens the UI, hides the
 * guardian trigger button if that menu exists, caches the widgets, and brings the 3D view camera
 * to the front at depth 10. PlayEffectAnimation then blocks input, spawns the effect on the
 * camera's layer, and waits three seconds before SetUI fills in the icon and texts, shows the
 * panel and allows closing. Clear refuses to close until then. After that it restores the camera
 * depth, refreshes the guardian list and shows the trigger button again.
 */
using UnityEngine;
using System.Collections;


public class AwakeningCompleteAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }

    public override string PrefabName { get { return "AwakeningComplete"; } }

    #region 내용입니다.
    /// <summary>
    /// The z of 1000 pushes the window far back along its parent's z axis.
    /// </summary>
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(0f, 0.0001591444f, 1000f); } }     
    #endregion
}

public class AwakeningComplete : BasicMainUI<AwakeningComplete, AwakeningCompleteAttribute>
{
    private Camera m_ui3dViewCamera;
    /// <summary>
    /// Holds the camera depth from before Init so that Clear can put it back.
    /// </summary>
    private float m_ui3dViewCameraOriDepth;

    private GameObject m_UIObj;

    private UITexture m_AwakeningIcon;
    private TextMesh m_GuideText;
    private TextMesh m_SkillTitle;
    private TextMesh m_SkillText;


    private GameObject _NoClickObject;

    private Client.GuardianInfo nowGuardianInfo;
    private GlobalData.AwakeningValue awakeningValue;

    private GameObject AwakeningEffect;

    /// <summary>
    /// Stays false while the effect is playing, and Clear returns false until SetUI sets it.
    /// </summary>
    private bool isAbleClose = false;

    private void SettingPrefabs()
    {
        _NoClickObject = this.transform.transform.FindChild("NoClickObject").gameObject;

        // The camera is found by scene path each time Init runs.
        m_ui3dViewCamera = GameObject.Find("UI3dView/Camera").GetComponent<Camera>();

        m_UIObj = transform.FindChild("UI").gameObject;
        m_AwakeningIcon = m_UIObj.transform.FindChild("AwakeningIcon").GetComponent<UITexture>();
        m_GuideText = m_UIObj.transform.FindChild("GuideText").GetComponent<TextMesh>();
        m_SkillTitle = m_UIObj.transform.FindChild("SkillTitle").GetComponent<TextMesh>();
        m_SkillText = m_UIObj.transform.FindChild("SkillText").GetComponent<TextMesh>();
    }

    public void Init(Client.GuardianInfo _guardianInfo , GlobalData.AwakeningValue _awakeningIconName)
    {
        UIOpen(OPTION.NoOption, MessageClose);

        if (GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>.IsInitInstance)
        {
            MenuGuardianinfo.instance.TriggerBtnShowGuardianTrigger(false);
        }

        SettingPrefabs();

        m_ui3dViewCamera.enabled = true;

        // The depth must be read before it is overwritten with 10, or Clear would restore 10
        // instead of the original value.
        m_ui3dViewCameraOriDepth = m_ui3dViewCamera.depth;

        m_ui3dViewCamera.depth = 10;

        nowGuardianInfo = _guardianInfo;
        awakeningValue = _awakeningIconName;

        // Resets the flag so a reopened window cannot be closed before its own effect finishes.
        isAbleClose = false;

        StartCoroutine(PlayEffectAnimation());
    }

    IEnumerator PlayEffectAnimation()
    {
        if (_NoClickObject)
        {
            _NoClickObject.SetActive(true);
        }

        string AwakeningEffectName = "AwakeningEffect";

        // Waits until the bundle is ready so that Load below can return the effect prefab.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(AwakeningEffectName));

        AwakeningEffect = TG.Instantiate((GameObject)BundleManager.Load(AwakeningEffectName),
                                                                Vector3.zero, Quaternion.identity) as GameObject;

        // Moves the effect onto the 3D view camera's layer, because that camera has just been
        // enabled and brought to the front.
        NGUITools.SetLayer(AwakeningEffect, m_ui3dViewCamera.gameObject.layer);

        // The effect plays alone for three seconds before the result panel appears.
        yield return new WaitForSeconds(3.0f);

        // SetUI is started rather than yielded on, so this coroutine ends here.
        StartCoroutine(SetUI());
    }

    IEnumerator SetUI()
    {
        // 이미지가 로드될때까지 기다려준다.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(awakeningValue.AwakeIcon));
        // The texture load is started but not awaited. The texts and panel appear without waiting
        // for it.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_AwakeningIcon, awakeningValue.AwakeIcon, StagePropertie.AlphaTest));
        m_GuideText.text = GetLoc.Get("화면_터치");
        m_SkillTitle.text = GetLoc.Get("각성_성공");
        m_SkillText.text = GetLoc.Get(awakeningValue.AwakeName);

        m_UIObj.SetActive(true);

        GHGlobal.UIScaleTween(m_UIObj);

        isAbleClose = true;

        // The effect object is removed once the panel is visible.
        Destroy(AwakeningEffect);

        if (_NoClickObject)
        {
            _NoClickObject.SetActive(false);
        }
    }

    public void MessageClose()
    {
        UIClose();
    }

    protected override bool Clear()
    {
        // Returning false keeps the window open while the effect and panel setup are still
        // running.
        if (!isAbleClose)
        {
            return false;
        }

        if (_NoClickObject)
        {
            _NoClickObject.SetActive(false);
        }

        m_UIObj.SetActive(false);

        m_ui3dViewCamera.enabled = false;

        m_ui3dViewCamera.depth = m_ui3dViewCameraOriDepth;

        gameObject.SetActive(false);

        // Rebuilds the guardian list around the awakened guardian's item UID so the list shows the
        // result.
        MyGuardianList.instance.Init(nowGuardianInfo.itemUID, MyGuardianList.ListType.Normal);

        if (GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>.IsInitInstance)
        {
            MenuGuardianinfo.instance.TriggerBtnShowGuardianTrigger(true);
        }

        return true;
    }
}
