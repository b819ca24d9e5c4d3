/*
 * Sets the UIRoot height so imageWidth fits the screen width; for example, 1136 at 16:9 gives 639.
 */
using UnityEngine;

public class UIRootScaleChanger : MonoBehaviour {

	public float imageWidth = 1136.0f;

	void Start () {
		
		UIRoot root = GetComponent<UIRoot>();
		float screenRatio = (float)Screen.width / Screen.height;
		root.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
		root.minimumHeight = root.maximumHeight = root.manualHeight = (int)(imageWidth / screenRatio);
	}
}
