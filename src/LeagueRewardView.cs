/*
 * Builds a scrolling list of league reward rows, one per monster arena grade, and frames the drag
 * camera on the player's current grade. Init must run first: it looks up the scene objects, points
 * the drag camera and viewport at the list, then fills it. The built rows live in a static list.
 * Disabling or closing the view destroys them, and closing also restores the camera's saved bounds
 * root and returns to the ranking list. While enabled, the view sits on the global close stack,
 * keyed by its instance ID.
 */
using UnityEngine;



public class LeagueRewardView : GHSingleton<LeagueRewardView, LeagueRewardViewAttribute>
{
	/// <summary>
	/// Display state of a row, chosen from its grade relative to the player's grade: UnLock below
	/// it, Active at it, LockB one above it, and Lock beyond that.
	/// </summary>
	public enum RewardItemState
	{
		Lock = 0,
		UnLock,
		Active,
        LockB
    };

	private UIDraggableCamera uIDraggableCamera;
	private Transform originRootForBound;
	private UIViewport uIViewport;
	private GameObject m_ItemBox;
	private UIAnchor m_ItemBoxUIAnchor;
	private Transform itemListParent;
	private Transform cameraInitPosTr;
	private Transform topLeft;
	private Transform bottomRight;

	private Transform menuContentsUI2;
	private Transform menuMainItemListUI2;
	private  UIScrollBar itemListScrollBar;

	/// <summary>
	/// Static, so the rows outlive a single view instance; each build appends to it and
	/// DestroyItemBox empties it.
	/// </summary>
	private static BetterList<LeagueRewardViewItem> RewardItemBoxs = new BetterList<LeagueRewardViewItem>();

	void OnEnable()
	{
		// Registering MessageClose lets the global close handling dismiss this view; OnDisable
		// removes the entry with the same ID.
		GHGlobal.UICloser uiRemove = new GHGlobal.UICloser(this.gameObject.GetInstanceID());

		uiRemove.closeFn = MessageClose;
		uiRemove.tr = this.transform;

		GHGlobal.PushUiCloserStack(uiRemove);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
		DestroyItemBox();
	}

	void SettingPrefabs()
	{
		menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		
		uIDraggableCamera = GameObject.Find ("MenuMainItemListUI2/Camera").GetComponent<UIDraggableCamera> ();
		// Saved so that MessageClose can give the camera back its previous bounds root after Init
		// retargets it to the row list.
		originRootForBound = uIDraggableCamera.rootForBounds;

		uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
		m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueRewardViewItem").gameObject;
		// The row stays hidden and serves as a template; each clone is activated at the end of
		// LeagueRewardViewItem.InitLeagueReward.
		m_ItemBox.SetActive(false);
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		topLeft = menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/TopLeft");
		bottomRight = menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/BottomRight2");

		cameraInitPosTr = menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/CameraInitPos");
		itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueRewardViewItemList");

		itemListScrollBar = transform.FindChild ("ScrollBar").GetComponent<UIScrollBar>();
		StagePropertie.RegisteUnload(this);
	}
    
    public void Init()
    {
        SettingPrefabs();

		uIDraggableCamera.Press(true);
		// A zero x scale cancels horizontal drag movement, so the list only scrolls vertically.
		uIDraggableCamera.scale = new Vector2(0,1);

		uIDraggableCamera.rootForBounds = itemListParent;
        uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        MessageShowLeagueReward();
    }

