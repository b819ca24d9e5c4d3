/*
 * In Awake, initialises the ItemInfo popup under the MiddleAnchor panel for the menu UI scene.
 */
using UnityEngine;
using Server;

public class MenuInfoUI : MonoBehaviour
{
	#region MONOBEHAVIOUR_METHOD
	void Awake()
	{
		UnityEngine.Transform panel = transform.FindChild("Camera/Panel/MiddleAnchor");

        TG.ActiveFalse(panel, "ItemInfo").GetComponent<MiniItemInfo>().InitInstance(UISceneType.MenuUI);
	}
	#endregion // MONOBEHAVIOUR_METHOD
}
