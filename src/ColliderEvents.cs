/*
 * On an OnClick message, hides its own object, or its parent when closeParent is set. Nothing
 * happens unless closeOnClick is true.
 */
using UnityEngine;

public class ColliderEvents : MonoBehaviour
{ 
    public bool closeOnClick = false;
    public bool closeParent = false;

    
    void OnClick()
    {
        if (closeOnClick)
        {
            if (closeParent)
            {
                transform.parent.gameObject.SetActive(false);
            }
            else 
            {
                transform.gameObject.SetActive(false);
            }
        }
    }
}
