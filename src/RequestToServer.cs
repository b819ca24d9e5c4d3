/*
 * On click, ignores a NULL_REQUEST command apart from an optional debug log. Any other command
 * disables this object's collider, so it takes no more clicks, and only logs that no action is
 * defined.
 */
using UnityEngine;

public class RequestToServer : MonoBehaviour
{
	public OldDefinition.Protocol requestCommand = OldDefinition.Protocol.NULL_REQUEST;
    void OnClick()
    {
        if (requestCommand == OldDefinition.Protocol.NULL_REQUEST)
        {
            if (GHGlobal.ShowDebugLog == true)
            {
                Debug.Log("requestCommand == Definition.Protocol.NULL_REQUEST");
            }
            return;
        }

        this.GetComponent<Collider>().enabled = false;

        if (GHGlobal.ShowDebugLog == true)
        {
            Debug.Log(requestCommand + "와 관련된 동작을 정의하지 않았습니다.");
        }
    }
}
