/*
 * Turns the confirm dialog's camera on only while the game mode is AttackMonster. On wake it hides
 * and initialises both ConfirmUI windows for the AttackMonster menu scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;

public class MenuAttackMonsterConfirmUI : MonoBehaviour {
	
	GameObject childCamera;
	GameObject m_go;

	public void SceneStart( )
	{
		// A destroyed object compares equal to null, so the handler removes itself from the
		// scene-start list.
		if (m_go == null) {
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);	
			return;
		}
		if (StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster) {
			
			childCamera.SetActive(true);
			
		} else {
			
			childCamera.SetActive(false);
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
		
		childCamera = transform.FindChild("Camera").gameObject;
		
		Transform window = transform.FindChild("Camera/Anchor/Panel") ;
		
		window.ActiveFalse( "ConfirmUI" ).GetComponent<ConfirmUI>().InitInstance( UISceneType.MenuAttackMonsterUI );
		window.ActiveFalse( "OnlyConfirmUI" ).GetComponent<ConfirmUI>().InitInstance( UISceneType.MenuAttackMonsterUI );
	}
}
