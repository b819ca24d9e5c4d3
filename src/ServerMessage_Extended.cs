/*
 * Builds the request messages that this client sends to the game server, covering inventory,
 * friends, quests, guilds, guild war, mail, coupons, rewards, infinite war and ranking. Almost
 * every method creates a fresh MsgStruct request, copies its arguments into the struct's fields,
 * and passes it to SendToServer together with the protocol to wait for and a callback.
 * InitNickName is the exception: it runs through a coroutine that first makes sure the login
 * server socket is connected and then sends on that socket. Mail and nickname text is cut at its
 * first null character before it goes into a message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;

using Server;

public partial class ServerMessage : MonoBehaviour
{
  /// <summary>
  /// Casts the inventory type enum to short for nInventoryType. In C#'s default unchecked context,
  /// a value outside the 16-bit range would wrap rather than throw.
  /// </summary>
  internal void ExtendInventory(Server.InventoryType inventoryType, Definition.Protocol protocol, CallBackFn cb)
  {
    // The log line is written only when GHGlobal.ShowDebugLog is set, and it has no effect on the
    // request.
    if (GHGlobal.ShowDebugLog) Debug.Log("ExecuteLuckyBox");

    MsgStruct.SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT clientMessage = new MsgStruct.SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT();
    clientMessage.nInventoryType = (short)inventoryType;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Sends an empty request struct. Like RequestFriendList and RequestMonsterArenaRank, it passes
  /// false as SendToServer's fourth argument, while most requests here use the three-argument call.
  /// </summary>
  internal void RequestFriendRequestList(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_FRIEND_REQUEST_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_FRIEND_REQUEST_LIST();
    this.SendToServer(clientMessage, protocol, cb, false);
  }

  internal void RequestFriendList(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_FRIEND_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_FRIEND_INFO();
    this.SendToServer(clientMessage, protocol, cb, false);
  }

  #region SELL GUARDIAN


  /// <summary>
  /// Copies the guardian UIDs into the message's arrSellGuardianList through AddArray. Nothing here
  /// checks Count, so an empty list still produces a request.
  /// </summary>
  internal void SellGuardian(List<long> sellGuardianUIDs, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_SELL_GUARDIAN_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_SELL_GUARDIAN_LIST();

    clientMessage.arrSellGuardianList.AddArray(sellGuardianUIDs);

    this.SendToServer(clientMessage, protocol, cb);
  }

  #endregion

  /// <summary>
  /// Clears waitForNicknameInit and trims the nickname at once, then hands off to a coroutine, so
  /// the actual send may happen on a later frame.
  /// </summary>
  internal void InitNickName( short classType, string initNickName, Definition.Protocol protocol, CallBackFn cb)
  {
    waitForNicknameInit = false;

    // A nickname arriving from a fixed-size buffer can carry trailing nulls. For "abc\0\0",
    // IndexOf returns 3 and Remove(3, 2) leaves "abc". When there is no null (-1) or the null sits
    // at index 0, the test 0 < stringEnd fails and the string is left as it was.
    int stringEnd = initNickName.IndexOf('\0');
    if (0 < stringEnd)
    {
      initNickName = initNickName.Remove(stringEnd, initNickName.Length - stringEnd);
    }

    StartCoroutine(ConnectCheckInitNickName(classType, initNickName, protocol, cb));
  }

  /// <summary>
  /// This coroutine is started only by InitNickName. Because it yields, the account-create message
  /// is built only after the login socket reports connected.
  /// </summary>
  IEnumerator ConnectCheckInitNickName( short classType, string initNickName, Definition.Protocol protocol, CallBackFn cb)
  {
    // When the login socket is already connected, the method skips both the connect call and the
    // wait loop and sends within the same frame.
    if (false == SocketConnected(loginServerSocket))
    {
      StartConnectHspAndGoblinHunterServer();
      // Polls once per frame with yield return null. There is no timeout, so the send waits for as
      // long as SocketConnected keeps returning false.
      while (false == SocketConnected(loginServerSocket))
        yield return null;
    }

    MsgStruct.SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD accountCreateHead = new MsgStruct.SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD();
    accountCreateHead.idLogin = this.m_LOGIN_ID;
    accountCreateHead.iCharacterType = classType;
    accountCreateHead.nickName = initNickName;

    // Sends explicitly on loginServerSocket with true as the fourth argument, unlike the other
    // requests, which use SendToServer's default target.
    SendToServer(accountCreateHead, protocol, cb, true, this.loginServerSocket);
  }

  #region MAINQUEST

  /// <summary>
  /// Uses the two-argument SendToServer with a fixed result protocol and supplies no callback, so
  /// the caller gets no completion hook from this method.
  /// </summary>
  internal void SendMainQuestProgress(int index, int progressValue, int questID)
  {
    MsgStruct.SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS clientMessage = new MsgStruct.SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS();
    clientMessage.nIndex = index;
    clientMessage.nValue = progressValue;
    clientMessage.nQuestID = questID;

    this.SendToServer(clientMessage, Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MAINQUEST_PROGRESS);
  }

  internal void MainQuestComplete(int stepGroupIndex, int questID, short questType, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_QUEST_COMPLETE clientMessage = new MsgStruct.SMESSAGE_REQUEST_QUEST_COMPLETE();
    clientMessage.nCurrentStepGroupIndex = stepGroupIndex;
    clientMessage.nQuestID = questID;
    // Converts the caller's quest type into the server's flag. For example, questType 0 gives
    // sIsMainQuest 1, while questType 1 or 2 gives 0.
    clientMessage.sIsMainQuest = questType == 0 ? (short)1 : (short)0;

    this.SendToServer(clientMessage, protocol, cb);
  }



  #endregion

  #region guild UI

  internal void RequestGuildInfo(long guildEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_INFO();
    clientMessage.eidGuild = guildEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void RequestGuildMemberList(long guildEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_MEMBER_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_MEMBER_LIST();
    clientMessage.eidGuild = guildEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void MakeGuild(string guildName, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_CREATE_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_CREATE_GUILD();

    clientMessage.strGuildName = guildName;

    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The find type and page number are passed through unchanged. Nothing here checks their range or
  /// whether guildName is empty.
  /// </summary>
  internal void RequestFindGuild(int findType, int pageNum, string guildName, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_FIND_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_FIND_GUILD();
    clientMessage.nFindType = findType;
    clientMessage.nPageNum = pageNum;
    clientMessage.strGuildName = guildName;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void RequestJoinGuild(long guildEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_REQUEST_JOIN_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_REQUEST_JOIN_GUILD();
    clientMessage.eidGuild = guildEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void EditGuildNotice(string noticeString, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_SET_GUILD_NOTICE clientMessage = new MsgStruct.SMESSAGE_REQUEST_SET_GUILD_NOTICE();
    clientMessage.strGuildNotice = noticeString;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Accepts a single user per call. To approve several join requests, call this method once for
  /// each user.
  /// </summary>
  internal void AllowJoinRequest(long userEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_ALLOW_JOIN_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_ALLOW_JOIN_GUILD();
    clientMessage.eidUserUID = userEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// _nType goes into the refuse message alongside the user id. Its meaning is decided by the
  /// server, not by this method.
  /// </summary>
  internal void RefuseJoinRequest(int _nType, long userEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_REFUSE_JOIN_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_REFUSE_JOIN_GUILD();
    clientMessage.nType = _nType;
    clientMessage.eidUserUID = userEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Unlike its neighbours, this method takes no protocol parameter and always waits on
  /// CGNETMESSAGE_RESULT_UNJOIN_GUILD.
  /// </summary>
  internal void UnJoinRequest(long userEid, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_UNJOIN_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_UNJOIN_GUILD();
    clientMessage.eidUserUID = userEid;
    this.SendToServer(clientMessage, Definition.Protocol.CGNETMESSAGE_RESULT_UNJOIN_GUILD, cb);
  }

  /// <summary>
  /// The message carries no fields, so the server must infer from the sender's session which join
  /// request to cancel.
  /// </summary>
  internal void CancleRequestJoinGuild(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD clientMessage = new MsgStruct.SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD();
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildSkillInfoRequest(long guildEid, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_INFO();
    clientMessage.eidGuild = guildEid;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Both values are sent as plain ints. Nothing here restricts nIsAuto to 0 or 1.
  /// </summary>
  internal void GuildSkillIsAuto(int nType, int nIsAuto, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO();
    clientMessage.nType = nType;
    clientMessage.nIsAuto = nIsAuto;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildSkillUseRequest(int skillType, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_USE clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_SKILL_USE();
    clientMessage.nType = skillType;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Packs the group id and shop item UID into the boss raid shop buy message, the same message
  /// family that RefreshRandomShopItem uses.
  /// </summary>
  internal void BuyRandomShopItem( int GroupID, long UID, Definition.Protocol protocol, CallBackFn cb )
  {
    MsgStruct.SMESSAGE_REQUEST_BUY_BOSSRAIDSHOP clientMessage = new MsgStruct.SMESSAGE_REQUEST_BUY_BOSSRAIDSHOP();
    clientMessage.nGroupID = GroupID;
    clientMessage.eidShopItem = UID;
    this.SendToServer( clientMessage, protocol, cb );
  }

  internal void RefreshRandomShopItem( Definition.Protocol protocol, CallBackFn cb )
  {
    MsgStruct.SMESSAGE_REQUEST_UPDATE_LIST_BOSSRAIDSHOP clientMessage = new MsgStruct.SMESSAGE_REQUEST_UPDATE_LIST_BOSSRAIDSHOP();
    this.SendToServer( clientMessage, protocol, cb );
  }

  /// <summary>
  /// Assigns the caller's list object itself, not a copy. Any change the caller makes to the list
  /// before SendToServer reads the message is therefore carried along.
  /// </summary>
  internal void GuildSetDefenceGuardian(List<GUILDWAR_DEPLOY> guildWarGuardianList, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN();
    clientMessage.GuildwarGuardianList = guildWarGuardianList;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildGetDefenceGuardian(long eidGuild, long eidUser, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN();
    clientMessage.eidGuild = eidGuild;
    clientMessage.eidUser = eidUser;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarSetAttendInfo(int isGuildWarAttend, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO();
    clientMessage.isGuildWarAttend = isGuildWarAttend;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarGetScheduleInfo(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO();
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarSetCampGuardian(long eidGuardian, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN();
    clientMessage.eidGuardian = eidGuardian;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// This overload is chosen when two longs (guild and user) are passed. It builds
  /// SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN rather than the SET message used by the one-long
  /// overload above.
  /// </summary>
  internal void GuildWarSetCampGuardian(long eidGuild, long eidUser, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN();
    clientMessage.eidGuild = eidGuild;
    clientMessage.eidUser = eidUser;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The ban list struct is stored as given. Whether that shares or copies its contents depends on
  /// whether GUILDWAR_BEN_LIST is a class or a struct.
  /// </summary>
  internal void GuildWarSetBenList(GUILDWAR_BEN_LIST benlist, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST();
    clientMessage.BenList = benlist;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarSetCardList(GUILDWAR_CARD_LIST cardlist, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST();
    clientMessage.CardList = cardlist;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GetGuildWarGuildInfo(long GuildUID, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GET_GUILDWAR_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GET_GUILDWAR_INFO();
    clientMessage.GuildUID = GuildUID;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The attack deck list is assigned by reference, just as the defence list is in
  /// GuildSetDefenceGuardian.
  /// </summary>
  internal void GuildWarEnterAttack(long eidGuild, long eidUser, List<GUILDWAR_GUARDIAN> vAttackDeck, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK();
    clientMessage.eidGuild = eidGuild;
    clientMessage.eidUser = eidUser;
    clientMessage.AttackGuardianDeck = vAttackDeck;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The score is taken from the caller as is. Nothing here checks its value before it is sent.
  /// </summary>
  internal void GuildWarResultAttack(int nScore, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK();
    clientMessage.nScore = nScore;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarGetBattleLog(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG();
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarUseCampGuardian(long eidGuardian, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN();
    clientMessage.eidGuardian = eidGuardian;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildWarRankList(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILDWAR_RANK_LIST clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILDWAR_RANK_LIST();
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Sends an empty SMESSAGE_REQUEST_DELETE_REDIS_INFO request, and its result comes back through
  /// the given protocol and callback.
  /// </summary>
  internal void DeleteAccount(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_DELETE_REDIS_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_DELETE_REDIS_INFO();
    this.SendToServer(clientMessage, protocol, cb);
  }

  #endregion

  #region MAIL&FRIEND

  /// <summary>
  /// Passes false for both the fourth and fifth SendToServer arguments, the only call here that
  /// uses that combination.
  /// </summary>
  internal void ReceiveMailRequest(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_MAIL_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_MAIL_INFO();
    this.SendToServer(clientMessage, protocol, cb, false, false);
  }

  /// <summary>
  /// Uses the same null-cut as InitNickName, so only the text before the first null character (when
  /// it is past index 0) reaches strContentsText.
  /// </summary>
  internal void SendGuildMailRequest(string contentsText, Definition.Protocol protocol, CallBackFn cb)
  {
    int stringEnd = contentsText.IndexOf('\0');
    if (0 < stringEnd)
    {
      contentsText = contentsText.Remove(stringEnd, contentsText.Length - stringEnd);
    }

    MsgStruct.SMESSAGE_REQUEST_GUILD_MAIL_SEND clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_MAIL_SEND();
    clientMessage.strContentsText = contentsText;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void SendGuildMailInfo(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_MAIL_INFO clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_MAIL_INFO();
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void GuildAttendance(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_GUILD_ATTENDANCE clientMessage = new MsgStruct.SMESSAGE_REQUEST_GUILD_ATTENDANCE();
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Each receiver's friendUID is copied into ReceiveIDs in list order. An empty list still sends a
  /// mail request with no recipients.
  /// </summary>
  internal void SendMailRequest(List<Client.FriendInfo> receiveUserInfos, string contentsText, Definition.Protocol protocol,CallBackFn cb)
  {
    int stringEnd = contentsText.IndexOf('\0');
    if (0 < stringEnd)
    {
      contentsText = contentsText.Remove(stringEnd, contentsText.Length - stringEnd);
    }
   
    MsgStruct.SMESSAGE_REQUEST_SEND_MAIL clientMessage = new MsgStruct.SMESSAGE_REQUEST_SEND_MAIL();
    clientMessage.strContentsText = contentsText;
    // Clears ReceiveIDs first, so the message holds only the ids added below, whatever the
    // struct's constructor may have put there.
    clientMessage.ReceiveIDs.Clear();
    for (int i = 0; i < receiveUserInfos.Count; ++i)
    {
      clientMessage.ReceiveIDs.Add(receiveUserInfos[i].friendUID);
    }
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// This single-receiver overload produces the same message as the list version, but with exactly
  /// one id in ReceiveIDs.
  /// </summary>
  internal void SendMailRequest(long eidReceiver, string contentsText, Definition.Protocol protocol, CallBackFn cb)
  {
    int stringEnd = contentsText.IndexOf('\0');
    if (0 < stringEnd)
    {
      contentsText = contentsText.Remove(stringEnd, contentsText.Length - stringEnd);
    }

    MsgStruct.SMESSAGE_REQUEST_SEND_MAIL clientMessage = new MsgStruct.SMESSAGE_REQUEST_SEND_MAIL();
    clientMessage.strContentsText = contentsText;
    clientMessage.ReceiveIDs.Clear();

    clientMessage.ReceiveIDs.Add(eidReceiver);

    this.SendToServer(clientMessage, protocol, cb);
  }


  /// <summary>
  /// The caller's UID list is assigned by reference, so later changes to it can still be seen
  /// through deleteMailEids.
  /// </summary>
  internal void DeleteMail(List<long> mailUIDs, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_DELETE_MAIL clientMessage = new MsgStruct.SMESSAGE_REQUEST_DELETE_MAIL();
    clientMessage.deleteMailEids = mailUIDs;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Passes a null callback, so the read request is sent without any completion handler from this
  /// method.
  /// </summary>
  internal void ReadMailRequest(long readMailUID, Definition.Protocol protocol)
  {
    MsgStruct.SMESSAGE_REQUEST_READ_MAIL clientMessage = new MsgStruct.SMESSAGE_REQUEST_READ_MAIL();
    clientMessage.eidMail = readMailUID;
    this.SendToServer(clientMessage, protocol, null);
  }

  /// <summary>
  /// Sends one friend UID per call, so removing several friends takes repeated calls.
  /// </summary>
  internal void DeleteFriend(long deleteFriendUID, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_DELETE_FRIEND clientMessage = new MsgStruct.SMESSAGE_REQUEST_DELETE_FRIEND();

    clientMessage.eidFriendDelete = deleteFriendUID;

    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void ChallengeFriend(long friendUID, Definition.Protocol protocol, CallBackFn cb)
  {
  }

  #endregion

  /// <summary>
  /// cidMaker carries the id of the guardian to evolve into, and eidBaseGuardian carries the
  /// instance being evolved.
  /// </summary>
  internal void EvolutionGuardian(int wantGuardianID, long eidBaseGuardian, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_EVOLUTION_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_EVOLUTION_GUARDIAN();
    clientMessage.cidMaker = wantGuardianID;
    clientMessage.eidBaseGuardian = eidBaseGuardian;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The soul stone item entity is placed into the message as given. The guardian to recall is not
  /// chosen by the client.
  /// </summary>
  internal void SummonGuardian(ITEM.ENTITY itemInfo, bool bUseAllRoundStone, Definition.Protocol protocol, CallBackFn cb )
  {
    MsgStruct.SMESSAGE_REQUEST_RECALL_GUARDIAN clientMessage = new MsgStruct.SMESSAGE_REQUEST_RECALL_GUARDIAN();
    clientMessage.eItemSoulStone = itemInfo;
    
    // Both fields are set to zero, so the recalled guardian id and level are not supplied by this
    // request.
    clientMessage.cidRecallGuardian = 0;
    clientMessage.nRecallGuardianLev = 0;

    // Maps the flag to an int: true becomes 1 and false becomes 0.
    clientMessage.nAllRoundStone = bUseAllRoundStone ? 1 : 0;

    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The crystal amount is supplied by the caller and is not computed or checked here. The server
  /// receives whatever NeedCrystal holds.
  /// </summary>
  internal void DayDungeonStaminaRefill(int characterType, int NeedCrystal, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_RESET_DAYDUNGEON clientMessage = new MsgStruct.SMESSAGE_REQUEST_RESET_DAYDUNGEON();
    clientMessage.nCharacterType = characterType;
    clientMessage.nUseCrystal = NeedCrystal;

    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void SelectCashStageRewardBox(int stageID, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A clientMessage = new MsgStruct.SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A();
    clientMessage.nStageID = stageID;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The coupon string is sent without the null-cut applied to mail text, so any embedded null
  /// characters stay in it.
  /// </summary>
  internal void SendCoupon(string couponIDString, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_USE_COUPON clientMessage = new MsgStruct.SMESSAGE_REQUEST_USE_COUPON();

    clientMessage.couponString = couponIDString;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void RequestWhoDidIRecommend(Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND clientMessage = new MsgStruct.SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND();
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// The recommender nickname is also sent untrimmed, unlike the nickname passed to InitNickName.
  /// </summary>
  internal void RegisterRecommender(string recommenderNickname, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_REGISTER_RECOMMENDER clientMessage = new MsgStruct.SMESSAGE_REQUEST_REGISTER_RECOMMENDER();

    clientMessage.nickname = recommenderNickname;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Sends both the mail id and a character type, so the attached item is tied to that character
  /// type in the request.
  /// </summary>
  internal void ReceiveAttachedItemInMail(long mailUID, int characterType, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL clientMessage = new MsgStruct.SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL();

    clientMessage.eidMail = mailUID;
    clientMessage.nCharacterType = characterType;
    this.SendToServer(clientMessage, protocol, cb);
  }

  internal void ReceiveGetNewQuestReward(int questType, int questID, int characterType, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_NEW_QUEST_REWARD clientMessage = new MsgStruct.SMESSAGE_REQUEST_NEW_QUEST_REWARD();

    clientMessage.questType = questType;
    clientMessage.questId = questID;
    clientMessage.characterType = characterType;
    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Carries the mail id, the chosen item id, a short type and the character type. All four are
  /// copied straight from the arguments.
  /// </summary>
  internal void SelectGroupitem(long mailUID, int cidItem, short sType, int classType, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_SELECT_GROUPITEM clientMessage = new MsgStruct.SMESSAGE_REQUEST_SELECT_GROUPITEM();
    clientMessage.eidMail = mailUID;
    clientMessage.cidItem = cidItem;
    clientMessage.sType = sType;
    clientMessage.nCharacterType = classType;

    this.SendToServer(clientMessage, protocol, cb);
  }

  #region INFINITEWAR

  /// <summary>
  /// The use-crystal flag is converted to an int before it is stored in bUseCrystal. The gold
  /// amount is copied unchanged.
  /// </summary>
  internal void StartInfiniteWar(bool useCrystal, int useItemGold, Definition.Protocol protocol, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_BEGIN clientMessage = new MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_BEGIN();

    clientMessage.bUseCrystal = TG.BoolToInt(useCrystal);
    clientMessage.nUseItemGold = useItemGold;

    this.SendToServer(clientMessage, protocol, cb);
  }

  /// <summary>
  /// Copies the run's gold, points, combo, round count and record flag into the end message. The
  /// server receives them as computed by the caller.
  /// </summary>
  internal void SendInfiniteMatchResultRequest(int takeGold, int infinitePoint, int maxCombo, int playRound, bool isNewRecord, Definition.Protocol waitProtocal, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_END clientMessage = new MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_END();

    clientMessage.nIWPoint = infinitePoint;
    clientMessage.nTakeGold = takeGold;
    clientMessage.nMaxCombo = maxCombo;
    clientMessage.nPlayRound = playRound;
    clientMessage.bNewRecord = isNewRecord;

    // Sets GHStage.instance.isSendStageResultRequest before the send, but only when the instance
    // evaluates true. Without an instance, the request is still sent and only the flag is skipped.
    if(GHStage.instance )
    {
      GHStage.instance.isSendStageResultRequest = true;
    }

    this.SendToServer(clientMessage, waitProtocal, cb);
  }

  /// <summary>
  /// The start and end ranks are sent as given. Nothing here requires startRank to be no larger
  /// than endRank.
  /// </summary>
  internal void RequestInfiniteMatchRank(int startRank, int endRank, Definition.Protocol waitProtocal, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_RANK clientMessage = new MsgStruct.SMESSAGE_REQUEST_INFINIT_WAR_RANK();
    clientMessage.nStartRank = startRank;
    clientMessage.nEndRank = endRank;
    this.SendToServer(clientMessage, waitProtocal, cb);
  }

  #endregion

  /// <summary>
  /// Uses the same rank-range shape as RequestInfiniteMatchRank, but passes false as the fourth
  /// SendToServer argument.
  /// </summary>
  internal void RequestMonsterArenaRank(int startRank, int endRank, Definition.Protocol waitProtocal, CallBackFn cb)
  {
    MsgStruct.SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK clientMessage = new MsgStruct.SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK();
    clientMessage.nStartRank = startRank;
    clientMessage.nEndRank = endRank;
    this.SendToServer(clientMessage, waitProtocal, cb, false);
  }
}
