/*
 * Shows a popup that lays out reward boxes in a grid, lets the user pick one, shows that box's
 * stats and icon in an info panel, and sends the pick either to the server as a group-mail claim
 * or to a caller's callback. Each Init first runs SettingPrefabs, which finds the scene objects
 * every other method uses, so Init must come before any click or close. BoxClick drives selection
 * through _SelectItemBox, SetItemInfoUI and the confirm button state. MessageClose is the shared
 * teardown: it destroys the grid boxes and the info icon, clears the labels and hides the object.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;

/// <summary>
/// One instance is reached through GHSingleton, so each Init reuses the same objects and must reset
/// whatever state the previous popup left behind.
/// </summary>
public class GroupSelectItemUI : GHSingleton<GroupSelectItemUI, GroupSelectItemUIAttribute>
{
    // 세팅해서 넘어오는 객체들
    private Transform            _MenuContentsUI2;
    private Transform            _MenuMainItemListUI2;
    private UIDraggableCamera    _UIDraggableCamera;
    private UIAnchor             _ItemBoxUIAnchor;
    private UIViewport           _UIViewport;
    private Transform            _TopLeft;
    private Transform            _BottomRight;
    private Transform            _CameraInitPosTr;
    private Transform            _itemListParent;
    
    /// <summary>
    /// Prefab templates taken from BoxFctoryManager; they are only cloned with Instantiate, both
    /// for grid boxes and for the single info icon.
    /// </summary>
    private GameObject _GuardianBox_General;
    private GameObject _Itembox_General;
    private GameObject _RuneBox_General;
    private GameObject _SimpleItemBox_General;
    /// <summary>
    /// Renders the info icon: Init turns it on, MessageClose turns it off, and SetItemInfoUI moves
    /// the icon onto this camera's layer.
    /// </summary>
    private Camera               _Camera2;
    private UIViewport           _UIViewport2;
    private Transform            _ItemInfoIconPos;


    // 셀렉트가 가능한 상자 및 버튼
    private Boxinterface    _SelectItemBox;
    private GameObject      _SelectCompleteBtn;

    // 아이템 정보
    private Transform       _ItemInfoParent;    //상단 패널
    private UILabel         _ItemInfoName;      // 아이템이름
    /// <summary>
    /// Six name/value label rows, indexed 0 to 5, that ItemInfoSetting writes through
    /// SetAttributeKeyValue.
    /// </summary>
    private List<KeyValuePair<UILabel, UILabel>> _lblAttributeList = null;

    // 프리팹 레퍼런스 관련
    private List<GameObject> _ItemBoxs;         // 리스트 박스
    private GameObject _ItemInfoIcon;           // 아이템 아이콘
    
    /// <summary>
    /// Zero when the preview Init is used, since no mail stands behind that pick.
    /// </summary>
    private long _MailUID;                      // 현재 수령중인 그룹 메일 UID

    /// <summary>
    /// Set only by the Init without a mail (a quest reward pick): the pick goes to
    /// _SelectCallBack instead of the mail request, and cancelling calls _CancelCallBack.
    /// </summary>
    private System.Action<Boxinterface.BoxBasicInfo> _SelectCallBack;
    private System.Action _CancelCallBack;

    /// <summary>
    /// Keeps the child label lookups to the first SettingPrefabs call, so repeated Inits don't
    /// append six more rows each time.
    /// </summary>
    private bool isSettingPrefabs = false;

    /// <summary>
    /// Pushes a closer entry keyed by this object's instance ID, so closing through the shared
    /// closer stack runs MessageClose; OnDisable removes the entry under the same ID.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    // 큰 틀을 잡은 오브젝트만 잡아둔다.
    private void SettingPrefabs()
    {
        // Created lazily so DestroyBox, which CreateBox calls first, always has a list to walk.
        if (_ItemBoxs == null)
        {
            _ItemBoxs = new List<GameObject>();
        }

        _MenuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        _MenuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;

        _UIDraggableCamera = _MenuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        _UIViewport = _MenuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        _ItemBoxUIAnchor = _MenuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        _TopLeft = _MenuContentsUI2.FindChild("Camera/GroupSelectItemArea/TopLeft");
        _BottomRight = _MenuContentsUI2.FindChild("Camera/GroupSelectItemArea/BottomRight");

        _CameraInitPosTr = _MenuContentsUI2.FindChild("Camera/GroupSelectItemArea/CameraInitPos");
        _ItemInfoIconPos = _MenuContentsUI2.FindChild("Camera/GroupSelectItemArea/ItemInfoPos");

        _itemListParent = _MenuMainItemListUI2.FindChild("AnchorCenter/Panel/GroupSelectItemList");

        // 하위항목 설정
        _GuardianBox_General = BoxFctoryManager.instance.GetGuardianBox_General();
        _Itembox_General = BoxFctoryManager.instance.GetItemBox_General();
        _RuneBox_General = BoxFctoryManager.instance.GetRuneBox_General();
        _SimpleItemBox_General = BoxFctoryManager.instance.GetSimpleItemBox_General();


        _Camera2 = _MenuMainItemListUI2.FindChild("Camera2").GetComponent<Camera>();
        _UIViewport2 = _MenuMainItemListUI2.FindChild("Camera2").GetComponent<UIViewport>();

        _ItemInfoParent = _MenuMainItemListUI2.FindChild("AnchorCenter/Panel3");

        

        if (!isSettingPrefabs)
        {
            _SelectCompleteBtn = transform.FindChild("SelectCompleteBtn").gameObject;

            _ItemInfoName = transform.FindChild("ItemInfo/lblItemName").GetComponent<UILabel>();

            if (_lblAttributeList == null)
            {
                _lblAttributeList = new List<KeyValuePair<UILabel, UILabel>>();
            }

            // Exactly six rows; indices 0 to 5 are the only ones SetAttributeKeyValue accepts.
            for (int i = 0; i < 6; i++)
            {
                UILabel keyLab = transform.FindChild(string.Format("ItemInfo/AbilitiesInfo/Attribute{0}/Name", i)).GetComponent<UILabel>();
                UILabel valLab = transform.FindChild(string.Format("ItemInfo/AbilitiesInfo/Attribute{0}/Value", i)).GetComponent<UILabel>();
                _lblAttributeList.Add(new KeyValuePair<UILabel, UILabel>(keyLab, valLab));
            }

            isSettingPrefabs = true;
        }
    }

    /// <summary>
    /// Order matters: callbacks are cleared so a previous preview pick can't capture this mail's
    /// choice, SettingPrefabs must run before any field is touched, and the boxes are built last,
    /// once the cameras and labels are reset.
    /// </summary>
    public void Init(List<REWARD_OBJECT> rewardList, long mailUID)
    {
        _SelectCallBack = null;
        _CancelCallBack = null;

        StagePropertie.RegisteUnload(this, false, null);

        SettingPrefabs();

        _MailUID = mailUID;

        // Nothing is selected yet, so the confirm button starts dimmed and unclickable.
        SetSelectCompleteBtnActive(false);

        // Registers the mail as being claimed; MessageCancle pops it again on cancel.
        MailManager.instance.ADD_MailUID_SelectGroup(_MailUID);


        // Resets the scroll camera to the area's start; the zero x scale keeps dragging vertical
        // only.
        _UIDraggableCamera.transform.position = _CameraInitPosTr.position;
        _UIDraggableCamera.scale = new Vector2(0, 1);

        _UIViewport.topLeft = _TopLeft;
        _UIViewport.bottomRight = _BottomRight;

        _UIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        _ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Clears Camera2's viewport bounds and gives it a full-screen rect with orthographic size
        // 1 for drawing the info icon.
        _UIViewport2.topLeft = null;
        _UIViewport2.bottomRight = null;

        _UIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        _Camera2.orthographicSize = 1f;
        _Camera2.rect = new Rect(0, 0, 1, 1);

        _Camera2.gameObject.SetActive(true);

        ItemInfoLabelClear();

        // 리워드 갯수에 따라 생성
        CreateBox(rewardList);
    }

    /// <summary>
    /// A pick that no mail stands behind: each preview is shown with its minimum value, the picked
    /// box's info goes to selectCallBack and cancelling calls cancelCallBack.
    /// </summary>
    public void Init(List<REWARD_PREVIEW_OBJECT> rewardList, System.Action<Boxinterface.BoxBasicInfo> selectCallBack, System.Action cancelCallBack)
    {
        // Each preview becomes a REWARD_OBJECT carrying its minimum value as the count, so boxes
        // and stats show that minimum.
        List<REWARD_OBJECT> rewards = new List<REWARD_OBJECT>(rewardList.Count);
        for (int i = 0; i < rewardList.Count; i++)
        {
            rewards.Add(new REWARD_OBJECT(rewardList[i].nType, 0, rewardList[i].cid, rewardList[i].nMinValue));
        }

        // Init clears both callbacks and registers UID 0, so the UID is popped right away and the
        // callbacks are stored only after Init returns.
        Init(rewards, 0);
        MailManager.instance.POP_MailUID_SelectGroup(0);

        _SelectCallBack = selectCallBack;
        _CancelCallBack = cancelCallBack;
    }

    // 상자를 넣어줘
    private void CreateBox(List<REWARD_OBJECT> _rewardList)
    {
        // Any previous list is destroyed first, so calling Init twice never stacks two grids.
        DestroyBox();

        int x = 0;
        int y = 0;

        // More than 20 rewards marks every box as multi-line; 20 or fewer does not.
        bool _isMultiLine = _rewardList.Count <= 20 ? false : true;

        for (int i = 0; i < _rewardList.Count; i++)
        {
            // 아이템 박스 기본 공통정보
            Boxinterface.BoxBasicInfo _boxinterface = new Boxinterface.BoxBasicInfo(_rewardList[i], BoxClick, null, false, _isMultiLine);

            GameObject _item = null;

            // A guardian, item or rune box whose Defalutinit returns false is skipped and not
            // added to _ItemBoxs; every other type, known or not, becomes a simple box.
            switch ((REWARD_TYPE)_rewardList[i].nType)
            {
                case REWARD_TYPE.eREWARD_GUARDIAN:
                    _item = (GameObject)Instantiate(_GuardianBox_General);
                    if (!_item.GetComponent<GuardianBox_General>().Defalutinit(MyGuardianList.SortType.Level, true, _boxinterface, GuardianBox_General.BoxGroupType.eStarGroup))
                    {
                        continue;
                    }
                    break;

                case REWARD_TYPE.eREWARD_ITEM:
                    _item = (GameObject)Instantiate(_Itembox_General);
                    if (!_item.GetComponent<ItemBox_General>().Defalutinit(_boxinterface))
                    {
                        continue;
                    }
                    break;

                case REWARD_TYPE.eREWARD_RUNE:
                    _item = (GameObject)Instantiate(_RuneBox_General);
                    if (!_item.GetComponent<RuneBox_General>().Defalutinit(_boxinterface))
                    {
                        continue;
                    }
                    break;

                case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
                case REWARD_TYPE.eREWARD_HUNTER_POINT:
                default:
                    _item = (GameObject)Instantiate(_SimpleItemBox_General);
                    _item.GetComponent<SimpleItemBox_General>().Init(_boxinterface, ClassType.LastClassIndex);
                    break;            
            }

            if (_item == null)
            {
                continue;
            }

            _item.transform.parent = _itemListParent;

            // Five boxes per row, 95 units apart, starting at (30, 210); e.g. i = 7 gives x = 2, y
            // = 1 and the position (220, 115). The grid slot comes from i, so a skipped reward
            // leaves a gap.
            x = (i % 5);
            y = (i / 5);

            _item.transform.localPosition = new Vector3((x * 95) + 30, (y * -95) + 210, 0);
            _item.transform.localScale = Vector3.one;
            _item.name = "GroupSelectItem_" + i.ToString();
            _item.gameObject.SetActive(true);

            _ItemBoxs.Add(_item);
        }
    }

    private void DestroyBox()
    {
        for (int i = 0; i < _ItemBoxs.Count; i++)
        {
            Destroy(_ItemBoxs[i]);
        }
        _ItemBoxs.Clear();
    }

    /// <summary>
    /// Dims the button's background, icon and label to half alpha when inactive and turns off its
    /// collider, so it can't be clicked while no box is picked.
    /// </summary>
    private void SetSelectCompleteBtnActive(bool _isActive)
    {
        if (_SelectCompleteBtn == null)
        {
            return;
        }

        _SelectCompleteBtn.transform.FindChild("BG").GetComponent<UISprite>().alpha = _isActive == false ? 0.5f : 1f;
        _SelectCompleteBtn.transform.FindChild("icon").GetComponent<UISprite>().alpha = _isActive == false ? 0.5f : 1f;
        _SelectCompleteBtn.transform.FindChild("lblClick").GetComponent<UILabel>().alpha = _isActive == false ? 0.5f : 1f;

        _SelectCompleteBtn.GetComponent<Collider>().enabled = _isActive;
    }


    /// <summary>
    /// Click handler given to every grid box: clicking the selected box again deselects it, and
    /// clicking another moves the mark. The old mark is cleared before the comparison so exactly
    /// one box shows a mark.
    /// </summary>
    private void BoxClick(Boxinterface _boxInfo)
    {
        if (_boxInfo == null)
        {
            return;
        }

        if (_SelectItemBox)
        {
            _SelectItemBox.SetSelectMark(false);
        }

        if (_SelectItemBox == _boxInfo)
        {
            _SelectItemBox = null;
        }
        else
        {
            _SelectItemBox = _boxInfo;
        }

        if (_SelectItemBox == null)
        {
            SetSelectCompleteBtnActive(false);
        }
        else
        {
            SetSelectCompleteBtnActive(true);
            _SelectItemBox.SetSelectMark(true);
        }

        // Runs with null too, which empties the info panel after a deselect.
        SetItemInfoUI(_SelectItemBox);
    }

    /// <summary>
    /// Rebuilds the info panel for a box: clears the labels and old icon, fills the stat rows, then
    /// clones the box's prefab as a fresh icon. The icon's BoxBasicInfo gets a null click handler,
    /// so clicking it does not call BoxClick.
    /// </summary>
    private void SetItemInfoUI(Boxinterface _boxInfo)
    {
        // 초기화
        ItemInfoLabelClear();

        if(_ItemInfoIcon)
        {
            Destroy(_ItemInfoIcon);
        }

        if (_boxInfo == null)
        {
            return;
        }

        // The box's count is passed as the extra argument to the ability lookups inside
        // ItemInfoSetting.
        ItemInfoSetting(_boxInfo.m_BoxInfo.ItemCID, _boxInfo.m_BoxInfo.nCount);

        switch (_boxInfo.m_BoxType)
        {
            case Boxinterface.BoxType.eGuardian:
                GuardianBox_General _GuardianBoxinfo = _boxInfo as GuardianBox_General;
                _ItemInfoName.text = GetLoc.Get(_GuardianBoxinfo.m_GuardianInfo.monsterAttribute.Name);

                _ItemInfoIcon = (GameObject)Instantiate(_GuardianBox_General);
                _ItemInfoIcon.GetComponent<GuardianBox_General>().init(
                    _GuardianBoxinfo.m_GuardianInfo,
                    MyGuardianList.SortType.Grade,
                    true, 
                    new Boxinterface.BoxBasicInfo(_boxInfo.m_BoxInfo, null), 
                    GuardianBox_General.BoxGroupType.eStarGroup);
                break;

            case Boxinterface.BoxType.eItem:
                ItemBox_General _ItemBoxinfo = _boxInfo as ItemBox_General;
                _ItemInfoName.text = GetLoc.Get(_ItemBoxinfo.m_ItemInfo.attribute.Name);

                _ItemInfoIcon = (GameObject)Instantiate(_Itembox_General);
                _ItemInfoIcon.GetComponent<ItemBox_General>().Init(
                    _ItemBoxinfo.m_ItemInfo,
                    new Boxinterface.BoxBasicInfo(_boxInfo.m_BoxInfo, null));
                break;

            case Boxinterface.BoxType.eRune:
                RuneBox_General _RuneBoxinfo = _boxInfo as RuneBox_General;
                _ItemInfoName.text = _RuneBoxinfo.m_RuneAttribute.Name;

                _ItemInfoIcon = (GameObject)Instantiate(_RuneBox_General);
                _ItemInfoIcon.GetComponent<RuneBox_General>().Init(
                    _RuneBoxinfo.m_RuneInfo, 
                    new Boxinterface.BoxBasicInfo(_boxInfo.m_BoxInfo, null));
                break;

            case Boxinterface.BoxType.eSimple:
                SimpleItemBox_General _SimpleItemBoxInfo = _boxInfo as SimpleItemBox_General;
                _ItemInfoName.text = _SimpleItemBoxInfo.m_ItemName;

                _ItemInfoIcon = (GameObject)Instantiate(_SimpleItemBox_General);
                _ItemInfoIcon.GetComponent<SimpleItemBox_General>().Init(
                    new Boxinterface.BoxBasicInfo(_boxInfo.m_BoxInfo, null),
                    ClassType.LastClassIndex);
                break;
        }

        if(_ItemInfoIcon)
        {
            // Placed at the icon anchor's world position, then z is zeroed in local space and the
            // layer is switched so Camera2 draws it.
            _ItemInfoIcon.transform.SetParent(_ItemInfoParent);
            _ItemInfoIcon.transform.position = _ItemInfoIconPos.transform.position;
            _ItemInfoIcon.transform.localPosition = new Vector3(_ItemInfoIcon.transform.localPosition.x, _ItemInfoIcon.transform.localPosition.y, 0);
            _ItemInfoIcon.transform.localScale = Vector3.one;
            NGUITools.SetLayer(_ItemInfoIcon, _Camera2.gameObject.layer);
            _ItemInfoIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the stat rows by the object type of cid. Guardians use rows 0 to 5. Items use row 0
    /// for level and class and then one row per option from row 1. Runes use rows 0 and 1 and then
    /// options from row 2. An option past row 5 is dropped by SetAttributeKeyValue. The None type
    /// writes nothing and the result is not used by its caller.
    /// </summary>
    private bool ItemInfoSetting(int cid, int additionalInfo)
    {
        switch (GlobalDataUtil.instance.GetObjectType(cid))
        {
            // 몬스터 정보
            case GlobalDataUtil.ObejctType.Guardian:
                GlobalDataUtil.GuardianUtil.GuardianAbilities _monstarAbil = GlobalDataUtil.instance._GuardianUtil.GetGuardianAbilitie(cid, additionalInfo, 1);

                // Names and values are wrapped in NGUI color markup, one color for names and
                // another for values.
                SetAttributeKeyValue(0, string.Format("[E2B740]{0}[-]", GetLoc.Get("공격력")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.attackDamage));
                SetAttributeKeyValue(1, string.Format("[E2B740]{0}[-]", GetLoc.Get("체력")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.hp));
                SetAttributeKeyValue(2, string.Format("[E2B740]{0}[-]", GetLoc.Get("방어력")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.defense));
                SetAttributeKeyValue(3, string.Format("[E2B740]{0}[-]", GetLoc.Get("속성")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.attribute));
                SetAttributeKeyValue(4, string.Format("[E2B740]{0}[-]", GetLoc.Get("타입")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.monsterType));
                SetAttributeKeyValue(5, string.Format("[E2B740]{0}[-]", GetLoc.Get("스킬")), string.Format("[E4D8C0]{0}[-]", _monstarAbil.skillName));
                return true;
            /* 아이템 및 룬의 착용레벨등은 계정레벨이 최대레벨을 체크하므로 무시한다.*/
            // 아이템 정보
            case GlobalDataUtil.ObejctType.Item:
                GlobalDataUtil.ItemUtil.ItemAbilities _itemAbil =
                        GlobalDataUtil.instance._ItemUtil.GetItemAbilitie(cid, additionalInfo);
                SetAttributeKeyValue(0, string.Format("[E2B740]{0}[-]", GetLoc.Get("착용레벨")), string.Format("[E4D8C0]{0} / {1}[-]", _itemAbil.ItemLev, _itemAbil.ItemEquipClass));

                if (_itemAbil.OptionKeyValue.Count > 0)
                {
                    for (int i = 0; i < _itemAbil.OptionKeyValue.Count; i++)
                    {
                        KeyValuePair < string, string > _keyvalue = _itemAbil.OptionKeyValue[i];
                        // An option value that already holds a "[-]" close tag carries its own
                        // coloring and is used unchanged; any other value gets the value color.
                        SetAttributeKeyValue(i + 1, string.Format("[E2B740]{0}[-]", _keyvalue.Key), _keyvalue.Value.Contains("[-]") ? _keyvalue.Value : string.Format("[E4D8C0]{0}[-]", _keyvalue.Value));
                    }
                }
                else
                {
                    // With no options, the item's explanation goes in the name label of row 1 and
                    // the value label is left empty.
                    SetAttributeKeyValue(1, string.Format("[E4D8C0]{0}[-]", _itemAbil.ItemExplanation), string.Empty);
                }

                return true;
            // 룬 정보
            case GlobalDataUtil.ObejctType.Rune:
                GlobalDataUtil.RuneUtil.RuneAbilities _runeAbil =
                        GlobalDataUtil.instance._RuneUtil.GetRuneAbilities(cid, additionalInfo);

                SetAttributeKeyValue(0, string.Format("[E2B740]{0}[-]", "레벨"), string.Format("[E4D8C0]{0}[-] / {1}", _runeAbil.Runelevel, TG.GetLabelString(_runeAbil.RuneAttribute)));
                SetAttributeKeyValue(1, string.Format("[E2B740]{0}[-]", "등급"), string.Format("[E4D8C0]{0}[-]", _runeAbil.RuneGrade));

                for (int i = 0; i < _runeAbil.OptionKeyValue.Count; i++)
                {
                    KeyValuePair<string, string> _keyvalue = _runeAbil.OptionKeyValue[i];
                    SetAttributeKeyValue(i + 2, string.Format("[E2B740]{0}[-]", _keyvalue.Key), _keyvalue.Value.Contains("[-]") ? _keyvalue.Value : string.Format("[E4D8C0]{0}[-]", _keyvalue.Value));
                }

                return true;

            case GlobalDataUtil.ObejctType.None:    //던전키, 명예의 가호
                return true;

            default:
                return false;
        }
    }

    private bool SetAttributeKeyValue(int line, string name, string value)
    {
        if (_lblAttributeList.Count <= line)
        {
            EDITOR_LogWarning("인덱스를 초과했습니다. 코드를 수정해주세요.");
            return false;
        }

        KeyValuePair<UILabel, UILabel> _temppair = _lblAttributeList[line];
        _temppair.Key.text = name;
        _lblAttributeList[line].Value.text = value;

        return true;
    }

    /// <summary>
    /// Does nothing and returns false.
    /// </summary>
    private bool EDITOR_LogWarning(string log)
    {
        return false;
    }

    /// <summary>
    /// In the callback case the mail UID is not popped, since it was popped in the preview Init.
    /// The callback is copied into a local and run after the popup closes, so it stays callable
    /// even if the callback re-runs Init, which clears the field.
    /// </summary>
    private void MessageCancle()
    {
        if (_CancelCallBack != null)
        {
            System.Action cancelCallBack = _CancelCallBack;
            MessageClose();
            cancelCallBack();
            return;
        }
        MailManager.instance.POP_MailUID_SelectGroup(_MailUID);
        MessageClose();
    }

    /// <summary>
    /// Confirm handler; with nothing selected it only re-dims the button.
    /// </summary>
    private void MessageSelectComplete()
    {
        if (_SelectItemBox == null)
        {
            SetSelectCompleteBtnActive(false);
            return;
        }

        // 업적 메달의 경우 초과된 갯수는 수령못함.
        if (_SelectItemBox.m_BoxInfo.nType == 3)
        {
            // MedalLossCount gives how many of the count would be discarded; e.g. a count of 10
            // with 4 discarded shows 6 in the notice, and only a Yes answer goes on to the
            // request.
            int nDiscardMedal = GHGlobal.instance.MedalLossCount(_SelectItemBox.m_BoxInfo.nCount);
            //해당 보상이 메달 보상이고 보유한 최대 갯수를 초과하면 LOG 처리
            if (nDiscardMedal > 0)
            {
                var boxInfo = _SelectItemBox.m_BoxInfo;
                int nRealCount = boxInfo.nCount - nDiscardMedal;

                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                .ShowConfirmUI(cbRequestSelectGroupItem,
                GetLoc.Get("_수신"),
                string.Format(GetLoc.Get("메일_최대보유개수안내"), nRealCount),
                Modalable.ModalType.Modal,
                string.Empty,
                string.Empty, true);
                return;
            }
        }

        // Type 7 opens a class choice popup and the chosen class goes to the request; other types
        // use the user's starting class.
        if (_SelectItemBox.m_BoxInfo.nType == 7)
        {
            GHSingleton<HunterChoiceUI, HunterChoiceUIAttribute>.instance.UIOpen(GetLoc.Get("_SelectHunter_"),
                                                GetLoc.Get("_AcceptHunterSelect_"),
                                                GetLoc.Get("취소"), GetLoc.Get("수령"), cbHunterSelect);
            return;
        }
        RequestSelectGroupItem(GHGlobal.instance.userInfo.startCharacterClassType);
    }

    private void cbHunterSelect(ClassType type)
    {
        RequestSelectGroupItem(type);
    }

    private void cbRequestSelectGroupItem(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            RequestSelectGroupItem(GHGlobal.instance.userInfo.startCharacterClassType);
        }
    }

    /// <summary>
    /// With a select callback the server is never called: the picked info is read before
    /// MessageClose clears _SelectItemBox, then handed to the callback. Otherwise the mail UID,
    /// cid, type as short and class as int go to the server, and MailUI handles the reply.
    /// </summary>
    private void RequestSelectGroupItem(ClassType __classType)
    {
        if (_SelectCallBack != null)
        {
            Boxinterface.BoxBasicInfo selectBoxInfo = _SelectItemBox.m_BoxInfo;
            System.Action<Boxinterface.BoxBasicInfo> selectCallBack = _SelectCallBack;
            MessageClose();
            selectCallBack(selectBoxInfo);
            return;
        }

        ServerMessage.instance.SelectGroupitem(_MailUID,
                                                _SelectItemBox.m_BoxInfo.ItemCID,
                                                (short)_SelectItemBox.m_BoxInfo.nType,
                                                (int)__classType,
                                                Definition.Protocol.CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL,
                                                MailUI.instance.OnReceiveAttachedMailItem);

        MessageClose();
    }

    /// <summary>
    /// Relies on SettingPrefabs having filled _ItemInfoName and _lblAttributeList.
    /// </summary>
    private void ItemInfoLabelClear()
    {
        _ItemInfoName.text = string.Empty;

        for (int i = 0; i < _lblAttributeList.Count; i++)
        {
            KeyValuePair<UILabel, UILabel> _temppair = _lblAttributeList[i];
            _temppair.Key.text = string.Empty;
            _lblAttributeList[i].Value.text = string.Empty;
        }
    }

    /// <summary>
    /// Shared teardown for cancel, confirm and the closer stack; deactivating the object also
    /// triggers OnDisable, which removes the closer entry.
    /// </summary>
    private void MessageClose()
    {
        DestroyBox();
        Destroy(_ItemInfoIcon);
        ItemInfoLabelClear();

        _SelectItemBox = null;
        _Camera2.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }

}//end class GroupSelectItemUI
