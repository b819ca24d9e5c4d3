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

    // Money gained or spent (code, sub code, amount, user level). Analytics are not started here,
    // so these only log.
    public static void traceMoneyAcquisition(string code, string subCode, int amount, int level)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("traceMoneyAcquisition {0}, {1}, {2}, {3}", code, subCode, amount, level));
    }

    public static void traceMoneyConsumption(string code, string subCode, int amount, int level)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(string.Format("traceMoneyConsumption {0}, {1}, {2}, {3}", code, subCode, amount, level));
    }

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
