// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): no mouse or touch device; the only
// key presses are those the host makes (Input.PressKey, for its `key` command).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		A = 97,
		D = 100,
		N = 110,
		O = 111,
		Q = 113,
		S = 115,
		W = 119,
		Y = 121,
		KeypadEnter = 271,
		F3 = 284,
		F4 = 285,
		LeftShift = 304,
		Mouse0 = 323,
		Mouse1 = 324,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// No mouse or touch device: no axis moves and there are no touches. The keyboard is the host's: a key it
	/// presses with PressKey is down during the next frame and comes up in the frame after.
	/// </summary>
	public static class Input
	{
		static readonly Dictionary<KeyCode, int> pressFrames = new Dictionary<KeyCode, int>();

		/// <summary>Host API: presses key for the next frame that runs.</summary>
		public static void PressKey(KeyCode key)
		{
			lock (pressFrames)
				pressFrames[key] = Time.frameCount + 1;
		}

		static bool PressedIn(KeyCode key, int frame)
		{
			lock (pressFrames)
			{
				int f;
				return pressFrames.TryGetValue(key, out f) && f == frame;
			}
		}

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }

		public static bool anyKeyDown
		{
			get
			{
				lock (pressFrames)
					return pressFrames.ContainsValue(Time.frameCount);
			}
		}

		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetKey(KeyCode key) { return PressedIn(key, Time.frameCount); }
		public static bool GetKeyDown(KeyCode key) { return PressedIn(key, Time.frameCount); }
		public static bool GetKeyUp(KeyCode key) { return PressedIn(key, Time.frameCount - 1); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }

		/// <summary>There are no touches to index.</summary>
		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentOutOfRangeException("index", "Index out of bounds.");
		}
	}
}
