/*
 * Abstract base for selectable UI boxes that hold a BoxBasicInfo and forward clicks and presses to
 * its callbacks. Subclasses supply ShowUI, UISettingStart and the select mark; InitComplete stores
 * the info, sets up dragging and the optional own panel, and decides when the UI appears. When
 * IsOnBecame is false the UI is shown at once and UISettingStart is invoked shortly after.
 * Otherwise OnBecameVisible and OnBecameInvisible show and hide the UI, and UISettingStart runs on
 * the first visible event after init.
 */
using UnityEngine;

#region BOX_INTERFACE

public abstract class Boxinterface : MonoBehaviour
{
	[HideInInspector] public Boxinterface.BoxType m_BoxType = Boxinterface.BoxType.None;
	protected bool m_IsInitComplete = false;
	protected bool IsUISettingStart = false;
	protected abstract void ShowUI (bool isShow);
	protected abstract void UISettingStart ();
	
	public abstract void SetSelectMark (bool isActive);
	public abstract bool IsSelectMark ();

	public enum BoxType
	{
		None = 0,
		eGuardian,
		eItem,
		eRune,
		eSimple,
		eGem,
	};
	public delegate void OnClickFn (Boxinterface _boxInfo);
	public delegate void OnPressFn (bool _isPress);
	public struct BoxBasicInfo
	{
		public long ItemEID;
		public int ItemCID;
		public int nType;
		public int nCount;
		public int iStyle;
		public int iOptionType1;
		public int iOptionLev1;
		public OnClickFn cbOnClickFn;
		public OnPressFn cbOnPressFn;
		public bool IsOnBecame;
		public bool IsScroll;
		public bool UseSelfPanel;
		
		// Every field at its default (no click or press callback). The value is unused: a struct
		// could not declare a parameterless constructor, so callers pass 0.
		public BoxBasicInfo (int _unused) : this((OnClickFn)null)
		{
		}
		// 새로 추가되는 생성자(아이템용1)
		public BoxBasicInfo (OnClickFn _clickFn = null, OnPressFn _cbOnPressFn = null, bool _IsOnBecame = false, bool _IsScroll = false, bool _UsePanel = false)
		{
			// 생성자
			ItemEID = 0;
			ItemCID = 0;
			nType = 0;
			nCount = 0;
			iStyle = 0;
			iOptionType1 = 0;
			iOptionLev1 = 0;
			cbOnClickFn = _clickFn;
			cbOnPressFn = _cbOnPressFn;
			IsOnBecame = _IsOnBecame;
			IsScroll = _IsScroll;
			UseSelfPanel = _UsePanel;
		}
		// 새로 추가되는 생성자 (아이템용2)		
		public BoxBasicInfo (REWARD_OBJECT _itemInfo, OnClickFn _clickFn = null, OnPressFn _cbOnPressFn = null, bool _IsOnBecame = false, bool _IsScroll = false, bool _UsePanel = false)
		{
			// 생성자
			ItemEID = _itemInfo.eid;
			ItemCID = _itemInfo.cid;
			nType = _itemInfo.nType;
			// nCount takes the reward's additional info, and the three style and option fields
			// take the left, middle and right gem style values.
			nCount = _itemInfo.nAdditionalInfo;
			iStyle = _itemInfo.iGemLeftStyle;
			iOptionType1 = _itemInfo.iGemMidStyle;
			iOptionLev1 = _itemInfo.iGemRightStyle;
			cbOnClickFn = _clickFn;
			cbOnPressFn = _cbOnPressFn;
			IsOnBecame = _IsOnBecame;
			IsScroll = _IsScroll;
			UseSelfPanel = _UsePanel;
		}
		// 새로 추가되는 생성자(박스 전용)
		public BoxBasicInfo(BoxBasicInfo _BoxInfo, OnClickFn _clickFn = null, OnPressFn _cbOnPressFn = null, bool _IsOnBecame = false, bool _IsScroll = false, bool _UsePanel = false)
		{
			// 생성자
			ItemEID = _BoxInfo.ItemEID;
			ItemCID = _BoxInfo.ItemCID;
			nType = _BoxInfo.nType;
			nCount = _BoxInfo.nCount;
			// The copying constructor keeps only the ids, type and count of the source box; style
			// and option values are reset to 0 here.
			iStyle = 0;
			iOptionType1 = 0;
			iOptionLev1 = 0;
			cbOnClickFn = _clickFn;
			IsOnBecame = _IsOnBecame;
			cbOnPressFn = _cbOnPressFn;
			IsScroll = _IsScroll;
			UseSelfPanel = _UsePanel;
		}
	}
	/// <summary>
	/// This is a struct property, so each read returns a copy; fields cannot be edited in place,
	/// and only InitComplete replaces the whole value.
	/// </summary>
	public BoxBasicInfo m_BoxInfo { get; private set; }

	protected void InitComplete (BoxBasicInfo _boxInfo, BoxType _boxType = BoxType.None)
	{
		// The box starts hidden; with IsOnBecame set it stays hidden until OnBecameVisible.
		ShowUI (false);
		m_BoxInfo = _boxInfo;
		m_BoxType = _boxType;
		SetSelectMark (false);
		m_IsInitComplete = true;

		// The object must carry a UIDragCamera; dragging is on only for boxes marked as scrolling.
		GetComponent<UIDragCamera> ().enabled = m_BoxInfo.IsScroll;
		UIPanel _panel = GetComponent<UIPanel>();
		BoxBasicInfo boxInfo = m_BoxInfo;
		// With UseSelfPanel a UIPanel is added if absent; otherwise any existing one is destroyed.
		if(boxInfo.UseSelfPanel)
		{
			if(_panel == null)
			{			
				gameObject.AddComponent<UIPanel>();
				
			}
		}else
		{
			if(_panel != null)
			{
				Destroy(_panel);
			}
		}
		
		boxInfo = m_BoxInfo;
		
		if (false == boxInfo.IsOnBecame)
		{
			ShowUI (true);
			// Invoke finds the method by its name string, so the 0.01 second delay moves
			// UISettingStart past this call.
			Invoke ("UISettingStart", 0.01f);
		}

	}

	public virtual void OnClick ()
	{
		BoxBasicInfo boxInfo = m_BoxInfo;
		if (null != boxInfo.cbOnClickFn)
		{
			m_BoxInfo.cbOnClickFn (this);
		}
	}
	public virtual void OnPress (bool _is)
	{
		BoxBasicInfo boxInfo = m_BoxInfo;
		if (null != boxInfo.cbOnPressFn)
		{
			m_BoxInfo.cbOnPressFn (_is);
		}
	}

	protected virtual void OnBecameInvisible ()
	{
		if (false == m_BoxInfo.IsOnBecame)
		{
			return;
		}
		
		ShowUI (false);
	}
	
	protected virtual void OnBecameVisible ()
	{
		if (false == m_BoxInfo.IsOnBecame)
		{
			return;
		}
		
		// Visibility events before InitComplete are ignored; IsUISettingStart makes the setup run
		// once, and later visible events only show the UI.
		if (false == m_IsInitComplete)
		{
			return;
		}
		
		ShowUI (true);
		if (false == IsUISettingStart)
		{
			UISettingStart ();
			IsUISettingStart = true;
		}
	}
}

#endregion
