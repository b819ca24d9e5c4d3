/*
 * Places and runs a singleton selection marker that other UI may reparent. It remembers its parent
 * at Awake and restores it whenever it is disabled and at each scene end through StagePropertie's
 * repeat list. Show toggles both the object and its UISprite.
 */
using UnityEngine;

public class SelectSlotAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuContentsUI/Camera/Panel/selectSlot";
        }
    }

    public override MessageVector3 LocalScale
    {
        get
        {
            return new Vector3(80, 80, 1);
        }
    }

    
    public override bool InitActiveState
    {
        get
        {
            return true;
        }
    }
}

public class SelectSlot : GHSingleton<SelectSlot, SelectSlotAttribute>
{
	Transform m_tr;
	Transform originalParent;
	
	void Awake()
	{
		m_tr = transform;
		StagePropertie.OnEndSceneExecuteRepeat.Add(RestoreParent);
		originalParent = transform.parent;
	}
	
	void OnDisable()
	{
		RestoreParent();
	}
	
	void RestoreParent()
	{
		// With m_tr gone, the handler unsubscribes itself from the scene-end list instead of
		// touching the transform.
		if(m_tr == null)
		{
			StagePropertie.OnEndSceneExecuteRepeat.Remove(RestoreParent);
			return;
		}
		if (m_tr.parent != originalParent)
		{
			// The reparent is queued on GHGlobal's main-thread list, not done now. The queued call
			// rechecks m_tr because the object may be destroyed before it runs.
			GHGlobal.instance.mainThreadExcuteFn.Add(delegate(){
				if (m_tr != null)
				{
				m_tr.parent = originalParent;
				}});
		}
	}
	
	void OnDestroy()
	{
		StagePropertie.OnEndSceneExecuteRepeat.Remove(RestoreParent);
		if(m_instance == this)
		{
			instance = null;
		}
	}

    public static void Show(bool visible = true)
    {
        // When the marker is not active and hiding is asked for, it returns before touching
        // instance.
        if (!IsActive && !visible)
        {
            return;
        }
        instance.gameObject.SetActive(visible);

        if (instance.gameObject.GetComponent<UISprite>() != null) instance.gameObject.GetComponent<UISprite>().enabled = visible;
    }
}
