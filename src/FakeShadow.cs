/*
 * Keeps a static list of each FakeShadow that has awoken so SetActiveInstante can toggle them all.
 * Instances join in Awake and leave on destroy. Outside quality level 0 each one deactivates
 * itself but stays listed, so it can be re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FakeShadow : MonoBehaviour
{
    public static BetterList<FakeShadow> fakeShadows = new BetterList<FakeShadow>();

	void Awake()
	{
		OnAwake ();
	}

	void Start()
	{
		OnStart ();
	}

	protected virtual void OnAwake()
	{
		fakeShadows.Add (this);

		if (QualitySettings.GetQualityLevel() != 0)
		{
			gameObject.SetActive(false);
		}
	}

	protected virtual void OnStart()
	{}


	public virtual void OnDestroy()
	{
		if (fakeShadows != null)
		{
			fakeShadows.Remove (this);
			if (fakeShadows.size == 0)
				fakeShadows.Release ();
		}
	}

	public static void SetActiveInstante(bool active)
	{
		foreach(FakeShadow item in fakeShadows)
		{
			item.gameObject.SetActive(active);
		}
	}
}
