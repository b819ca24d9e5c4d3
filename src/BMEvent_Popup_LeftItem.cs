/*
 * Drives one left-hand entry of the BM event popup. Init finds its sprites and labels and fills
 * them from an event record, and a click switches its background on and passes this entry to the
 * popup.
 */
using UnityEngine;
using Server;

public class BMEvent_Popup_LeftItem : MonoBehaviour
{
    UISprite _backgroundOn;
    UISprite _backgroundOff;
    UISprite _icon;
    UILabel _textCount;
    UILabel _textExplanation;
    
    public GlobalData.bmEventInfo _info;

    public void Init(GlobalData.bmEventInfo _eventInfo, int _index)
    {
        _backgroundOn = transform.Find("BackgroundOn").GetComponent<UISprite>();
        _backgroundOff = transform.Find("BackgroundOff").GetComponent<UISprite>();
        _icon = transform.Find("Icon").GetComponent<UISprite>();
        _textCount = transform.Find("TextCount").GetComponent<UILabel>();
        _textExplanation = transform.Find("TextExplanation").GetComponent<UILabel>();
        _info = _eventInfo;
        _icon.spriteName = _eventInfo.IconName;
        _textExplanation.text = GetLoc.Get(_eventInfo.PackageName);
        _textCount.text = GetRemainCountString(_eventInfo);
    }

    /// <summary>
    /// Returns "accumulated/AbleCount" only for events with AbleCount above 1 and CanBuyIapCount at
    /// most 1. It sums nContinueCount over the event's BM entries that BMManager returns; otherwise
    /// it returns an empty string.
    /// </summary>
    private string GetRemainCountString(GlobalData.bmEventInfo _eventInfo)
    {
        string _result = string.Empty;

        if(_eventInfo.AbleCount > 1 && _eventInfo.CanBuyIapCount <= 1)
        {
            int _ableCountSum = _eventInfo.AbleCount;
            int _accumulateCountSum = 0;
            for(int i = 0; i < _eventInfo.AttendTableClient.Count; i++)
            {
                BM_INFO_CLIENT _client = BMManager.instance.GetBMInfo(_eventInfo.AttendTableClient[i]);
                if(_client != null)
                {
                    _ableCountSum += _client.nIsUsed;
                    _accumulateCountSum += _client.nContinueCount;
                }
            }

            // Example: AbleCount 5 with entries continuing 2 and 1 gives "3/5".
            if(_ableCountSum == 0 && _accumulateCountSum == 0)
            {
                _result = string.Empty;
            }
            else
            {
                _result = string.Format("{0}/{1}", _accumulateCountSum, _eventInfo.AbleCount);
                
            }
        }
        return _result;
    }

    public void OnOffBackGround(bool _isOn)
    {
        _backgroundOn.enabled = _isOn;
        _backgroundOff.enabled = !_isOn;
    }

    void OnClick()
    {
        MessageChangeInfo();
    }

    /// <summary>
    /// Only this entry's background is switched on here; ChangeBmInfo receives this item so it can
    /// show its event.
    /// </summary>
    private void MessageChangeInfo()
    {
        _backgroundOn.enabled = true;
        _backgroundOff.enabled = false;
        BMEvent_Popup.instance.ChangeBmInfo(this);
    }
}
