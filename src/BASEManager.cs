/*
 * Each manager adds itself to a shared static list when it is constructed. AllInstanceDestory
 * calls InstanceDestory on every non-null entry in construction order, then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BASEManager
{    
    protected BASEManager()
    {
        _ManagerList.Add(this);
    }

    private static List<BASEManager> _ManagerList = new List<BASEManager>();
    public static void AllInstanceDestory()
    {
        for(int i = 0; i < _ManagerList.Count; ++i)
        {
            if (_ManagerList[i] != null)
                _ManagerList[i].InstanceDestory();
        }

        _ManagerList.Clear();
    }

    protected abstract void InstanceDestory();
}
