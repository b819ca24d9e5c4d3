/*
 * Copies one server NOTICE into client fields, converting its start and end times to DateTime. The
 * banner and web addresses are kept as plain strings.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Client
{
    [System.Serializable]
    public class NoticeInfo
    {
        public long uid;
        public int place;
        public int listOrder;
        public DateTime startDate;
        public DateTime endDate;
        public string title;
        public string contents;
        public string bannerURL;
        public string webURL;
        public string Text;

        public NoticeInfo(NOTICE noticeInfo)
        {
            uid = noticeInfo.eid;
            place = noticeInfo.nPlace;
            listOrder = noticeInfo.nListOrder;
            // Start and end are converted by the same TG helper.
            startDate = TG.GetDateTimeFromSystemTime(noticeInfo.timeStart);
            endDate = TG.GetDateTimeFromSystemTime(noticeInfo.dtEndDate);
            title = noticeInfo.strTitle;
            contents = noticeInfo.strContents;
            bannerURL = noticeInfo.strBannerURL;
            webURL = noticeInfo.strWebURL;
            Text = noticeInfo.strText;
        }
    }
}
