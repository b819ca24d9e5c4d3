/*
 * Names the prefab "Quest" and its path for the quest UI singleton attribute.
 */
using UnityEngine;

public class QuestUIAttribute : GHSingletonAttribute
{
    #region Attributes
	public override string OrigianlPath { get { return MenuContentsUIMiddleAnchor; } }
	public override string PrefabName { get { return "Quest"; } }
    #endregion
}
