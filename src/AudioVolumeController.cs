/*
 * Loads an AudioSource's clip from an asset bundle once the stage has started, scales its volume
 * by the global effect or BGM setting, and plays it. BGM instances share the static previousBGM. A
 * new BGM whose clip name matches the one kept there destroys itself so the music continues;
 * otherwise it destroys the previous object and takes its place. The Change*GlobalVolume methods
 * reapply the current global factor to originalVolume.
 */
using System.Collections;
using UnityEngine;

public class AudioVolumeController : MonoBehaviour
{
    public enum SoundType
    {
        Effect,
        BGM,
    }
    public SoundType soundType;
    public string clipName = string.Empty;

    /// <summary>
    /// The one BGM object kept across instances; it is set only after a BGM clip has been loaded.
    /// </summary>
    public static GameObject previousBGM = null;

    /// <summary>
    /// Volume read before the global factor is applied; the Change methods multiply it by the
    /// factor, and SetOriginalVolume can replace it.
    /// </summary>
    private float originalVolume;

    void Awake()
    {
        if (GetComponent<AudioSource>() == null)
            gameObject.AddComponent<AudioSource>();
    }

    IEnumerator Start()
    {
        if (string.IsNullOrEmpty(clipName))
            yield break;

        // Waits for the stage start flag before touching the source.
        while (!StagePropertie.IsStageStart)
        {
            yield return null;
        }
        if (GetComponent<AudioSource>())
        {
            originalVolume = GetComponent<AudioSource>().volume;
            switch (soundType)
            {
                case SoundType.Effect:
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(clipName));
                    // Rechecked after the bundle wait, since the source may be gone by then.
                    if (GetComponent<AudioSource>() == null)
                        yield break;
                    GetComponent<AudioSource>().clip = BundleManager.Load(clipName, typeof(AudioClip)) as AudioClip;
                    GetComponent<AudioSource>().volume *= GHGlobal.instance.EffectSoundVolume;
                    break;

                case SoundType.BGM:
                    if (IsContinueSound())
                    {
                        Destroy(this.gameObject);
                        yield break;
                    }

                    if (previousBGM)
                    {
                        Destroy(previousBGM.gameObject);
                        System.GC.Collect();
                    }

                    // A source that is already playing keeps its clip and is not recorded as
                    // previousBGM.
                    if (GetComponent<AudioSource>().isPlaying == false)
                    {
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(clipName));
                        if (GetComponent<AudioSource>() == null)
                            yield break;
                        GetComponent<AudioSource>().clip = BundleManager.Load(clipName, typeof(AudioClip)) as AudioClip;
                        previousBGM = this.gameObject;
                        GetComponent<AudioSource>().volume *= GHGlobal.instance.BGSoundVolume;
                        GetComponent<AudioSource>().loop = true; //항상 배경음은 루프돌기에 필수 조건
                    }
                    break;
            }

            GetComponent<AudioSource>().Play();
        }
    }

    bool IsContinueSound()
    {
        // A source whose clip is not loaded yet is compared by clipName, the name it loads; a
        // previous BGM without a clip never counts as continuing.
        return (previousBGM && previousBGM.GetComponent<AudioSource>() && previousBGM.GetComponent<AudioSource>().clip && previousBGM.GetComponent<AudioSource>().clip.name == (GetComponent<AudioSource>().clip ? GetComponent<AudioSource>().clip.name : clipName));
    }

    public void SetOriginalVolume(float volumeValue)
    {
        originalVolume = volumeValue;
    }

    public void ChangeBgmGlobalVolume()
    {
        if (soundType != SoundType.BGM ||
            GetComponent<AudioSource>() == null)
            return;

        AudioSource audioSource = GetComponent<AudioSource>();

        //이기능을 만들기 전에는 재생시에만 BGM를 로드했지만,
        //이제는 BGM를 정지시키지 않기 위해 무음상태 일때는 BGM를 로드하지 않도록 수정.
        //첫 실행시 무음상태가 아닌경우 BGM가 로딩되지 않으므로 아래 로직을 추가함.
        if (audioSource.clip == null && GHGlobal.instance.BGSoundVolume != 0f)
        {
            //아직 클립이 로딩되지 않았다면 지금 로딩
            BGMPlayer bgmPlayer = GetComponent<BGMPlayer>();
            if (bgmPlayer != null)
            {
                bgmPlayer.LoadAudioClip();
            }
        }

        // An original volume of 0.8 with a global factor of 0.5 gives 0.4, and a global 0 silences
        // the music without stopping it.
        audioSource.volume = originalVolume * GHGlobal.instance.BGSoundVolume;
    }

    public void ChangeEffectGlobalVolume()
    {
        if (soundType != SoundType.Effect ||
            GetComponent<AudioSource>() == null)
            return;

        // Same scaling as for BGM, but with the effect volume factor.
        GetComponent<AudioSource>().volume = (originalVolume * GHGlobal.instance.EffectSoundVolume);
    }
}
