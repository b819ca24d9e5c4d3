/*
 * Builds request messages for the game server and hands each one to SendToServer, along with the
 * result protocol the caller waits for and an optional callback. The requests cover arenas, runes,
 * boss raids, mail, account mapping, device info and window dungeons. Most methods just create a
 * message, copy their arguments into its fields and send it. The stateful parts are the delayed
 * quest-progress queue, where DelayedMessageSend collects entries and the Send coroutine drains
 * them once the game socket is ready, and flags such as ingCheckPopupEvent and
 * needUpdateDeviceInfo that limit one-shot requests. Some work is deferred through coroutines or
 * GHGlobal's mainThreadExcuteFn list, so it runs after the calling method returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hanoi;
using Server;
using static Server.MsgStruct;
using UnityEngine;
using System.Linq;
using static Client.UserInfo;
using System.Net.Sockets;

public partial class ServerMessage : MonoBehaviour
{
    internal void RequestMonsterArenaGuildRank(Definition.Protocol waitProtocal, CallBackFn cb)
    {
        SMESSAGE_REQUEST_GUILD_ARENA_RANK msg = new SMESSAGE_REQUEST_GUILD_ARENA_RANK();
        // Only the protocol value is logged, and only when GHGlobal.ShowDebugLog is on.
        if (GHGlobal.ShowDebugLog) Debug.Log(waitProtocal);
        // This request passes waitResult: false, unlike the arena start request below, which uses
        // SendToServer's default.
        SendToServer(msg, waitProtocal, cb, waitResult: false);
    }

    /// <summary>
    /// Only the map's values are queued; the keys are dropped. Clearing the caller's map means the
    /// same entries are not queued again if the map is passed in a second time.
    /// </summary>
    internal void DelayedMessageSend(Dictionary<int, Client.UserInfo.QuestData.DelaySendType> delaySendMap)
    {
        foreach (var each in delaySendMap) delayedWaitMessages.Add(each.Value);
        delaySendMap.Clear();

        // ingWait becomes true only after the socket is ready, so it guards only the phase where a
        // running Send waits for the previous batch. Entries added during that phase stay in
        // delayedWaitMessages, and that coroutine picks them up when it moves the list across.
        if (!ingWait) StartCoroutine(Send());
    }

    /// <summary>
    /// Moves the pending quest-progress entries into delayedSendMessages and sends them one at a
    /// time. It first waits for the game socket and then for any earlier batch to finish.
    /// </summary>
    private IEnumerator Send()
    {
        while (!isGameServerSocketReady) yield return null;

        // Marks that a coroutine is waiting for the previous batch, so DelayedMessageSend queues
        // entries instead of starting another coroutine.
        ingWait = true;

        while (delayedSendMessages.Count > 0) yield return null;

        // Cleared before the move so that a later DelayedMessageSend call can start a new
        // coroutine for entries that arrive while this batch is sending.
        ingWait = false;

        // Everything collected so far is appended in one step, and the wait list is then emptied,
        // so each entry is handed over exactly once.
        delayedSendMessages.AddArray(delayedWaitMessages.ToArray());
        delayedWaitMessages.Clear();

        for (int i = 0; i < delayedSendMessages.Count; i++)
        {
            var each = delayedSendMessages[i];

            int questID = each.questID;
            int progressValue = each.questValue;
            int index = each.index;

            QuestData.Kind kind = each.kind;
            // MainQuest is the only kind handled here. Any other kind is logged as an error and
            // skipped, but it still takes its 0.1 s slot.
            switch(kind)
            {
                case QuestData.Kind.MainQuest:
                    {
                        // The arguments go in the order index, progress value, quest ID.
                        instance.SendMainQuestProgress(index, progressValue, questID);
                    }
                    break;
                default:
                    Debug.LogError(string.Format("Invalid Type (item.kind) : {0}", each.kind));
                    break;
            }

            // Spaces the sends out; for example, a batch of 5 entries takes about 0.5 s to go out.
            yield return new WaitForSeconds(0.1f);
        }
        // Emptying the list after the loop releases the wait loop of any coroutine started
        // meanwhile.
        delayedSendMessages.Clear();
    }

    internal void MonsterArenaStart(bool useCrystal, long enemyUserUID, Definition.Protocol protocol, CallBackFn cb)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("MonsterArenaStart");
        // eidHelper carries the opponent's user UID, and nMatchType is fixed to the monster arena
        // type.
        var msg = new SMESSAGE_REQUEST_ENTER_MONSTER_ARENA();
        msg.eidHelper = enemyUserUID;
        msg.nMatchType = (int)(ArenaType.Monster);
        msg.nEnterUseCrystal = useCrystal.BoolToInt();
        SendToServer(msg, protocol, cb);
    }

    internal void SetAccountTransferCode(string sendName, Definition.Protocol protocol, CallBackFn cb)
    {
        Debug.LogWarning("HPS 사용으로 인해 사용안함");
    }

    internal void IsValidAccountTransfer(string nickname, string password, Definition.Protocol protocol, CallBackFn cb)
    {
        Debug.LogWarning("HPS 사용으로 인해 사용안함");
    }

    internal void RequestAccountTrasfer(string nickname, string password, Definition.Protocol protocol, CallBackFn cb)
    {
        Debug.LogWarning("HPS 사용으로 인해 사용안함");
    }

    internal void GroupIsCurrentlyVisible(Definition.Protocol protocol, CallBackFn cb)
    {
        // Asks the server which cash shop group is currently enabled; the answer reaches the
        // caller through cb.
        SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP msg = new SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP();
        SendToServer(msg, protocol, cb);
    }

    /// <summary>
    /// Reads a result header from the start of the buffer: a short length, a short protocol and an
    /// int reason. tempPosition is advanced by reference after each read, so the reads must stay in
    /// this order. The values are only logged.
    /// </summary>
    public static void PrintResultMessage(byte[] receiveByte)
    {
        int tempPosition = 0;
        var packetLength = TG.ByteToshort(receiveByte, ref tempPosition);
        var resultProtocol = (Definition.Protocol)TG.ByteToshort(receiveByte, ref tempPosition);
        var resultReason = TG.ByteToint(receiveByte, ref tempPosition);
        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("{0}, {1}, {2}", packetLength, resultProtocol, resultReason));
    }

    internal void SendRequestUpdateDeviceInfo()
    {
        // Runs once per set flag: the device info is sent, the bundle version code is saved to
        // PlayerPrefs, and the flag is cleared so repeated calls send nothing more.
        if (needUpdateDeviceInfo)
        {
            SendDeviceInfo();
            PlayerPrefs.SetInt(Keys.Key_BundleVersionCode, currentBundleVersionCode);
            PlayerPrefs.Save();
            needUpdateDeviceInfo = false;
        }
    }

    /// <summary>
    /// Packs the four push-alert settings into one int with IntFlags.Set. For example, with boss
    /// raid and guild mail alerts on, flags 2 and 4 are set and the others are left alone.
    /// </summary>
    public void SendDeviceInfo()
    {
        SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2 msg = new SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2();
        int iPushSet = 0;
        if (GHGlobal.instance.PushAlertBossRaid)
            IntFlags.Set(ref iPushSet, 2);
        if (GHGlobal.instance.PushAlertUserMail)
            IntFlags.Set(ref iPushSet, 8);
        if (GHGlobal.instance.PushAlertGuildMail)
            IntFlags.Set(ref iPushSet, 4);
        if (GHGlobal.instance.PushAlertStageStamina)
            IntFlags.Set(ref iPushSet, 16);

        msg.iPushSet = iPushSet;
        msg.iBundleVersionCode = currentBundleVersionCode;
        msg.iOSType = 1;
        // Sent with NULL_REQUEST and no callback, so no caller waits for a particular result here.
        SendToServer(msg, Definition.Protocol.NULL_REQUEST);
    }
    #region RequestMessage
    internal void SendRequestActiveEventList()
    {
        SMESSAGE_REQUEST_ACTIVE_EVENT_LIST msg = new SMESSAGE_REQUEST_ACTIVE_EVENT_LIST();
        // Uses waitResult: false, while the notice-list request below keeps SendToServer's
        // default.
        SendToServer(msg, Definition.Protocol.NULL_REQUEST, waitResult: false);
    }

    internal void SendRequestNoticList()
    {
        SMESSAGE_REQUEST_NOTICE_LIST msg = new SMESSAGE_REQUEST_NOTICE_LIST();
        SendToServer(msg, Definition.Protocol.NULL_REQUEST);
    }
    #endregion

    public void CloseAllSocket(bool isRunFromEditor = true)
    {
        if (!isRunFromEditor)
        {
            bool reboot = false;
            if (reboot)
                return;
        }
        Debug.Log("CloseAllSocket");
        // The game and login sockets are passed straight to SocketClose; the chat and battle
        // connections are wrappers, so their inner socket is closed only when the wrapper exists.
        SocketClose(gameServerSocket);
        SocketClose(loginServerSocket);
        if (publicChatSocket != null) SocketClose(publicChatSocket.socket);
        if (guildChatSocket != null) SocketClose(guildChatSocket.socket);
        if (toBattleServerSocket != null) SocketClose(toBattleServerSocket.socket);
    }

    internal void UpdateAttendEvent(Definition.Protocol waitProtocal, CallBackFn cb)
    {
        SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT msg = new SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT();
        // The request carries the machine device UID from GHGlobal as its only field.
        msg.szDeviceUID = GHGlobal.MachineDeviceUID;
        SendToServer(msg, waitProtocal, cb);
    }

    /// <summary>
    /// Delays applying the login result until bundles have finished loading and GlobalData.instance
    /// exists, yielding one extra frame after each wait. InitLoginData runs only after both
    /// conditions hold.
    /// </summary>
    IEnumerator OnAccountLoginCo(SMESSAGE_RESULT_ACCOUNT_LOGIN accountLogin)
    {
        waitForNicknameInit = false;
        while (BundleManager.LoadComplete == false)
        {
            Debug.Log("BundleManager.LoadComplete == false stagepro");
            yield return null;
        }
        yield return null;
        while (GlobalData.instance == null)
            yield return null;
        yield return null;
        if (GHGlobal.ShowDebugLog) Debug.Log("OnAccountLoginCo");
        GHGlobal.instance.InitLoginData(accountLogin);

        // IsInitInstance is checked first, so the nickname window is told about the completed
        // login only when it already exists and is active in the hierarchy.
        if(GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.IsInitInstance && GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.instance.gameObject.activeInHierarchy)
        {
            GHSingleton<NickNameInputWindow, NickNameInputWindowAttribute>.instance.LoginComplete();
        }        
    }

    internal void SendMyQuestInfo(Definition.Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_MY_QUEST_INFO msg = new Server.MsgStruct.SMESSAGE_REQUEST_MY_QUEST_INFO();
        SendToServer(msg, protocol, cb);
    }

    internal void SendRefreshMailList()
    {
        Server.MsgStruct.SMESSAGE_REQUEST_REFRESH_MAIL_LIST msg = new Server.MsgStruct.SMESSAGE_REQUEST_REFRESH_MAIL_LIST();
        SendToServer(msg);
    }

    internal void RequestCashGachaRatio(Definition.Protocol protocol, CallBackFn cb)
    {
        var msg = new SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO();
        SendToServer(msg, protocol, cb, waitResult: false);
    }

    public void RequestLuckyBoxList()
    {
        // The current localization language is stored on GHGlobal before the request goes out.
        GHGlobal.instance.EventGachaLanguage = CommonEnum.GetLanguage(Localization.LoadCurrentLanguage());

        Server.MsgStruct.SMESSAGE_REQUEST_LUCKY_BOX_LIST msg = new Server.MsgStruct.SMESSAGE_REQUEST_LUCKY_BOX_LIST();
        SendToServer(msg);
    }

    internal void RequestAppReviewURL(Definition.Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_APP_REVIEW_URL msg = new Server.MsgStruct.SMESSAGE_REQUEST_APP_REVIEW_URL();
        msg.iOSType = 1;
        SendToServer(msg, protocol, cb);
    }

    internal void RequestMaintainanceURL(Definition.Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_MAINTAINANCE_URL msg = new Server.MsgStruct.SMESSAGE_REQUEST_MAINTAINANCE_URL();
        SendToServer(msg, protocol, cb);
    }

    internal void SendTutorialProgress(int progressIndex, bool isEnd)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("progressIndex={0}, isEnd={1}", progressIndex, isEnd));
        Server.MsgStruct.SMESSAGE_SET_TUTORIAL_PROGRESS msg = new Server.MsgStruct.SMESSAGE_SET_TUTORIAL_PROGRESS();
        msg.nProgressIndex = progressIndex;
        msg.nIsEnd = isEnd.BoolToInt();

        // The message is built but dropped without sending when the game socket is not ready; this
        // method does not retry.
        if(!isGameServerSocketReady)
        {
            return;
        }

        SendToServer(msg, waitResult: false);
    }

    internal void SendDeleteItemEvent(long uid, Definition.Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_DELETE_ITEM msg = new Server.MsgStruct.SMESSAGE_REQUEST_DELETE_ITEM();
        msg.eidItem = uid;
        SendToServer(msg, protocol, cb);
    }


    /// <summary>
    /// A one-shot gate: the request goes out only while ingCheckPopupEvent is true, and the flag is
    /// cleared before sending, so further calls send nothing until something sets it again.
    /// </summary>
    internal void SendRequestNotiPopupMessage()
    {
        if (ingCheckPopupEvent == false)
            return;

        ingCheckPopupEvent = false;
        SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE msg = new SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE();
        SendToServer(msg, waitResult: false);
    }

    internal void RemoveTriggerMessage(Definition.Protocol protocol)
    {
    }

    internal void CancleAlert()
    {
        // The reset is not done here; it is added to GHGlobal's mainThreadExcuteFn list and runs
        // when that list is processed.
        GHGlobal.instance.mainThreadExcuteFn.Add(instance.DelayResetPopupMessageCountQueue);
    }

    /// <summary>
    /// Sets the popup message counter back to zero. With debug logging on, it also logs the call
    /// stack.
    /// </summary>
    void DelayResetPopupMessageCountQueue()
    {
        popupMessageCountQueue = 0;
        if (GHGlobal.ShowDebugLog)
            TG.LogCallStack(1,string.Format("DelayResetPopupMessageCountQueue::popupMessageCountQueue == 0 , {0}", popupMessageCountQueue));
    }

    #region Mailbox
    internal void TapAllGetMailItem(List<long> mailUIDs, CallBackFn cb)
    {
        // Clears the same flag that SendRequestNotiPopupMessage checks, so no notification popup
        // request is sent after this until the flag is set again.
        ingCheckPopupEvent = false;
        SMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM msg = new SMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM();
        msg.MailUIDs = mailUIDs;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM, cb);
    }
    #endregion


    #region Rune
    internal void EquipRune(long guardianEid, long runeEid1, long runeEid2, long runeEid3, long runeEid4, List<long> deletedRuneEid, CallBackFn cb)
    {
        SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD msg = new SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD();
        // The four rune IDs fill the guardian's rune slots in order, and the deleted-rune list is
        // passed through as given.
        msg.guardianEid = guardianEid;
        msg.runeEid1    = runeEid1;
        msg.runeEid2    = runeEid2;
        msg.runeEid3    = runeEid3;
        msg.runeEid4    = runeEid4;
        msg.deletedRuneEid = deletedRuneEid;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_RUNE, cb);
    }

    internal void ExtractRune(ITEM.ENTITY itemRuneHammer, long guardianEid, long extractRuneEid, int crystal, CallBackFn cb)
    {
        SMESSAGE_REQUEST_EXTRACT_RUNE msg = new SMESSAGE_REQUEST_EXTRACT_RUNE();
        // The rune hammer item and the crystal amount travel with the guardian and rune IDs; the
        // server reports the outcome under the EXTRACT_RUNE result.
        msg.eItemRuneHammer = itemRuneHammer;
        msg.guardianEid     = guardianEid;
        msg.runeEid         = extractRuneEid;
        msg.nCrystal        = crystal;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_EXTRACT_RUNE, cb);
    }

    internal void RuneEnchant(long baseRuneEid, List<long> materialRuneEids, CallBackFn cb)
    {
        // One base rune is enchanted with the list of material runes; the list is sent as given.
        SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD msg = new SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD();
        msg.baseRuneEid         = baseRuneEid;
        msg.materialRuneEids    = materialRuneEids;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ENCHANT_RUNE, cb);
    }
    #endregion

    #region Raid
    public void RequestSharedRaidBossList(CallBackFn cb)
    {
        SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST msg = new SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST();
        // sBossRaidType is left at its default here; the guild version below sends the same
        // message with the type set to guild.
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST, cb);
    }

	public void RequestSharedGuildBossList(CallBackFn cb)
	{
		SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST msg = new SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST();

		msg.sBossRaidType = (short)Server.BossRaidType.GUILD_BOSSRAID;
		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST, cb);
	}

	public void RequestOpendBossRaidList(CallBackFn cb)
	{
		SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST msg = new SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST();
		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST, cb);
	}

    public void RequestBossraidShopInfo(CallBackFn cb)
    {
        SMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP msg = new SMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP();
        // Type and both group IDs are sent as zero.
        msg.nType = 0;
        msg.nOldGroupID = 0;
        msg.nNewGroupID = 0;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_VIEW_BOSSRAIDSHOP, cb);


    }

    public void RequestOpenBossRaid(long bossEid, CallBackFn cb)
	{
		SMESSAGE_REQUEST_BOSS_RAID_OPEN msg = new SMESSAGE_REQUEST_BOSS_RAID_OPEN();
		msg.eidBossRaid = bossEid;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPEN, cb);
	}

	internal void SendEnterBossRaid(bool useCrystal, long bossEid, long openUserEid, CallBackFn cb)
    {
        SMESSAGE_REQUEST_BOSS_RAID_JOIN msg = new SMESSAGE_REQUEST_BOSS_RAID_JOIN();
        msg.eidBossRaid = bossEid;
        msg.eidOpenUser = openUserEid;
        msg.nEnterUseCrystal = useCrystal.BoolToInt();
        // The two extra positional arguments, true and false, are interpreted by SendToServer.
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOIN, cb, true, false);
    }

    internal void SendBossRaidResult(short _type, long bossRaidEid, long openUserEid, int nJoinCount, int nDamagedBossHP, CallBackFn cb)
    {
        // The raid result is sent as an UNJOIN request carrying the join count and the damage
        // dealt.
        SMESSAGE_REQUEST_BOSS_RAID_UNJOIN msg = new SMESSAGE_REQUEST_BOSS_RAID_UNJOIN();
        msg.eidBossRaid = bossRaidEid;
        msg.eidOpenUser = openUserEid;
        msg.nJoinCount = nJoinCount;
        msg.sBossRaidType = _type;

        // Negative damage is clamped, for example -25 becomes 0, while 300 is sent unchanged.
        if(nDamagedBossHP < 0)
        {
            nDamagedBossHP = 0;
        }
        msg.nDamagedBossHP = nDamagedBossHP;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN, cb);
    }

    internal void ShareBossRaid(long bossEid, CallBackFn cb)
    {
        SMESSAGE_REQUEST_BOSS_RAID_SHARE msg = new SMESSAGE_REQUEST_BOSS_RAID_SHARE();
        msg.eidBossRaid = bossEid;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARE, cb);
    }

	internal void RequestRaidJoinerList(long bossRaidEid, long openUserEid, CallBackFn cb, bool _isguildraid = false)
	{
		SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST msg = new SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST();
		msg.eidBossRaid = bossRaidEid;
		msg.eidOpenUser = openUserEid;

		// Without the guild flag, sBossRaidType keeps its default value.
		if (_isguildraid)
			msg.sBossRaidType = (short)Server.BossRaidType.GUILD_BOSSRAID;

		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOINER_LIST, cb);
	}

    internal void RequestUpdateBmInfo(int _nAttendTable , CallBackFn _cb)
    {
        SMESSAGE_REQUEST_UPDATE_BM_INFO msg = new SMESSAGE_REQUEST_UPDATE_BM_INFO();
        msg.nAttendTable = _nAttendTable;

        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_BM_INFO, _cb);
    }

    #endregion

    public void SellRune(long sellRuneEid, CallBackFn cb)
    {
        SMESSAGE_REQUEST_SELL_RUNE msg = new SMESSAGE_REQUEST_SELL_RUNE();
        msg.sellRuneEid = sellRuneEid;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_RUNE, cb);
    }

    // 결과
    internal void RequestOpenBossRaidHistory(long bossEid, CallBackFn cb, bool _isGuildRaid = false)
	{
		// The history request uses the same guild/default raid type switch as the joiner list
		// request.
		SMESSAGE_REQUEST_BOSS_RAID_HISTORY msg = new SMESSAGE_REQUEST_BOSS_RAID_HISTORY();
		msg.eidBossRaid = bossEid;

		if (_isGuildRaid)
		{
			msg.sBossRaidType = (short)Server.BossRaidType.GUILD_BOSSRAID;
		}

		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_HISTORY, cb);
	}

    #region Language
    internal void SetLanguage(COUNTRY_LANGUAGE cOUNTRY_LANGUAGE)
    {
        SMESSAGE_REQUEST_SET_LANGUAGE msg = new SMESSAGE_REQUEST_SET_LANGUAGE();
        // The language enum is sent as its int value, without waiting for a result.
        msg.iLanguage = (int)cOUNTRY_LANGUAGE;
        SendToServer(msg, waitResult: false);
    }
    #endregion

    internal void IsExistUser(string strMachineUID, CallBackFn cb)
    {
        // cb.Method is read for the log, so cb must not be null here.
        Debug.Log(string.Format("Prev strMachineUID : [{0}], IsExistUser, {1}", strMachineUID, cb.Method.ToString()));
        SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID msg = new SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID();
        msg.loginID.strID = strMachineUID;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID, cb);
    }

    internal void AccountMappingUpdateMachineUID(string previousDeviceUID, string newLoadDeviceUID, string strTicket, CallBackFn cb)
    {
        Debug.Log("AccountMappingUpdateMachineUID");
        SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD msg = new SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD();
        // The three AccountMapping methods build the same message and differ only in iMessageType:
        // 0 here, 1 for deleting the previous machine UID, and 2 for transferring the account.
        msg.iMessageType = 0;
        msg.previousLoginID.strID = previousDeviceUID;
        msg.newLoadLoginID.strID = newLoadDeviceUID;
        msg.ticket = strTicket;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_MAPPING, cb);
    }

    internal void AccountMappingDeletePreviousMachineUID(string previousDeviceUID, string newLoadDeviceUID, string strTicket, CallBackFn cb)
    {
        SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD msg = new SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD();
        msg.iMessageType = 1;
        msg.previousLoginID.strID = previousDeviceUID;
        msg.newLoadLoginID.strID = newLoadDeviceUID;
        msg.ticket = strTicket;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_MAPPING, cb);
    }

    internal void AccountMappingTransferAccount(string previousDeviceUID, string newLoadDeviceUID, string strTicket, CallBackFn cb)
    {
        SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD msg = new SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD();
        msg.iMessageType = 2;
        msg.previousLoginID.strID = previousDeviceUID;
        msg.newLoadLoginID.strID = newLoadDeviceUID;
        msg.ticket = strTicket;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_MAPPING, cb);
    }

    /// <summary>
    /// Sends a single key/value pair as strKey and strValue.
    /// </summary>
    internal void SendCampaignComplete(string itemKey, string itemValue, CallBackFn cb)
    {
        SMESSAGE_REQUEST_CAMPAIGN_COMPLETE msg = new SMESSAGE_REQUEST_CAMPAIGN_COMPLETE();
        msg.strKey = itemKey;
        msg.strValue = itemValue;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_CAMPAIGN_COMPLETE, cb);
    }

    internal void SendRequestRefreshStamina(CallBackFn _cb)
    {
        SMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA msg = new SMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA();
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA, _cb);
    }

    internal void SendRequestEnterWindowDungeon(int _dungeonUID, int _difficult, int _stageCID, CallBackFn _cb)
    {
        SMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON msg = new SMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON();
        // The dungeon UID, difficulty and stage CID are copied into the message unchanged.
        msg.uid         = _dungeonUID;
        msg.difficult   = _difficult;
        msg.stageCID    = _stageCID;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_WINDOW_DUNGEON, _cb);
    }

    internal void SendRequestClearWindowDungeon(long _eidGame, CallBackFn _cb)
    {
        SMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON msg = new SMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON();
        msg.eidGame = _eidGame;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON, _cb);
    }

    internal void SendRequestGiveUpWindowDungeon(long _eidGame, CallBackFn _cb)
    {
        SMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON msg = new SMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON();
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON, _cb);
    }
    
    
    internal void DelayHspLogin(bool _isForceGuest)
	{
        // The coroutine runs on this component, so Unity stops it if the GameObject is deactivated
        // or destroyed.
        StartCoroutine(DelayHspLoginCo(_isForceGuest));
    }
}
