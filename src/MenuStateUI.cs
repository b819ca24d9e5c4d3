using UnityEngine;

/// <summary>
/// Hero state panel of the main menu. It shows the selected hero with its equipment; other
/// windows show or hide it. A panel opened by the user (manualActive) stays open when another
/// window hides it without manualActive.
/// </summary>
public class MenuStateUI : GHSingleton<MenuStateUI, MenuStateUIAttribute>
{
	private static bool isManualShown;

	/// <summary>
	/// The item id of a hero class, the base id that Server.DataType.GetWearClassFromItemID maps
	/// back to the class; 0 for a class with no item.
	/// </summary>
	public static int ClassTypeToItemID(Server.ClassType classType)
	{
		switch (classType)
		{
			case Server.ClassType.PC_Public:	return 100000;
			case Server.ClassType.PC_Warrior:	return 110000;
			case Server.ClassType.PC_Archer:	return 120000;
			case Server.ClassType.PC_Magician:	return 130000;
		}
		return 0;
	}

	/// <summary>
	/// Shows or hides the panel, scaling it in with the UI tween when asked. Hiding a panel that
	/// was never created does nothing.
	/// </summary>
	public static void Show(bool active, bool setUIScaleTween = false, bool manualActive = false)
	{
		if (!active && !IsInitInstance)
			return;
		if (!active && isManualShown && !manualActive)
			return;

		isManualShown = active && manualActive;

		MenuStateUI ui = instance;
		if (ui == null)
			return;

		ui.gameObject.SetActive(active);
		if (active)
		{
			ui.RefreshHeroMesh();
			if (setUIScaleTween)
				GHGlobal.UIScaleTween(ui.gameObject);
		}
	}

	/// <summary>
	/// Rebuilds the hero model of the selected class with its current equipment.
	/// </summary>
	public void RefreshHeroMesh()
	{
		InventoryAvata.RefreshUI();
	}
}
