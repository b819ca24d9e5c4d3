/*
 * Spins a waiting icon and decides each frame whether the global waiting UI can be dismissed.
 * Awake publishes one static instance for GetActiveInHierarchy. Each frame it rotates, enables
 * GHGlobal's guiText once 20 real seconds have passed since enabling, and shows GlobalUIType.None
 * once UICamera's click-block time has passed and neither ServerMessage waiting flag is set. While
 * enabled, it holds a closer on the UI stack that only logs, so a back press routed to it closes
 * nothing.
 */
using UnityEngine;

public class ServerConnectWaitIconSprite : MonoBehaviour
{
    public static ServerConnectWaitIconSprite instance;

    bool stat1;
    bool stat2;

    float visibleDebugLogMessageTime;
    float rotateAngle = -500;
    float LimitVisibleDebugLogMessageTime = 20;

	void Awake ()
    {
        if (instance)
        {
            Debug.LogWarning("instance != null");
        }
        instance = this;
    }

    void OnDestroy()
    {
        if (instance)
        {
            instance = null;
        }
    }

	// Update is called once per frame
	void Update () {
        // Scales by fixedDeltaTime, not the frame time, so each frame turns by the same amount.
        // Example: -500 times a 0.02 step is -10 degrees per frame, whatever the frame rate.
        transform.Rotate(Vector3.forward, rotateAngle * Time.fixedDeltaTime);

        if (Time.realtimeSinceStartup > visibleDebugLogMessageTime)
        {
            // Pushing the deadline to float.MaxValue makes this fire once per enable; OnEnable
            // rearms it.
            visibleDebugLogMessageTime = float.MaxValue;
            if (GHGlobal.instance && GHGlobal.instance.guiText)
            {
                GHGlobal.instance.guiText.enabled = true;
                GHGlobal.instance.guiText.color = Color.white;
            }
        }
        if (UICamera.nextEnableClickTime < Time.realtimeSinceStartup &&
            !ServerMessage.InfiniteShowWaitingUI && !ServerMessage.InfiniteShowWaitingUIfromMapping)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("ServerConnectWaitIconSprite::ServerMessage.GlobalUIType.None");
            ServerMessage.ShowGlobalUI(ServerMessage.GlobalUIType.None);
        }
        else
        {
            // stat1 and stat2 remember the last logged flag values, so the change line is written
            // only when a flag flips, not every frame.
            if (GHGlobal.ShowDebugLog)
            {
                if (stat1 != ServerMessage.InfiniteShowWaitingUI ||
                    stat2 != ServerMessage.InfiniteShowWaitingUIfromMapping)
                {
                    stat1 = ServerMessage.InfiniteShowWaitingUI;
                    stat2 = ServerMessage.InfiniteShowWaitingUIfromMapping;
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log(string.Format("ServerConnectWaitIconSprite::change {0}, {1}, {2}",
                            UICamera.nextEnableClickTime, ServerMessage.InfiniteShowWaitingUI,
                            ServerMessage.InfiniteShowWaitingUIfromMapping));
                    }
                }
            }
        }


    }

    void OnApplicationPause(bool Pause)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("OnApplicationPause::Pause {0}, {1}, {2}, {3}",
                Pause, UICamera.nextEnableClickTime,
                ServerMessage.InfiniteShowWaitingUI, ServerMessage.InfiniteShowWaitingUIfromMapping));
        }
    }

   void OnEnable()
   {
       // Uses real time, which is unaffected by Time.timeScale. Resetting stat1 and stat2 makes
       // the first frame with a set flag log again.
       visibleDebugLogMessageTime = LimitVisibleDebugLogMessageTime + Time.realtimeSinceStartup;

        GHGlobal.UICloser stackPack = new GHGlobal.UICloser(gameObject.GetInstanceID());
        stackPack.closeFn = VoidFn;
        stackPack.tr = transform;
        GHGlobal.PushUiCloserStack(stackPack);

        stat1 = false;
        stat2 = false;
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void VoidFn()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("WaitUI BackButton Skip");
    }

    internal static bool GetActiveInHierarchy()
    {
        bool isActvieTrue = true;
        // Unity's object-to-bool conversion makes a destroyed instance count as absent.
        return instance && (instance.gameObject.activeInHierarchy == isActvieTrue);
    }
}
