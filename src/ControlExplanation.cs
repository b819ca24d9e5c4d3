/*
 * A popup that explains either a stage or a boss raid. Awake hides it, Init picks which child
 * group to show and when the close button becomes usable, and OnEnable/OnDisable add and remove a
 * closer entry on a global stack whose close callback is MessageClose.
 */
using UnityEngine;
using System.Collections;

public class ControlExplanation : MonoBehaviour
{
    public GameObject btnClose;

    public enum ExplanationType
    {
        Stage,
        BossRaid
    };

    /// <summary>
    /// Set by Init and read later by MessageClose.
    /// </summary>
    ExplanationType explanationType;


    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        // Keyed by this object's instance ID so OnDisable can remove the same entry.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Init(ExplanationType explanationType)
    {
        this.explanationType = explanationType;

        StagePropertie.RegisteUnload(this, false, null);

        GameObject stageGroup = transform.FindChild("StageGroup").gameObject;
        GameObject bossRaidGroup = transform.FindChild("BossRaidGroup").gameObject;

        if (explanationType == ExplanationType.Stage)
        {
            stageGroup.SetActive(true);

            //첫 스테이지 예외처리
            TutorialProcess.instance.DelayCompleteCondition();

            // The stage popup cannot be dismissed at first: the button is hidden and unclickable
            // until ShowCloseButton restores it three seconds later.
            btnClose.GetComponent<Collider>().enabled = false;
            btnClose.SetActive(false);
            StartCoroutine(ShowCloseButton());
        }
        else if (explanationType == ExplanationType.BossRaid)
        {
            bossRaidGroup.SetActive(true);
            btnClose.SetActive(true);
            btnClose.GetComponent<Collider>().enabled = true;
            btnClose.transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
        }
    }

    IEnumerator ShowCloseButton()
    {
        yield return new WaitForSeconds(3f);
        btnClose.SetActive(true);
        btnClose.GetComponent<Collider>().enabled = true;

        btnClose.transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
    }

    private void MessageClose()
    {
        // The boss raid case delays the tutorial condition here at close, while the stage case
        // already did so in Init.
        if (explanationType == ExplanationType.BossRaid)
        {
            TutorialProcess.instance.DelayCompleteCondition();
        }

        HUDController.SetSelectCharacterButton();

        // Deactivating runs OnDisable, which removes this popup's closer entry.
        gameObject.SetActive(false);
    }
}
