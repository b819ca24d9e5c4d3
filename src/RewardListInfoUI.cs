/*
 * Displays one or more rewards in a popup, borrowing the shared item-list UI's viewport, anchor,
 * draggable camera and box template. Every UIOpen overload goes through Init, which caches scene
 * references once, saves and raises the menu camera's depth and stores an optional close callback.
 * The list form can first merge same-type currency entries, then picks the single or multi layout
 * by the resulting count, and each layout can register the rewards with RewardManager before
 * building boxes. Clear, an override of the base class, runs the callback, destroys the boxes and
 * restores the camera depth and draggable bounds root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the singleton its parent path, its prefab name and a local position of z −1000.
/// </summary>
public class RewardListInfoUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return string.Format("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"); } }
    public override string PrefabName { get { return string.Format("RewardListInfoUI"); } }
    public override MessageVector3 LocalPosition { get { return new Vector3(0f, 0f, -1000f); } }
}

public class RewardListInfoUI : BasicMainUI<RewardListInfoUI, RewardListInfoUIAttribute>
{
    /// <summary>
    /// Boxes made by either layout; DestroyItemBox destroys and empties them.
    /// </summary>
    private List<GameObject> _BoxList = new List<GameObject>();

    private Camera _MenuUICamera;
    private UIViewport _Viewport;
    private UIAnchor _ItemBoxUIAnchor;
    private UIDraggableCamera _DraggableCamera;
    private Transform _OriginRootForBounds;

    private Transform _ItemListParent;
    private GameObject _ItemBox;

    private GameObject _SingleListGroup;
    private GameObject _MultiListGroup;
    private Transform _SingleListTopLeft;
    private Transform _SingleListBotRight;
    private Transform _MultiListTopLeft;
    private Transform _MultiListBotRight;

    /// <summary>
    /// Reward types whose amounts OverlapItemsMerge sums; built on the first Init and kept
    /// afterwards.
    /// </summary>
    private REWARD_TYPE[] _MergeIndex = null;
    private Action _CloseCB;
    /// <summary>
    /// Menu camera depth saved by Init and restored by Clear.
    /// </summary>
    private float _MenuUICameraOrginDetph;

    private bool isSettingPrefabs             = false;

    /// <summary>
    /// Runs once per instance because of isSettingPrefabs. It takes the viewport and draggable
    /// camera from the shared list UI's Camera child and saves the draggable camera's current
    /// rootForBounds, so Clear can put it back after the multi layout replaces it.
    /// </summary>
    private void SettingPrefabs()
    {
        if (isSettingPrefabs)
            return;

        _MenuUICamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        Transform tempListUITr = GameObject.Find("MenuMainItemListUI2").transform;

        _Viewport = tempListUITr.FindChild("Camera").GetComponent<UIViewport>();
        _DraggableCamera = tempListUITr.FindChild("Camera").GetComponent<UIDraggableCamera>();
        _OriginRootForBounds = _DraggableCamera.rootForBounds;
        _ItemBoxUIAnchor = tempListUITr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        _ItemBox = tempListUITr.FindChild("AnchorCenter/Panel/ReceiveItemBox").gameObject;
        _ItemListParent = tempListUITr.FindChild("AnchorCenter/Panel/ReceiveItemBoxList");

        _SingleListGroup = transform.FindChild("SingleList").gameObject;
        _MultiListGroup = transform.FindChild("MultiList").gameObject;
        _SingleListTopLeft = transform.FindChild("SingleList/DregRect/TopLeft");
        _SingleListBotRight = transform.FindChild("SingleList/DregRect/BotRight");
        _MultiListTopLeft = transform.FindChild("MultiList/DregRect/TopLeft");
        _MultiListBotRight = transform.FindChild("MultiList/DregRect/BotRight");

        isSettingPrefabs = true;
    }

    /// <summary>
    /// The depth is saved before it is set to 5 so Clear can restore it, and the draggable camera
    /// is moved back to the world origin on every opening.
    /// </summary>
    private void Init(Action closeCallBack = null)
    {
        base.UIOpen(OPTION.UICloser);
        SettingPrefabs();

        _CloseCB = closeCallBack;

        _DraggableCamera.transform.position = Vector3.zero;
        _MenuUICameraOrginDetph = _MenuUICamera.depth;
        _MenuUICamera.depth = 5;

        // Disabling and re-enabling the UICamera runs its OnDisable and OnEnable handlers right
        // after the depth change; Clear repeats this after restoring the depth.
        UICamera UIcamera = _MenuUICamera.GetComponent<UICamera>();
        UIcamera.enabled = false;
        UIcamera.enabled = true;

        if (_MergeIndex == null)
            _MergeIndex = new REWARD_TYPE[6]{ REWARD_TYPE.eREWARD_CRYSTAL,
                                                REWARD_TYPE.eREWARD_CRYSTAL_PAY,
                                                REWARD_TYPE.eREWARD_GOLD,
                                                REWARD_TYPE.eREWARD_MEDAL,
                                                REWARD_TYPE.eREWARD_HUNTER_POINT,
                                                REWARD_TYPE.eREWARD_MILEAGE};
    }

    /// <summary>
    /// Converts one server reward into a REWARD_OBJECT, takes its class from characterType and
    /// opens the single layout through the next overload.
    /// </summary>
    public new void UIOpen(REWARD_OBJECT_SERVER mailInfo, bool isAddReceiveItem, Action closeCallBack = null)
    {
        UIOpen(new REWARD_OBJECT(mailInfo.nType, mailInfo.eid, mailInfo.cid, mailInfo.nAdditionalInfo, mailInfo.iGemLeftStyle, mailInfo.iGemMidStyle, mailInfo.iGemRightStyle, mailInfo.iStyle, mailInfo.iOptionType1, mailInfo.iOptionLev1),
            (Server.ClassType)mailInfo.characterType,
            isAddReceiveItem, closeCallBack);
    }

    /// <summary>
    /// Opens the single layout directly; no merging applies to a single reward.
    /// </summary>
    public void UIOpen(REWARD_OBJECT mailInfo, Server.ClassType classType, bool isAddReceiveItem, Action closeCallBack = null)
    {
        Init(closeCallBack);

        SingleRewardUIRefresh(mailInfo, classType, isAddReceiveItem);
    }

    public void UIOpen(List<REWARD_OBJECT_SERVER> mailInfos, bool isAddReceiveItem, bool isOverlapMerge = true, Action closeCallBack = null)
    {
        // Each entry is added with its own character type; the class type passed on is the last
        // entry's, and the start character class stays only when the list is empty.
        Server.ClassType _ClassType = GHGlobal.instance.userInfo.startCharacterClassType;
        List<REWARD_OBJECT> temp = new List<REWARD_OBJECT>();
        for(int i=0; i< mailInfos.Count; i++)
        {
            _ClassType = (Server.ClassType)mailInfos[i].characterType;
            temp.Add(new REWARD_OBJECT(mailInfos[i].nType, mailInfos[i].eid,mailInfos[i].cid,mailInfos[i].nAdditionalInfo, mailInfos[i].iGemLeftStyle, mailInfos[i].iGemMidStyle, mailInfos[i].iGemRightStyle, mailInfos[i].iStyle, mailInfos[i].iOptionType1, mailInfos[i].iOptionLev1));
            if (isAddReceiveItem)
                RewardManager.instance.AddReceiveItem(temp[i], _ClassType);
        }
        // The entries were already registered above with their own class types, so false is passed
        // on to keep the next overload from registering them again.
        UIOpen(temp, _ClassType, false, isOverlapMerge, closeCallBack);
    }

    /// <summary>
    /// Merging can change the count, so the layout is chosen afterwards: exactly one remaining
    /// reward uses the single layout, and any other count, including zero, uses the multi layout.
    /// When isAddReceiveItem is true, every reward is registered with the same classType.
    /// </summary>
    public void UIOpen(List<REWARD_OBJECT> mailInfos, Server.ClassType classType, bool isAddReceiveItem, bool isOverlapMerge = true, Action closeCallBack = null)
    {
        Init(closeCallBack);

        if (isOverlapMerge)
            OverlapItemsMerge(ref mailInfos);

        if (mailInfos.Count == 1)
        {
            SingleRewardUIRefresh(mailInfos[0], classType, isAddReceiveItem);
        }
        else
        {
            MultiRewardUIRefresh(mailInfos, classType, isAddReceiveItem);
        }
    }

    /// <summary>
    /// Registers the reward if asked and points the viewport at the single group's corners. It sets
    /// the drag scale to zero on both axes so the list does not move, then places one box at the
    /// list origin.
    /// </summary>
    private void SingleRewardUIRefresh(REWARD_OBJECT rewardInfo, Server.ClassType classType, bool isAddReceiveItem)
    {
        if (isAddReceiveItem)
            RewardManager.instance.AddReceiveItem(rewardInfo, classType);

        _SingleListGroup.SetActive(true);

        _Viewport.topLeft = _SingleListTopLeft;
        _Viewport.bottomRight = _SingleListBotRight;
        _Viewport.sourceCamera = _MenuUICamera;
        _ItemBoxUIAnchor.uiCamera = _MenuUICamera;
        _DraggableCamera.scale = new Vector2(0, 0);

        GameObject _itemBox = (GameObject)TG.Instantiate(_ItemBox);
        ReceiveItemBox _itemBoxcs = _itemBox.GetComponent<ReceiveItemBox>();

        _itemBoxcs.Init(rewardInfo, false, classType);
        _itemBox.transform.parent = _ItemListParent;
        _itemBox.transform.localPosition = new Vector3(0, 0f, 0);
        _itemBox.transform.localScale = Vector3.one;
        _itemBox.SetActive(true);
        _BoxList.Add(_itemBox);
    }

    /// <summary>
    /// Registers all rewards first, then allows vertical drag only (scale 0, 1) with the box list
    /// as the bounds root. Boxes step down 95 units from y 175, so indices 0, 1 and 2 land at 175,
    /// 80 and −15. Each box's second Init argument is true only when there are more than four
    /// rewards.
    /// </summary>
    private void MultiRewardUIRefresh(List<REWARD_OBJECT> rewardInfos, Server.ClassType classType, bool isAddReceiveItem)
    {
        for (int i = 0; i < rewardInfos.Count; i++){
            if (isAddReceiveItem)
                RewardManager.instance.AddReceiveItem(rewardInfos[i], classType);
        }

        _MultiListGroup.SetActive(true);

        _Viewport.topLeft = _MultiListTopLeft;
        _Viewport.bottomRight = _MultiListBotRight;
        _Viewport.sourceCamera = _MenuUICamera;
        _ItemBoxUIAnchor.uiCamera = _MenuUICamera;
        _DraggableCamera.scale = new Vector2(0, 1);
        _DraggableCamera.rootForBounds = _ItemListParent;

        for (int i = 0; i < rewardInfos.Count; i++)
        {
            GameObject _itemBox = (GameObject)TG.Instantiate(_ItemBox);
            ReceiveItemBox _itemBoxcs = _itemBox.GetComponent<ReceiveItemBox>();

            _itemBoxcs.Init(rewardInfos[i], rewardInfos.Count > 4, classType);

            _itemBox.transform.parent = _ItemListParent;
            _itemBox.transform.localPosition = new Vector3(0, (-95 * i) + 175, 0);
            _itemBox.transform.localScale = Vector3.one;
            _itemBox.SetActive(true);

            _BoxList.Add(_itemBox);
        }
    }

    /// <summary>
    /// For each merge type with two or more matches, the amounts of all earlier matches are added
    /// into the last match, and the earlier ones are removed. Example: gold 100, item, gold 50,
    /// gold 30 becomes item, gold 180. The += goes through a list indexer, so REWARD_OBJECT is a
    /// reference type. The caller's objects are changed as well as its list, which is edited in
    /// place. Types with zero or one match are left alone.
    /// </summary>
    private void OverlapItemsMerge(ref List<REWARD_OBJECT> rewardInfos)
    {
        List<REWARD_OBJECT> removeRewardInfos = new List<REWARD_OBJECT>();

        for (int i = 0; i < _MergeIndex.Length; i++)
        {
            List<REWARD_OBJECT> mergeRewardInfos = rewardInfos.FindAll(p => p.nType == (int)_MergeIndex[i]);
            if (mergeRewardInfos != null && mergeRewardInfos.Count > 1)
            {
                for (int j = 0; j < mergeRewardInfos.Count; j++)
                {
                    if (j != (mergeRewardInfos.Count - 1))
                    {
                        mergeRewardInfos[mergeRewardInfos.Count - 1].nAdditionalInfo += mergeRewardInfos[j].nAdditionalInfo;
                        removeRewardInfos.Add(mergeRewardInfos[j]);
                    }
                }
            }
        }

        for (int i = 0; i < removeRewardInfos.Count; i++)
        {
            rewardInfos.Remove(removeRewardInfos[i]);
        }
    }

    private void DestroyItemBox()
    {
        for (int i = 0; i < _BoxList.Count; i++)
            Destroy(_BoxList[i]);
        _BoxList.Clear();
    }

    /// <summary>
    /// The close callback runs before the boxes are destroyed and the camera is restored. Restoring
    /// rootForBounds undoes the multi layout's change, and hiding both groups leaves neither layout
    /// showing for the next opening; always returns true.
    /// </summary>
    protected override bool Clear()
    {
        if (_CloseCB != null)
            _CloseCB();

        DestroyItemBox();

        _MenuUICamera.depth = _MenuUICameraOrginDetph;
        _DraggableCamera.rootForBounds = _OriginRootForBounds;

        UICamera UIcamera = _MenuUICamera.GetComponent<UICamera>();
        UIcamera.enabled = false;
        UIcamera.enabled = true;

        _SingleListGroup.SetActive(false);
        _MultiListGroup.SetActive(false);

        return true;
    }
}
