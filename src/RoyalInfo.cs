/*
 * Builds and runs a stage map made of rings of boxes around a center. InitBlock lays out six sides
 * of depth boxes for each ring, gives every box a stage ID and either supplied or randomly filled
 * MasteryStageInfo, then WriteXyInfo turns box positions into grid indexes. Each box is a
 * RoyalMapItem that joins a shared static list, shows a state icon and a guardian preview, and on
 * click reports to the RoyalInfo singleton. The singleton then moves a selection mark and shows
 * the boss preview. RoyalInfo also binds an NGUI draggable camera to a list area and can draw an
 * IMGUI overlay for picking a guardian by star grade. ScrollAlarm is a separate banner that slides
 * in, waits and fades out, and the remaining types are serializable data and singleton
 * configuration.
 */
using Client;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RoyalInfo : GHSingleton<RoyalInfo, RoyalInfoAttribute>
{
    /// <summary>
    /// Layout units: each step between boxes is a box plus the margin, so width and height are 65
    /// and halfHeight is 32.5, used for the diagonal sides of a ring.
    /// </summary>
    const float boxWidth = 60f;
    const float boxHeight = 60f;
    const float margin = 5f;
    const float width = boxWidth + margin;
    const float height = boxHeight + margin;
    const float halfHeight = height / 2f;
    const float centerStartX = 0;
    const float centerStartY = 0;

    /// <summary>
    /// Guardian book keyed by star grade 1 to 6, filled once by InitGuardianListBook and read by
    /// the overlay and by random stage filling.
    /// </summary>
    public Dictionary<int, List<GlobalData.MonsterAttribute>> allGuardians = new Dictionary<int, List<GlobalData.MonsterAttribute>>() { };

    /// <summary>
    /// Filled by InitPrefab (anchor, viewport, draggable camera) and by SetCameraInitPos (start
    /// area and bound corners).
    /// </summary>
    UIAnchor m_ItemBoxUIAnchor;
    UIDraggableCamera m_uiDraggableCamera;
    UIViewport m_uiViewport;
    Transform m_CameraInitPosTr;
    Transform m_TopLeft;
    Transform m_BottomRight;
    
    /// <summary>
    /// Hidden template that MakeItem clones for every box.
    /// </summary>
    RoyalMapItem royalMapBox;
    GameObject m_go;
    public enum UiMode
    {
        OnlyUI,
        SelectGradeAndGuardian,
    }

   
    /// <summary>
    /// Guards InitPrefab so its lookups run once per instance.
    /// </summary>
    bool initPrefab;
    Transform royalItemList;
    GameObject cameraGo;
    /// <summary>
    /// Number of guardian buttons per row in the overlay.
    /// </summary>
    public int widthCount = 6;

    /// <summary>
    /// Box last clicked; SetGuardianID writes the chosen guardian into it.
    /// </summary>
    RoyalMapItem royalMapItem;
    Transform selectMark;

    GuardianBox_General bossGuardian;
    /// <summary>
    /// OnGUI draws only while this is SelectGradeAndGuardian.
    /// </summary>
    public UiMode uiMode = UiMode.OnlyUI;
    readonly string LastChallengeStageKey = "LastChallengeStageKey";

    /// <summary>
    /// Hides the template, then prepares the select mark; InitSelctMark reaches InitPrefab through
    /// GetItemListParentTransform, so the list parent and camera are already looked up here.
    /// </summary>
    protected override void InitResource()
    {
        m_go = gameObject;

        // _MapItem 박스 초기화
        royalMapBox = transform.Find("Left/Item").gameObject.GetComponent<RoyalMapItem>();
        royalMapBox.gameObject.SetActive(false);

        // 선택표시 박스 초기화
        InitSelctMark();

        // 지난 플레이 엿던 챌린지 위치로 이동
        MoveLastChallengeStage();
    }

    /// <summary>
    /// GameObject.Find only sees active objects, so MenuMainItemListUI must be active the first
    /// time this runs.
    /// </summary>
    private void InitPrefab()
    {
        if (initPrefab) return;
        initPrefab = true;

        Transform MenuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
        m_ItemBoxUIAnchor = MenuMainItemListUI.Find("AnchorCenter").GetComponent<UIAnchor>();

        // _ItemList
        royalItemList = MenuMainItemListUI.Find("AnchorCenter/Panel/RoyalItemList");
        // When the panel has no list parent yet, one is created at the ItemListPos marker and
        // given the panel's layer so the same camera renders the boxes.
        if (royalItemList == null)
        {
            GameObject go = new GameObject("RoyalItemList");
            go.transform.parent = MenuMainItemListUI.Find("AnchorCenter/Panel");
            go.transform.localScale = Vector3.one;
            go.transform.position = base.transform.Find("Left/ListArea/ItemListPos").position;
            go.layer = go.transform.parent.gameObject.layer;
            royalItemList = go.transform;
        }

        // Camera Setting
        cameraGo = MenuMainItemListUI.Find("Camera").gameObject;
        m_uiDraggableCamera = cameraGo.GetComponent<UIDraggableCamera>();
        m_uiDraggableCamera.gameObject.SetActive(true);
        m_uiViewport = cameraGo.GetComponent<UIViewport>();
    }

    /// <summary>
    /// Remembers the area the camera starts at and builds the corner transforms the viewport uses
    /// as its bounds.
    /// </summary>
    void SetCameraInitPos(Transform listArea)
    {
        m_CameraInitPosTr = listArea;

        ArenaGuardianDeployUI.CreateTopLeftBottomRight(ref m_TopLeft, ref m_BottomRight, listArea);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        InitPrefab();
        InitEveryTime();
    }

    /// <summary>
    /// The two views differ only in which child area bounds and positions the camera; each call
    /// rebinds the camera from scratch.
    /// </summary>
    public void ExtendMapView()
    {
        Transform listArea = transform.Find("Left/ExtendListArea");
        SetCameraInitPos(listArea);
        SetCamera();
    }
    public void SetDefaultMapView()
    {
        Transform listArea = transform.Find("Left/ListArea");
        SetCameraInitPos(listArea);
        SetCamera();
    }

    private void InitEveryTime()
    {
        SetDefaultMapView();
    }

    // NOTE: 캠 이동 범위를 지정해줘, 안에 몇개 들어가지 않으면 드래기 안먹는다
    private void SetCamera()
    {
        // Points the viewport at the area's corners and moves the draggable camera onto the area.
        m_uiViewport.topLeft = m_TopLeft;
        m_uiViewport.bottomRight = m_BottomRight;

        m_uiViewport.sourceCamera = TG.FindParentCamera("Camera", this.transform);
        m_ItemBoxUIAnchor.uiCamera = TG.FindParentCamera("Camera", this.transform);
        m_uiDraggableCamera.transform.position = m_CameraInitPosTr.position;
        // Memo: 스크롤바 표시범위, 최대도달범위를 제어할려면 scale은 2배율로 쓰되, UIDraggableCamera의 boundsNumber를 제어하면 될듯, 현재는 boundsNumber에 따라 최고 이동가능위치가 달라져 이상함
        m_uiDraggableCamera.scale = new Vector2(1.0f, 1.0f);
        m_uiDraggableCamera.Press(true);

        // The area itself needs a UIDragCamera bound to the draggable camera so dragging on it
        // scrolls the list; one is added the first time.
        UIDragCamera dragCamera = m_CameraInitPosTr.GetComponent<UIDragCamera>();
        if (dragCamera == null)
        {
            dragCamera = m_CameraInitPosTr.gameObject.AddComponent<UIDragCamera>();
        }
        dragCamera.draggableCamera = m_uiDraggableCamera;
    }

    /// <summary>
    /// Runs InitPrefab on demand so callers can reach the list parent even before Show.
    /// </summary>
    Transform GetItemListParentTransform()
    {
        if (royalItemList == null)
        {   // 다른 요인에 의해서 instance가 Show이전에 불려질 경우를 대비
            InitPrefab();
        }

        return royalItemList;
    }

    /// <summary>
    /// Registers with the global close stack under this object's instance ID; OnDisable removes the
    /// same ID.
    /// </summary>
    private void OnEnable()
    {
        GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID())
        {
            tr = transform,
        });
    }

    /// <summary>
    /// m_go is assigned only in InitResource, so the early return also covers a disable before
    /// initialization.
    /// </summary>
    private void OnDisable()
    {
        // 이미 지워진 상태에서 disable이 호출될 경우가 있다
        if (m_go == null)
        {
            return;
        }

        // Releases the overlay flag, which sets UICamera.nextEnableClickTime back to 0.
        showGUI = false;

        if (MenuBtnTopUI.instance && MenuBtnUI.instance && MenuBtnUI.instance.IsExistGameObject())
        {
            MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
        }
        // Boxes are destroyed on every disable, so InitBlock must run again to show a map after
        // the next Show.
        DestroyItem();

        if (GHGlobal.instance)
        {
            GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        }
    }

    /// <summary>
    /// Remembers the clicked box for SetGuardianID, shows its first guardian at level 1 and scale
    /// 0.7 under the boss icon, points the preview component at that guardian, then moves the
    /// select mark onto the box.
    /// </summary>
    internal void OnSelectStageItem(RoyalMapItem _royalMapItem)
    {
        royalMapItem = _royalMapItem;

        Transform bossGuardianParent = transform.Find("Right/MainUI/Top/BossIcon");
        GuardianInfo guardianInfo = new GuardianInfo();
        guardianInfo.guardianID = _royalMapItem.FirstGuardianID;
        guardianInfo.lev = 1;
        GHGlobal.CreateOrInitGuardianBoxGeneral(bossGuardianParent, guardianInfo, ref bossGuardian, 0.7f, true);

        bossGuardianParent.GetComponent<PreviewGuardianInfo>().guardianId = guardianInfo.guardianID;

        SetSelectMark(_royalMapItem.transform);
    }

    /// <summary>
    /// The mark is a child of the item list, so the box's localPosition is in the same space and
    /// can be copied directly.
    /// </summary>
    void SetSelectMark(Transform itemTransform)
    {
        InitSelctMark();
        selectMark.gameObject.SetActive(true);
        Vector3 pos = itemTransform.localPosition;
        pos.z = -10f;   // 앞뒤 구별 시킴
        selectMark.localPosition = pos;
    }

    private void MoveLastChallengeStage()
    {
        // PlayerPrefs.GetInt returns 0 when the key was never saved.
        int lastChallengeStageID = PlayerPrefs.GetInt(LastChallengeStageKey);
        if (lastChallengeStageID == 0)
        {
            // 아이디가 0이면 처음 플레이 했다가 뜻
        }
    }

    /// <summary>
    /// Finds the mark only on first use, moves it under the item list parent and hides it; later
    /// calls do nothing.
    /// </summary>
    private void InitSelctMark()
    {
        if (selectMark == null)
        {
            selectMark = transform.Find("Left/SelectMark");
            selectMark.parent = GetItemListParentTransform();
            selectMark.localScale = new Vector3(80f, 80f, 1f);
            selectMark.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the overlay and pushes a close entry whose callback closes it again.
    /// </summary>
    void MessageChangeBoss()
    {
        showGUI = true;
        uiMode = UiMode.SelectGradeAndGuardian;
        GHGlobal.PushUiCloserStack(transform, () =>
        {
            showGUI = false;
            uiMode = UiMode.OnlyUI;
        });
    }

    /// <summary>
    /// The overlay flag has no field of its own: true stores float.MaxValue in
    /// UICamera.nextEnableClickTime, false stores 0, and reading reports true only while the value
    /// is exactly float.MaxValue.
    /// </summary>
    bool showGUI { get { return UICamera.nextEnableClickTime == float.MaxValue; } set { UICamera.nextEnableClickTime = value ? float.MaxValue : 0; } }


    float guiMinHeight = 100f;
    /// <summary>
    /// Key into allGuardians picked by the grade buttons; starts at 1.
    /// </summary>
    public int currentGrade = 1;
    /// <summary>
    /// IMGUI can call this several times per frame; the book is built on the first call, after
    /// which InitGuardianListBook returns at once.
    /// </summary>
    void OnGUI()
    {
        if (uiMode == UiMode.SelectGradeAndGuardian)
        {
            InitGuardianListBook();
            SelectGradeAndGuardianUI();
        }
    }

    /// <summary>
    /// Needs a selected box. The chosen guardian becomes the box's first guardian, the stage opens
    /// as CanGo, and re-selecting the box refreshes the boss preview.
    /// </summary>
    void SetGuardianID(int guardianID)
    {
        royalMapItem.FirstGuardianID = guardianID;

        royalMapItem.stageInfo.state = RoyalMapItem.State.CanGo;
        royalMapItem.RefreshIcon();

        showGUI = false;
        OnSelectStageItem(royalMapItem);
    }

    /// <summary>
    /// Six empty buckets are made first, so Count is 6 afterwards even if grades stay empty. A
    /// monster is kept only when RoyalRegenCount is nonzero and its guardian is at its top grade;
    /// e.g. a 3-star with MaxGrade 5 is skipped, one with MaxGrade 3 goes to bucket 3. A StarGrade
    /// outside 1 to 6 is logged and skipped.
    /// </summary>
    void InitGuardianListBook()
    {
        if (allGuardians.Count != 0)
        {
            return; // 또 갱신할 필요는 없음
        }

        // 1성 ~ 6성까지
        for (int i = 0; i < 6; i++)
        {
            int grade = i + 1;
            allGuardians[grade] = new List<GlobalData.MonsterAttribute>();
        }

        for (int i = 0; i < GlobalData.instance.monsterAttributes.Length; ++i)
        {
            GlobalData.MonsterAttribute ma = GlobalData.instance.monsterAttributes[i];
            if (ma.RoyalRegenCount == 0) continue;

            GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByMonsterID(ma.Id);
            int maxGrade = ga.MaxGrade;
            if (maxGrade > ga.StarGrade)
            {
                continue; // 진화 재료로 써야한다 (진화에 필요하다, 또다른 진화 라인이 이어진다)
            }
            if (!allGuardians.ContainsKey(ga.StarGrade))
            {
                Debug.Log(ga.StarGrade);
                continue;
            }
            allGuardians[ga.StarGrade].Add(ma);
        }
    }

    public Vector2 scrollPosition;
    /// <summary>
    /// Every Begin must meet its End in the same pass, which is why the back branch closes both
    /// groups before returning.
    /// </summary>
    void SelectGradeAndGuardianUI()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginHorizontal();

        // 22 6개 짜리 버튼생성
        for (int i = 0; i < allGuardians.Count; i++)
        {
            // Grades count from 1 to match the book's keys.
            int grade = i + 1;
            if (GUILayout.Button(grade + "성", GUILayout.MinHeight(guiMinHeight)))
            {
                currentGrade = grade;
            }
        }
        // 22 뒤로가기 버튼
        if (GUILayout.Button("뒤로가기", GUILayout.MinHeight(guiMinHeight)))
        {
            uiMode = UiMode.OnlyUI;
            showGUI = false;
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
            return;
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        for (int j = 0; j < allGuardians[currentGrade].Count; ++j)
        {
            // A new row starts at each multiple of widthCount: with 6, j = 0 closes the row opened
            // above and opens the first, and j = 6 starts the second.
            int mod = j % widthCount;
            if (mod == 0)
            {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }

            if (GUILayout.Button(allGuardians[currentGrade][j].Name, GUILayout.MinHeight(guiMinHeight)))
            {
                Debug.Log(allGuardians[currentGrade][j] + "선택");

                // The button holds a monster entry, so its guardian ID is looked up before
                // storing; break stops the loop after a choice, and the groups below are still
                // closed.
                GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByMonsterID(allGuardians[currentGrade][j].Id);
                SetGuardianID(ga.ID);
                uiMode = UiMode.OnlyUI;
                break;
            }
        }

        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Columns and rows of the current map, set by InitBlock and read by WriteXyInfo.
    /// </summary>
    int xCount;
    int yCount;
    /// <summary>
    /// Rebuilds the whole map for _depth rings; a stage missing from items gets a fresh
    /// MasteryStageInfo with random guardians.
    /// </summary>
    public void InitBlock(int _depth, Dictionary<int, MasteryStageInfo> items = null, bool editMode = false)
    {
        // A map of depth d spans 2d + 1 cells per axis, e.g. depth 2 gives 5.
        xCount = _depth * 2 + 1;  // 칸 수
        yCount = _depth * 2 + 1;  // 칸 수

        // DestroyItem also runs InitPrefab if needed, so royalItemList is set before MakeItem
        // parents boxes to it.
        DestroyItem();

        // 22 depth별로 각 축마다 6개의 유닛이 필요하다
        for (int currentDepth = 0; currentDepth < _depth; currentDepth++)
        {
            // Ring n starts n steps above the center and walks six sides of n boxes, so it holds
            // 6n boxes; the six moves sum to zero and close the ring. For n = 1 the boxes sit at
            // (0,65), (65,32.5), (65,-32.5), (0,-65), (-65,-32.5), (-65,32.5). No box is made at
            // the center itself.
            int trueDepth = currentDepth + 1;

            // MakeItem의 좌표지정은 애매하지만, 이렇게 하면 각 depth에 해당하는 축위치를 알 수 있게된다
            Vector2 makePos = new Vector2(centerStartX, centerStartY + trueDepth * height);
            Vector2 currentMakePos = makePos;
            // 22 유닛의 ID를 생성해야한다 (stage는 100이니까 100배)
            int lastMapID = trueDepth * 100 + 01; // 시작 포인트를 몇으로 잡을건지 하드코딩해두자

            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(+width, -halfHeight), items);
            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(0f, -height), items);
            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(-width, -halfHeight), items);
            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(-width, halfHeight), items);
            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(0f, height), items);
            MakeItem(ref currentMakePos, ref lastMapID, trueDepth, new Vector2(+width, halfHeight), items);
        }

        WriteXyInfo(_depth);
    }

    /// <summary>
    /// Index i's threshold is -(count * step / 2 - margin) + i * step - margin. Scanning i
    /// downward, a box takes the highest index whose threshold it exceeds, and the HashSet stops
    /// lower indexes overwriting it. With depth 2 the x thresholds for i = 4, 3, 2, 1 are 97.5,
    /// 32.5, -32.5 and -97.5, so a box at x = 65 gets column 3. Every box in RoyalMapItem.Items is
    /// scanned.
    /// </summary>
    void WriteXyInfo(int depth)
    {
        HashSet<RoyalMapItem> HashSet = new HashSet<RoyalMapItem>();
        int fromMostRightIndex = xCount - 1; // highIndex 에서부터 1까지 숫자하나씩만 빼면 그 레벨의 유닛을 키순서대로 순회할수 있다
        int i = fromMostRightIndex;
        for (; i > 0; i--)
        {
            float t = (0 - (xCount * width * 0.5f - margin));
            float delta = t + (i * width) - margin;
            for (int j = 0; j < RoyalMapItem.Items.Count; j++)
            {
                RoyalMapItem mapItem = RoyalMapItem.Items[j];
                if (HashSet.Contains(mapItem))
                {
                    continue;
                }

                if (delta < mapItem.transform.localPosition.x)
                {
                    HashSet.Add(mapItem);
                    mapItem.SetX = i;
                }
            }
        }

        // Cleared so every box is assigned again for rows, which use height on y the same way.
        HashSet.Clear();
        int fromMostTopAnd_i = yCount - 1;
        for (i = fromMostTopAnd_i; i > 0; i--)
        {
            float t2 = (0 - (yCount * height * 0.5f - margin));
            float delta = t2 + (i * height) - margin;
            for (int j = 0; j < RoyalMapItem.Items.Count; j++)
            {
                RoyalMapItem mapItem = RoyalMapItem.Items[j];
                if (HashSet.Contains(mapItem))
                {
                    continue;
                }
                if (delta < mapItem.transform.localPosition.y)
                {
                    HashSet.Add(mapItem);
                    mapItem.SetY = i;
                }
            }
        }
    }

    /// <summary>
    /// Position and ID are passed by ref so each of InitBlock's six calls continues where the
    /// previous side stopped.
    /// </summary>
    void MakeItem(ref Vector2 currentMakePos, ref int lastMapID, int depth, Vector2 movePos, Dictionary<int, MasteryStageInfo> items = null)
    {	// pos값은 아이템의 칠할 영역의 가장 대표되는 곳을 지정해준다, 즉 피어난 꽃의 중간마다 하나가 있는거임, y축은 각 depth마다 유닛박스의 높이만큼 반드시 증감해야함
        for (int i = 0; i < depth; i++)
        {
            GameObject go = TG.Instantiate(royalMapBox.gameObject, true);
            go.SetActive(true);

            go.transform.parent = royalItemList;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = currentMakePos;
            NGUITools.SetLayer(go, royalItemList.gameObject.layer);

            MasteryStageInfo ms = null;
            // Saved stage info for this ID is reused as is; otherwise a new stage gets this ID and
            // eight random guardians.
            if (items != null && items.ContainsKey(lastMapID))
            {
                ms = items[lastMapID];
            }
            else
            {
                ms = new MasteryStageInfo();
                ms.stageID = lastMapID;
                SetRandomGuardianID(ms);
            }

            RoyalMapItem m = go.GetComponent<RoyalMapItem>();
            // Init reads guardianIDs[0], so every stage info passed in needs at least one guardian
            // ID.
            m.Init(ms);

            // The template must carry a UIDragCamera; binding it lets a drag that starts on a box
            // still scroll the map.
            UIDragCamera spring = go.GetComponent<UIDragCamera>();
            spring.draggableCamera = m_uiDraggableCamera;

            currentMakePos += movePos;
            lastMapID += 1; // 한 십자는 현재 해당 레벨에 6개 key의 aggregate를 따를것이다    2-> 3
        }
    }

    /// <summary>
    /// Replaces the list with eight independent random picks, so the same guardian can appear more
    /// than once.
    /// </summary>
    void SetRandomGuardianID(MasteryStageInfo stageInfo)
    {
        stageInfo.guardianIDs.Clear();
        for (int i = 0; i < 8; i++)
        {
            stageInfo.guardianIDs.Add(GetRandomID());
        }
    }
    /// <summary>
    /// Random.Next's upper bound is exclusive, so any drawn index is in range, but the list needs
    /// at least one guardian from the book for the lookup to succeed.
    /// </summary>
    private int GetRandomID()
    {
        InitUseableEnemyList();
        return useableEnemyList[r.Next(0, useableEnemyList.Count)];
    }

    /// <summary>
    /// Makes sure the list and the book exist, then appends the guardian ID of each monster in
    /// every grade bucket.
    /// </summary>
    void InitUseableEnemyList()
    {
        if (useableEnemyList == null)
        {
            useableEnemyList = new List<int>();
        }

        InitGuardianListBook();
        foreach (var glist in allGuardians.Values)
        {
            for (int i = 0; i < glist.Count; i++)
            {
                useableEnemyList.Add(GlobalData.GetGuardianAttributeByMonsterID(glist[i].Id).ID);
            }
        }
    }

    List<int> useableEnemyList = new List<int>();
    System.Random r = new System.Random();

    /// <summary>
    /// GetComponentsInChildren includes the parent's own Transform, so it is skipped, and the
    /// select mark is kept and only hidden so it survives rebuilds.
    /// </summary>
    void DestroyItem()
    {
        Transform parent = GetItemListParentTransform();
        if (parent == null)
        {
            return;
        }

        foreach (Transform child in parent.GetComponentsInChildren<Transform>())
        {
            if (child == parent || child == selectMark)
            {
                continue;
            }
            Destroy(child.gameObject);
        }

        if (selectMark)
        {
            selectMark.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Singleton hook that clears the map boxes.
    /// </summary>
    public override void AllDestroyBox()
    {
        DestroyItem();
    }
}

/// <summary>
/// Serializable per-stage data; posX and posY are the grid indexes WriteXyInfo writes through
/// RoyalMapItem, and state defaults to NoWay, which shows the NoWay icon and no guardian.
/// </summary>
[Serializable]
public class MasteryStageInfo
{
    public int stageID;
    public int posX;
    public int posY;

    public int difficulty;
    public int timeLimit;
    public int allowGrade;
    public int restrictAttribute;
    public int restrictGuardian1;
    public int restrictGuardian2;
    public int unlockStageID;
    public int unlockCondition;
    public int unlockValue;

    /// <summary>
    /// Capacity 8 matches the eight IDs SetRandomGuardianID adds; it does not limit the count.
    /// </summary>
    public List<int> guardianIDs = new List<int>(8);
    public RoyalMapItem.State state = RoyalMapItem.State.NoWay;

    /// <summary>
    /// Stores the given guardianIDs list itself, so later changes through either reference are seen
    /// by both.
    /// </summary>
    public MasteryStageInfo(int stageID, int posX, int posY, int difficulty, int timeLimit, int allowGrade, int restrictAttribute, int restrictGuardian1, int restrictGuardian2, int unlockStageID, int unlockCondition, int unlockValue, List<int> guardianIDs, RoyalMapItem.State state)
    {
        this.stageID = stageID;
        this.posX = posX;
        this.posY = posY;
        this.difficulty = difficulty;
        this.timeLimit = timeLimit;
        this.allowGrade = allowGrade;
        this.restrictAttribute = restrictAttribute;
        this.restrictGuardian1 = restrictGuardian1;
        this.restrictGuardian2 = restrictGuardian2;
        this.unlockStageID = unlockStageID;
        this.unlockCondition = unlockCondition;
        this.unlockValue = unlockValue;
        this.guardianIDs = guardianIDs;
        this.state = state;
    }
    public MasteryStageInfo() { }
}

/// <summary>
/// Every box adds itself to the static Items in Awake and leaves in OnDestroy, which lets
/// WriteXyInfo reach all boxes without references from RoyalInfo.
/// </summary>
public class RoyalMapItem : MonoBehaviour
{
    public MasteryStageInfo stageInfo;
    public static List<RoyalMapItem> Items = new List<RoyalMapItem>();
    /// <summary>
    /// State lives in stageInfo, so changes here land in the same object InitBlock may have taken
    /// from its items dictionary.
    /// </summary>
    RoyalMapItem.State state { get { return stageInfo.state; } set { stageInfo.state = value; } }

    UITexture stateIcon;

    int firstGuardianID;

    GuardianBox_General guardianBox_General;

    void Awake()
    {
        // The UITexture is added at runtime; SetIcon relies on it.
        stateIcon = transform.Find("StateIcon").gameObject.AddComponent<UITexture>();
        Items.Add(this);
    }

    public int FirstGuardianID
    {
        get
        {
            return firstGuardianID;
        }
        set
        {
            firstGuardianID = value;
        }
    }

    /// <summary>
    /// Write-only setters used by WriteXyInfo.
    /// </summary>
    public int SetX { set { stageInfo.posX = value; } }
    public int SetY { set { stageInfo.posY = value; } }
    public enum State { NoWay, Lock, NotOpen, CanGo, Passed, Hidden }
    public void Init(MasteryStageInfo _stageInfo)
    {
        // Debug.Break only pauses the editor and does not leave this method, so a null argument
        // still reaches the guardianIDs read below.
        if (_stageInfo == null)
        {
            Debug.Break();
        }
        this.stageInfo = _stageInfo;

        FirstGuardianID = stageInfo.guardianIDs[0];

        RefreshIcon();
    }

    /// <summary>
    /// NoWay, Lock and Hidden hide the guardian box; NotOpen, CanGo and Passed show the first
    /// guardian at level 1 and scale 0.7 on this box.
    /// </summary>
    internal void RefreshIcon()
    {
        SetIcon(state);

        if (state == RoyalMapItem.State.NoWay || state == RoyalMapItem.State.Lock || state == RoyalMapItem.State.Hidden)
        {
            if (guardianBox_General != null)
            {
                guardianBox_General.gameObject.SetActive(false);
            }
            return;
        }

        GuardianInfo guardianInfo = new GuardianInfo();
        guardianInfo.guardianID = firstGuardianID;
        guardianInfo.lev = 1;
        GHGlobal.CreateOrInitGuardianBoxGeneral(transform, guardianInfo, ref guardianBox_General, 0.7f, false);
    }

    /// <summary>
    /// Only Hidden, NoWay and Lock have an overlay icon; any other state leaves the name empty and
    /// turns the icon off.
    /// </summary>
    private void SetIcon(State state)
    {
        string iconName = string.Empty;
        switch (state)
        {
            case RoyalMapItem.State.Hidden: iconName = "IconRoyalHidden"; break;
            case RoyalMapItem.State.NoWay: iconName = "GuardianInventoryExcept"; break;
            case RoyalMapItem.State.Lock: iconName = "GuardianInventoryLock"; break;
        }

        if (!string.IsNullOrEmpty(iconName))
        {
            stateIcon.shader = StagePropertie.AlphaTest;
            stateIcon.mainTexture = TG.GetIcon(iconName);
            stateIcon.enabled = true;
        }
        else
        {
            stateIcon.enabled = false;
        }
    }

    void OnDestroy()
    {
        Items.Remove(this);
    }

    /// <summary>
    /// NGUI sends OnClick to the clicked object; the box hands itself to the singleton.
    /// </summary>
    void OnClick()
    {
        RoyalInfo.instance.OnSelectStageItem(this);
    }

    /// <summary>
    /// Cycles Lock to Hidden to CanGo and back to Lock; NoWay, NotOpen and Passed jump straight to
    /// CanGo.
    /// </summary>
    void ChangeStateEditorOnly()
    {
        State old = state;
        switch (state)
        {
            case State.Lock:
                state = State.Hidden;
                break;
            case State.Hidden:
                state = State.CanGo;
                break;
            case State.CanGo:
                state = State.Lock;
                break;
            default:
                state = State.CanGo;
                break;
        }
        Debug.Log(string.Format("스테이트 상태를 변경함 {0} -> {1}", old, state));
        RefreshIcon();
    }

    void OnMouseOverMessage()
    {
    }
}

/// <summary>
/// Serializable record pairing a prefab name with the resource types it depends on and names to
/// leave out.
/// </summary>
[Serializable]
public class DependentInfo
{
    public string prefabName;

    public List<ResourceType> dependentResources = new List<ResourceType>();

    public List<string> exceptDependent = new List<string>();

}

/// <summary>
/// instance is set only by InitInstance and cleared in OnDestroy.
/// </summary>
public class ScrollAlarm : MonoBehaviour
{
    public static ScrollAlarm instance = null;

    UISprite AlarmBG = null;
    UISprite AlarmIcon = null;
    UILabel AlarmText = null;

    /// <summary>
    /// The slide runs from x 700 to x 330 at the same height.
    /// </summary>
    readonly Vector2 StartPosition = new Vector2(700f, 160f);
    readonly Vector2 EndPosition = new Vector2(330f, 160f);

    bool isFindComponentAndCasing = false;

    public void InitInstance()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }
    /// <summary>
    /// 컴포넌트 들고 있도록 캐슁하기
    /// </summary>
    private void FindComponentAndCasing()
    {
        // Looks up the three child widgets once; BG, Icon and lblText must exist.
        if (!isFindComponentAndCasing)
        {
            AlarmBG = transform.Find("BG").GetComponent<UISprite>();
            AlarmIcon = transform.Find("Icon").GetComponent<UISprite>();
            AlarmText = transform.Find("lblText").GetComponent<UILabel>();
            isFindComponentAndCasing = true;
        }
    }

    /// <summary>
    /// A new call stops any running animation and resets position and opacity, so repeated alarms
    /// restart rather than overlap; _tick is the seconds the banner stays after arriving.
    /// </summary>
    public void Show(float _tick, string _alarmText)
    {
        TG.SetForceActiveTrue(transform);
        TG.SetForceActiveCamera(transform);
        FindComponentAndCasing();
        StopAllCoroutines();

        transform.localPosition = StartPosition;
        AlarmBG.alpha = 1f;
        AlarmIcon.alpha = 1f;
        AlarmText.alpha = 1f;

        AlarmText.text = _alarmText;
        StartCoroutine(MoveAlarmAndFadeOut(_tick));
    }

    /// <summary>
    /// deltaTime here is total elapsed seconds. Each frame lerps from the current position toward
    /// the end by that fraction, so the slide eases out within about a second; at 0.5 s it covers
    /// half the remaining distance that frame. The position then snaps to the end, and alpha fades
    /// from 1 to 0 over another second before the object is deactivated.
    /// </summary>
    private IEnumerator MoveAlarmAndFadeOut(float _tick)
    {
        float deltaTime = 0f;
        while (deltaTime < 1f)
        {
            deltaTime += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(transform.localPosition, EndPosition, deltaTime);
            yield return null;
        }

        transform.localPosition = EndPosition;
        yield return new WaitForSeconds(_tick);
        deltaTime = 0f;
        while (deltaTime < 1f)
        {
            deltaTime += Time.deltaTime;
            AlarmBG.alpha = Mathf.Lerp(1f, 0f, deltaTime);
            AlarmIcon.alpha = Mathf.Lerp(1f, 0f, deltaTime);
            AlarmText.alpha = Mathf.Lerp(1f, 0f, deltaTime);
            yield return null;
        }

        gameObject.SetActive(false);
    }
}

/// <summary>
/// Singleton configuration for the SelectHunter prefab: its parent path, prefab name and a local
/// position of z -150.
/// </summary>
public class SelectHunterAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.ContentsUI3_MiddleAnchor; } }
    public override string PrefabName { get { return "SelectHunter"; } }
    public override MessageVector3 LocalPosition { get { return new Vector3(0f, 0f, -150f); } }
}
