using UnityEngine;

/// <summary>
/// Lazy singleton base for UI windows: the first read of instance creates the window from its
/// prefab under the anchor that TAttr names (TG.InstantiateUI), placed and scaled as TAttr says,
/// and hidden unless TAttr.InitActiveState says it starts shown; opening it shows it.
/// </summary>
public class GHSingleton<T, TAttr> : MonoBehaviour
	where T : MonoBehaviour
	where TAttr : GHSingletonAttribute, new()
{
	protected static T m_instance;

	public static T instance
	{
		get
		{
			if (m_instance == null)
			{
				TAttr attr = new TAttr();
				m_instance = TG.InstantiateUI<T>(attr.OrigianlPath, attr.PrefabName, attr.LocalPosition);
				if (m_instance != null)
				{
					if (attr.LocalScale != null)
					{
						m_instance.transform.localScale = (Vector3)attr.LocalScale;
					}
					m_instance.gameObject.SetActive(attr.InitActiveState);

					GHSingleton<T, TAttr> singleton = m_instance as GHSingleton<T, TAttr>;
					if (singleton != null)
					{
						singleton.InitResource();
					}
				}
			}
			return m_instance;
		}
		set
		{
			m_instance = value;
		}
	}

	/// <summary>
	/// True once the window has been created, without creating it.
	/// </summary>
	public static bool IsInitInstance
	{
		get { return m_instance != null; }
	}

	/// <summary>
	/// True when the window exists and is shown, without creating it.
	/// </summary>
	public static bool IsActive
	{
		get { return m_instance != null && m_instance.gameObject.activeSelf; }
	}

	/// <summary>
	/// A destroyed window is no longer the instance, so the next read creates it again.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	/// <summary>
	/// Destroys the boxes (list items) the window created; windows with boxes override it.
	/// </summary>
	public virtual void AllDestroyBox()
	{
	}

	/// <summary>
	/// Looks up the window's own child objects once, right after the window is created.
	/// </summary>
	protected virtual void InitResource()
	{
	}
}
