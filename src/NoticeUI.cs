/*
 * Builds the lobby notice list. Init finds the list and area objects by global name, bounds the
 * draggable list camera to the notice area, and clones a hidden template item for each notice
 * whose place is 0, stacking them downward by the height each item reports. OnEnable plays a scale
 * tween and pushes a closer keyed by this object's instance ID, and OnDisable destroys the items
 * and removes that closer. RefreshBannerPosition restacks the items from their contentsHeight.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;


public class NoticeUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return MenuContentsUIMiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "PopupNotice"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0.0001066327f, -0.0001066923f, -560.1645f); }
    }
}

public class NoticeUI : GHSingleton<NoticeUI, NoticeUIAttribute>
{

    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform cameraInitPosTr;
    private Transform topLeft;
    private Transform bottomRight;

	GameObject m_ItemBox;
	Transform menuMainItemListUI;
	Transform menuContentsUI;
	Transform itemListParent;
	
	List<PopupNoticeItem> noticeInfoBoxs = new List<PopupNoticeItem>();
	
	/// <summary>
	/// Skips the tween and closer registration until the stage has started and login data is
	/// loaded.
	/// </summary>
	void OnEnable()
	{
		if(!StagePropertie.instance.StageStart || !GHGlobal.instance.initLoginData) return;
		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}
	
	public void MessageClose()
	{
		gameObject.SetActive(false);
	}

	void SettingPrefabs()
	{
		menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;
		
		m_ItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/PopupNoticeItem").gameObject;
		// The template is kept hidden; only clones of it are placed in the list.
		m_ItemBox.SetActive(false);
		
		uIDraggableCamera	= menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport	 		= menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		
		topLeft 			= menuContentsUI.Find("Camera/NoticeItemArea/TopLeft").transform;
		bottomRight 		= menuContentsUI.Find("Camera/NoticeItemArea/BottomRight").transform;
		cameraInitPosTr 	= menuContentsUI.Find("Camera/NoticeItemArea/CameraInitPos").transform;
		
		itemListParent 		= menuMainItemListUI.Find("AnchorCenter/Panel/PopupNoticeItemList").transform;
	}
	
	void OnDisable()
	{
		DestroyNoticeBox();
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}
	
	public void Init()
	{	
		if(GHGlobal.ShowDebugLog) Debug.LogWarning(TG.FnName("실행되는지 확인용"));

		SettingPrefabs();

		StagePropertie.RegisteUnload(this);

		uIViewport.topLeft		= topLeft;
		uIViewport.bottomRight 	= bottomRight;

		uIDraggableCamera.Press(true);
		uIDraggableCamera.transform.position = cameraInitPosTr.position;
		uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);

		// boxY trails temporaryBoxY by one item, so each box sits below all earlier ones; heights
		// 120 and 80 place boxes at y 0, -120 and -200.
		float boxY = 0.0f;
		float temporaryBoxY = 0.0f;
		
		DestroyNoticeBox();
		
		for(int i = 0; i < GHGlobal.instance.noticeInfos.Count; ++i)
		{
			NoticeInfo noticeInfo = GHGlobal.instance.noticeInfos[i];
			if(noticeInfo.place != 0) continue; // 로비 공지만 필터링
			
			GameObject iObj = (GameObject)TG.Instantiate(m_ItemBox);
			PopupNoticeItem popupNoticeItem = iObj.GetComponent<PopupNoticeItem>();
			this.noticeInfoBoxs.Add(popupNoticeItem);
			
			temporaryBoxY += popupNoticeItem.Init(noticeInfo);
			
			iObj.transform.parent = itemListParent;
			iObj.transform.localPosition = new Vector3(10.0f, -boxY, 0.0f);
			boxY = temporaryBoxY;
			iObj.transform.localScale = Vector3.one;
		}
		
		EtceteraAndroid.showWebView(string.Empty);
	}
	
	void DestroyNoticeBox()
	{
		foreach(PopupNoticeItem npcInfoBox in this.noticeInfoBoxs)
		{
			// Skips entries whose objects were already destroyed elsewhere.
			if(npcInfoBox == null) continue;
			
			Destroy(npcInfoBox.gameObject);
		}
		
		this.noticeInfoBoxs.Clear();
	}

	/// <summary>
	/// Restacks from each item's current contentsHeight; a null entry is skipped and adds no
	/// height.
	/// </summary>
	internal void RefreshBannerPosition()
	{
		float boxY = 0.0f;
		
		for( int i=0; i < noticeInfoBoxs.Count; i++ )
		{
			if( noticeInfoBoxs[i] == null ) continue;
			
			noticeInfoBoxs[i].transform.localPosition = new Vector3( 10.0f, -boxY, 0.0f );
			boxY += noticeInfoBoxs[i].contentsHeight;
		}
	}
	
}
