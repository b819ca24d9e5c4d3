/*
 * Sets up one row of the clear history list. Init finds the name text and background, enables its
 * UIDragCamera only when isDraggable is set, makes the background fully transparent and shows the
 * given text.
 */
using UnityEngine;

public class BossClearHistoryItem : MonoBehaviour {

	TextMesh nameTextMesh;
	UISprite bg;
	UIDragCamera uIDragCamera;

	public void Init(string name, bool isDraggable)
	{
		nameTextMesh		= transform.FindChild("Name").GetComponent<TextMesh>();
		bg					= transform.FindChild("Bg").GetComponent<UISprite>();
		uIDragCamera		= GetComponent<UIDragCamera>();
		uIDragCamera.draggableCamera = TG.FindParent("Camera", transform).GetComponent<UIDraggableCamera>();
		uIDragCamera.enabled	= isDraggable;
		bg.color				= new Color(0, 0, 0, 0);
		nameTextMesh.text		= name;
	}
}
