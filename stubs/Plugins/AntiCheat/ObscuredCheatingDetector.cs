// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredCheatingDetector): detection can be started and never fires, since nothing is obscured.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		public static void StartDetection(Action callback)
		{
		}
	}
}
