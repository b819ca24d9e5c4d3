/*
 * Drives scene changes through one loader instance. The static entry points turn a StageKind, a
 * dungeon id or a raw name into a scene file name, and a single coroutine runs the transition. The
 * coroutine sets ingLoad, which makes further requests return until it finishes. It then waits for
 * pending popups and bundle loading, stops registered coroutines, passes through an intermediate
 * scene to unload bundles, and loads the target scene asynchronously. It keeps the async operation
 * for ApplicationIsLoadingLevel and remembers the scene bundle so the next transition can unload
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class SceneLoader : MonoBehaviour 
{
	public static SceneLoader instance;

	/// <summary>
	/// Keeps the first loader as the shared instance; a later one is left in place and only logs
	/// its name when debug logging is on.
	/// </summary>
	void Awake()
	{
		m_go = this.gameObject;

		if(instance == null)
		{
			instance = this;
		}
		else
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log ("Error" + this.name);
		}
	}
	/// <summary>
	/// Clears the static reference only when this object owns it, so destroying a second loader
	/// leaves the active one registered.
	/// </summary>
	void OnDestroy()
	{
		if( instance == this ) instance = null;
	}

	/// <summary>
	/// Null while a transition prepares and set to the scene's async load once that starts.
	/// </summary>
	private static AsyncOperation/*!*/ asyncOperation ;

	/// <summary>
	/// True from the start of the coroutine until its last step; while set, LoadSceneByName drops
	/// new requests instead of queueing them.
	/// </summary>
	public bool ingLoad = false ;
    
    public string PreviousSceneName
    {
        get;
        private set;
    }

	ABPrefabType previousSceneBundle ;

	/// <summary>
	/// Reports false before any load and also during the preparation phase, since asyncOperation
	/// stays null until LoadLevelAsync starts.
	/// </summary>
	public static bool ApplicationIsLoadingLevel( )
	{
		if( asyncOperation == null ) return false ;
		
		return asyncOperation.isDone == false ;
	}

	public static void LoadScene(string sceneName)
	{
		instance.LoadSceneByName(sceneName);
	}

	GameObject m_go;

	void LoadSceneByName(string sceneName)
	{
		if( m_go == null ) return ;
		if(GHGlobal.ShowDebugLog)
			Debug.Log(sceneName);
		
		if( ingLoad )
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log("ingLoad = true");
			return ;
		}
		
		StartCoroutine(LoadSceneByNameCo(sceneName));
	}

	/// <summary>
	/// Give-up kinds are folded into their destinations first, so GiveUpStageAndMoveMapSelect
	/// becomes SelectStage, refreshes dungeon stamina, clears the starting-again flag and loads
	/// MenuAttackMonster.
	/// </summary>
	public static void LoadScene( StageKind loadStageKind )
    {
        if (loadStageKind == StageKind.GiveUpStageAndMoveMain)
            loadStageKind = StageKind.MenuMain;
        else if (loadStageKind == StageKind.GiveUpStageAndMoveMapSelect)
            loadStageKind = StageKind.SelectStage;


        if(loadStageKind == StageKind.SelectStage)
            GHGlobal.windowdungeonData.RefreshWindowDungeonStamina();
        if (loadStageKind == StageKind.SelectStage || loadStageKind == StageKind.MenuMain)
            GHGlobal.instance.SetIsStartingAgain(false);


        string sceneName = GetSceneFileName(loadStageKind);
        instance.LoadSceneByName(sceneName);
	}

	
	/// <summary>
	/// Several kinds share a file; DefenceField, GuardianSetup, Crusader and GuildWar all give
	/// DefenceField01. Kinds with no case give an empty string, which the coroutine treats as no
	/// load.
	/// </summary>
	public static string GetSceneFileName( StageKind loadStageKind )
	{
		string nextSceneFileName = string.Empty;
		
		switch( loadStageKind )
		{
            // Returns the currently loaded level's name, so the same scene is loaded again.
            case StageKind.ReloadScene            : nextSceneFileName = Application.loadedLevelName;  break;
			case StageKind.InfiniteWar:
				nextSceneFileName = "InfiniteWar";
				break;
            case StageKind.Title:
                nextSceneFileName = "MenuTitle";
                break;
            case StageKind.Intro:
                nextSceneFileName = "MenuIntro";
                break;
			case StageKind.SelectStage:
				nextSceneFileName = "MenuAttackMonster" ;
				break;

            case StageKind.DefenceField:
            case StageKind.GuardianSetup:
				nextSceneFileName = "DefenceField01" ;
				break;
            case StageKind.MenuMain:
            case StageKind.FindMatchUser:
				nextSceneFileName = "MenuMain01" ;
				break;
			case StageKind.BossRaid:
				nextSceneFileName = "BossRaid01" ;
				break;

            case StageKind.Crusader:
                nextSceneFileName = "DefenceField01";
                break;

            case StageKind.GuildWar:
                nextSceneFileName = "DefenceField01";
                break;


			default:
				nextSceneFileName = string.Empty;
				break;
		}
		
		return nextSceneFileName ;
	}


	IEnumerator LoadSceneByNameCo( string nextSceneOriginalName)
	{
		// Leaving here happens before ingLoad is set, so an empty name never blocks later
		// requests.
		if( string.IsNullOrEmpty(nextSceneOriginalName) ) yield break ;

        float startTime = Time.realtimeSinceStartup;

		ingLoad = true ;
		LoadingAnimatiion.ingLoadingAnimation = true ;
		PreviousSceneName = Application.loadedLevelName ;

        // Polls once per frame; the transition does not go on while the server popup queue count
        // is above zero.
        while (ServerMessage.popupMessageCountQueue > 0)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("ServerMessage.popupMessageCountQueue > 0 :: {0}", ServerMessage.popupMessageCountQueue));
            }

            yield return null;
        }


		if( TutorialProcess.instance != null )
		{
			(TutorialProcess.instance.transform.FindChild("Camera/Panel").GetComponent<Transform>()).gameObject.SetActive(false);
			TutorialProcess.instance.fingerIcon.SetActive( false );
		}

        // Coroutines on outgoing components are stopped before the unload callbacks run and before
        // any scene change.
        OnUnloadStopCoroutine();

		StagePropertie.ExcuteUnLoadCB();

		asyncOperation = null ;

		string nextSceneLowCaseName = nextSceneOriginalName.ToLower();
		
        // Waits until BundleManager reports its loading complete before the bundles are unloaded
        // below.
        while (BundleManager.LoadComplete == false)
        {
            yield return null;
        }



        if(GHGlobal.instance)
        {
            GHGlobal.instance.mainThreadExcuteFn.Add((BGMPlayer.instance).FadeOut);
        }

		yield return StartCoroutine(LoadingAnimatiion.StaticInitLoadingAnimation());

		// Switches to an intermediate scene first, then empties the keep list so UnLoadBundles is
		// given no stage resources to keep.
		Application.LoadLevel("BundleUnloadScene");
        
		BundleManager.keepStageResourceNames.Clear();
		BundleManager.UnLoadBundles();

        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;

		// A bundle scene's bundle is loaded under the lower-case name before LoadLevelAsync is
		// called with the original name.
		if( BundleManager.instance.IsAssetBundle(nextSceneOriginalName) )
		{
			yield return StartCoroutine( BundleManager.instance.LoadSceneBundleCo( nextSceneLowCaseName ) ) ;
			asyncOperation = Application.LoadLevelAsync(nextSceneOriginalName) ;
		}
		else
		{
			asyncOperation = Application.LoadLevelAsync(nextSceneOriginalName) ;

		}
		// Runs alongside the load, driven by the same AsyncOperation that this coroutine then
		// waits on.
		StartCoroutine( LoadingAnimatiion.StaticStartLoadingAnimation( asyncOperation ));
		
		yield return asyncOperation ;


        
		TagManager.instance.DeleayRefreshUITag();

        NewAlarmManager.instance.IconAllRefresh();

        if (GHGlobal.instance)
        {
            GHGlobal.instance.mainThreadExcuteFn.Add((BGMPlayer.instance).FadeIn);
        }
        

		LoadingAnimatiion.StaticOnLevelWasLoaded() ;
		
		// 이전 씬과 이 씬 파일 이름 같으면 언로드 하면 안됨
		if( previousSceneBundle != null && previousSceneBundle.bundleName != nextSceneLowCaseName)
		{
			BundleManager.UnLoadBundle(previousSceneBundle.bundleName, false) ;
		}
		
		// The record is then overwritten with the new scene's lower-case name and, when present,
		// its AssetBundle, for the next transition.
		if( previousSceneBundle == null ) previousSceneBundle = new ABPrefabType();
		
		previousSceneBundle.prefabName = nextSceneLowCaseName ;
		previousSceneBundle.bundleName = nextSceneLowCaseName ;
        
        lock(BundleManager.CurrentLoadedAssetBundles)
        {
            if( BundleManager.CurrentLoadedAssetBundles.ContainsKey(nextSceneLowCaseName) )
            {
                previousSceneBundle.assetBundle = BundleManager.CurrentLoadedAssetBundles[nextSceneLowCaseName];
            }
        }
		
		GHGlobal.ClearSoundBuffer();

        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("Scene LoadTime : {0} Sec :: {1}", Time.realtimeSinceStartup - startTime, Time.realtimeSinceStartup));

        //화면 플립 속도 줄이기위해 카운트 제거
        if (GHGlobal.instance)
        {
            if (GHGlobal.ShowDebugLog && GHGlobal.instance.GetComponent<GUIText>().enabled)
                Debug.Log("set GHGlobal.instance.guiText.enabled == false");
            GHGlobal.instance.GetComponent<GUIText>().enabled = false;
        }

        if (TutorialProcess.instance != null)
		{
			(TutorialProcess.instance.transform.FindChild("Camera/Panel").GetComponent<Transform>()).gameObject.SetActive(true);
		}

		if( ServerMessage.instance )
		{
			ServerMessage.instance.SendRequestNotiPopupMessage();
		}

		ServerMessage.DisableUICamera( 0f, true ) ;

		if(ChattingUI.instance) ChattingUI.instance.MessageChattingBoxOff();

		// Released only after all post-load steps, so ApplicationIsLoadingLevel can already be
		// false while ingLoad is still true.
		ingLoad = false ;

	}


	/// <summary>
	/// Components whose coroutines must end when the scene unloads; the set is emptied after each
	/// unload, so components must register again for each scene.
	/// </summary>
	public static System.Collections.Generic.HashSet<MonoBehaviour> needStopAllCorutineComponents = new System.Collections.Generic.HashSet<MonoBehaviour>();

    public static void OnUnloadStopCoroutine()
    {
        foreach(MonoBehaviour component in needStopAllCorutineComponents)
        {
            // The null test also skips Unity objects that are already destroyed, because Unity's
            // == null is true for them.
            if(component != null)
            {
                component.StopAllCoroutines();
            }
        }
        
        needStopAllCorutineComponents.Clear();

		// Attackables are stopped, but the list itself is left unchanged.
		for( int i = 0 ; i < Attackable.attackables.Count ; i++ )
		{
			if( Attackable.attackables[i] == null ) continue ;
			
			Attackable.attackables[i].StopAllCoroutines();
			
		}
    }

    /// <summary>
    /// Does nothing when GlobalData is absent or the room id has no dungeon entry; otherwise loads
    /// that entry's LoadName.
    /// </summary>
    internal static void LoadScene(int m_roomCid)
    {
        if (GlobalData.instance && GlobalData.instance.dungeonAttributeMap.ContainsKey(m_roomCid))
        {
            SceneLoader.LoadScene(GlobalData.instance.dungeonAttributeMap[m_roomCid].LoadName);    
        }
            
    }
}
