// Stand-in for NGUI (UICamera, with the studio's nextEnableClickTime): no raycasting; the host's
// input stand-in calls SimulateClick (or SimulatePress, then SimulateRelease) / SimulateInput to
// deliver what a touch on an object would (a drag for a slider: SimulateInput sets its value).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Studio addition: touches are ignored until Time.realtimeSinceStartup passes this.
	public static float nextEnableClickTime;

	// Where the last touch hit.
	public static RaycastHit lastHit;

	public bool allowMultiTouch = true;

	// Delivers a tap on the object as NGUI does: OnPress(true), OnPress(false), then OnClick, each
	// sent by name to the object's components. Nothing is delivered (false) while touches are held
	// off by nextEnableClickTime, when the object is inactive, when its collider is disabled (NGUI's
	// raycast does not hit it), or when the UICamera that sees it (the nearest one above it) is disabled.
	public static bool SimulateClick(GameObject go)
	{
		return SimulatePress(go) && SimulateRelease();
	}

	// The object a held touch went down on (SimulatePress), till it is let go.
	static GameObject held;

	// A touch that goes down on the object and stays: OnPress(true), as for a tap.
	public static bool SimulatePress(GameObject go)
	{
		if (!CanTouch(go))
			return false;
		RaycastHit hit = new RaycastHit();
		hit.point = go.transform.position;
		lastHit = hit;
		held = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// Lets the held touch go where it went down: OnPress(false), then OnClick, as NGUI 2 ends a touch
	// that has not moved off its object, however long it was held (an object gone inactive or
	// destroyed meanwhile gets neither); false when no touch is held.
	public static bool SimulateRelease()
	{
		GameObject go = held;
		held = null;
		if (go == null)
			return false;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// Types the text into the UIInput on the object and submits it, as the device keyboard does; on a
	// UISlider, the text is the value (0..1) a drag leaves it at, and the change is raised as a drag's.
	public static bool SimulateInput(GameObject go, string text)
	{
		if (!CanTouch(go))
			return false;
		UISlider slider = go.GetComponent<UISlider>();
		float value;
		if (slider != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
		{
			slider.sliderValue = value;
			return true;
		}
		UIInput input = go.GetComponent<UIInput>();
		if (input == null)
			return false;
		input.Enter(text);
		return true;
	}

	static bool CanTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		if (nextEnableClickTime > Time.realtimeSinceStartup)
			return false;
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			UICamera cam = t.GetComponent<UICamera>();
			if (cam != null)
				return cam.enabled;
		}
		return true;
	}
}
