using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On-screen virtual pad of the stage HUD. Each pad registers under its kind (padType, set on
/// the scene object) in screenPads when the HUD initialises it. joypad is the stick sprite and
/// joypadBG its base. A fixed pad stays where it was placed; a free pad is put back at its
/// starting place on each scene start.
/// </summary>
public class GHScreenPad : MonoBehaviour
{
	public enum GHScreenPadType
	{
		movePad,
	}

	public static Dictionary<GHScreenPadType, GHScreenPad> screenPads = new Dictionary<GHScreenPadType, GHScreenPad>();

	public GHScreenPadType padType = GHScreenPadType.movePad;
	public UISprite joypad;
	public UISprite joypadBG;

	private bool isFixedPad;
	private Vector3 startLocalPosition;

	public void InitInstance()
	{
		screenPads[padType] = this;
		startLocalPosition = transform.localPosition;
	}

	void OnDestroy()
	{
		GHScreenPad registered;
		if (screenPads.TryGetValue(padType, out registered) && registered == this)
		{
			screenPads.Remove(padType);
		}
	}

	public void SceneStart()
	{
		transform.localPosition = startLocalPosition;
		if (joypad)
			joypad.transform.localPosition = Vector3.zero;
	}

	public void ChangeMode(bool fixPad)
	{
		isFixedPad = fixPad;
		if (isFixedPad)
			SceneStart();
	}
}
