using UnityEngine;

/// <summary>
/// Box view of one gem in a generic reward list, the gem twin of RuneBox_General: the gem icon
/// in its shape (iStyle) on the background of its grade. Init fails when the gem's cid has no
/// entry in the gem attribute map.
/// </summary>
public class GemBox_General : Boxinterface
{
	private GameObject m_UI;
	private UITexture m_GemIcon = null, m_GemBG = null;
	private UISprite m_SelectMark;

	private bool IsSettingPrefabs = false;

	public GlobalData.GemInfoAttribute m_GemAttribute { get; private set; }
	private int m_iStyle;

	private void SettingPrefabs()
	{
		if (!IsSettingPrefabs)
		{
			m_UI = transform.FindChild("UI").gameObject;
			m_SelectMark = transform.FindChild("UI/SelectedMark").GetComponent<UISprite>();

			IsSettingPrefabs = true;
		}
	}

	public bool Defalutinit(Boxinterface.BoxBasicInfo _boxInfo)
	{
		SettingPrefabs();

		if (GlobalData.instance.gemAttributesMap.ContainsKey(_boxInfo.ItemCID))
			m_GemAttribute = GlobalData.instance.gemAttributesMap[_boxInfo.ItemCID];
		else
			return false;

		m_iStyle = _boxInfo.iStyle;

		InitComplete(_boxInfo, BoxType.eGem);
		return true;
	}

	protected override void UISettingStart()
	{
		if (m_GemIcon == null)
			m_GemIcon = transform.FindChild("UI/GemIcon").gameObject.AddComponent<UITexture>();
		if (m_GemBG == null)
			m_GemBG = transform.FindChild("UI/GemIconBG").gameObject.AddComponent<UITexture>();

		string iconName = string.Format("{0}{1}", m_GemAttribute.IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(m_iStyle));
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GemIcon, iconName, StagePropertie.AlphaTest, false));

		m_GemBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(m_GemAttribute.GemGrade);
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
