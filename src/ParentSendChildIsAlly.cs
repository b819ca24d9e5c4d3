/*
 * Copies an ally flag and an owning monster onto every MonsterProjectile in this object's
 * hierarchy. GetComponentsInChildren without an include-inactive argument returns only active
 * components, this object's own included.
 */
using UnityEngine;

public class ParentSendChildIsAlly : MonoBehaviour
{
    MonsterProjectile[] childProjectiles = null;

    public void SendProjectileInfo(bool isBoolen, MonsterFSM _owner)
    {
        if(this.transform == null)
            return;

        childProjectiles = this.transform.GetComponentsInChildren<MonsterProjectile>();
    
        if(childProjectiles.Length <= 0)
            return;
        
        for(int i = 0; i < childProjectiles.Length; ++i)
        {
            if(childProjectiles[i] != null)
            {
                childProjectiles[i].isAlly = isBoolen;
                childProjectiles[i].ownerTransform = _owner;       
            }
        }
    }
}
