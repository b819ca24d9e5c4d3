using UnityEngine;


public class HelpInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		// The help window is part of the top menu (MenuBtnTopUI finds it at the same path), so the
		// existing object is used and no prefab is loaded.
		get	{ return "MenuBtnTopUI/Camera/Panel/TopAnchor/HelpInfo"; }
	}
}
