/*
 * Keeps the client's mail cache keyed by mail UID, fills it from the server's mail-info reply and
 * mirrors unread, unexpired mail into the mail alarm list. RequestMailList sends the request, and
 * its callback parses the bytes and hands the list to SetMails. SetMails adds only UIDs not yet
 * cached, then rebuilds the alarms through SetMailAlarm. The other public methods read or edit the
 * same dictionary directly and do not touch the alarms.
 */
using UnityEngine;
using Server;
using static Server.MsgStruct;
using System.Collections.Generic;

public class MailManager
{
    /// <summary>
    /// Set to true by SetMails; while it is true RequestMailList sends nothing, and nothing in this
    /// class sets it back.
    /// </summary>
    private bool _IsSettingMail = false;
    Dictionary<long, MailInfo> CachedMails = new Dictionary<long, MailInfo>();

    List<long> SelectGroupItemMailUIDs = new List<long>();

	MailManager()
    {

    }

	public static readonly MailManager instance = new MailManager();

    public void RequestMailList()
    {
        if(_IsSettingMail)
            return;

        ServerMessage.instance.ReceiveMailRequest(Definition.Protocol.CGNETMESSAGE_SEND_MAILINFO, 
            (byteData)=>{
                SMESSAGE_MAIL_INFO sendInfo = new SMESSAGE_MAIL_INFO(byteData);
                SetMails(sendInfo.mail_infos);
            });
    }

    public void SetMails(List<MAIL_INFO> mails) 
    {
        _IsSettingMail = true;

        for(int i = 0 ; i < mails.Count; ++i)
        {
            
            // An incoming entry whose eid is already cached is ignored, so the cached MailInfo is
            // kept; cached mails missing from the incoming list are not removed either.
            if(!CachedMails.ContainsKey(mails[i].eid)) 
                CachedMails.Add(mails[i].eid, new MailInfo(mails[i]));            
        }

        SetMailAlarm();
        return;
    }

    public bool IsMailSetting()
    {
        return CachedMails != null;
    }

    public Dictionary<long, MailInfo> GetMails()
    {
        return CachedMails;
    }

    /// <summary>
    /// Keyed by mailUID; a duplicate UID leaves the cached mail in place and returns false.
    /// </summary>
    public bool AddMail(MailInfo mailinfo)
    {
        if(CachedMails.ContainsKey(mailinfo.mailUID))
            return false;

        CachedMails.Add(mailinfo.mailUID, mailinfo);
        return true;
    }

    /// <summary>
    /// Returns the mail and takes it out of the cache, or returns null when the UID isn't cached.
    /// </summary>
    public MailInfo PopMail(long uid)
    {
        if(!CachedMails.ContainsKey(uid))
            return null;

        MailInfo returnMail = CachedMails[uid];
        if(CachedMails.Remove(uid))
            return returnMail;

        return null;
    }

    public MailInfo FindMail(long uid)
    {
        if(!CachedMails.ContainsKey(uid))
            return null;

        return CachedMails[uid];
    }

    public bool RemoveMail(long uid)
    {
        return CachedMails.Remove(uid);
    }

    public void ClearCachedMail()
    {
        CachedMails.Clear();
    }

    void SetMailAlarm()
    {
        List<long> listAlarm = new List<long>();
        List<long> listOutOfDateAlarm = new List<long>();

        //메일 알람 가공
        foreach (MailInfo mailinfo in CachedMails.Values)
        {
            // Read mails are skipped, and unread ones past their date are left out, so the removal
            // pass below drops any alarm they had.
            if (mailinfo.isRead == 0)
            {
                if (mailinfo.IsOutOfDate())
                    continue;

                listAlarm.Add(mailinfo.mailUID);
                NewAlarmManager.instance.Mail.Add(mailinfo.mailUID, false);
            }
        }

        //한번씩 읽은 메일은 알람리스트에서 제거
        List<long> aRemoveAlarm = new List<long>();
        foreach (long alarm in NewAlarmManager.instance.Mail.GetAlarms().Keys)
        {
            // List.Find returns 0, the default for long, when nothing matches, so an alarm whose
            // UID isn't in listAlarm is queued for removal.
            long uid = listAlarm.Find(p => p == alarm);            

            if (uid == 0)
                aRemoveAlarm.Add(alarm);
        }

        // Removals are collected first and applied here, after the enumeration of the alarm keys
        // has finished.
        for(int i = 0 ; i < aRemoveAlarm.Count; ++i)
        {
            NewAlarmManager.instance.Mail.Remove(aRemoveAlarm[i], false);
        }

        // Saved once, after all adds and removes.
        NewAlarmManager.instance.Mail.Save();

        listAlarm.Clear();
        listOutOfDateAlarm.Clear();
    }

    public void ADD_MailUID_SelectGroup( long uid )
    {
        // Duplicates are allowed; POP_MailUID_SelectGroup removes only the first matching entry
        // and returns false when none is found.
        SelectGroupItemMailUIDs.Add(uid);
    }

    public bool POP_MailUID_SelectGroup( long uid )
    {
        return SelectGroupItemMailUIDs.Remove(uid);
    }

    delegate void cbStack();

}
