// Stand-in for the Unity engine (UnityEngine.Time): a frame clock that Engine.RunFrame advances by a
// fixed step; scaled time follows timeScale, realtimeSinceStartup counts unscaled frame time.
namespace UnityEngine
{
	public sealed class Time
	{
		static float timeValue, unscaledTimeValue, deltaValue;
		static float scale = 1f;
		internal static float fixedTime;
		internal static float levelLoadTime;

		public static float time { get { return timeValue; } }

		public static float deltaTime { get { return deltaValue; } }

		public static float realtimeSinceStartup { get { return unscaledTimeValue; } }

		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }

		internal static int frameCount { get; private set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledTimeValue += dt;
			deltaValue = dt * scale;
			timeValue += deltaValue;
		}
	}
}
