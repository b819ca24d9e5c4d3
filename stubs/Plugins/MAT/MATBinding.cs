// Stand-in for the MAT (MobileAppTracking) Unity SDK (MATSDK.MATBinding, MATSDK.MATEvent, MATSDK.MATDelegate): attribution events are dropped.
using UnityEngine;

namespace MATSDK
{
	public class MATEvent
	{
		public string name;
		public double? revenue;
		public string currencyCode;
		public string advertiserRefId;
		public string searchString;
		public string attribute2;

		public MATEvent(string name)
		{
			this.name = name;
		}
	}

	public static class MATBinding
	{
		public static void MeasureEvent(string eventName)
		{
		}

		public static void MeasureEvent(MATEvent tuneEvent)
		{
		}
	}

	/// <summary>The component the SDK's native side reports back to; nothing reports here.</summary>
	public class MATDelegate : MonoBehaviour
	{
	}
}
