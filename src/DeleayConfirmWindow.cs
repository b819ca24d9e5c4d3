/*
 * A confirmation window with a countdown. OpenUI opens the window, finds the child widgets once,
 * fills in texts and callbacks, and restarts a coroutine. The coroutine counts down _DeleayTime
 * seconds, updates a number label, shrinks a gauge bar, and then closes the window. The cancel and
 * confirm handlers run the supplied callback and close the window unless the callback returns
 * false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeleayConfirmWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuUIMidleAnchor; } }
    public override string PrefabName { get { return "DeleayConfirmWindow"; } }
}

public class DeleayConfirmWindow : BasicMainUI<DeleayConfirmWindow, DeleayConfirmWindowAttribute>
{
    UILabel _Title;
    UILabel _SubText;
    UILabel _CancleText;
    UILabel _ConfirmText;
    UILabel _TimerText;
    Transform _TimerGageBar;
    float _OriginTimerGageX;

    int _DeleayTime;

    System.Func<bool> _cbCancle;
    System.Func<bool> _cbConfirm;

    bool isSettingPrefabs = false;

    void SettingPrefabs()
    {
        if (isSettingPrefabs == false)
        {
            // These child paths must exist in the prefab. If FindChild returns null, the
            // GetComponent call throws.
            _Title = transform.FindChild("Title").GetComponent<UILabel>();
            _SubText = transform.FindChild("Sub/Text").GetComponent<UILabel>();

            _CancleText = transform.FindChild("CancleBtn/Text").GetComponent<UILabel>();
            _ConfirmText = transform.FindChild("ConfirmBtn/Text").GetComponent<UILabel>();

            _TimerText = transform.FindChild("Sub/Timer/Text").GetComponent<UILabel>();
            _TimerGageBar = transform.FindChild("Sub/Timer/GageBar");
            // The full-width x scale is stored once, so each countdown scales the bar relative to
            // it.
            _OriginTimerGageX = _TimerGageBar.localScale.x;

            isSettingPrefabs = true;
        }
    }

    public void OpenUI(string p_Title, string p_Text,
        string p_CancleText, string p_ConfirmText,
        int p_Deleay, System.Func<bool> p_cbCancle, System.Func<bool> p_cbConfirm)
    {
        UIOpen(OPTION.UICloser, MessageCancle);
        SettingPrefabs();

        _Title.text = p_Title;
        _SubText.text = p_Text;
        _CancleText.text = p_CancleText;
        _ConfirmText.text = p_ConfirmText;
        _DeleayTime = p_Deleay;
        _cbCancle = p_cbCancle;
        _cbConfirm = p_cbConfirm;

        // Stopping the named coroutine first means that reopening restarts the countdown instead
        // of running two at once.
        StopCoroutine("DeleayStart");
        StartCoroutine("DeleayStart");
    }

    IEnumerator DeleayStart()
    {
        float deleayTick = _DeleayTime;

        while (deleayTick > 0.0f)
        {
            // The label shows the rounded remaining time; for example, 2.4 seconds shows "2".
            _TimerText.text = Mathf.RoundToInt(deleayTick).ToString();
            float scaleX = 0f;
            // With _DeleayTime 5 and 2.5 seconds left, the bar is at half its stored width. Below
            // 0.5 seconds it is set to zero.
            if (deleayTick >= 0.5f)
            {
                scaleX = _OriginTimerGageX * (deleayTick / _DeleayTime);
            }
            _TimerGageBar.localScale = new Vector3(scaleX, _TimerGageBar.localScale.y, _TimerGageBar.localScale.z);
            deleayTick -= Time.deltaTime;
            yield return null;
        }

        // A countdown that runs out closes the window without calling either callback. A delay of
        // 0 skips the loop and closes at once.
        UIClose();
    }

    void MessageCancle()
    {
        // A null callback closes the window. A callback that returns false keeps it open.
        if (_cbCancle != null && _cbCancle() == false)
            return;

        UIClose();
    }

    void MessageConfirm()
    {
        if (_cbConfirm != null && _cbConfirm() == false)
            return;

        UIClose();
    }

    protected override bool Clear()
    {
        return true;
    }
}
