/*
 * Runs a two-sided battle where each side spends spawn points that accrue over time to deploy
 * guardians from a four-card hand. A match begins from a NotifyRoyalGameStart message, which is
 * built locally for solo play, received through SocketClient in network play, or read back from a
 * saved replay. NetworkRoyalStartCo then fixes the clock origin, sides, tower IDs, seeded decks
 * and a countdown. Each spawn passes through RequestRegenMonster, RequestRoyalRegenMonster,
 * OnReceive and ReceiveRegenMonster, and its units stay disabled until FixedUpdate sees play time
 * reach the command's apply time. Gauges, cooldowns and deferred kills all read
 * GetPlayTimePlusWaitTime.
 */
#pragma warning disable 0162, 0219
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Client;
using static SimpleSocket;

/// <summary>
/// [ExecuteInEditMode] makes Unity call Awake, Update, OnGUI and the other callbacks outside play
/// mode too. That is why OnGUI re-runs Awake when GlobalData is found late, and why Update and
/// OnGUI test Application.isPlaying before refreshing gauges and before the loading gate.
/// </summary>
[ExecuteInEditMode]
public class DominateMode : MonoBehaviour
{
    /// <summary>
    /// Target frame rate applied by InitCommonRoyal. InitSocket also derives its stable-frame
    /// threshold from it: 24 gives 1/24 s x 1.1, about 45.8 ms per frame.
    /// </summary>
    public int frame = 24;
    public int Frame { get { return frame; } }
    /// <summary>
    /// Deck size. It is the capacity hint for the deck and damage collections, and the count above
    /// which AddGuardianInfo trims a deck.
    /// </summary>
    const int GuardianMaxCount = 8;
    /// <summary>
    /// Number of hand slots per side (Monster1 to Monster4). The fifth object, Monster5, is the
    /// separate preview of the next card.
    /// </summary>
    const int MaxIconCount = 4;
    /// <summary>
    /// Static switch for the IMGUI menu. Starting any mode clears it, so only the timer label
    /// draws. SetEndGame sets it again, so the result box and menu reappear.
    /// </summary>
    public static bool viewGui = true;

    /// <summary>
    /// Ends the match. GHStage.IsFight is cleared first, which makes CanRegenable false and ends
    /// the StartDefenceGuardianAI loop at its next check. EndGame records the result that OnGUI
    /// shows, and every monster in MonsterFSM.monsters is put into MenuIdle.
    /// </summary>
    internal void SetEndGame(bool allyIsWinner)
    {
        GHStage.IsFight = false;
        viewGui = true;
        if (allyIsWinner)
        {
            Debug.LogWarning("아군 승리");
            EndGame(true);
        }
        else
        {
            Debug.LogWarning("아군 패배");
            EndGame(false);
        }
        foreach (MonsterFSM monster in MonsterFSM.monsters)
        {
            monster.MenuIdle();
        }
    }

    #region Static Variable
    /// <summary>
    /// Singleton reference assigned in Awake. SpawnPointManager reads the play clock through it,
    /// and GetUsingMonsterIDs returns null while it is unset.
    /// </summary>
    public static DominateMode m_instance;

    #region Property

    public static DominateMode instance
    {
        get { return m_instance; }
    }

    #endregion Property
    #endregion Static Variable

    #region monobehaviour
    /// <summary>
    /// Startup order matters. LoadData restores a saved deck before ResourceLoadCo calls
    /// InitGuardian, and InitGuardian only fills lists that are still empty, so a saved deck beats
    /// the built-in one. InitPrefab binds the gauges synchronously, while bundle and icon loading
    /// continue in ResourceLoadCo over later frames. OnGUI may call this method again in edit mode
    /// once GlobalData turns up.
    /// </summary>
    void Awake()
    {
        LoadData();
        // Button minimum height is 13% of the screen height, e.g. 140.4 pixels on a
        // 1080-pixel-tall screen. This replaces the 30-pixel default held in option.
        guiMinHeight = Screen.height * 0.13f;
        option = new GUILayoutOption[]{
            GUILayout.MinHeight(guiMinHeight)
        };
        m_instance = this;
        InitPrefab();
        // When a StagePropertie object is already in the scene, it is switched off and a GHGlobal
        // singleton is created through GHStage.
        if (StagePropertie.instance)
        {
            StagePropertie.instance.gameObject.SetActive(false);
            GHStage.InstantiateSingletonObject("GHGlobal");
        }
        // isResoruceLoadEnd turns true only at the end of this coroutine. InitSocket,
        // NetworkRoyalStartCo, StartLastGameReplayCo and OnGUI all wait or bail out until then.
        StartCoroutine(ResourceLoadCo());
    }

    /// <summary>
    /// Resumes a mode picked before a scene reload. GameModeGUI and BeginSoloPlay set one GHGlobal
    /// flag and reload the level. Each flag is cleared here before acting, so the next reload does
    /// not repeat the start.
    /// </summary>
    void Start()
    {
        if (GHGlobal.AutoPlayRoyalSingle)
        {
            GHGlobal.AutoPlayRoyalSingle = false;
            StartSinglePlay();
        }
        if (GHGlobal.AutoPlayRoyalNetwork)
        {
            GHGlobal.AutoPlayRoyalNetwork = false;
            gameMode = GameMode.Network;
            isGameStarted = true;
            StartCoroutine(InitSocket());
        }
        if (GHGlobal.AutoPlayRoyalReplay)
        {
            GHGlobal.AutoPlayRoyalReplay = false;
            gameMode = GameMode.Single;
            isGameStarted = true;
            StartReplay();
        }
    }

    /// <summary>
    /// Not a coroutine despite its name. It restarts both spawn gauges at startTimeSeconds of play
    /// time (the countdown length passed from StartGame), clears spent and overflow points, then
    /// redraws the cooldown overlays on the local hand.
    /// </summary>
    void StartRegenPointCo(int startTimeSeconds)
    {
        rightSp.Init(startTimeSeconds);
        leftSp.Init(startTimeSeconds);
        RefreshRegenableIconUI();
    }

    /// <summary>
    /// Seconds after a gauge's startTime at which its accrual doubles. SpawnPointManager adds it to
    /// startTime to get the switch-over play time.
    /// </summary>
    public float startDoublePointSeconds = 120f;
    /// <summary>
    /// Binds four SpawnPointManager instances to fixed NGUI paths: two spawn-point gauges and two
    /// tower HP bars, all drawn as fillAmount = value / max. If a path is missing, GameObject.Find
    /// returns null and GetComponent throws, so the UI hierarchy names must match. It also clears
    /// the info label and attaches camera touch input when a GHCameraMove exists.
    /// </summary>
    void InitPrefab()
    {
        rightSp.Init(
            GameObject.Find("UI/Camera/Anchor/Panel/RegenPoint/RightSprite").GetComponent<UISprite>(),
            MaxSpawnPoint,
            DefaultStartSpawnPoint,
            DefaultSpawnSpeed,
            GameObject.Find("UI/Camera/Anchor/Panel/RegenPoint/RightText").GetComponent<UILabel>());

        leftSp.Init(
            GameObject.Find("UI/Camera/Anchor/Panel/RegenPoint/LeftSprite").GetComponent<UISprite>(),
            MaxSpawnPoint,
            DefaultStartSpawnPoint,
            DefaultSpawnSpeed,
            GameObject.Find("UI/Camera/Anchor/Panel/RegenPoint/LeftText").GetComponent<UILabel>());

        // The tower bars reuse the gauge class with towerBigHP as both cap and start, and 0 as the
        // default speed. Unless the scene sets a speed, their spSpeed stays 0 and they never
        // accrue; they only show values pushed through RefreshPoint and SetTowerHp.
        float towerHp = towerBigHP;
        int impactSeconds = 0;
        rightHp.Init(
            GameObject.Find("UI/Camera/Anchor/Panel/TowerHP/RightSprite").GetComponent<UISprite>(),
            towerHp,
            towerHp,
            impactSeconds,
            GameObject.Find("UI/Camera/Anchor/Panel/TowerHP/RightText").GetComponent<UILabel>());

        leftHp.Init(
            GameObject.Find("UI/Camera/Anchor/Panel/TowerHP/LeftSprite").GetComponent<UISprite>(),
            towerHp,
            towerHp,
            impactSeconds,
            GameObject.Find("UI/Camera/Anchor/Panel/TowerHP/LeftText").GetComponent<UILabel>());

        // Starts both bars full: 4000 / 4000 gives fillAmount 1 and the label "4000".
        rightHp.RefreshPoint(towerHp);
        leftHp.RefreshPoint(towerHp);

        infoText = GameObject.Find("UI/Camera/Anchor/Panel/InfoText").GetComponent<UILabel>();
        infoText.text = string.Empty;
        if (GHCameraMove.instance)
        {
            touchAndZoom.Init(GHCameraMove.instance.transform);
        }
    }

    /// <summary>
    /// Shows a tower HP value on the matching bar; isAlly selects the right-hand bar. It then
    /// recolors both bars: both start orange and the bar with the lower fill turns red. For
    /// example, left 0.4 against right 0.7 paints left red, and equal fills leave both orange.
    /// </summary>
    public void SetTowerHp(bool isAlly, float hp)
    {
        if (isAlly)
        {
            rightHp.RefreshPoint(hp);
        }
        else
        {
            leftHp.RefreshPoint(hp);
        }
        Color leftColor = new Color32(255, 121, 0, 255);
        Color rightColor = new Color32(255, 121, 0, 255);
        if (leftHp.spSprite.fillAmount > rightHp.spSprite.fillAmount)
        {
            rightColor = Color.red;
        }
        else if (leftHp.spSprite.fillAmount < rightHp.spSprite.fillAmount)
        {
            leftColor = Color.red;
        }
        leftHp.spSprite.color = leftColor;
        rightHp.spSprite.color = rightColor;
    }

