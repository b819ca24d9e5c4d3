// Stand-in for NGUI (UIRoot, UIAnchor, UIStretch, UIViewport, UIDraggableCamera, UIDragCamera,
// SpringPosition, SpinWithMouse): the layout and scrolling components hold the wiring the game
// sets; nothing is drawn or dragged here.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	// The UI height in NGUI units. The game is a mobile build, so FixedSizeOnMobiles uses
	// manualHeight; pixel-perfect uses the screen height kept between the minimum and maximum.
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.FixedSizeOnMobiles)
				return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UIStretch : MonoBehaviour
{
}

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}

public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;

	System.Action mStopScroll;

	// Called when scrolling comes to rest.
	public void InitStopScrollFn(System.Action fn)
	{
		mStopScroll = fn;
	}

	// There is no drag momentum here, so scrolling rests as soon as the press ends.
	public void Press(bool isPressed)
	{
		if (!isPressed && mStopScroll != null)
			mStopScroll();
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	// A press on this object drags the camera it names.
	void OnPress(bool isPressed)
	{
		if (enabled && draggableCamera != null)
			draggableCamera.Press(isPressed);
	}
}

public class SpringPosition : MonoBehaviour
{
}

public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
}
