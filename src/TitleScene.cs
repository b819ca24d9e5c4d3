/*
 * Runs the title flow once per launch and then hands off to the next scene. Start reads the stored
 * terms flag and takes one of two paths. First-run users get Facebook init, language choice, the
 * opening movie, the terms view, the download wait and the opening story. Returning users only
 * load the BGMPlayer bundle. Both paths then wait for the server connection and call LoadLevel.
 * BeginNextScene waits for ServerMessage and GlobalData before loading MenuMain, adding the
 * TutorialProcess object when the tutorial step is mid-range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using UnityEngine;


public class TitleScene : MonoBehaviour
{
	/// <summary>
	/// Static, so it stays true until the first TitleScene is destroyed or its Start finishes. This
	/// limits the download wait to the first title shown in a process.
	/// </summary>
	public static bool isFirstStart = true;
	public static TitleScene instance;

	/// <summary>
	/// Nothing in this class sets it; the first-run path waits on it while isFirstStart holds.
	/// </summary>
	public bool isReadyDownloading;

	/// <summary>
	/// Keeps BeginNextScene from being started twice by the same instance.
	/// </summary>
	private bool alreadyLoadLevel;

	/// <summary>
	/// 이미 타이틀을 통해 오프닝의 출력을 검사하는 변수입니다.
	/// </summary>
	private static bool isOpeningMovieStart;

	// 이 변수는 맥에서 배포버전 테스트시 로딩을 기다리기 위함.
	private bool isReadyTitleScene;

	// 약관 동의가 완료되었는지
	public static bool hspAgreeTerms = false;

	private void Awake()
	{
		instance = this;
		isReadyTitleScene = false;
	}

	private void OnDestroy()
	{
		isFirstStart = false;
		instance		= null;
	}

	/// <summary>
	/// Start calls this as its last step.
	/// </summary>
	private void LoadLevel()
	{
		if ( alreadyLoadLevel )
			return;

		alreadyLoadLevel = true;

		StartCoroutine( BeginNextScene() );
	}

	IEnumerator BeginNextScene()
	{
		// 컨넥션의 종료를 대기.
		while ( ServerMessage.instance == null ||
		        ServerMessage.instance.connectedState != ServerMessage.ConnectedState.Connected ||
		        GlobalData.instance == null )
			yield return null;

		yield return null;
		yield return null;

		// Step 0, steps of 5800 or more, and restarts load MenuMain only. Any other step, such as
		// 100, also loads the TutorialProcess bundle and keeps its singleton across scene loads.
		int step = TutorialProcess.GetTutorialProgressStep();

		// 튜토리얼 체크를 통한 씬 결정
		if ( step == 0 || step >= 5800 || GHGlobal.restartGame )
		{
			SceneLoader.LoadScene( StageKind.MenuMain );
		}
		else
		{
			SceneLoader.LoadScene( StageKind.MenuMain );
			yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( "TutorialProcess" ) );
			TG.DontDestroyOnLoad( GHStage.InstantiateSingletonObject( "TutorialProcess" ) );
		}
	}

	/// <summary>
	/// 맥에서 배포버전 테스트시 로딩을 기다리기 위함.
	/// </summary>
	public bool GetIsReadyTitleScene()
	{
		return isReadyTitleScene;
	}

	private IEnumerator Start()
	{
		hspAgreeTerms				= PlayerPrefs.GetInt( "HspAgreeTerms" ).ToBool();
		// A user counts as new exactly when the terms flag was not stored as agreed.
		ServerMessage.NewUser = !hspAgreeTerms;

		string operatingSystem = SystemInfo.operatingSystem;
		if ( GHGlobal.ShowDebugLog )
			Debug.Log( string.Format( "operatingSystem.IndexOf(Android OS 5): {0}", operatingSystem.IndexOf( "Android OS 5" ) ) );

		if ( !hspAgreeTerms )
		{
			// Facebook is set up only on the first-run path. ActivateApp is skipped when the OS
			// string contains "Android OS 5".
			FB.Init( () =>
			         {
				         Debug.Log( string.Format( "FB.Init()" ) );

				         GHFacebookManager.isFaceBookInit = true;

				         // Android OS 5 Cardboard 에서 앱 실행 안되는 문제 때문에 구글에서 진단 요청함.
				         if ( operatingSystem.IndexOf( "Android OS 5" ) != -1 )
				         {
					         Debug.Log( "Not excute FB.ActivateApp" );
				         }
				         else
				         {
					         Debug.Log( "FB.ActivateApp();" );
					         FB.ActivateApp();
				         }
			         } );
		}

		// 언어 선택
		int islanguageSelected = PlayerPrefs.GetInt( "GHLanguageSelected", 0 );

		// The stored flag is set to 1 after the choice, so later launches skip the prompt and mark
		// the selection done directly.
		if ( islanguageSelected == 0 )
		{
			TG.FirstExcuteLog( "Language Select Init" );

			GHLanguageSelection.instance.Init();
			GHGlobal.SetGuiText( "Wait for selecte language" );
			while ( !GHLanguageSelection.instance.isSelectedLanguage )
				yield return null;

			PlayerPrefs.SetInt( "GHLanguageSelected", 1 );
		}
		else
		{
			GHLanguageSelection.instance.isSelectedLanguage = true;
		}

		TG.FirstExcuteLog( "Localize Init Start" );

		if ( !hspAgreeTerms )
		{
            var isKorean = Localization.instance.currentLanguage == "Korean";

            //오프닝 무비 출력

            if (!isOpeningMovieStart)
            {
                TG.FirstExcuteLog("Opening Movie Start");
                Handheld.PlayFullScreenMovie("intro_movie.mp4", Color.black,
                                             FullScreenMovieControlMode.CancelOnInput,
                                             FullScreenMovieScalingMode.Fill);
                isOpeningMovieStart = true;
                if (isKorean)
                {
                    yield return null;
                    yield return null;
                }
            }

			if ( GHGlobal.ShowDebugLog )
				Debug.Log( "//배경음악 재생." );

			BundleManager.LoadSingletonObject( "BGMPlayer", "BGMPlayer" );

			if ( GHGlobal.ShowDebugLog )
				Debug.Log( "//약관을 부른다.. " );
            
			// The terms view appears only in the editor or for Korean. In the editor the flag is
			// forced true right away, so the wait below never blocks there. Since
			// termsAgreeComplete is static and never reset here, a true value carries over.
			if ( Application.isEditor || isKorean )
			{
				if ( GHGlobal.ShowDebugLog )
					Debug.Log( string.Format( "약관 동의 띄움, HSPUtil.GetCountryCode : {0} ", Localization.instance.currentLanguage ) );

                TG.FirstExcuteLog("Agree UI Start");
				HSPUtil.ShowTermsView( true, result =>
				                             {
					                             termsAgreeComplete = result;
				                             } );
				GHGlobal.SetGuiText( "Wait for 약관동의" );
				if ( Application.isEditor )
				{
					Debug.Log( "Application.isEditor termsAgreeComplete = true" );
					termsAgreeComplete = true;
				}

				while ( !termsAgreeComplete )
					yield return null;
			}

			MATGH.NotExistingUserAndMesureSession();

			// hspAgreeTerms = false => true
			hspAgreeTerms = true;
			Debug.Log( "HspAgreeTerms => 1" );
			PlayerPrefs.SetInt( "HspAgreeTerms", 1 );

			//프리로딩 대기
			TG.FirstExcuteLog( "Download Agree UI Start" );
			if ( isFirstStart && !isReadyDownloading )
				GHGlobal.SetGuiText( "Wait for Agree Download" );

			// The loop only blocks on the first start in this process.
			while ( isFirstStart && !isReadyDownloading )
				yield return null;
			// ~프리로딩 대기 

			if ( GHGlobal.ShowDebugLog )
				Debug.Log( "오프닝 텍스트 애니메이션 시작." );

			TG.FirstExcuteLog( "Opening Scene Start" );
			OpeningStory.instance.Init();
			GHGlobal.SetGuiText( "Wait for Opening Animation" );
			while ( !OpeningStory.instance.isAnimationEnd )
				yield return null;

			TG.FirstExcuteLog( "Opening Scene End" );
		}
		else
		{
			if ( GHGlobal.ShowDebugLog )
				Debug.Log( "//배경음악 재생." );

			GHGlobal.SetGuiText( "Wait for Load BGMPlayer" );
			yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( "BGMPlayer" ) );
			BundleManager.LoadSingletonObject( "BGMPlayer", "BGMPlayer" );
		}

		// Read through GetIsReadyTitleScene; set on both paths before the network wait.
		isReadyTitleScene = true;

		if ( GlobalProgressBar.instance )
			GlobalProgressBar.instance.EnableCamera( true );

		//네트워크 체크.
		while ( ServerMessage.instance && ServerMessage.instance.connectedState != ServerMessage.ConnectedState.Connected )
			yield return null;

		// 맥에서 테스트시 넘어가는문제 때문에...
		isFirstStart = false;

		LoadLevel();
	}

	/// <summary>
	/// 약관Obj가 생성된 후, 약관 동의가 완료될 때까지 대기하고 for true.
	/// 이 변수는 Coroutine이 사용.
	/// </summary>
	internal static bool termsAgreeComplete = false;
}
