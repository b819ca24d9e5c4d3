// Stand-in for NGUI (UICheckbox, UISlider, UIScrollBar, UIInput, UIPopupList, UIButtonMessage,
// UIImageButton, UIButtonScale): controls that hold their value and, like NGUI, tell the object
// named in eventReceiver (by SendMessage with functionName) when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted;

	// Before Start, a write also becomes the starting state. After Start, a checkbox in a radio
	// group cannot be cleared directly: only checking another one in the group clears it.
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (!mStarted)
			{
				mChecked = value;
				startsChecked = value;
			}
			else if (radioButtonRoot == null || value)
			{
				Set(value);
			}
		}
	}

	void Start()
	{
		mChecked = startsChecked;
		mStarted = true;
	}

	void OnClick()
	{
		if (enabled)
			isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (mChecked == state)
			return;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (other != this && other.radioButtonRoot == radioButtonRoot)
					other.Set(false);
		}
		mChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public int numberOfSteps = 0;
	public OnValueChange onValueChange;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float mValue = 1f;

	// Clamped to 0..1; with more than one step the value read back snaps to the nearest step.
	// A change of the value read back is sent to eventReceiver and to onValueChange.
	public float sliderValue
	{
		get { return Snap(mValue); }
		set
		{
			float before = Snap(mValue);
			mValue = Mathf.Clamp01(value);
			float after = Snap(mValue);
			if (after == before)
				return;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
			if (onValueChange != null)
				onValueChange(after);
		}
	}

	float Snap(float v)
	{
		if (numberOfSteps > 1)
			return Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return v;
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mAlpha = 1f;
	float mSize = 1f;
	float mScroll;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}

public class UIInput : MonoBehaviour
{
	public int maxChars;
	public string caratChar = "";
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public UILabel label;

	string mText = "";

	// The text is shown by the label (the first UILabel under the input when none is set), as NGUI does.
	public virtual string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			UILabel shown = label != null ? label : GetComponentInChildren<UILabel>();
			if (shown != null)
				shown.text = mText;
		}
	}

	// What the device keyboard does: the typed text (cut to maxChars when set) goes in, and Enter
	// sends functionName with the text to eventReceiver, or to this object when none is set.
	internal void Enter(string typed)
	{
		typed = typed ?? "";
		if (maxChars > 0 && typed.Length > maxChars)
			typed = typed.Substring(0, maxChars);
		text = typed;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	string mSelection = "";

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value)
				return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelection, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName = "";
	public Trigger trigger = Trigger.OnClick;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
			Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Send();
	}

	// Calls functionName on the target (this object when none is set), passing this object.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";

	void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<UISprite>();
	}

	void OnPress(bool pressed)
	{
		if (enabled && target != null)
			target.spriteName = pressed ? pressedSprite : normalSprite;
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed;
}
