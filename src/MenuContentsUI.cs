/*
 * Keeps the menu contents camera in step with the game mode. Awake registers SceneStart in
 * StagePropertie's repeating scene-start list and then calls SceneStart once so the camera matches
 * the current mode. OnDestroy removes that registration. IsReadyMenuScene reports readiness as the
 * camera being active in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using Server;

public class MenuContentsUI : MonoBehaviour
{
	#region PUBLIC_MEMBER
	public static MenuContentsUI instance;

	#endregion // PUBLIC_MEMBER

	GameObject childCamera;
	GameObject m_go;

	#region PRIVATE_MEMBER
	/// <summary>
	/// Returns false until an instance exists; after that it returns whether the camera is active
	/// in the hierarchy, so an inactive parent also gives false.
	/// </summary>
	public static bool IsReadyMenuScene()
	{
		if(instance == null)
			return false;

		return instance.childCamera.activeInHierarchy;
	}

	public void SceneStart()
	{
		// Unity's null check is also true for a destroyed object, so a callback left in the list
		// removes itself instead of touching a dead camera.
		if(m_go == null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}

		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			childCamera.SetActive(true);
		else
			childCamera.SetActive(false);

        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("MenuContentsUI SceneStart {0}, {1}", childCamera.activeSelf, StagePropertie.GameMode));
        }
	}

	void OnDestroy()
	{
		StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
	}

	void Awake()
	{
        m_go = this.gameObject;
        StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart );

		instance = this;

		childCamera = transform.FindChild("Camera").gameObject;
		// Has to come after childCamera is assigned, because SceneStart dereferences it.
		SceneStart();

		UnityEngine.Transform panel = transform.FindChild("Camera/Panel/MiddleAnchor");
        TG.ActiveFalse(panel, "GetRewardWindow").GetComponent<GetRewardWindow>().InitInstance(UISceneType.MenuUI);                     
        
		TG.ActiveFalse(panel, "MainMenuHideIAP").GetComponent<MainMenuHideIAP>().InitInstance( );
		TG.ActiveFalse(panel, "MainMenuHideIAP/BtnDailyBM").GetComponent<BMEvent>().InitInstance( );
	}
	#endregion // PRIVATE_METHOD
}
