/*
 * Drives a guild-war ban picker. Init resolves the UI, builds a grid of eligible guardians
 * filtered by element, and then replays the ban list already stored in the match info. Up to three
 * picks are tracked in guardianIDBanList, keyed by base monster ID, and each pick is mirrored by a
 * check mark over its grid box and by an icon in a bottom slot. The element toggles rebuild the
 * grid but keep the current picks. Confirm, for managers only, converts the picks to guardian IDs,
 * sends them to the server, and on reply stores them as the match's ban list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildWarBanList : MonoBehaviour
{
    /// <summary>
    /// Set only through InitInstance, so it stays null until something calls that method.
    /// </summary>
    public static GuildWarBanList instance = null;

    private GameObject m_BtnConfirm;
    private Vector3 btnConfirmPos = Vector3.zero;

    private Transform menuMainItemListUI;
    private Transform menuContentsUI2 = null;
    private Transform m_ItemListParent = null;
    private GameObject m_ItemBox;

    private UISlicedSprite btnFire;
    private UISlicedSprite btnWater;
    private UISlicedSprite btnNature;
    private UISlicedSprite btnLight;
    private UISlicedSprite btnDarkness;
    private bool isSettingPrefab = false;

    /// <summary>
    /// Maps a picked base monster ID to the check mark that was activated for it, so that a
    /// deletion can hide that same mark. AddGuardianInfo only adds an entry when an inactive mark
    /// is free, so it never holds more than the three marks.
    /// </summary>
    private Dictionary<int, GameObject> guardianIDBanList = new Dictionary<int, GameObject>();
    /// <summary>
    /// These three arrays line up by slot index: checkMark[i] and bottomBox[i] are claimed together
    /// in AddGuardianInfo.
    /// </summary>
    private GameObject[] checkMark = new GameObject[3];
    private GuildWarDefensiveTacticsListBox[] bottomBox = new GuildWarDefensiveTacticsListBox[3];

    public BetterList<GuildWarDefensiveTacticsListBox> ableBanListBox = new BetterList<GuildWarDefensiveTacticsListBox>();
    private List<GlobalData.GuardianAttribute> ableBanGuardianList = new List<GlobalData.GuardianAttribute>();
    /// <summary>
    /// Per-element filter flags. Init sets all five to true and the Message handlers flip them. An
    /// element missing from this map counts as off in AbleBanGuardianList.
    /// </summary>
    private Dictionary<Attackable.MonsterElement, bool> elementalOnOffSort = new Dictionary<Attackable.MonsterElement, bool>();
    public void InitInstance()
    {
        instance = this;
    }
    /// <summary>
    /// Hiding the panel, for example through CloseFn, destroys the generated grid boxes and clears
    /// the marks and bottom slots.
    /// </summary>
    void OnDisable()
    {
        DestroyItemBox();
    }
    void OnDestroy()
    {
        // Clears the static reference only if it still points at this component, so a newer
        // instance that registered itself is left in place.
        if (instance == this)
        {
            instance = null;
        }
    }
    /// <summary>
    /// Looks up the buttons, grid parent, template box, check marks, bottom slots and element icons
    /// by hierarchy path. Init relies on every one of these paths existing.
    /// </summary>
    void SettingPrefab()
    {
        if(isSettingPrefab == false)
        {
            m_BtnConfirm = transform.FindChild("BtnConfirm").gameObject;

            menuMainItemListUI = GameObject.Find("MenuMainItemListUI2").transform;
            m_ItemListParent = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList");
            m_ItemBox = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItem").gameObject;

            checkMark[0] = m_ItemListParent.FindChild("Checkmark0").gameObject;
            checkMark[1] = m_ItemListParent.FindChild("Checkmark1").gameObject;
            checkMark[2] = m_ItemListParent.FindChild("Checkmark2").gameObject;

            bottomBox[0] = transform.FindChild("BanIconGroup/BanIcon0").GetComponent<GuildWarDefensiveTacticsListBox>();
            bottomBox[1] = transform.FindChild("BanIconGroup/BanIcon1").GetComponent<GuildWarDefensiveTacticsListBox>();
            bottomBox[2] = transform.FindChild("BanIconGroup/BanIcon2").GetComponent<GuildWarDefensiveTacticsListBox>();
            // Non-managers never see the confirm button. MessageConfirm repeats the same check.
            if(GuildWarInfo.instance.isManager == false)
            {
                m_BtnConfirm.SetActive(false);
            }
            btnFire = transform.FindChild("AttributeIconGroup/Fire").GetComponent<UISlicedSprite>();
            btnWater = transform.FindChild("AttributeIconGroup/Water").GetComponent<UISlicedSprite>();
            btnNature = transform.FindChild("AttributeIconGroup/Nature").GetComponent<UISlicedSprite>();
            btnLight = transform.FindChild("AttributeIconGroup/Light").GetComponent<UISlicedSprite>();
            btnDarkness = transform.FindChild("AttributeIconGroup/Darkness").GetComponent<UISlicedSprite>();
        }
    }
    /// <summary>
    /// The order matters. Old boxes are destroyed and the filter is reset before the eligible list
    /// is built. The panel is activated before boxes are created from it. The stored ban list is
    /// replayed last, because it needs the boxes to exist.
    /// </summary>
    public void Init()
    {
        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.BanList;
        SettingPrefab();
        // Every element starts enabled, so the icon colours are reset to match the flags set
        // below.
        btnFire.color = UIColor.white;
        btnWater.color = UIColor.white;
        btnNature.color = UIColor.white;
        btnLight.color = UIColor.white;
        btnDarkness.color = UIColor.white;
        DestroyItemBox();
        elementalOnOffSort.Clear();
        elementalOnOffSort.Add(Attackable.MonsterElement.Fire, true);
        elementalOnOffSort.Add(Attackable.MonsterElement.Water, true);
        elementalOnOffSort.Add(Attackable.MonsterElement.Nature, true);
        elementalOnOffSort.Add(Attackable.MonsterElement.Light, true);
        elementalOnOffSort.Add(Attackable.MonsterElement.Darkness, true);

        AbleBanGuardianList();
        GuildWarDefensiveTactics.instance.SetCamera(_isScaleX: false);
        gameObject.SetActive(true);
        CreateBanListBox();

        InitGuardianList();
    }
    /// <summary>
    /// Rebuilds the picks from the server-side ban list instead of from local state, which is why
    /// guardianIDBanList is cleared first. Each stored guardian ID is converted to its base ID and
    /// matched against grid boxes. Bottom boxes are skipped.
    /// </summary>
    void InitGuardianList()
    {
        guardianIDBanList.Clear();
        Dictionary<int, GuildWarDefensiveTacticsListBox> readyBanList = new Dictionary<int, GuildWarDefensiveTacticsListBox>();
        if (ableBanListBox != null && GuildWarManager.instance._ourGuildWarMatchInfo != null)
        {
            foreach (GuildWarDefensiveTacticsListBox box in ableBanListBox)
            {
                if (box.GetIsBottomBox() == true)
                {
                    continue;
                }
                // A slot with ID 0 is treated as empty. ContainsKey keeps only the first matching
                // box per slot.
                if ((GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben1_ID != 0) && (box.monsterID == GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben1_ID).GuardianBaseID) && (readyBanList.ContainsKey(1) == false))
                {
                    readyBanList.Add(1, box);
                }
                if ((GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben2_ID != 0) && (box.monsterID == GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben2_ID).GuardianBaseID) && (readyBanList.ContainsKey(2) == false))
                {
                    readyBanList.Add(2, box);
                }
                if ((GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben3_ID != 0) && (box.monsterID == GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben3_ID).GuardianBaseID) && (readyBanList.ContainsKey(3) == false))
                {
                    readyBanList.Add(3, box);
                }
            }
        }
        // The matched boxes are clicked in slot order 1, 2, 3, so picks are replayed in the same
        // order as the stored list.
        if (readyBanList.ContainsKey(1) == true)
        {
            readyBanList[1].ClickEvent(true);
        }
        if (readyBanList.ContainsKey(2) == true)
        {
            readyBanList[2].ClickEvent(true);
        }
        if (readyBanList.ContainsKey(3) == true)
        {
            readyBanList[3].ClickEvent(true);
        }
    }
    /// <summary>
    /// Lays the boxes out in a grid of 9 columns with a 96-unit pitch, growing downward. For
    /// example, index 10 gives posX 1 and posY 1, which places the box at local (96, -96, 0). Each
    /// box is a copy of the m_ItemBox template and is registered in ableBanListBox so that
    /// DestroyItemBox can remove it.
    /// </summary>
    void CreateBanListBox()
    {
        int posX = 0;
        int posY = 0;
        int distance = 96;
        for (int index = 0; index < ableBanGuardianList.Count; ++index)
        {
            posX = index % 9;
            posY = index / 9;
            GameObject obj = TG.Instantiate(m_ItemBox) as GameObject;
            obj.name = m_ItemBox.name + index.ToString();
            obj.transform.parent = m_ItemListParent;
            obj.transform.localPosition = new Vector3(distance * posX, -distance * posY, 0);
            obj.transform.localScale = new Vector3(90f, 90f, 1);
            obj.SetActive(true);
            GuildWarDefensiveTacticsListBox box = obj.GetComponent<GuildWarDefensiveTacticsListBox>();
            box.InitBanItem(_monsterid: ableBanGuardianList[index].GuardianBaseID, _isBottomBox: false, _isSelectedBox: false, GuildWarManager.GuildWarTacticsMode.BanList);
            ableBanListBox.Add(box);
        }
    }
    /// <summary>
    /// The null checks allow this to run from OnDisable before SettingPrefab has filled the arrays.
    /// Bottom slots are reset to monster ID 0 and their textures are dropped, but guardianIDBanList
    /// itself is left untouched.
    /// </summary>
    void DestroyItemBox()
    {
        if (ableBanListBox != null)
        {
            foreach (GuildWarDefensiveTacticsListBox box in ableBanListBox)
            {
                Destroy(box.gameObject);
            }
            ableBanListBox.Clear();
        }
        for (int index = 0; index < bottomBox.Length; ++index)
        {
            if(bottomBox[index] == null)
            {
                continue;
            }
            bottomBox[index].monsterID = 0;
            bottomBox[index].DeleteTexture();
        }
        for(int index = 0; index < checkMark.Length; ++index)
        {
            if(checkMark[index] != null)
            {
                checkMark[index].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Collects chapter monsters of 6 stars or more that appear in guardianCollectRateAttributeMap.
    /// A monster is included when its element toggle is on. A monster whose element is toggled off
    /// is still included if it is currently picked, so a pick never disappears from the grid. A
    /// MonsterID that appears more than once in chapterMonsters is added once per appearance.
    /// </summary>
    void AbleBanGuardianList() /// 밴가능한 몬스터 리스트
    {
        ableBanGuardianList.Clear();

        GlobalData.ChapterMonster[] chapterMonster = GlobalData.instance.chapterMonsters;

        /// 6성 이상의 몬스터를 일단 리스트에 넣고...
        for (int chapterIndex = 0; chapterIndex < chapterMonster.Length; chapterIndex += 1)
        {
            if (chapterMonster[chapterIndex].StarGrade >= 6)
            {
                if (GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(chapterMonster[chapterIndex].MonsterID) == true) /// 도감 몬스터인지 체크
                {
                    bool _isOn = false;
                    // Finds the flag for this monster's element. If no key matches, _isOn stays
                    // false.
                    foreach (KeyValuePair<Attackable.MonsterElement, bool> _info in elementalOnOffSort)
                    {
                        if (_info.Key == GlobalData.instance.guardianCollectRateAttributeMap[chapterMonster[chapterIndex].MonsterID].AttributeType)
                        {
                            if (_info.Value == true)
                            {
                                _isOn = true;
                                break;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (_isOn == true)
                    {
                        ableBanGuardianList.Add(GlobalData.instance.guardianCollectRateAttributeMap[chapterMonster[chapterIndex].MonsterID]);
                    }
                    else
                    {
                        // The element is filtered out, so the monster is kept only if its base ID
                        // is one of the current picks.
                        foreach (int _info in guardianIDBanList.Keys)
                        {
                            if (_info == GlobalData.instance.guardianCollectRateAttributeMap[chapterMonster[chapterIndex].MonsterID].GuardianBaseID)
                            {
                                ableBanGuardianList.Add(GlobalData.instance.guardianCollectRateAttributeMap[chapterMonster[chapterIndex].MonsterID]);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The five Message handlers are identical apart from the element. Each one flips the flag,
    /// shows the icon white when on and dimmed (tr20) when off, and then rebuilds the grid.
    /// </summary>
    void MessageFire()
    {
        elementalOnOffSort[Attackable.MonsterElement.Fire] = !elementalOnOffSort[Attackable.MonsterElement.Fire];
        if (elementalOnOffSort[Attackable.MonsterElement.Fire] == true)
        {
            btnFire.color = UIColor.white;
        }
        else
        {
            btnFire.color = UIColor.tr20;
        }
        SortAbleGuardianList();
    }
    void MessageWater()
    {
        elementalOnOffSort[Attackable.MonsterElement.Water] = !elementalOnOffSort[Attackable.MonsterElement.Water];
        if (elementalOnOffSort[Attackable.MonsterElement.Water] == true)
        {
            btnWater.color = UIColor.white;
        }
        else
        {
            btnWater.color = UIColor.tr20;
        }
        SortAbleGuardianList();
    }
    void MessageNature()
    {
        elementalOnOffSort[Attackable.MonsterElement.Nature] = !elementalOnOffSort[Attackable.MonsterElement.Nature];
        if (elementalOnOffSort[Attackable.MonsterElement.Nature] == true)
        {
            btnNature.color = UIColor.white;
        }
        else
        {
            btnNature.color = UIColor.tr20;
        }
        SortAbleGuardianList();
    }
    void MessageLight()
    {
        elementalOnOffSort[Attackable.MonsterElement.Light] = !elementalOnOffSort[Attackable.MonsterElement.Light];
        if (elementalOnOffSort[Attackable.MonsterElement.Light] == true)
        {
            btnLight.color = UIColor.white;
        }
        else
        {
            btnLight.color = UIColor.tr20;
        }
        SortAbleGuardianList();
    }
    void MessageDarkness()
    {
        elementalOnOffSort[Attackable.MonsterElement.Darkness] = !elementalOnOffSort[Attackable.MonsterElement.Darkness];
        if (elementalOnOffSort[Attackable.MonsterElement.Darkness] == true)
        {
            btnDarkness.color = UIColor.white;
        }
        else
        {
            btnDarkness.color = UIColor.tr20;
        }
        SortAbleGuardianList();
    }
    /// <summary>
    /// Same rebuild as Init, except that the filter flags and guardianIDBanList are kept, and the
    /// picks are restored through InitGuardianListRe instead of from the server list.
    /// </summary>
    void SortAbleGuardianList()
    {
        DestroyItemBox();
        GuildWarDefensiveTactics.instance.SetCamera(_isScaleX: false);
        AbleBanGuardianList();
        CreateBanListBox();
        InitGuardianListRe();
    }
    /// <summary>
    /// Restores the marks for the picks that are still held after a rebuild. The three-element
    /// array matches the cap of three picks in guardianIDBanList. A slot left at 0 means no pick.
    /// </summary>
    void InitGuardianListRe()
    {
        int[] banID = new int[3];
        // Initialize the array to zero
        banID[0] = 0;
        banID[1] = 0;
        banID[2] = 0;
        int index = 0;
        foreach (int guardianID in guardianIDBanList.Keys)
        {
            // The keys are base IDs, so each one is converted to a guardian ID here and converted
            // back to a base ID during matching below.
            banID[index] = GlobalData.GetGuardianID(guardianID);
            ++index;
        }
        List<GuildWarDefensiveTacticsListBox> readyBanList = new List<GuildWarDefensiveTacticsListBox>();
        // This restore is also skipped when there is no match info, even though the picks come
        // from local state.
        if (ableBanListBox != null && GuildWarManager.instance._ourGuildWarMatchInfo != null)
        {
            for (int banIndex = 0; banIndex < banID.Length; ++banIndex)
            {
                foreach (GuildWarDefensiveTacticsListBox box in ableBanListBox)
                {
                    if (box.GetIsBottomBox() == true)
                    {
                        continue;
                    }
                    // Only the first non-bottom box whose base ID matches is taken for each pick.
                    if ((banID[banIndex] != 0) && (box.monsterID == GlobalData.GetGuardianAttributeByGuardianID(banID[banIndex]).GuardianBaseID))
                    {
                        readyBanList.Add(box);
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        // Each restored pick claims the first inactive check mark. The mark is moved onto the
        // box's world X and Y while keeping its own Z, the box is flagged as selected, and the
        // matching bottom slot shows the monster.
        for (int listIndex = 0; listIndex < readyBanList.Count; ++listIndex)
        {
            for (int markIndex = 0; markIndex < checkMark.Length; ++markIndex)
            {
                if (checkMark[markIndex].activeInHierarchy == false)
                {
                    checkMark[markIndex].transform.position = new Vector3(readyBanList[listIndex].transform.position.x, readyBanList[listIndex].transform.position.y, checkMark[markIndex].transform.position.z);
                    checkMark[listIndex].SetActive(true);
                    readyBanList[listIndex].SetIsSelectedBox(_isB: true);
                    bottomBox[markIndex].InitBanItem(_monsterid: readyBanList[listIndex].monsterID, _isBottomBox: true, _isSelectedBox: true, GuildWarManager.GuildWarTacticsMode.BanList);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Returns the picks as guardian IDs looked up through monsterAttributeMap, in the order the
    /// dictionary yields its keys.
    /// </summary>
    public List<int> GetEnteringIDList() /// 최종 밴 리스트
    {
        List<int> enteringIDList = new List<int>();
        foreach (int _id in guardianIDBanList.Keys)
        {
            enteringIDList.Add(GlobalData.instance.monsterAttributeMap[_id].guardianId);
        }
        return enteringIDList;
    }
    /// <summary>
    /// Records a pick by base monster ID at the world position _pos. ID 0 and IDs already picked
    /// are ignored. The pick takes the first inactive check mark and the bottom slot with the same
    /// index. When all three marks are active, nothing is added.
    /// </summary>
    public void AddGuardianInfo(int _id, Vector3 _pos)
    {
        if (_id == 0)
        {
            return;
        }
        if (guardianIDBanList.ContainsKey(_id) == false)
        {
            for (int index = 0; index < checkMark.Length; ++index)
            {
                if (checkMark[index].activeInHierarchy == false)
                {
                    // Only X and Y come from _pos. The mark keeps its own Z, so its depth ordering
                    // is preserved.
                    checkMark[index].transform.position = new Vector3(_pos.x, _pos.y, checkMark[index].transform.position.z);
                    checkMark[index].SetActive(true);
                    bottomBox[index].InitBanItem(_monsterid: _id, _isBottomBox: true, _isSelectedBox: true, GuildWarManager.GuildWarTacticsMode.BanList);
                    guardianIDBanList.Add(_id, checkMark[index]);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Undoes AddGuardianInfo for one base ID. It hides the mark stored for that ID, drops the
    /// entry, and clears every bottom slot showing that ID. ID 0 and IDs that are not picked are
    /// ignored.
    /// </summary>
    public void DeleteGuardianIDBanList(int _id)
    {
        if (_id == 0)
        {
            return;
        }
        if (guardianIDBanList.ContainsKey(_id) == true)
        {
            guardianIDBanList[_id].SetActive(false); /// 체크마크 비활성화
            guardianIDBanList.Remove(_id); //밴 사선에있는 _id제거
            for (int index = 0; index < bottomBox.Length; ++index)
            {
                if (bottomBox[index].monsterID == _id)
                {
                    // isAutoClick false marks this as a non-automatic click on the bottom slot.
                    bottomBox[index].ClickEvent(isAutoClick: false); /// 아래밴박스 sprite 클리어
                }
            }
        }
    }
    public void CloseFn()
    {
        gameObject.SetActive(false);
    }
    void MessageClose()
    {
        CloseFn();
    }
    /// <summary>
    /// Converts each base-ID pick to a guardian ID and fills Ben1 to Ben3 in key order. Any pick
    /// beyond the third is not sent. Slots without a pick are left as the newly constructed
    /// GUILDWAR_BEN_LIST has them.
    /// </summary>
    void SendToServerBanList()
    {
        List<int> banList = new List<int>();
        foreach (int _id in guardianIDBanList.Keys)
        {
            banList.Add(_id);
        }
        GUILDWAR_BEN_LIST benList = new GUILDWAR_BEN_LIST();
        /// 벤 리스트, 서버에 보내기 GuildWarSetBenList
        for (int index = 0; index < banList.Count; ++index)
        {
            int monsterId = banList[index];
            switch (index)
            {
                case 0:
                    {
                        benList.Ben1_ID = GlobalData.instance.monsterAttributeMap[monsterId].guardianId;
                        break;
                    }
                case 1:
                    {
                        benList.Ben2_ID = GlobalData.instance.monsterAttributeMap[monsterId].guardianId;
                        break;
                    }
                case 2:
                    {
                        benList.Ben3_ID = GlobalData.instance.monsterAttributeMap[monsterId].guardianId;
                        break;
                    }
            }
        }
        // The match info is updated only inside the server callback. A later Init therefore
        // replays this list only after the server has replied.
        ServerMessage.instance.GuildWarSetBenList(benList, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST, (data) =>
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarBanListDeploy_Title"), GetLoc.Get("_GuildWarBanListDeploy_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, useLabel: true);
            if (GuildWarManager.instance._ourGuildWarMatchInfo != null)
            {
                GuildWarManager.instance._ourGuildWarMatchInfo.BenList = benList;
            }
            return;
        });
    }
    /// <summary>
    /// Non-managers are turned away here as well as by the hidden button, so no ban list is sent
    /// from their side.
    /// </summary>
    void MessageConfirm()
    {
        if (GuildWarInfo.instance.isManager == true)
        {
            SendToServerBanList();
        }
    }

}
