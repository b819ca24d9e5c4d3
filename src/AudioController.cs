/*
 * Fades the attached AudioSource in by ramping its volume linearly from 0 to the volume it had at
 * Start over audioLerpTime seconds; forceOff instead stops and disables the source.
 */
using UnityEngine;
using System.Collections;

public class AudioController : MonoBehaviour {
    public float startVolume;
    private float audioLastVolume;
    public bool forceOff = false;

    public float audioLerpTime = 3.0f;

	// Use this for initialization
	void Start () {
        if (forceOff) {
            GetComponent<AudioSource>().playOnAwake = false;
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().enabled = false;
            return;
        }

        if (GetComponent<AudioSource>()) {
            audioLastVolume = GetComponent<AudioSource>().volume;
            GetComponent<AudioSource>().volume = startVolume;

            StartCoroutine(LerpBGM());
        } 
	}

    IEnumerator LerpBGM() {
        if (GetComponent<AudioSource>()) {
            GetComponent<AudioSource>().Play();
        }

        float lerpStartTime = Time.time;
        float lerpEndTime = lerpStartTime + audioLerpTime;

        while (Time.time < lerpEndTime) {
            // With a lerp time of 3 and a volume of 0.6, the volume is 0.3 at 1.5 seconds, and
            // startVolume is overwritten on the first frame.
            GetComponent<AudioSource>().volume = ((Time.time - lerpStartTime) / audioLerpTime) * audioLastVolume;
            yield return null;
        }

        GetComponent<AudioSource>().volume = audioLastVolume;
    }
}
