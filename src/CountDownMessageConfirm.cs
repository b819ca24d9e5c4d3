/*
 * Shows a confirm popup with a title, three text lines and a seconds countdown. The attribute
 * class gives where and under what name the singleton's prefab is placed. Show opens the UI,
 * stores two callbacks and restarts the countdown. When the count runs out, the no-action callback
 * runs and the popup closes; MessageClick closes it, stops the count and runs the do-action
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class CountDownMessageConfirmAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }

    public override string PrefabName
    {
        get
        {
            return "CountDownMessageConfirm";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, 0);
        }
    }
}

public class CountDownMessageConfirm : BasicMainUI<CountDownMessageConfirm, CountDownMessageConfirmAttribute>
{
    UILabel countDown;
    UILabel title;
    UILabel text1;
    UILabel text2;
    UILabel text3;

    Action m_DoActionFn;
    Action m_NoActionFn;

    void Awake()
    {
        title = this.transform.Find("title").GetComponent<UILabel>();
        countDown = this.transform.Find("countDown").GetComponent<UILabel>();
        text1 = this.transform.Find("text1").GetComponent<UILabel>();
        text2 = this.transform.Find("text2").GetComponent<UILabel>();
        text3 = this.transform.Find("text3").GetComponent<UILabel>();
   }

    public void Show(string _title, string _desc1, string _desc2, string _desc3, int _visibleTime, Action _DoActionFn, Action _NoActionFn)
    {
        UIOpen(OPTION.UICloser);
        // 메뉴 팝업을 띄우기 위해서는 'ForceActiveUICamera()' 함수를 
        // 스테이지 팝업의 경우 'ForceActiveCamera()' 함수를 호출해줘야 한다. 
        TG.SetForceActiveUICamera(this.transform);
        TG.SetForceActiveCamera(this.transform);

        m_DoActionFn = _DoActionFn;
        m_NoActionFn = _NoActionFn;

        title.text = _title;
        text1.text = _desc1;
        text2.text = _desc2;
        text3.text = _desc3;

        // Stopping by name first means a repeated Show restarts the count instead of running two;
        // this needs the string form of StartCoroutine.
        StopCoroutine("CountDownCo");
        StartCoroutine("CountDownCo", _visibleTime);
    }

    IEnumerator CountDownCo(int waitTime)
    {
        // A value of 3 shows 3, 2 and 1 for one second each; zero or less goes straight to the
        // no-action callback.
        for (int i = waitTime; i > 0; i--)
        {
            countDown.text = string.Format(GetLoc.Get("{0}초"), i);
            yield return new WaitForSeconds(1);
        }

        if (m_NoActionFn != null)
            m_NoActionFn();

        UIClose();    
    }

    /// <summary>
    /// Only the labels are cleared; the stored callbacks stay.
    /// </summary>
    protected override bool Clear()
    {
        countDown.text = string.Empty;
        title.text = string.Empty;
        text1.text = string.Empty;
        text2.text = string.Empty;
        text3.text = string.Empty;

        
        return true;
    }

    private void MessageClick()
    {
        UIClose();
        // Stopping the count keeps the no-action callback from firing after a click.
        StopCoroutine("CountDownCo");

        if (m_DoActionFn != null)
            m_DoActionFn();
    }    
}
