/*
 * Lets a rune icon open or close the shared RuneInfoWindow: it holds either a full rune record or
 * only a rune id, moves the window beside the icon and asks it to show the matching detail.
 */
using UnityEngine;

public class RuneIconInfo : MonoBehaviour {

    private DATA_RUNE_INFO runeInfo;
    private int runeID;

    public DATA_RUNE_INFO RuneInfo
    {
        get { return runeInfo; }
        set { runeInfo = value; }
    }

    void MessageShowRuneInfo()
    {
        if (RuneInfo == null)
        {
            return;
        }

        Vector3 popUpPosition = transform.localPosition;
        popUpPosition.x = transform.localPosition.x - 155;
        popUpPosition.y = transform.localPosition.y - 145;

        if (RuneInfoWindow.instance != null)
        {
            RuneInfoWindow.instance.transform.localPosition = popUpPosition;
            RuneInfoWindow.instance.ShowRuneInfo(RuneInfo);
        }
    }

    public int RuneID
    {
        get { return runeID; }
        set { runeID = value; }
    }

    void MessageShowRuneSimpleInfo()
    {
        // An id of 0 means no rune is attached, so no tip opens.
        if (runeID == 0)
        {
            return;
        }

        Vector3 popUpPosition = transform.localPosition;
        Vector3 cameraPosition = TG.FindParent("Camera", transform).transform.localPosition;

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("popUpPosition = " + popUpPosition + "  cameraPosition.y = " + cameraPosition.y);
        }

        popUpPosition.x = transform.localPosition.x - 90;
        // The returned object's local y is also subtracted: icon y 200 with that y at 50 gives 200
        // - 60 - 50 = 90.
        popUpPosition.y = transform.localPosition.y - 60 - cameraPosition.y;
        
        RuneInfoWindow.instance.transform.localPosition = popUpPosition;
        RuneInfoWindow.instance.ShowRuneInfo(runeID);
    }

    void MessageHideRuneInfo()
    {
        if (RuneInfoWindow.instance)
        {
            RuneInfoWindow.instance.HideRuneInfo();
        }
    }
}
