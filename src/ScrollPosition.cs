/*
 * Drives a scroll bar's value from the world-space y position of a viewport transform. InitStart
 * caches the UIViewport and transform of the first active object in PopupListCamera.instance.
 * InitHeight then derives a reference top (modTop) and a travel length (modFullSize) from the
 * viewport's on-screen rectangle and the given content height. UpdatePosition, which runs while
 * touches are down, maps the transform's current y onto the scroll value. modTop and modFullSize
 * are set only in InitHeight, so it must run before positions mean anything.
 */
using UnityEngine;


public class ScrollPosition : MonoBehaviour  
{	
	public UIViewport uIViewport;
	public UIScrollBar uIScrollBar;
    private float modTop;
	private float modFullSize;
	private Transform vTr;
	private bool isInverse = false;
	private float pos;
	void Awake()
	{
		uIScrollBar =  GetComponent<UIScrollBar>();
	}
	
	void Start()
	{
		InitStart();
	}


	/// <summary>
	/// Searches only while vTr is unset, so a viewport found earlier or assigned through InitHeight
	/// is kept. If the list is empty or has no active entry, nothing is cached.
	/// </summary>
	void InitStart()
	{
		if(vTr == null){

			if(PopupListCamera.instance.Count == 0)
				return;

			foreach ( GameObject go in PopupListCamera.instance ) {
				if(!go.activeInHierarchy){
					continue;	
				}
				uIViewport = go.GetComponent<UIViewport>();
				vTr = uIViewport.transform;

	  	  		break;
	
			} // foreach		
	

		}
	
	}


	// 스크롤 세로 사이즈 설정
	public void SetScrollbarSize(float itemListHeight, UIScrollBar scrollBar, Transform topLeft, Transform bottomRight, bool isInverse = false)
	{
		this.isInverse = isInverse;
		float totalSize, areaSize;
		
		// The area height is the local y distance between the two corners; taking the absolute
		// value makes the corner order irrelevant.
		areaSize = Mathf.Abs(bottomRight.transform.localPosition.y - topLeft.transform.localPosition.y);
		
		// The bar size is the visible fraction of the list, e.g. an area of 300 over a list of 600
		// gives 0.5.
		totalSize = areaSize / itemListHeight;

		scrollBar.barSize = totalSize;
		
		// Starts at the top end: 0 normally, 1 in inverse mode.
		scrollBar.scrollValue = isInverse ? 1 : 0;
	}
	public void InitHeight(float topPosition, float height, UIViewport tempUIViewport = null)
	{
		InitStart();

	    if(transform == null || (tempUIViewport == null && uIViewport == null))
			return;

		float modScrollY = topPosition;
		
		// 높이 값 보정 
		UIRoot[] uis = transform.root.GetComponentsInChildren<UIRoot>(true);
		UIRoot ui = uis[0];
		// The height is scaled by the first UIRoot's y scale and negated, e.g. 800 at scale 0.0025
		// gives -2.
		float modHeight = -height * ui.transform.localScale.y;


		// 스크롤 뷰의 가로, 세로 길이 구하기
		if(tempUIViewport != null)
		{
			uIViewport = tempUIViewport;
			vTr = uIViewport.transform;
		
		}



		if(uIViewport.topLeft == null && GHGlobal.ShowDebugLog)
		{
			Debug.LogError(TG.GetAbsolutePath(uIViewport.transform));
				
		}
		if(uIViewport.topLeft == null || uIViewport.bottomRight == null)
			return;
		Vector3 viewportTopLeft = uIViewport.sourceCamera.WorldToScreenPoint(uIViewport.topLeft.position);
		Vector3 viewportBottomRight = uIViewport.sourceCamera.WorldToScreenPoint(uIViewport.bottomRight.position);
		// The rectangle is in normalized screen units, so its height is the fraction of the screen
		// height that the viewport covers.
		Rect viewportSize = new Rect((viewportTopLeft.x / Screen.width), (viewportBottomRight.y / Screen.height),
			(viewportBottomRight.x - viewportTopLeft.x) / Screen.width, (viewportTopLeft.y - viewportBottomRight.y) / Screen.height);

		float modViewportFullSize = uIViewport.fullSize * viewportSize.height;
		
		
		
		// fullSize is scaled by that fraction; modTop sits half of it below topPosition, and
		// modFullSize adds it to the negative height, e.g. -2 + 0.5 = -1.5.
		modTop = modScrollY - (modViewportFullSize * 0.5f);
		
		modFullSize = modHeight + modViewportFullSize;
		
	}

	/// <summary>
	/// Snaps the viewport to modTop, where UpdatePosition then reports 0.
	/// </summary>
	internal void InitCameraPos() {
		if(vTr == null)
			return;
		Vector3 pos = vTr.transform.position;
		pos.y = modTop;
		vTr.transform.position = pos;
	}

    private void Update()
    {
        // Updates only while at least one touch is active.
        if (Input.touchCount > 0)
        {
            UpdatePosition();
        }
    }


	// 일반적인 스크롤에서는 터치 시 갱신 되는 것 보다 강제로 몇 프레임씩 계속 갱신 하도록 하는 것이 더 효과적일지도 모름.
    void UpdatePosition()
    {
		if(vTr == null || uIScrollBar == null)
			return;

		// The scroll value is the offset from modTop divided by modFullSize, e.g. an offset of
		// -0.75 over -1.5 gives 0.5. An exact zero offset gives 0.
		Vector3 vTradfd = vTr.position;
		if
		( (vTradfd.y - modTop) == 0 ) {
			pos = 0;
		}
		else
			pos = (vTr.position.y - modTop) / modFullSize;
		// Inverse mode shifts the range by adding 1, e.g. -0.25 becomes 0.75.
		if(isInverse){
			pos = 1 + pos;
		}
		uIScrollBar.scrollValue = pos;
    }

	/// <summary>
	/// A public entry point so other code can force a refresh outside of touches.
	/// </summary>
	public void UpdatePosition_Pu(){
		UpdatePosition();
	}
}
