/*
 * Sets up the menu's shared confirm and info popups. Awake stores the static instance, caches the
 * child camera, and calls InitInstance with UISceneType.MenuUI on each of eight named popups under
 * the MiddleAnchor panel. SceneStart, which must run after Awake because it uses the cached
 * camera, turns that camera on only in Menu game mode.
 */
using UnityEngine;
using Server;

public class MenuConfirmUI : MonoBehaviour
{
	#region PUBLIC_MEMBER
	public static MenuConfirmUI instance;
	#endregion // PUBLIC_MEMBER

	#region PRIVATE_MEMBER
	GameObject childCamera;
	#endregion // PRIVATE_MEMBER

	#region PUBLIC_METHOD
	public void SceneStart()
	{
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			childCamera.SetActive(true);
		else
			childCamera.SetActive(false);
	}
	#endregion // PUBLIC_METHOD


	#region PRIVATE_METHOD
	void Awake()
	{
		instance = this;
		childCamera = transform.FindChild("Camera").gameObject;
		UnityEngine.Transform panel = transform.FindChild("Camera/Panel/MiddleAnchor");

        // Each line depends on a child with exactly this name under the panel and on its component
        // type, so a missing one throws here during Awake.
        TG.ActiveFalse(panel, "AddFriendWindow").GetComponent<AddFriendWindow>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "ConfirmCloseUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "ConfirmUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "MiniGuardianInfo").GetComponent<MiniGuardianInfo>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "OnlyConfirmUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "RuneInfoWindow").GetComponent<RuneInfoWindow>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "GuardianAwakeningInfo").GetComponent<GuardianAwakeningInfo>().InitInstance(UISceneType.MenuUI);
        TG.ActiveFalse(panel, "ItemConfirm").GetComponent<ConfirmUI>().InitInstance(UISceneType.MenuUI);
	}
	#endregion // PRIVATE_METHOD
}
