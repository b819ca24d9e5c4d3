/*
 * Toggles a popup object: hidden at Start, shown by OnClick, hidden again by ClosePopup.
 */
using UnityEngine;

public class PrimiumDungeon : MonoBehaviour
{
    public GameObject PopupObj;

	// Use this for initialization
	void Start () 
    {
        PopupObj.SetActive(false);
	}

    void OnClick()
    {
        PopupObj.SetActive(true);
    }

    void ClosePopup()
    {
        PopupObj.SetActive(false);
    }
}
