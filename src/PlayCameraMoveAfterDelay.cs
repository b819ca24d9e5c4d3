/*
 * Waits cameraStartDelay seconds after Start, then plays cameraAniClip through the shared
 * GHCameraMove instance, but only when it exists and reports live camera movement.
 */
using UnityEngine;
using System.Collections;

public class PlayCameraMoveAfterDelay : MonoBehaviour {

	public AnimationClip cameraAniClip;
	public float cameraStartDelay;

	void Start ()
	{
		StartCoroutine(DelayedCameraMove());
	}
	IEnumerator DelayedCameraMove ()
	{
		float endTime = Time.time + cameraStartDelay;
		while( Time.time < endTime ) yield return null;
		if( GHCameraMove.instance != null && GHCameraMove.instance.GetisLiveCameraMove() ){
			GHCameraMove.instance.StartCameraMove(0,cameraAniClip);
		}
	}
}
