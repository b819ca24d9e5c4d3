/*
 * Shows or hides a list of UI objects and this object's children at Awake and Start according to
 * inspector flags, logs enable and disable warnings, and can deactivate this object or its parent
 * a set time after each enable. ShowUI stores the state that ToggleVisible flips.
 */
using UnityEngine;
using System.Collections;

public class ObjectControll : MonoBehaviour 
{
	public bool arletOnEnable;
	public bool arletOnDisable;
	
	public bool hideUIOnStart;
	public GameObject[] uis;
	
	public float disableTimerTime;
	public bool disableParent;
	
	public bool activeChildOnAwake;
	public bool disactiveChildOnStart;
	
	public bool activeAllChildOnAwake;
	public bool disactiveAllChildOnStart;
	
	/// <summary>
	/// Starts true, so a ToggleVisible before any ShowUI call hides the uis.
	/// </summary>
	private bool visible = true;
	
	void Awake()
	{
		if(activeAllChildOnAwake)
		{
			gameObject.SetActiveRecursively(true);
		}
		if(activeChildOnAwake)
		{
			ShowUI(true);
		}
	}

	void Start () 
	{
		if(hideUIOnStart)
		{
			ShowUI(false);
		}
		if(disactiveChildOnStart)
		{
			ShowUI(false);
		}
		if(disactiveAllChildOnStart)
		{
			gameObject.SetActiveRecursively(false);
			// Recursive deactivation turns this object off too; reactivating it leaves only the
			// children off.
			gameObject.SetActive(true);
		}
	}
	
	void OnDisable()
	{
		if(arletOnDisable && GHGlobal.ShowDebugLog)
			Debug.LogWarning(string.Format("ArletOnDisable :: {0}", name), transform);
	}
	
	void OnEnable()
	{
		if(arletOnEnable && GHGlobal.ShowDebugLog)
			Debug.LogWarning(string.Format("OnEnable : " + name), transform);
		
		// Each enable starts a new countdown; a zero or negative time starts none.
		if(disableTimerTime > 0)
			StartCoroutine(DisableTimer());
	}
	
	IEnumerator DisableTimer()
	{
		yield return new WaitForSeconds(disableTimerTime);
		
		if(disableParent)
			transform.parent.gameObject.SetActive(false);
		else
			gameObject.SetActive(false);
	}
	
	void ShowUI(bool _visible)
	{
		visible = _visible;
		
		foreach(var ui in uis)
		{
			if(ui)
				ui.SetActive(_visible);
		}
	}
	
	public void ToggleVisible(GameObject sender)
	{
		visible = !visible;
		ShowUI(visible);
	}
}
