/*
 * At each scene start, switches the "Camera" and "ItemInfoCamera" children on in AttackMonster
 * mode and off otherwise. Awake caches this object and both children, registers SceneStart with
 * StagePropertie.OnStartSceneExecuteRepeat (removed in OnDestroy), and initialises the item-info
 * and stage-info popups found under each camera's panel.
 */
using UnityEngine;
using System.Collections.Generic;


public class MenuAttackMonsterPopUpUI : MonoBehaviour
{
	GameObject childCamera;
	GameObject childCamera2;
	GameObject m_go;
	private void MessageChatOn()
	{
		// Opens the chat box only when a ChattingUI instance exists.
		if(ChattingUI.instance)
			ChattingUI.instance.MessageChattingBoxOn();
	}
	
	public void SceneStart()
	{
		// A destroyed object compares equal to null in Unity, so a leftover registration removes
		// itself here.
		if(m_go == null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}
		
		if(StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
		{
			childCamera.SetActive(true);
			childCamera2.SetActive(true);
		}
		else
		{
			childCamera.SetActive(false);
			childCamera2.SetActive(false);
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

		// SceneStart uses these cached children, so they are looked up once during Awake.
		childCamera = transform.FindChild("Camera").gameObject;
		childCamera2 = transform.FindChild("ItemInfoCamera").gameObject;

		Transform parent = transform.FindChild("ItemInfoCamera/Anchor/Panel");	
		MiniItemInfo itemInfo = TG.ActiveFalse(parent, "ItemInfo").GetComponent<MiniItemInfo>();
		// The item-info popup is set up for the MenuAttackMonsterUI scene type.
		itemInfo.InitInstance(UISceneType.MenuAttackMonsterUI);
		

		Transform parent1 = transform.FindChild("Camera/Anchor/Panel");	
		StageInfoUI infoUI = TG.ActiveFalse(parent1, "Popup").GetComponent<StageInfoUI>();
		infoUI.InitInstance();

		transform.FindChild("Camera/TopLeftAnchor/BtnChat").gameObject.SetActive(true);
	}
}
