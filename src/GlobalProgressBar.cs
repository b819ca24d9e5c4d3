/*
 * Drives a single on-screen loading panel through static entry points that forward to the instance
 * registered in Awake. Calls made before Awake runs, or with no such object in the scene, do
 * nothing. A waiting message blinks through an endless coroutine that runs until
 * StopProgressBarWaitMessage stops all coroutines. UpdateProgress shows a download counter and
 * scales a main bar and an optional sub bar against the widths cached in Awake.
 */
using System.Collections;
using UnityEngine;
using Server;

public class GlobalProgressBar : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static method checks it before use.
    /// </summary>
    public static GlobalProgressBar instance;

    #region Define Resource
    UISprite progressForeground;
    UISprite progressForegroundSub;
    Vector3 originalLoadingBarScale;
    Vector3 originalLoadingBarScaleSub;
    UILabel textFileName;

    GameObject ui;
    
    private Camera mCamera;
    #endregion

    #region Awake
    void Awake()
    {
        instance = this;

        // Child paths are fixed: UI, LoadingBar/ProgressForeground, optional
        // LoadingBar/ProgressForegroundSub, and TextFileName.
        ui = transform.Find("UI").gameObject;

        progressForeground = ui.transform.Find("LoadingBar/ProgressForeground").GetComponent<UISprite>();

        var t = ui.transform.Find("LoadingBar/ProgressForegroundSub");

        // The sub bar is optional, so progressForegroundSub stays null when the child is absent
        // and OnUpdateProgress skips it.
        if (t)
        {
            progressForegroundSub = t.GetComponent<UISprite>();
            progressForegroundSub.gameObject.SetActive(false); // hide
            originalLoadingBarScaleSub = progressForegroundSub.transform.localScale;
        }

        // Captured before the bar is rescaled, so later progress values scale from the prefab's
        // original width.
        originalLoadingBarScale = progressForeground.transform.localScale;
        progressForeground.transform.localScale = new Vector3(0.1f * originalLoadingBarScale.y, originalLoadingBarScale.z);
        progressForeground.gameObject.SetActive(false); //hide

        textFileName = ui.transform.Find("TextFileName").GetComponent<UILabel>();
        textFileName.text = string.Empty;

        // The camera is left enabled while the panel itself starts hidden.
        mCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        EnableCamera(true);

        ui.SetActive(false);
    }

    

   //@20091020 게임 시작씬에서 카메라의 동작 여부에 따라 UI가 겹치는 현상을 방지한다.
    internal void EnableCamera(bool isEnable)
    {
        mCamera.enabled = isEnable;
    }

    internal void SetCameraDepth(int depth)
    {
        mCamera.depth = depth;
    }
    #endregion

    #region Define Message
    #region Waiting

    /// <summary>
    /// Each call starts another blinking loop. All of them end together in
    /// StopProgressBarWaitMessage.
    /// </summary>
    internal static void StartWaitingMessage(string showString, float interval, int count)
    {
        if (instance == null)
        {
            return;
        }
        instance.OnStartWaitingMessage(showString, interval, count);
    }

    void OnStartWaitingMessage(string showString, float interval, int count)
    {
        StartCoroutine(OnStartWaitingMessageCo(showString, interval, count));
    }

    /// <summary>
    /// Shows or hides the text every count ticks of interval seconds. With count 3 and interval
    /// 0.5, the text first appears after 1.5 s and then switches every 1.5 s. With count 0 it shows
    /// once at once and never toggles again, because dotCount only grows.
    /// </summary>
    IEnumerator OnStartWaitingMessageCo(string showString, float interval, int count)
    {
        ui.SetActive(true);
        bool toggle = false;
        int dotCount = 0;
        while (true)
        {
            if (dotCount == count)
            {
                dotCount = 0;
                toggle = !toggle;

                if (toggle)
                {
                    SetText(string.Format("{0}", showString), string.Empty);
                }
                else
                {
                    SetText(string.Empty, string.Empty);
                }
            }

            yield return new WaitForSeconds(interval);
            dotCount++;
        }
    }

    void SetText(string showString, string fileName = null)
    {
        if (TitleScene.instance && TitleScene.instance.GetIsReadyTitleScene())//@20091020 게임 시작씬에서 카메라의 동작 여부에 따라 UI가 겹치는 현상을 방지한다.
        {
            EnableCamera(true);
        }

        textFileName.text = showString;

        GHGlobal.RefreshTextMaterial(transform);
    }


    /// <summary>
    /// Clears the text and stops every coroutine on this component, which ends all waiting loops.
    /// The panel stays visible only in the Title game mode.
    /// </summary>
    internal static void StopProgressBarWaitMessage()
    {
        if (instance != null)
        {
            instance.SetText(string.Empty, string.Empty);

            instance.StopAllCoroutines();

            if (StagePropertie.GameMode != GHGlobal.GameMode.Title)
            {
                instance.ui.SetActive(false);
            }
        }
    }
    #endregion

    #region Update File Process
    /// <summary>
    /// True once Awake has registered an instance.
    /// </summary>
    internal static bool isInit
    {
        get { return instance != null; }
    }

    internal static void UpdateProgress(string setText, int currentIndex, int allCount, float progress, float progress2 = 0)
    {
        if (instance != null)
        {
            instance.OnUpdateProgress(setText, currentIndex, allCount, progress, progress2);
        }
    }

    void OnUpdateProgress(string setText, int currentIndex, int allCount, float _progress, float _progress2 = 0)
    {

        if (instance != null)
        {
            // An index past the total raises the total to the index and fills the sub bar.
            if (currentIndex > allCount)
            {
                allCount = currentIndex;
                _progress2 = 1f;
            }

            ui.SetActive(true);
            // currentIndex is shown one-based: index 4 of 10 reads "(5 / 10)".
            SetText(string.Format("Data Downloading ({0} / {1})", currentIndex + 1, allCount));


            if (progressForeground != null)
            {
                // Width is the original width times progress; with an original x of 300 and
                // progress 0.5, the bar becomes 150 wide. A zero or negative result hides the bar.
                float progressDraw = originalLoadingBarScale.x * _progress;

                if (progressDraw <= 0)
                {
                    progressForeground.gameObject.SetActive(false);
                }
                else
                {
                    progressForeground.gameObject.SetActive(true);
                }
                progressForeground.transform.localScale = new Vector3(progressDraw, originalLoadingBarScale.y, originalLoadingBarScale.z);

            }

            if (progressForegroundSub != null)
            {
                float progressDraw = originalLoadingBarScaleSub.x * _progress2;

                if (progressDraw <= 0)
                {
                    progressForegroundSub.gameObject.SetActive(false);
                }
                else
                {
                    progressForegroundSub.gameObject.SetActive(true);
                }
                progressForegroundSub.transform.localScale = new Vector3(progressDraw, originalLoadingBarScaleSub.y, originalLoadingBarScaleSub.z);

            }
        }
    }
    #endregion
    internal static void HideGlobalUI()
    {
        StopProgressBarWaitMessage();
    }


    /// <summary>
    /// Only logs the title when debug logging is on; nothing is shown on screen.
    /// </summary>
    internal static void SetProgress(string _progressTitle)
    {
        if (GHGlobal.ShowDebugLog)
        {
            print(string.Format("SetProgress : {0}(UI로 표시하지 않음)", _progressTitle));
        }

        if (instance)
        {

        }
    }
    #endregion
}
