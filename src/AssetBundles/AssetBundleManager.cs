using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using System.Text;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; LoadSingleAsset registers bundles through it, so synchronous loads need
        /// this component to have woken first.
        /// </summary>
        public static AssetBundleManager instance;

        /// <summary>
        /// Becomes true once a DependentInfo request has produced a SceneDependentInfos component,
        /// or once the AssetBundleManifestObject setter has assigned one.
        /// </summary>
        public static bool IsInitAssetBundleManifest
        {
            get { return m_AssetBundleManifest != null; }
        }

        /// <summary>
        /// A key stays in m_DownloadingErrors until a later request for the same key yields a
        /// bundle in Update.
        /// </summary>
        public static bool ExistErrorBundle()
        {
            return m_DownloadingErrors.Count > 0;
        }

        /// <summary>
        /// Used as the denominator of the overall progress ratio in Update; DownLoadBundle adds the
        /// queue size to it.
        /// </summary>
        public static int needDownloadAssetBundleCount
        {
            set
            {
                m_allAssetBundleCount = value;
                Debug.Log("all count : " + value);
            }
            get
            {
                return m_allAssetBundleCount;
            }
        }

        /// <summary>
        /// Download only fills the cache and counts; DownloadAndLoad also registers the bundle in
        /// m_LoadedAssetBundles; DependentInfo registers it and reads the SceneDependentInfos
        /// dependency data out of it.
        /// </summary>
        public enum LoadOrDownloadKind {
            Download, DownloadAndLoad, DependentInfo
        };
        /// <summary>
        /// Pairs an in-flight WWW request with what Update must do with its result once it
        /// finishes.
        /// </summary>
        public class LoadOrDownload {

            public WWW www;
            public LoadOrDownloadKind kind;

            public LoadOrDownload(WWW _www, LoadOrDownloadKind _kind) {
                www = _www;
                kind = _kind;
            }
        };
        class StringInt
        {
            public string assetBundleName;
            public int fileSize;

            public StringInt(string assetBundleName, int fileSize)
            {
                this.assetBundleName = assetBundleName;
                this.fileSize = fileSize;
            }
        }

        /// <summary>
        /// Handle to the pending delayed collection, kept so a newer one can stop the older before
        /// it starts.
        /// </summary>
        private StoppableCoroutine delayGcCoroutine = null;
        /// <summary>
        /// When false, Update stops starting queued names; requests already in flight still finish
        /// and are collected.
        /// </summary>
        public bool doDownloadAssetBundle = true;
        public enum LogMode { All, JustErrors };

        public enum LogType { Info, Warning, Error };

        /// <summary>
        /// With JustErrors, Log prints only LogType.Error messages.
        /// </summary>
        private static LogMode m_LogMode = LogMode.JustErrors;

        // The base downloading url which is used to generate the full
        // downloading url with the assetBundle names.
        public static string m_BaseDownloadingURL = string.Empty;
 
        // dependency 파일
        public static SceneDependentInfos m_AssetBundleManifest = null;

        /// <summary>
        /// Keys are lowercase asset or prefab names and values are the bundle keys that hold them;
        /// every lookup below lowercases first.
        /// </summary>
        public static Dictionary<string, string> bundleNameMap = new Dictionary<string, string>();

        // AssetBundles loaded and ready for use.
        public static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

        // AssetBundles that are downloading via WWW.
        public static Dictionary<string, LoadOrDownload> m_DownloadingWWWs = new Dictionary<string, LoadOrDownload>();

        // Errors which occured when downloading AssetBundles via WWW.
        private static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();

        // References to in-porgress AssetBundle operations.
        private static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();

        // AssetBundles that Dependencies of the AssetBundles.
        private static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        /// <summary>
        /// Counts finished requests whose key was not already loaded, except those that produced no
        /// bundle; failed requests are not counted.
        /// </summary>
        public static int completeDownLoadAssetBundleCount = 0;
        /// <summary>
        /// Progress of the last in-flight request Update looked at in the frame, not an overall
        /// figure.
        /// </summary>
        public static float progress = 0;
        /// <summary>
        /// Backing field of needDownloadAssetBundleCount; writing it directly skips the setter's
        /// log line.
        /// </summary>
        public static int m_allAssetBundleCount = 0;
        public static int needloadAssetBundleCount = 0;
        public static int completeLoadAssetBundleCount = 0;


        /// <summary>
        /// Called by Update with the key of each request it removes from m_DownloadingWWWs, whether
        /// that request succeeded or failed.
        /// </summary>
        public static Action<string> LoadCompleteCB = null;

        /// <summary>
        /// Update uses this cap while BundleManager.IngCdnDownlaod is true and MaxLoadCount
        /// otherwise.
        /// </summary>
        private int MaxDownLoadCount = 5;
        private int MaxLoadCount = 10;

        /// <summary>
        /// Set by DownLoadBundle; IsCompleteDownLoad reports false until then.
        /// </summary>
        static bool endAssetBundleAddDonwloadQueue = false;
        /// <summary>
        /// Makes DownLoadBundle count the queue only on its first call; nothing here sets it back.
        /// </summary>
        public static bool executeLoadBundle = false;

        /// <summary>
        /// Keyed by name, so queuing the same name twice keeps one entry with the kind given last.
        /// </summary>
        public static Dictionary<string, LoadOrDownloadKind> downloadQueue = new Dictionary<string, LoadOrDownloadKind>();

        void Awake()
        {
            instance = this;
        }

        // 번들 로딩방식에 따른 AssetBundel의 key와 path를 매칭()
        public static bool executeCreatAssetBundleMapFn = false;

        /// <summary>
        /// Set to false when the user declines the retry prompt, which ends
        /// DownloadRetryErrorBundle.
        /// </summary>
        static bool retryBundleDownload = true;
        /// <summary>
        /// Each round shows a prompt listing up to ten failed names, waits for the answer, requeues
        /// every failed name on Yes, then waits until no request is in flight and asks again while
        /// errors remain. Example: with 12 errors the text holds the count 12, the first ten keys
        /// and a final "...".
        /// </summary>
        internal static IEnumerator DownloadRetryErrorBundle()
        {
            // Reset on each start so a No from an earlier run does not stop this one.
            retryBundleDownload = true;
            while (retryBundleDownload && m_DownloadingErrors.Count > 0)
            {
                bool receiveResult = false;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Retry Download? " + m_DownloadingErrors.Count);
                int i = 0;
                foreach (var item in m_DownloadingErrors)
                {
                    sb.AppendLine(item.Key);
                    // Prefix increment appends the tenth name before the loop breaks.
                    if (++i >= 10)
                    {
                        if (m_DownloadingErrors.Count > 10)
                            sb.AppendLine("...");
                        break;
                    }
                }
                ServerMessage.ShowNativePopupMessage("warning", sb.ToString(), (ConfirmUI.QueryType queryType) =>
                {
                    receiveResult = true;
                    if (queryType == ConfirmUI.QueryType.Yes)
                    {
                        // Only queues the names; Update starts them on later frames, and a key
                        // leaves m_DownloadingErrors only when its retry yields a bundle.
                        foreach (string key in m_DownloadingErrors.Keys)
                        {
                            AddDownloadOrLoadQueue(key, LoadOrDownloadKind.DownloadAndLoad);
                        }
                    }
                    else
                    {
                        retryBundleDownload = false;
                    }
                });

                // receiveResult is set from the popup callback, so the coroutine polls it once per
                // frame.
                while (!receiveResult)
                    yield return null;

                // One extra frame lets Update move the requeued names into m_DownloadingWWWs;
                // without it the drain check below would find the dictionary empty and start the
                // next round at once.
                yield return null;

                while (m_DownloadingWWWs.Count > 0)
                    yield return null;
            }
        }

        /// <summary>
        /// Loads a bundle and then, depth first, each dependency that maps through bundleNameMap.
        /// The shared set records every name visited in one call chain, so a cycle or a repeated
        /// dependency is loaded once. A bundle already loaded returns at once and its dependencies
        /// are not walked.
        /// </summary>
        private static void AddLoadedAssetAndDependencies(string assetName, HashSet<string> alreadyLoadAssets = null)
        {
            if (m_LoadedAssetBundles.ContainsKey(assetName))
                return;

            if (alreadyLoadAssets == null)
                alreadyLoadAssets = new HashSet<string>();

            if (alreadyLoadAssets.Contains(assetName))
                return;

            alreadyLoadAssets.Add(assetName);

            // 요청 없이 로딩되려는 녀석이면 요청한다.
            LoadSingleAsset(assetName);

            string[] dependencies = null;
            if (m_Dependencies.TryGetValue(assetName, out dependencies))
            {
                for (int i = 0; i < dependencies.Length; ++i)
                {
                    string dependency = dependencies[i];
                    // Dependencies are mapped through bundleNameMap. A dependency with no entry
                    // gives null and is skipped.
                    string key = GetAssetName(dependency);
                    if (key == null)
                        continue;
                    AddLoadedAssetAndDependencies(key, alreadyLoadAssets);
                }
            }
        }
        /// <summary>
        /// Builds the url from the base, the name and ".unity3d", with the version from
        /// BundleManager.GetAssetVersion. A null bundle is only logged and nothing is registered,
        /// so a later GetLoadedAssetBundle for the name returns null. The request is not added to
        /// m_DownloadingWWWs, so Update never tracks it.
        /// </summary>
        private static void LoadSingleAsset(string assetName)
        {
            if (m_LoadedAssetBundles.ContainsKey(assetName))
                return;

            if (GHGlobal.ShowDebugLog)
                Debug.LogWarning("미리 요청하지 않은 Asset : " + assetName);

            string url = m_BaseDownloadingURL + assetName + ".unity3d";
            int version = BundleManager.GetAssetVersion(assetName);
            AssetBundle assetBundle = WWW.LoadFromCacheOrDownload(url, version).assetBundle;

            if (assetBundle == null) {
                Debug.LogWarning("번들 로드 실패" + url + " version:" + version);
                return;
            }
            LoadedAssetBundle loadedAssetBundle = new LoadedAssetBundle(assetBundle, version);
            instance.RegistAssetBundleAndDependencies(assetName, loadedAssetBundle);

        }
        /// <summary>
        /// Same lookup as the overload below, with the Resources flag dropped.
        /// </summary>
        public static UnityEngine.Object LoadPrefab(string prefabName, bool ifNotExist, Type objectType)
        {
            bool isResource = false;
            return LoadPrefab(prefabName, ifNotExist, objectType, out isResource);
        }
        /// <summary>
        /// Resolves the name in three steps: a bundleNameMap hit gives the mapped bundle; otherwise
        /// Resources.Load is tried with the original casing and its result is returned with
        /// isResource true; otherwise the lowercase name is used as the bundle name. Example:
        /// "Hero", not mapped and not under Resources, loads from bundle "hero". The asset itself
        /// is then loaded by the original prefabName and requestType.
        /// </summary>
        public static UnityEngine.Object LoadPrefab(string prefabName, bool ifNotExist, Type requestType, out bool isResource) 
        {
            isResource = false;
            string assetName = string.Empty;
            string lowcasePrefabName = prefabName.ToLower();
            UnityEngine.Object result = null;
            try
            {
                if (bundleNameMap.ContainsKey(lowcasePrefabName) == false)
                {
                    //Resources 폴더를 찾아본다.
                    result = UnityEngine.Resources.Load(prefabName, requestType);
                    if (result != null)
                    {
                        isResource = true;
                        return result;
                    }
                    assetName = lowcasePrefabName;
                }
                else
                {
                    assetName = bundleNameMap[lowcasePrefabName];
                }
            }
            catch
            {
                // After an exception execution continues with assetName as assigned so far.
                Debug.LogError("PrefabName : " + lowcasePrefabName + " /assetBundleMap.count: " + bundleNameMap.Count);
            }
            // Loads anything not yet loaded, so the lookup below can succeed for a bundle that was
            // never queued beforehand.
            AddLoadedAssetAndDependencies(assetName);

            string error;
            // Gives null if the bundle has a recorded error or if any mapped dependency is not
            // loaded yet.
            LoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle(assetName, out error);


            if (loadedAssetBundle == null || loadedAssetBundle.m_AssetBundle == null)
            {
                Debug.LogWarning("loadedAssetBundle.m_AssetBundle == null : " + assetName + " >> " + error);

                return null;
            }
            UnityEngine.Object resultObject = loadedAssetBundle.m_AssetBundle.Load(prefabName, requestType);

            return resultObject;
        }

        // 비우지 않을 Asset과 Asset을 읽기 위한 Key 값
        public enum KeepType
        {
            /// <summary>
            /// Global is the default group for adding and removing pins; each group has its own
            /// set, so ClearKeepBundleList can drop one group at a time.
            /// </summary>
            Global = 0,
            StageMainGuardian,
            LastUseMyGuardian,
            CurrentScene,
        }
        /// <summary>
        /// Lowercase pinned names per group; IsKeepAsset checks every group.
        /// </summary>
        public static Dictionary<KeepType, HashSet<string>> keepAssetList = new Dictionary<KeepType, HashSet<string>>();
        /// <summary>
        /// Maps a dependency key to the pinned names that led to it; any key present here is
        /// pinned.
        /// </summary>
        public static Dictionary<string, HashSet<string>> keepDependentAssetList = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Only empties the group's set; entries in keepDependentAssetList stay, so dependencies
        /// pinned through that group remain pinned.
        /// </summary>
        internal static void ClearKeepBundleList(KeepType keepType)
        {
            if (keepAssetList.ContainsKey(keepType))
                keepAssetList[keepType].Clear();
        }

        /// <summary>
        /// Walks the dependency tree recursively and records each mapped dependency together with
        /// the name that led to it, so deeper entries list an intermediate dependency rather than
        /// the top pinned name. A key already recorded is skipped along with its subtree, which
        /// also ends cycles, so a dependency shared by two pinned bundles lists only the first one
        /// that reached it.
        /// </summary>
        private static void AddKeepDependentAssetList(string keepAssetName)
        {
            string[] dependencies = null;
            if (m_Dependencies.TryGetValue(keepAssetName, out dependencies))
            {
                for (int i = 0; i < dependencies.Length; ++i)
                {
                    string dependency = dependencies[i];
                    var key = GetAssetName(dependency);
                    if (key == null)
                        continue;

                    if (keepDependentAssetList.ContainsKey(key))
                        continue;
                    
                    if (!keepDependentAssetList.ContainsKey(key))
                    {
                        var list = new HashSet<string>();
                        list.Add(keepAssetName);
                        keepDependentAssetList.Add(key, list);
                    }
                    else
                    {
                        keepDependentAssetList[key].Add(keepAssetName);
                    }
                    AddKeepDependentAssetList(key);
                }
            }
        }

        /// <summary>
        /// Before m_Dependencies is filled, this pins only the name itself and none of its
        /// dependencies.
        /// </summary>
        public static void AddKeepBundleList(string keepAssetName, KeepType keepType = KeepType.Global)
        {
            if (string.IsNullOrEmpty(keepAssetName))
                return;

            keepAssetName = keepAssetName.ToLower();
            
            if (!keepAssetList.ContainsKey(keepType) || keepAssetList[keepType] == null)
                keepAssetList[keepType] = new HashSet<string>();

            keepAssetList[keepType].Add(keepAssetName);


            AddKeepDependentAssetList(keepAssetName);
        }
        /// <summary>
        /// Unpins the name in one group and removes it from the pinner sets of its direct
        /// dependencies. Example: pinned "a" depends on "b", so keepDependentAssetList["b"] is
        /// {"a"}; removing "a" empties that set and the "b" entry is dropped, which lets "b" be
        /// unloaded again.
        /// </summary>
        public static void RemoveKeepBundleList(string removeKeepAssetName, KeepType keepType = KeepType.Global)
        {
            if (string.IsNullOrEmpty(removeKeepAssetName))
                return;

            removeKeepAssetName = removeKeepAssetName.ToLower();

            if (keepAssetList.ContainsKey(keepType))
                keepAssetList[keepType].Remove(removeKeepAssetName.ToLower());

            string[] dependencies = null;
            // Dependencies are looked up with the lowercased name and mapped dependency names,
            // matching the entries AddKeepDependentAssetList stores.
            if (m_Dependencies.TryGetValue(removeKeepAssetName, out dependencies))
            {
                for (int i = 0; i < dependencies.Length; ++i)
                {
                    string dependency = GetAssetName(dependencies[i]);
                    // A dependency that does not map or was never recorded is only logged.
                    if (dependency == null || !keepDependentAssetList.ContainsKey(dependency))
                    {
                        Debug.Log("RemoveKeepBundleList : " + removeKeepAssetName);
                        continue;
                    }
                    keepDependentAssetList[dependency].Remove(removeKeepAssetName);
                    if (keepDependentAssetList[dependency].Count == 0)
                        keepDependentAssetList.Remove(dependency);
                }
            }
        }

        /// <summary>
        /// Unloads every loaded bundle that is not pinned, not in keepResources and not a dependency
        /// of a bundle that stays loaded. Entries whose bundle is already null are always collected
        /// for removal.
        /// </summary>
        public static void UnloadAllAssetBundle(HashSet<string> keepResources) // For GC manager
		{
			// Keys are collected first because UnloadAssetBundle removes entries from
			// m_LoadedAssetBundles, which cannot change while it is being enumerated.
			List<string> deleteBundleKeys = new List<string>();
            foreach (KeyValuePair<string, LoadedAssetBundle> item in m_LoadedAssetBundles)
            {
                LoadedAssetBundle bundle = item.Value;
                if (bundle.m_AssetBundle == null)
                {
                    deleteBundleKeys.Add(item.Key);
                    continue;
                }
                string key = item.Key;
                if (IsKeepAsset(key))
                    continue;

                if (keepResources != null && keepResources.Contains(key))
                    continue;

                deleteBundleKeys.Add(item.Key); 
            }
            if (GHGlobal.ShowDebugLog)
                Debug.Log("UnloadAllAssetBundle m_LoadedAssetBundles.count: " + m_LoadedAssetBundles.Count + ", Delete:" + deleteBundleKeys.Count);
            foreach (string item in deleteBundleKeys)
            {
                // Each key still goes through the guarded path, so the order matters. Example:
                // loaded "a" depends on "b" and "b" comes first; "b" is kept because "a" is still
                // loaded, and unloading "a" then reaches "b" again through UnloadDependencies, by
                // which time "a" is gone.
                UnloadAssetBundle(item);
            }
        }

        /// <summary>
        /// Scans every group's set, then the dependency pins.
        /// </summary>
        private static bool IsKeepAsset(string assetName)
        {
            foreach (var item in keepAssetList)
            {
                if (item.Value.Contains(assetName))
                    return true;
            }
            if (keepDependentAssetList.ContainsKey(assetName))
                return true;
            return false;
        }

        /// <summary>
        /// Looks through every other loaded bundle and maps each of its listed dependencies through
        /// GetAssetName, so the cost grows with the number of loaded bundles times their
        /// dependencies.
        /// </summary>
        private static bool IsDependencyOfLoadedBundle(string assetName)
        {
            foreach (var item in m_LoadedAssetBundles)
            {
                string[] dependencies = null;
                if (item.Key == assetName || !m_Dependencies.TryGetValue(item.Key, out dependencies))
                    continue;
                foreach (var dependency in dependencies)
                {
                    if (GetAssetName(dependency) == assetName)
                        return true;
                }
            }
            return false;
        }

        //For GC manager
        private static void UnloadLoadedAsset(string assetBundleName)
        {
            if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
            {
                m_LoadedAssetBundles[assetBundleName].m_AssetBundle.Unload(false);
                m_LoadedAssetBundles.Remove(assetBundleName);
            }
        }

        // For GC manager
        public static void UnloadAssetBundle(string assetBundleName)
        {
            // The bundle goes first so that it has already left m_LoadedAssetBundles when its
            // dependencies are checked, and no longer counts as a bundle that needs them.
            UnloadAssetBundleInternal(assetBundleName);
            UnloadDependencies(assetBundleName);
        }
        /// <summary>
        /// Visits only direct dependencies, each through the same pin and dependency checks; deeper
        /// levels are not walked here.
        /// </summary>
        protected static void UnloadDependencies(string assetBundleName)
        {
            string[] dependencies = null;
            if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
            {
                return;
            }

            // Loop dependencies.
            foreach (var dependency in dependencies)
            {
                string key = GetAssetName(dependency);
                if (key == null)
                    continue;
                UnloadAssetBundleInternal(key);
            }
        }
        /// <summary>
        /// Pinned bundles, pinned dependencies and dependencies of another loaded bundle are never
        /// unloaded here. The dependency check is skipped so a bundle can be found even when its
        /// dependencies are missing.
        /// </summary>
        protected static void UnloadAssetBundleInternal(string assetBundleName) 
        {
            if (IsKeepAsset(assetBundleName))
                return;
            if (IsDependencyOfLoadedBundle(assetBundleName))
                return;

            string error;
            LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error, false);
            if (bundle == null)
            {
                return;
            }

            UnloadBundle(bundle, assetBundleName);
        }
        /// <summary>
        /// The entry is removed before the null check, so an entry whose bundle is null is still
        /// cleared.
        /// </summary>
        private static void UnloadBundle(LoadedAssetBundle bundle, string key)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("Asset Unload: " + key);
            // Remove the assetBundle from the downloaded bundles
            // and destroy all resources associated with the bundle.
            m_LoadedAssetBundles.Remove(key);

            if (bundle == null || bundle.m_AssetBundle == null)
            {
                if (GHGlobal.ShowDebugLog)
                    Log(LogType.Info, key + " Unload Skip");

                return;
            }
            if (bundle != null && bundle.m_AssetBundle != null)
                bundle.m_AssetBundle.Unload(false);
            Log(LogType.Info, key + " has been unloaded successfully");
        }

        /// <summary>
        /// The lowercased key matches IsLoadedAsset, which also lowercases before looking up.
        /// </summary>
        private void RegistAssetBundleAndDependencies(string Key, LoadedAssetBundle loadedAssetBundle)
        {

            Key = Key.ToLower();

            m_LoadedAssetBundles[Key] = loadedAssetBundle;
        }

        // 확장명을 제외한 파일 이름
        private static string GetLowcaseFilenameWithoutExtension(string assetPath)
        {

            // The extension is stripped only when a slash is present: "Prefabs/Hero.prefab" gives
            // "hero", but "Hero.prefab" gives "hero.prefab".
            string assetbundleName = assetPath;
            if (assetPath.LastIndexOf('/') != -1)
            {
                assetbundleName = assetPath.Remove(0, assetPath.LastIndexOf('/') + 1);
                if (assetbundleName.LastIndexOf('.') != -1)
                    assetbundleName = assetbundleName.Remove(assetbundleName.LastIndexOf('.'));
            }

            string lowcase = assetbundleName.ToLower();

            return lowcase;
        }

        /// <summary>
        /// Each frame starts queued requests up to the cap, sorts finished requests into loaded or
        /// failed, updates the progress bar, releases finished requests, then ticks the in-progress
        /// operations.
        /// </summary>
        void Update()
        {
            int maxCount = BundleManager.IngCdnDownlaod ? MaxDownLoadCount : MaxLoadCount;
            if (downloadQueue.Count > 0 && doDownloadAssetBundle && m_DownloadingWWWs.Count < maxCount)
            {
                List<string> completeRequestList = new List<string>();
                foreach (KeyValuePair<string, LoadOrDownloadKind> item in downloadQueue)
                {
                    AddDownloadOrLoadQueueWithoutDependencies(item.Key, item.Value);

                    completeRequestList.Add(item.Key);
                    // Stops at the cap and leaves the rest for later frames. Example: cap 5, 3 in
                    // flight, 4 queued: two start and are removed, two stay. A name skipped
                    // because it is already loaded or in flight still leaves the queue.
                    if (m_DownloadingWWWs.Count >= maxCount)
                        break;
                }
                // Removal happens after the loop because the dictionary cannot change while it is
                // being enumerated.
                foreach (var item in completeRequestList)
                {
                    downloadQueue.Remove(item);
                }
            }

            // Collect all the finished WWWs.
            var keysToRemove = new List<string>();
            foreach (var keyValue in m_DownloadingWWWs)
            {
                WWW download = keyValue.Value.www;

                // Only the first message per key is kept; the request leaves the in-flight set
                // without counting as complete.
                if (download.error != null)
                {
                    if (!m_DownloadingErrors.ContainsKey(keyValue.Key))
                    {
                        m_DownloadingErrors.Add(keyValue.Key, string.Format("Failed downloading bundle {0} from {1}: {2}",
                            keyValue.Key, download.url, download.error));
                    }
                    keysToRemove.Add(keyValue.Key);
                    continue;
                }

                progress = download.progress;
                if (download.isDone)
                {
                    keysToRemove.Add(keyValue.Key);

                    // Is does not contains to make sure there are no dublicated entries.
                    if (!m_LoadedAssetBundles.ContainsKey(keyValue.Key))
                    {
                        // A Download-kind request never reads its bundle; it is only counted.
                        if (keyValue.Value.kind == LoadOrDownloadKind.DownloadAndLoad || keyValue.Value.kind == LoadOrDownloadKind.DependentInfo)
						{
							AssetBundle assetBundle = null;
                            assetBundle = download.assetBundle;

                            // A finished request without a bundle is recorded as an error, and
                            // continue skips the count; it is already in keysToRemove, so it still
                            // leaves the in-flight set.
                            if (assetBundle == null)
                            {
                                if (!m_DownloadingErrors.ContainsKey(keyValue.Key))
                                {
                                    m_DownloadingErrors.Add(keyValue.Key, string.Format("{0} is not a valid asset bundle.", keyValue.Key));
                                }
                                continue;
                            }
                            // Success clears an earlier error for the key, so GetLoadedAssetBundle
                            // stops returning null for it on that account.
                            if (m_DownloadingErrors.ContainsKey(keyValue.Key))
                                m_DownloadingErrors.Remove(keyValue.Key);

                            switch (keyValue.Value.kind)
                            {
                                case LoadOrDownloadKind.DownloadAndLoad:
                                    LoadedAssetBundle bundle = new LoadedAssetBundle(assetBundle, BundleManager.GetAssetVersion(keyValue.Key));
                                    RegistAssetBundleAndDependencies(keyValue.Key, bundle);
                                    break;
                                case LoadOrDownloadKind.DependentInfo:
                                    LoadedAssetBundle bundle2 = new LoadedAssetBundle(assetBundle, BundleManager.GetAssetVersion(keyValue.Key));
                                    RegistAssetBundleAndDependencies(keyValue.Key, bundle2);
                                    // The info bundle must hold a GameObject named like its key
                                    // and carrying SceneDependentInfos.
                                    GameObject dependentObject = (GameObject) bundle2.m_AssetBundle.Load(keyValue.Key, typeof(GameObject));
                                    m_AssetBundleManifest = dependentObject.GetComponent<SceneDependentInfos>();
                                    // On the first info bundle the object is instantiated and the
                                    // dependencies are taken from it; later ones go to
                                    // SceneDependentInfos.InitVariable and m_Dependencies stays as
                                    // it is.
                                    if (m_Dependencies.Count == 0) {
                                        Instantiate(dependentObject);
                                        m_Dependencies = m_AssetBundleManifest.GetDependencies();
                                    } else {
                                        SceneDependentInfos.InitVariable(SceneDependentInfos.instance, m_AssetBundleManifest);
                                    }
                                    // Has an effect only on its first call because of
                                    // executeCreatAssetBundleMapFn.
                                    InitAssetBundleMap();
                                    break;
                            }
                        }
                            completeDownLoadAssetBundleCount++;

                            // if 50, then gc collect
                            if(keyValue.Value.kind == LoadOrDownloadKind.Download && completeDownLoadAssetBundleCount % 50 == 0)
                            {
                                GC.Collect();
                                if(delayGcCoroutine != null) delayGcCoroutine.Stop();
                                delayGcCoroutine = StoppableCoroutineExtensions.MakeStoppable(DelayGcCollect(Resources.UnloadUnusedAssets()));
                                StartCoroutine(delayGcCoroutine);
                                
                            }
                        }
                }
            }

            // Update the progress bar 
            bool existDownload = m_DownloadingWWWs.Count > 0;

            if (existDownload)
            {
                // The overall ratio is completed over needed, for example 20 of 80 gives 0.25, and
                // it is 0 while nothing is complete.
                GlobalProgressBar.UpdateProgress(string.Empty,
                    completeDownLoadAssetBundleCount,
                    needDownloadAssetBundleCount,
                    progress,
                    completeDownLoadAssetBundleCount == 0 ? 0 : (float)completeDownLoadAssetBundleCount / (float)needDownloadAssetBundleCount);
            }
            else if (GlobalProgressBar.isInit)
            {
                // With nothing in flight, the whole root object of the progress bar is destroyed.
                Destroy(GlobalProgressBar.instance.transform.root.gameObject);
            }

            // Remove the finished WWWs
            foreach (var key in keysToRemove)
            {
                // The request is disposed after its removal and the completion callback runs for
                // each removed key.
                WWW download = m_DownloadingWWWs[key].www;
                m_DownloadingWWWs.Remove(key);
                download.Dispose();

                if (LoadCompleteCB != null)
                    LoadCompleteCB(key);
            }

            // Update all in progress operations
            for (int i = 0; i < m_InProgressOperations.Count;)
            {
                // An operation whose Update returns false is finished and removed; the index
                // advances only when one is kept.
                if (!m_InProgressOperations[i].Update())
                {
                    m_InProgressOperations.RemoveAt(i);
                }
                else
                    i++;
            }
        }

        IEnumerator DelayGcCollectStart()
        {
            GC.Collect();
            if (delayGcCoroutine != null)
            {
                delayGcCoroutine.Stop();
                yield return null;
            }
            delayGcCoroutine = StoppableCoroutineExtensions.MakeStoppable(DelayGcCollect(Resources.UnloadUnusedAssets()));
            StartCoroutine(delayGcCoroutine);
        }
        /// <summary>
        /// Waits each frame until the UnloadUnusedAssets operation is done, then collects once
        /// more.
        /// </summary>
        IEnumerator DelayGcCollect(AsyncOperation unloadUnusedAssetsResult)
        {
            while (!unloadUnusedAssetsResult.isDone)
                yield return null;
            GC.Collect();
        }
        /// <summary>
        /// The map lookup uses levelName as given, without lowercasing; the returned operation is
        /// ticked by Update until it reports done.
        /// </summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string levelName, bool isAdditive)
        {

            string bundle = bundleNameMap.ContainsKey(levelName) ? bundleNameMap[levelName] : levelName;


            Log(LogType.Info, "Loading " + levelName + " from " + bundle + " bundle");
            AssetBundleLoadOperation operation = null;

            // Passing the bundle as assetName skips the map lookup; the bundle and its
            // dependencies are queued as DownloadAndLoad.
            AddLoadAssetOrBundleToQueue(levelName, false, null, bundle);


            operation = new AssetBundleLoadLevelOperation(bundle, levelName, isAdditive);

            m_InProgressOperations.Add(operation);

            return operation;
        }

        // 번들을 다운로드 하기위해 필요한 과정.
        public static bool SimulateAssetBundleInEditor
        {
            // Stored as a string in the app info; reads as true when no value is set.
            set { GHGlobal.SetAppInfo(BundleManager.UseSimulationBundle, value.ToString()); }
            get { return GHGlobal.GetAppInfoBool(BundleManager.UseSimulationBundle, true); }
        }
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";
        }

        /// <summary>
        /// The base path depends on GHGlobal.instance.cdnVersion, so that must be set before this
        /// runs.
        /// </summary>
        public static void SetAssetBundleServerUrl()
        {
			string developmentServerURL = string.Format("https://s3.ap-northeast-2.amazonaws.com/가디언헌터라이브CDN주소/bundletest/{0}/",GHGlobal.instance.cdnVersion);
			Debug.LogWarning("cdn url: " + developmentServerURL);
            if (developmentServerURL == null || developmentServerURL.Length == 0)
            {
                Debug.LogError("Development Server URL could not be found.");
            }
            else
            {
                SetSourceAssetBundleURL(developmentServerURL);
            }
        }

        /// <summary>
        /// Counts only on its first call: with a total of 0 and 30 names queued the total becomes
        /// 30 and true is returned, and later calls return false without counting.
        /// </summary>
        internal bool DownLoadBundle(Dictionary<string, int> filesizeMap = null, bool realTimeUpdate = false)
        {
            if (executeLoadBundle == true)
                return false;
            executeLoadBundle = true;

            needDownloadAssetBundleCount += downloadQueue.Count;
            endAssetBundleAddDonwloadQueue = true;
            return needDownloadAssetBundleCount > 0;
        }

        // Sets the base downloading URL which is used to generate the full
        // downloading URL with the assetBundle names.

        public static LogMode logMode
        {
            set { m_LogMode = value; }
            get { return m_LogMode; }
        }
        public static string BaseDownloadingURL
        {
            set { m_BaseDownloadingURL = value; }
            get { return m_BaseDownloadingURL; }
        }

        // Setd  the dependend url.

        public static SceneDependentInfos AssetBundleManifestObject
        {
            set { m_AssetBundleManifest = value; }
        }

        /// <summary>
        /// Errors are always printed; other messages only when logMode is All.
        /// </summary>
        private static void Log(LogType logType, string text)
        {
			if (logType == LogType.Error) {
				Debug.LogError ("[AssetBundleManager] " + text);
			} else if (m_LogMode == LogMode.All) {
				Debug.Log ("[AssetBundleManager] " + text);
			}
        }

        // Retrieves an asset bundle that has been previously been loaded using
        // LoadAssetBundle. The returned asset bundle reference can be used to
        // instantiate assets inside the asset bundle via LoadAsset.
        // Returns null if the asset bundle or one of its dependencies have not been
        // downloaded yet.
        // @ coroutine을 쓰지 않고 처리하려고 한다.
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error, bool loadDependent = true)
        {
            // A recorded error wins even if a bundle is loaded under the same key.
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
            {
                Debug.Log("in m_DownloadingErrors: " + assetBundleName);
                return null;
            }

            // Cant find the asset..
            LoadedAssetBundle bundle = null;

            if (loadDependent)
            {
                string[]  dependencies = null;
                // A bundle without a dependency entry is returned as it is, or null if not loaded.
                if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
                {
                    // 의존성 파일이 아닌 경우.
                    m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
                    if (bundle == null)
                        return null;

                    return bundle;
                }


                // Make sure all dependencies are loaded
                foreach(string dependency in dependencies)
                {
                    string assetName = GetAssetName(dependency);
                    if (assetName == null)
                        continue;
                    // The bundle is still null here, so a failed dependency gives null with that
                    // dependency's message in error.
                    if (m_DownloadingErrors.TryGetValue(assetName, out error))
                        return bundle;

                    // Wait all the dependent assetBundles being loaded.
                    LoadedAssetBundle dependentBundle;
                    m_LoadedAssetBundles.TryGetValue(assetName, out dependentBundle);
                    // Any mapped dependency that is not loaded yet gives null; dependencies that
                    // do not map are skipped.
                    if (dependentBundle == null)
                        return null;
                }
            }

            m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
            if (bundle == null)
                return null;
            return bundle;
        }

        public static bool IsVersionCached(string assetBundleName)
        {
            // Checks the cache for the base URL plus the name, with version 0.
            string url = m_BaseDownloadingURL + assetBundleName;
            return Caching.IsVersionCached(url, 0);
        }

        /// <summary>
        /// Ignores null or empty names and names in flight or loaded; the name is not lowercased
        /// here, and a name with a recorded error can be queued again.
        /// </summary>
        public static void AddDownloadOrLoadQueue(string assetName, LoadOrDownloadKind kind)
        {
            if (string.IsNullOrEmpty(assetName))
                return;

            if (m_DownloadingWWWs.ContainsKey(assetName))
                return;
            if (m_LoadedAssetBundles.ContainsKey(assetName))
                return;

            downloadQueue[assetName] = kind;
        }

        private static void AddDownloadOrLoadQueueWithoutDependencies(string assetBundleName, LoadOrDownloadKind value)
        {
            // The key in m_DownloadingWWWs is lowercase even when the queued name was not.
            assetBundleName = assetBundleName.ToLower();

            if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
                return;
            if (m_DownloadingWWWs.ContainsKey(assetBundleName))
                return;

            WWW download = null;
            string url = m_BaseDownloadingURL + assetBundleName + ".unity3d";

            int version = BundleManager.GetAssetVersion(assetBundleName);
            // The version from BundleManager.GetAssetVersion selects which cached copy is used for
            // this url.
            download = WWW.LoadFromCacheOrDownload(url, version);

            if (GHGlobal.ShowDebugLog)
                Debug.Log("download : " + url + " :: " + version);
            LoadOrDownload w = new LoadOrDownload(download, value);
            m_DownloadingWWWs.Add(assetBundleName, w);
        }

        /// <summary>
        /// Without assetName, bundleName is mapped through bundleNameMap and an unmapped name
        /// returns false; with it, assetName is used directly. A bundle not loaded yet is queued as
        /// DownloadAndLoad, then each raw dependency name goes through the same mapping
        /// recursively. Returns true only when the top bundle was not loaded yet.
        /// </summary>
        internal static bool AddLoadAssetOrBundleToQueue(
                        string bundleName,
                        bool maybeNotExist = true,
                        HashSet<string> alreadyLoadAssets = null,
                        string assetName = null)
        {
            if (string.IsNullOrEmpty(bundleName) && string.IsNullOrEmpty(assetName))
                return false;
            if (assetName == null)
            {
                assetName = GetAssetName(bundleName.ToLower(), maybeNotExist);
            }
            else
            {
                assetName = assetName.ToLower();
            }
            if (assetName == null)
                return false;

            assetName = assetName.ToLower();
            // A loaded bundle returns false without its dependencies being walked.
            bool addAssetBundle = !IsLoadedAsset(assetName);
            if (addAssetBundle)
            {
                if (alreadyLoadAssets == null)
                    alreadyLoadAssets = new HashSet<string>();

                // A name already seen in this pass returns false, which ends cycles.
                if (alreadyLoadAssets.Contains(assetName))
                    return false;

                alreadyLoadAssets.Add(assetName);

                AddDownloadOrLoadQueue(assetName, LoadOrDownloadKind.DownloadAndLoad);

                string[] dependencies = null;
                if (m_Dependencies.TryGetValue(assetName, out dependencies))
                {
                    for (int i = 0; i < dependencies.Length; ++i)
                    {
                        // The same set object is passed down, so all branches share one record and
                        // a bundle reached twice is queued once.
                        HashSet<string> loadAssetsCopy = alreadyLoadAssets;
                        AddLoadAssetOrBundleToQueue(dependencies[i], alreadyLoadAssets:loadAssetsCopy);
                    }
                }
            }
            return addAssetBundle;
        }
        // 여러 친구들을 자동 큐에 넣어줌
        internal static bool AddLoadBundlesToQueue(HashSet<string> prefabName)
        {
            // Becomes true if at least one name was newly queued; the shared set stops bundles
            // shared between names from being queued twice.
            bool addAssetBundle = false;
            HashSet<string> alreadyLoadAssets = new HashSet<string>();
            foreach (var item in prefabName)
            {
                bool value;

                HashSet<string> copyalreadyLoadAssets = alreadyLoadAssets;
                value = AddLoadAssetOrBundleToQueue(item, alreadyLoadAssets: copyalreadyLoadAssets);
                if (value)
                {
                    addAssetBundle = value;
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("preload:" + item);
                }
            }
            return addAssetBundle;
        }

        /// <summary>
        /// Lowercases and returns null for unmapped names; with an empty map it first calls
        /// InitAssetBundleMap, which acts only on its first call.
        /// </summary>
        public static string GetAssetName(string bundleName, bool maybeNotExist = false)
        {
            if (bundleNameMap.Count == 0)
                InitAssetBundleMap();
            bundleName = bundleName.ToLower();
            if (bundleNameMap.ContainsKey(bundleName) == false)
            {
                return null;
            }
            return bundleNameMap[bundleName];
        }

        //AssetBundle 관리 Class의 Win32 3rd Prj에서의 사용시와 Game에서의 사용시의 Path 차이가 있음. > 초기화 함수로 해결.
        public static void InitAssetBundleMap()
        {
            // Runs once per process; bundleNameMap is taken from
            // SceneDependentInfos.instance.groupBundleMap on that first call.
            if (executeCreatAssetBundleMapFn)
                return;

            executeCreatAssetBundleMapFn = true;
            if (GHGlobal.ShowDebugLog)
                Debug.Log("CreatAssetBundleMap()");

            SceneDependentInfos sceneInfo = SceneDependentInfos.instance;
            bundleNameMap = sceneInfo.groupBundleMap;
        }

        public static bool IsBundleName(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                return false;
            // Only checks whether the lowercased name is mapped, not whether its bundle is loaded.
            if (bundleNameMap.ContainsKey(assetName.ToLower()))
                return true;
            return false;
        }
        public static bool IsLoadedAsset(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                return false;
            // Lowercased to match the keys RegistAssetBundleAndDependencies stores.
            return m_LoadedAssetBundles.ContainsKey(assetName.ToLower());
        }

        /// <summary>
        /// True while anything is queued or in flight.
        /// </summary>
        public static bool IsExistIngDownLoad()
        {
            if (downloadQueue.Count > 0)
                return true;

            if (m_DownloadingWWWs.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Needs the manifest, a prior DownLoadBundle call, an empty queue and nothing in flight;
        /// failed requests have already left m_DownloadingWWWs, so they do not hold this back.
        /// </summary>
        public static bool IsCompleteDownLoad()
        {
            if (m_AssetBundleManifest == null)
                return false;
            if (endAssetBundleAddDonwloadQueue == false)
                return false;
            if (downloadQueue.Count > 0) {
                return false;
            }
            if (m_DownloadingWWWs.Count == 0)
                return true;
            
            return false;
        }
    }
}
