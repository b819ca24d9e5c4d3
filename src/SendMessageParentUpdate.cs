/*
 * Forwards a click to the parent's functionName only if the first touch has not moved in the last
 * 0.2 seconds, so a drag ending on the object is not taken as a click.
 */
using UnityEngine;

public class SendMessageParentUpdate : MonoBehaviour
{
    public string functionName;

    float lastMoveTime = 0;
    float enableClickTime = 0.2f;

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                lastMoveTime = Time.time;
            }
        }
    }

    void OnClick()
    {
        if (lastMoveTime + enableClickTime < Time.time)
        {
            transform.parent.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
