/*
 * On click it only logs a line, and only when debug logging is on.
 */
using UnityEngine;

public class ClickBuyMoneyItemBox : MonoBehaviour {

    private void OnClick()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("ClickBuyMoneyItemBox Click");
    }
}
