/*
 * Displays a small reward icon box in one of two modes. Init fills the icon, background and name
 * from reward data through RewardManager. CustomInit loads textures by name from asset bundles and
 * leaves the count and name blank. Both entry points cache the child widgets, record the mode and
 * pass the box info to InitComplete. UISettingStart, which overrides a base-class method, then
 * picks the setup routine by mode. The icon and background UITexture components are added at
 * runtime the first time they are needed and reused after that.
 */
using UnityEngine;
using Server;

public class SimpleItemBox_General : Boxinterface
{
	enum SimpleBoxtype
	{
		General,
		Custom,
	};

	private GameObject m_UI;
	private UITexture m_ItemIcon;
	private UITexture m_ItemIconBG;
	private UILabel		m_lblCount;
	private UISprite		m_SelectMark;

	private string m_ItemIconName;
	private string m_ItemIconBGName;
	private SimpleBoxtype m_SimpleBoxType;
	public string m_ItemName{ get; private set; }
	/// <summary>
	/// Defaults to LastClassIndex when Init gets no class, and is passed unchanged to RewardManager
	/// when the icon is set.
	/// </summary>
	private Server.ClassType _classType = Server.ClassType.LastClassIndex;//캐릭터 종류

	private bool IsSettingPrefabs = false;
	
	/// <summary>
	/// The icon and background are not looked up here, because they have no UITexture until a setup
	/// routine adds one.
	/// </summary>
	private void SettingPrefabs()
	{
		if(IsSettingPrefabs == false)
		{
			m_UI = transform.FindChild("UI").gameObject;

			m_lblCount = transform.FindChild("UI/lblCount").GetComponent<UILabel>();

			m_SelectMark = transform.FindChild("UI/IsSelectedMark").GetComponent<UISprite>();
			
			IsSettingPrefabs = true;
		}
	}

	public void Init(Boxinterface.BoxBasicInfo _boxInfo, Server.ClassType classType = Server.ClassType.LastClassIndex)
	{
		SettingPrefabs();
		
		m_SimpleBoxType = SimpleBoxtype.General;
		_classType = classType;
		InitComplete(_boxInfo, Boxinterface.BoxType.eSimple);
	}

	public void CustomInit(Boxinterface.BoxBasicInfo _boxInfo, string _itemIconName = null, string _itemIconBGName = null)
	{
		SettingPrefabs();

		m_ItemIconName = _itemIconName;
		m_ItemIconBGName = _itemIconBGName;
		m_SimpleBoxType = SimpleBoxtype.Custom;
		InitComplete(_boxInfo, Boxinterface.BoxType.eSimple);
	}

	/// <summary>
	/// Uses Unity's object truth test, so a missing or destroyed root is skipped.
	/// </summary>
	protected override void ShowUI(bool _isShow)
	{
		if (m_UI)
		{
			m_UI.SetActive(_isShow);
		}
	}

	protected override void UISettingStart()
	{
		// Dispatches on the mode that Init or CustomInit recorded.
		if(m_SimpleBoxType == SimpleBoxtype.General) //아이템타입일때 아이콘 세팅
		{
			RewardItemTypeUISetting();
		}
		else if(m_SimpleBoxType == SimpleBoxtype.Custom)
		{
			CustomeIconSetting();
		}
	}
	
	public override void SetSelectMark(bool isActive)
	{
		if(m_SelectMark)
			m_SelectMark.gameObject.SetActive(isActive);
	}

	public override bool IsSelectMark()
	{
		return m_SelectMark && m_SelectMark.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Each texture is added and loaded only when it does not exist yet and a name was given. A
	/// null name leaves that slot untouched, and a later call does not load a different name into
	/// an existing texture. The count and name are cleared because custom boxes carry no reward
	/// text.
	/// </summary>
	private void CustomeIconSetting()
	{
		if (m_ItemIcon == null && m_ItemIconName != null)
		{
			m_ItemIcon = transform.FindChild("UI/ItemIcon").gameObject.AddComponent<UITexture>();
			
			BundleManager.instance.StartCoroutine(
				BundleManager.BundleTextureLoad(m_ItemIcon, m_ItemIconName, StagePropertie.AlphaTest));
			
			m_ItemIcon.gameObject.SetActive(true);
		}
		if (m_ItemIconBG == null && m_ItemIconBGName != null)
		{
			m_ItemIconBG = transform.FindChild("UI/ItemBG").gameObject.AddComponent<UITexture>();

			BundleManager.instance.StartCoroutine(
				BundleManager.BundleTextureLoad(m_ItemIconBG, m_ItemIconBGName, StagePropertie.AlphaTest));
			
			m_ItemIconBG.gameObject.SetActive(true);
		}

		m_lblCount.text = string.Empty;
		m_ItemName = string.Empty;
	}

	private void RewardItemTypeUISetting()
	{
		// The components are added only on first use; repeated setup reuses the same textures.
		if(m_ItemIcon == null) { m_ItemIcon = transform.FindChild("UI/ItemIcon").gameObject.AddComponent<UITexture>(); }
		if(m_ItemIconBG == null) { m_ItemIconBG = transform.FindChild("UI/ItemBG").gameObject.AddComponent<UITexture>(); }

		m_ItemIcon.gameObject.SetActive(true);
		m_ItemIconBG.gameObject.SetActive(true);
		m_lblCount.text = string.Empty;
		m_ItemName = string.Empty;

		// RewardManager sets both textures and returns the display name.
		m_ItemName = RewardManager.instance.RewardTypeIconSetting_GetItemName(m_BoxInfo.nType, 0, m_BoxInfo.ItemCID, m_BoxInfo.nCount, m_ItemIcon, m_ItemIconBG, _classType);

		// The count shows only for stackable types and only above 1. For example, 5 crystals show
		// "5", while a count of 1 leaves the label empty.
		if(RewardManager.instance.IsMaxCountOne(m_BoxInfo.nType) == false)
		{
			if(m_BoxInfo.nCount > 1) { m_lblCount.text = m_BoxInfo.nCount.ToString(); }
		}
	}

	// Shows _count on the count label, whatever the reward type.
	public void SetCount(int _count)
	{
		m_lblCount.text = _count.ToString();
	}

	/// <summary>
	/// Returns false while no icon texture exists, as before setup or after a custom setup with no
	/// icon name.
	/// </summary>
	public bool SetIconActive(bool _is)
	{
		if(m_ItemIcon == null)
			return false;
		
		m_ItemIcon.gameObject.SetActive(_is);
		return true;
	}
	/// <summary>
	/// Returns false while no background texture exists, as with the icon.
	/// </summary>
	public bool SetIconBGActive(bool _is)
	{
		if(m_ItemIconBG == null)
			return false;
		
		m_ItemIconBG.gameObject.SetActive(_is);
		return true;
	}
}
