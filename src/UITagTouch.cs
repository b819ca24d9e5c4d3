/*
 * Turns an object into a touch target for a UI tag. Init builds a trigger BoxCollider from a
 * comma-separated string. A click marks the tag checked or not-checked in NewAlarmManager, then
 * destroys the object.
 */
using UnityEngine;
using Data;

public class UITagTouch : MonoBehaviour
{
    private CUITag _UITag = null;
    private BoxCollider _BoxCollider = null;

    public bool Init(CUITag uiTag, string colliderInfo)
    {
        this._UITag = uiTag;

        // Expects centre x,y,z then size x,y,z, for example "0,0,0,100,40,1". Extra fields are
        // ignored, and fewer than six return false before any collider is touched.
        string[] args = colliderInfo.Split(',');
        if (args.Length < 6)
        {
            return false;
        }

        _BoxCollider = gameObject.GetComponent<BoxCollider>();
        if (_BoxCollider == null)
        {
            _BoxCollider = gameObject.AddComponent<BoxCollider>();
        }
        _BoxCollider.isTrigger = true;
        _BoxCollider.center = new Vector3(float.Parse(args[0]), float.Parse(args[1]), float.Parse(args[2]));
        _BoxCollider.size = new Vector3(float.Parse(args[3]), float.Parse(args[4]), float.Parse(args[5]));

        return true;
    }

    void OnClick()
    {
        if (_UITag == null)
        {
            return;
        }

        // Only non-NONE tag types are marked checked and forward the click to the parent.
        if (_UITag.m_TagType == (byte)ETagType.eTT_NONE)
        {
            NewAlarmManager.instance.UITag.SetNoCheck(_UITag.m_UID, true);
        }
        else
        {
            NewAlarmManager.instance.UITag.SetCheck(_UITag.m_UID, true);
            transform.parent.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        Destroy(gameObject);
    }
}
