// Stand-in for "Google Universal Analytics for Unity" (GoogleUniversalAnalytics, Analytics): hits are dropped; Analytics is the scene component
// that makes itself the instance when it wakes.
using UnityEngine;

public class GoogleUniversalAnalytics
{
	private static readonly GoogleUniversalAnalytics instance = new GoogleUniversalAnalytics();

	public static GoogleUniversalAnalytics Instance { get { return instance; } }

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
	{
	}

	public void sendUserTimingHit(string timingCategory, string timingVariable, int timingTime, string timingLabel)
	{
	}

	public void sendTransactionHit(string transactionID, string affiliation, double revenue, double shipping, double tax, string currencyCode)
	{
	}

	public void sendItemHit(string transactionID, string itemName, double price, int quantity, string itemCode, string itemCategory, string currencyCode)
	{
	}
}

public class Analytics : MonoBehaviour
{
	public static Analytics Instance { get; private set; }

	/// <summary>True while the first session of the app runs; the game then sends each "FirstExcute" event once.</summary>
	public static bool FirstExcute { get; set; }

	public bool sendExceptionsAlsoFromEditor = true;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
