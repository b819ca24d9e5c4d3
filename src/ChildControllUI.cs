/*
 * Shows, hides or toggles the child named "UI", which is found in Start, so these calls work only
 * after Start. childVisible records the last state set through them and starts false.
 */
using UnityEngine;

public class ChildControllUI : MonoBehaviour {

    GameObject ui;
    bool childVisible;

    public bool inactiveChildUIOnStart=true;
	// Use this for initialization
	void Start () 
    {
        ui = transform.FindChild("UI").gameObject;
        if (inactiveChildUIOnStart == true)
        {
            InactiveChilds();
        }

	}

    public void ActiveChilds()
    {
        childVisible = true;
        ui.SetActive(true);
    }
    public void InactiveChilds()
    {
        childVisible = false;
        ui.SetActive(false);
    }

    public void ToggleActiveChilds()
    {
        if (childVisible == true)
        {
            InactiveChilds();
        }
        else
        {
            ActiveChilds();
        }
    }
}
