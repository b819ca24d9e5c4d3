/*
 * Shows this item list's children and enables its cameras only in AttackMonster mode, and
 * otherwise disables them on each scene start. The handler is registered in Awake and unregistered
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;

public class MenuAttackMonsterItemListUI2 : MonoBehaviour {
	
	GameObject m_go;
	
	public void SceneStart( )
	{
		if (m_go == null) {
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);	
			return;
		}
		if (StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster) {
			
			// Children are activated before the cameras are enabled, and on the way out the
			// cameras are turned off before the children are hidden.
			NGUITools.SetActiveChildren(m_go, true);
			
			TurnCamera(true);
		} else {
			TurnCamera(false);
			
			NGUITools.SetActiveChildren(m_go, false);
		}
	}
	void OnDestroy()
	{
		StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);	
	}
	void Awake ()
	{
		m_go = this.gameObject;	
		StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
	}
	
	void TurnCamera(bool _isbool)
	{
		// Only cameras on active objects are found here, since GetComponentsInChildren is called
		// without includeInactive.
		Camera[] cameras =  transform.GetComponentsInChildren<Camera>();
		for (int i = 0; i < cameras.Length; i++) {
			if (cameras[i] == null) continue;
			cameras[i].enabled = _isbool;
		}
		
		UICamera[] uicameras =  transform.GetComponentsInChildren<UICamera>();
		for (int i = 0; i < uicameras.Length; i++) {
			if (uicameras[i] == null) continue;
			uicameras[i].enabled = _isbool;
		}
	}

	
	
}
