/*
 * Drives the on-screen icon for a successive-purchase reward package: it shows the icon, counts
 * down to the next claim, and sends a claim request to the server when the button is pressed. Init
 * picks the data source. The first time, it uses the cached server entry in BMEvent. After
 * ShowOnlyClientInfo has run, it uses a locally built entry instead. Either path feeds the
 * ShowGetItemRemainTime coroutine, which writes the label and sets isOkGetItem. MessageGiveItem
 * reads isOkGetItem, and the server reply refreshes the cached entry and restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 이 클래스는 연속형 BM패키지에 대한 클래스 입니다.
/// </summary>
public class BMEvent_BtnSuccesive : MonoBehaviour
{
    /// <summary>
    /// Reassigned by both Init and ShowOnlyClientInfo, so it always points at whichever component
    /// ran one of them last.
    /// </summary>
    public static BMEvent_BtnSuccesive instance;
    /// <summary>
    /// Static, so it survives across instances. Once ShowOnlyClientInfo sets it, every later Init
    /// takes the client-only path.
    /// </summary>
    static bool isFirstBoughtSuccesiveBM = false;
    /// <summary>
    /// Captured only on the first ShowOnlyClientInfo call and reused afterwards, so repeated calls
    /// keep the same last-receive time instead of restarting the 20-hour wait.
    /// </summary>
    static DateTime firstBoughtSuccesiveBMTime = new DateTime();
    public BMEvent.BMEventInfomation bmInfomation;

    UILabel m_Text;

    private void SettingPrefab()
    {
        // Expects a child named "Text" with a UILabel. Without it, GetComponent is called on a
        // null result.
        m_Text = transform.FindChild("Text").GetComponent<UILabel>();
    }

    public void Init()
    {
        SettingPrefab();
        instance = this;

        // Both branches call SettingPrefab and set instance, so the label and singleton are ready
        // before any countdown starts.
        if (!isFirstBoughtSuccesiveBM)
        {
            ShowSuccesiveBM();
            return;
        }
        ShowOnlyClientInfo();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            ShowOnlyClientInfo();
        }
    }

    void ShowSuccesiveBM()
    {
        // Runs only when the package's attend table is listed as used and server data is loaded.
        // Otherwise the icon is left as it is.
        if (BMEvent.usedNAttendTableList.Contains(BMEvent.SuccesiveBMAtendTableID))
        {
            if (BMEvent.serverDataInfo != null)
            {
                for (int i = 0; i < BMEvent.serverDataInfo.BM_Myinfos.Count; i++)
                {

                    if (BMEvent.serverDataInfo.BM_Myinfos[i].nAttendTable == BMEvent.SuccesiveBMAtendTableID)
                    {
                        bmInfomation = BMEvent.GetBMEventInfoFromAttendTableID(BMEvent.SuccesiveBMAtendTableID);
                        // If more than one entry matches, each one restarts the countdown, so the
                        // last matching entry wins.
                        instance.OnSuccesiveIcon();

                        BM_INFO_CLIENT bData = BMEvent.serverDataInfo.BM_Myinfos[i];
                        // The coroutine is started by name, so stopping it by the same name ends
                        // any running countdown before a new one writes to the label.
                        StopCoroutine("ShowGetItemRemainTime");
                        StartCoroutine("ShowGetItemRemainTime", bData);
                    }
                }
            }
        }
    }

    public void ShowOnlyClientInfo()
    {
        SettingPrefab();
        instance = this;
        if (BMEvent.usedNAttendTableList.Contains(BMEvent.SuccesiveBMAtendTableID))
        {
            bmInfomation = BMEvent.GetBMEventInfoFromAttendTableID(BMEvent.SuccesiveBMAtendTableID);
            instance.OnSuccesiveIcon();

            // Builds an entry locally instead of reading server data. The counts and the expiry of
            // 27 days ahead are fixed values here.
            BM_INFO_CLIENT bData = new BM_INFO_CLIENT();
            bData.nAttendTable = BMEvent.SuccesiveBMAtendTableID;
            bData.nContinueCount = 1;
            bData.nBuyCount = 1;
            bData.nIsUsed = 27;


            DateTime currentTime = GHGlobal.GetCurrentRealDateTime();
            bData.timeLastExpiredTime = TG.GetSystemTimeFromDateTime(currentTime.AddDays(27));
            if (!isFirstBoughtSuccesiveBM)
            {
                firstBoughtSuccesiveBMTime = DateTime.Now;
            }
            bData.timeLastReceiveTime = TG.GetSystemTimeFromDateTime(firstBoughtSuccesiveBMTime);
            bData.timeLastPurchaseTime = TG.GetSystemTimeFromDateTime(firstBoughtSuccesiveBMTime);

            StopCoroutine("ShowGetItemRemainTime");
            StartCoroutine("ShowGetItemRemainTime", bData);
            isFirstBoughtSuccesiveBM = true;
        }
    }

    bool isOkGetItem;
    /// <summary>
    /// Waits one frame, then treats nIsUsed as the remaining count. With a positive count, the next
    /// claim is 20 hours after the last receive time, and the label updates each second in "HH :
    /// MM" form until that moment passes. For example, last receive at 08:00 and now 10:30 gives
    /// "17 : 30". When the wait ends or is skipped, the label shows "continue / remain+continue",
    /// so 1 and 27 show "1 / 28". A zero or negative count hides the icon and leaves isOkGetItem
    /// unchanged.
    /// </summary>
    IEnumerator ShowGetItemRemainTime(BM_INFO_CLIENT _data)
    {
        yield return null;
        SYSTEMTIME _time = _data.timeLastReceiveTime;
        int _remainCount = _data.nIsUsed;
        int _continueCount = _data.nContinueCount;

        float onetime = 1f;
        if (_remainCount > 0)
        {
            DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
            DateTime lastReceiveTime = new DateTime(_time.wYear, _time.wMonth, _time.wDay, _time.wHour, _time.wMinute, _time.wSecond);
            DateTime nextReceiveTime = lastReceiveTime.AddHours(20d);

            TimeSpan span = nextReceiveTime - dtNow;
            if (span.TotalMilliseconds <= 0)
            {
                isOkGetItem = true;
            }
            else
            {
                isOkGetItem = false;
            }

            string currentTimeStr = string.Empty;
            int lastHours = 0;
            int lastMinutes = 0;
            while (!isOkGetItem)
            {
                // Stops the coroutine quietly if the label has been destroyed.
                if (m_Text == null)
                {
                    yield break;
                }

                dtNow = GHGlobal.GetCurrentRealDateTime();
                span = nextReceiveTime - dtNow;
                if (span.TotalMilliseconds <= 0)
                {
                    isOkGetItem = true;
                    break;
                }
                // Rebuilds the string only when the hours or minutes change. Span.Hours is only
                // the hours part, which is enough while the wait is at most 20 hours.
                if (lastHours != span.Hours || lastMinutes != span.Minutes)
                {
                    currentTimeStr = string.Format("{0:00} : {1:00}", span.Hours, span.Minutes);
                    lastHours = span.Hours;
                    lastMinutes = span.Minutes;
                }
                m_Text.text = currentTimeStr;

                yield return new WaitForSeconds(onetime);
            }
        }

        int maxCount = _remainCount + _continueCount;
        m_Text.text = string.Format("{0} / {1}", _continueCount, maxCount);
        if (_remainCount <= 0)
        {
            instance.OffSuccesiveIcon();
        }
    }


    public void OnSuccesiveIcon()
    {
        gameObject.SetActive(true);
    }
    public void OffSuccesiveIcon()
    {
        gameObject.SetActive(false);
    }

    public void RenewTimeText(string _text)
    {
        m_Text.text = _text;
    }

    #region //Button Event메서드

    /// <summary>
    /// Button handler. It depends on the coroutine having set isOkGetItem true; otherwise it shows
    /// a wait notice.
    /// </summary>
    void MessageGiveItem()
    {
        if (isOkGetItem)
        {
            SendtoServerBuyBMEventInfo();
        }
        else
        {
            string warningText = GetLoc.Get("CantGetBMEvent_TimeWait");
            string confirmText = GetLoc.Get("수령_버튼");
            ConfirmUI.ShowOnlyConfirm(null, confirmText, warningText, Modalable.ModalType.Modal);
        }
    }
    #endregion //Button Event

    #region //서버통신
    void SendtoServerBuyBMEventInfo()
    {
        Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_BM_INFO _msg = new Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_BM_INFO();
        _msg.nAttendTable = BMEvent.SuccesiveBMAtendTableID;
        // The reply for this protocol is delivered to SendtoServerBuyBMEventInfoCB.
        ServerMessage.instance.SendToServer(_msg, Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_BM_INFO, SendtoServerBuyBMEventInfoCB);

    }
    /// <summary>
    /// Parses the reply and shows a confirmation whose text depends on whether the package grants
    /// more than one item. It copies the new counts and times into every cached server entry with
    /// the same attend table, so the next ShowSuccesiveBM sees them.
    /// </summary>
    void SendtoServerBuyBMEventInfoCB(byte[] _data)
    {
        Server.MsgStruct.SMESSAGE_RESULT_UPDATE_BM_INFO _resultMsg = new Server.MsgStruct.SMESSAGE_RESULT_UPDATE_BM_INFO(_data);
        if (GHGlobal.ShowDebugLog)
        {
            // These conversions exist only for the debug log and are not used afterwards.
            DateTime timeLastReceiveTime = new DateTime(_resultMsg.timeLastReceiveTime.wYear, _resultMsg.timeLastReceiveTime.wMonth, _resultMsg.timeLastReceiveTime.wDay, _resultMsg.timeLastReceiveTime.wHour, _resultMsg.timeLastReceiveTime.wMinute, _resultMsg.timeLastReceiveTime.wSecond);
            DateTime timeLastExpiredTime = new DateTime(_resultMsg.timeLastExpiredTime.wYear, _resultMsg.timeLastExpiredTime.wMonth, _resultMsg.timeLastExpiredTime.wDay, _resultMsg.timeLastExpiredTime.wHour, _resultMsg.timeLastExpiredTime.wMinute, _resultMsg.timeLastExpiredTime.wSecond);

            Debug.Log(_resultMsg.nAttendTable);
            Debug.Log(_resultMsg.nContinueCount);
            Debug.Log(_resultMsg.nIsUsed);
            Debug.Log(timeLastReceiveTime);
            Debug.Log(timeLastExpiredTime);
        }

        BM_INFO_CLIENT _data2 = new BM_INFO_CLIENT();
        _data2.nAttendTable = _resultMsg.nAttendTable;
        _data2.nContinueCount = _resultMsg.nContinueCount;
        _data2.nIsUsed = _resultMsg.nIsUsed;
        _data2.timeLastExpiredTime = _resultMsg.timeLastExpiredTime;
        _data2.timeLastReceiveTime = _resultMsg.timeLastReceiveTime;

        string okStr = string.Empty;

        if (bmInfomation.getCount > 1)
        {
            okStr = string.Format(GetLoc.Get("eMAIL_TYPE_PACKAGE_BM_Preview"), GetLoc.Get("아이템"));
        }
        else
        {
            okStr = string.Format(GetLoc.Get("Purchase_Package"), GetLoc.Get(bmInfomation.packageName));
        }
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("수령"), okStr, Modalable.ModalType.Modal);

        if (BMEvent.serverDataInfo != null)
        {
            for (int i = 0; i < BMEvent.serverDataInfo.BM_Myinfos.Count; i++)
            {
                if (BMEvent.serverDataInfo.BM_Myinfos[i].nAttendTable == _data2.nAttendTable)
                {
                    BMEvent.serverDataInfo.BM_Myinfos[i].nContinueCount = _data2.nContinueCount;
                    BMEvent.serverDataInfo.BM_Myinfos[i].nIsUsed = _data2.nIsUsed;
                    BMEvent.serverDataInfo.BM_Myinfos[i].timeLastExpiredTime = _data2.timeLastExpiredTime;
                    BMEvent.serverDataInfo.BM_Myinfos[i].timeLastReceiveTime = _data2.timeLastReceiveTime;
                }
            }
        }
        // The countdown restarts only for packages with getCount above one that still have uses
        // left. Otherwise the label keeps its previous text.
        if (bmInfomation.getCount > 1)
        {
            if (_data2.nIsUsed > 0)
            {
                StopCoroutine("ShowGetItemRemainTime");
                StartCoroutine("ShowGetItemRemainTime", _data2);
            }
        }
    }


    #endregion
}
