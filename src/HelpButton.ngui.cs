/*
 * On click, logs the keyword and, only if the global help word map contains it, starts a coroutine
 * that readies the help window asset bundle, instantiates the window and initializes it with the
 * keyword.
 */
using System.Collections;
using UnityEngine;

public class HelpButton : MonoBehaviour
{
    public string keyword = string.Empty;

    private void OnClick() // NGUI onclick delegate : Don search it
    {
        Debug.Log("keyword = " + keyword);
        if (GlobalData.instance.helpWordMap.ContainsKey(keyword) == true)
        {
            StartCoroutine(InitHelpWindowCo());
        }
    }

    private IEnumerator InitHelpWindowCo()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("HelpWindow"));
        BundleManager.InstantiateObject("HelpWindow");
        // Stops before Init if instantiating did not produce a window instance.
        if (HelpWindow.instance == null) { yield break; }
        HelpWindow.instance.Init(keyword);
        Debug.Log(GlobalData.instance.helpWordMap[keyword].value);
    }
}
