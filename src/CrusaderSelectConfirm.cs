/*
 * Shows a confirmation popup with the player's crusade guardians laid out in a fixed grid of 20
 * slots. Init registers the popup for unloading, SettingPrefabs finds the list parent once and the
 * guardian template on every call, and LoadSelectedGuardian clones the template for each owned
 * guardian and then fills the remaining slots with empty boxes. Confirming applies the deck change
 * through CrusaderMatchInfo before clearing the boxes and hiding; cancelling, which is also what
 * the UI closer stack calls, only clears and hides. The created boxes live in a static list that
 * DestroyItemBox destroys and empties.
 */
using System.Collections.Generic;
using static Definition;
using Server;
using UnityEngine;
using static Server.MsgStruct;

public class CrusaderSelectConfirmAttribute : GHSingletonAttribute
{
    /// <summary>
    /// 본래 있을 경로를 작성해 줍니다.
    /// </summary>
    public override string OrigianlPath
    {
        get { return @"MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    /// <summary>
    /// 생성될 싱글톤의 Prefab이름을 작성해 줍니다. 이름을 작성해 주지 않을경우
    /// 자신과 이름이 동일한 Prefab을 자동으로 찾아서 생성할 것입니다.
    /// </summary>
    public override string PrefabName
    {
        get { return @"CrusaderSelectConfirm"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0, 0, -1000.17f); }
    }
}

public class CrusaderSelectConfirm : GHSingleton<CrusaderSelectConfirm, CrusaderSelectConfirmAttribute>
{
    Transform menuMainItemListUI2;
    Transform menuUI;
    Transform itemSelectCrusaderList;
    /// <summary>
    /// Twenty slots, owned guardians first and empty boxes after; the number of owned guardians
    /// with a nonzero eid must not exceed 20.
    /// </summary>
    GameObject[] myGuardianItems = new GameObject[20];
    /// <summary>
    /// Static and created only on the first SettingPrefabs call; DestroyItemBox does nothing while
    /// it is still null.
    /// </summary>
    static List<GameObject> itemBoxs;
    GameObject originalGuardianItem;

    #region Excute 관련

    public delegate void ExcuteFn();
    public ExcuteFn m_ExcuteFunction;

    #endregion

    #region MonoBehaviour functions

    #region Etc...

    /// <summary>
    /// 이때 제대로 클릭체크를 할 수 있도록 
    /// 리스트에 추가해 줍니다...
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser tempCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        // Closing through the shared closer stack runs MessageCancle, so it discards the boxes
        // without changing the deck.
        tempCloser.closeFn = MessageCancle;
        tempCloser.tr = transform;
        GHGlobal.PushUiCloserStack(tempCloser);
    }

    /// <summary>
    /// 해제될코드에서도 삭제 해줍니다..
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    #endregion

    #endregion

    #region deinstantiate 관련

    /// <summary>
    /// Destroys the item box.
    /// </summary>
    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            //내 파티원
            foreach (GameObject item in itemBoxs)
            {
                Destroy(item);
            }

