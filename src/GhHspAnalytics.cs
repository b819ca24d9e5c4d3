using UnityEngine;
using System.Collections;

public class GhHspAnalytics : MonoBehaviour
{
    // 게임 일시정지 및 재개
    void OnApplicationPause(bool paused)
    {
        // initAnalytics is never set true in this class, so this returns at once.
        if (!initAnalytics)
            return;
    }

    private bool initAnalytics = false;

    IEnumerator Start()
    {
        // Logs the app version only on the first start.
        if (!TitleScene.isFirstStart)
            yield break;

        string appVersion = GHGlobal.GetAppInfo("bundleVersion");
        if (GHGlobal.ShowDebugLog)
            Debug.Log(appVersion);
    }
}
