/*
 * On start, plays the drop-box sound immediately and destroys the root object after disappearTime
 * seconds.
 */
using UnityEngine;

public class DropBox : GHObject {

	public float disappearTime = 20f;

	protected override void OnStart() {
		base.OnStart();

		GHGlobal.DelayPlaySound(0f, option.dropBoxAudio.audioName, option.dropBoxAudio.volume, option.dropBoxAudio.pitch, 3, 20);
		Destroy(transform.root.gameObject, disappearTime);
	}
}
