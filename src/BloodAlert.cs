/*
 * Shows a pulsing low-health overlay. WarningHPStart registers the component with SceneLoader and
 * StagePropertie, then starts WarningHP. That coroutine reveals the overlay, posts a chat alert
 * and replays the animation while the player stays alive below the threshold. When the loop ends,
 * or StropAlert is called, EndInitValue hides the overlay and deactivates the GameObject. The
 * static instance is set only by InitInstance and cleared on destroy.
 */
using System.Collections;
using UnityEngine;

public class BloodAlert : MonoBehaviour
{
    public static BloodAlert instance;
    public float warningHPRatio = 0.2f;
    public float warningHPMaxTime = 2f;
    public float warningHPMinTime = 0.8f;
    private UIStretch uIStretch;
    private MeshRenderer bloodMeshRenderer;
    private Animator bloodAnimator;
    /// <summary>
    /// True from the start of WarningHP until EndInitValue runs.
    /// </summary>
    public bool processingAlert;
    /// <summary>
    /// Ensures InitPrefab fetches the components only once.
    /// </summary>
    private bool initPrefab;

    private void OnDestroy()
    {
        instance = null;
    }

    public void InitInstance()
    {
        instance = this;
    }
    /// <summary>
    /// Caches the components on the first call, then always disables all three, so each run starts
    /// hidden.
    /// </summary>
    private void InitPrefab()
    {
        if (!initPrefab)
        {
            bloodAnimator = GetComponent<Animator>();
            uIStretch = GetComponent<UIStretch>();
            bloodMeshRenderer = GetComponent<MeshRenderer>();
            initPrefab = true;
        }
        uIStretch.enabled = false;
        bloodAnimator.enabled = false;
        bloodMeshRenderer.enabled = false;
    }
    public void WarningHPStart(Player player)
    {
        SceneLoader.needStopAllCorutineComponents.Add(this);
        StagePropertie.RegisteUnload(this, false);
        StartCoroutine(WarningHP(player));
    }

    public IEnumerator WarningHP(Player player)
    {
        InitPrefab();
        processingAlert = true;
        uIStretch.enabled = true;
        bloodMeshRenderer.enabled = true;
        bloodAnimator.enabled = true;
        // Waits one frame before posting the localized system chat message.
        yield return null;
        ChattingUI.AddChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("체력이 부족합니다.")), Server.MessageType.GameAlert);
        // Repeats while the player exists, is not dead, and has HP below HpMax * warningHPRatio.
        while (player != null && player.HitPoint < player.HpMax * warningHPRatio && player.state != Attackable.State.Die)
        {
            bloodAnimator.enabled = true;
            bloodAnimator.StopPlayback();
            bloodAnimator.Play("hud_blood");
            // The pause scales with remaining HP. With HpMax 1000 and ratio 0.2 the threshold is
            // 200: HP 100 waits 1 second, and HP 20 would wait 0.2 but is raised to the 0.8
            // minimum.
            float alertWaitTime = (float)player.HitPoint / (player.HpMax * warningHPRatio) * warningHPMaxTime;
            if (alertWaitTime < warningHPMinTime)
            {
                alertWaitTime = warningHPMinTime;
            }
            yield return new WaitForSeconds(alertWaitTime);
        }
        EndInitValue();
    }
    /// <summary>
    /// Calls InitPrefab first, so it works even when WarningHP never ran.
    /// </summary>
    void EndInitValue()
    {
        InitPrefab();
        uIStretch.enabled = false;
        processingAlert = false;
        bloodAnimator.StopPlayback();
        bloodMeshRenderer.enabled = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops any running WarningHP before hiding the overlay.
    /// </summary>
    public void StropAlert()
    {
        StopAllCoroutines();
        EndInitValue();
    }
}
