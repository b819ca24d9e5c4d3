/*
 * Base scene root. Awake and Start forward to virtual hooks, and OnAwake stores the instance in a
 * static field. The static currentActiveWindow is hidden and cleared by CloseActiveWindow, which
 * does nothing when it is null.
 */
using UnityEngine;
using Server;

public class MenuChracterSceneRoot : MonoBehaviour
{  
    public static MenuChracterSceneRoot sceneRootInstance;
    public static GameObject currentActiveWindow;

	void Awake()
	{
        OnAwake();
	}

	void Start()
	{
        OnStart();
	}

    protected virtual void OnAwake()
    {
        sceneRootInstance = this;
    }

    protected virtual void OnStart()
    {

    }

    public virtual void RefreshUI()
    { 
    }

    public static void CloseActiveWindow()
    {
        if (currentActiveWindow != null)
        {
            currentActiveWindow.SetActive(false);
            currentActiveWindow = null;
        }
    }
}
