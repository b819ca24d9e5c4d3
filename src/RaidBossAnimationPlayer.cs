using System.Collections;
using UnityEngine;

/// <summary>
/// Intro of a raid boss: once the boss plays its idle animation in view
/// (isIngBossIdleAnimation), the main camera walks around it with the boss-appear clip
/// (ingCameraWalk while it runs; touches and the camera follow wait for it), then the black
/// background fades out and the fight starts.
/// </summary>
public static class RaidBossAnimationPlayer
{
	public static bool ingCameraWalk;
	public static bool isIngBossIdleAnimation;
	public static Camera raidMainCamera;
	public static Animation raidmaincameraAnimation;
	public static AnimationClip inctanceCameraBossAppearClip;

	private const string CameraBossAppearClipName = "CameraBossAppear";
	private const float BgBlackFadeTime = 0.5f;

	/// <summary>
	/// Prepares the intro for a new raid: waits for the stage camera and takes its main camera.
	/// </summary>
	public static IEnumerator Init()
	{
		ingCameraWalk = false;
		isIngBossIdleAnimation = false;

		while (GHCameraMove.instance == null)
			yield return null;

		raidMainCamera = GHCameraMove.instance.Get_mainCamera();
		raidmaincameraAnimation = raidMainCamera.GetComponent<Animation>();
		if (raidmaincameraAnimation == null)
			raidmaincameraAnimation = raidMainCamera.gameObject.AddComponent<Animation>();
	}

	/// <summary>
	/// Called when the boss starts its idle animation in view.
	/// </summary>
	public static void SetStartBossIdleAnimation()
	{
		isIngBossIdleAnimation = true;
	}

	public static IEnumerator RaidCameraWalkAnimation()
	{
		ingCameraWalk = true;

		if (raidmaincameraAnimation != null && inctanceCameraBossAppearClip != null)
		{
			if (raidmaincameraAnimation.GetClip(CameraBossAppearClipName) == null)
				raidmaincameraAnimation.AddClip(inctanceCameraBossAppearClip, CameraBossAppearClipName);
			raidmaincameraAnimation.Play(CameraBossAppearClipName);
			yield return new WaitForSeconds(inctanceCameraBossAppearClip.length);
		}

		ingCameraWalk = false;
		yield return GHStage.instance.StartCoroutine(BgBlackAlphaAnimation(true));
	}

	/// <summary>
	/// Takes the black background of the stage UI away (or puts it up) after its half-second fade.
	/// </summary>
	public static IEnumerator BgBlackAlphaAnimation(bool fadeOut)
	{
		GameObject stageUIRoot = GameObject.Find("StageUIRoot");
		Transform bgBlack = stageUIRoot == null ? null : stageUIRoot.transform.Find("Camera/BgBlack");
		if (bgBlack != null)
		{
			yield return new WaitForSeconds(BgBlackFadeTime);
			bgBlack.gameObject.SetActive(!fadeOut);
		}
	}
}
