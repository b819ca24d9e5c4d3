/*
 * Finds, on first use, the cameras and the parent panel that an item list is shown with. The
 * itemCameras getter caches its list and sets itemParentPanel as a side effect. When this object
 * is the MenuContentsUI or MenuContentsUI2 singleton, it takes one camera and the panel from the
 * matching MenuMainItemListUI; otherwise it collects numbered cameras under its own ItemList
 * child.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContentsUI : MonoBehaviour
{
    public class CameraGroup 
    {
        public Camera camera;
        public UICamera uICamera;
        public UIViewport uIViewport;
        public UIDraggableCamera uIDraggableCamera;
    }
    /// <summary>
    /// Any of the four components is null if the transform lacks it.
    /// </summary>
    CameraGroup GetCameraGroup(Transform tr)
    {
        return new CameraGroup
        {
            camera = tr.GetComponent<Camera>(),
            uICamera = tr.GetComponent<UICamera>(),
            uIViewport = tr.GetComponent<UIViewport>(),
            uIDraggableCamera = tr.GetComponent<UIDraggableCamera>()
        };
    }

    List<CameraGroup> mItemCameras;

    public List<CameraGroup> itemCameras
    {
        get
        {
            // Built once; later reads return the cached list even if the hierarchy changes.
            if (mItemCameras == null)
            {
                mItemCameras = new List<CameraGroup>();

                // Comparing transforms tells which menu singleton this object is.
                if(MenuContentsUI.instance.transform == transform)
                {
                    var mMenuMainItemListUI = MenuMainItemListUI.instance;
                    Transform camera = mMenuMainItemListUI.transform.Find("Camera");
                    mItemCameras.Add(GetCameraGroup(camera));
                    itemParentPanel = mMenuMainItemListUI.transform.Find("AnchorCenter/Panel");
                }
                else if(MenuContentsUI2.instance.transform == transform)
                {
                    var mMenuMainItemListUI = MenuMainItemListUI2.instance;
                    Transform camera = mMenuMainItemListUI.transform.Find("Camera");
                    mItemCameras.Add(GetCameraGroup(camera));
                    itemParentPanel = mMenuMainItemListUI.transform.Find("AnchorCenter/Panel");                    
                }
                else
                {
                    itemParentPanel = transform.Find("ItemList/MiddleAnchor/Panel");

                    // Looks for Camera1 through Camera9 and stops at the first gap, e.g. Camera1,
                    // Camera2 and Camera4 give two groups.
                    for (int i = 1; i < 10; i++)
                    {
                        Transform camera = transform.Find("ItemList/Camera" + i);
                        if (camera == null)
                            break;
                        mItemCameras.Add(GetCameraGroup(camera));
                    }
                }
                    
                
            }

            return mItemCameras;
        }
    }

    Transform itemParentPanel;

    public Transform ItemParentPanel
    {
        get
        {
            if (itemParentPanel == null)
            {
                // If this is read before itemCameras on a menu singleton, it holds the local path
                // until itemCameras overwrites it.
                itemParentPanel = this.transform.Find("ItemList/MiddleAnchor/Panel");
            }

            return itemParentPanel;
        }
    }
}
