/*
 * Holds a static reference to the live board button; a click selects the board UI and sets the
 * outline to outLineColor, while a press turns it green when the component is enabled.
 */
using UnityEngine;

public class MenuBoardButton : MonoBehaviour {	
	public static  MenuBoardButton	instance;

	public Color			outLineColor;
	MeshRenderer				meshRenderer;

	void OnDestroy()
	{
		instance	=	null;
	}

	void Awake()
	{
		instance	=	this;
		meshRenderer	=	GetComponent<MeshRenderer>();
	}

	void	OnClick() {
		MenuBtnUI.SetButton(MenuMainCastle.UIType.board);
		meshRenderer.material.SetColor("_OutlineColor", outLineColor);
	}

	void		OnPress() {
		if(enabled)
			meshRenderer.material.SetColor("_OutlineColor", Color.green);
	}
}
