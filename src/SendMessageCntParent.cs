/*
 * On click, climbs nCount parents up from this object and sends functionName to that ancestor
 * without requiring a receiver. An nCount of 0 targets this object.
 */
using UnityEngine;

public class SendMessageCntParent : MonoBehaviour
{
    public string functionName;
    public int nCount = 1;

    void OnClick()
    {
        Transform retVal = transform;
        for (int i=0; i<nCount; ++i)
        {
            retVal = retVal.parent;
        }

        if(GHGlobal.ShowDebugLog)Debug.Log(string.Format("{0}, {1}", retVal.name, functionName), transform);
        retVal.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
    }
}
