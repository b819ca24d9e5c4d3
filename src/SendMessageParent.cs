/*
 * On click, calls functionName by name on the direct parent. A parent without that method is
 * silently ignored.
 */
using UnityEngine;

public class SendMessageParent : MonoBehaviour
{
    public string functionName;

    void OnClick()
    {
        if(GHGlobal.ShowDebugLog)Debug.Log(string.Format("{0}, {1}", transform.parent.name, functionName), transform);
        transform.parent.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
    }
}
