// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener): sources hold their settings;
// nothing is ever heard, so no source is playing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;

		/// <summary>Playback position in seconds; nothing plays, so it stays at the start.</summary>
		public float time { get { return 0f; } }

		public bool isPlaying { get { return false; } }

		public void Play() { }

		public void Stop() { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
