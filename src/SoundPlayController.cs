/*
 * GHSoundType is a serializable sound entry: clip name, delay, volume, pitch, group and priority.
 * It passes playback to GHGlobal.DelayPlaySound. SoundPlayController plays every entry whenever
 * its object is enabled, but only once BundleManager reports that loading is complete.
 */
using UnityEngine;


[System.Serializable]
public class GHSoundType
{
	public string audioClipName = null;
	public float delay;
	public float volume = 1;
	public float pitch = 1;
	
	//사운드그룹(sub mix)
	public SoundGroup group = SoundGroup.Default;
	//사운드우선순위
	public SoundPriority priority = SoundPriority.Default;
	public GHSoundType()
	{
		volume = 1;
		pitch = 1;
		group = SoundGroup.Default;
		priority = SoundPriority.Default;
	}
	
	public void PlaySound()
	{
		if(string.IsNullOrEmpty(audioClipName) == false)
		{
			// Effect volume defaults to 1 when GHGlobal has no instance. The entry's volume is
			// scaled by it, so 0.8 with an effect volume of 0.5 plays at 0.4.
			float volumn = 1;
			if(GHGlobal.instance)
			{
				volumn = GHGlobal.instance.EffectSoundVolume;
			}
			GHGlobal.DelayPlaySound(delay, audioClipName, volume * volumn, pitch, (int)group, (int)priority);
		}
	}
}

/// <summary>
/// Sound play controller.
/// </summary>
public class SoundPlayController : MonoBehaviour
{
	public GHSoundType[] soundCount = new GHSoundType[1];
	
	void OnEnable()
	{
		if(BundleManager.LoadComplete == false)
		{
			return;
		}
		// Each array element must be non-null, since PlaySound is called on every one of them.
		for(int i = 0; i < soundCount.Length; i++)
		{
			soundCount[i].PlaySound();
		}
	}
}
