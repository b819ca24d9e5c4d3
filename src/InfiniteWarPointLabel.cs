/*
 * Drives the on-screen score label as a singleton. instance is set only by InitInstance, so
 * InitInstance must run before InfiniteWarManager calls Init. Init finds the child label once and
 * resets it to "0", and SetPoint writes a grouped number.
 */
using UnityEngine;

public class InfiniteWarPointLabel : MonoBehaviour
{

    public static InfiniteWarPointLabel instance;
    UILabel pointLabel;

    public void InitInstance()
    {
        instance = this;
    }

	internal void CloseUI()
	{
		gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        instance = null;
    }
    
    public void SceneStart()
    {
        pointLabel.text = "0";
    }

    bool initPrefab = false;

    public void Init()
    {
        if (!initPrefab)
        {
            pointLabel = transform.FindChild("PointLabel").GetComponent<UILabel>();
            SceneStart();
            initPrefab = true;
        }

        gameObject.SetActive(true);
        if (GHGlobal.ShowDebugLog) Debug.Log("InfiniteWarPointLabel Init");
    }

    public void SetPoint(int point)
    {
        // The n0 format adds digit grouping with no decimals, so 12345 is written as "12,345"
        // under a culture that groups with commas.
        pointLabel.text = string.Format("{0:n0}", point);
    }
}
