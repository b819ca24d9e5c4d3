/*
 * Drives the AudioSource on the same object. Start can fade the volume in from startVolume to
 * endVolume. FadeOutSound fades from the current volume and can then destroy the object. PlaySound
 * either sets clip, volume and pitch after a delay and plays, or plays the current clip. isPlay is
 * true while a fade runs, and Start fades in only when it is false.
 */
using UnityEngine;
using System.Collections;

public class SoundControl : MonoBehaviour 
{
	public float endVolume = 1f;
	public float fadeInTime = 2f;
	public bool fadeInSound = false;
	public float startVolume = 0f;
	
	private bool isPlay = false;
	
	void Awake () 
	{
	}
	
	void Start () 
	{
		if(fadeInSound == true && isPlay == false)
		{
			GetComponent<AudioSource>().volume = startVolume;
			StartCoroutine(FadeInSound(startVolume, endVolume, fadeInTime));
		}
	}
	
	
	/// <summary>
	/// Must be started with StartCoroutine. With time 0 the loop never runs, so the volume is left
	/// unchanged and nothing is divided by zero.
	/// </summary>
	public IEnumerator FadeInSound(float startVolume, float endVolume, float time)
	{
		isPlay = true;
		float fadeInStartTime = Time.time;
		// Ends at the time argument.
		float fadeInEndTime = Time.time + time; 
	
		while(Time.time < fadeInEndTime)
		{
			// The lerp fraction is elapsed over total time; for example, with time 2, one second
			// in from 0 to 1 gives a volume of 0.5.
			GetComponent<AudioSource>().volume = Mathf.Lerp(startVolume, endVolume, 
				(Time.time - fadeInStartTime) / time);
			yield return null;
		}
		isPlay = false;
	}
	
	public IEnumerator FadeOutSound(float endVolume, float time, bool _destroy)
	{
		isPlay = true;
		float fadeInStartTime = Time.time;
		// Ends at the time argument.
		float fadeInEndTime = Time.time + time; 
		
		// The fade starts from whatever volume the source has now.
		float startVolume = GetComponent<AudioSource>().volume;
	
		while(Time.time < fadeInEndTime)
		{
			GetComponent<AudioSource>().volume = Mathf.Lerp(startVolume, endVolume, 
				(Time.time - fadeInStartTime) / time);
			yield return null;
		}
		isPlay = false;
		
		if(GHGlobal.ShowDebugLog) Debug.Log(_destroy);
		// Destruction happens only after the loop ends, so the fade finishes before the object is
		// removed.
		if(_destroy == true)
		{
			Destroy(this.gameObject);
		}
	}
	
	public IEnumerator PlaySound(AudioClip _audioClip, float forceDelay,  float swordAttack1Volume, float swordAttack1Pitch)
	{
		// Clip, volume and pitch are set only after the delay, so the earlier sound keeps playing
		// until then.
		yield return new WaitForSeconds(forceDelay);
		GetComponent<AudioSource>().volume = swordAttack1Volume;
		GetComponent<AudioSource>().pitch = swordAttack1Pitch;
		GetComponent<AudioSource>().clip = _audioClip; 
		GetComponent<AudioSource>().Play();
	}
	
	public void PlaySound()
	{
		GetComponent<AudioSource>().Play();
	}
}
