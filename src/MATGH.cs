using UnityEngine;
using MATSDK;

/// <summary>
/// The game's side of the MAT (MobileAppTracker) attribution SDK, on the "MobileAppTracker"
/// object next to the SDK's delegate. A first run, after the terms are agreed, is reported as a
/// session of a user the tracker has not seen (MAT counts a new user by default).
/// </summary>
public class MATGH : MonoBehaviour
{
	public static void NotExistingUserAndMesureSession()
	{
		MATBinding.MeasureEvent("session");
	}
}
