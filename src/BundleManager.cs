/*
 * Downloads Unity asset bundles from a CDN, keeps them in Unity's cache, and loads objects from
 * them. It falls back to Resources when a bundle gives nothing. Start waits for language selection
 * and terms, then calls BeginCdnUpdate. BeginCdnUpdate sets the addresses and starts CdnUpdateCo
 * through WaitCdnCorutine. CdnUpdateCo reads the control file and builds cachedBundleMap. It
 * fetches the essential bundles in a fixed order, registers atlases and fonts, downloads the
 * priority queue at most ten at a time and retries failures, then hands the rest to
 * LateDownLoadAssetBundle. The static maps of loaded, in-flight and failed bundles are shared by
 * all of these. An ingCdnUpdateVersion of -1 means no update is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class BundleManager : MonoBehaviour {
    /// <summary>
    /// Base address used instead of the live one when the CDN version is below 100;
    /// SetBundleFileAddress then appends the version folder and the platform folder.
    /// </summary>
    public string devBundleAddress = "http://203.0.113.18:13000/build/assetbundles/";
    string globalBetaBundleAddress = "http://bundles.example/02_alpha/";
    string globalLiveBundleAddress = "http://bundles.example/01_live/";
    /// <summary>
    /// Refilled by CdnUpdateCo from the control file on every update, holding only entries not
    /// flagged as deleted, sorted by ascending priority.
    /// </summary>
    public List<BundleType> bundles = new List<BundleType>();
    string cdnAddress = string.Empty;
    string versionFileAddress = string.Empty;
    /// <summary>
    /// Name of the control file; its first line is the bundle version number and every later line
    /// describes one bundle.
    /// </summary>
    public const string versionFileName = "bundleControlFile.txt";
    /// <summary>
    /// A bundle line is split on spaces, and each field is read by its distance from the end so
    /// that names with spaces still parse. For "ui atlas 12 3456 0 1" (six tokens) the version is
    /// token 6-4=2 ("12"), the CRC token 3, the delete flag token 4 and the priority token 5. The
    /// name joins tokens 0 to 1 as "ui atlas". A line with exactly five tokens has a one-word name.
    /// </summary>
    public const int BundleInfoDefaultLength = 5;
    public const int BundleNameEndOffset = 4;
    public const int BundleVersionEndOffset = 4;
    public const int BundleCRCEndOffset = 3;
    public const int BundleDeleteStateEndOffset = 2;
    public const int BundlePriorityEndOffset = 1;

    /// <summary>
    /// Upper bound on DownLoadbundle coroutines running at once, compared with
    /// downLoadbundleThreadCount by the throttled loops in CdnUpdateCo and
    /// DownLoadErrorBundleCoroutine.
    /// </summary>
    int MaxDownloadThreadCount = 10;
    int MaxErrorBundleDownloadThreadCount = 1;
    /// <summary>
    /// Uncached bundles with priority of zero or less, downloaded before the game continues; failed
    /// bundles are put back here for each retry round.
    /// </summary>
    Queue<BundleType> needDownloadBundleQueue = new Queue<BundleType>();
    /// <summary>
    /// Uncached bundles with positive priority, downloaded one at a time by LateDownLoadAssetBundle
    /// after startup.
    /// </summary>
    Queue<BundleType> lateDownloadBundleQueue = new Queue<BundleType>();

    /// <summary>
    /// Bundle names that UnLoadBundles leaves loaded, in addition to keepBundleList.
    /// </summary>
    public static HashSet<string> keepStageResourceNames = new HashSet<string>();
    public static List<GameObject> needDestroyGameObject = new List<GameObject>();
    static string cdnFolderAddress = string.Empty;
    /// <summary>
    /// Opened bundles keyed by bundle name. A key whose value is null marks a bundle that
    /// LoadSceneBundleCo, Load or CheckValidateBundle is still opening; Load treats such an entry
    /// as unusable.
    /// </summary>
    public static Dictionary<string, AssetBundle> CurrentLoadedAssetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Names whose download or open is in progress; ReadyToLoadAssetBundle waits on its own name
    /// and LateDownLoadAssetBundle waits for the whole set to empty.
    /// </summary>
    static HashSet<string> ingDownLoadingAssetBundles = new HashSet<string>();
    /// <summary>
    /// Lowercase names added through AddKeepBundleList; survives UnLoadBundles and is cleared when
    /// the live instance is destroyed.
    /// </summary>
    public static HashSet<string> keepBundleList = new HashSet<string>();
    /// <summary>
    /// Names for which ReadyToLoadAssetBundle downloads nothing and returns at once.
    /// </summary>
    public static HashSet<string> LoadedResoruceFolderAndDownloadAsset = new HashSet<string>();
    /// <summary>
    /// Filled only during a runtime update with every bundle whose listed version was not cached;
    /// LoadSceneBundleCo reopens these even when a copy is already loaded.
    /// </summary>
    public static HashSet<string> runtimeUpdateBundle = new HashSet<string>();

    /// <summary>
    /// Result holder passed into DownLoadBundleControlFile, which as a coroutine cannot return
    /// values: str gets the text and error the failure message.
    /// </summary>
    public class TempStringClass {
        public string str;
        public string error;
    }

    /// <summary>
    /// Stays null until CdnUpdateCo builds it, and several waits poll for that. Keys are each
    /// BundleType's filenameWithoutExtension.
    /// </summary>
    public static Dictionary<string, BundleType> cachedBundleMap;

    public static BundleManager instance;

    /// <summary>
    /// Opens a bundle listed in cachedBundleMap and then loads every resource that
    /// SceneDependentInfos lists for it. If the name is not in the map, only a warning is logged.
    /// The bundle is opened from cache or downloaded when it is not loaded yet, or when it is
    /// flagged by a runtime update.
    /// </summary>
    public IEnumerator LoadSceneBundleCo(string bundleName) {
        bundleName = bundleName.ToLower();

        if (!cachedBundleMap.ContainsKey(bundleName)) {
            Debug.LogWarning(string.Format("cachedBundleMap에 없는 번들 입니다. : {0}", bundleName));
            yield break;
        }

        BundleType bundleType = cachedBundleMap[bundleName];

        if (!CurrentLoadedAssetBundles.ContainsKey(bundleName) || runtimeUpdateBundle.Contains(bundleName)) {
            ingDownLoadingAssetBundles.Add(bundleName);

            // The null placeholder is set before the first yield, so a Load of this bundle during
            // the download sees a pending entry instead of opening a second copy.
            if (!runtimeUpdateBundle.Contains(bundleName)) {
                //번들을 저장하기위해 게임상에서 추가 다운로드를 한 경우
                CurrentLoadedAssetBundles[bundleName] = null;
            }
            string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundleType.filenameWithoutExtension);

            // Unity uses the cached copy when it holds this version; otherwise it downloads,
            // checks the CRC and caches the result.
            using (WWW www = WWW.LoadFromCacheOrDownload(filePath, bundleType.version, bundleType.crc)) {

                // During a runtime update the old copy is unloaded first, so only the new version
                // is registered under this name.
                if (runtimeUpdateBundle.Contains(bundleName)) {
                    //번들을 갱신중인 경우
                    if (CurrentLoadedAssetBundles.ContainsKey(bundleName)) {
                        UnLoadBundle(bundleName);
                    }
                }

                yield return www;
                ingDownLoadingAssetBundles.Remove(bundleName);

                if (www.error != null) {
                    Debug.LogWarning(string.Format("Error : {0}, {1}", filePath, www.error));
                }

                // Removing the key, including the placeholder, lets a later call try this bundle
                // again from scratch.
                if (www.assetBundle == null) {
                    Debug.LogError(string.Format("www.assetBundle == null :: {0}, {1}", filePath, www.error));
                    CurrentLoadedAssetBundles.Remove(bundleName);
                    yield break;
                }
                CurrentLoadedAssetBundles[bundleName] = www.assetBundle;
            }
        }
        if (SceneDependentInfos.instance && SceneDependentInfos.instance.sceneDependentResourceMap != null && SceneDependentInfos.instance.sceneDependentResourceMap.ContainsKey(bundleName)) {
            List<ResourceType> sceneDependentResource = SceneDependentInfos.instance.sceneDependentResourceMap[bundleName];

            foreach (ResourceType resourceName in sceneDependentResource) {
                string checkBundleName = resourceName.name;
                // This resource is skipped here, as it is in Load, so it is never fetched through
                // this path.
                if (checkBundleName == "sandolgothicm") continue;

                // Each dependency is made available in the cache before Load opens it, one after
                // another and not in parallel.
                yield return StartCoroutine(ReadyToLoadAssetBundle(checkBundleName));//번들로 패치되는 리소스는 다운로드
                Load(checkBundleName, ResourceType.GetSystemEnum(resourceName.resourceType));
            }
        }

        if (GHGlobal.ShowDebugLog) {
            Debug.Log(string.Format("LoadSceneBundleCo ::{0} bundle load Complete!",bundleName));
        }
    }



    /// <summary>
    /// Singleton setup: a second manager removes only its own component, leaving its GameObject
    /// alone, and skips all further setup.
    /// </summary>
    void Awake() {
        if (instance != null) {
            Destroy(this);
            return;
        }
        instance = this;
        TG.DontDestroyOnLoad(gameObject);
        // Persistent per-bundle failure counts, stored under this key and used to offset bundle
        // versions when the control file is parsed.
        errorBundleList = new GHGlobal.StringIntDataClass("ErrorBundleList");

        // These bundles stay loaded when UnLoadBundles clears the others; names are lowercased to
        // match the dictionary keys.
        AddKeepBundleList("SceneDependentInfos");
        AddKeepBundleList("GlobalData");
        AddKeepBundleList("goblinhunteroption");
        AddKeepBundleList("MenuContentsUI");
        AddKeepBundleList("MenuContentsUI2");
        AddKeepBundleList("StageUIRoot");
    }

    /// <summary>
    /// Builds cdnFolderAddress and versionFileAddress from the CDN version. With cdnVersion 57 the
    /// base is devBundleAddress, which gives "&lt;dev&gt;57/android/", and the control file path is
    /// that folder plus the lowercased file name. Version 150 uses the live address the same way.
    /// The version is also shown in the debug GUI text.
    /// </summary>
    void SetBundleFileAddress(int cdnVersion) {
        string guiMsg = string.Empty;

        bool manualSetAddress = false;//cdn version과 관계없이 강제 세팅을 원할 시 사용함

        guiMsg = "GS_BUILD_MODE_LIVE";
        cdnAddress = globalLiveBundleAddress;


        // Set unconditionally, so the version folder is always appended below.
        manualSetAddress = true;
        if (cdnVersion < 100) {
            cdnAddress = devBundleAddress;
            manualSetAddress = true;
        }


        if (manualSetAddress) {
            cdnAddress = string.Format("{0}{1}/", cdnAddress, cdnVersion);
            if (GHGlobal.ShowDebugLog) {
                Debug.Log(cdnAddress);
            }
        }

        cdnFolderAddress = string.Format(string.Format("{0}android/", cdnAddress));
        guiMsg += ", UNITY_ANDROID";
        versionFileAddress = string.Format("{0}{1}", cdnFolderAddress, versionFileName);
        // Only the control file path is lowercased; cdnFolderAddress keeps its case for bundle
        // paths.
        versionFileAddress = versionFileAddress.ToLower();//파일 다운로드 경로를 소문자로 한다
        if (GHGlobal.ShowDebugLog) {
            Debug.LogWarning(guiMsg);
        }

        string cdnStr = "None";
        cdnStr = "L ";
        if (GHGlobal.instance && ServerMessage.instance) {
            GHGlobal.instance.SetGuiTextBase(string.Format("C{0} I{1} {2}{3}", ServerMessage.instance.GetGameVersion(), ServerMessage.instance.iVersion, cdnStr, cdnVersion));
        }
    }


    /// <summary>
    /// Keys are compared in lowercase by UnLoadBundles, so names added in any case still match.
    /// </summary>
    public static void AddKeepBundleList(string keepBundleName) {
        keepBundleList.Add(keepBundleName.ToLower());
    }

    /// <summary>
    /// Only the live singleton clears the shared keep list; a duplicate destroyed in Awake leaves
    /// it untouched.
    /// </summary>
    void OnDestroy() {
        if (instance == this) {
            instance = null;
            keepBundleList.Clear();
        }
    }

    /// <summary>
    /// Does nothing for an empty name or a name that is not in the dictionary. It removes the entry
    /// even when it is a null placeholder. unloadAllLoadedObjects is forwarded to
    /// AssetBundle.Unload, where true also destroys objects already loaded from the bundle.
    /// </summary>
    public static void UnLoadBundle(string bundleName, bool unloadAllLoadedObjects = false) {
        if (string.IsNullOrEmpty(bundleName)) {
            if (GHGlobal.ShowDebugLog) {
                Debug.Log("bundleName is null");
            }
            return;
        }
        if (!CurrentLoadedAssetBundles.ContainsKey(bundleName)) {
            return;
        }

        if (CurrentLoadedAssetBundles[bundleName] != null) {
            CurrentLoadedAssetBundles[bundleName].Unload(unloadAllLoadedObjects);
        }

        CurrentLoadedAssetBundles.Remove(bundleName);
    }

    /// <summary>
    /// Unloads every bundle not in keepBundleList or keepStageResourceNames, keeping objects
    /// already created from them. The names are gathered first because a dictionary cannot be
    /// changed while it is being enumerated; the list called keepResources holds the bundles being
    /// released.
    /// </summary>
    public static void UnLoadBundles() {
        List<string> keepResources = new List<string>();
        foreach (KeyValuePair<string, AssetBundle> assetBundle in CurrentLoadedAssetBundles) {
            if (!keepBundleList.Contains(assetBundle.Key) && !keepStageResourceNames.Contains(assetBundle.Key)) {
                keepResources.Add(assetBundle.Key);
            }
        }

        for (int i = 0; i < keepResources.Count; ++i) {
            AssetBundle currentAssetBundle = CurrentLoadedAssetBundles[keepResources[i]];
            if (currentAssetBundle != null) {
                currentAssetBundle.Unload(false);
            }
            CurrentLoadedAssetBundles.Remove(keepResources[i]);
        }

        // A full collection runs after the unloads to reclaim the managed memory the bundles held.
        System.GC.Collect();
    }

    /// <summary>
    /// Button handler for the retry dialog shown by DownLoadErrorBundleCoroutine. It unsubscribes
    /// itself so each dialog is answered once. Clearing WaitQuery releases that coroutine's wait. A
    /// button whose text matches neither localized label leaves queryResultRetryDownLoad at true,
    /// as set before the dialog.
    /// </summary>
    void OnAlertButtonPopupMessage(string buttonString) {
        if (GHGlobal.ShowDebugLog) {
            Debug.Log(buttonString);
        }
        ServerMessage.DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(OnAlertButtonPopupMessage);

        WaitQuery = false;


        string okString = GetLoc.Get("확인");
        string cancelString = GetLoc.Get("취소");

        if (buttonString == okString) {
            queryResultRetryDownLoad = true;
        } else if (buttonString == cancelString) {
            queryResultRetryDownLoad = false;
        }
    }

    /// <summary>
    /// Handler for the network-error dialog raised by CdnUpdateCo. It reruns Start from the
    /// beginning. OnExitCdnUpdateCo has already reset ingCdnUpdateVersion to -1, so the same
    /// version is not rejected as already running.
    /// </summary>
    void ReStartCdnDownLoad(string buttonString) {
        if (GHGlobal.ShowDebugLog) {
            Debug.Log(buttonString);
        }
        ServerMessage.DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(ReStartCdnDownLoad);

        StartCoroutine(Start());
    }


    /// <summary>
    /// Set while a retry dialog waits for an answer.
    /// </summary>
    bool WaitQuery = false;
    bool queryResultRetryDownLoad = false;
    /// <summary>
    /// The stop flags ask a running coroutine to end at its next check; the ing flags tell whether
    /// it is still running.
    /// </summary>
    bool stopLateDownLoadAssetBundle = false;
    bool ingLateDownLoadAssetBundle = false;
    bool stopCdnUpdateCo = false;
    bool ingCdnUpdateCo = false;
#region update bundle file

    /// <summary>
    /// -1 means no CDN update is running; any other value is the version currently being applied.
    /// </summary>
    static int m_ingCdnUpdateVersion = -1;
    public static int ingCdnUpdateVersion {
        get { return m_ingCdnUpdateVersion; }
        set { 
            m_ingCdnUpdateVersion = value;
            if (GHGlobal.ShwoDownLoadBundleLog) {
                Debug.Log(string.Format("ingDownLoadingAssetBundles : {0}", m_ingCdnUpdateVersion));
            }
        }
    }
    /// <summary>
    /// Starts an update to cdnVersion unless that same version is already running. The addresses
    /// are set before that check, so they change even when the call returns early. With
    /// sendToResult the running work is asked to stop and the update is treated as a runtime
    /// update.
    /// </summary>
    public void BeginCdnUpdate(int cdnVersion, bool sendToResult) {
        SetBundleFileAddress(cdnVersion);

        if (ingCdnUpdateVersion == cdnVersion) {
            if (GHGlobal.ShowDebugLog) {
                Debug.Log("ingCdnUpdateVersion == cdnVersion");
            }
            return;
        }

        if (sendToResult) {
            ingDownLoadingAssetBundles.Clear();
            if (ingLateDownLoadAssetBundle) {
                stopLateDownLoadAssetBundle = true;
            }
            if (ingCdnUpdateCo) {
                stopCdnUpdateCo = true;
            }

            // Stopping by name works because CdnUpdateCo is always started with the string
            // overload in WaitCdnCorutine.
            StopCoroutine("CdnUpdateCo");
            ingCdnUpdateCo = false;
        }

        ingCdnUpdateVersion = cdnVersion;

        // Any earlier waiter is replaced, so only the latest request starts CdnUpdateCo.
        StopCoroutine("WaitCdnCorutine");
        StartCoroutine("WaitCdnCorutine", sendToResult);
    }

    /// <summary>
    /// Waits until the late download and any previous update have finished before starting
    /// CdnUpdateCo. The stop flag is cleared first, so a stop meant for the old run does not cancel
    /// the new one. sendToResult becomes isRunTimeUpdate.
    /// </summary>
    IEnumerator WaitCdnCorutine(bool sendToResult) {
        while (ingLateDownLoadAssetBundle || ingCdnUpdateCo || setDownLoadbundle.Count > 0) {
            yield return null;
        }
        stopCdnUpdateCo = false;
        StartCoroutine("CdnUpdateCo", sendToResult);
    }

    /// <summary>
    /// Called on every exit of CdnUpdateCo, including cancellations. It returns the manager to idle
    /// so Start's wait loop and a later BeginCdnUpdate can proceed.
    /// </summary>
    void OnExitCdnUpdateCo() {
        ingCdnUpdateCo = false;
        stopCdnUpdateCo = false;
        ingCdnUpdateVersion = -1;
    }

    public static IEnumerator DownLoadBundleControlFile(string bundlecontrollFilePath, TempStringClass outString) {
        bundlecontrollFilePath = bundlecontrollFilePath.Trim();//개행문자 제거
        string fileName = GHGlobal.ConvertFileNameString(bundlecontrollFilePath);
        string folderPath = GHGlobal.GetCacheFolderPath();
        string fileSavePath = string.Format("{0}{1}", folderPath, fileName);
        // Cleared before any exit, so callers can treat an empty str as failure on every path.
        outString.str = string.Empty;

        if (string.IsNullOrEmpty(bundlecontrollFilePath)) {
            outString.error = "bundlecontrollFilePath is NullOrEmpty";
            yield break;
        }
        bool useCache = false;

        if (File.Exists(fileSavePath) && !useCache) {
            if (GHGlobal.ShowDebugLog) {
                Debug.Log("Use Cache");
            }
            WWW www = new WWW(string.Format("file://{0}", fileSavePath));
            yield return www;
            if (www.error != null) {
                outString.error = www.error;
                yield break;
            }
            outString.str = www.text;
        } else {
            if (GHGlobal.ShowDebugLog) {
                Debug.Log("Not Cache");
            }
            WWW www = new WWW(bundlecontrollFilePath);
            yield return www;
            if (www.error != null) {
                outString.error = www.error;
                yield break;
            }

            outString.str = www.text;
            //foldder가 존재하지 않으면 만든다
            if (!Directory.Exists(folderPath)) {
                Directory.CreateDirectory(folderPath);
            }

            FileStream fs = File.Create(fileSavePath);
            fs.Write(www.bytes, 0, www.size);
            fs.Close();
            if (GHGlobal.ShowDebugLog) {
                Debug.Log(string.Format("FileSaved {0}, {1}", folderPath, fileName));
            }
        }
    }
	/// <summary>
	/// Retries failed bundles in rounds. Each round moves every name from errorBundle into the
	/// priority queue and downloads them with the same throttling, waiting for all to finish.
	/// Failures in a round lead to a wait of 3 + retryDownLoadCount seconds: 3, 4 and then 5 s from
	/// a fresh count. Every third retry asks the user, and choosing cancel ends the loop. Callers
	/// reset retryDownLoadCount to zero before each call.
	/// </summary>
	IEnumerator DownLoadErrorBundleCoroutine(){
		while (errorBundle.Count > 0) {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Retry download(Error) : {0}\n",errorBundle.Count);
			
			foreach (string item in errorBundle) {
				needDownloadBundleQueue.Enqueue(cachedBundleMap[item]);
				sb.AppendLine(item);
			}
			errorBundle.Clear();
			// The progress bar total is this round's size only.
			allDownloadCount = needDownloadBundleQueue.Count;
			
            while (needDownloadBundleQueue.Count > 0)
            {
				AsyncOperation endAsyncOperation1 = null;
                // Post-increment tests the old value, so the 1st, 11th, 21st start (counts 0, 10,
                // 20) begins an unload of unused resources, and no further download starts until
                // it completes.
                if (downloadCount++ % 10 == 0)
                {
					endAsyncOperation1 = Resources.UnloadUnusedAssets();
                    print("Resources.UnloadUnusedAssets()"+downloadCount);
                }
				
				// && binds tighter than ||: the loop waits while ten downloads are running, or
				// while the unload begun this turn is unfinished.
				while (MaxDownloadThreadCount <= downLoadbundleThreadCount ||
					   endAsyncOperation1 != null && !endAsyncOperation1.isDone){
					yield return null;
					if (stopCdnUpdateCo) {
						OnExitCdnUpdateCo();
						yield break;
					}
				}
				
				StartCoroutine(DownLoadbundle(needDownloadBundleQueue.Dequeue()));
            }
			
			// All downloads of this round must end before errorBundle shows which ones failed
			// again.
			while(downLoadbundleThreadCount > 0){
				yield return null;
				if (stopCdnUpdateCo) {
					OnExitCdnUpdateCo();
					yield break;
				}
			}
			
			string errorStr = sb.ToString();
			if(!string.IsNullOrEmpty(errorStr)){
				Debug.LogWarning(errorStr);
			}
			
			if(errorBundle.Count == 0)
				break;
			
			//다운로드 실패한 경우 기다림
			yield return new WaitForSeconds(3+retryDownLoadCount);
			if (stopCdnUpdateCo) {
				OnExitCdnUpdateCo();
				yield break;
			}
			
			// Defaults to retrying, so rounds without a dialog continue; only a cancel answer sets
			// it false.
			queryResultRetryDownLoad = true;
			if(++retryDownLoadCount % 3 == 0){
				WaitQuery = true;
				ServerMessage.IncreasePopupMessageCountQueue();
				EtceteraUtil.AddAlertButtonClickedEvent(OnAlertButtonPopupMessage);
				EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("안내"), errorStr,
					new string[] { GetLoc.Get("확인"), GetLoc.Get("취소") });
			}
			
			//사용자가 응답할 때 까지 기다림
			while(WaitQuery){
				yield return null;
				if (stopCdnUpdateCo) {
					OnExitCdnUpdateCo();
					yield break;
				}
			}
			
			//재시도를 하지 않을 경우 리턴
			if (!queryResultRetryDownLoad) {
				break;
			}
		}
	}
	
    /// <summary>
    /// The full update run. It reads the control file, and resets Unity's cache when the bundle
    /// version changed. It builds cachedBundleMap and the two queues, then fetches the essential
    /// bundles one at a time in a fixed order, with retries between groups. It registers the
    /// atlases and fonts, waits for language and the user's download consent, then downloads the
    /// priority queue and the font bundles. Finally it starts the late download and, in a runtime
    /// update, refreshes GlobalData and SceneDependentInfos. Every cancellation point calls
    /// OnExitCdnUpdateCo.
    /// </summary>
    IEnumerator CdnUpdateCo(bool isRunTimeUpdate) {
        ingCdnUpdateCo = true;

        if (GHGlobal.ShowDebugLog) {
            Debug.Log(string.Format("cdn Address : {0}", versionFileAddress));
        }
        TempStringClass tempStringClass = new TempStringClass();
        GHGlobal.SetGuiText("DownLoad VersionFile");
        TG.FirstExcuteLog("Bundle Version File Download Start");
        yield return StartCoroutine(DownLoadBundleControlFile(versionFileAddress, tempStringClass));
        TG.FirstExcuteLog("Bundle Version File Download End");
        if (stopCdnUpdateCo) {
            OnExitCdnUpdateCo();
            yield break;
        }
        // A missing control file raises a dialog whose button reruns Start; the run ends here.
        if (string.IsNullOrEmpty(tempStringClass.str)) {
            TG.FirstExcuteLog("Bundle Version File Download Error");
            if (GHGlobal.ShowDebugLog) {
                Debug.Log(string.Format("vsersionWww.error : {0}, {1}", versionFileAddress, tempStringClass.error));
            }
            ServerMessage.IncreasePopupMessageCountQueue();
            EtceteraUtil.AddAlertButtonClickedEvent(ReStartCdnDownLoad);
            EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("_Network_Error"), string.Format("{0}\n{1}", GetLoc.Get("_Network_Error_Msg"), versionFileAddress),
                new string[] { GetLoc.Get("확인") });

            OnExitCdnUpdateCo();
            yield break;
        }
        string[] tempStrs = tempStringClass.str.Split('\n');

        // Zero when nothing is stored, which forces a cache reset on first run.
        int deviceBundleVersion = 0;
        if (PlayerPrefs.HasKey("BundleVersion")) {
            deviceBundleVersion = PlayerPrefs.GetInt("BundleVersion");
        }
        int bundleVersion = 0;
        if (!int.TryParse(tempStrs[0], out bundleVersion)) {
            TG.FirstExcuteLog("Bundle Version Read Error");

            ServerMessage.IncreasePopupMessageCountQueue();
            EtceteraUtil.AddAlertButtonClickedEvent(ReStartCdnDownLoad);
            EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("_Network_Error"), string.Format("{0}\n{1}", GetLoc.Get("_Network_Error_Msg"), "int.TryParse(tempStrs[0], out bundleVersion) == false"),
                new string[] { GetLoc.Get("확인") });
            OnExitCdnUpdateCo();
            yield break;
        }

        // When the stored version is missing or differs, the whole Unity bundle cache is cleaned
        // and the failure counts are cleared, so parsed versions again equal those in the file.
        if (deviceBundleVersion == 0 || deviceBundleVersion != bundleVersion) {

            TG.FirstExcuteLog("Bundle Reset Start");

            bool clearCacheResult = Caching.CleanCache();
            GHGlobal.SetGuiText("Delete Existed Bundle");

            while (!Caching.ready) {
                if (GHGlobal.ShowDebugLog) {
                    Debug.LogWarning("번들초기화중 ui 표시하기(기존 번들 지우고 있음)");
                }
                yield return null;
            }

            TG.FirstExcuteLog("Bundle Reset End");

            // Leaving here skips saving the new version below, so the next run cleans the cache
            // again.
            if (stopCdnUpdateCo) {
                OnExitCdnUpdateCo();
                yield break;
            }
            Debug.LogWarning(string.Format("clearCacheResult {0}", clearCacheResult));

            //번들을 리셋했다면 바뀌었으면 올바르지 않게 로드된 것이므로 지운다 
            errorBundleList.items.Clear();
            errorBundleList.WriteData();
        }

        deviceBundleVersion = bundleVersion;
        PlayerPrefs.SetInt("BundleVersion", deviceBundleVersion);


        bundles.Clear();
        for (int i = 1; i < tempStrs.Length; i++) {
            if (string.IsNullOrEmpty(tempStrs[i])) continue;

            string[] str = tempStrs[i].Split(' ');

            int isDelete = 0;
            // The delete flag is read even for malformed lines; a value of 1 drops the bundle from
            // the list.
            int.TryParse(str[str.Length - BundleDeleteStateEndOffset], out isDelete);
            if (isDelete == 1) continue;

            string bundleName = str[0];

            // More than five tokens means the name contained spaces; the extra leading tokens are
            // joined back with single spaces.
            if (str.Length > BundleInfoDefaultLength) {
                for (int j = 1; j < str.Length - BundleNameEndOffset; j++) {
                    bundleName = string.Format("{0} {1}", bundleName, str[j]);
                }
                Debug.LogWarning(string.Format("이름에 공백이 포함되어 있습니다. 번들 이름을 확인해주세요. : {0}", bundleName));
            }

            int versionNumber = 0;
            uint crc = 0;
            float priority = 0;

            uint.TryParse(str[str.Length - BundleCRCEndOffset], out crc);
            float.TryParse(str[str.Length - BundlePriorityEndOffset], out priority);
            if (int.TryParse(str[str.Length - BundleVersionEndOffset], out versionNumber)) {
                int modifyedLocalVersion = versionNumber;

                if (errorBundleList.items.ContainsKey(bundleName)) {
                    // Adding the failure count makes Unity treat a bundle that failed before as a
                    // new version and download it again. Version 12 with 2 recorded failures is
                    // requested as 14.
                    modifyedLocalVersion += errorBundleList.items[bundleName];
                }
                bundles.Add(new BundleType(bundleName, modifyedLocalVersion, crc, priority));
            } else {
                // A line whose version token does not parse is skipped; only its token count minus
                // one is logged.
                Debug.Log(str.Length - 1);
            }
        }

        // Ascending priority, so the queues below are filled from the lowest priority value
        // upward.
        bundles.Sort(delegate (BundleType x1, BundleType x2) { return x1.priority.CompareTo(x2.priority); });


        //다운로드 주비 완료 된 상황
		if (GlobalProgressBar.instance) {
			Destroy(GlobalProgressBar.instance.gameObject);
		}
		string abName = "LoadingUIPrefab";
		
		if (stopCdnUpdateCo) {
			OnExitCdnUpdateCo();
			yield break;
		}
		// The loading UI survives scene loads until it is destroyed at the end of this run.
		GameObject loadingUIPrefabGo = GHStage.InstantiateSingletonObject(abName);

		TG.DontDestroyOnLoad(loadingUIPrefabGo);
		
		GHGlobal.SetGuiText("Wait for Caching.ready");
		while (!Caching.ready) {
			yield return null;
		}
		if (stopCdnUpdateCo) {
			OnExitCdnUpdateCo();
			yield break;
		}
		// Rebuilt from scratch, so bundles dropped from the control file are no longer known to
		// Load or ReadyToLoadAssetBundle.
		cachedBundleMap = new Dictionary<string, BundleType>();
		// These are fetched one by one below through ReadyToLoadAssetBundle, so they are counted
		// but never queued.
		HashSet<string> essentialBundleNames = new HashSet<string>();
		essentialBundleNames.Add("0_init");
		essentialBundleNames.Add("scenedependentinfos");
		essentialBundleNames.Add("notosanscjkkr-medium");
		essentialBundleNames.Add("garuda");
		essentialBundleNames.Add("notosansthai-regular");
		essentialBundleNames.Add("0_default_altlas1");
		essentialBundleNames.Add("stagemapui");
        essentialBundleNames.Add("effectsprite");
        allDownloadCount = 0;
		for (int i = 0; i < bundles.Count; ++i) {
			string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundles[i].filenameWithoutExtension);
			cachedBundleMap[bundles[i].filenameWithoutExtension] = bundles[i];
			// Only bundles not cached at their listed version are scheduled. Priority 0 goes to
			// the priority queue and priority 2.5 to the late queue, unless checkBundle is 1,
			// which sends every non-essential bundle to the priority queue.
			if (!Caching.IsVersionCached(filePath, bundles[i].version)) {
				if (isRunTimeUpdate) {
					runtimeUpdateBundle.Add(bundles[i].filenameWithoutExtension);
				}
				
				if (essentialBundleNames.Contains(bundles[i].filenameWithoutExtension)) {//필수 번들 리스트에 포함된 경우
					allDownloadCount++; //WWW로 강제 다운로드
				} else if(checkBundle == 1 || bundles[i].priority <= 0){
					needDownloadBundleQueue.Enqueue(bundles[i]); //우선 다운로드 대기열
				} else { //백그라운드 다운로드
					lateDownloadBundleQueue.Enqueue(bundles[i]);
				}
			}
		}
		// A runtime update shows progress over every stale bundle, not only the essential ones.
		if (isRunTimeUpdate) {
			allDownloadCount = runtimeUpdateBundle.Count;
		}

        GameObject termsUIPrefabGameObject = GameObject.Find("TermsUIPrefab");
        Text alertText = null;
        Text AlertTextShadow = null;
        // The terms screen, when present, shows "Initialization n / 8" while the essential bundles
        // load.
        if (termsUIPrefabGameObject) {
            alertText = termsUIPrefabGameObject.transform.FindChild("Camera/Panel/MiddleAnchor/AlertText").GetComponent<Text>();
            AlertTextShadow = termsUIPrefabGameObject.transform.FindChild("Camera/Panel/MiddleAnchor/AlertTextShadow").GetComponent<Text>();
            if (alertText) {
                alertText.gameObject.SetActive(true);
                AlertTextShadow.gameObject.SetActive(true);
            }
        }
        TG.FirstExcuteLog("Essential Bundle Donwload Start");

        GHGlobal.SetGuiText("Init Bundle Start");

        // Eight title-screen steps. currentCount is advanced inside each SetTitleSceneText call,
        // so the GUI text that follows shows the next number: "Init Bundle 2/8" during the first
        // fetch.
        int currentCount = 1;
        int allCount = 8;
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        abName = "0_init";
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));

        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        abName = "SceneDependentInfos";
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));
        // Failures among the first two bundles are retried before SceneDependentInfos is
        // instantiated, because the steps after it depend on that object and on the localization
        // it enables.
        retryDownLoadCount = 0;
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(DownLoadErrorBundleCoroutine());
        
        GHStage.InstantiateSingletonObject(abName);//new로
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        //new로 생성하지 않으면 null 예외가 뜸
        if (GetLoc.loc == null && StagePropertie.GameMode != GHGlobal.GameMode.BundleTest) {
            GetLoc.Init();
        }

        abName = "NotoSansCJKkr-Medium";
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        abName = "Garuda";
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        abName = "NotoSansThai-Regular";
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);

        retryDownLoadCount = 0;
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(DownLoadErrorBundleCoroutine());

		TG.FirstExcuteLog("Essential Bundle Donwload End");

		//번들로드 이후에 스타일도 변경
		if (StagePropertie.GameMode == GHGlobal.GameMode.Title) {
			List<GameObject> rootGameObjectList = StagePropertie.GetRootGameObject();
            for (int i = 0; i < rootGameObjectList.Count; ++i) {
                GameObject rootGameObject = rootGameObjectList[i];
                if(rootGameObject == null) {
                    continue;
                }
                Text[] Texts = rootGameObject.GetComponentsInChildren<Text>(true);
                for(int j = 0; j < Texts.Length;++j) {
                    Texts[j].font = StagePropertie.StaticFont;
                }

                UILabel[] uiLabels = rootGameObject.GetComponentsInChildren<UILabel>(true);
                for(int j = 0; j < uiLabels.Length; ++j) {
                    uiLabels[j].font = StagePropertie.StaticUIFont;
                }
            }
		}

        /////////////////////////////////
        //번들을 나중에 받고 쓰지 않는 리소스는 지우고 한방에 로드 준비
        /////////////////////////////////


        abName = "0_default_altlas1".ToLower();
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));
        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);

        abName = "StageMapUI".ToLower();
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));

        retryDownLoadCount = 0;
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(DownLoadErrorBundleCoroutine());

        // Each atlas and font prefab is loaded by name through Load, which maps the name to its
        // bundle with SceneDependentInfos.GetBundleName. Its component is registered under the
        // lowercase name.
        string atlasName = string.Empty;
        GameObject atlasGo = null;

        atlasName = "BigAtlas".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        atlasName = "GlobalUIAtlas".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        atlasName = "EtcUIAtlas".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        atlasName = "GuardianListBook".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        atlasName = "StageMapUI".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        atlasName = "18ptMainIngame".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "24ptWhite".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "24ptYellow".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "24ptYellow_Ingame".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "30ptGreen".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "defaultFont".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "numberEffectP".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "textAlert".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "comboNumberBlue".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();

        atlasName = "comboNumberRed".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.uiFontMap[atlasName] = atlasGo.GetComponent<UIFont>();


        abName = "EffectSprite".ToLower();
        GHGlobal.SetGuiText(string.Format("Init Bundle {0}/{1}", currentCount, allCount));
        yield return StartCoroutine(ReadyToLoadAssetBundle(abName));


        atlasName = "EffectSprite".ToLower();
        atlasGo = Load(atlasName) as GameObject;
        AtlasInfo.atlasMap[atlasName] = atlasGo.GetComponent<UIAtlas>();

        SetTitleSceneText(alertText, AlertTextShadow, currentCount++, allCount);
        if (alertText) {
            alertText.gameObject.SetActive(false);
            AlertTextShadow.gameObject.SetActive(false);
        }

        TG.FirstExcuteLog("Atlas Init Complete");

        GHGlobal.SetGuiText("Init Bundle End");

        // The language-selection wait happens only when that selector has been initialized.
        GlobalProgressBar.instance.EnableCamera(false);
        if (GHLanguageSelection.IsInitInstance) {
            GHGlobal.SetGuiText("Wait for select language");
            while (!GHLanguageSelection.instance.isSelectedLanguage) {
                yield return null;
            }
        }


        ///////
        //GlobalData및 sceneDependenceInfo로드 : 다른 곳으로 옮기면 안됨
        ///////
        allDownloadCount = 2;
        // The priority downloads below must not start until SceneDependentInfos exists.
        if (SceneDependentInfos.instance == null) {
            GHGlobal.SetGuiText("Wait for init SceneDependentInfos");
            while (SceneDependentInfos.instance == null) {
                yield return null;
            }
        }


        // In the title scene, pending priority downloads need the user's agreement on the first
        // start. With nothing to download the flag is set directly, so the title flow does not
        // wait.
        if (TitleScene.instance) {
            if (needDownloadBundleQueue.Count > 0) {
                GHGlobal.SetGuiText("Wait for user input for update bundle UI");
				TG.FirstExcuteLog("Wifi Download Agree UI Start");
				if(ReadyToDownload.instance != null)
					ReadyToDownload.instance.Init();
                while (TitleScene.isFirstStart && !TitleScene.instance.isReadyDownloading) {
                    yield return null;
                }
				TG.FirstExcuteLog("Wifi Download Agree UI End");
            } else {
				TG.FirstExcuteLog("Wifi Download Skip");
                TitleScene.instance.isReadyDownloading = true;
            }
        }
        if (stopCdnUpdateCo) {
            OnExitCdnUpdateCo();
            yield break;
        }

        GlobalProgressBar.StopProgressBarWaitMessage();
        // A GUIText is added when none exists, so the status text set during downloading has
        // somewhere to show.
        if (guiText == null) {
            gameObject.AddComponent<GUIText>();
            guiText.anchor = TextAnchor.LowerLeft;
        }

        GHGlobal.SetGuiText(string.Format("Wait for bundle downloading"));

		TG.FirstExcuteLog("Wait Bundle Download Start");
		

        // Downloads started elsewhere, for example by ReadyToLoadAssetBundle, must finish before
        // the throttled loop begins.
        while (ingDownLoadingAssetBundles.Count > 0) {
            yield return null;
        }
		TG.FirstExcuteLog("Wait Bundle Download End");
		
        // The counters are reset so the progress bar counts from zero over the priority queue
        // only.
        currentDownloadCount = 0;
        allDownloadCount = needDownloadBundleQueue.Count;
        downloadCount = 0;

        // Same throttling as the retry rounds: at most ten concurrent downloads, with an unload of
        // unused resources at every tenth start.
        while (needDownloadBundleQueue.Count > 0) {
			AsyncOperation endAsyncOperation1 = null;
            if (downloadCount++ % 10 == 0)
            {
				endAsyncOperation1 = Resources.UnloadUnusedAssets();
            }
			
			while (MaxDownloadThreadCount <= downLoadbundleThreadCount ||
				   endAsyncOperation1 != null && !endAsyncOperation1.isDone){
				yield return null;
			}
			if (stopCdnUpdateCo) {
				OnExitCdnUpdateCo();
				yield break;
			}
			
            StartCoroutine(DownLoadbundle(needDownloadBundleQueue.Dequeue()));
        }

		while(downLoadbundleThreadCount > 0){
			yield return null;
			if (stopCdnUpdateCo) {
				OnExitCdnUpdateCo();
				yield break;
			}
		}
        // Failures from the priority queue get retry rounds here; the wait afterwards covers
        // downloads that a cancelled round left running.
        retryDownLoadCount = 0;
		if(errorBundle.Count > 0){
            GHGlobal.SetGuiText(string.Format("Wait for bundle downloading"));
			yield return StartCoroutine(DownLoadErrorBundleCoroutine());
		}
		
		while(downLoadbundleThreadCount > 0){
			yield return null;
			if (stopCdnUpdateCo) {
				OnExitCdnUpdateCo();
				yield break;
			}
		}
		
        ////////////////
        //폰트 초기화
        ////////////////
        if (StagePropertie.GameMode != GHGlobal.GameMode.BundleTest) {
            TG.FirstExcuteLog("Init UIFont");
            string checkBundleName = "UIFont_HGRSMP";
            GHGlobal.SetGuiText(string.Format("Init font 1"));
            yield return StartCoroutine(ReadyToLoadAssetBundle(checkBundleName));
            GameObject uifontGameObject = Load(checkBundleName) as GameObject;

            string checkBundleNameThai = "UIFont_Garuda";
            GHGlobal.SetGuiText(string.Format("Init font 2"));
            yield return StartCoroutine(ReadyToLoadAssetBundle(checkBundleNameThai));

            string checkBundleNameThai2 = "UIFont_HGRSMPTHAI";
            GHGlobal.SetGuiText(string.Format("Init font 3"));
            yield return StartCoroutine(ReadyToLoadAssetBundle(checkBundleNameThai2));

            StagePropertie.DefaultUIFont = uifontGameObject.GetComponent<UIFont>();
        }

        ///////////////
        AsyncOperation endAsyncOperation = Resources.UnloadUnusedAssets();
        GHGlobal.SetGuiText("Unload temp resource");
        while (!endAsyncOperation.isDone) {
            yield return null;
            if (stopCdnUpdateCo) {
                OnExitCdnUpdateCo();
                yield break;
            }
        }
		
		TG.FirstExcuteLog("Essential Bundle Download Complete");

        // Started by name, but stopped through stopLateDownLoadAssetBundle rather than
        // StopCoroutine.
        StartCoroutine("LateDownLoadAssetBundle");

        GlobalProgressBar.HideGlobalUI();
        if (GlobalProgressBar.instance) {
            Destroy(GlobalProgressBar.instance.gameObject);
        }


        // A runtime update reloads GlobalData and SceneDependentInfos from the new bundles and
        // copies their values into the live instances through InitVariable, so existing references
        // stay valid.
        if (isRunTimeUpdate) {
            {
                GlobalData to = GlobalData.instance;
                yield return StartCoroutine(ReadyToLoadAssetBundle("GlobalData"));
                if (stopCdnUpdateCo) {
                    OnExitCdnUpdateCo();
                    yield break;
                }
                GameObject go = (GameObject)Load("GlobalData", typeof(GameObject));
                {
                    GlobalData from = go.GetComponent<GlobalData>();
                    Debug.Log(from);
                    GlobalData.InitVariable(to, from);
                }

            }
            //런타임 갱신 시 SceneDependentInfos, GlobalData는 새로 갱신
            {
                SceneDependentInfos to = SceneDependentInfos.instance;
                yield return StartCoroutine(ReadyToLoadAssetBundle("SceneDependentInfos"));
                if (stopCdnUpdateCo) {
                    OnExitCdnUpdateCo();
                    yield break;
                }
                GameObject go = (GameObject)Load("SceneDependentInfos", typeof(GameObject));
                {
                    SceneDependentInfos from = go.GetComponent<SceneDependentInfos>();
                    Debug.Log(from);
                    SceneDependentInfos.InitVariable(to, from);
                }
            }

            //갱신된 리소스로 로케일 변경 강제 적용
            Localization.instance.ChangeLanguageNoCoroutine(Localization.instance.currentLanguage);

            // Must come before OnExitCdnUpdateCo, which resets ingCdnUpdateVersion to -1.
            GHGlobal.instance.cdnVersion = ingCdnUpdateVersion;
            ServerMessage.instance.SendCompleteCdnUpdate(ingCdnUpdateVersion);
        }


        Destroy(loadingUIPrefabGo);

        OnExitCdnUpdateCo();
    }

	public static bool LoadComplete{
		get{ return loadComplete; }
		set { loadComplete = value; }
	}
    /// <summary>
    /// Writes "Initialization n / m" to the text and copies it to the shadow. With testCount at 1
    /// the numbers are shown as passed.
    /// </summary>
    static void SetTitleSceneText(Text alertText, Text alertTextShadow, int currentCount, int allCount) {
        int testCount = 1;
        if (alertText) {
            alertText.text = string.Format("Initialization {0} / {1}", currentCount * testCount, allCount * testCount);
        }
        if (alertTextShadow) {
            alertTextShadow.text = alertText.text;

        }
    }
#endregion update bundle file
    /// <summary>
    /// Runs as a coroutine when the component starts and again from ReStartCdnDownLoad. In the
    /// title scene it first waits for language selection and terms agreement. It then starts a
    /// non-runtime update with the current CDN version and waits until the update has ended and
    /// cachedBundleMap exists. After the group bundle map is ready it sets LoadComplete and keeps a
    /// LoadingAnimation instance across scenes.
    /// </summary>
    IEnumerator Start() {

        int _cdnVersion = 0;
        if (GHGlobal.instance) {
            _cdnVersion = GHGlobal.instance.cdnVersion;
        }

        if (StagePropertie.GameMode == GHGlobal.GameMode.Title) {
            //UI에서 언어선택 이후에 cdn 작업 수행
            while (!GHLanguageSelection.instance.isSelectedLanguage) {
                yield return null;
            }

            while (!TitleScene.hspAgreeTerms) {
                yield return null;
            }
        }
        BeginCdnUpdate(_cdnVersion, false);

        // Holds while an update is running (version not -1), the map has not been built, or
        // CdnUpdateCo is still flagged as running.
        while (ingCdnUpdateVersion != -1 || ingCdnUpdateVersion == 0 || cachedBundleMap == null || ingCdnUpdateCo) {
            yield return null;
        }


        GHGlobal.SetGuiText(string.Format("Init Group Bundle"));
        while (!SceneDependentInfos.InitCompleteGroupBundleMap) {
            yield return null;
        }

		LoadComplete = true;
        
        if (StagePropertie.GameMode != GHGlobal.GameMode.BundleTest) {
            yield return StartCoroutine(ReadyToLoadAssetBundle("LoadingAnimation"));
            GameObject go = (GameObject)InstantiateObject("LoadingAnimation");
            TG.DontDestroyOnLoad(go);
        }
    }

    /// <summary>
    /// Clears both late-download flags, so WaitCdnCorutine and a later start see the late download
    /// as finished.
    /// </summary>
    void OnExitLateDownLoadAssetBundle() {
        ingLateDownLoadAssetBundle = false;
        stopLateDownLoadAssetBundle = false;
    }

    /// <summary>
    /// Downloads the late queue one bundle at a time after startup. It first waits until no
    /// downloads are in flight. It then waits up to about a minute in one-second steps, starting
    /// early when gold divided by 840000 reaches the _type of the last _sotableData entry. With
    /// 4,200,000 gold the quotient is 5, so a last _type of 5 starts it at once. After 50 checks
    /// the quotient is replaced by int.MaxValue, which also starts it. Without that data it stops
    /// waiting after the 61st step.
    /// </summary>
    IEnumerator LateDownLoadAssetBundle() {
        const int LateInitGoldAmountPerMoila = 840000;
        if (stopLateDownLoadAssetBundle) {
            OnExitLateDownLoadAssetBundle();
            yield break;
        }
        ingLateDownLoadAssetBundle = true;

        if (GHGlobal.ShowDebugLog) {
            Debug.Log("StartLateDownLoadAssetBundle");
        }
        GHGlobal.SetGuiText("Wait for asset download complete");

        int behindDelayCount = 0;
        while (true) {
            while (ingDownLoadingAssetBundles.Count > 0) {
                yield return null;
            }

            if (ServerRepos.UserGoldTreasure != null) {
                int moilaUpdateDis = int.MaxValue;
                if (behindDelayCount < 50) {
                    moilaUpdateDis = (int)ServerRepos.UserGoldTreasure._gold / LateInitGoldAmountPerMoila;
                    if (GHGlobal.ShowDebugLog) {
                        Debug.Log(string.Format("Gold dis {0}  :: Gold : {1} / {2} ", moilaUpdateDis, (float)ServerRepos.UserGoldTreasure._gold, LateInitGoldAmountPerMoila));
                    }
                }
                if (moilaUpdateDis >= ServerRepos.UserGoldTreasure._sotableData[ServerRepos.UserGoldTreasure._sotableData.Count - 1]._type) {
                    if (GHGlobal.ShowDebugLog) {
                        Debug.Log("***** 지연 초기화 골드 충분 바로 시작");
                    }
                    break;
                }
            } else {
                if (GHGlobal.ShowDebugLog) {
                    Debug.Log("ServerRepos.UserGoldTreasure == null");
                }
                yield return null;
            }
            yield return new WaitForSeconds(1);
            if (++behindDelayCount > 60) {
                break;
            }
        }

        //번들이 너무 많고 컴퓨터에 데이터 셋팅을 같이 하기때문에 
        while (lateDownloadBundleQueue.Count > 0) {
            if (stopLateDownLoadAssetBundle) {
                OnExitLateDownLoadAssetBundle();
                yield break;
            }

            // Each bundle is awaited before the next, keeping the background load to one download
            // at a time.
            BundleType bundleType = lateDownloadBundleQueue.Dequeue();
            yield return StartCoroutine(DownLoadbundle(bundleType));
            yield return null;
        }
        OnExitLateDownLoadAssetBundle();
    }

    /// <summary>
    /// Records a failed bundle. Its path-free name goes into errorBundle for the next retry round,
    /// and it leaves the in-flight set. Any opened copy or placeholder is unloaded. Only the first
    /// failure per bundle in each app run raises the persistent count and saves it; the
    /// BundleType's version is then replaced by that count.
    /// </summary>
    static void AddErrorBundle(BundleType bundleInfo) {
        if (GHGlobal.ShowDebugLog) {
            Debug.Log(string.Format("AddErrorBundle :: {0}", bundleInfo.filenameWithoutExtension));
        }
        string str = bundleInfo.filenameWithoutExtension;
        string noPathStr = Path.GetFileName(str);

        errorBundle.Add(noPathStr);
        ingDownLoadingAssetBundles.Remove(bundleInfo.filenameWithoutExtension);
        UnLoadBundle(bundleInfo.filenameWithoutExtension);
        if (!errorBundleAppAlived.Contains(noPathStr)) {
            errorBundleAppAlived.Add(noPathStr);
            if (errorBundleList.items.ContainsKey(str)) {
                ++errorBundleList.items[str];
            } else {
                errorBundleList.items[str] = 1;
            }

            bundleInfo.version = errorBundleList.items[str];
            errorBundleList.WriteData();
        }
    }

    /// <summary>
    /// Waits for a download while polling once per real-time second, unaffected by time scale, and
    /// reports progress. When progress reaches 1 before the request is done, it waits up to three
    /// intervals and then returns even if unfinished. The interval is 3 s, or cdnVersion × 0.00001
    /// s above version 100000 (250000 gives 2.5 s). For versions 990000 to 1979999 the quotient is
    /// 1, so this early return is skipped and polling lasts until done.
    /// </summary>
    static IEnumerator WaitDownloadCo(WWW www, string loadbundleName) {
        const float checkInterval = 1.0f;
        float nextCheckTime = Time.realtimeSinceStartup + checkInterval;
        float progress = 0;

        yield return null;

        while (!www.isDone) {
            if (Time.realtimeSinceStartup > nextCheckTime) {
                nextCheckTime = Time.realtimeSinceStartup + checkInterval;
                progress = www.progress;

                int cdnVersion = GHGlobal.instance.cdnVersion;
                int disableCdnWaitKey = cdnVersion / 990000;

                if (disableCdnWaitKey != 1 && progress == 1) {
                    //때마다 대기시간이 있으니 Instaniate를 기다리자
                    float defaultWaitTime = 3.0f;
                    if (cdnVersion > 100000) {
                        defaultWaitTime = cdnVersion * 0.00001f;
                    }
                    for (int j = 0; j < 3; ++j) {
                        yield return new WaitForSeconds(defaultWaitTime);
                        if (www.isDone) {
                            break;
                        }
                    }

                    yield break;
                } else {
                    GlobalProgressBar.UpdateProgress(loadbundleName, currentDownloadCount, allDownloadCount
                        , progress, (float)currentDownloadCount / allDownloadCount
                        );
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// A bundle whose file name equals this value is never downloaded by DownLoadbundle.
    /// </summary>
    public static readonly string UseLocalBundle = "UseLocalBundle";
    public static readonly string UseSimulationBundle = "UseSimulationBundle";

    /// <summary>
    /// Downloads or opens one bundle from cache and registers it in CurrentLoadedAssetBundles. Any
    /// failure goes through AddErrorBundle. It runs on the instance, so the singleton must exist.
    /// For "LoadingAnimation" the entry is stored under a name with a random suffix from 0 to
    /// SloganCount-1. The file path still uses the plain name.
    /// </summary>
    static IEnumerator DownLoadbundle(BundleType bundleInfo) {

        string loadingBundeleInfo = bundleInfo.filenameWithoutExtension;
        
        if (loadingBundeleInfo == "LoadingAnimation") {
            loadingBundeleInfo = string.Format("{0}_{1}", loadingBundeleInfo, UnityEngine.Random.Range(0, SloganInfo.SloganCount));
        }
        
        string loadbundleName = Path.GetFileName(loadingBundeleInfo);
        string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundleInfo.filenameWithoutExtension);

        yield return null;

        if (UseLocalBundle == loadbundleName) {
            ingDownLoadingAssetBundles.Remove(loadingBundeleInfo);
            yield break;
        }

        if (GlobalProgressBar.instance) {
            GlobalProgressBar.UpdateProgress(loadbundleName, currentDownloadCount, allDownloadCount, 0);
        }

        int bundleVersion = bundleInfo.version;
        uint bundleCRC = bundleInfo.crc;

        // Raised before the first yield inside the download so the throttling loops count this
        // coroutine. The finally block lowers it again when the body completes or throws.
        ++downLoadbundleThreadCount;

        using (WWW www = WWW.LoadFromCacheOrDownload(filePath, bundleVersion, bundleCRC))
        {
            try {
                yield return instance.StartCoroutine(WaitDownloadCo(www, loadbundleName));

                if (GHGlobal.ShwoDownLoadBundleLog) {
                    Debug.Log(string.Format("Reference Count : {0} : {1}", downLoadbundleThreadCount, www.url));
                }
                if (GlobalProgressBar.instance) {
                    // Counted as done whether or not it succeeded, so the bar advances on failures
                    // too.
                    GlobalProgressBar.UpdateProgress(loadbundleName, currentDownloadCount, allDownloadCount, www.progress, (float)++currentDownloadCount / allDownloadCount);
                }

                if (www == null || www.error != null || !string.IsNullOrEmpty(www.error) || www.assetBundle == null) {
                    AddErrorBundle(bundleInfo);
                    Debug.LogWarning(string.Format("www.assetBundle == null :: {0}", loadingBundeleInfo));
                    if (www != null && www.error != null) {
                        Debug.Log(string.Format("downLoadbundleThreadCount -= 1;:: {0}", www.error));
                    }
                }
                else if (Caching.IsVersionCached(filePath, bundleVersion) && www.assetBundle != null)
                {
                    if(GHGlobal.ShwoDownLoadBundleLog){
                        Debug.Log(string.Format("www.assetBundle.name : {0} , cacheFile :{1}", www.assetBundle.name, loadingBundeleInfo));
                    }
                    CurrentLoadedAssetBundles[loadingBundeleInfo] = www.assetBundle;
                    ingDownLoadingAssetBundles.Remove(loadingBundeleInfo);
                } else {
                    Debug.LogWarning("Else Case Critical error");
                    AddErrorBundle(bundleInfo);
                }
            } finally {
                downLoadbundleThreadCount -= 1;
            }
        }
    }

    static bool loadComplete = false;
    // True only in a build that carries every asset itself; this build loads them as bundles from the CDN.
    public static bool allAssetIncludeBuild = false;
    /// <summary>
    /// When 1, CdnUpdateCo puts every uncached non-essential bundle in the priority queue.
    /// </summary>
    static int checkBundle = 0;
    /// <summary>
    /// Number of DownLoadbundle coroutines between their increment and their finally block.
    /// </summary>
    static int downLoadbundleThreadCount = 0;
    static string lastBundleDownLoad = string.Empty;

    /// <summary>
    /// Names waiting for the next retry round; cleared when a round begins.
    /// </summary>
    static HashSet<string> errorBundle = new HashSet<string>();
    /// <summary>
    /// Names already counted in errorBundleList during this run, which caps the count at one
    /// increase per bundle per run.
    /// </summary>
    static HashSet<string> errorBundleAppAlived = new HashSet<string>();

    /// <summary>
    /// Created in Awake; keyed by bundle name with the number of failures, added to versions when
    /// the control file is parsed.
    /// </summary>
    static GHGlobal.StringIntDataClass errorBundleList = null;
    int retryDownLoadCount = 0;

    /// <summary>
    /// Counts download starts so every tenth one triggers an unload of unused resources; reset
    /// before the main priority loop.
    /// </summary>
    int downloadCount = 0;
    static HashSet<BundleType> setDownLoadbundle = new HashSet<BundleType>();

    /// <summary>
    /// Instantiates a prefab from a bundle that is already open, without downloading, dependency
    /// loading or fallback. It returns null when the bundle is not loaded or is still a
    /// placeholder.
    /// </summary>
    public static GameObject LoadGlobalPrefab(string bundleName, string prefabName) {
        GameObject returnGameObj = null;

        if (!CurrentLoadedAssetBundles.ContainsKey(bundleName) || CurrentLoadedAssetBundles[bundleName] == null) {
            Debug.LogWarning(string.Format("(prefabAssetBundles.ContainsKey(prefabName) == null) : {0}", bundleName));
            return null;
        }
        returnGameObj = Instantiate(CurrentLoadedAssetBundles[bundleName].Load(prefabName)) as GameObject;

        return returnGameObj;
    }

    /// <summary>
    /// The single-name overloads use the name as both bundle and prefab. The type defaults to
    /// GameObject and ifNotExist to false.
    /// </summary>
    public static Object Load(string prefabName) {
        return Load(prefabName, prefabName, typeof(GameObject));
    }

    public static Object Load(string bundleName, string prefabName) {
        return Load(bundleName, prefabName, typeof(GameObject));
    }

    public static Object Load(string prefabName, System.Type objectType) {
        return Load(prefabName, prefabName, objectType);
    }

    public static Object Load(string prefabName, System.Type objectType, bool ifNotExist) {
        return Load(prefabName, prefabName, objectType, ifNotExist);
    }

    public static Object Load(string bundleName, string prefabName, System.Type objectType) {
        return Load(bundleName, prefabName, objectType, false);
    }

    /// <summary>
    /// Returns an object from its bundle or from Resources, and null otherwise. The bundle name is
    /// lowercased and mapped through SceneDependentInfos.GetBundleName; the prefab name keeps its
    /// case. A listed bundle is opened only when it is already cached at its version; Load never
    /// waits on a download, so callers use ReadyToLoadAssetBundle first. ifNotExist only suppresses
    /// the failure log.
    /// </summary>
    public static Object Load(string bundleName, string prefabName, System.Type objectType, bool ifNotExist) {
        if (string.IsNullOrEmpty(bundleName)) {
            return null;
        }
        if (objectType == null) {
            return null;
        }
        bundleName = bundleName.ToLower();
		if("font material" == bundleName){
			if(GHGlobal.ShowDebugLog){
				Debug.LogWarning("try Load font material ");
			}
			return null;
		}

        
        bundleName = SceneDependentInfos.GetBundleName(bundleName);

        Object loadedObject = null;
        if (cachedBundleMap != null && cachedBundleMap.ContainsKey(bundleName))
        {
            // First use of a listed bundle: the null entry reserves the key, and it is replaced by
            // the opened bundle or removed through AddErrorBundle on failure.
            if (!CurrentLoadedAssetBundles.ContainsKey(bundleName)) {
                CurrentLoadedAssetBundles[bundleName] = null;
                // Use a string that is unique for this asset bundle.
                BundleType bundleTypeData = cachedBundleMap[bundleName];
                string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundleTypeData.filenameWithoutExtension);

                if (!IsVersionAssetBundle(bundleName)) {
                    AddErrorBundle(bundleTypeData);
                    if (GHGlobal.ShowDebugLog) {
                        string log = string.Format("유니티를 실행종료후에 다시 시작해주세요.\n다시 실행했는데도 동일한 에러가 발생하면\n스크린샷 찍어서 민수 혹은 지훈님 에게 알려주세요 ** instance.IsVersionAssetBundle(bundleName) == false :: {0}, {1}, {2}, {3}", bundleName, filePath, bundleTypeData.version, Caching.IsVersionCached(filePath, bundleTypeData.version));
                        Debug.LogWarning(log);
                    }
                    return null;
                }

                using (WWW www = WWW.LoadFromCacheOrDownload(filePath, bundleTypeData.version, bundleTypeData.crc)) {
                    if (www.error != null) {
                        AddErrorBundle(bundleTypeData);
                        Debug.LogWarning(string.Format("LoadFromCacheOrDownload Error {0} : {1}", bundleTypeData.filenameWithoutExtension, www.error));
                    }
                    if (www.assetBundle == null) {
                        AddErrorBundle(bundleTypeData);
                        Debug.LogError(string.Format("www.assetBundle == null :: {0}, {1}", filePath, www.error));
                        return null;
                    }
                    CurrentLoadedAssetBundles[bundleName] = www.assetBundle;
                }
            }
            // A null entry left by LoadSceneBundleCo or CheckValidateBundle while they open the
            // bundle ends the call with an error, without trying the Resources fallback.
            if (CurrentLoadedAssetBundles == null || (CurrentLoadedAssetBundles.ContainsKey(bundleName) && CurrentLoadedAssetBundles[bundleName] == null)) {
                Debug.LogError(string.Format("CurrentLoadedAssetBundles.ContainsKey(bundleName) == false, {0}, {1}, {2}", bundleName, CurrentLoadedAssetBundles == null, CurrentLoadedAssetBundles.ContainsKey(bundleName)));
                if (CurrentLoadedAssetBundles.ContainsKey(bundleName)) {
                    Debug.LogError(CurrentLoadedAssetBundles[bundleName] == null);
                }
                return null;
            }
            // load the object
            loadedObject = CurrentLoadedAssetBundles[bundleName].Load(prefabName, objectType);
        }
        if (loadedObject != null && loadedObject is GameObject) {
            GameObject loadedGo = loadedObject as GameObject;
            GatherResourceInfo loadedGatherResourceInfo = loadedGo.GetComponent<GatherResourceInfo>();

            // Prefabs carrying GatherResourceInfo have their listed dependencies loaded
            // recursively with each entry's own type.
            if (loadedGatherResourceInfo != null) {

                foreach (ResourceType resoruceName in loadedGatherResourceInfo.dependentResources) {
                    if (resoruceName.name == "sandolgothicm") continue;//번들로 있고 WWW로 다운로드받는 리소스 예외 처리
                    //로드된 객체 하위에 종속 리소스가 있는 경우 불러온다
                    Load(resoruceName.name, ResourceType.GetSystemEnum(resoruceName.resourceType));
                }
            }
        }

        // The fallback first tries the prefab name at the root of Resources, then
        // "Prefab/<bundle>/<prefab>". For "HeroBox" that path uses the mapped lowercase bundle
        // name and "HeroBox". The fallback also runs for names not listed in cachedBundleMap.
        if (loadedObject == null) {

            //default resources folder 에서 로드 시도
            loadedObject = Resources.Load(prefabName, objectType);
            if (loadedObject != null) {
                return loadedObject;
            }
            //default resources folder 에서 로드 시도
            string resourcesPath = string.Format("Prefab/{0}/{1}", bundleName, prefabName);
            loadedObject = Resources.Load(resourcesPath, objectType);
            if (loadedObject != null) {
                return loadedObject;
            }
        }

        if (loadedObject == null && GHGlobal.ShowDebugLog && !ifNotExist) {
            print(string.Format("Fail Load : {0}, {1}, {2}", prefabName, bundleName, objectType));
        }
        return loadedObject;
    }




    /// <summary>
    /// With uniqueObject, a scene object that already has this name is reused and kept across
    /// scenes. Otherwise a new instance is made, removed from StagePropertie.destroyOnUnloadObjects
    /// and kept across scenes.
    /// </summary>
    public static Object InstantiatePersistObject(string prefabName, bool dontDestroyOnlyUICacheMode = false, bool uniqueObject = true) {

        Object instantiateObject = null;

        if (uniqueObject) {
            instantiateObject = GameObject.Find(prefabName);

            if (instantiateObject != null) {
                DontDestroyOnLoad(instantiateObject);
                return instantiateObject;
            }
        }
        instantiateObject = InstantiateObject(prefabName, prefabName);

        StagePropertie.destroyOnUnloadObjects.Remove((GameObject)instantiateObject);

        DontDestroyOnLoad(instantiateObject);

        return instantiateObject;
    }

    public static Object InstantiateObject(string prefabName, Vector3 spawnPosition) {
        return InstantiateObject(prefabName, prefabName, spawnPosition);
    }

    public static Object InstantiateObject(string prefabName) {
        return InstantiateObject(prefabName, prefabName);
    }

    /// <summary>
    /// Makes sure the bundle is available, instantiates the prefab of the same name and hands the
    /// GameObject, or null, to callBack.
    /// </summary>
    public IEnumerator InstantiateObject(string prefabName, System.Action<GameObject> callBack) {
        yield return StartCoroutine(ReadyToLoadAssetBundle(prefabName));
        Object result = InstantiateObject(prefabName, prefabName);
        if (result == null) {
            callBack(null);
        }
        callBack(result as GameObject);
    }

    /// <summary>
    /// The clone is renamed to the prefab name, dropping Unity's "(Clone)" suffix, so
    /// GameObject.Find by prefab name, as LoadSingletonObject and InstantiatePersistObject do,
    /// finds it.
    /// </summary>
    public static Object InstantiateObject(string bundleName, string prefabName) {
        Object go = TG.Instantiate(Load(bundleName, prefabName, typeof(GameObject), false));
        //Move Parent
        TG.RemovePanel((GameObject)go);

        if (go == null) {
            return null;
        }
        go.name = prefabName;
        return go;
    }

    public static Object InstantiateObject(string bundleName, string prefabName, Vector3 spawnPosition) {
        return InstantiateObject(bundleName, prefabName, spawnPosition, Quaternion.identity);
    }

    public static Object InstantiateObject(string bundleName, Vector3 spawnPosition, Quaternion quaternion) {
        return InstantiateObject(bundleName, bundleName, spawnPosition, quaternion);
    }

    public static Object InstantiateObject(string bundleName, string prefabName, Vector3 spawnPosition, Quaternion rotation) {
        GameObject go = null;

        Object lelementModelGoObj = BundleManager.Load(bundleName, prefabName, typeof(GameObject));

        // Returns null when Load found nothing or found a non-GameObject.
        if (!(lelementModelGoObj is GameObject)) {
            return null;
        }

        // Instantiated with identity rotation; the requested rotation is then set on the
        // transform.
        go = (GameObject)TG.Instantiate(lelementModelGoObj, spawnPosition, Quaternion.identity);
        // rotation = transform rotation
        go.transform.rotation = rotation;
        TG.RemovePanel(go);
        go.name = prefabName;
        return go;
    }

    //#################################################


    int m_currentDownloadCount;
    /// <summary>
    /// A static view of an instance field, so it needs the singleton to exist; reset by CdnUpdateCo
    /// and advanced by DownLoadbundle.
    /// </summary>
    public static int currentDownloadCount {
        get { return instance.m_currentDownloadCount; }
        set { instance.m_currentDownloadCount = value; }
    }

    /// <summary>
    /// Denominator of the progress bar; different phases of CdnUpdateCo and
    /// DownLoadErrorBundleCoroutine set it to their own totals.
    /// </summary>
    public static int allDownloadCount = 0;

    /// <summary>
    /// 싱글톤 인스턴스 생성이 필요한 경우
    /// </summary>
    /// <param name="bundleName"></param>
    /// <param name="prefabName"></param>
    /// <returns></returns>
    internal static Object LoadSingletonObject(string bundleName, string prefabName) {
        // An object with this name found anywhere in the loaded scenes counts as the singleton and
        // is returned as is.
        GameObject isSingletonInstance = GameObject.Find(prefabName);

        if (isSingletonInstance != null) {
            //싱글톤 인스턴스가 존재하는 경우 해당 식별자 리턴
            return isSingletonInstance;
        }

        Object lelementModelGoObj = InstantiateObject(bundleName, prefabName);
        TG.DontDestroyOnLoad((GameObject)lelementModelGoObj);

        return lelementModelGoObj;
    }

    /// <summary>
    /// These helpers run on the singleton, make sure the bundle is available, then instantiate it.
    /// </summary>
    public static IEnumerator InstantiateBundle(string bundleName) {
        yield return instance.StartCoroutine(InstantiateBundle(bundleName, Vector3.zero));
    }

    public static IEnumerator InstantiateBundle(string bundleName, Vector3 targetPosition) {
        yield return instance.StartCoroutine(ReadyToLoadAssetBundle(bundleName));

        GameObject go = (GameObject)TG.Instantiate(Load(bundleName, bundleName, typeof(GameObject), false));
        go.transform.position = targetPosition;
    }

    public static IEnumerator DownLoadAndInstantiateObject(string bundleName) {
        yield return instance.StartCoroutine(ReadyToLoadAssetBundle(bundleName));
        InstantiateObject(bundleName);
    }

    public static IEnumerator DownLoadAndInstantiatePersistObject(string bundleName) {
        yield return instance.StartCoroutine(ReadyToLoadAssetBundle(bundleName));
        InstantiatePersistObject(bundleName);
    }
    /// <summary>
    /// Makes sure a bundle is cached at its listed version, downloading it if needed. It does not
    /// open the bundle; Load does that later. It returns at once for an empty name, for names in
    /// LoadedResoruceFolderAndDownloadAsset and for names the map does not list. It waits while the
    /// same name is in flight and until cachedBundleMap exists.
    /// </summary>
    public static IEnumerator ReadyToLoadAssetBundle(string bundleName) {
        if (string.IsNullOrEmpty(bundleName)) {
            yield break;
        }

        string lowCaseBbundleName = bundleName.ToLower();
        lowCaseBbundleName = SceneDependentInfos.GetBundleName(lowCaseBbundleName);

        if (LoadedResoruceFolderAndDownloadAsset.Contains(lowCaseBbundleName)) {
            // When SceneDependentInfos is served without a download and no instance exists yet, it
            // is instantiated here and localization is initialized, except in bundle-test mode.
            if (SceneDependentInfos.instance == null && bundleName.ToLower() == "scenedependentinfos") {
                if (StagePropertie.GameMode != GHGlobal.GameMode.BundleTest) {
                    GHStage.InstantiateSingletonObject(bundleName); //번들 다운이 없다는 거 자체가 예외처리
                    GetLoc.Init();
                }
            }

            yield break;
        }

        while (ingDownLoadingAssetBundles.Contains(lowCaseBbundleName)) {
            yield return null;
        }

        while (BundleManager.cachedBundleMap == null) {
            yield return null;
        }

        if (!BundleManager.cachedBundleMap.ContainsKey(lowCaseBbundleName)) {
            yield break;
        }

        BundleType bundle = BundleManager.cachedBundleMap[lowCaseBbundleName];

        if (!BundleManager.cachedBundleMap.ContainsKey(lowCaseBbundleName)) {
            yield break;
        }

        string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundle.filenameWithoutExtension);
        // The same path format as the downloads, so the cache check matches what DownLoadbundle
        // stores.
        if (!Caching.IsVersionCached(filePath, bundle.version)) {
            yield return instance.StartCoroutine(DownLoadbundle(bundle));
        }
    }

    /// <summary>
    /// Unlike IsVersionAssetBundle, this does not lowercase the name, so callers must pass it in
    /// the key's case.
    /// </summary>
    public bool IsAssetBundle(string bundleName) {
        bundleName = SceneDependentInfos.GetBundleName(bundleName);
        return cachedBundleMap.ContainsKey(bundleName);
    }

    /// <summary>
    /// 최신버전 번들을 가지고 있는지 확인
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public static bool IsVersionAssetBundle(string bundleName) {
        string lowCaseBbundleName = bundleName.ToLower();
        lowCaseBbundleName = SceneDependentInfos.GetBundleName(lowCaseBbundleName);//HeroBox 참조 땜에 리소스와 이름이 다름

        // False before the bundle list is built or for names it does not list, so such bundles
        // count as not up to date.
        if (cachedBundleMap == null) {
            return false;
        }
        if (!cachedBundleMap.ContainsKey(lowCaseBbundleName)) {
            return false;
        }

        BundleType bundle = cachedBundleMap[lowCaseBbundleName];
        string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundle.filenameWithoutExtension);
        return Caching.IsVersionCached(filePath, bundle.version);
    }

    /// <summary>
    /// The version of the bundle in the bundle list, looked up as IsVersionAssetBundle does; 0 when the
    /// list does not name it.
    /// </summary>
    public static int GetAssetVersion(string bundleName) {
        string lowCaseBbundleName = SceneDependentInfos.GetBundleName(bundleName.ToLower());
        BundleType bundle;
        if (cachedBundleMap == null || !cachedBundleMap.TryGetValue(lowCaseBbundleName, out bundle)) {
            return 0;
        }
        // This version already includes any failure offset added during parsing, or the
        // replacement made by AddErrorBundle.
        return bundle.version;
    }

    // The space the downloaded bundles take in the bundle cache, in megabytes.
    public float GetAllBundleFileSize_MB() {
        return Caching.spaceOccupied / (1024f * 1024f);
    }

    // True while a CDN update runs (BeginCdnUpdate until OnExitCdnUpdateCo).
    public static bool IngCdnDownlaod {
        get { return ingCdnUpdateVersion != -1; }
    }

    /// <summary>
    /// Opens every listed bundle that is not loaded yet, one per frame, downloading uncached ones.
    /// Bundles that cannot be opened are recorded through AddErrorBundle, which also removes their
    /// placeholder.
    /// </summary>
    internal IEnumerator CheckValidateBundle() {
        foreach (KeyValuePair<string, BundleType> item in cachedBundleMap) {
            Debug.Log(item.Key);
            BundleType bundleType = item.Value;
            // Use a string that is unique for this asset bundle.
            string bundleName = item.Key.ToLower();
            string filePath = string.Format("{0}{1}.unity3d", cdnFolderAddress, bundleType.filenameWithoutExtension);

            if (!CurrentLoadedAssetBundles.ContainsKey(bundleName)) {
                CurrentLoadedAssetBundles[bundleName] = null;
                using (WWW www = WWW.LoadFromCacheOrDownload(filePath, bundleType.version, bundleType.crc)) {
                    if (www.error != null) {
                        AddErrorBundle(bundleType);
                        Debug.LogWarning(string.Format("LoadFromCacheOrDownload Error {0} : {1}", bundleType.filenameWithoutExtension, www.error));
                    }
                    if (www.assetBundle == null) {
                        AddErrorBundle(bundleType);
                        Debug.LogError(string.Format("www.assetBundle == null :: {0}, {1}", filePath, www.error));
                    } else {
                        CurrentLoadedAssetBundles[bundleName] = www.assetBundle;
                    }
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// 번들 텍스쳐 로드 후 적용
    /// </summary>
    /// <param name="_iconTexture"></param>
    /// <param name="_bundleTextureName"></param>
    /// <param name="_textureShader"></param>
    /// <param name="_enbled"></param>
    /// <returns></returns>
    public static IEnumerator BundleTextureLoad(UITexture _iconTexture, string _bundleTextureName, Shader _textureShader = null, bool _enbled = false) {
        // Checked again after the download because the texture component can be destroyed during
        // the wait. The loader component is disabled so it does not replace the texture set here.
        // Without a shader the AlphaTest shader is used; enabled is only ever turned on here.
        if (_iconTexture == null) { yield break; }
        yield return instance.StartCoroutine(ReadyToLoadAssetBundle(_bundleTextureName));

        //코루틴 중간에 파괴될 텍스쳐에 대한 예외처리
        if (_iconTexture == null) { yield break; }

        //로드 값 변경 시 에러 방지
        GHUITextureLoader tempTexLoader = _iconTexture.GetComponent<GHUITextureLoader>();
        if (tempTexLoader) { tempTexLoader.isActive = false; }

        _iconTexture.mainTexture = TG.GetIcon(_bundleTextureName);
        if (_textureShader == null) { _iconTexture.shader = StagePropertie.AlphaTest; }
        else { _iconTexture.shader = _textureShader; }

        if (_enbled) { _iconTexture.enabled = true; }
    }
}
