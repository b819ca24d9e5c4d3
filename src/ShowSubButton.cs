/*
 * Hides every object in subButtons on Awake, then each OnClick flips them all between active and
 * inactive together.
 */
using UnityEngine;

public class ShowSubButton : MonoBehaviour
{
    public GameObject[] subButtons;

    private bool visible = true;

    void Awake ()
    {
        ShowSubButtons (false);
    }

    void OnClick()
    {
        ShowSubButtons(!visible);
    }

    void ShowSubButtons(bool _visible)
    {
        visible = _visible;
        foreach(var s in subButtons)
        {
            // Empty or destroyed entries test false and are skipped.
            if (s)
                s.SetActive(_visible);
        }
    }
}
