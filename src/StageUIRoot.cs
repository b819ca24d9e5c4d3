using UnityEngine;

/// <summary>
/// Root of the in-stage UI ("StageUIRoot", kept across stages). Its children are the UI
/// cameras and panels; modes with their own full-screen UI hide them.
/// </summary>
public class StageUIRoot : MonoBehaviour
{
	public static StageUIRoot instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void SetActiveChild(bool active)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Turns the sub camera (the pop-up camera) off.
	/// </summary>
	public void ActiveFalseSubCameraPath()
	{
		Transform subCamera = transform.Find("SubCamera");
		if (subCamera != null)
		{
			subCamera.gameObject.SetActive(false);
		}
	}
}
