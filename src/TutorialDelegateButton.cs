/*
 * Forwards clicks on a tutorial collider to TutorialProcess, with a short guard window set by
 * SetNextEnableClickTime. A click inside the window is held back and forwarded when the window
 * ends, at most once per tutorial step.
 */
using System.Collections;
using UnityEngine;

public class TutorialDelegateButton : MonoBehaviour
{
    public static TutorialDelegateButton instance;

    float nextEnableClickTime;
    public static int clickedIndex = 0;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SetNextEnableClickTime()
    {
        nextEnableClickTime = Time.realtimeSinceStartup + 0.1f;
    }

    void OnClick()
    {
        // clickedIndex is static, so a second early click on the same step from any instance is
        // dropped; the wait is whatever remains of the 0.1 s window.
        if(Time.realtimeSinceStartup < nextEnableClickTime)
        {
            if (TutorialProcess.instance.currentStep.Index == clickedIndex)
                return;

            clickedIndex = TutorialProcess.instance.currentStep.Index;
            StartCoroutine(DelayContinueTutorialProcess(clickedIndex, nextEnableClickTime - Time.realtimeSinceStartup));
        }
        else
        {
            TutorialProcess.instance.MessageDelegateColliderClick();
        }
    }

    IEnumerator DelayContinueTutorialProcess(int clickedIndex, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // The held click goes through only if the tutorial is still on the same step after the
        // wait.
        if (clickedIndex == TutorialProcess.instance.currentStep.Index)
        {
            ProcessNextStep();
        }
    }

    IEnumerator DelayClick(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        TutorialProcess.instance.MessageDelegateColliderClick();
    }

    void ProcessNextStep()
    {
        TutorialProcess.instance.MessageDelegateColliderClick();
    }
}
