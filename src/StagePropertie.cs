/*
 * Configures each scene through one StagePropertie component: Awake records the stage ID and game
 * mode in a static instance and prepares the scene's root objects. That preparation adds audio
 * volume controllers and localize components, disables lights outside Menu and gives labels shared
 * fonts. The Start coroutine then waits for the shared singletons, loads the mode's UI bundles,
 * runs the start callbacks and only then marks the stage as started, after which Menu scenes step
 * through their popups. Static properties answer game-mode questions for other code and load the
 * shared fonts lazily from an asset bundle or built-in resources. Three static callback sets and a
 * destroy list are shared across scenes; ExcuteUnLoadCB runs and clears the once-only set, runs
 * the end-of-scene set and destroys the listed objects. Values for a scene loaded again can be
 * staged with SetCurrentDungeonStagePropertieInfo, and Awake copies them onto the fields before it
 * claims the instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Definition;
using System;

public class StagePropertie : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake whose mode is not UnLoadScene while no instance is live, and cleared
    /// by OnDestroy; StageID and MaximumMonsterCount read it without a null check, so they need a
    /// live instance.
    /// </summary>
    public static StagePropertie instance;
    /// <summary>
    /// Zero means no stage; Awake may replace it with the staged value or with a pending
    /// applyDifficultyMapID.
    /// </summary>
    public int stageID;
    public GHGlobal.GameMode gameMode;

    /// <summary>
    /// Run in index order on every LateUpdate of this instance; a throwing entry is logged and the
    /// rest still run.
    /// </summary>
    public List<Action> mainThreadLateUpdateRepeatExcuteFn = new List<Action>();

    /// <summary>
    /// 씬이 시작했을때 Once, Repeat 구분없이 한번은 무조건 불린다
    /// Once : 스테이지 시작후 한번만 Invoke되고 호출 리스틍ㄹ에서 삭제된다
    /// Repeat : 스테이지가 끝나도 호출 리스트에서 삭제되지 않고 스테이지가 시작될때 마다 Invoke된다
    /// </summary>
    public static HashSet<Action> OnStartSceneExecuteRepeat = new HashSet<Action>();
    /// <summary>
    /// 씬이 끝났을때 Once, Repeat 구분없이 한번은 무조건 불리는 HashSet
    /// </summary>
    public static HashSet<Action> OnEndSceneExecuteRepeat = new HashSet<Action>();
    /// <summary>
    /// 일단 UnLoadCB는 Once형식으로만 등록할 수 있도록 한다(Object를 넘겨 받을 경우 Keep형식의 UnLoadCB 형식의 함수가 여러개 불릴 수 있기 때문)
    /// </summary>
    public static HashSet<Action> OnUnLoadExcuteOnlyOnce = new HashSet<Action>();

	/// <summary>
	/// Destroyed by ExcuteUnLoadCB, skipping entries that are already gone; Start takes the
	/// BundleManager object out of it so the persistent manager outlives unloads.
	/// </summary>
	public static List<GameObject> destroyOnUnloadObjects = new List<GameObject>();

    /// <summary>
    /// Clears the static reference only if it points at this component, so destroying a rejected
    /// duplicate leaves the active instance in place.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static int StageID
    {
        get
        {
            return instance.stageID;
        }
    }

    /// <summary>
    /// ReferenceEquals tests the C# reference only, bypassing Unity's destroyed-object equality;
    /// OnDestroy nulls the field, so both agree. True for the six combat modes listed below.
    /// </summary>
    public static bool IsEnableControllerMode()
    {
        if (object.ReferenceEquals(null, instance))
        {
            return false;
        }
        
        return (instance.gameMode == GHGlobal.GameMode.Stage) || (instance.gameMode == GHGlobal.GameMode.StageRaid) || (instance.gameMode == GHGlobal.GameMode.StageRaidBoss) || (instance.gameMode == GHGlobal.GameMode.BossRaid) || (instance.gameMode == GHGlobal.GameMode.InfiniteWar) || (instance.gameMode == GHGlobal.GameMode.WindowDungeon);
    }

    /// <summary>
    /// Goes through GameMode, so with no instance the mode is NONE and the result is false;
    /// StageRaidBoss and BossRaid are not included here.
    /// </summary>
    public static bool LoadAttackerStageMode
    {
        get
        {
            return (GameMode == GHGlobal.GameMode.Stage ||
                GameMode == GHGlobal.GameMode.StageRaid ||
                GameMode == GHGlobal.GameMode.InfiniteWar ||
                GameMode == GHGlobal.GameMode.WindowDungeon);
        }
    }

    /// <summary>
    /// StageRaidBoss is included alongside Stage and StageRaid.
    /// </summary>
    public static bool IsStageOrStageRaid
    {
        get
        {
            return (GameMode == GHGlobal.GameMode.Stage ||
                GameMode == GHGlobal.GameMode.StageRaid ||
                GameMode == GHGlobal.GameMode.StageRaidBoss);
        }
    }

    public static bool IsStageRaidOrBoss
    {
        get
        {
            return (GameMode == GHGlobal.GameMode.StageRaid ||
                GameMode == GHGlobal.GameMode.StageRaidBoss);
        }
    }

    /// <summary>
    /// Bundle asset name of the UI font; DefaultUIFont also compares the cached font's name with it
    /// to decide whether the cache is still valid.
    /// </summary>
    static readonly string defaultuifont = "UIFont_HGRSMP";
    /// <summary>
    /// Resources path used when the bundle has no versioned copy of the UI font.
    /// </summary>
    static readonly string resourceUifont = "DefaultUIFont";

    /// <summary>
    /// Reading yields NONE when there is no instance, but the setter writes through instance
    /// directly and so needs a live one.
    /// </summary>
    public static GHGlobal.GameMode GameMode
    {
        get
        {
            if (object.ReferenceEquals(null, instance))
            {
                return GHGlobal.GameMode.NONE;
            }

            return instance.gameMode;
        }
        set
        {
            instance.gameMode = value;
        }
    }

    /// <summary>
    /// Maps the mode to one of three UI scene types; any mode not listed, including NONE when there
    /// is no instance, gives UISceneType.None.
    /// </summary>
    public static UISceneType GetUIMode()
    {
        switch (GameMode)
        {
            case GHGlobal.GameMode.Menu:
            case GHGlobal.GameMode.AttackUser:
            case GHGlobal.GameMode.Title:
                {
                    return UISceneType.MenuUI;
                }

            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.MonsterArena:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.BossRaid:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
                    return UISceneType.StageUI;
                }
            case GHGlobal.GameMode.AttackMonster:
                {
                    return UISceneType.MenuAttackMonsterUI;
                }
            default:
                {
                    return UISceneType.None;
                }
        }
    }

    /// <summary>
    /// Inspector default of 25, the same value SetCurrentDungeonStagePropertieInfo stages; staged
    /// info overwrites it in Awake.
    /// </summary>
    public int maximumMonsterCount = 25;
    public static int MaximumMonsterCount
    {
        get
        {
            return instance.maximumMonsterCount;
        }
    }

    /// <summary>
    /// resourceUIFont caches the Resources fallback and defaultUIFont the bundle copy; being
    /// static, both survive scene changes.
    /// </summary>
    static UIFont resourceUIFont;
    static UIFont defaultUIFont;
	/// <summary>
	/// Read order: a cached bundle font whose name matches defaultuifont; else, if the bundle has a
	/// versioned copy, load it and cache its UIFont; else the Resources fallback, loaded once. The
	/// setter can store any font, but one with another name is replaced on the next read whenever
	/// the bundle has the asset.
	/// </summary>
	public static UIFont DefaultUIFont
	{
		get
		{
            if (defaultUIFont != null && defaultUIFont.name == defaultuifont)
            {
                return defaultUIFont;
            }

            GameObject resource = null;
            if (BundleManager.IsVersionAssetBundle(defaultuifont))
            {
                resource = BundleManager.Load(defaultuifont, typeof(GameObject)) as GameObject;
                // If the load yields nothing, defaultUIFont keeps its previous value, possibly
                // null, and that is what the getter returns.
                if (resource)
                {
                    defaultUIFont = resource.GetComponent<UIFont>();
                }
            }
            else
            {
                // The Resources copy is loaded once and reused for as long as the bundle lacks a
                // versioned font.
                if (resourceUIFont != null)
                {
					return resourceUIFont;
				}

				resource = Resources.Load(resourceUifont, typeof(GameObject)) as GameObject;
                resourceUIFont = resource.GetComponent<UIFont>();
                return resourceUIFont;
            }

            return defaultUIFont;
		}
        set
        {
            defaultUIFont = value;
        }
	}
    
    public static Font defaultFont;
	/// <summary>
	/// Prefers the bundle font named defaultFontName, reloading it whenever the cache is empty or
	/// holds a font of another name; the loaded result is cached and returned even when null.
	/// Without a bundle copy it falls back to the engine's built-in Arial, fetched once into
	/// arialFont.
	/// </summary>
	public static Font DefaultFont
	{
		get
		{
            if (defaultFont != null && defaultFont.name == defaultFontName)
            {
                return defaultFont;
            }

            if(BundleManager.IsVersionAssetBundle(defaultFontName))
            {
				defaultFont = BundleManager.Load(defaultFontName, typeof(Font)) as Font;
				return defaultFont;
			}
            else
            {
                if (arialFont == null)
                {
                    Font font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
                    arialFont = font;
                }

                return arialFont;
            }
		}
	}

    public static readonly string defaultFontName = "NotoSansCJKkr-Medium";
    static Font arialFont = null;

    /// <summary>
    /// Alias of DefaultFont, so each read runs the same cache and name checks.
    /// </summary>
    public static Font StaticFont
    {
        get
        {
            return DefaultFont;
        }
    }

    /// <summary>
    /// Alias of DefaultUIFont with the same cache behaviour.
    /// </summary>
    public static UIFont StaticUIFont
    {
        get
        {
            return DefaultUIFont;
        }
    }

    /// <summary>
    /// Only when either screen side exceeds 1900 pixels, it switches to full screen at width 1280
    /// with height scaled by the current aspect ratio. Example: 1440x2960 gives ratio 2960/1440 ≈
    /// 2.056 and height (int)(1280 × 2.056) = 2631, so 1280x2631. It is reached only through
    /// InitStaticFn, so it runs once per process.
    /// </summary>
    void ChangeResolution()
    {
        int maximumHeight = 1900;

        int width = 1280;

        if(Screen.height > maximumHeight || Screen.width > maximumHeight)
        {
            float ratio = (float)Screen.height / (float)Screen.width;
            int resolution = (int)((float)width * ratio);
            Screen.SetResolution(width, resolution, true);

            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("Change Resoution : width {0}, height : {1}, ratio : {2}", width, resolution, ratio));
            }
        }
    }
    
    /// <summary>
    /// A bit mask rather than a layer index; InitStaticFn runs once per process, so only the first
    /// instance gets the Ignore Raycast mask from it, and staged info sets it to 0.
    /// </summary>
    public int ignoreLayer;

    /// <summary>
    /// Static guard: InitStaticFn's work happens once per process, on the first StagePropertie to
    /// wake, and is skipped in every later scene.
    /// </summary>
    static bool doneInitStatic = false;
    void InitStaticFn()
    {
        if (doneInitStatic)
        {
            return;
        }
        doneInitStatic = true;

        GHStage.InstantiateSingletonObject("GHGlobal");
        // Instance is read again after creating the object, so the editor-exceptions flag is
        // applied only when a live Analytics exists.
        if (Analytics.Instance == null)
        {
            new GameObject("Analytics", typeof(Analytics));
        }

        if (Analytics.Instance)
        {
            Analytics.Instance.sendExceptionsAlsoFromEditor = false;
        }
		GHGlobal.InitDevOptionValue();
       

        ChangeResolution();

        // Shifting 1 by the layer index turns it into a single-bit mask.
        ignoreLayer = 1 << LayerMask.NameToLayer("Ignore Raycast");
        // Shader.Find returns null for a shader that is neither built in nor included in the
        // build, so any of these static fields may be null.
        AlphaTest = Shader.Find("Unlit/Transparent Cutout");     // Unlit
		UnlitTransparent = Shader.Find("Unlit/Transparent");
        UnlitTransparentColored = Shader.Find("Unlit/Transparent Colored");
		GrayWithAlpha = Shader.Find("TG/GrayWithAlpha");
		TGGray = Shader.Find("TG/Gray");
		UnlitTexture = Shader.Find("Unlit/Texture");
		PaticleAdditiveShader = Shader.Find("Particles/Additive");
		MobileUnlitSupportsLightmap = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		MobileParticlesAlphaBlended = Shader.Find("Mobile/Particles/Alpha Blended");
		TGAdditive = Shader.Find("TG/Additive");
		TGUnlitAlpha = Shader.Find("TG/UnlitAlpha");
		TGTransparent = Shader.Find("TG/Transparent");
		TGEffectTransparent = Shader.Find("TG/EffectTransparent");
		MobileParticlesAdditive = Shader.Find("Mobile/Particles/Additive");
		ParticlesAlphaBlended = Shader.Find("Particles/Alpha Blended");
		TGDiffuse = Shader.Find("TG/Diffuse");

        // Set once per process, so the screen stays awake in every scene after the first.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

	/// <summary>
	/// Filled once by InitStaticFn and shared by all scenes.
	/// </summary>
	public static Shader UnlitTransparentColored;
	public static Shader UnlitTransparent;
	public static Shader UnlitTexture;
	public static Shader PaticleAdditiveShader;
	public static Shader AlphaTest;
	public static Shader GrayWithAlpha;
	public static Shader TGGray;
	public static Shader MobileUnlitSupportsLightmap;
	public static Shader MobileParticlesAlphaBlended;
	public static Shader TGAdditive;
	public static Shader TGUnlitAlpha;
	public static Shader TGTransparent;
	public static Shader TGEffectTransparent;
	public static Shader MobileParticlesAdditive;
	public static Shader ParticlesAlphaBlended;
	public static Shader TGDiffuse;

    /// <summary>
    /// FindObjectsOfType returns only active objects, so inactive roots are missed; keeping those
    /// with no parent yields the roots whose children Awake then walks, inactive children included.
    /// </summary>
    public static List<GameObject> GetRootGameObject()
    {
        List<GameObject> rootGameObjects = new List<GameObject>();
        GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();

        for (int i = 0; i < gameObjects.Length; ++i)
        {
            GameObject go = gameObjects[i];
            if (go.transform.parent == null)
            {
                rootGameObjects.Add(go);
            }
        }

        return rootGameObjects;
    }
    
    /// <summary>
    /// Order matters: static init first, then the UnLoadScene exit, then staged values are copied
    /// onto the fields before the instance is claimed, so the stageID and gameMode checks further
    /// down see the staged values.
    /// </summary>
    void Awake()
	{
        InitStaticFn();

        // Tested on the inspector value, before staged info is applied; such components do only
        // the static init, and Start also exits at once for them.
        if (gameMode == GHGlobal.GameMode.UnLoadScene)
        {
            return;
        }

        // Registered with SceneLoader before the duplicate check, so a rejected duplicate is still
        // listed there.
        SceneLoader.needStopAllCorutineComponents.Add(this);

        SetStagePropertieInfoFromPrevInfo();

        // When another instance is still live, this component logs and stops without claiming the
        // instance or preparing the scene.
        if (instance != null)
        {
            Debug.LogError("StagePropertie.GameMode != GHGlobal.GameMode.StageRaid 파티 플레이에서만 StagePropertie가 null이 아닐 수 있습니다.");
			return;
        }

        instance = this;

        // Becomes the instance but disables itself; a disabled behaviour gets no Start or
        // LateUpdate calls from Unity.
        if (gameMode == GHGlobal.GameMode.BundleTest)
        {
            enabled = false;
            return;
        }

        // Resets static state that the previous stage left behind before this scene fills it.
        MonsterFSM.userGuardians.Clear();
        SpawnPoint.waitSpawnCount = 0;

		// A non-zero pending difficulty map ID overrides stageID once and is reset to 0, so the
		// next scene does not pick it up again.
		if (GHGlobal.instance != null && GHGlobal.instance.applyDifficultyMapID != 0)
        {
            stageID = GHGlobal.instance.applyDifficultyMapID;
            GHGlobal.instance.applyDifficultyMapID = 0;
        }

        Player.Players.Clear();

        // Lights under the roots are disabled in every mode except Menu.
        bool isMenu = GameMode == GHGlobal.GameMode.Menu;

        List<GameObject> rootGameObjects = GetRootGameObject();
        for (int i = 0; i < rootGameObjects.Count; ++i)
        {
            GameObject go = rootGameObjects[i];

            AudioSource[] audioSource = go.GetComponentsInChildren<AudioSource>(true);
            for (int a = 0; a < audioSource.Length; ++a)
            {
                if (audioSource[a].gameObject.GetComponent<AudioVolumeController>() == null)
                {
                    audioSource[a].gameObject.AddComponent<AudioVolumeController>();
                }
            }

            if (isMenu == false)
            {
                Light[] lights = go.GetComponentsInChildren<Light>(true);
                for (int l = 0; l < lights.Length; ++l)
                {
                    lights[l].enabled = false;
                }
            }

            // Set inside the root loop, so a scene with no active root objects keeps its own
            // ambient light and fog.
            RenderSettings.ambientLight = Color.white;
            RenderSettings.fog = false;

            UILabel[] uilabels = go.GetComponentsInChildren<UILabel>(true);
            for (int ul = 0; ul < uilabels.Length; ++ul)
            {
                if (uilabels[ul].gameObject.GetComponent<GHLocalize>() == null)
                {
                    uilabels[ul].gameObject.AddComponent<GHLocalize>();
                }

                // Only labels with no font get the shared UI font; labels that already have one
                // keep it.
                if (uilabels[ul].font == null)
                {
                    uilabels[ul].font = StaticUIFont;
                }
            }
            TextMesh[] textmesh = go.GetComponentsInChildren<TextMesh>(true);
            for (int tm = 0; tm < textmesh.Length; ++tm)
            {
                // TextMesh fonts are cleared and then set to the shared font, replacing any
                // existing font regardless of what it was.
                textmesh[tm].font = null;
                textmesh[tm].font = StaticFont;

                if (textmesh[tm].gameObject.GetComponent<GHLocalize>() == null)
                {
                    textmesh[tm].gameObject.AddComponent<GHLocalize>();
                }
            }

            // InitPrefab is called on each AtlasInfo found, inactive ones included.
            AtlasInfo[] atlases = go.GetComponentsInChildren<AtlasInfo>(true);
            for (int ai = 0; ai < atlases.Length; ++ai)
            {
                atlases[ai].InitPrefab();
            }
        }

        // A Stage scene needs a non-zero stageID from the inspector, staged info or
        // applyDifficultyMapID; the error is logged only with debug logging on.
        if (stageID == 0 && gameMode == GHGlobal.GameMode.Stage)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogError("Assets\\ExcelData\\MobileTable_Dungeon.xlsx 파일을 참고해서 " + name + "의 stageID를 설정해주세요(몬스터 초기화를 중단 합니다)");
            }

            return;
        }
    }

    /// <summary>
    /// The double negation reduces to instance != null &amp;&amp; instance.StageStart, using
    /// Unity's equality, so a destroyed instance also counts as not started.
    /// </summary>
    public static bool IsStageStart
    {
        get
        {
            return (instance == null || !instance.StageStart) == false;
        }
    }

    [SerializeField]
    public bool StageStart
    {
        get
        {
            return stageStart;
        }
        set
        {
            stageStart = value;
        }
    }

    /// <summary>
    /// Set to true near the end of Start; nothing in this class sets it back to false.
    /// </summary>
    private bool stageStart = false;
	public GameObject OpenDustEffectP;        //나타나는 효과
	public GameObject CloseDustEffectP;       //사라지는 효과
    /// <summary>
    /// Filled only on the BossRaid path of Start, by SetcameraBossAppearClip.
    /// </summary>
    AnimationClip cameraBossAppearClip;
    /// <summary>
    /// Runs once per scene as a coroutine, each wait yielding one frame at a time. It waits for the
    /// CDN address, BundleManager and GlobalData, loads the mode's bundles strictly one after
    /// another, sends requests, runs start callbacks and sets stageStart. Menu scenes then go
    /// through friends, notices, attendance and level-up or growth popups before the review prompt.
    /// </summary>
    IEnumerator Start()
    {
        if (gameMode == GHGlobal.GameMode.UnLoadScene)
        {
            yield break;
        }

        // Title scenes do not load the BGM player.
        if (BGMPlayer.instance == null && gameMode != GHGlobal.GameMode.Title)
        {
            BundleManager.LoadSingletonObject("BGMPlayer","BGMPlayer");
        }

        // Reset at every scene start, so a time scale left by the previous scene does not carry
        // over.
        GHGlobal.TimeScale = 1f;

        // Asked for again here because InitStaticFn runs only once per process.
        GHStage.InstantiateSingletonObject("GHGlobal");

        // If the CDN address never arrives, Start never gets past this loop and stageStart stays
        // false.
        while (GHGlobal.instance.cdnAddressDownComplete == false)
        {
            yield return null;
        }
        GameObject bundleManagerObj = null;
        if (BundleManager.instance == null)
        {
            // Created only once per process; taking it out of destroyOnUnloadObjects and marking
            // it DontDestroyOnLoad keeps it alive across scene unloads.
            bundleManagerObj = BundleManager.InstantiatePersistObject("BundleManager", false, true) as GameObject;
            StagePropertie.destroyOnUnloadObjects.Remove(bundleManagerObj);
            DontDestroyOnLoad(bundleManagerObj);

			// Moves the manager onto the layer of the first active camera found, when there is
			// one.
			Camera[] cameras = NGUITools.FindActive<Camera>();
			if(cameras.Length > 0)
			{
				bundleManagerObj.layer = cameras[0].gameObject.layer;
			}
        }

        while (BundleManager.LoadComplete == false)
        {
            yield return null;
        }

        // GlobalData's bundle must be ready before the singleton is instantiated; the two loops
        // below then hold until both GHGlobal and GlobalData exist.
        string abName = "GlobalData";
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(abName));
		GHStage.InstantiateSingletonObject("GlobalData");
  
        while (GHGlobal.instance == null)
        {
            yield return null;
        }

        while (GlobalData.instance == null)
        {
            yield return null;
        }

        if (GameMode == GHGlobal.GameMode.Menu)
        {
            ServerMessage.instance.SendRequestUpdateDeviceInfo();
        }

		// Each bundle is readied before its object is instantiated, and each step finishes before
		// the next begins; modes not listed, such as Title, load no UI here.
		switch (GameMode)
		{
			case GHGlobal.GameMode.Menu:
				{
					yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuUI"));

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("MenuBtnTopUI"));
					BundleManager.InstantiateObject("MenuBtnTopUI");

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GoblinHunterOption"));
					BundleManager.InstantiatePersistObject("GoblinHunterOption");

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("MenuContentsUI"));
					// MenuContentsUI and MenuContentsUI2 are moved to the world origin when
					// instantiation returned an object.
					GameObject tempGo = BundleManager.InstantiatePersistObject("MenuContentsUI", true, true) as GameObject;
                    if (tempGo != null)
                    {
                        tempGo.transform.position = Vector3.zero;
                    }
					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("MenuContentsUI2"));
                    tempGo = BundleManager.InstantiatePersistObject("MenuContentsUI2", true, true) as GameObject;
                    if (tempGo != null)
                    {
                        tempGo.transform.position = Vector3.zero;
                    }
                }
                break;
            
			case GHGlobal.GameMode.AttackMonster:
			{
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiateObject("MenuAttackMonsterItemListUI"));
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuAttackMonsterConfirmUI"));
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuAttackMonsterItemListUI2"));
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuAttackMonsterItemListUI3"));
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuAttackMonsterItemListUI4"));
				yield return StartCoroutine(BundleManager.DownLoadAndInstantiatePersistObject("MenuAttackMonsterPopUpUI"));
                
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("MenuBtnTopUI"));
          		BundleManager.InstantiateObject("MenuBtnTopUI");
				
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("SelectHelperUIRoot"));
				BundleManager.InstantiatePersistObject("SelectHelperUIRoot", true, true);
			}
			break;

			case GHGlobal.GameMode.Stage:
			case GHGlobal.GameMode.MonsterArena:
			case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.BossRaid:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GHStage"));
                    BundleManager.InstantiateObject("GHStage");

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("StageUIRoot"));
					BundleManager.InstantiatePersistObject("StageUIRoot", true, true);

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GoblinHunterOption"));
					BundleManager.InstantiatePersistObject("GoblinHunterOption");

                    // A result UI that survived from an earlier stage is marked as not live for
                    // this one.
                    if (StageResultUI.instance)
                    {
                        StageResultUI.instance.IsLiveStageReustUI = false;
                    }
                }
                break;
		}

		// Second pass adds the mode's manager after the first switch has loaded the shared stage
		// UI.
		switch (GameMode)
		{
		    case GHGlobal.GameMode.BossRaid:
		    {
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("BossRaidManager"));
				BundleManager.InstantiateObject("BossRaidManager");

		        // The clip comes from a camera-setting component on this GameObject; the static
		        // field changes only when a clip exists, so otherwise the value from an earlier
		        // raid stays.
		        SetcameraBossAppearClip();

		        if (cameraBossAppearClip != null)
		        {
		            RaidBossAnimationPlayer.inctanceCameraBossAppearClip = cameraBossAppearClip;
		        }
			}
			break;
		    case GHGlobal.GameMode.WindowDungeon:
			{
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("WindowDungeonManager"));
				BundleManager.InstantiateObject("WindowDungeonManager");
			}
			break;
		}

        // These requests are sent only while connected; when not, the event, notice and mail
        // requests are skipped for this scene.
        if (ServerMessage.instance.connectedState == ServerMessage.ConnectedState.Connected)
        {
            if (GameMode == GHGlobal.GameMode.AttackMonster)
            {
                if (GHGlobal.instance.NeedUpdateDungeonEvent())
                {
                    ServerMessage.instance.SendRequestActiveEventList();
                }
            }
            
            if (GameMode == GHGlobal.GameMode.Menu)
            {
                GHGlobal.SyncQeust = true;

                // The notice list is requested only when no notice is cached yet.
                if (GHGlobal.instance.tempNotice == null)
                {
                    ServerMessage.instance.SendRequestNoticList();
                }

                MailManager.instance.RequestMailList();
            }
        }

       

        // Non-null callbacks are copied first, so invoking them cannot change the set during
        // enumeration.
        List<Action> temp = new List<Action>(OnStartSceneExecuteRepeat.Count);
        foreach (Action a in OnStartSceneExecuteRepeat)
        {
            if (a != null)
            {
                temp.Add(a);
            }
        }

        for (int i = 0; i < temp.Count; ++i)
        {
            temp[i].Invoke();
        }

        // Set after the start callbacks have run, so IsStageStart is still false inside them.
        stageStart = true;

        // Defaults to true, so an unlisted mode logs an error yet still allows multi-touch.
        bool allowMultiTouch = true;
        switch (GameMode)
        {
            //멀티 터치 불가능
            case GHGlobal.GameMode.Menu:
            case GHGlobal.GameMode.AttackMonster:
            case GHGlobal.GameMode.Title:
            case GHGlobal.GameMode.UnLoadScene:
            case GHGlobal.GameMode.BundleTest:
                allowMultiTouch = false;
                break;
            //멀티 터치 허용
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.MonsterArena:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.BossRaid:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.GuildWar:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                allowMultiTouch = true;
                break;
            default:
                Debug.LogError(string.Format("{0}, 멀티터치를 허용해야할지 정해지지 않은 씬입니다. 메뉴씬은 멀티 터치 불가, 메뉴씬이 아니면 멀티 터치를 허용해주세요", GameMode));
                break;
        }

        if (ChattingUI.instance)
        {
            ChattingUI.instance.AllowMultiTouch(allowMultiTouch);
        }

        if (GHGlobal.instance)
        {
            GHGlobal.instance.AllowMultiTouch(allowMultiTouch);
        }

        // If the tutorial is at step index 11300, reaching this point satisfies its condition.
        if (TutorialProcess.instance != null)
        {
            if (TutorialProcess.instance.currentStep.Index == 11300)
            {
                TutorialProcess.instance.CompleteCondition = true;
            }
        }
        
        // Any running tutorial also ends Start here, skipping the Menu popups and the review
        // prompt below.
        if (TutorialProcess.instance != null)
        {
            //리뷰, 응석이 튜토리얼 UI 에서 반복 체크되던것을 막기 위해.
            yield break;
        }

        // Same early exit when party play is the current or the next top menu mode.
        if (MenuBtnTopUI.NextMenuUI == MenuBtnTopUI.TopMenuMode.PartyPlay || MenuBtnTopUI.topMenuMode == MenuBtnTopUI.TopMenuMode.PartyPlay)
        {
            //위에 튜토리얼과 같은 이유로...
            yield break;
        }

        //SMESSAGE_AD_EVENT 를 받기 위해 한프레임 기다리기.~!
        yield return null;

        if (GameMode == GHGlobal.GameMode.Menu)
        {
            // Friend requests wait for the game server socket; the responses go to the
            // FriendListUI singleton's handlers.
            while (ServerMessage.instance.isGameServerSocketReady == false)
            {
                yield return null;
            }

            ServerMessage.instance.RequestFriendRequestList(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST_LIST, GHSingleton<FriendListUI, FriendListUIAttribute>.instance.ReceiveFriendRequestListResponse);
            ServerMessage.instance.RequestFriendList(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_LIST, GHSingleton<FriendListUI, FriendListUIAttribute>.instance.ReceiveFriendListResponse);

            // Waits while the notice UI is up, unless a level-up alarm is pending, which ends the
            // wait early.
            while (GHGlobal.instance.ingWaitNoticeUI && GHGlobal.needLevelUpAlarm == false)
            {
                yield return null;
            }

            // The flag is raised before CheckAttendEvent starts; that coroutine clears it only
            // when no new day has begun, otherwise it stays set until other code clears it, and
            // Start waits until then.
            GHGlobal.instance.ingWaitAttendEventUI = true;
            StartCoroutine(instance.CheckAttendEvent());

            while (GHGlobal.instance.ingWaitAttendEventUI)
            {
                yield return null;
            }

            // The level-up alarm takes precedence: it is awaited and both flags are cleared, so
            // the growth guide is skipped that time.
            if (GHGlobal.needLevelUpAlarm)
            {
                GHGlobal.instance.userInfo.recentLevelUpCharacterType = GHGlobal.instance.userInfo.startCharacterClassType;

                yield return StartCoroutine(GHSingleton<LevelUpAlarm, LevelUpAlarmAttribute>.instance.Init());

                GHGlobal.needLevelUpAlarm = false;
                GHGlobal.needGrothGuide = false;
            }
            else if (GHGlobal.needGrothGuide)
            {
                GHSingleton<GrowGuide, GrowGuideAttribute>.instance.Init();
                GHGlobal.TimeScale = 1f;
                GHGlobal.needGrothGuide = false;
            }
        }

        // In Stage mode the flag stays set and only one frame passes, so the prompt waits for a
        // later non-Stage scene start.
        if (GHGlobal.instance.activeReviewUI)
        {
            if (GameMode == GHGlobal.GameMode.Stage)
            {
                yield return null;
            }
            else
            {
                StartCoroutine(ShowAskForReview());
                GHGlobal.instance.activeReviewUI = false;
            }
        }
	}

    /// <summary>
    /// Waits one second, then shows a two-button native alert only when reviews are not disabled
    /// and the reward link flag is on; the popup counter raised here is lowered in
    /// OnAlertClickEvent.
    /// </summary>
    public IEnumerator ShowAskForReview()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("GHGlobal.instance.DisableReviewAnswer = " + GHGlobal.instance.DisableReviewAnswer);
        }

        yield return new WaitForSeconds(1f);

        if ((GHGlobal.instance.DisableReviewAnswer == false) && (GHGlobal.instance.AppReviewRewardLink == true))
        {
            ServerMessage.IncreasePopupMessageCountQueue();

            EtceteraUtil.AddAlertButtonClickedEvent(OnAlertClickEvent);

            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("GHGlobal.instance.DisableReviewAnswer = " + GHGlobal.instance.DisableReviewAnswer);
            }

            EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("리뷰_보수"), GetLoc.Get("리뷰_안내"), new string[] { GetLoc.Get("확인"), GetLoc.Get("취소") });
        }

        // Runs whether or not the alert was shown.
        if (TutorialProcess.instance) // 만약을 위해!
        {
            StartCoroutine(TutorialProcessComplete());
        }
    }

    /// <summary>
    /// Waits one frame, then completes the tutorial condition only at step index 11400 or 21500.
    /// </summary>
    IEnumerator TutorialProcessComplete()
    {
        yield return null;

        if (TutorialProcess.instance.currentStep.Index == 11400 ||
            TutorialProcess.instance.currentStep.Index == 21500)
        {
            TutorialProcess.instance.CompleteCondition = true;
        }
    }

    /// <summary>
    /// Unsubscribes itself first so later alerts do not reach it, then compares the clicked label
    /// with the localized confirm and cancel texts; a label matching neither only does that
    /// cleanup. Cancel leaves DisableReviewAnswer false, so the prompt can come back.
    /// </summary>
    void OnAlertClickEvent(string clickdButton)
    {
        ServerMessage.DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(OnAlertClickEvent);

        string confirmStr = GetLoc.Get("확인");
        string cancleStr = GetLoc.Get("취소");

        if (clickdButton == confirmStr)
        {
            ServerMessage.instance.RequestAppReviewURL(Protocol.CGNETMESSAGE_RESULT_APP_REVIEW_URL, OnResultAppReviewURL);
        }
        else if (clickdButton == cancleStr)
        {
            GHGlobal.instance.DisableReviewAnswer = false;
        }

        if (TutorialProcess.instance != null) // 만약을 위해!
        {
            StartCoroutine(TutorialProcessComplete());
        }
    }

    /// <summary>
    /// Parses the server reply, opens the URL outside the app and raises the popup counter; setting
    /// DisableReviewAnswer to true stops ShowAskForReview from showing the alert again.
    /// </summary>
    public static void OnResultAppReviewURL(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_RESULT_APP_REVIEW_URL parse = new Server.MsgStruct.SMESSAGE_RESULT_APP_REVIEW_URL(receiveByte);

        string appReviewURL = parse.appReviewURL;

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(appReviewURL);
        }

        ServerMessage.IncreasePopupMessageCountQueue();
        Application.OpenURL(appReviewURL);

        StagePropertie.ingMoveReviewURL = true;
        GHGlobal.instance.DisableReviewAnswer = true;
    }

	/// <summary>
	/// A new day is a gap of at least 24 hours or a different day-of-month: last login 23:30 on the
	/// 5th and now 00:10 on the 6th is only 40 minutes, but Day differs, so it counts.
	/// </summary>
	public IEnumerator CheckAttendEvent( bool isNonStop = false)
	{
		Client.UserInfo userInfo = GHGlobal.instance.userInfo;
		DateTime recentLoginDateTime = userInfo.timeRecentLoginDateTime;
		DateTime timeNow = GHGlobal.GetCurrentRealDateTime();

		TimeSpan interval = timeNow - recentLoginDateTime;

		if( 1 <= interval.TotalDays || timeNow.Day != recentLoginDateTime.Day)
		{
            GHGlobal.instance.userInfo.mAFindMatchUserExecCount = 0;
            // The streak wraps to 1 after 7 days when nTableLoginDay is 0, otherwise after 28; for
            // example a stored count of 7 with table 0 gives 8, which becomes 1.
            int nextContinueLoginDayCount = userInfo.nContinueLoginDayCount + 1;

			if( userInfo.nTableLoginDay == 0)
			{
				if (nextContinueLoginDayCount > 7)
				{
					nextContinueLoginDayCount = 1;
				}
			}
			else
			{
				if (nextContinueLoginDayCount > 28)
				{
					nextContinueLoginDayCount = 1;
				}
			}

			// isNonStop or tutorial step index 3700 opens the popup at once; otherwise it waits
			// until the notice list has arrived and the notice UI has closed.
			if (isNonStop || (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 3700))
			{
				GHSingleton<AttendEvent, AttendEventAttribute>.instance.Init(nextContinueLoginDayCount);
			}
			else
			{
				while (GHGlobal.instance.receiveNoticeList == false)
				{
					yield return null;
				}

				while (GHGlobal.instance.ingWaitNoticeUI)
				{
					yield return null;
				}

				GHSingleton<AttendEvent, AttendEventAttribute>.instance.Init(nextContinueLoginDayCount);
			}
		}
		else
		{
			// No new day: clearing the flag lets Start continue without an attendance popup.
			GHGlobal.instance.ingWaitAttendEventUI = false;
		}
	}

    /// <summary>
    /// Does nothing when no instance exists. Once-only callbacks run from a copy and the set is
    /// then cleared, so callbacks added during that run are discarded as well; end-of-scene
    /// callbacks run next, then the listed objects are destroyed.
    /// </summary>
    internal static void ExcuteUnLoadCB()
    {
        if (instance != null)
        {
            List<Action> onceTemp = new List<Action>(OnUnLoadExcuteOnlyOnce.Count);
            foreach (Action a in OnUnLoadExcuteOnlyOnce)
            {
                if (a != null)
                {
                    onceTemp.Add(a);
                }
            }

            for (int i = 0; i < onceTemp.Count; ++i)
            {
                onceTemp[i]();
            }

            OnUnLoadExcuteOnlyOnce.Clear();

            List<Action> repeatTemp = new List<Action>(OnEndSceneExecuteRepeat.Count);
            foreach (Action a in OnEndSceneExecuteRepeat)
            {
                if (a != null)
                {
                    repeatTemp.Add(a);
                }
            }

            if (repeatTemp != null)
            {
                for (int i = 0; i < repeatTemp.Count; ++i)
                {
                    repeatTemp[i].Invoke();
                }
            }

			// Entries already destroyed compare equal to null under Unity's equality and are
			// skipped.
			for (int i = 0; i < destroyOnUnloadObjects.Count; ++i)
			{
				GameObject go = destroyOnUnloadObjects[i];
				if (go == null)
				{
					continue;
				}

				UnityEngine.Object.Destroy(go);

			}
        }
    }

    /// <summary>
    /// Iterates by index over the live list, so an entry appended during a call runs in the same
    /// frame; exceptions are logged with their stack trace and do not stop the loop.
    /// </summary>
    void LateUpdate()
    {
        if (mainThreadLateUpdateRepeatExcuteFn != null)
        {
            for (int i = 0; i < mainThreadLateUpdateRepeatExcuteFn.Count; ++i)
            {
                Action fn = mainThreadLateUpdateRepeatExcuteFn[i];
                if (fn != null)
                {
                    try
                    {
                        fn();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(string.Format("mainThreadLateUpdateRepeatExcuteFn : {0}, {1}", e.Message, e.StackTrace));
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null behaviour returns at once. Otherwise its object is activated, forcibly through
    /// TG.SetForceActiveTrue when asked, and registered with SceneLoader. A once-only unload
    /// callback is then queued: by default a closure that deactivates the captured GameObject if it
    /// still exists, otherwise closeFn, kept to one entry.
    /// </summary>
    static internal void RegisteUnload(MonoBehaviour monoBehaviour, bool forceActive = false, Action closeFn = null)
    {
        if (monoBehaviour == null)
        {
            return;
        }

        if (forceActive)
        {
            TG.SetForceActiveTrue(monoBehaviour.transform);
        }
        else
        {
            monoBehaviour.gameObject.SetActive(true);
        }

        SceneLoader.needStopAllCorutineComponents.Add(monoBehaviour);

        GameObject go = monoBehaviour.gameObject;
        if (closeFn == null)
        {
            OnUnLoadExcuteOnlyOnce.Add(delegate()
            {
                if (go != null)
                {
                    go.SetActive(false);
                }
            });
        }
        else
        {
            if (OnUnLoadExcuteOnlyOnce.Contains(closeFn) == false)
            {
                OnUnLoadExcuteOnlyOnce.Add(closeFn);
            }
        }
    }

    void SetcameraBossAppearClip()
    {
        // Reset first so a missing setting component leaves the clip null rather than an earlier
        // value.
        cameraBossAppearClip = null;

        StagePropertieBossRaidCameraSettingSC stagePropertieBossRaidCameraSettingSC = transform.GetComponent<StagePropertieBossRaidCameraSettingSC>();

        if (stagePropertieBossRaidCameraSettingSC != null)
        {
            cameraBossAppearClip = stagePropertieBossRaidCameraSettingSC.cameraBossAppearClip;
        }
    }

    #region 인피니티 던전, 보스히드라 던전같은 Stage 중첩 사용을 위해 추가된 함수
    /// <summary>
    /// 현재 같은 게임씬을 중첩 로드해야 할때 로드직전에 호출(몬스터 스폰때 필요한 part)
    /// </summary>
    /// <param name="_selectMapID">StagePropertie에 사용하기 전에 저장해야하는 stageID</param>
    /// <param name="gameMode">switch로 나누기 전에 어떤 모드를 선택할 지 정한다</param>
    public static void SetCurrentDungeonStagePropertieInfo(int _selectMapID, GHGlobal.GameMode gameMode)
    {
        // Stages the values for the next Awake, with ignore layer mask 0 and monster cap 25 fixed;
        // this class does not reset isSetThisPropertieInfo, so every later Awake keeps applying
        // them until this is called again.
        StagePropertie.prevStagePropertieInfo.prev_GameMode = gameMode;
        StagePropertie.prevStagePropertieInfo.prev_IgnoreLayer = 0;
        StagePropertie.prevStagePropertieInfo.prev_MaximumMonsterCount = 25;
        StagePropertie.prevStagePropertieInfo.prev_StageID = _selectMapID;
        StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = true;
    }

    /// <summary>
    /// Static, so the staged values survive the scene load between staging and the next Awake.
    /// </summary>
    public static PrevStagePropertieInfo prevStagePropertieInfo = new PrevStagePropertieInfo();
    /// <summary>
    /// 이전에 StagePropertie 정보를 담아놓은 prevStagePropertieInfo에서 가져오는 Part
    /// </summary>
    void SetStagePropertieInfoFromPrevInfo()
    {
        // The four fields are overwritten together, replacing inspector values including gameMode,
        // which the rest of Awake then uses.
        if (StagePropertie.prevStagePropertieInfo == null)
        {
            return;
        }
        //스테이지 정보를 세팅하는 Stage에서 SetprevStagePropertieInfo를 호출해주지 않았을 경우 건너능다
        if (!StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo)
        {
            return;
        }

        stageID = StagePropertie.prevStagePropertieInfo.prev_StageID;
        gameMode = StagePropertie.prevStagePropertieInfo.prev_GameMode;
        maximumMonsterCount = StagePropertie.prevStagePropertieInfo.prev_MaximumMonsterCount;
        ignoreLayer = StagePropertie.prevStagePropertieInfo.prev_IgnoreLayer;
    }
    #endregion

    /// <summary>
    /// Set to true once the review URL has been opened.
    /// </summary>
    public static bool ingMoveReviewURL = false;
}
