/*
 * Runs the main castle menu scene and its item enchant and gem option change flows. Start waits
 * for bundles, stage start and login data, then sets up the top UI, spawns the player's class
 * model and loads the two deployed guardians at the spawn points. When CurrentVisitFriendInfo is
 * set, the class, levels and guardian IDs come from the friend's info instead of this user's data.
 * Each upgrade flow runs in the same order: a public entry checks the cost, a coroutine loads the
 * progress effect and sends a server request, a callback deducts the cost and starts the effect,
 * and an end hook shows the result. Shared fields carry callerObject, slot data, cost and
 * enchantState between those steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;
using static Server.MsgStruct;
using Client;
using static Definition;
using System.Linq;
using ItemSlotData = Client.InventorySlotData;

//메인 성 Scene 스크립트
public class MenuMainCastle : MonoBehaviour
{
    /// <summary>
    /// Serialized backing value for the static SelectCharacterType property.
    /// </summary>
    [SerializeField]
    private ClassType selectCharacterType;
    /// <summary>
    /// Static access goes through the singleton, so reading or writing it while instance is null
    /// throws a NullReferenceException.
    /// </summary>
    public static ClassType SelectCharacterType
    {
        get { return instance.selectCharacterType; }
        set { instance.selectCharacterType = value; }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it only points at the live scene object.
    /// </summary>
    public static MenuMainCastle instance;
    /// <summary>
    /// Selects which panel RefreshSelectedUI refreshes.
    /// </summary>
    public UIType currentUI;

    GHGlobal gHGlobal;//글로벌    

    /// <summary>
    /// Becomes true in Start only after bundles, stage start and login data are ready and one more
    /// frame has passed.
    /// </summary>
    public bool sceneReady;

    public GameObject playerObject;
    public MenuSpawnPoint playerSpawnPoint;
    /// <summary>
    /// Null means the user's own castle. Non-null makes InitSceneCharacter and
    /// LoadAttackerGuardianBegin read the friend's class, level and guardians.
    /// </summary>
    VisitFriendInfo visitFriendInfo;
    public VisitFriendInfo CurrentVisitFriendInfo
    {
        get { return visitFriendInfo; }
        set { visitFriendInfo = value; }
    }

    /// <summary>
    /// 출전 가디언 캐릭터1
    /// </summary>
    public MonsterFSM attackerGuardian1;

    /// <summary>
    /// 출전 가디언 캐릭터2
    /// </summary>
    public MonsterFSM attackerGuardian2;

    /// <summary>
    /// 각도 별 가디언 프리뷰를 만들자
    /// </summary>
    public Dictionary<long, MonsterFSM> previewMyGuardianMap = new Dictionary<long, MonsterFSM>();

    private void OnDestroy()
    {
        // Cleared only when it still points here, so a newer instance that already ran Awake keeps
        // its registration.
        if (instance == this)
        {
            instance = null;
        }
    }

    void Awake()
    {
        instance = this;
        this.gHGlobal = GHGlobal.instance;
        // Adds this component to the scene loader's list of components whose coroutines are to be
        // stopped.
        SceneLoader.needStopAllCorutineComponents.Add(this);

        GHGlobal.TimeScale = 1.0f;

        // Entering this scene completes the tutorial condition only when the current tutorial
        // step's index is 2300.
        if (TutorialProcess.instance != null)
        {
            if (TutorialProcess.instance.currentStep.Index == 2300)
            {
                TutorialProcess.instance.CompleteCondition = true;
            }
        }

        // Both slots start empty, so the first guardian load has nothing to destroy.
        this.attackerGuardian1 = null;
        this.attackerGuardian2 = null;
    }

    IEnumerator Start()
    {
        // On pad resolutions the background camera's field of view is narrowed to 32 degrees.
        if (UiScaleChanger.IsPadResolution())
        {
            var bgCamera = transform.parent.FindChild("Camera").GetComponent<Camera>();
            bgCamera.fieldOfView = 32.0f;
        }

        // Polls once per frame until bundles are loaded and the stage has started.
        while (!BundleManager.LoadComplete || !StagePropertie.instance.StageStart)
        {
            yield return null;
        }

        // Re-read after the waits so the field holds the global instance that exists once loading
        // is done.
        gHGlobal = GHGlobal.instance;

        while (!gHGlobal.initLoginData)
        {
            yield return null;
        }

        // The own-castle start class becomes the selected character type.
        SelectCharacterType = gHGlobal.userInfo.startCharacterClassType;

        yield return null;

        this.sceneReady = true;

        GameObject menuBtnTopUIGo = GameObject.Find("MenuBtnTopUI");

        // Without the top UI object, profile and info panels are not initialized, but character
        // and guardian loading still go ahead.
        if (menuBtnTopUIGo == null)
        {
            Debug.LogWarning(" test]menuBtnTopUIGo == null");
        }
        else
        {
            MenuBtnTopUI.instance.SetUserProfile();

            GHSingleton<MenuCharacterInfo, MenuCharacterInfoAttribute>.instance.Init();
            GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>.instance.Init();
        }

        yield return null; // ui info가 초기화 되어야 장착 가디언을 불러올 수 있음
        this.InitSceneCharacter();

        yield return null;
        this.LoadDeployedGuardian();
    }

    public void InitSceneCharacter()
    {
        // Nothing can be resolved without global data.
        if (gHGlobal == null)
        {
            return;
        }

        // DestroyImmediate removes the old model at once rather than at frame end, before the new
        // one is requested.
        if (playerObject)
        {
            DestroyImmediate(playerObject);
        }

        Vector3 spawnPosition = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player1].transform.position;
        // The Player1 spawn point provides both the model position and the level label.
        playerSpawnPoint = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player1];
        spawnPosition = playerSpawnPoint.transform.position;

        var loadClassType = ClassType.ERROR;

        // A friend visit reads class and level from the friend info and also starts a guardian
        // reload.
        if (visitFriendInfo != null)
        { // 친구 방 방문
            loadClassType = (ClassType)visitFriendInfo.friendAdditoryInfo.sCharacterType;
            this.playerSpawnPoint.levelLabel.text = string.Format("Lv {0}", visitFriendInfo.friendAdditoryInfo.sCharacterLev);

            this.LoadDeployedGuardian();
        }
        else
        { // 자신 성
            // Own castle: class and level come from the attribute of the user's start class.
            ClassAttribute attribute = GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType];
            loadClassType = attribute.classType;
            this.playerSpawnPoint.levelLabel.text = string.Format("Lv {0}", attribute.Level);
        }

        // The model loads asynchronously, so playerObject is assigned only after its bundle is
        // ready.
        StartCoroutine(LoadClassBasePrefab(loadClassType, spawnPosition));
    }

    IEnumerator LoadClassBasePrefab(ClassType loadClassType, Vector3 spawnPosition)
    {
        // The class type's string name is both the bundle key and the prefab name.
        var prefabName = GHStage.ClassTypeToString(loadClassType);

        // Load is only called after the bundle is ready.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));

        var prefab = BundleManager.Load(prefabName) as GameObject;
        Quaternion playterRotetion = Quaternion.Euler(0.0f, 0.0f, 0.0f);

        playerObject = TG.Instantiate(prefab, spawnPosition, playterRotetion) as GameObject;
        playerObject.name = prefab.name;

        // Drag rotation uses the CameraCharacter camera under the main camera.
        RotateByDrag rotateByDrag = playerObject.AddComponent<RotateByDrag>();
        rotateByDrag.uiCamera = Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>();

        // Every AudioListener on the model is removed, because Unity expects only one active
        // AudioListener in a scene.
        AudioListener[] audioListeners = playerObject.GetComponentsInChildren<AudioListener>();
        for (int i = 0; i < audioListeners.Length; ++i)
        {
            Destroy(audioListeners[i]);
        }
    }

    public void LoadDeployedGuardian()
    {
        // Coroutine wrapper, so callers outside a coroutine can trigger a guardian reload.
        StartCoroutine(LoadAttackerGuardianBegin());
    }

    private IEnumerator LoadAttackerGuardianBegin()
    {
        // When the infinite match monster change panel exists, is active and is initialized, its
        // guardian info is refreshed and awaited before the slots are rebuilt.
        if (GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute>.IsInitInstance
            && GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute>.instance.gameObject.activeInHierarchy
            && GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute>.instance.IsInit)
        {
            yield return StartCoroutine(GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute>.instance.RefreshGuardianInfo());
        }

        // A UID of 0 means no guardian is deployed, so no lookup is made.
        GuardianInfo mainGuardianInfo = null;

        if (this.gHGlobal.userInfo.attackGuardianUID != 0L)
        {
            mainGuardianInfo = this.gHGlobal.guardianInfoMap.GetByUID(this.gHGlobal.userInfo.attackGuardianUID);
        }

        // ID 0 means an empty slot, and level 1 is the fallback level.
        int mainGuardianID = 0;
        int mainGuardianLevel = 1;
        GuardianInfo subGuardianInfo = null;

        if (this.gHGlobal.userInfo.subAttackGuardianUID != 0L)
        {
            subGuardianInfo = this.gHGlobal.guardianInfoMap.GetByUID(this.gHGlobal.userInfo.subAttackGuardianUID);
        }

        int subGuardianID = 0;
        int subGuardianLevel = 1;

        // In a friend's castle the IDs and levels come from the friend info, while the
        // GuardianInfo objects passed on below are still the ones looked up from this user's UIDs.
        if (CurrentVisitFriendInfo == null) // 내 성이면
        {
            if (mainGuardianInfo != null)
            {
                mainGuardianID = mainGuardianInfo.guardianID;
                mainGuardianLevel = (int)mainGuardianInfo.lev;
            }

            if (subGuardianInfo != null)
            {
                subGuardianID = subGuardianInfo.guardianID;
                subGuardianLevel = (int)subGuardianInfo.lev;
            }
        }
        else
        {
            mainGuardianID = CurrentVisitFriendInfo.friendAdditoryInfo.nMainGuardianID;
            mainGuardianLevel = CurrentVisitFriendInfo.friendAdditoryInfo.nMainGuardianLevel;
            subGuardianID = CurrentVisitFriendInfo.friendAdditoryInfo.nSubGuardianID;
            subGuardianLevel = CurrentVisitFriendInfo.friendAdditoryInfo.nSubGuardianLevel;
        }

        MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player2].levelLabel.text = string.Empty; // "Battle Guardian" 문장은 지우자
        MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player3].levelLabel.text = string.Empty;

        // The old guardian is removed even when the new ID is 0, so an emptied slot shows nothing.
        if (this.attackerGuardian1)
        {
            Destroy(this.attackerGuardian1.gameObject);
        }

        // Waits for the guardian's bundle, then spawns it at Player2 turned -30 degrees.
        if (mainGuardianID != 0)
        {
            GlobalData.MonsterAttribute miniGuardianMonsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(mainGuardianID);
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(miniGuardianMonsterAttribute.GuardianName));

            this.attackerGuardian1 = LoadAttackGuardian(this.attackerGuardian1, mainGuardianID, mainGuardianLevel, MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player2].transform, -30.0f, mainGuardianInfo);
        }

        if (this.attackerGuardian2)
        {
            Destroy(this.attackerGuardian2.gameObject);
        }

        // The sub guardian mirrors the main one at Player3, turned +30 degrees.
        if (subGuardianID != 0)
        {
            GlobalData.MonsterAttribute miniGuardianMonsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(subGuardianID);
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(miniGuardianMonsterAttribute.GuardianName));

            this.attackerGuardian2 = LoadAttackGuardian(this.attackerGuardian2, subGuardianID, subGuardianLevel, MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player3].transform, 30.0f, subGuardianInfo);
        }
    }

    /// <summary>
    /// Spawns a guardian through RegenMonster, attaches its info, ID and drag rotation, rescales
    /// and turns it, and in Menu mode positions and fills the level label under parentTransform.
    /// </summary>
    private MonsterFSM LoadAttackGuardian(MonsterFSM monsterFsm, int guardianID, int guardianLevel, Transform parentTransform, float rotate, GuardianInfo _info = null)
    {
        if (monsterFsm != null)
        {
            Destroy(monsterFsm.gameObject);
        }

        GlobalData.MonsterAttribute attr = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
        monsterFsm = RegenMonster(attr, parentTransform.position);
        monsterFsm.SetcGuardianInfo(_info);
        monsterFsm.GuardianID = guardianID;

        RotateByDrag rotateByDrag = monsterFsm.gameObject.AddComponent<RotateByDrag>();
        rotateByDrag.uiCamera = Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>();

        // A multiplier of 1, which leaves the scale unchanged.
        float giantScale = 1.0f;
        float realscale;

        // Both branches give (viewScale + 1) / 2, halving the distance from 1. For example, 2.0
        // gives 1.5 and 0.6 gives 0.8.
        if (monsterFsm.viewScale > 1.0f)
        {
            realscale = (monsterFsm.viewScale - 1.0f) * 0.5f + 1.0f;
        }
        else
        {
            realscale = (1.0f - monsterFsm.viewScale) * 0.5f + monsterFsm.viewScale;
        }

        // Multiplies the spawned scale, which RegenMonster has already multiplied by 1.5 in
        // MonsterArena mode.
        monsterFsm.transform.localScale = monsterFsm.transform.localScale * giantScale * realscale;
        // Added to RegenMonster's 180 degree turn, giving a net yaw of 150 or 210 degrees for the
        // two slots.
        monsterFsm.transform.Rotate(Vector3.up, rotate, Space.Self);

        // Label placement and GuardianLevel are applied only in Menu mode.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            var levelObject = parentTransform.FindChild("Level").GetComponent<UILabel>();

            Vector3 effectGuardianLevelPos;

            // GetComponentsInChildren includes the root transform itself.
            Transform[] bones = monsterFsm.GetComponentsInChildren<Transform>();
            // Fallback position: the effect position moved 0.5 along negative z.
            effectGuardianLevelPos = monsterFsm.GetEffectPos() + new Vector3(0f, 0f, -0.5f);

            // A head bone, when found, overrides the fallback: 0.5 above it and 1.0 along negative
            // z.
            foreach (Transform bone in bones)
            {
                if (bone.name == "Bip001 HeadNub")
                {
                    effectGuardianLevelPos = bone.position + new Vector3(0f, 0.5f, -1.0f);
                    break;
                }
            }

            // Runs after the head search, so a NamePosition bone wins over both earlier positions.
            foreach (Transform bone in bones)
            {
                if (bone.name == "NamePosition")
                {
                    effectGuardianLevelPos = bone.position;
                    break;
                }
            }

            // Keeps the label at least 2 units high. For example, y = 1.4 becomes 2.0.
            if (effectGuardianLevelPos.y < 2.0f)
            {
                effectGuardianLevelPos.y = 2.0f;
            }

            levelObject.transform.position = effectGuardianLevelPos;

            monsterFsm.GuardianLevel = guardianLevel;
            levelObject.text = string.Format("Lv {0}", guardianLevel);
        }

        return monsterFsm;
    }

    /// <summary>
    /// Returns null for a null attribute, and also when the loaded object has no MonsterFSM.
    /// Otherwise it marks the monster as an ally with its ID, loads its big texture, turns it 180
    /// degrees and calls MonsterFSM.RemoveItem.
    /// </summary>
    public static MonsterFSM RegenMonster(GlobalData.MonsterAttribute regenMonsterAttribute, Vector3 SpawnPositon)
    {
        if (regenMonsterAttribute == null)
        {
            return null;
        }

        var instantObject = MonsterList.LoadResource(regenMonsterAttribute.GuardianName, SpawnPositon) as GameObject;

        // Arena spawns are 1.5 times larger. Later scaling in LoadAttackGuardian multiplies on top
        // of this.
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            instantObject.transform.localScale *= 1.5f;
        }

        MonsterFSM instantMonsterFSM = instantObject.GetComponent<MonsterFSM>();

        if (instantMonsterFSM)
        {
            instantMonsterFSM.monsterID = regenMonsterAttribute.Id;
            instantMonsterFSM.isAlly = true;

            // Only the first SkinnedMeshRenderer found is passed to LoadBigTexture.
            SkinnedMeshRenderer rendUmit = instantObject.GetComponentInChildren<SkinnedMeshRenderer>();
            GHGlobal.LoadBigTexture(rendUmit);

            instantMonsterFSM.transform.Rotate(Vector3.up, 180.0f, Space.Self);
            MonsterFSM.RemoveItem(instantMonsterFSM);
        }

        return instantMonsterFSM;
    }

    /// <summary>
    /// Static entry point that forwards to the current instance; it throws when no instance exists.
    /// </summary>
    internal static void RefreshUI()
    {
        instance.RefreshSelectedUI();
    }

    private void RefreshSelectedUI()
    {
        // Only Inventory, Shop, ChangeCharacter and Hero trigger a refresh. ChangeCharacter and
        // Hero both refresh HeroUI, and Training does nothing.
        switch (currentUI)
        {
            case UIType.Inventory:
                {
                    GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(
                        NewInventoryUI.eInvenTapType.ITEM
                        );
                    break;
                }

            case UIType.Training:
                {
                    break;
                }
            case UIType.Shop:
                {
                    GHSingleton<ShopUI, ShopUIAttribute>.instance.RefreshUI();
                    break;
                }
            case UIType.ChangeCharacter:
                {
                    GHSingleton<HeroUI, HeroUIAttribute>.instance.RefreshUI();
                    break;
                }
            case UIType.Hero:
                {
                    GHSingleton<HeroUI, HeroUIAttribute>.instance.RefreshUI();
                    break;
                }
            default:
                {
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log("refreshUI 가 설정되지 않았습니다." + currentUI);
                    }
                }
                break;
        }
        // The slot selector is hidden whichever case ran.
        SelectSlot.Show(false);
    }

    /// <summary>
    /// Handles the stone-shortage dialog. Yes closes the open inventories and opens the enchant
    /// stone shop. No refreshes the inventories and shows the popup list camera again.
    /// </summary>
    void NeedStoneCallbackFn(ConfirmUI.QueryType quaryType)
    {
        switch (quaryType)
        {
            case ConfirmUI.QueryType.Yes:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log("상점 윈도우 띄운다");
                }

                // Each inventory is touched only when its singleton is already initialized.
                if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.IsInitInstance)
                {
                    GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.MessageClose();
                }

                if (GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.IsInitInstance)
                {
                    GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.MessageClose();
                }

                SelectSlot.Show(false);
                this.gHGlobal.LoadEnchantStoneShop();
                break;
            case ConfirmUI.QueryType.No:

                if (GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.IsInitInstance)
                {
                    GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(NewInventoryUI.eInvenTapType.ITEM);
                }
                // 젬 인벤토리 UI 강화 후 갱신
                if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.IsInitInstance)
                {
                    GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.TapRefreshUI(GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenTapType, GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode);
                }

                PopupListCamera.Show(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// State for the request in flight. It is set before sending and read by EnchantItemCB,
    /// ChangeGemOptionCB and the end-of-animation hooks.
    /// </summary>
    GameObject callerObject;
    InventorySlotData inventorySlotData;
    bool useCrystal;
    int cost;
    GemInventorySlotData gemInventorySlotData;

    /// <summary>
    /// 강화 진행 시작
    /// </summary>
    public void EnchatStart(GameObject callerObject, InventorySlotData inventorySlotData, bool useCrystal)
    {
        StagePropertie.RegisteUnload(this, false);

        // The cost is decided here but only deducted locally after the server reply succeeds.
        int cost = 0;

        // Crystal path: the cost is the next enchant level's PerfectCrystal.
        if (useCrystal)
        {
            int crystalValue = GetNeedEnchantCrystal(inventorySlotData.enchantIndex);

            // On a shortage, a dialog leads to the crystal purchase callback and nothing is sent.
            // The caller object stays active on this path.
            if (crystalValue > GHGlobal.instance.UserCrystal)
            {
                //크리스탈부족_상점이동안내
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(GetLoc.Get("크리스탈부족_상점이동안내"));
                }
                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(CashBuyWindow.InsufficientCrystalkFn), GetLoc.Get("안내"),
                    GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                return;
            }

            cost = crystalValue;
        }
        else
        {
            // Stone path: the row is chosen by the item's Lv and the column by the current
            // enchantIndex. For example, enchantIndex 2 reads consumeStone[2].
            GlobalData.ItemUpgradeAttribute itemUpgradeAttribute = GlobalData.instance.itemUpgradeAttributeMap[inventorySlotData.attribute.Lv];
            int stoneValue = itemUpgradeAttribute.consumeStone[inventorySlotData.enchantIndex];

            // On a stone shortage the caller is hidden and the shortage dialog routes to
            // NeedStoneCallbackFn.
            if (GHGlobal.instance.UserEnchantStone.Count < stoneValue)
            {
                callerObject.SetActive(false);
                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(NeedStoneCallbackFn), GetLoc.Get("강화석 부족"), GetLoc.Get("강화석부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                return;
            }

            cost = stoneValue;
        }
        StartCoroutine(EnchantStart(callerObject, inventorySlotData, useCrystal, cost));
    }

    /// <summary>
    /// None, then WaitEnchantResult after sending, then SucceedEnchant or FailedEnchant from the
    /// reply.
    /// </summary>
    public enum EnchantState
    {
        None,
        WaitEnchantResult,
        SucceedEnchant,
        FailedEnchant,
    }

    public EnchantState enchantState;

    /// <summary>
    /// Reads the entry one level above the current one. For example, enchantIndex 3 uses
    /// enchantAttributeMap[4].
    /// </summary>
    public static int GetNeedEnchantCrystal(int enchantIndex)
    {
        int cost = GlobalData.instance.enchantAttributeMap[enchantIndex + 1].PerfectCrystal;
        return cost;
    }

    IEnumerator EnchantStart(GameObject callerObject, InventorySlotData inventorySlotData, bool useCrystal, int cost)
    {
        // The progress effect is loaded and parented under the confirm UI's middle anchor only
        // once. Later calls reuse the existing instance.
        if (EnchantProgressEffect.instance == null)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("EnchantProgressEffect"));
            GameObject bundleObject = (BundleManager.Load("EnchantProgressEffect", typeof(GameObject)) as GameObject);
            GameObject EnchantEffect = TG.Instantiate(bundleObject, Vector3.zero, Quaternion.identity) as GameObject;

            Transform bundleObjectParentTransform = GameObject.Find("MenuUI/MenuConfirmUI").transform.FindChild("Camera/Panel/MiddleAnchor").transform;

            EnchantEffect.transform.parent = bundleObjectParentTransform;
            EnchantEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // Stored so EnchantItemCB and EndEnchantAnimation can use them after the reply.
        this.callerObject = callerObject;
        this.inventorySlotData = inventorySlotData;
        this.useCrystal = useCrystal;
        this.cost = cost;

        // Both requests expect the same result protocol and reply to EnchantItemCB.
        if (useCrystal)
        {
            ServerMessage.instance.SendEnchantEventByCrystal(inventorySlotData.itemUID,
                            Protocol.CGNETMESSAGE_RESULT_ENCHANT_ITEM, EnchantItemCB);
        }
        else
        {
            ServerMessage.instance.SendEnchantEvent(inventorySlotData.itemUID,
                Protocol.CGNETMESSAGE_RESULT_ENCHANT_ITEM, EnchantItemCB);
        }
        // The callback later replaces this with the success or failure state.
        enchantState = EnchantState.WaitEnchantResult;
    }

    void EnchantItemCB(byte[] byteData)
    {
        SMESSAGE_RESULT_ENCHANT_ITEM recvMessage = new SMESSAGE_RESULT_ENCHANT_ITEM(byteData);

        int result = recvMessage.nResult;
        int enchantResult = recvMessage.nEnchantResult;

        // On an error result the cost is not deducted and enchantState stays WaitEnchantResult.
        if (ErrorDefinition.ShowErrorConfirmMessage(result))
        {
            return;
        }

        // Deducts the cost stored before sending, not a value from the reply.
        if (useCrystal)
        {
            GHGlobal.instance.UserCrystal -= cost;
        }
        else
        {
            GHGlobal.instance.UserEnchantStone.Count -= cost;
        }

        // 1 means success and 0 means failure, and both start the effect. Any other value shows an
        // error dialog with the number after the cost has already been deducted.
        if (enchantResult == 1 || enchantResult == 0)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("{0}, {1}", enchantState, enchantResult));
            }
            enchantState = (enchantResult == 1) ? EnchantState.SucceedEnchant : EnchantState.FailedEnchant;
            EnchantProgressEffect.instance.Init(useCrystal);
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(GHGlobal.ErrorComfirmCB), GetLoc.Get("에러"), string.Format("Error : {0}", enchantResult),
                Modalable.ModalType.Modal);
        }
    }

    /// <summary>
    /// Hides and releases the caller. It shows the result with enchantIndex + 1 on success and the
    /// unchanged index on failure, then clears the item slot.
    /// </summary>
    public void EndEnchantAnimation()
    {
        callerObject.SetActive(false);
        callerObject = null;

        // 강화 결과창 추가
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(enchantState);
        }

        if (enchantState == EnchantState.SucceedEnchant)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("succeed enchant");
            }
            GHSingleton<ItemEnchantResultWindow, ItemEnchantResultWindowAttribute>.instance.ShowResult(true, this.inventorySlotData, this.inventorySlotData.enchantIndex + 1);
        }
        else
        {
            GHSingleton<ItemEnchantResultWindow, ItemEnchantResultWindowAttribute>.instance.ShowResult(false, this.inventorySlotData, this.inventorySlotData.enchantIndex);
        }
        // Clearing this keeps a later gem option change from rebuilding this item.
        inventorySlotData = null;

    }

    /// <summary>
    /// Computes the gem option change cost from the gem grade and checks it against stones before
    /// starting the request. The item slot field is replaced only when an item is passed.
    /// </summary>
    public void ChangeGemOptionStart(GameObject callerObject, GemInventorySlotData _gemInventorySlotData, int _upgradeType, InventorySlotData _inventorySlotData = null)
    {
        StagePropertie.RegisteUnload(this, false);

        int cost = 0;

        if (_inventorySlotData != null)
        {
            inventorySlotData = _inventorySlotData;
        }

        gemInventorySlotData = _gemInventorySlotData;

        int gemStep = gemInventorySlotData.attribute.GemGrade;

        // Type 0 reads the OptionChange table and type 1 the Option2Change table, indexed by
        // grade. For example, grade 3 parses entry [3]. Any other type leaves the cost at 0.
        switch (_upgradeType)
        {
            case 0:
                var optionCheck = CodeMGR.GetCode("Gem", "OptionChange");
                cost = int.Parse(optionCheck[gemStep]);
                break;

            case 1:
                var optionCheck2 = CodeMGR.GetCode("Gem", "Option2Change");
                cost = int.Parse(optionCheck2[gemStep]);
                break;

            default:
                break;
        }

        // On a shortage the caller is hidden and the same stone-shortage dialog is shown. No
        // request is sent.
        if (GHGlobal.instance.UserEnchantStone.Count < cost)
        {
            print(string.Format("가지고 있는 강화석 수가 모자랍니다. 필요 강화석: {0}, 가진 강화석: {1}", cost, GHGlobal.instance.UserEnchantStone));
            callerObject.SetActive(false);
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(NeedStoneCallbackFn),
                GetLoc.Get("강화석 부족"),
                GetLoc.Get("강화석부족안내"),
                Modalable.ModalType.Modeless,
                GetLoc.Get("확인"),
                GetLoc.Get("취소"));
            return;
        }

        this.cost = cost;
        StartCoroutine(ChangeGemOptionStart(callerObject, gemInventorySlotData, _upgradeType, cost));
    }

    IEnumerator ChangeGemOptionStart(GameObject _callerObject, GemInventorySlotData _gemInventorySlotData, int _upgradeType, int _cost)
    {
        // Same one-time effect setup as the enchant flow.
        if (EnchantProgressEffect.instance == null)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("EnchantProgressEffect"));
            GameObject bundleObject = (BundleManager.Load("EnchantProgressEffect", typeof(GameObject)) as GameObject);
            GameObject EnchantEffect = TG.Instantiate(bundleObject, Vector3.zero, Quaternion.identity) as GameObject;

            Transform bundleObjectParentTransform = GameObject.Find("MenuUI/MenuConfirmUI").transform.FindChild("Camera/Panel/MiddleAnchor").transform;

            EnchantEffect.transform.parent = bundleObjectParentTransform;
            EnchantEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        callerObject = _callerObject;
        gemInventorySlotData = _gemInventorySlotData;
        cost = _cost;

        // The request describes the current gem by UID, ID, style and first option type and level.
        GEM.ENTITY GemInfo = new GEM.ENTITY();
        GemInfo.eid = _gemInventorySlotData.itemUID;
        GemInfo.cid = _gemInventorySlotData.id;

        GemInfo.iStyle = _gemInventorySlotData.iStyle;
        GemInfo.iOptionType1 = _gemInventorySlotData.iOptionType1;
        GemInfo.iOptionLev1 = _gemInventorySlotData.iOptionLev1;

        // The user's enchant stone UID is sent along with the gem.
        long enchantStoneID = GHGlobal.instance.UserEnchantStone.UID();

        ServerMessage.instance.SendGemOptionChange(_upgradeType, GemInfo, enchantStoneID,
                Protocol.CGNETMESSAGE_RESULT_OPTIONCHANGE_GEM, ChangeGemOptionCB);

        enchantState = EnchantState.WaitEnchantResult;
    }

    void ChangeGemOptionCB(byte[] byteData)
    {
        SMESSAGE_RESULT_OPTIONCHANGE_GEM recvMessage = new SMESSAGE_RESULT_OPTIONCHANGE_GEM(byteData);

        int result = recvMessage.nResult;

        // An error result returns before the gem map is touched, so a refused change keeps the gem.
        if (ErrorDefinition.ShowErrorConfirmMessage(result))
        {
            return;
        }

        // The old gem UID is removed and the changed gem is stored under the UID from the reply,
        // which may differ.
        GHGlobal.inventoryGemUIDMap.Remove(recvMessage.eidPrevGemUID);

        int gemID = recvMessage.eChangedGem.cid;
        // The attribute is looked up by the changed gem's ID, so an ID missing from
        // gemAttributesMap throws here.
        GlobalData.GemInfoAttribute gemAttribute = GlobalData.instance.gemAttributesMap[gemID];

        //보석
        long gemUID = recvMessage.eChangedGem.eid;
        int gemid = recvMessage.eChangedGem.cid;
        int style = recvMessage.eChangedGem.iStyle;
        int optionType1 = recvMessage.eChangedGem.iOptionType1;
        int optionLev1 = recvMessage.eChangedGem.iOptionLev1;

        GHGlobal.inventoryGemUIDMap[gemUID] = new GemInventorySlotData(gemAttribute, gemid, style, optionType1, optionLev1, gemUID);
        gemInventorySlotData = GHGlobal.inventoryGemUIDMap[gemUID];

        // Stones are deducted by the cost stored when the request started.
        GHGlobal.instance.UserEnchantStone.Count -= cost;

        GHGlobal.instance.newGemAlarm.AddID(gemInventorySlotData.itemUID);

        // When the gem sits in an item, the item is rebuilt with the new gem UID in each socket
        // that GemCraftUI flagged. All three flags are then reset.
        if (inventorySlotData != null)
        {
            long uid = this.inventorySlotData.itemUID;
            GlobalData.NormalItemAttribute itemId = this.inventorySlotData.attribute;
            int enchantIndex = this.inventorySlotData.enchantIndex;
            long leftStyle = this.inventorySlotData.leftStyle;
            long midStyle = this.inventorySlotData.midStyle;
            long rightStyle = this.inventorySlotData.rightStyle;
            long eidGemLeftStone = this.inventorySlotData.eidGemLeftStyle;
            long eidGemMidStone = this.inventorySlotData.eidGemMidStyle;
            long eidGemRightStone = this.inventorySlotData.eidGemRightStyle;

            if (GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeLeft == true)
            {
                eidGemLeftStone = gemInventorySlotData.itemUID;
            }

            if (GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeMid == true)
            {
                eidGemMidStone = gemInventorySlotData.itemUID;
            }

            if (GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeRight == true)
            {
                eidGemRightStone = gemInventorySlotData.itemUID;
            }

            GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeRight
                = GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeMid
                = GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.changeLeft
                = false;

            ItemSlotData tempConfirm;

            // The item slot is recreated with count 1 and the same styles and enchant index.
            GHGlobal.inventoryItemUIDMap[uid] = new InventorySlotData(itemId, 1, enchantIndex, uid, leftStyle, midStyle, rightStyle, eidGemLeftStone,
            eidGemMidStone, eidGemRightStone);
            tempConfirm = GHGlobal.inventoryItemUIDMap[uid];

            GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.SetSelectedSlotData(tempConfirm);
        }

        // Starts the effect with the new gem's slot data.
        EnchantProgressEffect.instance.Init(gemInventorySlotData);
    }

    /// <summary>
    /// Refreshes the option change window with the passed gem data.
    /// </summary>
    public void EndChangeGemOptionAnimation(GemInventorySlotData gemInventorySlotData)
    {
        GHSingleton<ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>.instance.RefreshUI(gemInventorySlotData);

        gemInventorySlotData = null;
        // Clearing this keeps a later gem-only change from rebuilding this item.
        inventorySlotData = null;
    }

    /// <summary>
    /// Values for currentUI. RefreshSelectedUI only acts on Inventory, Shop, ChangeCharacter and
    /// Hero.
    /// </summary>
    public enum UIType
    {
        None = 0,

        Inventory,

        Shop,
        Training,

        ChangeCharacter,
        FriendList,
        GuardianCompose,

        GuardianComposeResult,
        GuardianSelect,
        GuardianSetup,

        Mail,
        Option,
        Quest,
        Ranking,

        ItemUpgrade,
        InfoWindow,
        LuckyBox,
        board,
        GuardianBook,
        GuardianMenu,

        Hero,
        WebNotice,
        GameNotice,
        BattleLog,
        GuardianEvolution,

        MatchMenu,
        Event,
        Guild,
        AttackMonster,
        ItemSell,

        InventoryMenu,

        GuardianSell,
        AttackMonsterMenu,
        SummonGuardian,
        GemInventory,
    }

    /// <summary>
    /// Holds the friend info message that CurrentVisitFriendInfo uses to show a friend's castle.
    /// </summary>
    public class VisitFriendInfo
    {
        public SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO friendAdditoryInfo;
        public VisitFriendInfo(SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO friendAdditoryInfo)
        {
            this.friendAdditoryInfo = friendAdditoryInfo;
        }
    }
}
