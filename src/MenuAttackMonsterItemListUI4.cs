/*
 * At each scene start, turns this object's children and cameras on in AttackMonster mode and off
 * in any other mode. Registration with StagePropertie.OnStartSceneExecuteRepeat happens in Awake
 * and is undone in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuAttackMonsterItemListUI4 : MonoBehaviour
{
	GameObject m_go;
	
	public void SceneStart()
	{
		// Unity reports a destroyed object as null, so the callback unregisters itself instead of
		// touching it.
		if(m_go == null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}
		
		if(StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
		{
			NGUITools.SetActiveChildren(m_go, true);
			TurnCamera(true);
			// Deactivated after the cameras were enabled, so the "Camera" child ends up hidden.
			transform.FindChild("Camera").gameObject.SetActive(false);

		}
		else
		{
			TurnCamera(false);
			NGUITools.SetActiveChildren(m_go, false);
		}
	}
	void OnDestroy()
	{
		
		StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
	}
	
	void Awake()
	{
		m_go = gameObject;
		StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
	}


	void TurnCamera(bool _isbool)
	{
		// Inactive children are skipped by this search, which is why the order of activation and
		// camera toggling matters in SceneStart.
		Camera[] findCams = transform.GetComponentsInChildren<Camera>();
		for(int i = 0; i < findCams.Length; ++i)
		{
			if (findCams[i] == null) continue;
			findCams[i].enabled = _isbool;
		}
		
		UICamera[] findUICams = transform.GetComponentsInChildren<UICamera>();
		for(int i = 0; i < findUICams.Length; ++i)
		{
			if (findUICams[i] == null) continue;
			findUICams[i].enabled = _isbool;
		}
	}
}
