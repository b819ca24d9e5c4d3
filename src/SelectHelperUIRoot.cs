/*
 * Gives global access to the helper-selection UI and toggles three of its children together. On
 * Awake it also initializes the confirm window, helper-selection window and mini guardian info
 * components at fixed child paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectHelperUIRoot : MonoBehaviour {
 
		public static SelectHelperUIRoot							instance;
		private List<GameObject>									childs = new List<GameObject>(5);

		/// <summary>
		/// MiniGuardianInfoUI is not in this list, so only SetActiveMiniGuardianInfoUI shows it.
		/// </summary>
		public void SetActiveChild(bool state)
		{
			for (int i = 0; i < childs.Count; ++i) {
				childs[i].SetActive(state);
			}
		}

		private void Awake()
		{
			instance = this;

			childs.Add(transform.FindChild("HelperBoxList").gameObject);
			childs.Add(transform.FindChild("HelperBoxUI").gameObject);
			childs.Add(transform.FindChild("MonsterNaviMesh").gameObject);

			TG.ActiveFalse(transform, "HelperBoxUI/Camera3/CenterAnchor/Panel/ConfirmUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.MenuAttackMonsterUI);
			TG.ActiveFalse(transform, "HelperBoxUI/Camera1/BottomLeftAnchor/Panel/SelectHelperWindow").GetComponent<SelectHelperWindow>().InitInstance();
			TG.ActiveFalse(transform, "MiniGuardianInfoUI/Camera2/CenterAnchor/Panel/MiniGuardianInfo").GetComponent<MiniGuardianInfo>().InitInstance(UISceneType.MenuAttackMonsterUI);
		}

		public void SetActiveMiniGuardianInfoUI()
		{
			transform.FindChild("MiniGuardianInfoUI").gameObject.SetActive(true);
		}

}
