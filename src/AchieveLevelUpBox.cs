/*
 * Builds one row of the level-up reward list: a level label, a state marker (not qualified, take,
 * or complete) and reward item slots cloned from a template. AchieveLevelUp.SetClass clones this
 * row and calls Init with the reward info, class and row index. Init looks up the class's
 * attributes, picks the state from the hunter's level and reward flags, and spawns the slots.
 * Pressing a slot runs one of the MessageShowItemInfo handlers, which place the shared
 * MiniItemInfo popup by slot and row. MessageTakeLevelUpReward sends a server request whose
 * successful result marks the reward as taken.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;
using Server;

public class AchieveLevelUpBox : MonoBehaviour
{
    private UILabel m_level;
    private GameObject btnNotQualification;
    private GameObject btnTake;
    private GameObject btnComplete;
    private UISprite blackBG;

    /// <summary>
    /// Template slot cloned once per reward item; each clone is parented beside it.
    /// </summary>
    private GameObject m_originItemBox;
    /// <summary>
    /// Horizontal distance between item slots, set outside this code; slot i sits at x =
    /// boxSpaceSize × i − 208.
    /// </summary>
    public int boxSpaceSize;

    /// <summary>
    /// Attributes of the class passed to Init, supplying the level, character UID and the
    /// reward-taken flags.
    /// </summary>
    private Client.ClassAttribute hunter;

    private GlobalData.AchieveLevelUpInfo infoList;

    /// <summary>
    /// Index into hunter.levUpReward for this row, computed as HunterLevel / 5; level 25 gives 5.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Row position in the list, used only to place the item popup vertically.
    /// </summary>
    private int boxIndex = 0;

    /// <summary>
    /// References to one cloned slot's icon texture, background texture and count label.
    /// </summary>
    public class AchieveLevelUpItemBox
    {
        public UITexture icon;
        public UITexture bg;
        public UILabel count;

        public AchieveLevelUpItemBox(UITexture _icon, UITexture _bg, UILabel _count)
        {
            this.icon = _icon;
            this.bg = _bg;
            this.count = _count;
        }
    }

    List<AchieveLevelUpItemBox> achieveLevelUpItemBoxList = new List<AchieveLevelUpItemBox>();

    /// <summary>
    /// Finds children by fixed name, so the row prefab needs ItemBoxOrigin, Level,
    /// NotQualification, Take, Complete and BlackBG; Init calls this before using any of these
    /// fields.
    /// </summary>
    private void SettingPrefab()
    {
        m_originItemBox = transform.Find("ItemBoxOrigin").gameObject;
        m_level = transform.Find("Level").GetComponent<UILabel>();
        btnNotQualification = transform.Find("NotQualification").gameObject;
        btnTake = transform.Find("Take").gameObject;
        btnComplete = transform.Find("Complete").gameObject;
        blackBG = transform.Find("BlackBG").GetComponent<UISprite>();
    }

    public void Init(GlobalData.AchieveLevelUpInfo _infoList, ClassType _type, int _boxIndex)
    {
        hunter = GHGlobal.classAttributeMap[_type];
        infoList = _infoList;
        boxIndex = _boxIndex;

        SettingPrefab();

        m_level.text = string.Format("{0} {1}", GetLoc.Get("Lv"), infoList.HunterLevel);

        float boxStartX = -90f - 118f;

        int itemID = 0;
        int itemCount = 0;

        // Integer division maps the required level to its flag slot, e.g. level 14 gives 14 / 5 =
        // 2.
        currentIndex = infoList.HunterLevel / 5;

        // A flag of 1 means already claimed; it is checked before the level, so a claimed row
        // shows Complete with the dark overlay even though its level is also reached.
        if (hunter.levUpReward[currentIndex] == 1)
        {
            btnNotQualification.SetActive(false);
            btnTake.SetActive(false);
            btnComplete.SetActive(true);
            blackBG.enabled = true;
        }
        else if (hunter.Level >= infoList.HunterLevel)
        {
            // Level reached but not yet claimed: only the take button shows and the overlay is
            // off.
            btnNotQualification.SetActive(false);
            btnTake.SetActive(true);
            btnComplete.SetActive(false);
            blackBG.enabled = false;
        }

        else
        {
            // Level not reached yet: only the not-qualified marker shows.
            btnNotQualification.SetActive(true);
            btnTake.SetActive(false);
            btnComplete.SetActive(false);
            blackBG.enabled = false;
        }

        // infoList.Count sets how many slots are built; the switch below reads item fields for
        // indices 0 to 5.
        for (int i = 0; i < infoList.Count; i++)
        {
            GameObject go = TG.Instantiate(m_originItemBox, true);
            go.name = m_originItemBox.name + i;
            go.transform.parent = m_originItemBox.transform.parent;
            // Slots run left to right from x = −208; with i = 2 the slot sits at 2 × boxSpaceSize
            // − 208.
            go.transform.localPosition = new Vector3(boxSpaceSize * i + boxStartX, 0, 0);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            // A press on slot i calls MessageShowItemInfo{i} on this row, so slot 3 ends in
            // ShowItemInfo(3); handlers exist for 0 to 5.
            GHButtonMessage buttonMessage = go.AddComponent<GHButtonMessage>();
            buttonMessage.functionName = string.Format("MessageShowItemInfo{0}", i);
            buttonMessage.trigger = UIButtonMessage.Trigger.OnPress;
            buttonMessage.target = this.gameObject;

            // Icon and Bg get newly added UITexture components, while Count must already carry a
            // UILabel.
            AchieveLevelUpItemBox achieveLevelUpItemBox = new AchieveLevelUpItemBox(go.transform.Find("Icon").gameObject.AddComponent<UITexture>(), go.transform.Find("Bg").gameObject.AddComponent<UITexture>(), go.transform.Find("Count").GetComponent<UILabel>());

            // Slot i reads the (i+1)th item ID and count from the reward info.
            switch (i)
            {
                case 0:
                    itemID = infoList.ItemID1;
                    itemCount = infoList.ItemID1Count;
                    break;
                case 1:
                    itemID = infoList.ItemID2;
                    itemCount = infoList.ItemID2Count;
                    break;
                case 2:
                    itemID = infoList.ItemID3;
                    itemCount = infoList.ItemID3Count;
                    break;
                case 3:
                    itemID = infoList.ItemID4;
                    itemCount = infoList.ItemID4Count;
                    break;
                case 4:
                    itemID = infoList.ItemID5;
                    itemCount = infoList.ItemID5Count;
                    break;
                case 5:
                    itemID = infoList.ItemID6;
                    itemCount = infoList.ItemID6Count;
                    break;
            }

            // Textures load only for IDs found in itemAttributesMap; otherwise both textures stay
            // empty. The coroutines run on BundleManager, not on this row.
            if (GlobalData.instance.itemAttributesMap.ContainsKey(itemID) == true)
            {
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(achieveLevelUpItemBox.icon, GlobalData.instance.itemAttributesMap[itemID].IconIndex));
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(achieveLevelUpItemBox.bg, LoadIconBgByGrade(GlobalData.instance.itemAttributesMap[itemID].Grade)));
            }

            // Counts of 1 or less show no number, so a single item shows only its icon.
            if (itemCount > 1)
            {
                achieveLevelUpItemBox.count.text = itemCount.ToString();
            }
            else
            {
                achieveLevelUpItemBox.count.text = string.Empty;
            }

            achieveLevelUpItemBoxList.Add(achieveLevelUpItemBox);
        }
    }

    /// <summary>
    /// Maps item grade to a background texture name; grades 2 to 5 get their own frame and every
    /// other value falls back to Icon_Blank.
    /// </summary>
    private string LoadIconBgByGrade(int grade)
    {
        switch (grade)
        {
            case 2:
                return "Icon_BlankRare";
            case 3:
                return "Icon_BlankEpic";
            case 4:
                return "Icon_BlankUniq";
            case 5:
                return "Icon_BlankLegend";
            default:
                return "Icon_Blank";
        }
    }

    private void MessageTakeLevelUpReward()
    {
        TakeLevelUpReward();
    }

    /// <summary>
    /// Sends the character UID, the class as an int and the required level; the reply goes to
    /// TakeLevelUpRewardResult.
    /// </summary>
    private void TakeLevelUpReward()
    {
        ServerMessage.instance.TakeLevelUpReward(hunter.characterUID, (int)infoList.ClassType, infoList.HunterLevel, Definition.Protocol.CGNETMESSAGE_RESULT_LEVUP_REWARD, TakeLevelUpRewardResult);
    }

    private void TakeLevelUpRewardResult(byte[] byteData)
    {
        MsgStruct.SMESSAGE_RESULT_LEVUP_REWARD recvMsg = new MsgStruct.SMESSAGE_RESULT_LEVUP_REWARD(byteData);

        // Only nResult 1 changes anything; any other result leaves the row and its flag as they
        // were.
        if (recvMsg.nResult == 1)
        {
            // Hides the list and opens the reward popup with AchieveLevelUp.Init as its callback;
            // Init rebuilds every row from the hunter data.
            AchieveLevelUp.instance.gameObject.SetActive(false);
            RewardListInfoUI.instance.UIOpen(recvMsg.infoRewards, true, true, new System.Action(AchieveLevelUp.instance.Init));
            // Setting the local flag is what makes a later Init show this row as Complete.
            hunter.levUpReward[currentIndex] = 1;
            btnNotQualification.SetActive(false);
            btnTake.SetActive(false);
            btnComplete.SetActive(true);
            blackBG.enabled = true;
        }
    }

    /// <summary>
    /// Opens the shared MiniItemInfo popup for slot _index and moves it next to that slot.
    /// </summary>
    private void ShowItemInfo(int _index)
    {
        int itemID = 0;
        int itemCount = 0;
        ITEM_TYPE itemType = ITEM_TYPE.NONE;

        switch (_index)
        {
            case 0:
                itemID = infoList.ItemID1;
                itemCount = infoList.ItemID1Count;
                itemType = infoList.ItemType1;
                break;
            case 1:
                itemID = infoList.ItemID2;
                itemCount = infoList.ItemID2Count;
                itemType = infoList.ItemType2;
                break;
            case 2:
                itemID = infoList.ItemID3;
                itemCount = infoList.ItemID3Count;
                itemType = infoList.ItemType3;
                break;
            case 3:
                itemID = infoList.ItemID4;
                itemCount = infoList.ItemID4Count;
                itemType = infoList.ItemType4;
                break;
            case 4:
                itemID = infoList.ItemID5;
                itemCount = infoList.ItemID5Count;
                itemType = infoList.ItemType5;
                break;
            case 5:
                itemID = infoList.ItemID6;
                itemCount = infoList.ItemID6Count;
                itemType = infoList.ItemType6;
                break;
        }

        // Only convenience items pass their count to the popup; every other type passes 0.
        if (itemType == ITEM_TYPE.CONVENIENCE)
        {
            MiniItemInfo.instance.ShowItemInfo(itemID, true, itemCount, null);
        }
        else
        {
            MiniItemInfo.instance.ShowItemInfo(itemID, true, 0, null);
        }

        // Starts from this row's local position so z is kept, then replaces x and y.
        Vector3 pos = transform.localPosition;
        float x_space = 10f + 70f;
        float y_space = 10f + 80f;
        float left_x = -400f;
        float top_y = 219f;

        int _xIndex = _index+1;
        int _yIndex = boxIndex;

        // x steps 80 per slot from −400 and y steps −90 per row from 219: slot 0 of row 2 gives x
        // = −320, y = 39.
        pos.x = (_xIndex) * x_space + left_x;
        pos.y = _yIndex * -y_space + top_y;
        MiniItemInfo.instance.transform.localPosition = pos;
    }

    private void MessageShowItemInfo0()
    {
        ShowItemInfo(0);
    }

    private void MessageShowItemInfo1()
    {
        ShowItemInfo(1);
    }

    private void MessageShowItemInfo2()
    {
        ShowItemInfo(2);
    }

    private void MessageShowItemInfo3()
    {
        ShowItemInfo(3);
    }

    private void MessageShowItemInfo4()
    {
        ShowItemInfo(4);
    }

    private void MessageShowItemInfo5()
    {
        ShowItemInfo(5);
    }

    /// <summary>
    /// AchieveLevelUp calls this before destroying each row, so the popup does not outlive the
    /// list.
    /// </summary>
    public void MessageCloseItemInfo()
    {
        MiniItemInfo.instance.HideItemInfo();
    }
}
