/*
 * Routes a click to ExceptGuardianSlot on the guardian list that matches
 * GHGlobal.myGuardianListType; other list types do nothing.
 */
using UnityEngine;

public class ExceptGuardianButton : MonoBehaviour {

	void OnClick () 
    {
        if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuItemInventory || GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.PartyPlayRoom)
        {
            MyGuardianList.instance.ExceptGuardianSlot();
        }
        else if (GHGlobal.myGuardianListType == GHGlobal.MyGuardianListType.MenuAttackMonster)
        {
            MyGuardianListMenuAttackMonster.instance.ExceptGuardianSlot();
        }
	}
}
