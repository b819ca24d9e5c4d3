/*
 * Keeps a static list of every live PopupListCamera object, added in Awake and removed in
 * OnDestroy, so Show can toggle them all at once; both callbacks only re-show them.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopupListCamera : MonoBehaviour
{
    public static List<GameObject> instance = new List<GameObject>();
    public int index;

    void OnDestroy()
    {
        PopupListCamera.instance.Remove(this.gameObject);
    }

    void Awake()
    {
        PopupListCamera.instance.Add(this.gameObject);
    }

    public static void Show(bool visible = true)
    {
        foreach (GameObject eachObject in PopupListCamera.instance)
        {
            // Destroyed objects that are still listed test false and are skipped.
            if (!eachObject)
                continue;

            eachObject.SetActive(visible);
        }
    }

    public static void ShowCameraCB(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }

    public static void ShowCameraVoidCB()
    {
        PopupListCamera.Show(true);
    }
}