            itemBoxs.Clear();
        }
    }

    #endregion

    #region 프로퍼티

    #endregion

    #region instantiate 관련

    bool IsSettingPrefabs = false;

    /// <summary>
    /// Settings the prefabs.
    /// </summary>
    void SettingPrefabs()
    {
        // The list and its parent are found once per instance, while the guardian template below
        // is looked up again on every call.
        if (IsSettingPrefabs == false)
        {
            if (itemBoxs == null)
            {
                itemBoxs = new List<GameObject>();
            }

            menuUI = GameObject.Find(@"MenuUI").transform;
            itemSelectCrusaderList = menuUI.FindChild(@"MenuConfirmUI/Camera/Panel_Items/ItemSelectCrusaderList").transform;

            IsSettingPrefabs = true;
        }

        menuMainItemListUI2 = GameObject.Find(@"MenuMainItemListUI2").transform;
        originalGuardianItem = menuMainItemListUI2.FindChild(@"AnchorCenter/Panel/GuardianItem").gameObject;
    }

    #endregion

    #region 기능 함수

    public void Init()
    {
        StagePropertie.RegisteUnload(this, false);

        SettingPrefabs();

        LoadSelectedGuardian();
    }

    #region 선택된 수호신 불러오기
    void LoadSelectedGuardian()
    {
        //중앙 길드 - 실제 수호신
        int itOwnedCrusadeGuardianIndex = 0;

        foreach (KeyValuePair<long, CRUSADE_GUARDIAN> _getGuardianInfo in MyGuardianList.instance.m_guardianInfos)
        {
            // Entries with eid 0 are skipped and take no slot, so owned guardians stay packed from
            // slot 0.
            if (_getGuardianInfo.Value.eid == 0)
            {
                continue;
            }
            myGuardianItems[itOwnedCrusadeGuardianIndex] = (GameObject)TG.Instantiate(originalGuardianItem);
			
            GuardianBox _itemBox = myGuardianItems[itOwnedCrusadeGuardianIndex].GetComponent<GuardianBox>();
            // The displayed info comes from guardianInfoMap looked up by eid, not from the
            // CRUSADE_GUARDIAN entry itself.
            Client.GuardianInfo _guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(_getGuardianInfo.Value.eid);

            _itemBox.InitGuardianInfo(_guardianInfo, MyGuardianList.SortType.None, true);
            // Collider off, so the boxes are shown but do not respond to clicks.
            _itemBox.GetComponent<BoxCollider>().enabled = false;
            myGuardianItems[itOwnedCrusadeGuardianIndex].name = originalGuardianItem.name + itOwnedCrusadeGuardianIndex;
			myGuardianItems[itOwnedCrusadeGuardianIndex].transform.parent = itemSelectCrusaderList;
            // Uses the layer of this popup's parent so the clones share the popup's layer rather
            // than the template's.
            myGuardianItems[itOwnedCrusadeGuardianIndex].layer = transform.parent.gameObject.layer;
            myGuardianItems[itOwnedCrusadeGuardianIndex].transform.localScale = Vector3.one;
            // Five columns 94 apart and rows 96 down, offset from the template's position: slot 7
            // is at x + 188, y - 96.
            myGuardianItems[itOwnedCrusadeGuardianIndex].transform.localPosition = new Vector3(originalGuardianItem.transform.localPosition.x + 94 * (itOwnedCrusadeGuardianIndex % 5), originalGuardianItem.transform.localPosition.y - 96 * (itOwnedCrusadeGuardianIndex / 5), originalGuardianItem.transform.localPosition.z);
            myGuardianItems[itOwnedCrusadeGuardianIndex].SetActive(true);
            itemBoxs.Add(myGuardianItems[itOwnedCrusadeGuardianIndex]);
			itOwnedCrusadeGuardianIndex++;
        }

        // 빈 전투박스
		for (; itOwnedCrusadeGuardianIndex < 20; itOwnedCrusadeGuardianIndex++)
        {
            myGuardianItems[itOwnedCrusadeGuardianIndex] = (GameObject)TG.Instantiate(originalGuardianItem);
            GuardianBox _itemBox = myGuardianItems[itOwnedCrusadeGuardianIndex].GetComponent<GuardianBox>();
            _itemBox.InitEmptyBox();
            _itemBox.GetComponent<BoxCollider>().enabled = false;
            myGuardianItems[itOwnedCrusadeGuardianIndex].name = originalGuardianItem.name + itOwnedCrusadeGuardianIndex;
            myGuardianItems[itOwnedCrusadeGuardianIndex].transform.parent = itemSelectCrusaderList;
            myGuardianItems[itOwnedCrusadeGuardianIndex].layer = transform.parent.gameObject.layer;
            myGuardianItems[itOwnedCrusadeGuardianIndex].transform.localScale = Vector3.one;
            myGuardianItems[itOwnedCrusadeGuardianIndex].transform.localPosition = new Vector3(originalGuardianItem.transform.localPosition.x + 94 * (itOwnedCrusadeGuardianIndex % 5), originalGuardianItem.transform.localPosition.y - 96 * (itOwnedCrusadeGuardianIndex / 5), originalGuardianItem.transform.localPosition.z);
            myGuardianItems[itOwnedCrusadeGuardianIndex].SetActive(true);
            itemBoxs.Add(myGuardianItems[itOwnedCrusadeGuardianIndex]);
        }
    }
    #endregion

    /// <summary>
    /// The deck change runs before the boxes are destroyed and the popup hidden.
    /// </summary>
    void MessageConfirm()
    {
        CrusaderMatchInfo.instance.ChangeCrusaderDeck();

        DestroyItemBox();
        gameObject.SetActive(false);
    }

    void MessageCancle()
    {
        DestroyItemBox();
        gameObject.SetActive(false);
    }
    #endregion
}
