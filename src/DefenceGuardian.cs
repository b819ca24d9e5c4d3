/*
 * Shows the player's defence lineup as five slots, each holding a 3D guardian model. Awake caches
 * the scene children of every slot and publishes the static instance. Once login data exists,
 * OnEnable clears the slot labels, totals the star grades into cost and starts one LoadGuardian
 * coroutine per matched guardian. OnDisable destroys the spawned models. Each slot button calls
 * OnClickGuardian, which opens the guardian list for that slot. Other code can update a single
 * slot through RefreshGuardian or UnLoadGuardian.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;

public class DefenceGuardian : MonoBehaviour
{
    /// <summary>
    /// Cached scene references for one of the five slots, plus the model spawned into it.
    /// </summary>
    public class GuardianSlotButton
    {
        public Transform spawnTransform; // 생성해야할 위치

        public GameObject addMark; //보여줄 대상 표시
        public TextMesh buttonText; //버튼 텍스트 Add, Change
        public TextMesh nameTextMeshs; //이름
        public GameObject spawnGuardian; //생성시킨 가디언
        public GameObject nameTagLabel; //이름table
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
    /// </summary>
    public static DefenceGuardian instance; // 인스턴스
    /// <summary>
    /// Recomputed on each OnEnable as the sum of StarGrade over matched guardians. For example,
    /// grades 3, 4 and 5 give 12. RefreshGuardian and UnLoadGuardian leave it unchanged.
    /// </summary>
    public int cost;
    /// <summary>
    /// Slots are indexed by the integer value of MyGuardianList.ListType, both here and in
    /// GetGuardianUID.
    /// </summary>
    private readonly GuardianSlotButton[] guardianSlotButtons = new GuardianSlotButton[5];

    private void OnDestroy()
    {
        instance = null;
    }

    private void Awake()
    {
        instance = this;

        // Each slot needs a child Guardian0 to Guardian4, each with AddMark, ButtonChage/Text,
        // LevelName, SpawnPosition and NameTagLabel. spawnGuardian stays unset until a model
        // loads.
        for (var i = 0; i < guardianSlotButtons.Length; i++)
        {
            guardianSlotButtons[i] = new GuardianSlotButton();
            var currentGuardian = transform.FindChild(string.Format("Guardian{0}", i));
            guardianSlotButtons[i].addMark = currentGuardian.FindChild("AddMark").gameObject;
            guardianSlotButtons[i].buttonText = currentGuardian.FindChild("ButtonChage/Text").GetComponent<TextMesh>();
            guardianSlotButtons[i].nameTextMeshs = currentGuardian.FindChild("LevelName").GetComponent<TextMesh>();
            guardianSlotButtons[i].spawnTransform = currentGuardian.FindChild("SpawnPosition");
            guardianSlotButtons[i].nameTagLabel = currentGuardian.FindChild("NameTagLabel").gameObject;

        }
    }

    private void OnDisable()
    {
        // Models are kept only when the global object exists but login data is not yet
        // initialized.
        if (GHGlobal.instance && !GHGlobal.instance.initLoginData)
            return;

        foreach (var guardianSlotButton in guardianSlotButtons)
            Destroy(guardianSlotButton.spawnGuardian);
    }

    private void OnEnable()
    {
        var globalData = GHGlobal.instance;
        if (globalData == null || !globalData.initLoginData)
            return;

        foreach (var guardianSlotButton in guardianSlotButtons)

        {
            // Names and tags are blanked first, so slots without a matched guardian end up empty.
            // Add marks and button texts are not reset here.
            guardianSlotButton.nameTextMeshs.text = string.Empty;
            guardianSlotButton.nameTagLabel.SetActive(false);
        }
        cost = 0;
        foreach (var myMatchGuardianInfoValue in globalData.userInfo.myMatchGuardianInfoMap.Values)
        {
            // Index 1 to 4 maps to the matching normal slot. Index 0, or any other value, falls to
            // DefenderBoss. For example, index 3 selects DefenderNormal3.
            var matchNumber = MyGuardianList.ListType.DefenderBoss;
            switch (myMatchGuardianInfoValue.index)
            {
                case 1:
                    matchNumber = MyGuardianList.ListType.DefenderNormal1;
                    break;
                case 2:
                    matchNumber = MyGuardianList.ListType.DefenderNormal2;
                    break;
                case 3:
                    matchNumber = MyGuardianList.ListType.DefenderNormal3;
                    break;
                case 4:
                    matchNumber = MyGuardianList.ListType.DefenderNormal4;
                    break;
            }

            cost += GlobalData.instance.guardianCollectRateAttributeMap[myMatchGuardianInfoValue.guardianID].StarGrade;

            var guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(myMatchGuardianInfoValue.itemUID);
            StartCoroutine(LoadGuardian(myMatchGuardianInfoValue.guardianID, matchNumber, (int)guardianInfo.lev,
                guardianInfo.skillLev, myMatchGuardianInfoValue.index == 0));
        }
    }

    private IEnumerator LoadGuardian(int guardianID, MyGuardianList.ListType guardianOrder, int level, int skillLevel, bool isBoss)
    {
        // Waits until the end of the frame before touching the slot.
        yield return new WaitForEndOfFrame();

        var currentGuardian = guardianSlotButtons[(int)guardianOrder];
        currentGuardian.addMark.SetActive(false);
        currentGuardian.buttonText.text = "변경";

        var monsterID = GlobalData.GetGuardianAttributeByGuardianID(guardianID).GuardianBaseID;
        var monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
        currentGuardian.nameTagLabel.SetActive(true);
        // The previous model is destroyed before the bundle wait, so a reload replaces the model
        // instead of stacking a second one.
        if (currentGuardian.spawnGuardian)
            Destroy(currentGuardian.spawnGuardian);

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));
        // Every slot first spawns at the GuardianNormal1 spawn point and is then moved under its
        // own slot.
        var spawnGuardian =
            MenuMainCastle.RegenMonster(
                monsterAttribute,
                MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal1].transform
                    .position).gameObject;

        var monsterFSM = spawnGuardian.GetComponent<MonsterFSM>();
        var colliders = spawnGuardian.GetComponentsInChildren<Collider>();
        foreach (var collider in colliders)
            collider.enabled = true;

            Destroy(spawnGuardian.GetComponent<NavMeshAgent>());
        // Placed one unit toward negative z from the slot's spawn point.
        var spawnGuardianPosition = currentGuardian.spawnTransform.position + new Vector3(0, 0, -1);
        spawnGuardian.transform.position = spawnGuardianPosition;
        spawnGuardian.transform.parent = currentGuardian.spawnTransform;
        // Scale is divided by 8 and multiplied by viewScale. For example, scale 4 with viewScale 2
        // gives 1.
        spawnGuardian.transform.localScale = spawnGuardian.transform.localScale / 8 * monsterFSM.viewScale;
        // Local yaw is 180 plus viewAngle, so a viewAngle of 20 gives 200 degrees.
        Quaternion rotation = Quaternion.Euler(0, 180 + monsterFSM.viewAngle, 0);
        spawnGuardian.transform.localRotation = rotation;
        NGUITools.SetLayer(spawnGuardian.gameObject, LayerMask.NameToLayer("TransparentFX"));

        currentGuardian.nameTextMeshs.text = string.Format("<color=#ffd200>Lv {0}</color>\n<color=#c8ae88>{1}</color>",
            level, monsterAttribute.Name);
        // Stored last, so OnDisable, UnLoadGuardian and the next load can destroy this model.
        currentGuardian.spawnGuardian = spawnGuardian;
    }

    /// <summary>
    /// Only logs. The numbered handlers below each open the list for one slot.
    /// </summary>
    public void MessageShowGuardianInfo()
    {
        Debug.Log("MessageShowGuardianInfo");
    }

    public void MessageShowGuardianInfo0()
    {
        Debug.Log("MessageShowGuardianInfo0");
        OnClickGuardian(MyGuardianList.ListType.DefenderBoss);
    }

    public void MessageShowGuardianInfo1()
    {
        Debug.Log("MessageShowGuardianInfo1");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal1);
    }

    public void MessageShowGuardianInfo2()
    {
        Debug.Log("MessageShowGuardianInfo2");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal2);
    }

    public void MessageShowGuardianInfo3()
    {
        Debug.Log("MessageShowGuardianInfo3");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal3);
    }

    public void MessageShowGuardianInfo4()
    {
        Debug.Log("MessageShowGuardianInfo4");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal4);
    }

    private void OnClickGuardian(MyGuardianList.ListType listType)
    {
        var guardianOrder = (int)listType;
        var guardianUID = GetGuardianUID(guardianOrder);
        // Init receives 0 for an empty slot, and otherwise the UID of the guardian matched to that
        // slot.
        if (guardianUID == 0)
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0, listType);
        else
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(GetGuardianUID(guardianOrder), listType);
    }

    /// <summary>
    /// Scans the match map and returns the key of the first entry, in enumeration order, whose
    /// index equals the given one. It returns 0 when none matches.
    /// </summary>
    public long GetGuardianUID(int index)
    {
        foreach (var myMatchGuardianInfoValue in GHGlobal.instance.userInfo.myMatchGuardianInfoMap)
        {
            if (myMatchGuardianInfoValue.Value.index == index)
            {
                return myMatchGuardianInfoValue.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// Here the boss flag comes from the list type, while OnEnable derives it from index 0.
    /// </summary>
    internal void RefreshGuardian(int guardianUID, MyGuardianList.ListType listType)
    {
        var guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID);
        StartCoroutine(LoadGuardian(guardianInfo.guardianID, listType, (int)guardianInfo.lev, guardianInfo.skillLev,
            listType == MyGuardianList.ListType.DefenderBoss));
    }

    /// <summary>
    /// Reverses LoadGuardian for one array slot: it restores the add mark and the add label and
    /// removes the model.
    /// </summary>
    internal void UnLoadGuardian(int unusedSlotIndex)
    {
        guardianSlotButtons[unusedSlotIndex].addMark.SetActive(true);
        if (guardianSlotButtons[unusedSlotIndex].spawnGuardian)
            Destroy(guardianSlotButtons[unusedSlotIndex].spawnGuardian);
        guardianSlotButtons[unusedSlotIndex].nameTextMeshs.text = string.Empty;
        guardianSlotButtons[unusedSlotIndex].nameTagLabel.SetActive(false);


        guardianSlotButtons[unusedSlotIndex].buttonText.text = "추가";
    }
}
