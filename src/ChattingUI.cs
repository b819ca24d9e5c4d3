/*
 * Drives the chat window, the growing chat history and the single floating line that shows the
 * newest message. Text from the server and game systems enters through OnReceiveChatMessage, which
 * tags guild lines with a color code, appends them to the shared baseText history and to
 * PartyPlayManager, trims the history, then refreshes the floating line, whose hide coroutine
 * waits out a moving deadline. Opening the box disables other UI cameras, may pause time and
 * pushes a closer entry; closing reverses these. SettingPrefabs must run before any handler, and
 * Start and OnChangeChatRoom run it; a room change goes through ServerMessage, which calls back
 * OnChangeChatRoom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;

/// <summary>
/// 채팅메시지따위
/// 
/// [thu 09/15/2016]
/// </summary>

public class ChattingUI : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the two filter flags; Start reads them with a default of 1 and
    /// MessagePublicChat/MessageGuildChat write 1 or 0, so a device with no saved value starts with
    /// both checkboxes checked.
    /// </summary>
    const string useNormalChattingKey = "useNormalChatting";
    const string useGuildChattingKey = "useGuildChatting";

    /// <summary>
    /// Set by the first Awake only; static callers such as AddChatMessage route to this first
    /// instance.
    /// </summary>
    public static ChattingUI instance;

    #region Prefab Instances
    /// <summary>
    /// Corners handed to the viewport in SettingPrefabs so the list camera renders only inside the
    /// chat background.
    /// </summary>
    Transform topLeft;
    Transform bottomRight;

    // 채팅 메시지가 쌓이는 곳
    Transform listCamera;
    Transform cameraInitPos;
    UIViewport uIViewport;
    UIDraggableCamera uIDraggableCamera;

    Transform ui;       //ChattingUI/BottomLeftAnchor/UI
    #endregion

    // 떠다니는 가장 최근 채팅 UI
    UILabel lastestMessage;
    UISprite lastestMessageBG;

    /// <summary>
    /// Camera on the great-grandparent; its depth is 0 while the box is closed and 29 while it is
    /// open, so it draws above lower-depth cameras.
    /// </summary>
    Camera chatUiCamera;

    Transform chatBox;
    Transform chatTextList;
    Transform btnClose;

    /// <summary>
    /// 쌓이는 채팅 메시지
    /// 채팅 시스템 타입(전체, 파티, 귓말, ...)별로 메시지가 나와야한다.
    /// 채팅알림,NoticeStrings는 계속 초기화 된다.
    /// </summary>
    UILabel baseText;

    // 파티원 파괴 Notice
    TextMesh NoticeText;

    /// <summary>
    /// Reset to the localized input prompt every time the box opens.
    /// </summary>
    TextMesh chatInputTextmesh;

    /// <summary>
    /// Popup for picking the normal or guild channel; channel actions and MessageChattingBoxOff
    /// close it again.
    /// </summary>
    GameObject kindListCamera;
    GameObject channelInputCamera;

    UILabel channelLabel;

    UICheckbox guildCheckbox;
    UICheckbox publicCheckbox;

    /// <summary>
    /// Static 0/1 flags mirroring the two checkboxes and their saved PlayerPrefs values.
    /// </summary>
    public static int useNormalChatting = 0;
    public static int useGuildChatting = 0;
    private GameObject m_go = null;
    private TextMesh btnChannelNormalText;
    private TextMesh btnChannelGuildText;
    private UICamera uicamera;

    UIInput chatMessageInput;
    UILabel chatMessageLabel;

    TextMesh currentChannelText;
    TextMesh currentChannelNumText;

    /// <summary>
    /// Static selected channel kind: a confirmed room change or the public button sets Normal, the
    /// guild button sets Guild, and the picker colors and channel labels read it.
    /// </summary>
    public static ChannelTypeEnum currentChannelType;
    TextMesh textmeshChannelType;

    /// <summary>
    /// Set true when the box opens and false when it closes; Show_TipMessage checks it before each
    /// wait.
    /// </summary>
    bool isShow_TipMessage;
    Transform chatMessageListParent;
    /// <summary>
    /// Last normal room number confirmed by OnChangeChatRoom; guild rooms never overwrite it, and
    /// MessageInputConfirm skips a request for this same number.
    /// </summary>
    int currentRoomNumber;

    /// <summary>
    /// Hex color written into every guild line's markup; DeleteGuildMessage finds guild lines by
    /// searching for this exact text, so a changed value no longer matches lines already stored
    /// with the old one.
    /// </summary>
    string guiildTextColor = "00bfFf";
    /// <summary>
    /// Makes OnChangeChatRoom skip the entry notice the first time a guild room is joined; cleared
    /// then and never set back.
    /// </summary>
    bool isFirstEnterGuildChatRoom = true;

    /// <summary>
    /// Number-key shortcuts push fixed messages through OnReceiveChatMessage so the result can be
    /// seen in the window.
    /// </summary>
    void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Alpha6 ) )
        {
            //스트링 테이블 확인 키
            OnReceiveChatMessage( GetLoc.Get( "채팅_도배금지문구" ), MessageType.ChatGroup, ChannelTypeEnum.Normal );
        }

        // The test string has no colon, so it takes the ChatGroup branch without a sender and
        // passes whole through GHGlobal.GetCleanString before it is stored.
        if ( Input.GetKeyDown( KeyCode.Alpha7 ) )
        {
            //욕설변환 위한 키
            OnReceiveChatMessage( "Fuck fuck fuck 입니다 욕 테스트", MessageType.ChatGroup, ChannelTypeEnum.Normal );
        }
    }

    /// <summary>
    /// Keeps the first instance as the static singleton and caches its GameObject for
    /// OnLevelWasLoaded.
    /// </summary>
    void Awake()
    {
        if ( instance == null )
        {
            instance = this;
            m_go = this.gameObject;
            TG.DontDestroyOnLoad(this.transform.root.gameObject);
        }
        else
        {
            Debug.LogWarning("instance != null");
        }
    }
        

    /// <summary>
    /// Looks up each child by fixed hierarchy path and caches it; if an object is renamed or moved,
    /// FindChild returns null and the GetComponent call on it throws, so the paths must match the
    /// prefab.
    /// </summary>
    void SettingPrefabs()
    {       
        lastestMessage = transform.FindChild("LastestMessage").GetComponent<UILabel>();
        lastestMessageBG = transform.FindChild("LastestMessageBG").GetComponent<UISprite>();
        // The input area lives under the grandparent's BottomLeftAnchor rather than under this
        // transform, so this component must sit two levels below that anchor's parent.
        ui = transform.parent.parent.FindChild("BottomLeftAnchor/UI");

        chatMessageInput = ui.FindChild("ChatInput").GetComponent<UIInput>();
        chatMessageLabel = ui.FindChild("ChatInput/Label").GetComponent<UILabel>();

        Transform chattingList = transform.root.FindChild("ChattingList");

        chatMessageListParent = chattingList.Find("ListAnchorCenter/Panel/ChatMessageList").transform;
        // The history list stays hidden until MessageChattingBoxOn shows it.
        chatMessageListParent.gameObject.SetActive(false);

        guildCheckbox = ui.FindChild("CheckBoxGuild").GetComponent<UICheckbox>();
        publicCheckbox = ui.FindChild("CheckBoxPublic").GetComponent<UICheckbox>();

        // 채팅 메시지
        baseText = chattingList.Find("ListAnchorCenter/Panel/ChatMessageList/BaseText").GetComponentsInChildren<UILabel>(true)[0];
        // 파트 노티스 메시지
        NoticeText = chattingList.Find("ListAnchorCenter/Panel/ChatMessageList/NoticeText").GetComponentsInChildren<TextMesh>(true)[0];
        // Both start empty; every history line added later begins with a newline, which the line
        // counting and trimming in OnReceiveChatMessage rely on.
        NoticeText.text = string.Empty;
        baseText.text = string.Empty;

        listCamera = chattingList.Find("ListCamera");
        cameraInitPos = ui.FindChild("BG/CameraInitPos");

        uIViewport = listCamera.GetComponent<UIViewport>();
        uIDraggableCamera = uIViewport.GetComponent<UIDraggableCamera>();

        topLeft = ui.FindChild("BG/TopLeft");
        bottomRight = ui.FindChild("BG/BottomRight");

        Camera parentCamera = transform.root.FindChild("ChattingUI/Camera").GetComponent<Camera>();
        chattingList.Find("ListAnchorCenter").GetComponent<UIAnchor>().uiCamera = parentCamera;

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        // Only x is overwritten here; Start then moves the camera to cameraInitPos.
        listCamera.localPosition = new Vector3(-20.51988f,
                                               listCamera.localPosition.y,
                                               listCamera.localPosition.z);

        // 현재 채널
        currentChannelText = ui.FindChild("ChangeChannel/Text").GetComponent<TextMesh>();
        // 현재 채널 번호
        currentChannelNumText = ui.FindChild("ChatUpperBar/Text").GetComponent<TextMesh>();

        // The floating line stays hidden until ShowMiniChatMessage shows it.
        lastestMessage.gameObject.SetActive(false);
        lastestMessageBG.gameObject.SetActive(false);

        chatUiCamera = transform.parent.parent.parent.GetComponent<Camera>();
        chatUiCamera.depth = 0;

        chatBox = ui.FindChild("ChatInput/ChatBox");
        btnClose = ui.FindChild("BtnClose");
        chatTextList = ui.FindChild("ChatTextList");

        chatInputTextmesh = ui.FindChild("ChatInput/Text").GetComponent<TextMesh>();

        // Popups are found from the root, so they can sit outside this object's subtree.
        kindListCamera = transform.root.FindChild("ChattingUI/KindListCamera").gameObject;
        channelInputCamera = transform.root.FindChild("ChattingUI/ChannelInputCamera").gameObject;
        channelLabel = transform.root.FindChild("ChattingUI/ChannelInputCamera/Panel/TopAnchor/ChannelInput/ChannelInput/ChannelLabel").GetComponent<UILabel>();


        btnChannelNormalText = kindListCamera.transform.FindChild("Panel/BottomLeftAnchor/KindListPanel/BtnChannelNormal/Text").GetComponent<TextMesh>();
        btnChannelGuildText = kindListCamera.transform.FindChild("Panel/BottomLeftAnchor/KindListPanel/BtnChannelGuild/Text").GetComponent<TextMesh>();

        textmeshChannelType = transform.parent.parent.FindChild("BottomLeftAnchor/UI/ChangeChannel/Text").GetComponent<TextMesh>();
    }

    // 팝업창 떠있을때 UI바탕의 콜라이더가 클릭되는 경우를 방지 
    public void OnBtnCloseCollider()
    {
        // Re-enables the first collider under the close button when both the button and a collider
        // exist.
        if (btnClose != null)
        {
            Collider collider = btnClose.GetComponentInChildren<Collider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
        }
    }
    
    /// <summary>
    /// Lets other code check whether the cached lookups are ready.
    /// </summary>
    public bool GetIsSettingPrefabs()
    {
        return isSettingPrefabs;
    }

    bool isSettingPrefabs = false;
    /// <summary>
    /// SettingPrefabs runs once here; saved filter flags then drive both checkboxes, the list
    /// scroll resets, and widths are fitted to the screen.
    /// </summary>
    void Start()
    {
        if (isSettingPrefabs == false)
        {
            SettingPrefabs();
            isSettingPrefabs = true;
        }
        useNormalChatting = PlayerPrefs.GetInt(useNormalChattingKey, 1);
        useGuildChatting = PlayerPrefs.GetInt(useGuildChattingKey, 1);

        publicCheckbox.isChecked = useNormalChatting.IntToBool();
        guildCheckbox.isChecked = useGuildChatting.IntToBool();

        // Scrolls the history back to its start position.
        listCamera.localPosition = cameraInitPos.localPosition;

        SetChatButtonPostion();

        float aspectRatio = (float)Screen.width / (float)Screen.height;
        int maxUIHeight = GameObject.Find("ChattingUIRoot/ChattingUI").GetComponent<UIRoot>().maximumHeight;

        // Usable width in UIRoot units: on a 16:9 screen with maximumHeight 720 this is
        // 1.777…×720−2 = 1278, giving an input box 1008 wide, the close button and list edge at
        // 1278, the guild checkbox at 1078, the public checkbox at 948 and the upper-bar box 1182
        // wide.
        float moreWidth = aspectRatio * maxUIHeight - 2;

        chatBox.localScale = new Vector3(moreWidth - 270, 48, 1);
        chatTextList.localScale = new Vector3(moreWidth, 640, 1);
        btnClose.localPosition = new Vector3(moreWidth, 640, 1);

        Transform chatGuildCheck = transform.parent.parent.FindChild("BottomLeftAnchor/UI/CheckBoxGuild");
        chatGuildCheck.transform.localPosition = new Vector3(moreWidth - 200, 640, 1);

        Transform chatNormalCheck = transform.parent.parent.FindChild("BottomLeftAnchor/UI/CheckBoxPublic");
        chatNormalCheck.transform.localPosition = new Vector3(moreWidth - 130 - 200, 640, 1);

        Transform floodingText = transform.parent.parent.FindChild("BottomLeftAnchor/UI/ChatUpperBar/ChatBox");
        floodingText.localScale = new Vector3(moreWidth - 96, floodingText.localScale.y, floodingText.localScale.z);
    }

    // 동접 매크로 방지를 위해 단순 UIButtonMessage 체크인 버튼에는 멀티터치를 허용하지 않음.
    // 채팅 UI는 예외.
    public void AllowMultiTouch(bool isEnable)
    {
        // Looked up on each call rather than cached.
        uicamera = transform.root.FindChild("ChattingUI/Camera").GetComponent<UICamera>();
        uicamera.allowMultiTouch = isEnable; //true면 멀티터치 가능
    }

    /// <summary>
    /// A scene load can change StagePropertie.GameMode, so the floating message is repositioned for
    /// the new mode.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (m_go && instance)
        {
            instance.SetChatButtonPostion();
        }         
    }

    /// <summary>
    /// Places the floating message by game mode: battle modes use y −130, Menu and AttackMonster
    /// −168, MonsterArena −120, and UnLoadScene leaves the position unchanged. Also called for
    /// every received message.
    /// </summary>
    void SetChatButtonPostion()
    {
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.BossRaid:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
                    transform.localPosition = new Vector3(76, -130, 0);
                }
                break;

            case GHGlobal.GameMode.Menu:
            case GHGlobal.GameMode.AttackMonster:
                {
                    transform.localPosition = new Vector3(76, -168, 0);
                }
                break;

            case GHGlobal.GameMode.MonsterArena:
                {
                    transform.localPosition = new Vector3(76, -120, 0);
                }
                break;

            case GHGlobal.GameMode.UnLoadScene:
                break;

            default:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.LogWarning(string.Format("UI위치가 초기화 되지 않은 씬 입니다 : {0} {1}", StagePropertie.GameMode, Application.loadedLevelName));
                }
                break;
        }
    }

    /// <summary>
    /// Room numbers below ServerMessage.StartGuildChannel are normal rooms and all others guild
    /// rooms; if StartGuildChannel were 1000, room 5 is Normal and room 1000 is Guild.
    /// </summary>
    public static ChannelTypeEnum GetChatType(int roomNumber)
    {
        return roomNumber < ServerMessage.StartGuildChannel ? ChannelTypeEnum.Normal : ChannelTypeEnum.Guild;
    }


    /// <summary>
    /// Toggles the chat box: a call while it is open closes it.
    /// </summary>
    public void MessageChattingBoxOn() // 채팅 UI 켜기
    {
        // Ignored while more than one finger touches the screen.
        if (Input.touchCount > 1) return;

        if(!GHGlobal.instance.useChatting)
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }

        currentChannelText.text = currentChannelType == ChannelTypeEnum.Guild ? GetLoc.Get( "ChattingUI_GuildChannel" ) : GetLoc.Get( "ChattingUI_NormalChannel" );
        currentChannelText.text = currentChannelType == ChannelTypeEnum.Guild ? GetLoc.Get( "ChattingUI_GuildChannel" ) : GetLoc.Get( "ChattingUI_NormalChannel" );
        
        // The room number label is refreshed only for normal rooms; in a guild room it keeps its
        // last text.
        if (GetChatType(currentRoomNumber) == ChannelTypeEnum.Normal)
        {
            currentChannelNumText.text = string.Format(GetLoc.Get("ChattingUI_NormalNChannel"), currentRoomNumber);
        }

        if (GHGlobal.ShowDebugLog)
            print("========MessageChattingBoxOn FindChatRoomAndConnectGuildChatServer");
        // Requested on every call, including the call that closes the box.
        ServerMessage.instance.FindChatRoomAndConnectGuildChatServer();

        // Opening shows the history, pauses time only in stop stages with PauseInChatting set,
        // raises the chat camera, disables other UI cameras and registers a closer so GHGlobal's
        // closer stack can shut the box.
        if (!ui.gameObject.activeSelf)
        {
            chatMessageListParent.gameObject.SetActive(true);

            if (GHGlobal.instance.PauseInChatting && IsChattingStopStage()) 
                GHGlobal.TimeScale = 0;

            ui.gameObject.SetActive(true);

            GHGlobal.instance.IsLiveChattingUI = true;

            chatInputTextmesh.text = GetLoc.Get("채팅_메시지입력");

            chatUiCamera.depth = 29;

            // Must run after chatUiCamera is set, since that camera is skipped;
            // MessageChattingBoxOff puts the saved states back through RestoreCameraEnable.
            CollectCameraEnableState();

            // Keyed by the ui object's instance ID, the same key MessageChattingBoxOff removes.
            GHGlobal.UICloser closer = new GHGlobal.UICloser(ui.gameObject.GetInstanceID());
            closer.closeFn = MessageChattingBoxOff;
            closer.tr = ui;
            GHGlobal.PushUiCloserStack(closer);
        }
        else
        {
            MessageChattingBoxOff();
        }

        isShow_TipMessage = true;
    }

    /// <summary>
    /// Drops any closer registered under this GameObject's instance ID when the component is
    /// disabled.
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
    }

    /// <summary>
    /// Modes in which opening the chat may pause the game and closing it resumes it.
    /// </summary>
    bool IsChattingStopStage()
    {
        return StagePropertie.instance.gameMode == GHGlobal.GameMode.Stage
            || StagePropertie.instance.gameMode == GHGlobal.GameMode.InfiniteWar
            || StagePropertie.instance.gameMode == GHGlobal.GameMode.WindowDungeon
            || StagePropertie.instance.gameMode == GHGlobal.GameMode.BundleTest;
    }

    /// <summary>
    /// Undoes MessageChattingBoxOn: hides the picker, unregisters the closer, hides the history and
    /// box, lowers the camera and restores other UI cameras.
    /// </summary>
    public void MessageChattingBoxOff() // 채팅 UI 끄기
    {
        MessageKindListCameraOff();

        isShow_TipMessage = false;

        GHGlobal.RemoveUiCloseStack(ui.gameObject.GetInstanceID());

        if(GHGlobal.ShowDebugLog)
            Debug.Log("MessageChattingBoxOff");

        chatMessageListParent.gameObject.SetActive(false);

        // Time resumes in every stop-stage mode whether or not PauseInChatting paused it.
        if (IsChattingStopStage()) 
            GHGlobal.TimeScale = 1;
        ui.gameObject.SetActive(false);

        GHGlobal.instance.IsLiveChattingUI = false;
            
        chatUiCamera.depth = 0;

        RestoreCameraEnable();

        // During a guild war the war UI's button colliders are turned back on as the box closes.
        if (GuildWarInfo.isOpenedGuildWar)
        {
            GuildWarInfo.instance.OnOffButtonBoxCollider(true);
        }
    }
    /// <summary>
    /// Restores other UI cameras if this object is destroyed while the box is open.
    /// </summary>
    void OnDestroy()
    {       
        RestoreCameraEnable();
    }
    /// <summary>
    /// Puts each saved camera back to its recorded enabled state, skipping cameras destroyed since
    /// (Unity objects compare equal to null then), then empties the record so a second call does
    /// nothing.
    /// </summary>
    void RestoreCameraEnable()
    {
        foreach (var item in uiCameraEnableStats)
        {
            if (item.Key != null)
                item.Key.enabled = item.Value;
        }
        uiCameraEnableStats.Clear();
    }

    /// <summary>
    /// Saves and disables every UICamera except the chat camera and those on the ServerUI layer, so
    /// only chat and server UI take input while the box is open.
    /// </summary>
    void CollectCameraEnableState()
    {
        int serverUILayer = LayerMask.NameToLayer("ServerUI");
        UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].gameObject == chatUiCamera.gameObject)
                continue;

            // ServerUI카메라도 끄지 않는다.
            if (cameras[i].gameObject.layer == serverUILayer)
                continue;

            // The indexer overwrites an earlier record for the same camera instead of throwing on
            // a duplicate key.
            uiCameraEnableStats[cameras[i]] = cameras[i].enabled;
            cameras[i].enabled = false;
        }
    }

    /// <summary>
    /// Enabled flag per camera as saved at open time; CollectCameraEnableState fills it and
    /// RestoreCameraEnable empties it.
    /// </summary>
    Dictionary<UICamera, bool> uiCameraEnableStats = new Dictionary<UICamera, bool>();

    void MessageChangeChannel()
    {
        print("지워진 함수 MessageChangeChannel");
    }

    /// <summary>
    /// Last text that passed InvalidTextCheck; an identical next message is refused.
    /// </summary>
    string beforeWriteString = string.Empty;
    /// <summary>
    /// Submit handler: empty text is ignored, text refused by InvalidTextCheck becomes a local
    /// notice and is cleared, and other text is sent through ServerMessage after bracket
    /// replacement.
    /// </summary>
    void OnChatMessageSubmit()
    {
        if(chatMessageInput.text == string.Empty) 
            return;

        if (InvalidTextCheck()) // 도배체크
        {
            OnReceiveChatMessage(GetLoc.Get("채팅_도배금지문구"), MessageType.ServerNotice, ChannelTypeEnum.Normal);
            chatMessageInput.text = string.Empty;
            return; 
        }

        // Swapping brackets keeps typed text from forming the [color]…[-] markup the labels
        // interpret; "[ff0000]hi" is sent as "(ff0000)hi".
        string chatmessage = chatMessageInput.text.Replace("[", "(");
        chatmessage = chatmessage.Replace("]", ")");

        ServerMessage.instance.SendChatMessage(chatmessage, 0);    // 문자 보내기

        chatMessageInput.text = string.Empty;
        chatMessageLabel.text = string.Empty;
        listCamera.localPosition = cameraInitPos.localPosition;     // 외부에서 스크롤을 시도해도 기존위치로 돌려준다.
    }

    /// <summary>
    /// Time of the last accepted message, taken from Time.realtimeSinceStartup, so a TimeScale of 0
    /// while chatting does not freeze it.
    /// </summary>
    float beforeWriteTime = 0;
    /// <summary>
    /// Returns true to refuse a message that is over 20 characters within 5 seconds of the last
    /// accepted one, or equal to the last accepted text; refused attempts leave the timestamp
    /// alone. Accepted at 10.0 s, a 25-character message at 13.0 s is refused, while a different
    /// 10-character one passes and moves the timestamp to 13.0 s.
    /// </summary>
    bool InvalidTextCheck()
    {
        //도배방지. 
        if(beforeWriteTime + 5 > Time.realtimeSinceStartup && chatMessageInput.text.Length > 20) return true;
        if(beforeWriteString == chatMessageInput.text) return true;

        beforeWriteTime = Time.realtimeSinceStartup;
        beforeWriteString = chatMessageInput.text;

        return false;
    }

    void OnNewChannelSubmit()
    {
        print("지워진 함수 OnNewChannelSubmit");
    }

    /// <summary>
    /// Opens the channel-kind picker.
    /// </summary>
    void MessageChangeChannelGV()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageChangeChannelGV");
        }

        OnKindListWindow();
    }

    void OnKindListWindow()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("OnKindListWindow");
        }

        kindListCamera.SetActive(true);
        // The current kind is drawn yellow and the other white.
        btnChannelNormalText.color = currentChannelType == ChannelTypeEnum.Normal ? Color.yellow : Color.white;
        btnChannelGuildText.color = currentChannelType == ChannelTypeEnum.Guild ? Color.yellow : Color.white;
    }

    /// <summary>
    /// Reads the guild checkbox after it toggles, posts a colored on/off notice into the history
    /// and saves 1 or 0.
    /// </summary>
    void MessageGuildChat()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageGuildChat : " + guildCheckbox.isChecked);
        }

        if (guildCheckbox.isChecked)
        {
            OnReceiveChatMessage(string.Format( "[{0}]{1}[-]", UIColor.chatSystem,GetLoc.Get("ChattingUI_GuildOn")),
                MessageType.ServerNotice, ChannelTypeEnum.Normal);
            useGuildChatting = 1;
        }
        else
        {
            OnReceiveChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("ChattingUI_GuildOff")),
                 MessageType.ServerNotice, ChannelTypeEnum.Normal);
            useGuildChatting = 0;
        }
        PlayerPrefs.SetInt(useGuildChattingKey, useGuildChatting);
    }
    void MessagePublicChat()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessagePublicChat : " + publicCheckbox.isChecked);
        }

        if (publicCheckbox.isChecked)
        {
            OnReceiveChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("ChattingUI_PublicOn")),
                MessageType.ServerNotice, ChannelTypeEnum.Normal);
            useNormalChatting = 1;
        }
        else
        {
            OnReceiveChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("ChattingUI_PublicOff")),
                MessageType.ServerNotice, ChannelTypeEnum.Normal);
            useNormalChatting = 0;
        }

        PlayerPrefs.SetInt(useNormalChattingKey, useNormalChatting);
    }

    /// <summary>
    /// Opens the room-number input with an empty field and registers a closer keyed by the input
    /// camera's instance ID.
    /// </summary>
    void MessageChannelNormal()       // 그룹채팅 입력창 오픈
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageChannelNormal");
        }
               
        channelLabel.text = string.Empty;
        channelInputCamera.SetActive(true);

        GHGlobal.UICloser closer = new GHGlobal.UICloser(channelInputCamera.GetInstanceID());
        closer.closeFn = MessageInputClose;
        closer.tr = channelInputCamera.transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    /// <summary>
    /// Closes both the room input and the picker and removes the closer pushed by
    /// MessageChannelNormal.
    /// </summary>
    void MessageInputClose()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageInputClose");
        }

        channelInputCamera.SetActive(false);
        GHGlobal.RemoveUiCloseStack(channelInputCamera.GetInstanceID());
        kindListCamera.SetActive(false);
    }

    /// <summary>
    /// A room is requested only when the text parses as a short, lies in the normal range and
    /// differs from currentRoomNumber; the labels switch later in OnChangeChatRoom. Text such as
    /// "40000" or "abc" fails to parse and requests nothing.
    /// </summary>
    void MessageInputConfirm()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageInputConfirm : " + channelLabel.text);
        }

        short roomNumber = 0;
        if ((short.TryParse(channelLabel.text, out roomNumber) && GetChatType(roomNumber) == ChannelTypeEnum.Normal) && currentRoomNumber != roomNumber)
        {
            currentChannelType = ChannelTypeEnum.Normal;
            ServerMessage.instance.ChangeChatRoom(roomNumber);
        }

        // Also runs when parsing failed, with roomNumber still 0; a number in the guild range gets
        // an explanatory notice instead of a change.
        if (GetChatType(roomNumber) == ChannelTypeEnum.Guild)
        {
            OnReceiveChatMessage(string.Format(GetLoc.Get("ChattingUI_채팅방번호안내"), UIColor.chatSystem),
                                 MessageType.ServerNotice, ChannelTypeEnum.Normal);
        }

        // Both popups close and the closer is removed on every path.
        channelInputCamera.SetActive(false);
        GHGlobal.RemoveUiCloseStack(channelInputCamera.GetInstanceID());
        kindListCamera.SetActive(false);
    }

    /// <summary>
    /// Only switches the channel kind and its label; the room itself is not changed here.
    /// </summary>
    void MessageChannelPublic()       // 일반 채팅
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageChannelPublic : " + currentRoomNumber);
        }

        kindListCamera.SetActive(false);

        currentChannelType = ChannelTypeEnum.Normal;
        ChangeChannelTypeUI(currentChannelType);
    }

    /// <summary>
    /// Switches to the guild channel only for a user whose guild state is 1; otherwise posts a
    /// notice and keeps the current kind.
    /// </summary>
    void MessageChannelGuild()        // 길드 채팅
    {
        kindListCamera.SetActive(false);

        // UserGuildInfo는 ui업데이트 전에 manager가 파괴될 수도 있음. 체크
        if (GuildManager.instance.UserGuildInfo.nState != 1)
        {
            OnReceiveChatMessage(GetLoc.Get("길드채널 입장 불가 안내"), MessageType.ChannelNotice, ChannelTypeEnum.Normal);
            return;
        }

        // The guild ID serves as the guild room number.
        var roomNumber = (short)GuildManager.instance.UserGuildInfo.eidGuild;
        currentChannelType = ChannelTypeEnum.Guild;

        ChangeChannelTypeUI(currentChannelType);
        // A room change is requested only while the guild socket is not connected; otherwise only
        // the kind and label change.
        if (!ServerMessage.instance.SocketConnected(ServerMessage.instance.guildChatSocket.socket))
        {
            ServerMessage.instance.ChangeChatRoom(roomNumber);
        }
    }

    /// <summary>
    /// The parameter shadows the static field of the same name; only the label changes.
    /// </summary>
    void ChangeChannelTypeUI(ChannelTypeEnum currentChannelType)
    {
        textmeshChannelType.text = currentChannelType == ChannelTypeEnum.Guild ? GetLoc.Get("ChattingUI_GuildChannel") : GetLoc.Get("ChattingUI_NormalChannel");
    }

    void MessageKindListCameraOff()   // kindList창 닫기.
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MessageKindListCameraOff");
        }

        kindListCamera.SetActive(false);
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // 쌓이지 않는 가장 최근 채팅 메시지 관리 코루틴 (쌓이지 않음)

    float hideLastestMessageTime = 0;

    /// <summary>
    /// Waits until hideLastestMessageTime, then hides the floating line; each new message moves
    /// that deadline, so the loop waits out the remainder instead of hiding early. Started at 7.0
    /// with deadline 12.0, a message at 9.0 moves it to 14.0, and on waking at 12.0 it waits 2 more
    /// seconds.
    /// </summary>
    IEnumerator HideLastestMessage()
    {
        while (Time.time < hideLastestMessageTime)
        {
            yield return new WaitForSeconds(hideLastestMessageTime - Time.time);
        }
        lastestMessage.text = string.Empty;
        lastestMessage.gameObject.SetActive(false);
        lastestMessageBG.gameObject.SetActive(false);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // 쌓이는 채팅 메시지 관리(휘발되지 않도록)

    // Add_Chat_Message에 대응.
    // instance가 없으면 인스턴스 생성될 때 까지 기다렸다가 추가한다.
    public static void AddChatMessage(string newMessage, MessageType messageType)
    {
        // Before any ChattingUI exists, the message is handed to a GHGlobal coroutine and logged
        // when debug logging is on.
        if (instance == null)
        {
            GHGlobal.instance.StartCoroutine(DelayedAddChatMessageCo(newMessage, messageType));

            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("{0} ({1})", newMessage, messageType));
            }
        }
        else
        {
            instance.OnReceiveChatMessage(newMessage, messageType, ChannelTypeEnum.Normal);
        }
    }

    /// <summary>
    /// Polls once per frame until the singleton is set, then delivers the text as a Normal-channel
    /// message.
    /// </summary>
    private static IEnumerator DelayedAddChatMessageCo(string newMessage, MessageType messageType)
    {
        while (instance == null)
        {
            yield return null;
        }

        instance.OnReceiveChatMessage(newMessage, messageType, ChannelTypeEnum.Normal);
    }

    /// <summary>
    /// Shorthand that treats the text as a ChatGroup message.
    /// </summary>
    public void OnReceiveChatMessage(string newMessage, ChannelTypeEnum chatModeEnum = ChannelTypeEnum.Normal)
    {
        OnReceiveChatMessage(newMessage, MessageType.ChatGroup, chatModeEnum);
    }

    /// <summary>
    /// Central entry for every displayed message: handles deletion requests, guild coloring,
    /// history append and trimming, then the floating line.
    /// </summary>
    public void OnReceiveChatMessage(string newMessage, MessageType messageType, ChannelTypeEnum chatModeEnum = ChannelTypeEnum.Normal)
    {
        // "[Del]Bob : hi" removes each "\nBob : hi" from the history and from PartyPlayManager,
        // and nothing is shown.
        if (newMessage.Contains("[Del]"))
        {
            string replacedStr = string.Format("\n{0}", newMessage.Replace("[Del]", string.Empty));
            baseText.text = baseText.text.Replace(replacedStr, string.Empty);
            PartyPlayManager.instance.RemoveChattingLine(replacedStr);
            return;
        }

        // Repositions the floating message on every received message.
        SetChatButtonPostion();

        //쌓이지 않는 가장 최근 채팅 메시지 관리
        if (messageType == MessageType.GuildNotice)
        {
            // Guild notices and guild-channel lines are wrapped in guiildTextColor markup, which
            // DeleteGuildMessage later searches for.
            newMessage = string.Format("[{2}][{0}]{1}[-]", GetLoc.Get("_GuildMessage_"), newMessage, guiildTextColor);
        }
        else if (chatModeEnum == ChannelTypeEnum.Guild)
        {
            newMessage = string.Format("[{2}][{0}]{1}[-]", GetLoc.Get("길드"), newMessage, guiildTextColor);
        }

        string displayMessage = newMessage;
        // Alerts, notices and tips stay out of the history but still reach ShowMiniChatMessage
        // below.
        if (messageType == MessageType.GameAlert ||
            messageType == MessageType.GameNotice ||
            messageType == MessageType.GameTip)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log(string.Format("{0} 이라서 채팅창에는 표시하지 않습니다. ", messageType));
        }
        else
        {

            //인게임내에서 보내질 경우 봤던 현상이다. 지울시 PartyPlayManager에 원하는 message가 전달되지 않는다.
            if (messageType == MessageType.ChatGroup)
            {
                string sender = string.Empty;
                string message = newMessage;
                int dotIndex = newMessage.IndexOf(':');
                if (dotIndex != -1)
                {
                    // For "Bob : hi", dotIndex is 4, sender is "Bob" (the character before the
                    // colon is dropped), message is "hi" after trimming, and the stored line is
                    // "\nBob : " plus the cleaned text.
                    sender = newMessage.Substring(0, dotIndex - 1);
                    message = newMessage.Substring(dotIndex + 1).TrimStart(' '); // 캐릭터이름:Space:욕설믹싱
                    string addMessage = string.Format("\n{0} : {1}", sender, GHGlobal.GetCleanString(message));
                    displayMessage = addMessage;
                    baseText.text += addMessage;
                    PartyPlayManager.instance.AddChattingLine(addMessage);
                }
                else
                {
                    string addMessage = string.Format("\n{0}", GHGlobal.GetCleanString(message));
                    displayMessage = addMessage;
                    baseText.text += addMessage;
                    PartyPlayManager.instance.AddChattingLine(addMessage);
                }
            }
            else
            {
                // This exact key arriving as a message is replaced by its localized text.
                if (displayMessage == "채팅알림_강제채널이동")
                {
                    displayMessage = string.Format("\n{0}", GetLoc.Get("채팅알림_강제채널이동"));
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("currentRoomNumber = " + currentRoomNumber);
                }
                // Non-chat messages are stored as given, without GetCleanString.
                string addMessage = string.Format("\n{0}", displayMessage);
                baseText.text += addMessage;
                PartyPlayManager.instance.AddChattingLine(addMessage);
            }


            // Each line starts with a newline, so counting newlines counts lines.
            int lineCount = 0;
            for (int i = 0; i < baseText.text.Length; i++)
            {
                if (baseText.text[i] == '\n')
                {
                    ++lineCount;
                }
            }
            // Dragging stays off (scale 0) until the history has more than 20 lines, then vertical
            // dragging is enabled.
            uIDraggableCamera.scale = new Vector2(0, lineCount <= 20 ? 0 : 1);

            // 채팅 메시지가 뿌려질 수 있는 최대 갯수
            int chattingMessageCountThreshold = 50;
            if (lineCount > chattingMessageCountThreshold)
            {
                // Only the oldest line is dropped per message: IndexOf('\n', 1) finds the start of
                // the second line, so 51 lines become 50. Starting the search at 1 works because
                // the text begins with a newline.
                baseText.text = baseText.text.Substring(baseText.text.IndexOf('\n', 1));
            }
        }
        // The floating line must stay a single row, so newlines are stripped. For ChatGroup,
        // displayMessage holds the cleaned line that was added to the history.
        ShowMiniChatMessage(messageType, displayMessage.Replace("\n", string.Empty), chatModeEnum);
    }

    /// <summary>
    /// Posts the message after fTime seconds through a coroutine on this instance.
    /// </summary>
    public void Add_Chat_Message(string Str, float fTime, MessageType MsgType)
    {
        StartCoroutine(Add_Chat_Message_Co(Str, fTime, MsgType));
    }

    IEnumerator Add_Chat_Message_Co(string Str, float fTime, MessageType MsgType)
    {
        // Delivers through the static instance after the wait.
        yield return new WaitForSeconds(fTime);

        instance.OnReceiveChatMessage(Str, MsgType, ChannelTypeEnum.Normal);
    }

    //////////////////////////////////////////////
    // 가장 최근 팁 메시지 관리
    IEnumerator Show_TipMessage()
    {
        // After each 20-second wait a random entry of GlobalData's tip strings is localized and
        // posted as chat, for as long as isShow_TipMessage is true before the wait.
        float fWaitTime = 20;

        string TipStr = string.Empty;
        while (isShow_TipMessage)
        {
            yield return new WaitForSeconds(fWaitTime);
            TipStr = GetLoc.Get(GlobalData.instance.tipStrings[UnityEngine.Random.Range(0, GlobalData.instance.tipStrings.Length)]);
            OnReceiveChatMessage(TipStr, MessageType.ChatGroup, ChannelTypeEnum.Normal);
        }
    }

    /// <summary>
    /// Updates the floating line and sizes its background to the visible text.
    /// </summary>
    void ShowMiniChatMessage(MessageType messageType, string miniChatMessage, ChannelTypeEnum chatModeEnum)
    {
        if (messageType == MessageType.ChatGroup)
        {
            // Chat lines are cut to 30 characters on the normal channel and 40 otherwise, then
            // "..." is added.
            int chatSizeLimit = chatModeEnum == ChannelTypeEnum.Normal ? 30 : 40;
            if (miniChatMessage.Length > chatSizeLimit)
            {
                miniChatMessage = miniChatMessage.Substring(0, chatSizeLimit) + "...";
            }
        }

        // Tips do not replace the floating text or its timer, but the background below is still
        // resized to the current text.
        if (messageType != MessageType.GameTip)
        {
            lastestMessage.text = miniChatMessage;
            // Every shown message sets the hide deadline 5 seconds from now.
            hideLastestMessageTime = Time.time + 5f;
            // A hide coroutine starts only when the line was hidden; while it is visible, later
            // messages just extend the running coroutine's deadline.
            if (lastestMessage.gameObject.activeSelf == false)
            {
                lastestMessage.gameObject.SetActive(true);
                lastestMessageBG.gameObject.SetActive(true);
                gameObject.SetActive(true);

                StartCoroutine(HideLastestMessage());
            }
            GHGlobal.RefreshTextMaterial(lastestMessage.transform);
        }

        // 20 units per visible character plus 20, capped at 790: 10 characters give 220, and 39 or
        // more hit the cap.
        int bgSize = OnlyTextLenth(lastestMessage.text) * 20 + 20;
        if (bgSize > 790) { bgSize = 790; }
        lastestMessageBG.transform.localScale = new Vector3(bgSize, 40, 1);
    }

    /// <summary>
    /// Counts characters outside &lt;...&gt; tags, then subtracts one per closing '&gt;': in
    /// "a&lt;b&gt;c" the a, the '&gt;' (the switch is already off) and c count 3, minus 1 gives 2.
    /// Square-bracket markup counts as text.
    /// </summary>
    int OnlyTextLenth(string targetString)
    {
        bool onlyTextSwitch = false;
        int onlyTextWidth = 0;
        int blockAmount = 0;

        for (int i = 0; i < targetString.Length; i++)
        {
            if (targetString[i] == '<') { onlyTextSwitch = true; }
            if (targetString[i] == '>')
            {
                onlyTextSwitch = false;
                blockAmount++;
            }
            if (!onlyTextSwitch)
            {
                onlyTextWidth++;
            }
        }
        return onlyTextWidth - blockAmount;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // 채널 변경하기

    /// <summary>
    ///  ServerMessage 에서 서버에 채널 변경 완료 후 호출한다.
    /// </summary>
    internal void OnChangeChatRoom(int newRoomNumber, bool deleteGuildMessage = false)
    {
        if (GHGlobal.ShowDebugLog)
            print(string.Format("채팅방번호 {0}", newRoomNumber));
        // Builds the cached references when this arrives before Start.
        if (currentChannelText == null) SettingPrefabs();//not instantiated finished

        currentChannelText.text = currentChannelType == ChannelTypeEnum.Guild ? GetLoc.Get("ChattingUI_GuildChannel") : GetLoc.Get("ChattingUI_NormalChannel");
        currentChannelText.text = currentChannelType == ChannelTypeEnum.Guild ? GetLoc.Get("ChattingUI_GuildChannel") : GetLoc.Get("ChattingUI_NormalChannel");

        // Guild rooms: optionally delete stored guild lines, then post an entry notice except on
        // the first guild entry; currentRoomNumber is left unchanged.
        if (GetChatType(newRoomNumber) == ChannelTypeEnum.Guild)
        {
            //true일때 지우고 false일때는 지우지 않는다.
            if (deleteGuildMessage) DeleteGuildMessage();

            if (isFirstEnterGuildChatRoom)
            {
                isFirstEnterGuildChatRoom = false;
                return;//11-17 첫 길드 채팅 접속 때는 메시지 표시 하지 않는다.
            }
            OnReceiveChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem,GetLoc.Get("ChattingUI_길드채팅방입장")),
                 MessageType.ServerNotice, ChannelTypeEnum.Normal);
            if (GHGlobal.ShowDebugLog)
                Debug.LogWarning(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("ChattingUI_길드채팅방입장")));
        }
        else
        {
            // Normal rooms update the label and currentRoomNumber, ask ServerMessage to connect
            // guild chat, and post an entry notice.
            currentChannelNumText.text = string.Format(GetLoc.Get("ChattingUI_NormalNChannel"), newRoomNumber);
            currentRoomNumber = newRoomNumber;
            ServerMessage.instance.ConnectGuildChat();
            OnReceiveChatMessage(string.Format(GetLoc.Get("ChattingUI_채팅방입장"), UIColor.chatSystem,newRoomNumber),
                                 MessageType.ServerNotice, ChannelTypeEnum.Normal);
        }
    }

    /// <summary>
    /// Rebuilds the history without any line containing guiildTextColor, splitting on '\n' and
    /// rejoining every kept line but the last with AppendLine.
    /// </summary>
    void DeleteGuildMessage()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(baseText.text.Length);

        string[] messages = baseText.text.Split('\n');
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("DeleteGuildMessage : Original Msg : {0}", baseText.text));
        }
        for (int i = 0; i < messages.Length; i++)
        {
            if (messages[i].Contains(guiildTextColor))//길드 메시지 컬러
            {
                continue;
            }

            if (i == (messages.Length - 1))
                stringBuilder.Append(messages[i]);
            else
                stringBuilder.AppendLine(messages[i]);
        }
        baseText.text = stringBuilder.ToString();
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("DeleteGuildMessage : Before Msg : {0}", baseText.text));
        }
    }
            
    // 파티 파괴시 사용?
    public void Chatting_Notice(string STR)
    {
        // Replaces the party notice text wholesale.
        NoticeText.text = STR;
    }
}
