/*
 * On each enable, runs a refresh that stops when the object is inactive.
 */
using UnityEngine;

public class MenuMode : MonoBehaviour
{
    public UILabel ratingPoint;

    private void OnEnable()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
    }
}