    /// <summary>
    /// Supplies a built-in deck of eight guardians for each side that has none loaded. The
    /// arguments follow the order AddGuardianInfo uses: guardian ID, 0, level 1, skill level 1,
    /// awake level 0, 0, then slot index 1 to 8, which ShowGuardianUI sorts by.
    /// </summary>
    public void InitGuardian()
    {
        if (myGuardianInfos.Count == 0)
        {
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800465, 0, 1, 1, 0, 0, 1));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800495, 0, 1, 1, 0, 0, 2));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800497, 0, 1, 1, 0, 0, 3));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800499, 0, 1, 1, 0, 0, 4));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800092, 0, 1, 1, 0, 0, 5));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800091, 0, 1, 1, 0, 0, 6));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800080, 0, 1, 1, 0, 0, 7));
            myGuardianInfos.Add(new Client.MatchGuardianInfo(800073, 0, 1, 1, 0, 0, 8));
        }
        if (enemyGuardianInfos.Count == 0)
        {
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800358, 0, 1, 1, 0, 0, 1));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800410, 0, 1, 1, 0, 0, 2));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800115, 0, 1, 1, 0, 0, 3));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800467, 0, 1, 1, 0, 0, 4));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800465, 0, 1, 1, 0, 0, 5));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800091, 0, 1, 1, 0, 0, 6));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800080, 0, 1, 1, 0, 0, 7));
            enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800073, 0, 1, 1, 0, 0, 8));
        }
    }

    /// <summary>
    /// Prepares the scene over several frames. It resets the selection and tower flags, hides all
    /// four deploy overlays, and rebuilds the damage maps and icon lists so nothing carries over
    /// from an earlier run. It then waits for bundles and GlobalData, instantiates the persistent
    /// UI objects, and collects four hand icons plus one preview per side. isResoruceLoadEnd is set
    /// last, so other coroutines can rely on every reference being ready.
    /// </summary>
    IEnumerator ResourceLoadCo()
    {
        print("ResourceLoadCo");
        // Slides back any icon left selected. SelectGuardianIndex is reset right after, which also
        // hides the selection mark.
        DisablePreSelectedItem();
        SelectGuardianIndex = -1;
        destroyEnemyUpTower = false;
        destroyEnemyDownTower = false;
        // The overlays are looked up only once, under the Dominate object, and reused on later
        // loads.
        if (notClickAll == null)
        {
            Transform dominateRoot = GameObject.Find("Dominate").transform;
            notClickAll = dominateRoot.Find("NotClickAll").gameObject;
            notClickBase = dominateRoot.Find("NotClickBase").gameObject;
            notClickDown = dominateRoot.Find("NotClickDown").gameObject;
            notClickUp = dominateRoot.Find("NotClickUp").gameObject;
        }
        notClickAll.SetActive(false);
        notClickUp.SetActive(false);
        notClickDown.SetActive(false);
        notClickBase.SetActive(false);

        myGuardiansSumAttack = new Dictionary<int, float>(GuardianMaxCount);
        enemyGuardiansSumAttack = new Dictionary<int, float>(GuardianMaxCount);
        myIcons = new List<MatchAttackMonster>(MaxIconCount);
        enemyIcons = new List<MatchAttackMonster>(MaxIconCount);
        // Puts both gauges back to the default speed on every load; SpawnPointManager.Init alone
        // would keep any positive speed.
        rightSp.spSpeed = DefaultSpawnSpeed;
        leftSp.spSpeed = DefaultSpawnSpeed;
        Time.timeScale = 1;
        InitGuardian();
        // Lets one frame pass before bundle work begins.
        yield return null;

        BundleManager.InstantiatePersistObject("BundleManager", false, true);
        if (BundleManager.allAssetIncludeBuild)
        {
            // Stores the atlas under its lowercase name because ShowSelectEffect reads
            // AtlasInfo.atlasMap with the key "bigatlas".
            string atlasName = "BigAtlas".ToLower();
            GameObject atlasGo = BundleManager.Load(atlasName) as GameObject;
            AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();
        }
        else
        {
            // Without bundled assets, a CDN update is started with a fixed version number; the
            // loop below waits for it to finish.
            GHGlobal.instance.cdnVersion = 200;
            BundleManager.instance.BeginCdnUpdate(GHGlobal.instance.cdnVersion, false);
        }
        while (!BundleManager.LoadComplete)
        {
            yield return null;
        }

        BundleManager.InstantiatePersistObject("GlobalData", false, true);
        // Later steps and GetNeedRegenPoint read GlobalData, so the coroutine polls every frame
        // until its instance exists.
        while (GlobalData.instance == null)
        {
            yield return null;
        }
        BundleManager.InstantiatePersistObject("GoblinHunterOption", false, true);
        BundleManager.InstantiatePersistObject("StageUIRoot", false, true);

        // Added only when missing, so repeated loads do not stack listeners on this object.
        if (gameObject.GetComponent<AudioListener>() == null)
        {
            gameObject.AddComponent<AudioListener>();
        }

        Transform stageUIRoot = GameObject.Find("StageUIRoot").transform;
        Transform myIconParent = stageUIRoot.Find("Camera/NoneStaticPanel/TopRightAnchor/MatchAttackMosnter");
        Transform enemyIconParent = stageUIRoot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter");
        // Fixed local offset for the local hand row.
        myIconParent.localPosition = new Vector3(0, 88, 0);
        // Icons are named Monster1 to Monster4 (i + 1) under each parent and start hidden.
        // StartAttackerGuardianDeck later calls TG.SetForceActiveTrue on the local ones.
        for (int i = 0; i < MaxIconCount; i++)
        {
            myIcons.Add(myIconParent.Find(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());
            enemyIcons.Add(enemyIconParent.Find(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());
            myIcons[i].gameObject.SetActive(false);
            enemyIcons[i].gameObject.SetActive(false);
        }
        // Monster5 under each parent previews the next card at 70% scale. SetNextMonsterIcon and
        // OnCompleteIconMoveThenSetNextGuardianIcon move its guardian into hand slots.
        nextMyUnitIcon = myIconParent.Find("Monster5").GetComponent<MatchAttackMonster>();
        nextEnemyUnitIcon = enemyIconParent.Find("Monster5").GetComponent<MatchAttackMonster>();
        nextMyUnitIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        nextEnemyUnitIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);

        // When the ShowRoyalEnemyDeck dev option is off and the enemy row is still at positive x,
        // the whole enemy row and its preview move 2 world units left. OnDisable moves them 2
        // units right again when the preview sits at negative x, so the two shifts pair up.
        if (!GHGlobal.DevOption[DevOptionType.ShowRoyalEnemyDeck])
        {
            if (enemyIcons[0].transform.localPosition.x > 0)
            {
                for (int i = 0; i < MaxIconCount; i++)
                {
                    enemyIcons[i].transform.Translate(-2, 0, 0, Space.World);
                }
                nextEnemyUnitIcon.transform.Translate(-2, 0, 0, Space.World);
            }
        }
        isResoruceLoadEnd = true;
    }

    public float towerSmallAP = 300;
    public float towerSmallHP = 3000;
    public float towerBigAP = 400;
    /// <summary>
    /// towerBigHP is both the cap and the starting value of the two tower bars in InitPrefab.
    /// </summary>
    public float towerBigHP = 4000;

    /// <summary>
    /// Defaults that both spawn gauges receive in InitPrefab and ResourceLoadCo: the point cap, the
    /// starting points, and the points gained per second of play time before doubling. These are
    /// public serialized fields, so the scene may override them.
    /// </summary>
    public float MaxSpawnPoint = 100f;
    public float DefaultStartSpawnPoint = 10f;
    public float DefaultSpawnSpeed = 200f;

    public float hpRatio = 1;
    public float apRatio = 1;
    public float moveSpeedRatio = 0.5f;

    public bool hideDownloadProgerssbar = false;
    #endregion

    #region Game Logic

    /// <summary>
    /// rightSp is the local player's gauge and leftSp the opponent's. RequestRegenMonster,
    /// ReceiveRegenMonster and SetActiveGuardian all pick rightSp when isAlly is true. rightHp and
    /// leftHp reuse the class as tower HP bars.
    /// </summary>
    public SpawnPointManager rightSp;
    public SpawnPointManager leftSp;
    public SpawnPointManager rightHp;
    public SpawnPointManager leftHp;
    /// <summary>
    /// Spawn-point gauge computed from the clock rather than ticked. value = startPoint + spSpeed x
    /// elapsed + a double-rate term - usePoint - sumOverFlowPoint, capped at maxSpawnPoint. The
    /// value depends only on a play-time stamp and the recorded spending, so CanRespawn and
    /// GetPoint can evaluate it at a command's apply time, and Update just redraws it each frame.
    /// </summary>
    [Serializable]
    public class SpawnPointManager
    {
        /// <summary>
        /// Points held at startTime. Init replaces values that are zero, negative or above the cap
        /// with the default; e.g. 0 or 150 with a cap of 100 becomes 10.
        /// </summary>
        private float startPoint;

        /// <summary>
        /// Points gained per second of play time. A value of 0 leaves a gauge static, as with the
        /// tower bars.
        /// </summary>
        public float spSpeed = 0;

        /// <summary>
        /// Sprite scale captured the first time a sprite is bound. Vector3.zero means it has not
        /// been captured yet; later Init calls restore it.
        /// </summary>
        private Vector3 originalScale;
        public UISprite spSprite;
        public UILabel spText;

        /// <summary>
        /// Current value clamped to the cap. UsePoint works on the unclamped value so that the
        /// excess can be recorded.
        /// </summary>
        public float SpawnPoint
        {
            get
            {
                float unlimitPoint = GetUnlimitPoint();
                unlimitPoint = Math.Min(unlimitPoint, maxSpawnPoint);
                return unlimitPoint;
            }
        }

        /// <summary>
        /// Play time, countdown included, at which accrual begins. Init(int) sets it, and it also
        /// offsets the double-speed switch.
        /// </summary>
        private float startTime = 0;
        /// <summary>
        /// Builds a gauge directly. The sprite is read at once for its scale, so it cannot be null.
        /// </summary>
        public SpawnPointManager(float startSp, UISprite _spSprite)
        {
            startPoint = startSp;
            spSprite = _spSprite;
            originalScale = spSprite.transform.localScale;
        }
        /// <summary>
        /// Reads the DominateMode singleton's clock, so a gauge only works once Awake has set the
        /// instance.
        /// </summary>
        private float GetPlayTime()
        {
            return DominateMode.instance.GetPlayTimePlusWaitTime();
        }
        /// <summary>
        /// Running total of points that sat above the cap at each spend. Subtracting it permanently
        /// stops time spent at the cap from being banked.
        /// </summary>
        private float sumOverFlowPoint = 0;
        private float GetUnlimitPoint()
        {
            return GetUnlimitPoint(GetPlayTime());
        }

        /// <summary>
        /// Uncapped value at playTime. timeSpeedUp is the play time at which doubling begins; e.g.
        /// startDoublePointSeconds 120 and startTime 5 give 125. Before startTime the elapsed term
        /// is negative, so the value falls below startPoint.
        /// </summary>
        private float GetUnlimitPoint(float playTime)
        {
            float timeSpeedUp = DominateMode.instance.startDoublePointSeconds + startTime;
            float pointSpeedUp = Math.Min(playTime - startTime, timeSpeedUp);

            // Example with startPoint 10, spSpeed 2, startTime 5, usePoint 30, no overflow and
            // playTime 35: pointSpeedUp = min(30, 125) = 30, so the value is 10 + 60 - 30 = 40.
            float remainPoint = startPoint +
                                spSpeed * (pointSpeedUp) - usePoint - sumOverFlowPoint;
            // After timeSpeedUp, each further second also adds 2 x spSpeed.
            if (playTime > timeSpeedUp)
            {
                remainPoint += 2 * spSpeed * (playTime - timeSpeedUp);
            }
            // A negative value is only logged together with the formula inputs. It is returned
            // unclamped, so a caller comparing it against a cost simply gets false.
            if (remainPoint < 0)
            {
                Debug.LogError(remainPoint + "::" + DebugTimeInfo(playTime));
            }
            return remainPoint;
        }

        /// <summary>
        /// Uncapped value at any play time. CanRespawn and the debug logs use it to evaluate past
        /// or future moments.
        /// </summary>
        public float GetPoint(float time)
        {
            float unlimitPoint = GetUnlimitPoint(time);
            return unlimitPoint;
        }

        /// <summary>
        /// Log text showing the formula inputs for a given time.
        /// </summary>
        public string DebugTimeInfo(float time)
        {
            float spawnPoint = startPoint + spSpeed * (time - startTime) - usePoint;
            return string.Format("spawnPoint:{5}, startPoint:{0} + spSpeed:{1} * (time:{2} - startTime:{3}) - usePoint:{4}, sumOverFlowPoint:{6}", startPoint, spSpeed, time, startTime, usePoint, spawnPoint, sumOverFlowPoint);
        }
        /// <summary>
        /// Total points spent since the last Init.
        /// </summary>
        private float usePoint = 0;
        private float maxSpawnPoint = 100f;

        /// <summary>
        /// Resets spending and overflow. It binds the sprite and label only when none are assigned
        /// yet, so inspector references win. It then sets the cap and falls back to the defaults
        /// for an out-of-range startPoint or a non-positive speed. startTime is left untouched;
        /// Init(int) sets it.
        /// </summary>
        internal void Init(UISprite uISprite, float _maxSpawnPoint, float defaultStartSpawnPoint, float defaultSpawnSpeed, UILabel uiLabel)
        {
            usePoint = 0;
            sumOverFlowPoint = 0;
            if (spSprite == null)
            {
                spSprite = uISprite;
            }
            if (spText == null)
            {
                spText = uiLabel;
            }
            // The first call records the sprite's scale; later calls put the sprite back to that
            // scale.
            if (originalScale == Vector3.zero)
            {
                originalScale = spSprite.transform.localScale;
            }
            else
            {
                spSprite.transform.localScale = originalScale;
            }
            maxSpawnPoint = _maxSpawnPoint;
            if (startPoint <= 0 || startPoint > maxSpawnPoint)
            {
                startPoint = defaultStartSpawnPoint;
            }
            if (spSpeed <= 0)
            {
                spSpeed = defaultSpawnSpeed;
            }
        }

        /// <summary>
        /// Tests affordability at excuteTime rather than now, so a received or replayed command is
        /// judged at its own apply time.
        /// </summary>
        internal bool CanRespawn(float needSpawnPoint, float excuteTime)
        {
            float possibleSpawnPoint = GetPoint(excuteTime);
            bool can = possibleSpawnPoint >= needSpawnPoint;
            return can;
        }

        /// <summary>
        /// Before the spend is recorded, any unclamped excess over the cap moves into
        /// sumOverFlowPoint, so the gauge resumes from the cap. Example: unclamped 130, cap 100,
        /// need 40. Overflow grows by 30 and usePoint by 40, so the unclamped value becomes 130 -
        /// 30 - 40 = 60. The excess is measured on the current clock, not at the command's apply
        /// time.
        /// </summary>
        internal void UsePoint(float needSpawnPoint)
        {
            float unlimitPoint = GetUnlimitPoint();
            if (unlimitPoint > maxSpawnPoint)
            {
                float overFlowPoint = unlimitPoint - maxSpawnPoint;
                sumOverFlowPoint += overFlowPoint;
            }
            usePoint += needSpawnPoint;
            if (GHGlobal.ShowDebugLog)
            {
                print(string.Format("{0}, UsePoint :{1}, curPoint : {2}, curPoint(Time): {3}", spSprite.name, needSpawnPoint, SpawnPoint, GetPoint(DominateMode.instance.GetPlayTimePlusWaitTime())));
            }
        }

        /// <summary>
        /// Display only. It clamps to the cap, sets fillAmount to value / cap, and writes the value
        /// with at least two digits, e.g. 7.6 shows "08" and 4000 shows "4000". Nothing is stored,
        /// so Update calls it again each frame.
        /// </summary>
        internal void RefreshPoint(float _point)
        {
            float curPoint = _point;
            curPoint = Mathf.Min(curPoint, maxSpawnPoint);
            spSprite.fillAmount = curPoint / maxSpawnPoint;
            if (spText)
            {
                spText.text = string.Format("{0:00}", curPoint);
            }
        }

        /// <summary>
        /// Starts a fresh accrual window at startTimeSeconds with nothing spent, keeping startPoint
        /// and spSpeed, then redraws.
        /// </summary>
        internal void Init(int startTimeSeconds)
        {
            startTime = startTimeSeconds;
            usePoint = 0;
            sumOverFlowPoint = 0;
            RefreshPoint(SpawnPoint);
        }
    }
    #endregion
    #region public variable
    /// <summary>
    /// Decks of up to eight guardians per side. NetworkRoyalStartCo rebuilds both from the start
    /// message, so a match uses the decks carried in that message.
    /// </summary>
    public List<Client.MatchGuardianInfo> myGuardianInfos = new List<Client.MatchGuardianInfo>(GuardianMaxCount);
    public List<Client.MatchGuardianInfo> enemyGuardianInfos = new List<Client.MatchGuardianInfo>(GuardianMaxCount);
    /// <summary>
    /// Damage totals per guardian ID for the DPS labels. GatherDamageInfo only adds to keys that
    /// already exist; NetworkRoyalStartCo, SetRandomGuardian and ReceiveRegenMonster seed them with
    /// 0.
    /// </summary>
    Dictionary<int, float> myGuardiansSumAttack = new Dictionary<int, float>(GuardianMaxCount);
    Dictionary<int, float> enemyGuardiansSumAttack = new Dictionary<int, float>(GuardianMaxCount);

    /// <summary>
    /// Fixed-point XZ position for packets: each axis is a short counting tenths of a unit, and Y
    /// is dropped. The setter multiplies by 10 and the cast truncates toward zero, so 12.34 becomes
    /// 123 and reads back as 12.3, and -0.07 becomes 0. Only values within about +/-3276.7 fit in a
    /// short.
    /// </summary>
    public struct ShortVector2
    {
        const float ChangeUnit = 0.1f;
        const float ToRealUnit = 10f;

        short x;
        short z;

        public ShortVector2(short x, short z)
        {
            this.x = x;
            this.z = z;
        }

        /// <summary>
        /// Default struct with both axes at 0.
        /// </summary>
        public static ShortVector2 zero { get { return new ShortVector2(); } }
        /// <summary>
        /// Raw tenths, as written into RequestRoyalRegenMonster.x and .y.
        /// </summary>
        public short NetworkX { get { return x; } }
        public short NetworkZ { get { return z; } }

        public float X
        {
            get
            {
                return x * ChangeUnit;
            }
            set
            {
                x = (short)(value * ToRealUnit);
            }
        }

        public float Z
        {
            get
            {
                return z * ChangeUnit;
            }
            set
            {
                z = (short)(value * ToRealUnit);
            }
        }

        /// <summary>
        /// Labels Z as y to match the packet's y field.
        /// </summary>
        public override string ToString()
        {
            return "x:" + X + ", y:" + Z;
        }

        /// <summary>
        /// Converts back to world space with y = 0, so every spawn placed from a packet sits at
        /// ground height 0.
        /// </summary>
        public static implicit operator Vector3(ShortVector2 v)
        {
            Vector3 v2 = Vector3.zero;
            v2.x = v.X;
            v2.z = v.Z;
            return v2;
        }

        /// <summary>
        /// Quantizes a world position. RequestRegenMonster takes its Vector3 argument through this
        /// conversion, so the effect position, the local loopback and the sent packet all use the
        /// same rounded point.
        /// </summary>
        public static implicit operator ShortVector2(Vector3 v)
        {
            ShortVector2 v2 = ShortVector2.zero;
            v2.X = v.x;
            v2.Z = v.z;
            return v2;
        }
    }
    #endregion public variable
    #region Game Ai

    /// <summary>
    /// Match length in seconds, used only for the countdown label in OnGUI.
    /// </summary>
    public int endGameSeconds = 180;
    /// <summary>
    /// Local and enemy hand icons, filled by ResourceLoadCo in slot order 0 to 3. Command packets
    /// refer to a card by its index in these lists.
    /// </summary>
    List<MatchAttackMonster> myIcons = new List<MatchAttackMonster>(MaxIconCount);
    List<MatchAttackMonster> enemyIcons = new List<MatchAttackMonster>(MaxIconCount);

    /// <summary>
    /// Preview icons. nextMyUnitIconOriginalPos is the world position recorded by
    /// StartAttackerGuardianDeck, used to snap the local preview back after each fly-in tween.
    /// </summary>
    MatchAttackMonster nextMyUnitIcon;
    Vector3 nextMyUnitIconOriginalPos;
    MatchAttackMonster nextEnemyUnitIcon;

    UILabel infoText;

    bool isResoruceLoadEnd = false;

    /// <summary>
    /// Seeded per match in NetworkRoyalStartCo: attR from the local seed, and defR and editorAiR
    /// from the enemy seed. Deck draws use attR or defR, while the solo opponent's choices use the
    /// separate editorAiR instance, so AI decisions do not change the order of enemy card draws.
    /// </summary>
    System.Random defR;
    System.Random attR;
    System.Random editorAiR;

    /// <summary>
    /// Set by OnDestoryTower when LeftUp or LeftDown falls. Together they decide which deploy
    /// overlay RefreshShowDistrictDeployArea shows.
    /// </summary>
    public bool destroyEnemyUpTower = false;
    public bool destroyEnemyDownTower = false;
    /// <summary>
    /// The overlay shown most recently. Only this one fades out when hidden; the others switch off
    /// at once.
    /// </summary>
    GameObject lastShowDistrictArea = null;
    /// <summary>
    /// Overlay tint while shown: red at about 45% opacity. The inactive color is the same red,
    /// fully transparent, so LeanTween fades only the alpha.
    /// </summary>
    Color districAreaActiveColor = new Color(1, 0, 0, 0.45098039215686274509803921568627f);
    Color districAreaInactiveColor = new Color(1, 0, 0, 0f);

    /// <summary>
    /// Overlay fade duration in seconds.
    /// </summary>
    public float dictricMaterialChangeTime = 0.2f;

    /// <summary>
    /// Index into myIcons of the selected card, or -1 when nothing is selected. Write it through
    /// SelectGuardianIndex so the mark hides on -1.
    /// </summary>
    int selectGuardianIndex = -1;
    /// <summary>
    /// Created lazily on the first selection and moved under whichever icon is selected.
    /// </summary>
    GameObject selectMark;

    public GameObject notClickAll;
    public GameObject notClickUp;
    public GameObject notClickDown;
    public GameObject notClickBase;

    /// <summary>
    /// Handles a tap on a hand icon and does nothing while a replay plays. The tapped icon is found
    /// by comparing each hand icon's transform with the tapped box's grandparent. Tapping the
    /// selected card again clears the selection, arrows and overlays. Tapping another card selects
    /// it, marks enemies with matchup arrows for its element, slides it out to x = -74, and shows
    /// the mark and the deploy overlay.
    /// </summary>
    void OnClickGuaridanIcon(Boxinterface _boxInfo)
    {
        if (IngPlayingReplay)
        {
            return;
        }

        int clickedIndex = -1;
        for (int i = 0; i < myIcons.Count; i++)
        {
            MatchAttackMonster icon = myIcons[i];
            if (icon.transform == _boxInfo.transform.parent.parent)
            {
                clickedIndex = i;
                break;
            }
        }

        // Puts the previously selected icon back to x = -52 before the selection changes.
        DisablePreSelectedItem();
        if (clickedIndex == SelectGuardianIndex)
        {
            SelectGuardianIndex = -1;
            SetAllGuardianAttributeArrow(Attackable.MonsterElement.None);
            ShowDictricArea(null);
        }
        else
        {
            SelectGuardianIndex = clickedIndex;
            GlobalData.GuardianAttribute myGuardian = GlobalData.GetGuardianAttributeByGuardianID(myIcons[SelectGuardianIndex].attackGuardianID);
            SetAllGuardianAttributeArrow(myGuardian.AttributeType);
            // The mark is built once under the first icon ever selected, then hidden until it is
            // positioned below.
            if (selectMark == null)
            {
                selectMark = ShowSelectEffect(myIcons[SelectGuardianIndex].transform);
                selectMark.SetActive(false);
            }
            if (selectMark.transform.parent == myIcons[SelectGuardianIndex].transform && selectMark.gameObject.activeSelf)
            {
                selectMark.gameObject.SetActive(false);
            }
            else
            {
                Vector3 pos = myIcons[SelectGuardianIndex].transform.localPosition;
                pos.x = -74;
                myIcons[SelectGuardianIndex].transform.localPosition = pos;

                selectMark.transform.parent = myIcons[SelectGuardianIndex].transform;
                // Uses the same scale and offset as ShowSelectEffect.
                selectMark.transform.localScale = new Vector3(100, 100, 1);
                selectMark.transform.localPosition = new Vector3(0, 0, -5);
                selectMark.gameObject.SetActive(true);
                RefreshShowDistrictDeployArea();
            }
        }
    }
    /// <summary>
    /// Sets one unit's HP arrow from the element matchup. MonsterFSM.GetAttributePower fills the
    /// advant and decline flags; Up wins when advant is set, Down applies when only decline is set,
    /// and otherwise the arrow is None. Units without a guardianAttribute keep their current arrow.
    /// </summary>
    static void SetAttributeArrow(Attackable.MonsterElement attackerElement, MonsterFSM item)
    {
        if (item.guardianAttribute == null)
        {
            return;
        }
        Attackable.MonsterElement defenderElement = item.guardianAttribute.AttributeType;
        bool advant = false;
        bool decline = false;
        MonsterFSM.GetAttributePower(attackerElement, defenderElement, ref advant, ref decline, item);
        if (advant)
        {
            item.SetHpArrow(MonsterFSM.HpArrowType.Up);
        }
        else if (decline)
        {
            item.SetHpArrow(MonsterFSM.HpArrowType.Down);
        }
        else
        {
            item.SetHpArrow(MonsterFSM.HpArrowType.None);
        }

    }

    /// <summary>
    /// Applies the matchup arrow to every non-allied unit in MonsterFSM.monsters. Callers pass
    /// MonsterElement.None when a selection ends.
    /// </summary>
    void SetAllGuardianAttributeArrow(Attackable.MonsterElement attackerElement)
    {
        foreach (MonsterFSM item in MonsterFSM.monsters)
        {
            if (item.isAlly)
            {
                continue;
            }
            SetAttributeArrow(attackerElement, item);
        }
    }

    /// <summary>
    /// Brings a single unit, such as a newly spawned one, in line with the current selection. Enemy
    /// units get the selected card's matchup; allies, or any unit when nothing is selected, get no
    /// arrow.
    /// </summary>
    internal void SetGuardianAttributeArrow(MonsterFSM monsterFSM)
    {
        if (SelectGuardianIndex != -1 && monsterFSM.isAlly == false)
        {
            GlobalData.GuardianAttribute myGuardian = GlobalData.GetGuardianAttributeByGuardianID(myIcons[SelectGuardianIndex].attackGuardianID);
            SetAttributeArrow(myGuardian.AttributeType, monsterFSM);
        }
        else
        {
            monsterFSM.SetHpArrow(MonsterFSM.HpArrowType.None);
        }
    }

    /// <summary>
    /// The mark is a runtime object under a UI icon, so it is destroyed together with this
    /// component.
    /// </summary>
    void OnDestroy()
    {
        if (selectMark != null)
        {
            Destroy(selectMark);
        }
    }

    /// <summary>
    /// Reacts to a tower's destruction. LeftUp and LeftDown set the destroyed-tower flags. A king
    /// tower ends the match, and the local side wins when that king is on the opposite side; e.g.
    /// playing RightRide and losing LeftKing calls SetEndGame(true). The overlay is refreshed
    /// afterwards in every case.
    /// </summary>
    public void OnDestoryTower(TowerPosition towerPosition)
    {
        switch (towerPosition)
        {
            case TowerPosition.LeftUp:
                destroyEnemyUpTower = true;
                break;
            case TowerPosition.LeftDown:
                destroyEnemyDownTower = true;
                break;
            case TowerPosition.LeftKing:
                SetEndGame(s_regenDirection == RegenDirection.RightRide);
                break;
            case TowerPosition.RightKing:
                SetEndGame(s_regenDirection == RegenDirection.LeftSide);
                break;
        }
        RefreshShowDistrictDeployArea();
    }

    /// <summary>
    /// Chooses which deploy overlay to show. No selection, or a card whose RoyalMonsterType is
    /// RegenEverywhere, hides them all. Otherwise: both flags set shows notClickBase, neither set
    /// shows notClickAll, only the down tower destroyed shows notClickUp, and only the up tower
    /// destroyed shows notClickDown.
    /// </summary>
    void RefreshShowDistrictDeployArea()
    {
        if (SelectGuardianIndex == -1)
        {
            ShowDictricArea(null);
            return;
        }
        else
        {
            GlobalData.MonsterAttribute myGuardian = GlobalData.GetMonsterAttributeByGuardianID(myIcons[SelectGuardianIndex].attackGuardianID);
            if (myGuardian.RoyalMonsterType == RoyalMonsterType.RegenEverywhere)
            {
                ShowDictricArea(null);
                return;
            }
        }
        if (destroyEnemyUpTower && destroyEnemyDownTower)
        {
            ShowDictricArea(notClickBase);
            return;
        }
        else if (destroyEnemyUpTower == false && destroyEnemyDownTower == false)
        {
            ShowDictricArea(notClickAll);
            return;
        }
        else if (destroyEnemyUpTower == false && destroyEnemyDownTower)
        {
            ShowDictricArea(notClickUp);
            return;
        }
        else
        {
            ShowDictricArea(notClickDown);
            return;
        }
    }

    /// <summary>
    /// Passing null hides all four overlays; otherwise only the given one is shown.
    /// </summary>
    void ShowDictricArea(GameObject onlyShowGo)
    {
        SetActiveIfactiveStateChanged(notClickAll, onlyShowGo);
        SetActiveIfactiveStateChanged(notClickBase, onlyShowGo);
        SetActiveIfactiveStateChanged(notClickUp, onlyShowGo);
        SetActiveIfactiveStateChanged(notClickDown, onlyShowGo);
    }

    /// <summary>
    /// Shows or hides one overlay with a fade. It acts only when the active state would change, so
    /// running tweens are not restarted on every call. On LeftSide it returns at once and leaves
    /// the overlays as they are. Showing starts fully transparent and fades in. Hiding fades out
    /// the most recently shown overlay and deactivates it on completion; any other overlay is
    /// switched off immediately.
    /// </summary>
    void SetActiveIfactiveStateChanged(GameObject checkNotClickObject, GameObject onlyShowGo)
    {
        if (s_regenDirection == RegenDirection.LeftSide)
        {
            return;
        }
        bool isShow = checkNotClickObject == onlyShowGo;
        if (checkNotClickObject.activeSelf == isShow)
        {
            return;
        }
        if (isShow)
        {
            lastShowDistrictArea = checkNotClickObject;
            // Renderer.material gives this object its own material instance, so the color change
            // stays on this overlay.
            checkNotClickObject.GetComponent<Renderer>().material.color = districAreaInactiveColor;
            checkNotClickObject.SetActive(true);
            LeanTween.color(checkNotClickObject, districAreaActiveColor, dictricMaterialChangeTime);

        }
        else
        {
            if (lastShowDistrictArea == checkNotClickObject)
            {
                // Captured in a local so the completion delegate deactivates this particular
                // overlay.
                GameObject tempCopyGo = checkNotClickObject;
                LeanTween.color(tempCopyGo, districAreaInactiveColor, dictricMaterialChangeTime).onComplete += delegate ()
                {
                    tempCopyGo.SetActive(false);
                };
            }
            else
            {
                checkNotClickObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only slides the selected icon back to x = -52; the caller changes SelectGuardianIndex.
    /// </summary>
    void DisablePreSelectedItem()
    {
        if (SelectGuardianIndex != -1)
        {
            Vector3 pos = myIcons[SelectGuardianIndex].transform.localPosition;
            pos.x = -52;
            myIcons[SelectGuardianIndex].transform.localPosition = pos;
        }
    }
    /// <summary>
    /// Builds the selection frame at runtime as a sliced NGUI sprite from the atlas stored under
    /// "bigatlas", parented to the given icon. NGUITools.SetLayer applies the icon's layer to the
    /// whole new object.
    /// </summary>
    public static GameObject ShowSelectEffect(Transform _parentTransform)
    {
        GameObject spObject = new GameObject("SelectMark", typeof(UISprite));
        UISprite sp = spObject.GetComponent<UISprite>();
        sp.atlas = (AtlasInfo.atlasMap["bigatlas"]);
        sp.spriteName = "selectSlotB";
        sp.type = UISprite.Type.Sliced;

        spObject.layer = _parentTransform.gameObject.layer;
        spObject.transform.parent = _parentTransform;
        spObject.transform.localPosition = new Vector3(0, 0, -5);
        spObject.transform.localScale = new Vector3(100, 100, 1);
        NGUITools.SetLayer(spObject, _parentTransform.gameObject.layer);
        return spObject;
    }

    /// <summary>
    /// Setting -1 also hides the mark. Any other value leaves showing the mark to
    /// OnClickGuaridanIcon.
    /// </summary>
    public int SelectGuardianIndex
    {
        get { return selectGuardianIndex; }
        set
        {
            selectGuardianIndex = value;
            if (value == -1 && selectMark)
            {
                selectMark.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A tap may deploy only during a fight and only with a card selected.
    /// </summary>
    public bool CanRegenable()
    {
        return SelectGuardianIndex != -1 && GHStage.IsFight;
    }

    /// <summary>
    /// Deploys the selected card at a tapped point. It returns without acting when nothing is
    /// selected, the index is outside the hand, or rightSp cannot afford the cost at the current
    /// play time. Otherwise it clears the arrows and the selection before spawning, so a second tap
    /// cannot reuse the same card. The index is kept in a local because the property is reset.
    /// </summary>
    public void RegenMyGuardian(Vector3 regenPosition)
    {
        if (SelectGuardianIndex == -1)
        {
            return;
        }
        if (SelectGuardianIndex >= myIcons.Count)
        {
            Debug.LogWarning(string.Format("clickedIndex >= myIcons.Count::{0}, {1}", SelectGuardianIndex, myIcons.Count));
            return;
        }

        if (GHGlobal.ShowDebugLog)
        {
            print("RegenMyGuardian:" + regenPosition.ToString());
        }

        // The deck entry is matched by the icon's guardian ID to get its cost.
        Client.MatchGuardianInfo selectRegenGuardian = myGuardianInfos.Find(x => x.guardianID == myIcons[SelectGuardianIndex].attackGuardianID);
        float needPoint = GetNeedRegenPoint(selectRegenGuardian.guardianID);
        if (!rightSp.CanRespawn(needPoint, GetPlayTimePlusWaitTime()))
        {
            Debug.Log(string.Format("SP Point가 모자랍니다 : Need{0}, Cur {1}", needPoint, rightSp.SpawnPoint));
            return;
        }

        SetAllGuardianAttributeArrow(Attackable.MonsterElement.None);
        DisablePreSelectedItem();

        int _selectIndex = SelectGuardianIndex;
        SelectGuardianIndex = -1;
        RegenGuardian(_selectIndex, regenPosition);
    }

    /// <summary>
    /// Nickname typed in the menu. An empty value falls back to the device name.
    /// </summary>
    string tempNickname = null;
    string TempNickname
    {
        get
        {
            if (string.IsNullOrEmpty(tempNickname))
            {
                tempNickname = SystemInfo.deviceName;
            }
            return tempNickname;
        }
    }
    /// <summary>
    /// Local player UID, cached after the first call; -1 means not computed yet. A numeric device
    /// ID is used as it is; otherwise the last byte of the host's first address gives a value from
    /// 0 to 255. The UID text field in SelectGuardianGUI can overwrite it, and the solo opponent
    /// uses this value + 1.
    /// </summary>
    long tempID = -1;
    long GetID()
    {
        if (tempID == -1)
        {
            string deviceID = ZENRILIAAuthUtil.getDeviceId();
            if (!long.TryParse(deviceID, out tempID))
            {
                // Resolves the local host name through DNS; the call throws if the lookup fails.
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                byte[] ipArray = host.AddressList[0].GetAddressBytes();
                tempID = ipArray[ipArray.Length - 1];
            }
        }
        return tempID;
    }
    /// <summary>
    /// Builds a spawn command holding fixed-point x and y, a hand index and an apply time. It sends
    /// the command when a socket exists and returns it either way, so solo play can feed the same
    /// packet into OnReceive.
    /// </summary>
    SMESSAGE_HEAD SendRegenMonsterPacket(short x, short y, short index, float time, long userUid)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(string.Format("x:{0} y:{1} index:{2}", x, y, index));
        }
        RequestRoyalRegenMonster pk = new RequestRoyalRegenMonster();
        pk.userUID = userUid;
        pk.x = x;
        pk.y = y;
        pk.index = index;
        pk.commandApplyTime = time;
        if (socket != null)
        {
            socket.Send(pk.ToByte());
        }
        return pk;
    }
    /// <summary>
    /// Reads the card data before anything changes. In solo play the icon is emptied at once; in
    /// network play OnReceive empties it when a matching command is received. The overlay refresh
    /// runs after the selection was cleared, so the overlays hide.
    /// </summary>
    void RegenGuardian(int selectIndex, Vector3 selectRegenPoint)
    {
        RefreshShowDistrictDeployArea();
        int guardianID = myIcons[selectIndex].attackGuardianID;
        int guardianLevel = myIcons[selectIndex].attackGuardianLevel;
        int guardianSkillLevel = myIcons[selectIndex].attackGuardianSkillLevel;
        if (IsNetworkMode == false)
        {
            myIcons[selectIndex].SetIconEmpty();
        }

        // The slot index travels as the packet's index, which OnReceive uses to find the card
        // again.
        RequestRegenMonster(guardianID, guardianLevel, guardianSkillLevel, selectRegenPoint, true, (byte)selectIndex);
    }
    /// <summary>
    /// Hand slot that the local preview is flying into, or -1 when no flight is pending.
    /// </summary>
    int waitNextIconIndex = -1;
    /// <summary>
    /// Finishes a preview flight. The target slot takes the preview's guardian and is given
    /// OnClickGuaridanIcon through SetIcon, then a new preview is drawn with attR. The slot is
    /// filled first, so GetNextGuardian already excludes the guardian that just moved. The preview
    /// then snaps back to its recorded position and scale, the slot's cooldown overlay restarts,
    /// and the pending slot is cleared.
    /// </summary>
    void OnCompleteIconMoveThenSetNextGuardianIcon()
    {
        MatchAttackMonster bringIconData = myIcons[waitNextIconIndex];
        bringIconData.GetComponent<Collider>().enabled = false;
        Client.MatchGuardianInfo newGuardian = myGuardianInfos.Find(x => x.guardianID == nextMyUnitIcon.attackGuardianID);
        bringIconData.SetIcon(newGuardian, true, OnClickGuaridanIcon, false);

        Client.MatchGuardianInfo nextGuardian = GetNextGuardian(myGuardianInfos, myIcons, attR);
        nextMyUnitIcon.SetIcon(nextGuardian, true, null, false);

        nextMyUnitIcon.transform.position = nextMyUnitIconOriginalPos;
        nextMyUnitIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        RefreshRegenCoolTimeIcon(bringIconData);

        waitNextIconIndex = -1;
    }

    /// <summary>
    /// Refills a hand slot after a spawn. On the local side the preview card flies into the slot
    /// over moveTime with iTween, and the swap happens when the flight completes. A flight still
    /// pending is completed first, so two quick spawns do not lose a card. On the enemy side the
    /// swap is immediate and the next preview is drawn with defR.
    /// </summary>
    void SetNextMonsterIcon(int selectIndex, float moveTime, bool isAlly)
    {
        if (isAlly)
        {
            if (waitNextIconIndex != -1)
            {
                OnCompleteIconMoveThenSetNextGuardianIcon();
            }
            waitNextIconIndex = selectIndex;

            // Stops any LeanTween on the preview and resets its position, so the new flight starts
            // from the same spot.
            LeanTween.cancel(nextMyUnitIcon.gameObject);
            nextMyUnitIcon.transform.position = nextMyUnitIconOriginalPos;
            iTween.MoveTo(nextMyUnitIcon.gameObject, myIcons[waitNextIconIndex].transform.position, moveTime);
            iTween.ScaleTo(nextMyUnitIcon.gameObject, new Vector2(0.9f, 0.9f), moveTime).onComplete += OnCompleteIconMoveThenSetNextGuardianIcon;
        }
        else
        {
            Client.MatchGuardianInfo bringGuardian = enemyGuardianInfos.Find(x => x.guardianID == nextEnemyUnitIcon.attackGuardianID);
            enemyIcons[selectIndex].SetIcon(bringGuardian, isAlly, OnClickGuaridanIcon, false);

            Client.MatchGuardianInfo nextGuardian = GetNextGuardian(enemyGuardianInfos, enemyIcons, defR);
            nextEnemyUnitIcon.SetIcon(nextGuardian, isAlly, null, false);
        }
    }

    /// <summary>
    /// This picks the next card from deck entries not currently shown in the icons. A draw of 0
    /// returns canUseGuardian[0] when it exists. When every entry is shown, Next(0,
    /// 0) yields 0, so the first deck entry is returned.
    /// </summary>
    private static Client.MatchGuardianInfo GetNextGuardian(List<Client.MatchGuardianInfo> guardianInfos, List<MatchAttackMonster> icons, System.Random _random)
    {
        // Candidates are the deck entries whose guardian ID is on no hand icon. With eight
        // distinct guardians and four of them on the icons, four candidates remain.
        List<Client.MatchGuardianInfo> canUseGuardian = new List<Client.MatchGuardianInfo>(3);
        for (int i = 0; i < guardianInfos.Count; i++)
        {
            Client.MatchGuardianInfo item = guardianInfos[i];
            // List.Find returns the icon or null, and a null Unity object tests false, so any
            // matching icon skips the entry.
            if (icons.Find(x => x.attackGuardianID == item.guardianID))
            {
                continue;
            }
            canUseGuardian.Add(item);
        }
        int selectIndex = _random.Next(0, canUseGuardian.Count);
        if (selectIndex == 0)
        {
            if (guardianInfos.Count == 0)
            {
                Debug.LogError("guardianInfos.Count == 0");
            }
            return canUseGuardian.Count > 0 ? canUseGuardian[0] : guardianInfos[0];
        }
        else
        {
            return canUseGuardian[selectIndex];
        }
    }

    /// <summary>
    /// Solo opponent loop that runs while GHStage.IsFight is true. The first spawn comes 1 to 9
    /// seconds after start, or earlier when key 1 is pressed, unless the DominateStopRespawn dev
    /// option is on. Each spawn picks an enemy spawn point 1 to 3 and a hand slot 0 to 3 from
    /// editorAiR, waits until leftSp can afford the card, and goes through RequestRegenMonster with
    /// isAlly false, which spends leftSp and loops the command back.
    /// </summary>
    IEnumerator StartDefenceGuardianAI(List<Client.MatchGuardianInfo> normalGuardians)
    {
        float nextRegenTime = Time.time +
            editorAiR.Next(1, 10);
        int lastSpawnPositionIndex = -1;
        while (GHStage.IsFight)
        {
            bool regen = false;
            if (nextRegenTime < Time.time ||
                Input.GetKeyDown(KeyCode.Alpha1))
            {
                regen = true;
            }
            if (GHGlobal.DevOption[DevOptionType.DominateStopRespawn])
            {
                regen = false;
            }
            if (regen)
            {
                int spawnPointIndex = 0;
                // Next(1, 4) returns 1, 2 or 3, the keys used in EnemyGuardianSpawnPointMap.
                spawnPointIndex = editorAiR.Next(1, 4);
                // Next(4) returns a slot from 0 to 3.
                int nextRegenIndex = editorAiR.Next(4);
                MatchAttackMonster item = enemyIcons[nextRegenIndex];
                float needRegenPoint = GetNeedRegenPoint(item.attackGuardianID);
                // Seconds until leftSp has enough, plus 0.1 s of margin; e.g. cost 30, current 10
                // and speed 5 give (30 - 10) / 5 + 0.1 = 4.1.
                float needRegenTime = (needRegenPoint - leftSp.SpawnPoint) / leftSp.spSpeed + 0.1f;
                needRegenTime = Math.Max(needRegenTime, 0); //음수이면 바로 리젠
                if (needRegenTime > 0)
                {
                    yield return new WaitForSeconds(needRegenTime);
                }
                // Only logs when the wait still left the gauge short.
                if (leftSp.CanRespawn(needRegenPoint, GetPlayTimePlusWaitTime()) == false)
                {
                    Debug.LogError(leftSp.DebugTimeInfo(GetPlayTimePlusWaitTime()));
                }
                // Reusing the same spawn point enforces at least 1 s before the next spawn; a
                // different point enforces 0.2 s.
                float minimumWaitTime = lastSpawnPositionIndex == spawnPointIndex ? 1f : 0.2f;
                lastSpawnPositionIndex = spawnPointIndex;
                nextRegenTime = Time.time + minimumWaitTime;
                Vector3 spawnPos = Vector3.zero;
                spawnPos = EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnPointIndex].transform.position;
                int regenGuardianID = item.attackGuardianID;
                int regenGuardianLevel = item.attackGuardianLevel;
                int regenGuardianSkillLevel = item.attackGuardianSkillLevel;
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(leftSp.DebugTimeInfo(GetPlayTimePlusWaitTime()));
                }
                RequestRegenMonster(regenGuardianID, regenGuardianLevel, regenGuardianSkillLevel, spawnPos, false, (short)nextRegenIndex);
            }
            yield return null;
        }

    }

    public int regenMonsterCount = 0;
    /// <summary>
    /// Lead time added to every spawn command's apply time. ReceiveRegenMonster also compares the
    /// apply time against now plus this value to decide whether to wait.
    /// </summary>
    readonly float monsterRegenDelay = 1f;

    /// <summary>
    /// Kills deferred until a given play time, run by FixedUpdate. The remove lists collect
    /// finished entries, so nothing is removed during the loop.
    /// </summary>
    List<WaitingFunction> waitingFunctions = new List<WaitingFunction>();
    List<WaitingFunction> removeWaitingFunctions = new List<WaitingFunction>();
    /// <summary>
    /// Spawned units held disabled until their apply time.
    /// </summary>
    List<WaitingActiveGuardian> WaitingActiveGuardians = new List<WaitingActiveGuardian>();
    List<WaitingActiveGuardian> removeWaitingActiveGuardians = new List<WaitingActiveGuardian>();

    /// <summary>
    /// An action paired with the play time at which FixedUpdate runs it.
    /// </summary>
    public class WaitingFunction
    {
        public float loadEndTime;
        public Action fn;
        public WaitingFunction(float loadEndTime, Action fn)
        {
            this.loadEndTime = loadEndTime;
            this.fn = fn;
        }
    }
    /// <summary>
    /// One spawn's units and renderers, kept disabled until loadEndTime. It also stores the side
    /// and the cost, so a replay can spend the points at activation.
    /// </summary>
    public class WaitingActiveGuardian
    {
        public bool isAlly;
        public float loadEndTime;
        public float needSpawnPoint;
        public MonsterFSM[] regenMonsters;
        public List<Renderer> renderers;
        public WaitingActiveGuardian(bool isAlly, float loadEndTime, float needSpawnPoint, MonsterFSM[] regenMonsters, List<Renderer> renderers)
        {
            this.isAlly = isAlly;
            this.loadEndTime = loadEndTime;
            this.regenMonsters = regenMonsters;
            this.renderers = renderers;
            this.needSpawnPoint = needSpawnPoint;
        }
    }

    /// <summary>
    /// Clock origin taken from the start message; all play time is measured from it.
    /// </summary>
    DateTime serverGameStartTime;

    /// <summary>
    /// Debug settings. testOffsetTime shifts play time by that many seconds at millisecond
    /// precision, and testDelayLoadTime delays stage loading in NetworkRoyalStartCo.
    /// </summary>
    public float testOffsetTime = 0f;
    public float testDelayLoadTime = 0f;

    /// <summary>
    /// Local entry point for a spawn, used by the player and by the solo AI. A spawn's cost is
    /// spent once: here for local requests, in ReceiveRegenMonster for remote enemy commands, and
    /// in SetActiveGuardian during replays. Only the local side is checked against rightSp, because
    /// the AI already waited for its points. The command gets apply time now + monsterRegenDelay
    /// and UID GetID() for the player or GetID() + 1 for the AI. In single mode it is fed straight
    /// back into OnReceive.
    /// </summary>
    public void RequestRegenMonster(int guardianID, int guardianLevel, int guardianSkillLevel, ShortVector2 menuSpawnPoint, bool isAlly, short selectIndex)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print("menuSpawnPoint:" + menuSpawnPoint);
        }
        // The spawn effect comes from LimitPool and is placed at the quantized spawn point.
        GameObject regenEffect = LimitPool.instance.Spawn(BundleManager.Load("SpawnEffectPre", typeof(GameObject)) as GameObject);
        Vector3 spawnPosition = menuSpawnPoint;
        regenEffect.transform.position = spawnPosition;

        // The ID passes through GHGlobal.ValidDateArenaGuardianIDCheck before its cost is read.
        // ReceiveRegenMonster maps the ID the same way, so both see the same cost.
        guardianID = GHGlobal.ValidDateArenaGuardianIDCheck(guardianID);

        float needSpawnPoint = GetNeedRegenPoint(guardianID);
        SpawnPointManager _sp = isAlly ? rightSp : leftSp;
        if (isAlly) //1P인경우
        {
            if (!_sp.CanRespawn(needSpawnPoint, GetPlayTimePlusWaitTime()))
            {
                Debug.LogError(string.Format("SP Point가 모자랍니다 : Need{0}, Cur {1}", needSpawnPoint, _sp.SpawnPoint));
                return;
            }
        }
        if (GHGlobal.ShowDebugLog)
        {
            print(string.Format("Regen {0}, {1}", guardianID, GlobalData.GetMonsterAttributeByGuardianID(guardianID).Name));
        }
        _sp.UsePoint(needSpawnPoint);
        if (isAlly)
        {
            RefreshRegenableIconUI();
        }
        // The AI's UID is one above the player's, matching the opponent slot built by
        // StartSinglePlay, so OnReceive assigns the command to the right side.
        long uid = isAlly ? GetID() : GetID() + 1;
        SMESSAGE_HEAD recvPack = SendRegenMonsterPacket(
            menuSpawnPoint.NetworkX,
            menuSpawnPoint.NetworkZ,
            selectIndex,
            GetPlayTimePlusWaitTime() + monsterRegenDelay,
            uid);
        if ((IsNetworkMode == false))
        {
            OnReceive(null, recvPack.ToByte());
        }
        // Logs when a non-local spawn is requested in network mode.
        if (IsNetworkMode && !isAlly)
        {
            Debug.LogError("네트워크 모드에서는 isAlly만 보냄");
        }
    }

    /// <summary>
    /// Restarts the cooldown overlay on every local hand icon after the gauge changes.
    /// </summary>
    private void RefreshRegenableIconUI()
    {
        for (int i = 0; i < myIcons.Count; i++)
        {
            MatchAttackMonster item = myIcons[i];
            RefreshRegenCoolTimeIcon(item);
        }
    }

    /// <summary>
    /// The spawn cost is the monster attribute's RoyalRegenPoint for this guardian ID.
    /// </summary>
    private float GetNeedRegenPoint(int guardianID)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print("GetNeedRegenPoint:" + guardianID + "," + GlobalData.GetMonsterAttributeByGuardianID(guardianID).RoyalRegenPoint + "," + GlobalData.GetMonsterAttributeByGuardianID(guardianID).Name + "," + GlobalData.GetGuardianAttributeByGuardianID(guardianID).StarGrade);
        }
        return GlobalData.GetMonsterAttributeByGuardianID(guardianID).RoyalRegenPoint;
    }

    /// <summary>
    /// Turns points into cooldown seconds for a local icon, using rightSp. The full cycle is cost /
    /// speed, and the remaining part is max(0, (cost - current) / speed). StopAndStartCoolTime
    /// receives the full cycle and the part already covered; e.g. cost 30, speed 5 and current 10
    /// pass 6 and 2.
    /// </summary>
    private void RefreshRegenCoolTimeIcon(MatchAttackMonster iconUI)
    {
        float stopPointCoolTime = 0;
        float startPointCoolTime = 0;

        float needPoint = GetNeedRegenPoint(iconUI.attackGuardianID);
        stopPointCoolTime = needPoint / rightSp.spSpeed;
        startPointCoolTime = (needPoint - rightSp.SpawnPoint) / rightSp.spSpeed;
        startPointCoolTime = Math.Max(0, startPointCoolTime);
        iconUI.StopAndStartCoolTime(
            stopPointCoolTime,
            stopPointCoolTime - startPointCoolTime);
    }

    /// <summary>
    /// Ticks to add to the local clock to get server time. It is static, so it survives scene
    /// reloads; InitCommonRoyal resets it and BattleServerLoginTime sets it.
    /// </summary>
    static long battleServerOffsetTimeTicks = 0;

    /// <summary>
    /// Materializes a received spawn command. It reads the card from the side's hand slot and waits
    /// if the apply time is more than monsterRegenDelay ahead. For replays and remote enemies it
    /// validates the points at the apply time and plays the effect, and for remote enemies it also
    /// spends. It then instantiates RoyalRegenCount copies at one point, sets their IDs, stats and
    /// side, and registers them disabled so FixedUpdate turns them on at loadEndTime.
    /// </summary>
    IEnumerator ReceiveRegenMonster(
        ShortVector2 spawnPosition,
        bool isAlly,
        int selectIndex, float loadEndTime, short networkID)
    {
        List<MatchAttackMonster> icons = isAlly ? myIcons : enemyIcons;
        int guardianID = icons[selectIndex].attackGuardianID;
        int guardianLevel = icons[selectIndex].attackGuardianLevel;
        int guardianSkillLevel = icons[selectIndex].attackGuardianSkillLevel;
        guardianID = GHGlobal.ValidDateArenaGuardianIDCheck(guardianID);
        int monsterID = GlobalData.GetGuardianAttributeByGuardianID(guardianID).GuardianBaseID;
        GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];
        // Damage map of the spawning side. A key for this guardian is added below, so
        // GatherDamageInfo will count its hits.
        Dictionary<int, float> monsters = isAlly ? myGuardiansSumAttack : enemyGuardiansSumAttack;

        float needSpawnPoint = GetNeedRegenPoint(guardianID);
        SpawnPointManager spawnPointManager = isAlly ? rightSp : leftSp;

        float curPlayTime = GetPlayTimePlusWaitTime();

        // Example: now 30.2 and loadEndTime 31.0 give 31.2, so there is no wait; a loadEndTime of
        // 32.0 would wait 0.8 s.
        float spawnEffectRegenStartTime = curPlayTime + monsterRegenDelay;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("curPlayTime:{0}, loadEndTime:{1}", curPlayTime, loadEndTime));
        }
        if (loadEndTime > spawnEffectRegenStartTime)
        {
            Debug.LogWarning(string.Format("{2}::loadEndTime > spawnEffectRegenStartTime curPlayTime:{0}, loadEndTime:{1}", curPlayTime, loadEndTime, loadEndTime - spawnEffectRegenStartTime));
            yield return new WaitForSeconds(loadEndTime - spawnEffectRegenStartTime);
        }

        // Local requests already played the effect and spent in RequestRegenMonster, so only
        // replays and remote enemy commands do it here.
        if (IngPlayingReplay || (!isAlly && IsNetworkMode))
        {
            if (spawnPointManager.CanRespawn(needSpawnPoint, loadEndTime) == false)
            {
                Debug.LogError(string.Format("spawnPointManager.CanRespawn(needSpawnPoint) == false: curPoint{0}, need Point {1}, time = {2}\n", spawnPointManager.GetPoint(loadEndTime), needSpawnPoint, loadEndTime) + spawnPointManager.DebugTimeInfo(loadEndTime));
            }
            GameObject regenEffect = LimitPool.instance.Spawn(BundleManager.Load("SpawnEffectPre", typeof(GameObject)) as GameObject);
            regenEffect.transform.position = spawnPosition;
            if (!isAlly && IsNetworkMode)
            {
                spawnPointManager.UsePoint(needSpawnPoint);
            }
        }

        string prefabName = regenMonster.GuardianName;

        GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
        if (!monsters.ContainsKey(guardianID))
        {
            monsters[guardianID] = 0;
        }
        // A count of 0 is logged and yields an empty array, so no units appear.
        if (monsterAttribute.RoyalRegenCount == 0)
        {
            Debug.LogError("monsterAttribute.RoyalRegenCount == 0:" + monsterAttribute.Name + ", " + monsterAttribute.GuardianName + ", " + monsterAttribute.Id + ", " + monsterAttribute.guardianId);
        }
        MonsterFSM[] regenMonsters = new MonsterFSM[monsterAttribute.RoyalRegenCount];

        List<Renderer> renderers = new List<Renderer>(regenMonsters.Length);
        for (int i = 0; i < monsterAttribute.RoyalRegenCount; ++i)
        {
            // Every copy is loaded at the same spawn point.
            GameObject monsterType = MonsterList.LoadResource(prefabName, spawnPosition) as GameObject;
            Debug.Log(prefabName + "::" + monsterType.transform.position, monsterType.transform);

            if (isAlly)
            {
                monsterType.tag = TagKind.MyGuardian;
            }

            MonsterFSM goblinFSM = monsterType.GetComponent<MonsterFSM>();
            // Copies take consecutive network IDs starting from the packet's networkID; e.g. 40
            // with three copies gives 40, 41 and 42.
            goblinFSM.NetworkID = networkID + i;
            regenMonsters[i] = goblinFSM;
            goblinFSM.monsterID = regenMonster.Id;
            goblinFSM.GuardianID = guardianID;
            goblinFSM.GuardianLevel = guardianLevel;
            goblinFSM.guardianSkillLevel = guardianSkillLevel;
            goblinFSM.isAlly = isAlly;
            goblinFSM.guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
            if (regenMonster.RoyalScale != 1)
            {
                // Scale is applied only when it differs from 1.
                goblinFSM.SetScale(regenMonster.RoyalScale);
            }
            if (regenMonster.RoyalMonsterType == RoyalMonsterType.NotUseActiveSkill)
            {
                // Cards of type NotUseActiveSkill get both active-skill animation clips cleared.
                goblinFSM.activeSkill.animationClip = goblinFSM.enemyActiveSkill.animationClip = null;
            }
            NGUITools.SetLayer(goblinFSM.gameObject, LayerMask.NameToLayer("Default"));
            renderers.AddRange(goblinFSM.GetComponentsInChildren<Renderer>());

            // The HP background sprites are switched off for every copy.
            UISprite[] spriteBuffs = goblinFSM.hitPointMeshBG;
            foreach (UISprite spBuff in spriteBuffs)
            {
                spBuff.enabled = false;
            }
        }



        WaitingActiveGuardian createGuardian = new WaitingActiveGuardian(isAlly, loadEndTime, needSpawnPoint, regenMonsters, renderers);
        WaitingActiveGuardians.Add(createGuardian);
        // Disabled right away, so the units neither act nor render before the apply time.
        SetActiveGuardian(createGuardian, false);
    }


    /// <summary>
    /// Runs both timed queues against one clock sample per physics step: due spawns are enabled
    /// first, then due deferred kills run. Finished entries are gathered in the remove lists and
    /// taken out after each pass, so the index loops never see the list change.
    /// </summary>
    void FixedUpdate()
    {
        float playTimePlusWaitTime = GetPlayTimePlusWaitTime();
        for (int i = 0; i < WaitingActiveGuardians.Count; i++)
        {
            WaitingActiveGuardian item = WaitingActiveGuardians[i];
            if (playTimePlusWaitTime >= item.loadEndTime)
            {
                SetActiveGuardian(item, true);
                removeWaitingActiveGuardians.Add(item);
            }
        }
        if (removeWaitingActiveGuardians.Count > 0)
        {
            for (int i = 0; i < removeWaitingActiveGuardians.Count; i++)
            {
                WaitingActiveGuardians.Remove(removeWaitingActiveGuardians[i]);
            }
            removeWaitingActiveGuardians.Clear();
        }

        for (int i = 0; i < waitingFunctions.Count; i++)
        {
            WaitingFunction item = waitingFunctions[i];
            if (playTimePlusWaitTime >= item.loadEndTime)
            {
                item.fn();
                removeWaitingFunctions.Add(item);
            }
        }
        if (removeWaitingFunctions.Count > 0)
        {
            for (int i = 0; i < removeWaitingFunctions.Count; i++)
            {
                waitingFunctions.Remove(removeWaitingFunctions[i]);
            }
            removeWaitingFunctions.Clear();
        }
    }

    /// <summary>
    /// Turns a spawn's MonsterFSM components and all their renderers on or off together. On
    /// activation during a replay the side's gauge is charged here, because replays never pass
    /// through RequestRegenMonster.
    /// </summary>
    private void SetActiveGuardian(WaitingActiveGuardian item, bool state)
    {
        if (state)
        {
            SpawnPointManager spawnPointManager = item.isAlly ? rightSp : leftSp;
            if (IngPlayingReplay)
            {
                spawnPointManager.UsePoint(item.needSpawnPoint);
            }
        }
        for (int i = 0; i < item.regenMonsters.Length; i++)
        {
            item.regenMonsters[i].enabled = state;
        }
        for (int c = 0; c < item.renderers.Count; c++)
        {
            item.renderers[c].enabled = state;
        }
    }

    /// <summary>
    /// Countdown seconds before the fight. Play time counts from the start message and includes
    /// this wait.
    /// </summary>
    public int countdownTime = 5;

    /// <summary>
    /// Play time since the countdown ended; e.g. a clock reading of 12.0 gives 7.0.
    /// </summary>
    public float GetPlayTime()
    {
        return GetPlayTimePlusWaitTime() - countdownTime;
    }

    /// <summary>
    /// Seconds since the start message on the server-adjusted clock, plus testOffsetTime. Example:
    /// 10 s after serverGameStartTime gives 10.0, and the countdown ends at 5.0.
    /// </summary>
    public float GetPlayTimePlusWaitTime()
    {
        TimeSpan playTimeSpan = GetCurrentRealDateTime() - serverGameStartTime;
        if (testOffsetTime != 0)
        {
            // TimeSpan takes milliseconds as an int, so offsets finer than 1 ms are dropped; e.g.
            // 0.2505 s becomes 250 ms.
            TimeSpan offsetSpan = new TimeSpan(0, 0, 0, 0, (int)(testOffsetTime * 1000));
            playTimeSpan = playTimeSpan.Add(offsetSpan);
        }
        return (float)playTimeSpan.TotalMilliseconds * 0.001f;
    }

    /// <summary>
    /// Only records the result; OnGUI draws it once viewGui is back on.
    /// </summary>
    public void EndGame(bool winnerIsAttacker)
    {
        gameResult = winnerIsAttacker ? GameResult.AttererWin : GameResult.DefenderWin;
    }

    /// <summary>
    /// Debug IMGUI readout: each side's gauge speed and deck star total, then each guardian's
    /// damage per elapsed whole second, highest first. Sort works on the deck lists themselves, so
    /// their order stays changed until ShowGuardianUI sorts by index again.
    /// </summary>
    void ShowDPS(ref TimeSpan elapsedTime)
    {
        // Whole seconds only; e.g. 12.9 s counts as 12.
        int elapsedSeconds = (int)new TimeSpan(elapsedTime.Ticks).TotalSeconds;
        float myLabelX = Screen.width * 0.5f + 20;
        float enemyLabelX = 20;
        float myLabelY = 50;
        float enemyLabelY = 50;
        int mySumGrade = 0;
        int enemySumGrade = 0;
        myGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x)
        {
            mySumGrade += GlobalData.GetGuardianAttributeByGuardianID(x.guardianID).StarGrade;
        });
        enemyGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x)
        {
            enemySumGrade += GlobalData.GetGuardianAttributeByGuardianID(x.guardianID).StarGrade;
        });

        myLabelY += 20;
        GUI.Label(new Rect(myLabelX, myLabelY, 500, 1000), string.Format("My RegenSpeed : {0}, AllGrade{1}", rightSp.spSpeed, mySumGrade));
        enemyLabelY += 20;
        GUI.Label(new Rect(enemyLabelX, enemyLabelY, 500, 1000), string.Format("Enemy RegenSpeed : {0}, AllGrade{1}", leftSp.spSpeed, enemySumGrade));

        List<Client.MatchGuardianInfo> guardians = myGuardianInfos;
        guardians.ForEach(delegate (Client.MatchGuardianInfo x)
        {
            // Every local deck guardian gets a key first, so a guardian that never hit reads 0.
            if (!myGuardiansSumAttack.ContainsKey(x.guardianID))
            {
                myGuardiansSumAttack[x.guardianID] = 0;
            }
        });
        guardians.Sort(delegate (Client.MatchGuardianInfo x1, Client.MatchGuardianInfo x2)
        {
            if (!myGuardiansSumAttack.ContainsKey(x1.guardianID))
            {
                return 0;
            }
            return myGuardiansSumAttack[x1.guardianID].CompareTo(myGuardiansSumAttack[x2.guardianID]) * -1;
        });
        for (int i = 0; i < guardians.Count; i++)
        {
            GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardians[i].guardianID);
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardians[i].guardianID);
            float dps = myGuardiansSumAttack.ContainsKey(monsterAttribute.guardianId) ? myGuardiansSumAttack[monsterAttribute.guardianId] / elapsedSeconds : 0;
            dps = Math.Max(dps, 0);
            myLabelY += 20;
            GUI.Label(new Rect(myLabelX, myLabelY, 200, 300), string.Format("{0}({1}), {2:0.00}", monsterAttribute.Name, guardianAttribute.StarGrade, dps));
        }

        guardians = enemyGuardianInfos;
        guardians.Sort(delegate (Client.MatchGuardianInfo x1, Client.MatchGuardianInfo x2)
        {
            if (!enemyGuardiansSumAttack.ContainsKey(x1.guardianID))
            {
                return 0;
            }
            return enemyGuardiansSumAttack[x1.guardianID].CompareTo(enemyGuardiansSumAttack[x2.guardianID]) * -1;
        });
        for (int i = 0; i < guardians.Count; i++)
        {
            GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardians[i].guardianID);
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardians[i].guardianID);
            float dps = enemyGuardiansSumAttack.ContainsKey(monsterAttribute.guardianId) ? enemyGuardiansSumAttack[monsterAttribute.guardianId] / elapsedSeconds : 0;
            dps = Math.Max(dps, 0);
            enemyLabelY += 20;
            GUI.Label(new Rect(enemyLabelX, enemyLabelY, 200, 300), string.Format("{0}({1}), {2:0.00}", monsterAttribute.Name, guardianAttribute.StarGrade, dps));
        }
    }
    #endregion
    #region input, camera

    public float timeModeChange = 10f;
    public float amountModeChangeAddSpSpeed = 5f;
    /// <summary>
    /// Once a match has started in this scene, a new start reloads the level with a one-shot
    /// GHGlobal flag, which Start handles.
    /// </summary>
    bool isGameStarted = false;
    public TouchAndZoom touchAndZoom;
    public float enemyWaitRandom = 3f;
    /// <summary>
    /// Real time of the last accepted network or replay request. A second press within 1 s is
    /// ignored.
    /// </summary>
    float lastReqestLoginTime = 0;

    /// <summary>
    /// Mode buttons for network play, solo play on either side, and replay. Network and replay
    /// accept at most one request per second, and network also ignores the first second after
    /// startup. Network and replay reset shared state through InitCommonRoyal here, while solo play
    /// does it in StartSinglePlay. Each path either starts directly or reloads the scene with a
    /// GHGlobal flag when a match has already run.
    /// </summary>
    void GameModeGUI()
    {
        GUILayout.Label(string.Empty);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("네트워크 플레이", new GUILayoutOption[] { 
            GUILayout.MinHeight(guiMinHeight)
        }))
        {
            print("네트워크 플레이 시작");
            // The menu is hidden before the throttle checks, so a rejected press still hides it.
            viewGui = false;
            if (Time.realtimeSinceStartup < 1)
            {
                return;
            }
            if (lastReqestLoginTime + 1f > Time.realtimeSinceStartup)
            {
                print("1초이내 메시지 요청 거절");
                return;
            }
            lastReqestLoginTime = Time.realtimeSinceStartup;
            InitCommonRoyal();
            IngPlayingReplay = false;
            gameMode = GameMode.Network;
            if (isGameStarted)
            {
                GHGlobal.AutoPlayRoyalNetwork = true;
                Application.LoadLevelAsync(Application.loadedLevelName);
            }
            else
            {
                isGameStarted = true;
                StartCoroutine(InitSocket());
            }
        }
        if (GUILayout.Button("솔로플레이\n오른쪽 지형", new GUILayoutOption[] { 
            GUILayout.MinHeight(guiMinHeight)
        }))
        {
            print("솔로플레이\n오른쪽 지형");
            BeginSoloPlay(RegenDirection.RightRide);
        }
        if (GUILayout.Button("솔로플레이\n왼쪽 지형", new GUILayoutOption[] { 
            GUILayout.MinHeight(guiMinHeight)
        }))
        {
            print("솔로플레이\n왼쪽 지형");
            BeginSoloPlay(RegenDirection.LeftSide);
            return;
        }
        GUILayout.EndHorizontal();
        GUILayout.Label(string.Empty);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("리플레이", new GUILayoutOption[] { 
            GUILayout.MinHeight(guiMinHeight)
        }))
        {
            if (lastReqestLoginTime + 1f > Time.realtimeSinceStartup)
            {
                print("1초이내 메시지 요청 거절");
                return;
            }
            lastReqestLoginTime = Time.realtimeSinceStartup;
            print("리플레이");
            InitCommonRoyal();

            // A replay already in memory is used; otherwise the saved one is loaded. A saved
            // replay with no spawns loads as none.
            if (lastGameMessages.gameInfo == null)
            {
                LoadSavedReplay();
            }
            if (lastGameMessages.gameInfo == null)
            {
                print("저장된 리플레이가 없습니다.");
                return;
            }
            else
            {
                GHGlobal.AutoPlayRoyalReplay = true;
                Application.LoadLevelAsync(Application.loadedLevelName);
            }
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The side is stored in the static s_regenDirection, so it survives the reload; in a fresh
    /// scene solo play starts at once.
    /// </summary>
    private void BeginSoloPlay(RegenDirection _regenDirection)
    {
        s_regenDirection = _regenDirection;
        if (isGameStarted)
        {
            GHGlobal.AutoPlayRoyalSingle = true;
            Application.LoadLevelAsync(Application.loadedLevelName);
        }
        else
        {
            StartSinglePlay();
        }
    }
    /// <summary>
    /// Shared reset before any mode. It turns the fight off, sets the frame rate from Frame, and
    /// clears the server clock offset, so play time runs on the local clock until a login result
    /// arrives.
    /// </summary>
    void InitCommonRoyal()
    {
        GHStage.IsFight = false;
        Application.targetFrameRate = Frame;
        battleServerOffsetTimeTicks = 0;
    }

    /// <summary>
    /// Level for generated deck entries, and also the skill level when max skill is not requested.
    /// </summary>
    const int defaultGuardianLevel = 1;
    public int currentGrade = 1;
    /// <summary>
    /// Picker catalogue mapping star grades 1 to 6 to spawnable final-grade monsters. OnGUI builds
    /// it once through InitGuardianListBook.
    /// </summary>
    public Dictionary<int, List<GlobalData.MonsterAttribute>> allGuardians = new Dictionary<int, List<GlobalData.MonsterAttribute>>();
    public int widthCount = 6;
    /// <summary>
    /// Fills grade buckets 1 to 6 with monster attributes that have a nonzero RoyalRegenCount and
    /// are at their final grade. An entry whose MaxGrade exceeds its StarGrade is skipped, and
    /// grades outside 1 to 6 are only printed.
    /// </summary>
    void InitGuardianListBook()
    {
        for (int i = 1; i <= 6; i++)
        {
            int key = i;
            allGuardians[key] = new List<GlobalData.MonsterAttribute>();
        }

        for (int i = 0; i < GlobalData.instance.monsterAttributes.Length; i++)
        {
            GlobalData.MonsterAttribute item = GlobalData.instance.monsterAttributes[i];
            if (item.RoyalRegenCount == 0)
            {
                continue;
            }
            GlobalData.GuardianAttribute grade = GlobalData.GetGuardianAttributeByMonsterID(item.Id);
            int maxGrade = grade.MaxGrade;
            if (maxGrade > grade.StarGrade)
            {
                continue;
            }
            if (!allGuardians.ContainsKey(grade.StarGrade))
            {
                print(grade.StarGrade);
            }
            else
            {
                allGuardians[grade.StarGrade].Add(item);
            }
        }
    }

    /// <summary>
    /// PlayerPrefs key that includes Application.dataPath, so installs at different paths keep
    /// separate replays.
    /// </summary>
    public static string RoyalReplayKey
    {
        get { return string.Format("{0}::RoyalReplay", Application.dataPath); }
    }

    /// <summary>
    /// One recorded match: the start message and every spawn command in arrival order. Save writes
    /// the start bytes and then the list through TG into a single string pref. Load reads them back
    /// in the same order, and a record with no spawns loads with gameInfo null, which means no
    /// replay.
    /// </summary>
    private class RoyalReplay
    {
        public NotifyRoyalGameStart gameInfo = null;
        public List<RequestRoyalRegenMonster> spawnInfo = new List<RequestRoyalRegenMonster>();
        public void Save()
        {
            MemoryStream ms = new MemoryStream();
            TG.AddMemoryStream(ms, gameInfo.ToByte());
            TG.AddMemoryStream(ms, spawnInfo);
            PlayerPrefs.SetString(RoyalReplayKey, MyExtensions.ToByteString(ms.ToArray()));
        }

        public void Load()
        {
            byte[] loadData = MyExtensions.ToByte(PlayerPrefs.GetString(RoyalReplayKey));
            int bytePos = 0;
            gameInfo = new NotifyRoyalGameStart();
            gameInfo.ByteToClass(loadData, ref bytePos);
            spawnInfo = TG.ByteToList<RequestRoyalRegenMonster>(loadData, ref bytePos);
            if (spawnInfo.Count == 0)
            {
                gameInfo = null;
            }
        }
    }

    RoyalReplay lastGameMessages = new RoyalReplay();

    /// <summary>
    /// Closes the socket and stops coroutines. It then saves the match just played if it has a
    /// start message and at least one spawn and was not itself a replay. It also undoes the
    /// enemy-row shift made in ResourceLoadCo.
    /// </summary>
    void OnDisable()
    {
        CloseAllSocket();
        StopAllCoroutines();
        if (lastGameMessages.gameInfo != null && lastGameMessages.spawnInfo.Count > 0 && !IngPlayingReplay)
        {
            lastGameMessages.Save();
        }
        if (GHGlobal.DevOption.ContainsKey(DevOptionType.ShowRoyalEnemyDeck)
            && !GHGlobal.DevOption[DevOptionType.ShowRoyalEnemyDeck]
            && nextEnemyUnitIcon != null)
        {
            if (nextEnemyUnitIcon.transform.localPosition.x < 0)
            {
                for (int i = 0; i < MaxIconCount; i++)
                {
                    enemyIcons[i].transform.Translate(2, 0, 0, Space.World);
                }
                nextEnemyUnitIcon.transform.Translate(2, 0, 0, Space.World);
            }
        }
    }

    /// <summary>
    /// Plays back the saved match once loading ends. Feeding the start message makes
    /// NetworkRoyalStartCo reset the clock, so play time restarts at about 0. Each spawn is fed
    /// once play time reaches its apply time minus 1 minus the play time sampled when that item
    /// begins; e.g. a first item sampled at 0 with apply time 31.0 is fed at 30.0.
    /// </summary>
    IEnumerator StartLastGameReplayCo()
    {
        while (!isResoruceLoadEnd)
        {
            yield return null;
        }

        OnReceive(null, lastGameMessages.gameInfo.ToByte());

        for (int i = 0; i < lastGameMessages.spawnInfo.Count; i++)
        {
            RequestRoyalRegenMonster spawnInfo = lastGameMessages.spawnInfo[i];
            float waitTime = GetPlayTimePlusWaitTime();
            float sumWait = spawnInfo.commandApplyTime - waitTime - 1;
            while (sumWait > GetPlayTimePlusWaitTime())
            {
                yield return null;
            }
            OnReceive(null, spawnInfo.ToByte());
        }
        Debug.LogWarning("리플레이 재생끝");
    }

    void LoadSavedReplay()
    {
        lastGameMessages.Load();
    }

    /// <summary>
    /// Starts solo play from a start message built locally. The start time is local now, since the
    /// offset was just cleared. Both user slots carry their deck and the local UID, and the
    /// opponent's slot gets UID + 1. RightRide puts the opponent in slot 2 and LeftSide in slot 1,
    /// so NetworkRoyalStartCo finds the local UID in the slot that matches the chosen side. The
    /// message then runs through OnReceive like a network one.
    /// </summary>
    private void StartSinglePlay()
    {
        InitCommonRoyal();
        viewGui = false;
        isGameStarted = true;
        gameMode = GameMode.Single;
        NotifyRoyalGameStart gameStart = new NotifyRoyalGameStart();
        gameStart.startTime = DateTime.Now.Ticks;
        SetMatchUserInfo(gameStart.matchUserInfo1, myGuardianInfos);
        SetMatchUserInfo(gameStart.matchUserInfo2, enemyGuardianInfos);
        if (s_regenDirection == RegenDirection.RightRide)
        {
            gameStart.matchUserInfo2.llUid = GetID() + 1;
        }
        else
        {
            gameStart.matchUserInfo1.llUid = GetID() + 1;
        }
        gameMode = GameMode.Single;
        OnReceive(null, gameStart.ToByte());
    }
    /// <summary>
    /// Plays the saved match. Replay mode blocks taps, outgoing messages and re-recording, and
    /// StartLastGameReplayCo feeds the messages.
    /// </summary>
    private void StartReplay()
    {
        viewGui = false;
        IngPlayingReplay = true;
        gameMode = GameMode.Single;
        lastGameMessages.Load();
        StartCoroutine(StartLastGameReplayCo());
    }
    #endregion
    #region monster structure

    private GameResult gameResult = GameResult.None;

    /// <summary>
    /// Adds damage only for monster attackers, and only to guardian keys already registered for
    /// that side. Tower damage and null attackers are ignored.
    /// </summary>
    internal void GatherDamageInfo(Attackable attacker, float damage)
    {
        if (attacker == null)
        {
            return;
        }
        if (attacker.GetAttackableType() == Attackable.AttackableType.MonsterFSM)
        {
            MonsterFSM monster = attacker.GetMyMonsterFSM();
            if (monster.isAlly)
            {
                if (myGuardiansSumAttack.ContainsKey(monster.guardianID))
                {
                    myGuardiansSumAttack[monster.guardianID] += damage;
                }
            }
            else
            {
                if (enemyGuardiansSumAttack.ContainsKey(monster.guardianID))
                {
                    enemyGuardiansSumAttack[monster.guardianID] += damage;
                }
            }
        }
    }

    /// <summary>
    /// Serializes both decks, local deck first; SetGuardianInfo reads them back in the same order.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        TG.AddMemoryStream(ms, myGuardianInfos);
        TG.AddMemoryStream(ms, enemyGuardianInfos);
        return ms.ToArray();
    }

    public void SetGuardianInfo(byte[] data)
    {
        int bytePos = 0;
        myGuardianInfos = TG.ByteToList<Client.MatchGuardianInfo>(data, ref bytePos);
        enemyGuardianInfos = TG.ByteToList<Client.MatchGuardianInfo>(data, ref bytePos);
    }

    /// <summary>
    /// The gauges hold no stored value, so during a fight both are redrawn each frame from the
    /// clock. Camera input attaches once GHCameraMove exists and is polled every frame.
    /// </summary>
    void Update()
    {
        if (Application.isPlaying && GHStage.IsFight)
        {
            rightSp.RefreshPoint(rightSp.SpawnPoint);
            leftSp.RefreshPoint(leftSp.SpawnPoint);
        }
        if (GHCameraMove.instance && touchAndZoom.moveTransform == null)
        {
            touchAndZoom.Init(GHCameraMove.instance.transform);
        }
        touchAndZoom.InputCheckProcess();
    }
    #endregion
    #region battleserver
    /// <summary>
    /// Battle-server connection; it stays null until InitSocket runs.
    /// </summary>
    public SocketClient socket = null;
    /// <summary>
    /// Opens the battle-server connection after loading. It first waits up to 2 real seconds for
    /// the frame rate to settle, counting frames shorter than 1.1 times the target frame time (45.8
    /// ms at 24 fps), and proceeds once more than 10 have been counted. Any old socket is closed
    /// before a new SocketClient is created with the connect, disconnect and receive callbacks.
    /// </summary>
    IEnumerator InitSocket()
    {
        ServerMessage.DisableUICamera(1f, false);
        while (!isResoruceLoadEnd)
        {
            yield return null;
        }
        const float waitTime = 2f;
        float oneFrameTime = 1f / (float)Frame;
        float minStableFrameTime;
        const int minStableSeveralFrameCount = 10; //n프레임 동안 안정적인 프레임을 유지하면 코루틴을 끝낸다.
        minStableFrameTime = oneFrameTime * 1.1f;

        float maxWaitTime = Time.realtimeSinceStartup + waitTime;
        int stableFrameCount = 0;
        while (Time.realtimeSinceStartup < maxWaitTime)
        {
            if (Time.deltaTime < minStableFrameTime)
            {
                stableFrameCount++;
            }
            if (stableFrameCount > minStableSeveralFrameCount)
            {
                break;
            }
            yield return null;
        }
        if (socket != null)
        {
            socket.Close();
        }
        socket = new SocketClient(OnConnect, OnDisconnecte, OnReceive);
        ConnectServer();
    }

    /// <summary>
    /// Connects to a fixed server endpoint; the result arrives through OnConnect or OnDisconnecte.
    /// </summary>
    private void ConnectServer()
    {
        IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse("192.168.0.3"), 1000);
        socket.BeginConnect(remoteEP, SocketDestinatiion.None);
    }

    public void CloseAllSocket()
    {
        Debug.LogWarning("소켓 연결 해제함");
        if (socket != null)
        {
            socket.Close();
        }
    }

    /// <summary>
    /// Fills a user block with the device name, the local UID and one deploy slot per deck entry.
    /// The slot array holds 8 entries, so a longer deck does not fit.
    /// </summary>
    void SetMatchUserInfo(MATCH_USER_INFO_2 matchUserInfo, List<Client.MatchGuardianInfo> _myGuardianInfos)
    {
        matchUserInfo.strNickName = SystemInfo.deviceName;
        matchUserInfo.llUid = GetID();
        for (int i = 0; i < _myGuardianInfos.Count; i++)
        {
            Client.MatchGuardianInfo rInfo1 = _myGuardianInfos[i];
            matchUserInfo.aGuardianDeploy[i].cid = rInfo1.guardianID;
            matchUserInfo.aGuardianDeploy[i].nLev = rInfo1.lev;
            matchUserInfo.aGuardianDeploy[i].nSkillLev = rInfo1.skillLev;
            matchUserInfo.aGuardianDeploy[i].nAwakeLev = rInfo1.awakeLev;
        }
    }

    /// <summary>
    /// Reports a unit's death stamped with the current play time, so the receiver can defer the
    /// kill to the same moment. SendMessage drops the report in single mode and replays.
    /// </summary>
    internal void SendDieInfo(short dieMonsterEid, short killerEid)
    {
        RequestRoyalDieInfo pk = new RequestRoyalDieInfo();
        pk.dieTime = DominateMode.instance.GetPlayTimePlusWaitTime();
        pk.killedEid = dieMonsterEid;
        pk.killerEid = killerEid;
        SendMessage(pk);
    }

    /// <summary>
    /// Registered as the socket's connect callback. Building and sending the login is queued on
    /// GHGlobal's main-thread list, and the login carries the local UID and deck.
    /// </summary>
    void OnConnect(SocketAsyncEventArgs ar, ConnectState connectState)
    {
        Debug.LogWarning("연결됨");
        GHGlobal.instance.mainThreadExcuteNetworkFn.Add(delegate ()
        {
            RequestRoyalLoginData loginData = new RequestRoyalLoginData();
            loginData.userUID = GetID();
            SetMatchUserInfo(loginData.matchUserInfo, myGuardianInfos);
            SendMessage(loginData);
        });
    }

    /// <summary>
    /// Outgoing messages are dropped in single mode and replays, so solo play and replays work
    /// without a socket.
    /// </summary>
    void SendMessage(SMESSAGE_HEAD msg)
    {
        if (IngPlayingReplay || gameMode == GameMode.Single)
        {
            return;
        }
        socket.Send(msg);
    }

    void OnDisconnecte(SocketAsyncEventArgs e)
    {
        if (e != null)
        {
            Debug.LogWarning(string.Format("OnDisconnectedChat e.SocketError:{0}", e.SocketError));
        }
    }

    #region define Class
    /// <summary>
    /// Player block inside the login and start messages. Wire order: nickname as a fixed
    /// 33-character Unicode field, UID as 8 bytes, eight deploy entries, then the seed. ToByte
    /// writes exactly the order ByteToClass reads, so the two must change together.
    /// </summary>
    public class MATCH_USER_INFO_2
    {
        public string strNickName;
        public long llUid;
        public int seed;
        public GUARDIAN.DEPLOY[] aGuardianDeploy = new GUARDIAN.DEPLOY[8];
        public MATCH_USER_INFO_2()
        {
            for (int i = 0; i < 8; i++)
            {
                aGuardianDeploy[i] = new GUARDIAN.DEPLOY(i);
            }
        }
        /// <summary>
        /// Fills the eight-entry array that the field initializer already allocated.
        /// </summary>
        public MATCH_USER_INFO_2(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
            llUid = TG.ByteToENTITY_ID(data, ref bytePosition);
            for (int i = 0; i < 8; i++)
            {
                aGuardianDeploy[i] = new GUARDIAN.DEPLOY(i);
                aGuardianDeploy[i].ByteToClass(data, ref bytePosition);
            }
            seed = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            TG.AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));
            TG.AddMemoryStream(ms, BitConverter.GetBytes(llUid));
            for (int i = 0; i < 8; i++)
            {
                // Empty slots are written as default deploy entries, so the block always holds
                // eight.
                if (aGuardianDeploy[i] == null)
                {
                    aGuardianDeploy[i] = new GUARDIAN.DEPLOY();
                }
                TG.AddMemoryStream(ms, aGuardianDeploy[i].ToByte());
            }
            TG.AddMemoryStream(ms, BitConverter.GetBytes(seed));
            return ms.ToArray();
        }
    }
    #region 로그인 메시지
    //SMESSAGE_HEAD C->S로그인 요청
    public class RequestRoyalLoginData : SMESSAGE_DOMINTE_REQUEST
    {
        /// <summary>
        /// Login request body: the shared request header followed by the player block.
        /// </summary>
        public MATCH_USER_INFO_2 matchUserInfo = new MATCH_USER_INFO_2();

        public RequestRoyalLoginData()
            : base()
        {
            command = Definition.Protocol.Request_royal_Login;
        }

        public RequestRoyalLoginData(ref byte[] data)
        {
            int pos = 0;
            ByteToClass(data, ref pos);
        }

        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            matchUserInfo.ByteToClass(data, ref bytePosition);
            return bytePosition;
        }

        protected MemoryStream GetMemoryStream()
        {
            MemoryStream ms = base.GetMemoryStream();
            TG.AddMemoryStream(ms, matchUserInfo.ToByte());
            return ms;
        }
        /// <summary>
        /// The assembled stream goes through SetLength before its bytes are returned.
        /// </summary>
        public override byte[] ToByte()
        {
            return SetLength(GetMemoryStream()).ToArray();
        }
    }
    /// <summary>
    /// Login reply carrying the server's current ticks. OnReceive turns them into the local clock
    /// offset through BattleServerLoginTime.
    /// </summary>
    public class ResultRoyalLoginData : SMESSAGE_HEAD
    {
        public long serverNowTicks = 0;
        public ResultRoyalLoginData()
            : base()
        {
            command = Definition.Protocol.Result_royal_Login;
        }

        public ResultRoyalLoginData(ref byte[] data)
        {
            int pos = 0;
            ByteToClass(data, ref pos);
        }
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            serverNowTicks = TG.ByteToInt64(data, ref bytePosition);
            return bytePosition;
        }
        protected MemoryStream GetMemoryStream()
        {
            MemoryStream ms = base.GetMemoryStream();
            TG.AddMemoryStream(ms, BitConverter.GetBytes(serverNowTicks));
            return ms;
        }
    }
    #endregion
    #region 게임 시작
    /// <summary>
    /// Match start: the start ticks, then both player blocks. In NetworkRoyalStartCo, the slot
    /// whose UID matches GetID decides the local side.
    /// </summary>
    public class NotifyRoyalGameStart : SMESSAGE_HEAD
    {
        public long startTime = 0;
        public MATCH_USER_INFO_2 matchUserInfo1 = new MATCH_USER_INFO_2();
        public MATCH_USER_INFO_2 matchUserInfo2 = new MATCH_USER_INFO_2();

        public NotifyRoyalGameStart()
            : base()
        {
            command = Definition.Protocol.Notify_royal_Start;
        }

        public NotifyRoyalGameStart(ref byte[] data)
        {
            int pos = 0;
            ByteToClass(data, ref pos);
        }

        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            startTime = TG.ByteToInt64(data, ref bytePosition);
            matchUserInfo1.ByteToClass(data, ref bytePosition);
            matchUserInfo2.ByteToClass(data, ref bytePosition);
            return bytePosition;
        }

        protected MemoryStream GetMemoryStream()
        {
            MemoryStream ms = base.GetMemoryStream();
            TG.AddMemoryStream(ms, BitConverter.GetBytes(startTime));
            TG.AddMemoryStream(ms, matchUserInfo1.ToByte());
            TG.AddMemoryStream(ms, matchUserInfo2.ToByte());
            return ms;
        }
        public override byte[] ToByte()
        {
            return SetLength(GetMemoryStream()).ToArray();
        }
    }
    #endregion
    #region 몬스터 리젠 요청
    /// <summary>
    /// Spawn command, in this order: request header, x and y in tenths of a unit, hand index, base
    /// network ID, and apply time in play-time seconds. IByteConvertable lets TG write and read a
    /// list of these in the replay record.
    /// </summary>
    public class RequestRoyalRegenMonster : SMESSAGE_DOMINTE_REQUEST, IByteConvertable
    {
        public short x;
        public short y;
        public short index;
        public short networkID = 0;
        public float commandApplyTime = 0;
        public RequestRoyalRegenMonster() : base()
        {
            command = Definition.Protocol.Request_royal_RegenMonster;
        }

        public RequestRoyalRegenMonster(byte[] data)
        {
            int pos = 0;
            ByteToClass(data, ref pos);
        }

        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            x = TG.ByteToshort(data, ref bytePosition);
            y = TG.ByteToshort(data, ref bytePosition);
            index = TG.ByteToshort(data, ref bytePosition);
            networkID = TG.ByteToshort(data, ref bytePosition);
            commandApplyTime = TG.ByteTofloat(data, ref bytePosition);
            return bytePosition;
        }
        public override byte[] ToByte()
        {
            return SetLength(AddMemoryStream(null)).ToArray();
        }

        /// <summary>
        /// Appends the encoding to the given stream, or to a new one when null. The header bytes go
        /// first, and the field order must match ByteToClass.
        /// </summary>
        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null)
            {
                s = new MemoryStream();
            }
            TG.AddMemoryStream(s, base.GetMemoryStream().ToArray());
            TG.AddMemoryStream(s, BitConverter.GetBytes(x));
            TG.AddMemoryStream(s, BitConverter.GetBytes(y));
            TG.AddMemoryStream(s, BitConverter.GetBytes(index));
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkID));
            TG.AddMemoryStream(s, BitConverter.GetBytes(commandApplyTime));
            return s;
        }
    }
    #endregion
    #region 몬스터 사망
    /// <summary>
    /// Death report: header, then the killed and killer IDs and the death time. AddMemoryStream
    /// writes them in the same order ByteToClass reads them.
    /// </summary>
    public class RequestRoyalDieInfo : SMESSAGE_DOMINTE_REQUEST, IByteConvertable
    {
        public float dieTime;
        public short killedEid;
        public short killerEid;

        public RequestRoyalDieInfo()
            : base()
        {
            command = Definition.Protocol.Request_royal_DieInfo;
        }

        public RequestRoyalDieInfo(byte[] data)
        {
            int pos = 0;
            ByteToClass(data, ref pos);
        }
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            killedEid = TG.ByteToshort(data, ref bytePosition);
            killerEid = TG.ByteToshort(data, ref bytePosition);
            dieTime = TG.ByteTofloat(data, ref bytePosition);
            return bytePosition;
        }
        public override byte[] ToByte()
        {
            return SetLength(AddMemoryStream(null)).ToArray();
        }

        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null)
            {
                s = new MemoryStream();
            }
            TG.AddMemoryStream(s, base.GetMemoryStream().ToArray());
            TG.AddMemoryStream(s, BitConverter.GetBytes(killedEid));
            TG.AddMemoryStream(s, BitConverter.GetBytes(killerEid));
            TG.AddMemoryStream(s, BitConverter.GetBytes(dieTime));
            return s;
        }
    }
    #endregion
    #endregion


    /// <summary>
    /// Write-only: stores the gap between the given ticks and local now. Example: a server 2 s
    /// ahead gives +2 s, so GetCurrentRealTimeTicks reads server time. Passing the match start
    /// ticks, as replays do, makes play time 0 at that moment.
    /// </summary>
    public long BattleServerLoginTime
    {
        set { battleServerOffsetTimeTicks = (new DateTime(value) - DateTime.Now).Ticks; }
    }

    #region singleplay network
    /// <summary>
    /// Local ticks plus the stored server offset.
    /// </summary>
    public static long GetCurrentRealTimeTicks()
    {
        return DateTime.Now.Ticks + battleServerOffsetTimeTicks;
    }
    public static DateTime GetCurrentRealDateTime()
    {
        return new DateTime(GetCurrentRealTimeTicks());
    }
    /// <summary>
    /// Player blocks of the current match, assigned by slot from the start message. GetAttackTower
    /// and TowerInit compare their UIDs.
    /// </summary>
    MATCH_USER_INFO_2 enemyInfo;
    MATCH_USER_INFO_2 myInfo;

    /// <summary>
    /// Defaults to Single, the enum's first value.
    /// </summary>
    GameMode gameMode;

    bool IsNetworkMode
    {
        get { return gameMode == GameMode.Network; }
    }

    bool m_ingPlayingReplay = false;
    bool IngPlayingReplay
    {
        get { return m_ingPlayingReplay; }
        set { m_ingPlayingReplay = value; }
    }

    /// <summary>
    /// Decodes and dispatches every incoming message: from the socket, from solo loopback (with ar
    /// null), and from replay playback. The header is parsed first to read the command, then the
    /// full type is parsed again from the same bytes. Start and spawn messages are recorded for the
    /// replay unless a replay is playing.
    /// </summary>
    void OnReceive(SocketAsyncEventArgs ar, byte[] rByte)
    {
        System.Net.Sockets.Socket socket = null;
        if (ar != null)
        {
            // The socket is read only for the debug log.
            socket = ((SocketMessage)ar.UserToken).socket;
        }
        SMESSAGE_HEAD Msg = new SMESSAGE_HEAD(ref rByte);
        if (GHGlobal.ShowDebugLog)
        {
            print(string.Format("OnReceiveFn {0}, {1}", Msg.command, socket));
        }
        switch (Msg.command)
        {
            case Definition.Protocol.Result_royal_Login:
                ResultRoyalLoginData result_Royal_Login = new ResultRoyalLoginData(ref rByte);
                BattleServerLoginTime = result_Royal_Login.serverNowTicks;
                break;
            case Definition.Protocol.Notify_royal_Start:
                NotifyRoyalGameStart NRGS = new NotifyRoyalGameStart(ref rByte);
                if (!IngPlayingReplay)
                {
                    lastGameMessages.gameInfo = NRGS;
                    lastGameMessages.spawnInfo.Clear();
                }
                StartCoroutine(NetworkRoyalStartCo(NRGS));
                break;
            case Definition.Protocol.Request_royal_RegenMonster:
                RequestRoyalRegenMonster RSMS = new RequestRoyalRegenMonster(rByte);
                if (!IngPlayingReplay)
                {
                    lastGameMessages.spawnInfo.Add(RSMS);
                }
                int monsterSelectIndex = RSMS.index;
                // The side comes from the sender UID: the local UID means the local hand, and any
                // other UID the enemy hand.
                bool isAlly = RSMS.userUID == GetID();
                short x = RSMS.x;
                short y = RSMS.y;
                ShortVector2 regenPos = new ShortVector2(x, y);

                if (GHGlobal.ShowDebugLog)
                {
                    print(string.Format("{0}, {1}에 {2}를 리젠시키자", regenPos.X, regenPos.Z, RSMS.index));
                }
                
                List<MatchAttackMonster> monsters = isAlly ? myIcons : enemyIcons;
                // An index outside the hand is logged and the command is dropped.
                if (monsterSelectIndex < 0 || monsterSelectIndex >= monsters.Count)
                {
                    Debug.LogWarning(string.Format("Invalid regen index {0}, icon count {1}", monsterSelectIndex, monsters.Count));
                    break;
                }
                int regenGuardianID = monsters[monsterSelectIndex].attackGuardianID;
                int regenGuardianLevel = monsters[monsterSelectIndex].attackGuardianLevel;
                int regenGuardianSkillLevel = monsters[monsterSelectIndex].attackGuardianSkillLevel;
                if (regenGuardianID < 0 || regenGuardianLevel < 0)
                {
                    Debug.LogError(string.Format("Invalid Value: regenGuardianID {0}, regenGuardianLevel {1}, regenGuardianSkillLevel {2}", regenGuardianID, regenGuardianLevel, regenGuardianSkillLevel));
                }
                if (isAlly)
                {
                    monsters[monsterSelectIndex].SetIconEmpty();
                }
                float loadEndTime = RSMS.commandApplyTime;
                StartCoroutine(ReceiveRegenMonster(regenPos, isAlly, monsterSelectIndex, loadEndTime, RSMS.networkID));
                // Flight time for the next card is the apply time plus 0.5 s minus now; e.g. apply
                // time 31.0 received at 30.0 gives 1.5 s.
                float delay = (RSMS.commandApplyTime + 0.5f) - GetPlayTimePlusWaitTime();
                SetNextMonsterIcon(monsterSelectIndex, delay, isAlly);
                break;
            // Applies a kill reported by the other player, except during replays. A unit or tower
            // that is still alive is killed at the reported time: at once if that time has passed,
            // otherwise through waitingFunctions, which FixedUpdate runs when play time reaches
            // it.
            case Definition.Protocol.Request_royal_DieInfo:
                RequestRoyalDieInfo dieInfo = new RequestRoyalDieInfo(rByte);
                if (!IngPlayingReplay && dieInfo.userUID != GetID()) //다른 사람이 요청
                {
                    if (MonsterFSM.NetworkMonsters.ContainsKey(dieInfo.killedEid))
                    {
                        MonsterFSM dieMonster = MonsterFSM.NetworkMonsters[dieInfo.killedEid];
                        if (dieMonster.IsDie() == false)
                        {
                            float playTimePlusWaitTime = GetPlayTimePlusWaitTime();
                            if (dieInfo.dieTime > playTimePlusWaitTime)
                            {
                                waitingFunctions.Add(new WaitingFunction(dieInfo.dieTime, delegate ()
                                {
                                    dieMonster.KillByLogic();
                                }));
                            }
                            else
                            {
                                dieMonster.KillByLogic();
                            }
                        }
                    }
                    // IDs below 10 are treated as towers; TowerInit hands out 1 to 3 and 5 to 7.
                    if (dieInfo.killedEid < 10)
                    {
                        AttackTower destroyTower = GetAttackTower(dieInfo.killedEid);
                        if (destroyTower.state != Attackable.State.Die)
                        {
                            float playTimePlusWaitTime = GetPlayTimePlusWaitTime();
                            if (dieInfo.dieTime > playTimePlusWaitTime)
                            {
                                waitingFunctions.Add(new WaitingFunction(dieInfo.dieTime, delegate ()
                                {
                                    destroyTower.KillByLogic();
                                }));
                            }
                            else
                            {
                                destroyTower.KillByLogic();
                            }
                        }
                    }
                }
                break;
            default:
                print(string.Format("Error! Not Implement Message {0}", Msg.command));
                break;
        }
    }

    /// <summary>
    /// Maps a tower network ID back to a tower using the same rule as TowerInit. enemyIsBigNetwork
    /// makes both clients give IDs 1 to 3 to the towers of the player with the smaller UID, and 5
    /// to 7 to the other player. E.g. local on RightRide with a larger enemy UID gives true, so the
    /// local right towers are 1 to 3. Any other ID returns null.
    /// </summary>
    AttackTower GetAttackTower(short towerNetworkID)
    {
        bool enemyIsBigNetwork = (enemyInfo.llUid < myInfo.llUid) == (s_regenDirection == RegenDirection.LeftSide);
        AttackTower destroyTower = null;
        if (enemyIsBigNetwork)
        {
            switch (towerNetworkID)
            {
                case 1:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightKing];
                    break;
                case 2:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightUp];
                    break;
                case 3:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightDown];
                    break;
                case 5:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftKing];
                    break;
                case 6:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftDown];
                    break;
                case 7:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftUp];
                    break;
            }
        }
        else
        {
            switch (towerNetworkID)
            {
                case 1:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftKing];
                    break;
                case 2:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftUp];
                    break;
                case 3:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.LeftDown];
                    break;
                case 5:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightKing];
                    break;
                case 6:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightDown];
                    break;
                case 7:
                    destroyTower = AttackTower.AttackTowerMap[TowerPosition.RightUp];
                    break;
            }
        }
        return destroyTower;
    }

    /// <summary>
    /// Sets up a match from its start message. It fixes the clock origin, and in replays also the
    /// clock offset, then picks the local side by slot (slot 1 plays right). It positions the
    /// camera and towers, mirrors the enemy spawn points in solo play and replays, and rebuilds
    /// both decks from the message. After loading and the stage preload it seeds the random
    /// generators, deals both hands, zeroes the damage totals, plays the hand intro and starts the
    /// countdown.
    /// </summary>
    private IEnumerator NetworkRoyalStartCo(NotifyRoyalGameStart rMsg)
    {
        serverGameStartTime = new DateTime(rMsg.startTime);
        if (IngPlayingReplay)
        {
            BattleServerLoginTime = serverGameStartTime.Ticks;
        }
        // Redraws the gauges right after the clock origin changes.
        rightSp.RefreshPoint(rightSp.SpawnPoint);
        leftSp.RefreshPoint(leftSp.SpawnPoint);
        enemyInfo = null;
        myInfo = null;
        if (rMsg.matchUserInfo1.llUid == GetID())
        {
            enemyInfo = rMsg.matchUserInfo2;
            myInfo = rMsg.matchUserInfo1;
            s_regenDirection = RegenDirection.RightRide;
        }
        else
        {
            enemyInfo = rMsg.matchUserInfo1;
            myInfo = rMsg.matchUserInfo2;
            s_regenDirection = RegenDirection.LeftSide;
        }
        CameraInit();
        TowerInit();
        if (gameMode == GameMode.Single || IngPlayingReplay)
        {
            InitEnemySpawnPosition();
        }

        // The eight deploy entries of each player block become the decks, so both lists have eight
        // entries here.
        instance.enemyGuardianInfos.Clear();
        for (int i = 0; i < enemyInfo.aGuardianDeploy.Length; i++)
        {
            GUARDIAN.DEPLOY item = enemyInfo.aGuardianDeploy[i];
            Client.MatchGuardianInfo guardianInfo = new Client.MatchGuardianInfo(item);
            enemyGuardianInfos.Add(guardianInfo);
        }
        instance.myGuardianInfos.Clear();
        for (int i = 0; i < myInfo.aGuardianDeploy.Length; i++)
        {
            GUARDIAN.DEPLOY item = myInfo.aGuardianDeploy[i];
            Client.MatchGuardianInfo guardianInfo = new Client.MatchGuardianInfo(item);
            myGuardianInfos.Add(guardianInfo);
        }
        while (!isResoruceLoadEnd)
        {
            yield return null;
        }
        if (testDelayLoadTime > 0)
        {
            yield return new WaitForSeconds(testDelayLoadTime);
        }

        // The stage is created only after resource loading; the next step waits for its preload.
        BundleManager.InstantiateObject("GHStage");

        while (!GHStage.instance.CompletePreloadResource)
        {
            yield return null;
        }

        // Seeding from the message's seeds makes each deck's draws repeat for the same seeds.
        attR = new System.Random(myInfo.seed);
        defR = new System.Random(enemyInfo.seed);
        editorAiR = new System.Random(enemyInfo.seed);

        SetRoyalDeck(true);
        SetRoyalDeck(false);
        enemyGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x1)
        {
            enemyGuardiansSumAttack[x1.guardianID] = 0;
        });
        myGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x1)
        {
            myGuardiansSumAttack[x1.guardianID] = 0;
        });
        // yield return on the started coroutine waits for the hand intro to finish before the
        // countdown begins.
        yield return StartCoroutine(StartAttackerGuardianDeck());
        StartCoroutine(StartNetworkGame(countdownTime));
    }

    /// <summary>
    /// Deals one side's opening hand. Five distinct deck indexes are drawn from that side's
    /// generator: the first four go to the hand slots and the fifth to the preview. The loop only
    /// ends once five different indexes come up, so the deck needs at least five entries.
    /// </summary>
    void SetRoyalDeck(bool isAlly)
    {
        System.Random deckRandom = isAlly ? attR : defR;
        List<MatchAttackMonster> icons = isAlly ? myIcons : enemyIcons;
        List<Client.MatchGuardianInfo> guardianInfos = isAlly ? myGuardianInfos : enemyGuardianInfos;
        MatchAttackMonster nextIcon = isAlly ? nextMyUnitIcon : nextEnemyUnitIcon;
        List<int> deckIndexes = new List<int>(5);
        while (deckIndexes.Count < 5)
        {
            int deckIndex = deckRandom.Next(0, guardianInfos.Count);
            if (!deckIndexes.Contains(deckIndex))
            {
                deckIndexes.Add(deckIndex);
            }
        }
        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].SetIcon(guardianInfos[deckIndexes[i]], isAlly, null, false);
        }
        nextIcon.SetIcon(guardianInfos[deckIndexes[4]], isAlly, null, false);
    }

    /// <summary>
    /// Mirrors the enemy spawn points: x is made positive, then negated when the local side is
    /// RightRide. Taking the absolute value first means repeated calls give the same result.
    /// </summary>
    private void InitEnemySpawnPosition()
    {
        foreach (KeyValuePair<int, EnemyGuardianSpawnPoint> iter in EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap)
        {
            Vector3 value = iter.Value.transform.position;
            value.x = Math.Abs(value.x);
            if (s_regenDirection == RegenDirection.RightRide)
            {
                value.x *= -1;
            }
            iter.Value.transform.position = value;
        }
    }

    /// <summary>
    /// Marks the three towers on the local side as allied and the other three as enemy. It then
    /// gives them the network IDs that GetAttackTower maps back.
    /// </summary>
    void TowerInit()
    {
        bool isRight = s_regenDirection == RegenDirection.RightRide;
        {
            SetTowerIsAlly(TowerPosition.RightKing, isRight);
            SetTowerIsAlly(TowerPosition.RightUp, isRight);
            SetTowerIsAlly(TowerPosition.RightDown, isRight);
            SetTowerIsAlly(TowerPosition.LeftKing, !isRight);
            SetTowerIsAlly(TowerPosition.LeftDown, !isRight);
            SetTowerIsAlly(TowerPosition.LeftUp, !isRight);
        }
        bool enemyIsBigNetwork = (enemyInfo.llUid < myInfo.llUid) == (s_regenDirection == RegenDirection.LeftSide);
        if (enemyIsBigNetwork)
        {
            SetNetworkID(TowerPosition.RightKing, 1);
            SetNetworkID(TowerPosition.RightUp, 2);
            SetNetworkID(TowerPosition.RightDown, 3);
            SetNetworkID(TowerPosition.LeftKing, 5);
            SetNetworkID(TowerPosition.LeftDown, 6);
            SetNetworkID(TowerPosition.LeftUp, 7);
        }
        else
        {
            SetNetworkID(TowerPosition.LeftKing, 1);
            SetNetworkID(TowerPosition.LeftUp, 2);
            SetNetworkID(TowerPosition.LeftDown, 3);
            SetNetworkID(TowerPosition.RightKing, 5);
            SetNetworkID(TowerPosition.RightDown, 6);
            SetNetworkID(TowerPosition.RightUp, 7);
        }
    }

    /// <summary>
    /// Places the camera at z = -35 with pitch 54 and yaw 0 on RightRide; LeftSide mirrors it to z
    /// = 35 and yaw 180. Touch input is rebound to the moved camera.
    /// </summary>
    private void CameraInit()
    {
        float cameraZValue = -35f;
        float cameraYEuler = 0;
        if (s_regenDirection == RegenDirection.LeftSide)
        {
            cameraZValue *= -1;
            cameraYEuler += 180;
        }
        Vector3 pos1 = GHCameraMove.instance.transform.position;
        pos1.z = cameraZValue;
        GHCameraMove.instance.transform.position = pos1;
        Vector3 euler1 = GHCameraMove.instance.transform.eulerAngles;
        euler1.x = 54;
        euler1.y = cameraYEuler;
        GHCameraMove.instance.transform.eulerAngles = euler1;

        touchAndZoom.Init(GHCameraMove.instance.transform);
    }

    /// <summary>
    /// Towers missing from AttackTowerMap are skipped.
    /// </summary>
    private void SetNetworkID(TowerPosition pos, int id)
    {
        if (!AttackTower.AttackTowerMap.ContainsKey(pos))
        {
            return;
        }
        AttackTower.AttackTowerMap[pos].NetworkID = id;
    }

    private void SetTowerIsAlly(TowerPosition pos, bool isAlly)
    {
        if (!AttackTower.AttackTowerMap.ContainsKey(pos))
        {
            return;
        }
        AttackTower.AttackTowerMap[pos].isAlly = isAlly;
    }

    #region enemy
    /// <summary>
    /// Intro for the local hand. Each icon flies from the preview spot to its slot, growing from
    /// 0.6 to 0.9 scale over 0.5 s, with starts 0.1 s apart and colliders off. The preview is then
    /// placed 0.5 behind the first icon in z, its position is recorded for later flights, and it is
    /// scaled to 0.7. After moveTime - interval more, the icons get their click handler one by one
    /// in 0.1 s steps.
    /// </summary>
    IEnumerator StartAttackerGuardianDeck()
    {
        Vector3 startPos = nextMyUnitIcon.transform.position;

        float moveTime = 0.5f;
        float interval = 0.1f;
        for (int i = 0; i < myIcons.Count; i++)
        {
            myIcons[i].GetComponent<Collider>().enabled = false;
            Vector3 localPos = myIcons[i].transform.localPosition;
            localPos.x = -52.03033f;
            myIcons[i].transform.localPosition = localPos;

            Vector3 originalPos = myIcons[i].transform.position;
            myIcons[i].transform.position = startPos;
            myIcons[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            TG.SetForceActiveTrue(myIcons[i].transform);
            iTween.MoveTo(myIcons[i].gameObject, originalPos, moveTime);
            iTween.ScaleTo(myIcons[i].gameObject, new Vector2(0.9f, 0.9f), moveTime);

            yield return new WaitForSeconds(interval);
        }

        {
            Vector3 localPos = nextMyUnitIcon.transform.localPosition;
            localPos.z = myIcons[0].transform.localPosition.z + 0.5f;
            nextMyUnitIcon.transform.localPosition = localPos;
            nextMyUnitIconOriginalPos = nextMyUnitIcon.transform.position;
            nextMyUnitIcon.GetComponent<Collider>().enabled = false;
            nextMyUnitIcon.RefreshMyIcon(null);
            nextMyUnitIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            nextMyUnitIcon.transform.Find("SkillOnEffect").gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(moveTime - interval);
        for (int i = 0; i < myIcons.Count; i++)
        {
            myIcons[i].RefreshMyIcon(OnClickGuaridanIcon);
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// Countdown tied to the shared clock. For each i from 0 to waitTime, the label shows waitTime
    /// - i + 1 and the coroutine waits until play time reaches i. With 5, the label reads 6 until 0
    /// s, 5 until 1 s, and so on down to 1 until 5 s; then the fight starts. Steps already past are
    /// skipped, so a late start catches up.
    /// </summary>
    IEnumerator StartNetworkGame(int waitTime)
    {
        Time.timeScale = 1;
        for (int i = 0; i <= waitTime; i++)
        {
            float needWaitTime = i - GetPlayTimePlusWaitTime();
            string str = (waitTime - i + 1) + "초후 게임 시작";
            infoText.text = str;
            if (needWaitTime > 0)
            {
                yield return new WaitForSeconds(needWaitTime);
            }
        }
        infoText.text = string.Empty;

        StartGame(waitTime);
    }

    internal bool IsIngDrag()
    {
        return touchAndZoom.IsIngDrag();
    }

    /// <summary>
    /// Starts the fight. The gauges begin accruing at play time waitTime, and the AI opponent
    /// starts only in solo play that is not a replay.
    /// </summary>
    private void StartGame(int waitTime)
    {
        print("StartGame");
        GHStage.IsFight = true;
        StagePropertie.instance.StageStart = true;
        StartRegenPointCo(waitTime);
        if (!IsNetworkMode && !IngPlayingReplay)
        {
            StartCoroutine(StartDefenceGuardianAI(enemyGuardianInfos));
        }
    }
    #endregion
    #endregion

    #region onGUI, init
    /// <summary>
    /// IMGUI entry point. When GlobalData is missing, it is searched for and initialized and Awake
    /// runs again; the picker catalogue is built once. During play nothing draws until loading
    /// ends. The timer is always drawn; the rest only while viewGui is on: a full-screen result box
    /// once the match has ended, then the menu.
    /// </summary>
    private void OnGUI()
    {
        if (GlobalData.instance == null)
        {
            GlobalData.instance = FindObjectOfType<GlobalData>();
            if (GlobalData.instance == null)
            {
                return;
            }
            GlobalData.InitVariable(GlobalData.instance, GlobalData.instance);
            Awake();
        }
        if (allGuardians.Count == 0)
        {
            InitGuardianListBook();
        }

        if (!isResoruceLoadEnd && Application.isPlaying)
        {
            return;
        }
        // Remaining time plus one second; e.g. endGameSeconds 180 at play time 60 gives 121 s,
        // shown as "02 : 01".
        float playTimeWithoutCountdown = endGameSeconds - GetPlayTime() + 1;
        TimeSpan elapsedTime = TimeSpan.FromMilliseconds(playTimeWithoutCountdown * 1000);
        GUI.Label(new Rect(Screen.width * 0.5f - 40, 0, 200, 100), string.Format("{0:00} : {1:00}", elapsedTime.Minutes, elapsedTime.Seconds));

        if ((Application.isPlaying && !viewGui))
        {
            return;
        }

        if (gameResult != GameResult.None)
        {
            int resultBoxWidth = Screen.width;
            int resultBoxHeight = Screen.height;
            string resultMessage = "";
            switch (gameResult)
            {
                case GameResult.AttererWin:
                    resultMessage = "\n\n아군 승리";
                    break;
                case GameResult.DefenderWin:
                    resultMessage = "\n\n적군 승리";
                    break;
            }
            GUI.Box(
                new Rect(
                (Screen.width / 2) - (resultBoxWidth / 2),
                (Screen.height / 2) - (resultBoxHeight / 2),
                resultBoxWidth, resultBoxHeight),
                resultMessage);
        }

        SelectGuardianGUI(ref elapsedTime);
    }

    /// <summary>
    /// Menu frame: UID and nickname fields, then the current page.
    /// </summary>
    private void SelectGuardianGUI(ref TimeSpan elapsedTime)
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (labelStyle == null)
        {
            GUILayout.Label("UID", option);
        }
        else
        {
            GUILayout.Label("UID", labelStyle, option);
        }
        GUILayout.Space(10);
        // The field text is parsed every frame. A numeric entry replaces the local UID; anything
        // else leaves it unchanged.
        string str = GUILayout.TextField(GetID().ToString(), option);
        long id = 0;
        if (long.TryParse(str, out id))
        {
            tempID = id;
        }
        GUILayout.FlexibleSpace();
        if (labelStyle == null)
        {
            GUILayout.Label("닉네임", option);
        }
        else
        {
            GUILayout.Label("닉네임", labelStyle, option);
        }
        GUILayout.Space(10);
        tempNickname = GUILayout.TextField(TempNickname, option);
        if (string.IsNullOrEmpty(tempNickname))
        {
            tempNickname = SystemInfo.deviceName;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        switch (uiMode)
        {
            case UiMode.ShowMyGuardian:
                ShowGuardianUI(ref elapsedTime);
                break;
            case UiMode.SelectGradeAndGuardian:
                SelectGradeAndGuardianUI();
                break;
        }


        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    public GUIStyle textFieldStyle;
    public GUIStyle labelStyle;
    float guiMinHeight = 100f;

    public UiMode uiMode = UiMode.ShowMyGuardian;
    public int guiSelectGuardianIndex = 0;
    /// <summary>
    /// Replaced in Awake with a screen-relative minimum height.
    /// </summary>
    GUILayoutOption[] option = new GUILayoutOption[] { GUILayout.MinHeight(30f) };

    public Vector2 scrollPosition;
    /// <summary>
    /// Static so that a side chosen before a scene reload survives it. NetworkRoyalStartCo
    /// overwrites it from the start message.
    /// </summary>
    public static DominateMode.RegenDirection s_regenDirection = RegenDirection.RightRide;

    #region init Data
    /// <summary>
    /// Restores the local deck from PlayerPrefs in SaveData's format: a count, then that many
    /// serialized entries. A missing key or a count of 0 keeps the current list.
    /// </summary>
    void LoadData()
    {
        if (PlayerPrefs.HasKey(DominateTempDecKey) == false)
        {
            return;
        }
        byte[] readBytes = MyExtensions.ToByte(PlayerPrefs.GetString(DominateTempDecKey));
        int bytePos = 0;
        int count = TG.ByteToint(readBytes, ref bytePos);
        if (count == 0)
        {
            return;
        }
        myGuardianInfos.Clear();
        for (int i = 0; i < count; i++)
        {
            Client.MatchGuardianInfo tempInfo = new Client.MatchGuardianInfo();
            tempInfo.ByteToClass(readBytes, ref bytePos);
            myGuardianInfos.Add(tempInfo);
        }
    }

    /// <summary>
    /// Includes Application.dataPath, so installs at different paths keep separate decks.
    /// </summary>
    public static string DominateTempDecKey
    {
        get { return string.Format("{0}::DominateTempDecKey", Application.dataPath); }
    }

    /// <summary>
    /// Writes the local deck as a count followed by each entry, then flushes PlayerPrefs to
    /// storage.
    /// </summary>
    public void SaveData()
    {
        MemoryStream ms = new MemoryStream();
        MsgStruct.AddMemoryStream(ms, BitConverter.GetBytes(myGuardianInfos.Count));
        for (int i = 0; i < myGuardianInfos.Count; i++)
        {
            MsgStruct.AddMemoryStream(ms, myGuardianInfos[i].ToByte());
        }
        PlayerPrefs.SetString(DominateTempDecKey, MyExtensions.ToByteString(ms.ToArray()));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deck page. It shows the eight card buttons sorted by slot index, four per row, each opening
    /// the picker for its slot. Then come six buttons that each generate a deck of one star grade,
    /// then the mode buttons.
    /// </summary>
    void ShowGuardianUI(ref TimeSpan elapsedTime)
    {
        GUILayout.BeginHorizontal();
        myGuardianInfos.Sort(delegate (Client.MatchGuardianInfo x1, Client.MatchGuardianInfo x2) { return x1.index.CompareTo(x2.index); });
        for (int i = 0; i < myGuardianInfos.Count; i++)
        {
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(myGuardianInfos[i].guardianID);
            if (i == 4)
            {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }
            if (GUILayout.Button(monsterAttribute.Name, new GUILayoutOption[] { 
                    GUILayout.MinHeight(guiMinHeight)
                }))
            {
                guiSelectGuardianIndex = i;
                uiMode = UiMode.SelectGradeAndGuardian;
                return;
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        for (int i = 0; i < 6; i++)
        {
            int grade = i + 1;
            if (GUILayout.Button(grade + "성 배치", new GUILayoutOption[] { 
                    GUILayout.MinHeight(guiMinHeight)
                }))
            {
                GlobalData data = GlobalData.instance;
                // Asks for eight cards of grade i + 1 and none of the other grades.
                List<int> minCount = new List<int>() { 0, 0, 0, 0, 0, 0 };
                minCount[i] = 8;
                GlobalData.InitVariable(data, data);
                SetRandomGuardian(data, minCount, myGuardianInfos, defaultGuardianLevel, true, true);
                SaveData();
            }
        }
        GUILayout.EndHorizontal();
        GameModeGUI();
    }

    /// <summary>
    /// Generates a random deck. The pool keeps only guardians with a nonzero StarGrade that exist
    /// as spawnable monsters, whose MonsterKind is not Evolution, Enchant or None, and that are at
    /// their final grade, bucketed by star grade. Minimum counts per grade are drawn first, then
    /// eight more picks from random non-empty grades. The first eight picks become slots 1 to 8,
    /// and any shortfall is filled from the whole collect-rate table. Finally the local deck is
    /// saved and the damage keys are reset.
    /// </summary>
    public void SetRandomGuardian(GlobalData globalData, List<int> minCountGrade, List<Client.MatchGuardianInfo> guardianInfos, int setLevel, bool ueMaxSkillLevel, bool useMaxAwake)
    {
        // Time-based seed; casting the ticks to int keeps only the low 32 bits.
        System.Random r = new System.Random((int)DateTime.Now.Ticks);
        List<GlobalData.GuardianAttribute> selectGuardians = new List<GlobalData.GuardianAttribute>(8);

        Dictionary<int, List<GlobalData.GuardianAttribute>> randomGuardianPool = new Dictionary<int, List<GlobalData.GuardianAttribute>>();
        randomGuardianPool[1] = new List<GlobalData.GuardianAttribute>();
        randomGuardianPool[2] = new List<GlobalData.GuardianAttribute>();
        randomGuardianPool[3] = new List<GlobalData.GuardianAttribute>();
        randomGuardianPool[4] = new List<GlobalData.GuardianAttribute>();
        randomGuardianPool[5] = new List<GlobalData.GuardianAttribute>();
        randomGuardianPool[6] = new List<GlobalData.GuardianAttribute>();

        for (int i = 0; i < globalData.normalGuardianCollectRateAttributes.Length; i++)
        {
            GlobalData.GuardianAttribute item = globalData.normalGuardianCollectRateAttributes[i];
            if (item.StarGrade == 0)
            {
                continue;
            }
            if (!GlobalData.IsExistMosnterAttributeByGuardianID(item.ID))
            {
                continue;
            }
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(item.ID);
            if (monsterAttribute.RoyalRegenCount <= 0)
            {
                continue;
            }
            switch (monsterAttribute.MonsterKind)
            {
                case MonsterType.Evolution:
                case MonsterType.Enchant:
                case MonsterType.None:
                    continue;
            }
            int maxGrade = item.MaxGrade;
            if (maxGrade > item.StarGrade)
            {
                continue; //진화 재료는 랜덤으로 생성하지 않음
            }
            randomGuardianPool[item.StarGrade].Add(item);
        }

        for (int i = 0; i < minCountGrade.Count; i++)
        {
            int grade = i + 1;
            int minSelectCount = minCountGrade[i];
            List<GlobalData.GuardianAttribute> curRandomGuardians = randomGuardianPool[grade];
            if (curRandomGuardians.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < minSelectCount && j < 8; j++)
            {
                GlobalData.GuardianAttribute randomGuardian = curRandomGuardians[r.Next(curRandomGuardians.Count)];
                // A duplicate is redrawn only while the bucket has more entries than picks so far.
                // In that case at least one entry is still unpicked, so the redraw loop can end.
                if (curRandomGuardians.Count > selectGuardians.Count)
                {
                    while (selectGuardians.Contains(randomGuardian))
                    {
                        randomGuardian = curRandomGuardians[r.Next(curRandomGuardians.Count)];
                    }
                }
                selectGuardians.Add(randomGuardian);
            }
        }

        for (int i = 0; i < 8; i++)
        {
            List<GlobalData.GuardianAttribute> curRandomGuardians = null;
            // Draws grades 1 to 6 until a non-empty bucket turns up, so at least one bucket must
            // have entries.
            while (curRandomGuardians == null || curRandomGuardians.Count == 0)
            {
                int sel = r.Next(1, 7);
                curRandomGuardians = randomGuardianPool[sel];
            }
            GlobalData.GuardianAttribute randomGuardian = curRandomGuardians[r.Next(curRandomGuardians.Count)];
            if (curRandomGuardians.Count > selectGuardians.Count)
            {
                while (selectGuardians.Contains(randomGuardian))
                {
                    randomGuardian = curRandomGuardians[r.Next(curRandomGuardians.Count)];
                }
            }
            selectGuardians.Add(randomGuardian);
        }

        guardianInfos.Clear();
        // Only the first eight picks are used.
        int j2 = 0;
        for (; j2 < selectGuardians.Count && j2 < 8; j2++)
        {
            int randomGuardianID = selectGuardians[j2].ID;
            AddGuardianInfo(setLevel, j2, ueMaxSkillLevel, useMaxAwake, ref guardianInfos, randomGuardianID);
        }
        for (; j2 < 8; j2++)
        {
            int randomGuardianID = globalData.normalGuardianCollectRateAttributes[r.Next(globalData.normalGuardianCollectRateAttributes.Length)].ID;
            AddGuardianInfo(setLevel, j2, ueMaxSkillLevel, useMaxAwake, ref guardianInfos, randomGuardianID);
        }
        SaveData();
        myGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x1)
        {
            myGuardiansSumAttack[x1.guardianID] = 0;
        });
        enemyGuardianInfos.ForEach(delegate (Client.MatchGuardianInfo x1)
        {
            enemyGuardiansSumAttack[x1.guardianID] = 0;
        });
    }

    /// <summary>
    /// Puts a new entry into a deck with slot index index + 1, skill level 5 or the default, and
    /// awake level 2 or 0. The entry at list position index is removed first, the new one is
    /// appended, and the list is sorted by slot index. For example, replacing position 2 of a
    /// sorted eight-entry deck leaves the new card third.
    /// </summary>
    private void AddGuardianInfo(int level, int index, bool useMaxSkillLevel, bool useMaxAwake, ref List<Client.MatchGuardianInfo> guardianInfos, int guardianID)
    {
        int skillLevel = useMaxSkillLevel ? 5 : defaultGuardianLevel;
        int awakeLevel = useMaxAwake ? 2 : 0;
        if (guardianInfos.Count > index)
        {
            guardianInfos.RemoveAt(index);
        }
        guardianInfos.Add(new Client.MatchGuardianInfo(guardianID, 0, level, skillLevel, awakeLevel, 0, index + 1));
        if (guardianInfos.Count > GuardianMaxCount)
        {
            guardianInfos.RemoveRange(GuardianMaxCount - 1, guardianInfos.Count - (GuardianMaxCount - 1));
        }

        guardianInfos.Sort(delegate (Client.MatchGuardianInfo x1, Client.MatchGuardianInfo x2) { return x1.index.CompareTo(x2.index); });
    }

    /// <summary>
    /// Lists the monster IDs used by both decks, local deck first, skipping empty entries and IDs
    /// with no monster attribute. Duplicates stay, and null comes back when no instance exists.
    /// </summary>
    internal static List<int> GetUsingMonsterIDs()
    {
        if (instance == null)
        {
            return null;
        }
        List<int> monsterIDs = new List<int>(16);
        for (int i = 0; i < instance.myGuardianInfos.Count; i++)
        {
            Client.MatchGuardianInfo info = instance.myGuardianInfos[i];
            if (info == null || info.guardianID <= 0)
            {
                continue;
            }
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(info.guardianID);
            if (monsterAttribute == null)
            {
                continue;
            }
            monsterIDs.Add(monsterAttribute.Id);
        }
        for (int i = 0; i < instance.enemyGuardianInfos.Count; i++)
        {
            Client.MatchGuardianInfo info = instance.enemyGuardianInfos[i];
            if (info == null || info.guardianID <= 0)
            {
                continue;
            }
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(info.guardianID);
            if (monsterAttribute == null)
            {
                continue;
            }
            monsterIDs.Add(monsterAttribute.Id);
        }
        return monsterIDs;
    }

    /// <summary>
    /// Picker page: grade tabs, a back button, and the current grade's cards in rows of widthCount.
    /// Choosing a card replaces slot guiSelectGuardianIndex with max skill and awake levels,
    /// returns to the deck page and saves. Each early exit closes the layout groups it opened.
    /// </summary>
    void SelectGradeAndGuardianUI()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginHorizontal();
        for (int i = 0; i < allGuardians.Count; i++)
        {
            int grade = i + 1;
            if (GUILayout.Button(grade + "성", new GUILayoutOption[] 
                { 
                    GUILayout.MinHeight(guiMinHeight)
                }))
            {
                currentGrade = grade;
            }
        }
        if (GUILayout.Button("뒤로가기", new GUILayoutOption[] { 
            GUILayout.MinHeight(guiMinHeight)
        }))
        {
            uiMode = UiMode.ShowMyGuardian;
            GUILayout.EndHorizontal();
            GUILayout.EndScrollView();
            return ;
        }
        // currentGrade runs from 1 to 6, matching the buckets InitGuardianListBook creates.
        for (int i = 0; i < allGuardians[currentGrade].Count; ++i)
        {
            int widthIndex = i % widthCount;
            if (widthIndex == 0)
            {
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
            }
            if (GUILayout.Button(allGuardians[currentGrade][i].Name, new GUILayoutOption[] { 
                    GUILayout.MinHeight(guiMinHeight)
                }))
            {
                Debug.Log(allGuardians[currentGrade][i] + "선택");
                GlobalData.GuardianAttribute selGuardian = GlobalData.GetGuardianAttributeByMonsterID(allGuardians[currentGrade][i].Id);
                AddGuardianInfo(defaultGuardianLevel, guiSelectGuardianIndex, true, true, ref myGuardianInfos, selGuardian.ID);
                uiMode = UiMode.ShowMyGuardian;
                SaveData();
                GUILayout.EndHorizontal();
                break;
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
    }
    #endregion
    #endregion init Data

    public enum UiMode
    {
        ShowMyGuardian,
        SelectGradeAndGuardian
    }

    private enum GameMode
    {
        Single = 0,
        Network = 1
    }

    private enum GameResult
    {
        None = 0,
        AttererWin = 1,
        DefenderWin = 2
    }

    /// <summary>
    /// Side of the local player. RightRide uses the right towers and the camera at z -35; LeftSide
    /// mirrors both.
    /// </summary>
    public enum RegenDirection
    {
        RightRide = 0,
        LeftSide = 1
    }

    /// <summary>
    /// RegenEverywhere lifts the deploy overlays in RefreshShowDistrictDeployArea, and
    /// NotUseActiveSkill clears the active-skill clips in ReceiveRegenMonster.
    /// </summary>
    public enum RoyalMonsterType
    {
        Normal = 0,
        OnlyTowerAttack = 1,
        RegenEverywhere = 2,
        NotUseActiveSkill = 3
    }

    /// <summary>
    /// These enum values are not the tower network IDs; TowerInit assigns 1 to 3 and 5 to 7
    /// separately.
    /// </summary>
    public enum TowerPosition
    {
        None = 0,
        RightUp = 1,
        RightDown = 2,
        RightKing = 3,
        LeftUp = 4,
        LeftDown = 5,
        LeftKing = 6
    }
    #endregion
}
