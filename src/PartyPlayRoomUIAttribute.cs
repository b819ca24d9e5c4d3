/*
 * Places the PartyPlayRoomUI prefab under the menu contents middle anchor path.
 */
using UnityEngine;

public class PartyPlayRoomUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return MenuContentsUIMiddleAnchor; }
    }
    public override string PrefabName
    {
		get { return "PartyPlayRoomUI"; }
    }
}