	public void MessageShowLeagueReward()
	{
        Vector3 monsterFirstPos = new Vector3(-1.7f, 0, 0);
        Vector3 moveToPos = new Vector3(-1.7f, 0, 0);
        Vector3 moveLastPos = new Vector3(-1.7f, 0, 0);

        RewardItemState state = RewardItemState.Lock;


        // Example with five grades and mAGrade 3: rows 0 to 2 get UnLock, row 3 gets Active and
        // row 4 gets LockB. With mAGrade 0, row 0 is Active, row 1 is LockB and the rest are Lock.
        for (int i = 0; i < GlobalData.instance.monsterArenaAttributes.Length; i++)
        {
            state = RewardItemState.Lock;

            if (i == GHGlobal.instance.userInfo.mAGrade)
            {
                state = RewardItemState.Active;
            }
            else if (i == (GHGlobal.instance.userInfo.mAGrade + 1))
            {
                state = RewardItemState.LockB;
            }

            // This test runs after the equality tests, so any row below the player's grade ends as
            // UnLock.
            if (i < GHGlobal.instance.userInfo.mAGrade)
            {
                state = RewardItemState.UnLock;
            }

            var itemBox = (GameObject)TG.Instantiate (m_ItemBox);
			var rewardBox = itemBox.GetComponent<LeagueRewardViewItem>();
			
			RewardItemBoxs.Add(rewardBox);

			itemBox.transform.parent = itemListParent;
			// Rows are stacked 100 units apart going upward, so row i sits at y = 100 * i.
			itemBox.transform.localPosition = new Vector3(0,100*i,0);
			itemBox.transform.localScale = Vector3.one;

            rewardBox.InitLeagueReward(i, state);

            if (state == RewardItemState.Active)
            {
                moveToPos.y = itemBox.transform.localPosition.y;

                // For the first two grades the camera target is fixed at 160 instead of the row's
                // own height.
                if (i< 2)
                {
                    moveToPos.y = 160;
                }
            }
            // This is overwritten on each pass, so after the loop it holds the last row's y minus
            // 153.21, the furthest the camera may go.
            moveLastPos.y = itemBox.transform.localPosition.y - 153.21f;
        }

        Vector3 pos = cameraInitPosTr.localPosition;
        monsterFirstPos.y = pos.y;

        // Clamps the target between the initial camera height and the last-row limit. Example:
        // with five rows and the Active row at 3 (y 300), the limit is 400 - 153.21 = 246.79, and
        // an initial height below 300 sends the camera to 246.79. With no Active row, the target
        // stays at y 0.
        if (moveToPos.y <= monsterFirstPos.y)
		{
			uIDraggableCamera.transform.localPosition = monsterFirstPos;
		}
		else if (moveToPos.y >= moveLastPos.y)
		{
			uIDraggableCamera.transform.localPosition = moveLastPos;
		}
		else
		{
			uIDraggableCamera.transform.localPosition = moveToPos;
		}


		// Content height at 100 units per row, for example 500 for five grades; it sizes the
		// scroll bar and scroll range.
		float totalHieght = 100*GlobalData.instance.monsterArenaAttributes.Length;

		var sp= itemListScrollBar.GetComponent<ScrollPosition>();
		sp.SetScrollbarSize(totalHieght, this.itemListScrollBar, this.topLeft, this.bottomRight, true);
		sp.InitHeight( this.itemListParent.position.y, totalHieght, uIViewport);
		
		if(sp != null)
		{
			sp.UpdatePosition_Pu();
		}
    }

	public void ScrollOnoff(bool Onoff)
	{
		if(Onoff)
		{
			itemListScrollBar.gameObject.SetActive(true);
		}
		else
		{
			itemListScrollBar.gameObject.SetActive(false);
		}
	}
	
	public void DestroyItemBox()
	{
		// Rows that were already destroyed compare equal to null in Unity and are skipped.
		foreach (var item in RewardItemBoxs)
		{
			if (item == null)
			{
				continue;
			}
			
			Destroy(item.gameObject);
		}

		RewardItemBoxs.Clear ();
	}
	
	
	void MessageClose()
	{

		// Deactivating an active view runs OnDisable, which leaves the close stack and destroys
		// the rows. The DestroyItemBox call that follows then finds the list already cleared.
		gameObject.SetActive(false);
		DestroyItemBox();

        uIDraggableCamera.rootForBounds = originRootForBound;

        // Returns to the league info screen by showing its ranking list.
        GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.Show_RankingList();
    }
}
