/*
 * Builds the seven-day special attendance popup and marks which days have been rewarded. AfterInit
 * takes the event's reward rows and the user's received rows from the global user info.
 * CreateItemBox then clones seven boxes, fills box i from reward row i through ShowItemInfo, and
 * lets GetReward mark past, received and latest days. While enabled the popup sits on the global
 * close stack; closing it destroys the boxes and deactivates it, and deactivation queues a
 * follow-up popup check. The attribute class supplies the parent path, prefab name and local
 * position for the singleton.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AttendSpecialEventAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }

    public override string PrefabName
    {
        get
        {
            return "AttendSpecialEvent";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new MessageVector3(0.0001066923f, -0.0001066923f, 1000f);
        }
    }
}

public class AttendSpecialEvent : GHSingleton<AttendSpecialEvent,AttendSpecialEventAttribute>
{
    GameObject m_ItemBox;
    Transform itemListParent;
    TextMesh _infoMessageText;

    public struct ItemBoxST
    {
        public GameObject _object;
        public UITexture iconChecked;

        public UISprite bgDark;
        public UILabel textDay;
        public UILabel textItemName;
        public UILabel textValue;
        public UITexture iconImage;
        public UISprite iconToday;

        public Animation checkAnimation;
        public int index;
    }

    private BetterList<ItemBoxST> rewardBoxList = new BetterList<ItemBoxST>();
    /// <summary>
    /// Number of boxes laid out; reward rows and received days are matched to boxes by index.
    /// </summary>
    readonly int REWARD_BOX_COUNT = 7;

    /// <summary>
    /// Event reward rows in display order, one per day box.
    /// </summary>
    List<SPECIAL_ATTEND_INFO_HEAD> _cAllInfo;
    /// <summary>
    /// Received-day rows; nDay is 1-based, so nDay 1 matches box index 0.
    /// </summary>
    List<SPECIAL_ATTEND_USER_INFO> _cGivedInfo;

    /// <summary>
    /// Clears the static singleton reference.
    /// </summary>
    void Destroy()
    {
        instance = null;
    }

    void OnEnable()
    {
        // The entry is keyed by instance ID, and closing the popup through the stack runs
        // MessageConfirm.
        GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID())
        {
            closeFn = () => { MessageConfirm(); },
            tr = transform
        });
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
        MenuBtnTopUI.previousMode = MenuBtnTopUI.TopMenuMode.MainMenu;

        // The follow-up is added to mainThreadExcuteFn rather than run inline; when ShowBMPopup(4)
        // returns true, the icon list is refreshed and the FirstShowLupeBM flag is saved.
        GHGlobal.instance.mainThreadExcuteFn.Add(() => 
            {
                var b = BMEvent_Popup.instance.ShowBMPopup(4);
                if(b == true)
                {
                    BMEvent.instance.BMIconListRefresh();
                    PlayerPrefs.SetInt("FirstShowLupeBM", 1);
                    PlayerPrefs.Save();
                }
            }
        );
    }

    /// <summary>
    /// Finds the box template, the box parent and the info text; must run before CreateItemBox.
    /// </summary>
    void SettingPrefab()
    {
        m_ItemBox = transform.Find("Days7/ItemBox").gameObject;
        itemListParent = transform.Find("Days7/ItemList");

        _infoMessageText = transform.Find("Days7/InfoMessage/InfoMessageText").GetComponent<TextMesh>();
    }

    /// <summary>
    /// True only when the reward list exists and has at least one row.
    /// </summary>
    public static bool IsAbleSpecialAttendTable()
    {
        if (GHGlobal.instance.userInfo.listSpecialSpecInfo != null && GHGlobal.instance.userInfo.listSpecialSpecInfo.Count > 0)
            return true;
        else
            return false;
    }

    public void AfterInit()
    {
        // Children are located and both lists read before any box is created, since CreateItemBox
        // uses all of them.
        StagePropertie.RegisteUnload(this);
        SettingPrefab();

        _cAllInfo = GHGlobal.instance.userInfo.listSpecialSpecInfo;
        _cGivedInfo = GHGlobal.instance.userInfo.listSpecialUserInfo;

        CreateItemBox();
    }

    void DestroyAllBox()
    {
        if (rewardBoxList != null)
        {
            foreach (var a in rewardBoxList)
            {
                Destroy(a._object);
            }
            rewardBoxList.Clear();
        }
    }

	void CreateItemBox()
    {
        // Boxes step 114 units right from x = -670, so box 6 sits at -670 + 6 × 114 = 14, all at y
        // = 250.
        var _xPos = 114f;
        for (int i = 0; i < REWARD_BOX_COUNT; ++i)
        {
            GameObject _itemBox = (GameObject)TG.Instantiate(m_ItemBox);

            _itemBox.transform.parent = itemListParent;
            _itemBox.name = string.Format("ItemBox{0}",i);
            _itemBox.transform.localScale = Vector3.one;
            _itemBox.transform.localPosition = new Vector3(-670 + (_xPos * (i)), 250, 0);
            _itemBox.SetActive(true);

            ItemBoxST stTemp;
            stTemp._object = _itemBox;
            // UITexture components are added at runtime for the check mark and the item icon; the
            // check mark starts hidden.
            stTemp.iconChecked = _itemBox.transform.Find("IconChecked").gameObject.AddComponent<UITexture>();
            stTemp.checkAnimation = _itemBox.transform.Find("IconChecked").GetComponent<Animation>();
            stTemp.bgDark = _itemBox.transform.Find("BackGround").GetComponent<UISprite>(); 
            stTemp.textDay = _itemBox.transform.Find("TextDay").GetComponent<UILabel>();
            stTemp.textItemName = _itemBox.transform.Find("TextItemName").GetComponent<UILabel>();
            stTemp.textValue = _itemBox.transform.Find("TextValue").GetComponent<UILabel>();
            stTemp.iconImage = _itemBox.transform.Find("ItemIcon").gameObject.AddComponent<UITexture>();
            stTemp.iconToday = _itemBox.transform.Find("IconToday").GetComponent<UISprite>();
            stTemp.index = i;

            stTemp.iconToday.enabled = false;
            stTemp.iconChecked.enabled = false;
            rewardBoxList.Add(stTemp);
        }

        // Reward row i fills box i; boxes without a row keep the template's contents.
        for (int i = 0; i < _cAllInfo.Count; ++i)
        {
            ShowItemInfo(_cAllInfo[i], rewardBoxList[i],i);
        }

        GetReward();
	}

    /// <summary>
    /// True when any received row has nDay equal to the box index plus one.
    /// </summary>
    bool GetIsGivedItemDay(int _index)
    {
        for (int i = 0; i < _cGivedInfo.Count; ++i)
        {
            if (_cGivedInfo[i].nDay == _index + 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes nDay of the last row in list order and turns it into a box index; an empty list gives
    /// -1. Example: rows with nDay 1, 2, 3 give 2.
    /// </summary>
    int GetLastReceiveDay()
    {
        var nDay = 0;
        for (int i = 0; i < _cGivedInfo.Count; ++i)
        {
            nDay = _cGivedInfo[i].nDay;
        }
        return nDay-1;
    }
    
    void GetReward()
    {
        if (_cGivedInfo.Count > 0)
        {
            var item = _cGivedInfo[0];
            int _count2 = 0;
            bool _upDate = false;
            // Starting from the first row, each row received strictly later replaces item, so item
            // ends as the latest. _upDate becomes true only if some row is later than the first,
            // so a single row leaves the info text unchanged.
            for (int i = 0; i < _cGivedInfo.Count; ++i)
            {
                var myTime = item.timeReceiveTime;
                var gTime = _cGivedInfo[i].timeReceiveTime;

                var A = new System.DateTime(myTime.wYear, myTime.wMonth, myTime.wDay, myTime.wHour, myTime.wMinute, myTime.wSecond);
                var B = new System.DateTime(gTime.wYear, gTime.wMonth, gTime.wDay, gTime.wHour, gTime.wMinute, gTime.wSecond);

                if (B > A)
                {
                    item = _cGivedInfo[i];
                    _upDate = true;
                    _count2++;
                }
            }

            if (item != null)
            {
                var _getLastDay = GetLastReceiveDay();

                // Example with last day index 2: boxes 0 and 1 get a dark background, plus a check
                // if received. Box 2 gets the check, the today icon and the animation, and boxes 3
                // to 6 stay plain.
                for (int i = 0; i < REWARD_BOX_COUNT; ++i)
                {
                    if (rewardBoxList[i].index < _getLastDay)
                    {
                        rewardBoxList[i].bgDark.enabled = true;
                    }

                    if (GetIsGivedItemDay(i) == true)
                    {
                        if (rewardBoxList[i].index < _getLastDay)
                        {
                            rewardBoxList[i].iconChecked.enabled = true;
                        }
                    }

                    if (rewardBoxList[i].index == _getLastDay)
                    {
                        rewardBoxList[i].iconChecked.enabled = true;
                        rewardBoxList[i].iconToday.enabled = true;
                        rewardBoxList[i].checkAnimation.Play();
                    }
                }

                if (_upDate == true)
                {
                    // Shows the 1-based day number, e.g. 3 for index 2.
                    _infoMessageText.text = string.Format(GetLoc.Get("attend_04"), _getLastDay + 1);
                }
            }
        }
        else
        {
            _infoMessageText.text = string.Empty;
        }
    }

    /// <summary>
    /// Fills one box from a reward row: icon, quantity, date label and localized name.
    /// </summary>
    void ShowItemInfo(SPECIAL_ATTEND_INFO_HEAD _InfoHead, ItemBoxST _st, int _index)
    {
        string _useIcon = string.Empty;
        var _icon = _st.iconImage;
        var _textValue = _st.textValue;
        var _textItemName  = _st.textItemName;
        var _textDay = _st.textDay;

        REWARD_TYPE _rawType = (REWARD_TYPE)_InfoHead.nRewardType;
        int _count = _InfoHead.nRewardAdditionalInfo;
        int _ItemID = _InfoHead.nRewardID;

        // An explicit icon key wins; otherwise the icon is chosen by reward type, and group item
        // and stamina rewards leave the name empty.
        if (!string.IsNullOrEmpty(_InfoHead.strIconkey))
        {
            _useIcon = _InfoHead.strIconkey;
        }
        else
        {
            switch (_rawType)
            {
                case REWARD_TYPE.eREWARD_GROUPITEM:
                    break;
                case REWARD_TYPE.eREWARD_ITEM:
                case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
                case REWARD_TYPE.eREWARD_RUNE:
                    // Item, guardian ticket and rune rewards look up the item table; an ID not in
                    // it leaves the icon name empty.
                    if (GlobalData.instance.itemAttributesMap.ContainsKey(_ItemID))
                    {
                        _useIcon = GlobalData.instance.itemAttributesMap[_ItemID].IconIndex;
                    }
                    break;
                case REWARD_TYPE.eREWARD_GOLD:
                    _useIcon = "IconGold";
                    break;
                case REWARD_TYPE.eREWARD_CRYSTAL:
                case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                    _useIcon = "iconCrystalBig";
                    break;
                case REWARD_TYPE.eREWARD_MEDAL:
                    _useIcon = "iconMedal";
                    break;
                case REWARD_TYPE.eREWARD_MILEAGE:
                    _useIcon = "iconMileageBig";
                    break;
                case REWARD_TYPE.eREWARD_GUARDIAN:
                    if (GlobalData.instance.monsterAttributeMap.ContainsKey(_ItemID))
                    {
                        _useIcon = GlobalData.instance.monsterAttributeMap[_ItemID].IconIndex;
                    }
                    break;

                case REWARD_TYPE.eREWARD_STAMINA:
                    break;
                default:
                    Debug.LogError(string.Format("invaild Type : {0}", _rawType));
                    break;
            }
        }

        _icon.mainTexture = TG.GetIcon(_useIcon);
        _icon.shader = StagePropertie.AlphaTest;

        // A material is created only when the texture has none.
        if(_icon.material == null)
        {
            _icon.material = new Material(StagePropertie.AlphaTest);
        }

        // Quantity is shown only above 1, so single rewards show no number.
        if (_count > 1)
        {
            _textValue.enabled = true;
            _textValue.text = _count.ToString();
        }
        else
            _textValue.enabled = false;

        _icon.enabled = true;


        var beginDate = new DateTime(_InfoHead.timeBeginTime.wYear, _InfoHead.timeBeginTime.wMonth,
            _InfoHead.timeBeginTime.wDay, _InfoHead.timeBeginTime.wHour, _InfoHead.timeBeginTime.wMinute,
           _InfoHead.timeBeginTime.wSecond);

        // The box date is the event begin date plus the box index in days, e.g. a 3/30 start shows
        // 4/1 on box 2.
        if(_index > 0)
        {
            beginDate = beginDate.AddDays(_index);
        }

        _textDay.text = string.Format("{0}/{1}", beginDate.Month, beginDate.Day);
        _textItemName.text = GetLoc.Get(_InfoHead.strLocalizeKey);
    }

    /// <summary>
    /// Destroys and clears the cloned boxes first, so a later CreateItemBox indexes from an empty
    /// list, then deactivates, which runs OnDisable.
    /// </summary>
    void MessageConfirm()
    {
        DestroyAllBox();
        gameObject.SetActive(false);
    }
}
