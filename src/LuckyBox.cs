/*
 * Runs a lucky-box screen whose tabs (guardian box, item box, consumables, skins, random shop)
 * each rebuild a shared scroll list or hand off to the shop UIs. InitInMain looks up the scene
 * objects through SettingPrefabs, resets the drag camera and opens one tab. The guardian and item
 * tabs run RefreshItemList, which downloads event banners into a side-scrolling strip and clones
 * one LuckyBoxItem row per box. Tab switches first tear down banners and rows through
 * DestroyBannerObject and DestroyItemBox. The guardian, item and random-shop tabs share one click
 * cooldown, and OnDisable frees everything that was built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LuckyBox : GHSingleton<LuckyBox,LuckyBoxAttribute>
{
	/// <summary>
	/// Selects both the highlighted tab in ActiveButtonState and the list that RefreshItemList
	/// builds.
	/// </summary>
	private enum LuckBoxType { Item, Guardian, Consume, Skin, RandomShop }

	UIAnchor m_ItemBoxUIAnchor = null;	
	GameObject eventImage;
	GameObject DirObj;
	UITexture eventImagetexture;
	
	GameObject m_ItemBox = null;
	Transform ItemHierarchyPosition = null;

	UIDraggableCamera uIDraggableCamera = null;
	UIViewport uIViewport = null;
	Transform topLeft = null;
	Transform bottomRight = null;

	Transform cameraInitPos = null;
	Transform cameraInitPos2 = null;
	Transform itemListParent;
	Transform menuContentsUI = null;
	Transform menuMainItemListUI = null;

	MaterialConfig tabTextGuardian;
	MaterialConfig tabTextItem;
	MaterialConfig tabTextConsume;
	MaterialConfig tabTextSkin;
	MaterialConfig tabTextRandomShop;


	UISprite tabBgGuardian;
	UISprite tabBgItem;
	UISprite tabBgConsume;
	UISprite tabBgSkin;
	UISprite tabBgRandomShop;
	UIScrollBar itemListScrollBar;

	bool isOnGoinig = false;
	GameObject shopUIBackSpriteBox;
	bool isSettingPrefabs = false;

	/// <summary>
	/// Static, so the cloned rows are shared by every instance and are destroyed by the static
	/// DestroyItemBox.
	/// </summary>
	private static BetterList<GameObject> itemBoxs = new BetterList<GameObject>() ;

	/// <summary>
	/// If a stage exists but has not started, it returns before registering a closer, so
	/// back-closing will not reach this panel. Otherwise MessageClose is pushed onto the global
	/// closer stack under this object's instance id, and OnDisable removes it by that id.
	/// </summary>
	void OnEnable()
	{
		if ( StagePropertie.instance != null && !StagePropertie.instance.StageStart )
		{
			return;
		}
		GHGlobal.UIScaleTween( this.gameObject );
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser( this.gameObject.GetInstanceID() );
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = this.transform;
		GHGlobal.PushUiCloserStack( uiCloser );
		// Clears the banner position counter; LoadBannerArray sets it again once the banners are
		// loaded.
		bannerNowNum = 0;
	}
	/// <summary>
	/// Finds the scene objects every time it is called, because the other UI roots can be rebuilt.
	/// The tab widgets under this transform are looked up only once, guarded by isSettingPrefabs.
	/// Every path must exist, or the lookup throws.
	/// </summary>
	void SettingPrefabs()
	{
		menuContentsUI = GameObject.Find( "MenuContentsUI" ).transform;
		menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		eventImage = menuMainItemListUI.FindChild("AnchorCenter/Panel/LuckyBoxEvent").gameObject;
		DirObj = menuMainItemListUI.FindChild("AnchorCenter/Panel/LuckyBoxViewChange").gameObject;
		eventImagetexture = eventImage.transform.FindChild("Image").GetComponent<UITexture>();
		// The banner, row and arrow templates are hidden; only their clones are shown.
		eventImage.SetActive(false);
		
		m_ItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/LuckyBoxItem").gameObject;
		m_ItemBox.SetActive( false );
		m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		ItemHierarchyPosition = menuMainItemListUI.Find("AnchorCenter/Panel/LuckyBoxItemList").transform;
		uIDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		topLeft = menuContentsUI.Find("Camera/LuckBoxArea/TopLeft").transform;
		bottomRight = menuContentsUI.Find("Camera/LuckBoxArea/BottomRight").transform;
		cameraInitPos = menuContentsUI.Find("Camera/LuckBoxArea/CameraInitPos").transform;
		cameraInitPos2 = menuContentsUI.Find("Camera/LuckBoxArea/CameraInitPos2").transform;
		itemListParent = menuMainItemListUI.Find("AnchorCenter/Panel/LuckyBoxItemList").transform;
		
		if ( isSettingPrefabs == false )
		{
			tabTextGuardian = transform.FindChild( "TabGuardianBox/Text").GetComponent<MaterialConfig>();
			tabTextItem	= transform.FindChild( "TabItemBox/Text").GetComponent<MaterialConfig>();
			tabTextConsume = transform.FindChild( "TabConsumeBox/Text").GetComponent<MaterialConfig>();
			tabTextSkin	= transform.FindChild( "TabSkinBox/Text").GetComponent<MaterialConfig>();
			tabTextRandomShop	= transform.FindChild( "TabRandomShop/Text").GetComponent<MaterialConfig>();
			
			tabBgGuardian = transform.FindChild( "TabGuardianBox/Background").GetComponent<UISprite>();
			tabBgItem = transform.FindChild( "TabItemBox/Background").GetComponent<UISprite>();
			tabBgConsume = transform.FindChild( "TabConsumeBox/Background").GetComponent<UISprite>();
			tabBgSkin = transform.FindChild( "TabSkinBox/Background").GetComponent<UISprite>();
			tabBgRandomShop = transform.FindChild( "TabRandomShop/Background").GetComponent<UISprite>();
			
			itemListScrollBar = transform.FindChild( "ScrollBar" ).GetComponent<UIScrollBar>();
			
			shopUIBackSpriteBox = transform.FindChild( "ShopUIBackSpriteBox" ).gameObject;
			isSettingPrefabs = true;
		}
	}


	/// <summary>
	/// Sets up the list camera and viewport, then opens a tab: isConsume takes priority over
	/// isItem, and with neither set the guardian tab opens.
	/// </summary>
	public void InitInMain(bool isConsume=false, bool isItem=false)
	{
		NoticePopup.instance.Init( Server.NoticePlaceType.LuckyBox );
		
		StagePropertie.RegisteUnload (this, false, null);
		SettingPrefabs();
		if ( itemListParent)
		{
			uIDraggableCamera.transform.position = cameraInitPos.position;
			// A drag scale of (0,1) limits dragging to the vertical axis.
			uIDraggableCamera.scale = new Vector2(0,1);
			SpringPosition springPosition = uIDraggableCamera.transform.GetComponent<SpringPosition>();
			if ( springPosition != null )
			{
				// Stops a leftover spring from pulling the camera away from the reset position.
				springPosition.enabled = false;
			}
		}
		
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		// The viewport and the row anchor both render through the first ancestor named "Camera".
		uIViewport.sourceCamera = TG.FindParent( "Camera", this.transform ).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent( "Camera", this.transform ).GetComponent<Camera>();
		
		if ( isConsume == false )
		{
			// isItem opens the item box tab instead of the guardian box.
			if ( isItem )
			{
				MessageShowItemBox();
			}
			else
			{
				MessageShowGuardianBox();
			}
		}
		else
		{
			MessageShowConsumeBox();
		}
		
	}

	/// <summary>
	/// Undoes all the building: the rows, the closer entry, the banner textures and objects, and
	/// the arrow objects.
	/// </summary>
	void OnDisable()
	{
		DestroyItemBox();
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		for( int i = 0; i < eventImageBoxs.Count; i++)
		{
			GHGlobal.Release(eventImageBoxs[i].uITexture);
			if( eventImageBoxs[i].go)
				Destroy(eventImageBoxs[i].go);
		}
		eventImageBoxs.Clear();
		for( int i = 0; i < DirGObj.Count; i++)
		{
			Destroy(DirGObj[i]);
		}
		DirGObj.Clear();
	}


	/// <summary>
	/// Pairs a banner clone with the index of the notice it came from and the texture it downloads
	/// into, so the texture can be released and the clone destroyed later.
	/// </summary>
	private class EventBoxClass
	{
		public GameObject go;
		public int index ;
		public UITexture uITexture;

		public EventBoxClass(GameObject go, int index, UITexture uITexture)
		{
			this.go = go;
			this.index = index;
			this.uITexture = uITexture;
		}
	}
	private List<EventBoxClass> eventImageBoxs = new List<EventBoxClass>();

	/// <summary>
	/// Destroys every row clone, then empties the list so the next build starts from index zero.
	/// </summary>
	private static void DestroyItemBox()
	{
		if ( itemBoxs != null)
		{
			foreach( GameObject item in itemBoxs)
			{
				Destroy( item );
			}
			itemBoxs.Release();
		}
	}
	void OnDestroy()
	{

		DestroyItemBox();
		// Clears the singleton only when it still points at this object, so a newer instance is
		// not unset.
		if ( GHSingleton<LuckyBox,LuckyBoxAttribute>.m_instance == this )
		{
			GHSingleton<LuckyBox,LuckyBoxAttribute>.instance = null;
		}
	}




	#region EventBanner

	/// <summary>
	/// The display size of a banner texture. Its 850 width matches the 850 + 20 spacing used below.
	/// </summary>
	private Vector2 popupImageSize = new Vector2(850,240 );
	/// <summary>
	/// Clones the banner template, downloads one image into it, and places it in the strip. The
	/// index is the notice index; it links the banner to moveURL for OpenEventPage.
	/// </summary>
	IEnumerator LoadDownLoadImage(string iamgeURL, int index)
	{

		eventImagetexture.material = null;
		if ( eventImage == null )
		{
			SettingPrefabs();
		}

		// Only the most recent clone is kept in eventBennerGo. bannerObjects and eventImageBoxs
		// keep every clone for teardown.
		eventBennerGo = (GameObject) TG.Instantiate(eventImage);
		bannerObjects.Add( eventBennerGo );
		eventBennerGo.SetActive(true);
		eventBennerGo.transform.parent = ItemHierarchyPosition;

		LuckyBoxEventBox LEventBox = eventBennerGo.GetComponentInChildren<LuckyBoxEventBox>();
		// Assigns this banner the link index of its own notice, if not yet taken;
		// cantusenum is cleared per load so indexes are reused only across loads.
		for(int i = 0; i < moveURL.Length; i++)
		{
			if(i == index && !cantusenum.Contains(i))
			{
				LEventBox.Change_BoxNumber(i);
				cantusenum.Add(i);
				
				break;
			}
		}
		
		UITexture bennerTexture = eventBennerGo.GetComponentInChildren<UITexture>();
		GHGlobal.DownLoadTexture(iamgeURL,bennerTexture);
		
		// Waits one frame, then keeps waiting frame by frame until the download has set a texture.
		// The banner is only placed after that.
		yield return null;
		
		while( bennerTexture.mainTexture == null )
		{
			yield return null;

		}
		bennerTexture.shader = StagePropertie.AlphaTest;
		
		eventBennerGo.transform.localScale = new Vector3(1,1,1);
		
		// Places each banner 870 units right of the previous one, using the count of banners
		// already loaded. For example, the third banner (bannercount 2) goes to x = 40 + 1700 =
		// 1740.
		int XAddSize = (20 * bannercount) + (850 * bannercount);
		eventBennerGo.transform.localPosition = new Vector3( XAddSize,130,0);
		bennerTexture.transform.localScale = popupImageSize;
		
		GameObject dot = eventBennerGo.transform.FindChild("Dot").gameObject;
		// Puts the page dot above the banner within its own clone.
		dot.transform.localPosition = new Vector3( 0,145,0);

		eventImageBoxs.Add(new EventBoxClass( eventBennerGo, index, bennerTexture));
	}
	bool isHavePopupImage;
	string[] moveURL;
	List<int> cantusenum = new List<int>();
	GameObject eventBennerGo;
	/// <summary>
	/// Builds two arrays the length of the full notice list. Only notices for this tab are filled:
	/// place 1 for guardian, place 3 for item. Other slots stay null, so array positions still
	/// match notice indexes. Other tab types get no banners.
	/// </summary>
	void LoadEventBanner(LuckBoxType luckyboxType)
	{
		string[] urlString = new string[GHGlobal.instance.noticeInfos.Count];
		moveURL = new string[GHGlobal.instance.noticeInfos.Count];
		for (int i = 0; i < GHGlobal.instance.noticeInfos.Count; i++)
		{
			Client.NoticeInfo noticeInfo = GHGlobal.instance.noticeInfos[i];
			if ( luckyboxType == LuckBoxType.Guardian && noticeInfo.place == 1)
			{
				urlString[i] = noticeInfo.bannerURL;
				moveURL[i] = noticeInfo.webURL;
			}
			else if ( luckyboxType == LuckBoxType.Item && noticeInfo.place == 3)
			{
				urlString[i] = noticeInfo.bannerURL;
				moveURL[i] = noticeInfo.webURL;
			}
		}

		isHavePopupImage = false;
		for (int i = 0; i < urlString.Length; i++)
		{
			if ( string.IsNullOrEmpty( urlString[ i ] ) == false )
			{
				isHavePopupImage = true;
			}
		}
		bannercount = 0;
		// Started by name so DestroyBannerObject can stop it by name.
		StartCoroutine("LoadBannerArray", urlString);
	}
	
	/// <summary>
	/// Number is a notice index stored in the banner by LoadDownLoadImage. A link that is null,
	/// empty or shorter than 10 characters is ignored.
	/// </summary>
	public void OpenEventPage(int Number)
	{
		if( moveURL[Number] == null )
			return;
		if( moveURL[Number] == string.Empty )
			return;
		if( moveURL[Number].Length < 10 )
			return;
		
		GHGlobal.OpenWebView(moveURL[Number],GetLoc.Get("_이벤트"));
	}

	GameObject luckyBoxViewChange;
	List<GameObject> DirGObj = new List<GameObject>();

	/// <summary>
	/// Clones the left/right arrow template, waits a frame, then places the arrows 390 units either
	/// side of the strip centre. They sit at z -5, in front of the banners.
	/// </summary>
	IEnumerator LoadDirBtn()
	{
		luckyBoxViewChange = (GameObject) TG.Instantiate(DirObj);
		bannerObjects.Add( luckyBoxViewChange );
		luckyBoxViewChange.SetActive(true);
		luckyBoxViewChange.transform.parent = ItemHierarchyPosition;
		
		GameObject LeftObj = luckyBoxViewChange.transform.FindChild("LuckyBoxViewLeft").gameObject;
		GameObject RightObj = luckyBoxViewChange.transform.FindChild("LuckyBoxViewRight").gameObject;
		yield return null;
		
		luckyBoxViewChange.transform.localScale = Vector3.one;
		luckyBoxViewChange.transform.localPosition = Vector3.zero;
		LeftObj.transform.localPosition = new Vector3(-390,130,-5);
		RightObj.transform.localPosition = new Vector3(390,130,-5);
		
		// Tracked in both bannerObjects and DirGObj, so either DestroyBannerObject or OnDisable
		// can remove them.
		DirGObj.Add(luckyBoxViewChange);
		DirGObj.Add(LeftObj);
		DirGObj.Add(RightObj);
	}


	private int bannercount;
	private int bannerNowNum;
	private IEnumerator bannerImageCo;
	/// <summary>
	/// Loads banners one at a time, in notice order, waiting for each download to finish. That way
	/// bannercount is the right position index when each banner is placed.
	/// </summary>
	IEnumerator LoadBannerArray(string[] STR)
	{
		yield return null;
		// Clears the taken link indexes at the start of each load, so a new load can assign them
		// again.
		cantusenum.Clear();
		for (int i = 0; i < STR.Length; i++)
		{
			if (string.IsNullOrEmpty(STR[i]) == false)
			{
				bannerImageCo = LoadDownLoadImage(STR[i], i);
				yield return StartCoroutine(bannerImageCo);
				isHavePopupImage = true;
				bannercount++;
			}
		}

		// The counter starts at the total count. Auto-scroll and arrows are added only when there
		// are at least two banners.
		bannerNowNum = bannercount;
		if(bannercount > 1)
		{
			StartCoroutine("BoxAutoMove");
			StartCoroutine(LoadDirBtn());
		}
		
	}
	
	/// <summary>
	/// Every 5 seconds it moves one step and reverses at each end. With 3 banners the counter goes
	/// 3→2→1 through RightBoxView, then 1→2→3 through LeftBoxView, and so on.
	/// </summary>
	IEnumerator BoxAutoMove()
	{
		float WaitTime = 5f;
		bool isRight = false;
		
		while(true)
		{
			yield return new WaitForSeconds(WaitTime);
			if ( bannerNowNum <= 1)
			{
				isRight = false;
			}
			
			if ( bannerNowNum == bannercount )
			{
				isRight = true;
			}
			
			if(isRight)
			{
				RightBoxView();
			}
			else
			{
				LeftBoxView();
			}
		}
	}
	
	/// <summary>
	/// Steps the counter up and shifts every banner +870 on x. It does nothing at the upper end, or
	/// within 1 second of the last step; that cooldown is shared with RightBoxView.
	/// </summary>
	public void LeftBoxView()
	{
		if ( bannerNowNum == bannercount)
		{
			return;
		}
		if ( ViewTime > Time.time )
		{
			return;
		}
		ViewTime = Time.time + 1f;	
		bannerNowNum++;
		
		StartCoroutine( BoxMove( true ));
	}
	
	/// <summary>
	/// Steps the counter down and shifts every banner −870 on x. It stops at 1 and uses the same
	/// 1-second cooldown.
	/// </summary>
	public void RightBoxView()
	{
		if ( bannerNowNum == 1)
		{
			return;
		}
		if ( ViewTime > Time.time )
		{
			return;
		}
		ViewTime = Time.time + 1f;	
		bannerNowNum--;
		StartCoroutine( BoxMove( false ));
	}
	private float ViewTime = 0;
	
	/// <summary>
	/// Slides every banner by exactly 870 units at 1740 units per second, which takes about half a
	/// second. It stops early if any banner has been destroyed.
	/// </summary>
	IEnumerator BoxMove(bool bLeft)
	{
		Transform[] BoxClassObj = new Transform[eventImageBoxs.Count];
		for ( int i = 0; i < eventImageBoxs.Count; i++)
		{
			if( eventImageBoxs[i].go == null)
				yield break;
			
			BoxClassObj[i] = eventImageBoxs[i].go.transform;
			
		}
		// Integer division, so this is 870, one banner spacing.
		float MoveN = 1740 / 2;
		
		while ( MoveN > 0 )
		{
			yield return null;
			
			float MoveF = 1740 * 1 * Time.deltaTime;
			
			for ( int i = 0; i < BoxClassObj.Length; i++)
			{
				if( BoxClassObj[i] == null )
					yield break;
				
				if(bLeft)
				{
					BoxClassObj[i].localPosition += new Vector3(MoveF,0,0);
				}
				else
				{
					BoxClassObj[i].localPosition -= new Vector3(MoveF,0,0);
				}
			}
			MoveN -= MoveF;
		}
		
		// After the loop MoveN is zero or negative, so adding it takes back the overshoot. For
		// example, with 10 left and a step of 29, MoveN ends at −19 and the banners move back 19,
		// for 870 in total.
		for ( int i = 0; i < BoxClassObj.Length; i++)
		{
			if(bLeft)
			{
				BoxClassObj[i].localPosition += new Vector3(MoveN,0,0);
			}
			else
			{
				BoxClassObj[i].localPosition -= new Vector3(MoveN,0,0);
			}
		}
	}

	
	#endregion EventBanner
	
	/// <summary>
	/// Rebuilds the row list for one tab. Outside the tutorial it loads banners (when no arrow
	/// object remains) and, for the guardian tab, the active event boxes. It then adds the fixed
	/// boxes and sizes the scroll area to the row count.
	/// </summary>
	IEnumerator RefreshItemList(LuckBoxType luckyBoxType)
	{
		if ( m_ItemBox == null )
		{
			SettingPrefabs();
		}

		if( itemBoxs == null)
			Debug.LogError("itemBoxs == null");

		DestroyItemBox();
		int boxIndex = 0;
		
		if ( TutorialProcess.instance == null )
		{
			// Tab switches set luckyBoxViewChange to null, so banners reload on each switch.
			if( luckyBoxViewChange == null)
			{
				LoadEventBanner(luckyBoxType);	
			}
			yield return null;

			if(luckyBoxType == LuckBoxType.Guardian)
			{
				// Requests the event box list if there is none, or if it was fetched for a
				// different language. It then polls each frame until the server reply fills it.
				if( GHGlobal.EventGachaList == null)
				{
					ServerMessage.instance.RequestLuckyBoxList();
				}
				else
				{
					if( GHGlobal.instance.EventGachaLanguage !=  CommonEnum.GetLanguage(Localization.LoadCurrentLanguage() ) )
					{
						GHGlobal.EventGachaList = null;
						ServerMessage.instance.RequestLuckyBoxList();
					}
				}

				while(GHGlobal.EventGachaList == null )
				{
					yield return null;
				}

				foreach(var item in GHGlobal.EventGachaList)
				{
					// An event box is shown only if it is flagged main (1) and the current real
					// time is strictly between its begin and end times.
					if( TG.GetDateTimeFromSystemTime(item.m_BeginTime) < GHGlobal.GetCurrentRealDateTime()
					   && GHGlobal.GetCurrentRealDateTime() < TG.GetDateTimeFromSystemTime(item.m_EndTime) && item.m_IsMainOrSub == 1 )
					{
						GameObject itemBoxObject = (GameObject)TG.Instantiate( m_ItemBox );
						LuckyBoxItem itemBox = itemBoxObject.GetComponent<LuckyBoxItem>();
						
						//숨김옵션 있으면 갯수체크
						GACHA_INFO_CLIENT findInfo = null;
						foreach(var info in GHGlobal.EventGachaInfos)
						{
							if( info.eidGacha == item.m_UID )
							{
								findInfo = info;
								break;
							}
						}
						
						if(findInfo != null)
						{
							// A box with hide-at-limit set is skipped once its count for this box
							// has reached the limit.
							if(item.m_IsHideAtLimitCount == 1 && findInfo.nCount  >= item.m_LimitCount )
							{
								continue;
							}
						}
						
						itemBox.InitAttributeEventGacha(item);
						itemBoxs.Add( itemBoxObject);
						
						itemBoxObject.name = "LuckyBoxItem"+boxIndex;
						itemBoxObject.transform.parent = ItemHierarchyPosition;
						// Rows are 150 units apart, starting at y −70: index 0 at −70, index 1 at
						// −220.
						itemBoxObject.transform.localPosition = new Vector3( 0, -150 * boxIndex - 70, 0 );
						itemBoxObject.transform.localScale = Vector3.one;
						boxIndex ++;
					}
					
				}
				
			}
		}
		
		
		
		
		// The guardian tab lists non-preview boxes. Every other tab type that reaches here lists
		// preview boxes.
		bool isPreview		= (luckyBoxType==LuckBoxType.Guardian)?false:true;
		
		foreach( GlobalData.LuckyBoxAttribute luckyBoxAttribute in GlobalData.instance.luckyBoxAttributesMap.Values )
		{
			if( luckyBoxAttribute.IsPreview != isPreview)
			{
				continue;
			}
			GameObject itemBoxObject = null;
			
			itemBoxObject = (GameObject)TG.Instantiate( m_ItemBox );
			LuckyBoxItem itemBox = itemBoxObject.GetComponent<LuckyBoxItem>();
			itemBox.InitAttribute( luckyBoxAttribute );			
			itemBoxs.Add( itemBoxObject );
			itemBoxObject.SetActive(true);
			
			itemBoxObject.name = "LuckyBoxItem"+boxIndex;
			itemBoxObject.transform.parent = ItemHierarchyPosition;
			itemBoxObject.transform.localPosition = new Vector3( 0, -150 * boxIndex - 70, 0 );
			itemBoxObject.transform.localScale = Vector3.one;
			boxIndex ++;
		}
		
		for ( int i = 0; i < itemBoxs.size; i++ )
		{
			GameObject itembox = itemBoxs[i];
			if ( itembox == null )
			{
				continue;
			}
			GHGlobal.RefreshTextMaterial( itembox.transform);
		}
		
		
		
		// Banners take space at the top of the list, so the camera starts at the second position
		// when any banner exists.
		if(isHavePopupImage)
		{
			uIDraggableCamera.transform.position = cameraInitPos2.position;
		}
		else
		{
			uIDraggableCamera.transform.position = cameraInitPos.position;
		}
		// For example, 4 rows give a scroll height of 600 − 100 = 500.
		float itemListHeight = (150 * boxIndex) - 100;
		ScrollPosition scrollPosition = itemListScrollBar.GetComponent<ScrollPosition>();
		scrollPosition.SetScrollbarSize(itemListHeight, itemListScrollBar, topLeft, bottomRight, false);
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		
		scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
		
	}
	
	
	/// <summary>
	/// Holds every banner clone and arrow object, so that DestroyBannerObject can remove them.
	/// </summary>
	List<GameObject> bannerObjects = new List<GameObject>();
	/// <summary>
	/// Stops the named loaders, the current download step and the auto-scroll, then destroys all
	/// banner and arrow objects. A later slide step aborts when it finds a destroyed banner.
	/// </summary>
	void DestroyBannerObject()
	{
		StopCoroutine("LoadBannerArray");
		if (bannerImageCo != null)
			StopCoroutine(bannerImageCo);
		StopCoroutine("BoxAutoMove");
		if( bannerObjects.Count > 0)
		{
			for( int i = 0; i < bannerObjects.Count ; i ++ )
			{
				GameObject go = bannerObjects[i];
				if(go)
					Destroy(go);
			}
			bannerObjects.Clear();
		}


		if(eventImageBoxs.Count > 0)
		{
			for(int i = 0; i < eventImageBoxs.Count; i++)
			{
				GameObject go = eventImageBoxs[i].go;
				if(go)
					Destroy(go);
			}
			eventImageBoxs.Clear();
		}
		
	}

	/// <summary>
	/// Closes the shop, avatar and random-shop views, then switches to the guardian list through
	/// the cooldown-guarded coroutine.
	/// </summary>
	public void MessageShowGuardianBox()
	{
		
		itemListScrollBar.gameObject.SetActive(true);
		if ( ShopUI.IsInitInstance )
		{
			GHSingleton<ShopUI,ShopUIAttribute>.instance.Close();
		}
		shopUIBackSpriteBox.SetActive( false );
		GHSingleton<ShopUI,ShopUIAttribute>.instance.CloseAvataInShop();
		GHSingleton<RandomShop,RandomShopAttribute>.instance.CloseFn();

		StartCoroutine(MessageShowGuardianBox_Co());
	}	



	/// <summary>
	/// Clicks within 0.75 seconds of a guardian, item or random-shop switch are ignored. After
	/// clearing banners it waits 0.1 seconds. It then restarts RefreshItemList by name, so only one
	/// build runs at a time.
	/// </summary>
	public IEnumerator MessageShowGuardianBox_Co()
	{
		if( fWaitTime > Time.time)
		{
			yield break;
		}
		fWaitTime = Time.time + overlapClickWaitTime;

		DestroyBannerObject();
		luckyBoxViewChange = null;
		yield return new WaitForSeconds(0.1f);
		StopCoroutine("RefreshItemList");
		StartCoroutine( "RefreshItemList", LuckBoxType.Guardian );
		ActiveButtonState( LuckBoxType.Guardian );
	}
	float fWaitTime;
	float overlapClickWaitTime = 0.75f;
	/// <summary>
	/// Same as the guardian tab but for the item list. It also reactivates the list parent that
	/// other views may have hidden.
	/// </summary>
	public void MessageShowItemBox()
	{
		
		itemListScrollBar.gameObject.SetActive(true);
		if ( ShopUI.IsInitInstance )
		{
			GHSingleton<ShopUI,ShopUIAttribute>.instance.Close();
		}
		shopUIBackSpriteBox.SetActive( false );
		itemListParent.gameObject.SetActive(true);
		GHSingleton<ShopUI,ShopUIAttribute>.instance.CloseAvataInShop();
		StartCoroutine(MessageShowItemBox_co());
		
	}

	public IEnumerator MessageShowItemBox_co()
	{
		if( fWaitTime > Time.time)
		{
			yield break;
		}
		fWaitTime = Time.time + overlapClickWaitTime;

		DestroyBannerObject();
		luckyBoxViewChange = null;

		yield return new WaitForSeconds(0.1f);
		StopCoroutine("RefreshItemList");
		StartCoroutine( "RefreshItemList", LuckBoxType.Item );
		ActiveButtonState( LuckBoxType.Item );
	}

	/// <summary>
	/// Gives the chosen tab the active sprite and text colour and sets every other tab inactive. It
	/// always closes the random shop first, so ShowRandomShop must call this before the shop's
	/// Init.
	/// </summary>
	void ActiveButtonState( LuckBoxType boxType )
	{		
		GHSingleton<RandomShop,RandomShopAttribute>.instance.CloseFn();
		
		switch ( boxType )
		{
		case LuckBoxType.Guardian:
			tabBgItem.spriteName = "BtnTabADeactive";
			tabTextItem.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgConsume.spriteName = "BtnTabADeactive";
			tabTextConsume.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgSkin.spriteName = "BtnTabADeactive";
			tabTextSkin.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgRandomShop.spriteName = "BtnTabADeactive";
			tabTextRandomShop.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgGuardian.spriteName = "BtnTabAActive";
			tabTextGuardian.ChangeFontColor( UIColor.ActiveTabText ) ;
			break;
		case LuckBoxType.Item:
			tabBgGuardian.spriteName = "BtnTabADeactive";
			tabTextGuardian.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgConsume.spriteName = "BtnTabADeactive";
			tabTextConsume.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgSkin.spriteName = "BtnTabADeactive";
			tabTextSkin.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgRandomShop.spriteName = "BtnTabADeactive";
			tabTextRandomShop.ChangeFontColor( UIColor.DeactiveTabText ) ;
			
			tabBgItem.spriteName = "BtnTabAActive";
			tabTextItem.ChangeFontColor( UIColor.ActiveTabText ) ;
			break;
		case LuckBoxType.Consume:
			tabBgGuardian.spriteName = "BtnTabADeactive";
			tabTextGuardian.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgItem.spriteName = "BtnTabADeactive";
			tabTextItem.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgSkin.spriteName = "BtnTabADeactive";
			tabTextSkin.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgRandomShop.spriteName = "BtnTabADeactive";
			tabTextRandomShop.ChangeFontColor( UIColor.DeactiveTabText ) ;
			
			tabBgConsume.spriteName = "BtnTabAActive";
			tabTextConsume.ChangeFontColor( UIColor.ActiveTabText ) ;
			break;
			
		case LuckBoxType.Skin:
			tabBgGuardian.spriteName = "BtnTabADeactive";
			tabTextGuardian.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgConsume.spriteName = "BtnTabADeactive";
			tabTextConsume.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgItem.spriteName = "BtnTabADeactive";
			tabTextItem.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgRandomShop.spriteName = "BtnTabADeactive";
			tabTextRandomShop.ChangeFontColor( UIColor.DeactiveTabText ) ;
			
			tabBgSkin.spriteName 	= "BtnTabAActive";
			tabTextSkin.ChangeFontColor( UIColor.ActiveTabText ) ;
			break;
		case LuckBoxType.RandomShop:
			tabBgGuardian.spriteName = "BtnTabADeactive";
			tabTextGuardian.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgConsume.spriteName = "BtnTabADeactive";
			tabTextConsume.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgItem.spriteName = "BtnTabADeactive";
			tabTextItem.ChangeFontColor( UIColor.DeactiveTabText ) ;
			tabBgSkin.spriteName = "BtnTabADeactive";
			tabTextSkin.ChangeFontColor( UIColor.DeactiveTabText ) ;
			
			tabBgRandomShop.spriteName 	= "BtnTabAActive";
			tabTextRandomShop.ChangeFontColor( UIColor.ActiveTabText ) ;
			break;
		}
	}

	public void SetIsOnGoing( bool isOnGoing )
	{
		this.isOnGoinig = isOnGoing;
	}

	public bool GetIsOnGoing()
	{
		return isOnGoinig;		
	}
	
	
	/// <summary>
	/// The callback registered on the closer stack. It refreshes the menu alarms and deactivates
	/// this object, and the deactivation runs OnDisable cleanup.
	/// </summary>
	public void MessageClose()
	{
		if ( ShopUI.IsInitInstance )
		{
			GHSingleton<ShopUI,ShopUIAttribute>.instance.Close();
		}
		MenuBtnUI.instance.RefreshNewItemAlarm();
		MenuBtnUI.instance.RefreshMenuGarudianAlarm();
		MenuBtnUI.instance.RefreshNewMonsterAlarm();
		MenuBtnUI.instance.RestoreObjectRotation();
		GHSingleton<RandomShop,RandomShopAttribute>.instance.CloseFn();
		this.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Has no click cooldown. It finds the list parent if SettingPrefabs has not run, then switches
	/// to the shop in convenience mode.
	/// </summary>
	public void MessageShowConsumeBox()
	{
		itemListScrollBar.gameObject.SetActive(false);
		GHSingleton<ShopUI,ShopUIAttribute>.instance.CloseAvataInShop();
		if ( menuMainItemListUI == null )
		{
			menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		}
		if( itemListParent == null )
		{
			itemListParent = menuMainItemListUI.Find("AnchorCenter/Panel/LuckyBoxItemList").transform;
		}
		itemListParent.gameObject.SetActive(true);

		
		ActiveButtonState( LuckBoxType.Consume );
		MessageShowConsumeBox_co();
	}
	
	/// <summary>
	/// Runs in the same frame, not as a coroutine. It clears banners and rows, opens the shop, and
	/// marks the convenience selector as selected.
	/// </summary>
	public void MessageShowConsumeBox_co()
	{
		DestroyBannerObject();
		luckyBoxViewChange = null;

		StopCoroutine("RefreshItemList");
		DestroyItemBox();
		GHSingleton<ShopUI,ShopUIAttribute>.instance.Init();
		SEL_ITEM_TYPE selItemType = SEL_ITEM_TYPE.CONVENIENCE;
		
		if( GHSingleton<ItemSellWindow,ItemSellWindowAttribute>.IsInitInstance )
		{
			GHSingleton<ItemSellWindow,ItemSellWindowAttribute>.instance.SetActiveUI( false );
		}
		
		foreach( SelectItemTypeLobbyUI selItemTypeLobbyUI in SelectItemTypeLobbyUI.selectItemTypeLobbyUIMap.Values )
		{
			selItemTypeLobbyUI.SetState( selItemTypeLobbyUI.m_ItemType == selItemType  );	
		}
		
		// The slot panel is hidden only when the selected item type actually changes.
		if ( SelectItemTypeLobbyUI.CurSelectItemType != selItemType )
		{
			SelectItemTypeLobbyUI.CurSelectItemType = selItemType;
			
			SelectSlot.Show( false );
		}
		
		shopUIBackSpriteBox.SetActive( true );
		GHSingleton<ItemInfoBox,ItemInfoBoxAttribute>.instance.MovePosShop();
	}	

	/// <summary>
	/// Uses the shared cooldown, closes the shop views, then opens the random shop in place of the
	/// list.
	/// </summary>
	void MessageShowRandomShop()
	{
		if( fWaitTime > Time.time)
		{
			return;
		}
		fWaitTime = Time.time + overlapClickWaitTime;

		itemListScrollBar.gameObject.SetActive(false);
		GHSingleton<ShopUI,ShopUIAttribute>.instance.CloseAvataInShop();
		if ( GHSingleton<ShopUI,ShopUIAttribute>.instance != null )
		{
			GHSingleton<ShopUI,ShopUIAttribute>.instance.Close();
		}
		shopUIBackSpriteBox.SetActive( false );
		ShowRandomShop();
	}
	void ShowRandomShop()
	{
		DestroyBannerObject();
		StopCoroutine("RefreshItemList");
		luckyBoxViewChange = null;
		DestroyItemBox();
		ActiveButtonState( LuckBoxType.RandomShop);
		GHSingleton<RandomShop,RandomShopAttribute>.instance.Init();
	}
	/// <summary>
	/// Has no click cooldown. It switches the shop to skin mode through the same steps as the
	/// consumables tab.
	/// </summary>
	void MessageShowSkinBox()
	{
		itemListScrollBar.gameObject.SetActive(false);
		ActiveButtonState( LuckBoxType.Skin);
		MessageShowSkinBox_co();
	}
	
	/// <summary>
	/// Same as MessageShowConsumeBox_co except that the SKIN selector is the one marked.
	/// </summary>
	public void MessageShowSkinBox_co()
	{
		DestroyBannerObject();
		luckyBoxViewChange = null;

		StopCoroutine("RefreshItemList");
		DestroyItemBox();
		GHSingleton<ShopUI,ShopUIAttribute>.instance.Init();
		SEL_ITEM_TYPE selItemType = SEL_ITEM_TYPE.SKIN;
		
		if( GHSingleton<ItemSellWindow,ItemSellWindowAttribute>.IsInitInstance )
		{
			GHSingleton<ItemSellWindow,ItemSellWindowAttribute>.instance.SetActiveUI( false );
		}
		
		foreach( SelectItemTypeLobbyUI selItemTypeLobbyUI in SelectItemTypeLobbyUI.selectItemTypeLobbyUIMap.Values )
		{
			selItemTypeLobbyUI.SetState( selItemTypeLobbyUI.m_ItemType == selItemType  );	
		}
		
		if ( SelectItemTypeLobbyUI.CurSelectItemType != selItemType )
		{
			SelectItemTypeLobbyUI.CurSelectItemType = selItemType;
			
			SelectSlot.Show( false );
		}
		
		shopUIBackSpriteBox.SetActive( true );
		GHSingleton<ItemInfoBox,ItemInfoBoxAttribute>.instance.MovePosShop();
	}
}
