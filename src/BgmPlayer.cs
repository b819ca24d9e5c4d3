/*
 * Plays looping background music chosen by game mode, kept as one instance that survives scene
 * loads. On start, and again on FadeIn, it waits for BundleManager to finish loading. It then
 * picks a clip name and volume with GetCurrentSceneBGMName and applies the volume scaled by the
 * player's background volume option. Finally it loads the clip from a bundle through
 * GlobalDelegate and plays it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGMPlayer : MonoBehaviour
{
	public static BGMPlayer instance;
	private AudioVolumeController audioVolumeController;
	private AudioSource audioSource;
	public GHStage.BgmConfig[] bgms = null;
	private AudioListener audioListener;
	private float volume = 1.0f;
	public float audioLerpTime = 3.0f;
	
	private string loadedSceneBGM = string.Empty;
	
	private void Awake()
	{
		// A second copy destroys only this component, not its GameObject, so the first instance
		// stays the player.
		if (instance != null) {
			Destroy(this);
			return;
		}
		
		instance = this;
		
		TG.DontDestroyOnLoad(this.gameObject);
		audioListener = gameObject.GetComponent<AudioListener>();
		audioVolumeController = GetComponent<AudioVolumeController>();
		audioSource = GetComponent<AudioSource>();
		// Passes the AudioSource's preset volume through ChangeVolume so the controller records it
		// as the original volume before option scaling.
		ChangeVolume(audioSource.volume);
		audioSource.loop = true;
	}
	
	private void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
	
	private IEnumerator Start()
	{
		while(!(BundleManager.LoadComplete))
		{
		    yield return null;
		}
		yield return StartCoroutine(StartPlayBGM());
	}
	
	/// <summary>
	/// The final volume is the base value times the option volume, so 0.8 with an option of 0.5
	/// gives 0.4.
	/// </summary>
	private void ChangeVolume(float volueValue)
	{
		audioVolumeController.SetOriginalVolume(volueValue);
		
		float openSoundVolume = 1.0f;
		if (GHGlobal.instance != null) {
			openSoundVolume = GHGlobal.instance.BGSoundVolume;
		} else {
			var kvMap = new GHGlobal.KeyValueData("GHOption");
			float defaultValue = 1.0f;
			// If the stored option text does not parse, TryParse sets the value to 0, which mutes
			// the music.
			float.TryParse(kvMap.Get(GHGlobal.OptionCheckBoxType.BGVolume, defaultValue.ToString()), out defaultValue);
			openSoundVolume = defaultValue;
		}
		GetComponent<AudioSource>().volume = volueValue * openSoundVolume;
	}
	
	public void FadeOut()
	{
		if (GHGlobal.ShowDebugLog) {
			Debug.Log("FadeOut");
		}
	}
	
	public void SoundOff()
	{
		ChangeVolume(0.0f);
    }

	public void FadeIn()
	{
		StartCoroutine(FadeInCo());
	}
	
	private IEnumerator FadeInCo()
	{
		yield return null;
		while(!(BundleManager.LoadComplete))
		{
		    yield return null;
		}
		yield return StartCoroutine(StartPlayBGM());
	}
	
	private IEnumerator StartPlayBGM()
	{
		loadedSceneBGM = string.Empty;
		// The volume is passed by ref, so only modes that match a config overwrite it; other modes
		// keep the last value used.
		if (!GetCurrentSceneBGMName(ref loadedSceneBGM, ref volume)) {
			Debug.LogWarning("GetCurrentSceneBGMName(ref loadedSceneBGM) == false");
			yield break;
		}
		if (string.IsNullOrEmpty(loadedSceneBGM)) {
			yield break;
		}
		ChangeVolume(volume);
		
		while(BundleManager.instance == null || !BundleManager.LoadComplete) {
			yield return null;
		}
		
		// With background volume at zero, no bundle is loaded, and a clip for a different track is
		// dropped.
		if (GHGlobal.instance.BGSoundVolume == 0.0f) {
			if (audioSource.clip != null && audioSource.clip.name != loadedSceneBGM) {
				audioSource.clip = null;
			}
			yield break;
		}
		LoadAudioClip();
	}
	
	internal void LoadAudioClip()
	{
		// The callback runs once the bundle with the track's name is ready, then loads the
		// AudioClip of that same name from it.
		GlobalDelegate.instance.BundleLoadAndExcute(loadedSceneBGM, 
			(string bundleName) =>
			{
				audioSource.clip = BundleManager.Load(loadedSceneBGM, typeof(AudioClip)) as AudioClip;
				audioSource.loop = true;
				audioSource.Play();
				audioSource.loop = true;
				return;
			},
			 downloadMessage: false);
	}
	
	private bool GetCurrentSceneBGMName(ref string returnString, ref float volume)
	{
		try
		{
			switch(StagePropertie.GameMode)
			{
			case GHGlobal.GameMode.Title:
				returnString = "01_MainTitleBGM_02";
				break;
			case GHGlobal.GameMode.Menu:
				returnString = "02_MainMenuBGM_02";
				return true;
			case GHGlobal.GameMode.AttackMonster:
				returnString = "03_GuardianSetupBGM";
				break;
			case GHGlobal.GameMode.MonsterArena:
			case GHGlobal.GameMode.InfiniteWar:
				returnString = "DefenceCastle01";
				break;
			case GHGlobal.GameMode.Stage:
			case GHGlobal.GameMode.StageRaid:
				bool isStageBgmDone = false;
				// The first non-null config whose inclusive range contains StageID wins; with
				// ranges 1–10 and 5–20, stage 7 gets the first.
				foreach (var bgm in bgms) {
					if (bgm == null) continue;
					if (bgm.minStageID <= StagePropertie.StageID && bgm.maxStageID >= StagePropertie.StageID) {
						volume = bgm.volume;
						returnString = bgm.bgmResourcePath;
						isStageBgmDone = true;
						break;
					}
				}
				if (!isStageBgmDone) {
					if (GHGlobal.ShowDebugLog) {
						Debug.Log(string.Format ("Error bgm not load, sceneNumber = {0}", StagePropertie.StageID));
					}
					return false;
				}
				break;
			case GHGlobal.GameMode.UnLoadScene:
				return false;
			case GHGlobal.GameMode.WindowDungeon:
				int sceneId = 0;
				// If several dungeons match, the last one wins; if none match, sceneId stays 0 and
				// the lookup still returns true, possibly with an empty name.
				foreach(var pair in GlobalData.instance.dungeonAttributeMap)
				{
					if (pair.Value.LoadName == GHGlobal.windowdungeonData.currentWindowDungeonInfo.SceneName)
					{
						sceneId = pair.Value.Id;
					}
				}
				foreach (var bgm in bgms) {
					if (bgm == null) continue;
					if (bgm.minStageID <= sceneId && bgm.maxStageID >= sceneId) {
						volume = bgm.volume;
						returnString = bgm.bgmResourcePath;
						break;
					}
				}
				break;
			default:
				foreach (var bgm in bgms) {
					if (bgm == null) continue;
					if (bgm.minStageID <= StagePropertie.StageID && bgm.maxStageID >= StagePropertie.StageID) {
						volume = bgm.volume;
						returnString = bgm.bgmResourcePath;
						return true;
					}
				}
				return false;
			}
			return true;
		}
		catch (Exception)
		{
		}
		// Any exception in the lookup, such as a null bgms array, ends up here and counts as no
		// music.
		return false;
	}
	
	internal static void SetEnableAudioListner (bool state)
	{
		// Does nothing before an instance exists.
		if (instance == null) return;
		instance.audioListener.enabled = state;
	}
}
