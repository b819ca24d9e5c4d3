/*
 * Supplies GHSingleton with the "WindowDungeonPopup" prefab under the same panel path as the
 * guardian-change popup.
 */
using UnityEngine;
using Data;
using Server;

public class WindowDungeonInfoUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return GHSingletonAttribute.MenuAttackMonsterPopUpUIPanel;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "WindowDungeonPopup";
		}
	}
}
