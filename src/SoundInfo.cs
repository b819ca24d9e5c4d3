using System;

/// <summary>
/// A sound slot set in the inspector: the audio bundle name, the delay before playing, and
/// volume and pitch (1 = unchanged).
/// </summary>
[Serializable]
public class SoundInfo
{
	public string audioName;
	public float delay;
	public float volume = 1;
	public float pitch = 1;
}
