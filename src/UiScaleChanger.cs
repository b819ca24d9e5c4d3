/*
 * On tablet-like screens, fixes the UIRoot height at 708.
 */
using UnityEngine;

public class UiScaleChanger : MonoBehaviour {
	UIRoot uIRoot;
	void Start () {
		if (IsPadResolution()) {
			uIRoot = GetComponent<UIRoot>();
            if(uIRoot){
			    uIRoot.scalingStyle =UIRoot.Scaling.FixedSizeOnMobiles;
			    uIRoot.minimumHeight = uIRoot.maximumHeight = uIRoot.manualHeight = 708;
            }
		}
	}

	/// <summary>
	/// True above 2000 pixels in either dimension or with height/width above 0.74; for example,
	/// 768/1024 = 0.75.
	/// </summary>
	public static bool IsPadResolution() {
		if (Screen.height > 2000 || Screen.width > 2000) {
			return true;
		}
		if ((float)Screen.height / (float)Screen.width > 0.74) {
			return true;
		}
		return false;
	}
}
