/*
 * A simpler copy of the scene-start camera toggle. Awake registers SceneStart in the repeating
 * list but does not call it, so the camera state is first set when that list runs. OnDestroy
 * removes the registration, and a destroyed object removes itself as well.
 */
using System.Collections.Generic;
using UnityEngine;
using Server;

public class MenuContentsUI2 : MonoBehaviour
{
	#region PUBLIC_MEMBER
	public static MenuContentsUI2 instance;

	#endregion // PUBLIC_MEMBER

	GameObject childCamera;
	GameObject m_go;

	#region PUBLIC_METHOD
	public void SceneStart()
	{
		if(m_go == null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}

		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			childCamera.SetActive(true);
		else
			childCamera.SetActive(false);
	}
	#endregion // PUBLIC_METHOD

	#region PRIVATE_METHOD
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
	}
	#endregion // PRIVATE_METHOD
}
