/*
 * Shows one speech bubble over a talking unit. ShowText stores the talk info, activates the bubble
 * at the unit's HP bar position with localized text, and points the camera's player transform at
 * that unit. CloseTalk marks the talk as ended and lets TalkWindow advance.
 */
using UnityEngine;

public class TalkWindowBox : MonoBehaviour
{
    public bool     isShowNow;
    UILabel         txtTalk;
    UISprite        spTalk;
    Quaternion      txttalkQuat         = new Quaternion();
    Quaternion      sptalkQuat          = new Quaternion();

    TalkWindow.TalkWindowInfo talkInfo  = new TalkWindow.TalkWindowInfo();
    private bool isSettingPrefab;

    private void SettingPrefabs()
    {
        // A null label reference makes the child lookup run again.
        if (txtTalk == null)
        {
            isSettingPrefab = false;
        }
        if (!isSettingPrefab)
        {
            
            txtTalk = transform.FindChild("txtTalk").GetComponent<UILabel>();
            spTalk = transform.FindChild("spTalk").GetComponent<UISprite>();
        }
    }

    public void ShowText( TalkWindow.TalkWindowInfo _talkInfo )
    {
        talkInfo    = _talkInfo;
        isShowNow = true;
        SettingPrefabs();
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        // The bubble is placed once per ShowText; it does not follow the unit afterwards.
        transform.position = talkInfo.talkUnit.GetHpBarPos();
        txtTalk.text = GetLoc.Get(talkInfo.showText);

        txttalkQuat = txtTalk.transform.localRotation;
        sptalkQuat  = spTalk.transform.localRotation;
        txtTalk.transform.localRotation = txttalkQuat;
        txtTalk.transform.localPosition = new Vector3(0,-5,10);
        spTalk.transform.localRotation = sptalkQuat;
        spTalk.gameObject.SetActive(true);
        txtTalk.gameObject.SetActive(true);
        GHCameraMove.instance.playerTransform = _talkInfo.talkUnit.transform;
    }

    public void CloseTalk()
    {
        isShowNow = false;
        // The info's isEndTalk and TalkWindow's isAbleNext are both set before the bubble is
        // hidden.
        talkInfo.isEndTalk  = true;
        TalkWindow.instance.isAbleNext = true;
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }



}
