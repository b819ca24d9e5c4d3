// Stand-in for the game's game server: check-in, the pushes the client reads after check-in, and an
// answer to each request the main menu sends on entry (attendance, quests, mail, friends, notices,
// events, lucky boxes, popups, heartbeats).
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public partial class ServerStandIn
	{
		/// <summary>
		/// One handler per protocol the client sends on the game socket.
		/// </summary>
		bool DispatchGame(Connection connection, Definition.Protocol protocol, byte[] frame)
		{
			switch (protocol)
			{
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN:
					OnUserCheckin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT:
					OnHeartBeatClient(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKOUT:
					OnUserCheckout(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_DEVICE_INFO2:
					OnUpdateDeviceInfo2(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_SET_TUTORIAL_PROGRESS:
					OnSetTutorialProgress(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CDN_UPDATE_COMPLETE:
					OnCdnUpdateComplete(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_IS_JUNG_SANG:
					// The hero's stats for a server-side plausibility check; it has no reply.
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NOTICE_LIST:
					OnNoticeList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MAIL_LIST:
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REFRESH_MAIL_LIST:
					OnMailList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_REQUEST_LIST:
					OnFriendRequestList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_LIST:
					OnFriendList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MY_QUEST_INFO:
					OnMyQuestInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_MAINQUEST_PROGRESS:
					OnUpdateMainQuestProgress(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_ATTEND_EVENT:
					OnUpdateAttendEvent(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_QUEST_COMPLETE:
					OnQuestComplete(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_QUESTSTORY_UPDATE:
					OnQuestStoryUpdate(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_QUESTSTORY_REWARD:
					OnQuestStoryReward(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_LEVUP_REWARD:
					OnLevelUpReward(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USE_COUPON:
					OnUseCoupon(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_WHO_DID_I_RECOMMEND:
					OnWhoDidIRecommend(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REGISTER_RECOMMENDER:
					OnRegisterRecommender(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SAVE_DATA:
					OnSaveData(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_LOAD_DATA:
					OnLoadData(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_IS_EXIST_MACHINE_UID:
					OnIsExistMachineUid(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_MAPPING:
					OnAccountMapping(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_REDIS_INFO:
					OnDeleteRedisInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME:
					OnChangeAccountNickname(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CREATE_GUILD:
					OnCreateGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FIND_GUILD:
					OnFindGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REQUEST_JOIN_GUILD:
					OnRequestJoinGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD:
					OnCancelRequestJoinGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_INFO:
					OnGuildInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_MEMBER_LIST:
					OnGuildMemberList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UNJOIN_GUILD:
					OnUnjoinGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_POINT_DONATION:
					OnGuildPointDonation(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SET_GUILD_NOTICE:
					OnSetGuildNotice(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ALLOW_JOIN_GUILD:
					OnAllowJoinGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REFUSE_JOIN_GUILD:
					OnRefuseJoinGuild(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_INFO:
					OnGuildSkillInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_USE:
					OnGuildSkillUse(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_INFO:
					OnGuildMailInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_SEND:
					OnGuildMailSend(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_LEVELUP:
					OnGuildLevelUp(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO:
					OnGuildSkillIsAuto(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_CLASS_CHANGE:
					OnGuildClassChange(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_ATTENDANCE:
					OnGuildAttendance(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_NAME_CHANGE:
					OnGuildNameChange(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GET_GUILDWAR_INFO:
					OnGetGuildWarInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO:
					OnGuildWarGetScheduleInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN:
					OnGuildWarGetDefenceGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN:
					OnGuildWarSetDefenceGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN:
					OnGuildWarGetCampGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN:
					OnGuildWarSetCampGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN:
					OnGuildWarUseCampGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO:
					OnGuildWarSetAttendInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST:
					OnGuildWarSetCardList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST:
					OnGuildWarSetBenList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK:
					OnGuildWarEnterAttack(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK:
					OnGuildWarResultAttack(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG:
					OnGuildWarGetBattleLog(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_RANK_LIST:
					OnGuildWarRankList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NEW_QUEST_REWARD:
					OnNewQuestReward(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NOTI_POPUP_MESSAGE:
					OnNotiPopupMessage(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_CHANNEL:
					OnEnterChannel(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CLIENT_LUCKY_BOX_LIST:
					OnLuckyBoxList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACTIVE_EVENT_LIST:
					OnActiveEventList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_OPEN_LUCKBOX:
					OnOpenLuckyBox(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX:
					OnOpenEventLuckyBox(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO:
					OnCashGuardianGachaRatio(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USE_CRYSTAL:
					OnUseCrystal(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_STAGE:
					OnEnterStage(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST:
					OnRecommendFriendList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_STAGE_GIVEUP:
					OnStageGiveUp(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON:
					OnClearWindowDungeon(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON:
					OnGiveUpWindowDungeon(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO:
					OnUpdateStageClearInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM:
					OnStageCashRewardItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_RESET_DAYDUNGEON:
					OnResetDayDungeon(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA:
					OnWindowDungeonStamina(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON:
					OnEnterWindowDungeon(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_CASH:
					OnBuyCash(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_CASH_HSP:
					OnBuyCashHsp(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP:
					OnCurrentEnableCashShopGroup(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CHECK_BM_INFO:
					OnCheckBmInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_BM_INFO:
					OnUpdateBmInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST:
					OnBossRaidOpenedList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST:
					OnBossRaidSharedList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST:
					OnBossRaidJoinerList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_JOIN:
					OnBossRaidJoin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_LOBBY:
					OnNetEnterLobby(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_UNJOIN:
					OnBossRaidUnjoin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_OPEN:
					OnBossRaidOpen(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_SHARE:
					OnBossRaidShare(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_BOSS_CALL:
					OnGuildBossCall(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_HISTORY:
					OnBossRaidHistory(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_CREATE_ROOM:
					OnNetCreateRoom(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_USER_INFO_SERVER:
					OnNetUserInfoServer(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_STATUS:
					OnNetStatus(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_EXIT_ROOM:
					OnNetExitRoom(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM:
					OnNetEnterRandomRoom(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_CONNECT_CHK:
					OnFriendConnectChk(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_ROOM_INVITATION:
					OnFriendRoomInvitation(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NET_EXIT_LOBBY:
					OnNetExitLobby(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP:
					OnViewBossRaidShop(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_BOSSRAIDSHOP:
					OnBuyBossRaidShop(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REFRESH_COUNT_BOSSRAIDSHOP:
					OnRefreshBossRaidShop(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SET_LANGUAGE:
					OnSetLanguage(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_ITEM:
					OnDeleteItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_EQUIP_ITEM:
					OnChangeEquipItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_EXTEND_INVENTORY:
					OnExtendInventory(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USE_ITEM:
					OnUseItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USE_ITEM_INVEN:
					OnUseItemInven(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_ITEM:
					OnSellItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENCHANT_ITEM:
					OnEnchantItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL:
					OnEnchantItemUseCrystal(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_NEW_ITEM:
					OnBuyNewItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_EXIST_ITEM:
					OnBuyExistItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FIND_USER:
					OnFindUser(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_REQUEST:
					OnFriendRequest(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_ANSWER:
					OnFriendAnswer(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_FRIEND:
					OnDeleteFriend(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST:
					OnFacebookFriendList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DETAIL_FRIEND_INFO:
					OnDetailFriendInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_READ_MAIL:
					OnReadMail(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_RECV_ITEM_IN_MAIL:
					OnReceiveItemInMail(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GROUPITEM_LIST:
					OnGroupItemList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SELECT_GROUPITEM:
					OnSelectGroupItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM:
					OnTapAllGetMailItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_MAIL:
					OnDeleteMail(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SEND_MAIL:
					OnSendMail(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MONSTER_ARENA_RANK:
					SendSeasonEnds(connection);
					OnMonsterArenaRank(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_RANK:
					SendSeasonEnds(connection);
					OnInfiniteWarRank(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_ARENA_RANK:
					OnGuildArenaRank(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_RANK_DETAILINFO:
					OnRankDetailInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER:
					OnFindMonsterArenaMatchUser(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_MONSTER_ARENA:
					OnEnterMonsterArena(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO:
					OnUpdateMonsterArenaInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MONSTER_ARENA_LOG:
					OnMonsterArenaLog(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_BEGIN:
					OnInfiniteWarBegin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_RESULT:
					OnInfiniteWarResult(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION:
					OnCrusadeEnemyFormation(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_DEPLOY:
					OnCrusadeDeploy(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_UPDATE:
					OnCrusadeUpdate(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM:
					OnAcquirableGroupItem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_STATUS:
					OnCrusadeStatus(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER:
					OnChangeSelectCharacter(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPGRADE_SKILL:
					OnUpgradeSkill(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_APP_REVIEW_URL:
					OnAppReviewURL(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MAINTAINANCE_URL:
					OnMaintainanceURL(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER:
					OnGuardianDeployAttacker(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA:
					OnGuardianDeployMonsterArena(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_RECALL_GUARDIAN:
					OnRecallGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_COMPOSE:
					OnGuardianCompose(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_EVOLUTION_GUARDIAN:
					OnEvolutionGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_AWAKE:
					OnGuardianAwake(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_EXCEED:
					OnGuardianExceed(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_GUARDIAN_LIST:
					OnSellGuardianList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_GUARDIAN:
					OnBuyGuardian(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_FORMATION:
					OnCrusadeFormation(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPGRADE_GEM:
					OnUpgradeGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_GEM:
					OnSellGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MOUNT_GEM:
					OnMountGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_DETACH_GEM:
					OnDetachGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NEWSOCKET_GEM:
					OnNewSocketGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_OPTIONCHANGE_GEM:
					OnOptionChangeGem(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_EQUIP_RUNE:
					OnChangeEquipRune(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_EXTRACT_RUNE:
					OnExtractRune(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_RUNE:
					OnSellRune(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENCHANT_RUNE:
					OnEnchantRune(connection, frame);
					return true;
			}
			return false;
		}

		/// <summary>
		/// RESULT_USER_CHECKIN, the pushes the client reads before it uses the game server (code
		/// table, guardian parameters, gacha, boss raid and window dungeon lists, the account's
		/// BM events for BMEvent.OnResultBMEventWhenLogin), the friends' shared bosses (RESULT_BOSS_RAID_SHARE), then
		/// RESULT_USER_SOCKET_READY, after which the client sends its waiting requests.
		/// Without an account the check-in is refused with ERROR_REASON_NOACCOUNT_INFO.
		/// </summary>
		void OnUserCheckin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACCOUNT_CHECKIN request = new SMESSAGE_REQUEST_ACCOUNT_CHECKIN(frame);
			Console.WriteLine("[Game]     location {0}, client version {1}, CDN version {2}", request.iLocation, request.iClientVersion, request.iCdnversion);

			SMESSAGE_RESULT_ACCOUNT_CHECKIN result = new SMESSAGE_RESULT_ACCOUNT_CHECKIN();
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}
			account.location = request.iLocation;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());

			SendCodeData(connection);

			SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD guardianParameters = Blank<SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD>(Definition.Protocol.CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER);
			AnswerTo(guardianParameters, request, 1);
			connection.Send(guardianParameters.ToByte());

			SMESSAGE_GACHA_INFO_HEAD gacha = Blank<SMESSAGE_GACHA_INFO_HEAD>(Definition.Protocol.CGNETMESSAGE_SEND_GACHAINFO);
			FillGachaInfo(gacha);
			connection.Send(gacha.ToByte());

			SMESSAGE_SEND_DATA_BOSS_RAID_LIST bossRaids = Blank<SMESSAGE_SEND_DATA_BOSS_RAID_LIST>(Definition.Protocol.CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST);
			bossRaids.m_lstBossRaid.AddRange(data.settings.bossRaids);
			AnswerTo(bossRaids, request, 1);
			connection.Send(bossRaids.ToByte());

			SMESSAGE_RESULT windowDungeons = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST);
			AnswerTo(windowDungeons, request, 1);
			connection.Send(Frame(windowDungeons.ToByte(), WindowDungeonListParts()));
			SendStageRaidList(connection);

			// SMESSAGE_RESULT_BM_INFO has no ToByte of its own (the result header only), so its two
			// counts (the account's BM records, reward groups) and the records follow it (Shops.cs).
			SMESSAGE_RESULT_BM_INFO bmInfo = Blank<SMESSAGE_RESULT_BM_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_BM_INFO);
			AnswerTo(bmInfo, request, 1);
			connection.Send(Frame(bmInfo.ToByte(), BmInfoParts()));

			// The notice list comes with check-in: GHGlobal.tempNotice starts non-null, so the menu
			// never asks for it, and the attendance check waits for its end (nResult 10).
			SendNotices(connection, request);

			// The account's guild (GuildManager.UserGuildInfo; Guild.cs).
			SMESSAGE_RESULT guild = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_NOFITY_ACCOUNT_GUILD);
			AnswerTo(guild, request, 1);
			connection.Send(Frame(guild.ToByte(), AccountGuildRecord()));

			SendServerQuests(connection, account);

			// The bosses the account's friends shared, each as its share's alarm (Raids.cs).
			gameConnection = connection;
			foreach (Friend friend in account.friends)
			{
				foreach (Data.CBossRaidOpenedInfo opened in friend.openedBossRaids.FindAll(b => b.bIsShared && b.nState == 1))
				{
					SendFriendShare(connection, friend, opened);
				}
			}

			SMESSAGE_RESULT_USER_SOCKET_READY ready = Blank<SMESSAGE_RESULT_USER_SOCKET_READY>(Definition.Protocol.CGNETMESSAGE_RESULT_USER_SOCKET_READY);
			AnswerTo(ready, request, 1);
			connection.Send(ready.ToByte());
		}

		/// <summary>
		/// NOTIFY_CODE_DATA with the code table of the settings. CodeItem has only a byte[]
		/// constructor, so each entry is written in its layout (group, code, i32 count, values as
		/// variable-size Unicode) and read back.
		/// </summary>
		void SendCodeData(Connection connection)
		{
			SMESSAGE_NOTIFY_CODE_DATA codeData = Blank<SMESSAGE_NOTIFY_CODE_DATA>(Definition.Protocol.CGNETMESSAGE_NOTIFY_CODE_DATA);
			foreach (Code code in data.settings.codes)
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(code.group));
				MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(code.code));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(code.values.Count));
				foreach (string value in code.values)
				{
					MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(value));
				}
				int position = 0;
				codeData.codes.Add(new CodeItem(stream.ToArray(), ref position));
			}
			Console.WriteLine("[Game]     {0} codes", codeData.codes.Count);
			connection.Send(codeData.ToByte());
		}

		/// <summary>
		/// The client waits for the same protocol back (ServerMessage.ingWaitHeartBeat).
		/// </summary>
		void OnHeartBeatClient(Connection connection, byte[] frame)
		{
			connection.Send(new SMESSAGE_HEAD(Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT).ToByte());
		}

		void OnUserCheckout(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST_USER_CHECKOUT(frame);
			Console.WriteLine("[Game]     the client leaves");
		}

		void OnUpdateDeviceInfo2(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2 request = new SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2(frame);
			if (data.account != null)
			{
				data.account.pushSet = request.iPushSet;
				data.account.bundleVersionCode = request.iBundleVersionCode;
			}
			Console.WriteLine("[Game]     push bits {0}, bundle version code {1}", request.iPushSet, request.iBundleVersionCode);
		}

		void OnSetTutorialProgress(Connection connection, byte[] frame)
		{
			SMESSAGE_SET_TUTORIAL_PROGRESS request = new SMESSAGE_SET_TUTORIAL_PROGRESS(frame);
			if (data.account != null)
			{
				data.account.tutorialProgress = request.nProgressIndex;
				data.account.tutorialEnd = request.nIsEnd;
			}
			Console.WriteLine("[Game]     tutorial step {0}, end {1}", request.nProgressIndex, request.nIsEnd);
		}

		void OnCdnUpdateComplete(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE request = new SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE(frame);
			Console.WriteLine("[Game]     CDN version {0} loaded", request.nCdnVersion);
		}

		/// <summary>
		/// The account's notices and the end of the list (Menu.cs).
		/// </summary>
		void OnNoticeList(Connection connection, byte[] frame)
		{
			SendNotices(connection, new SMESSAGE_REQUEST_NOTICE_LIST(frame));
		}

		void OnMailList(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST_MAIL_INFO(frame);
			SendMails(connection);
		}

		/// <summary>
		/// SEND_MAILINFO with the account's mails: the reply to MAIL_LIST, and a push after a mail is
		/// added (the client merges the new ones, MailManager.SetMails). SMESSAGE_MAIL_INFO.ToByte
		/// leaves out the group item list that its reader expects after the mails, so its count (0)
		/// is added.
		/// </summary>
		void SendMails(Connection connection)
		{
			SMESSAGE_MAIL_INFO mails = Blank<SMESSAGE_MAIL_INFO>(Definition.Protocol.CGNETMESSAGE_SEND_MAILINFO);
			if (data.account != null)
			{
				foreach (Mail mail in data.account.mails)
				{
					mails.mail_infos.Add(AccountRecords.MailRecord(data.account, mail));
				}
			}
			Console.WriteLine("[Game]     {0} mails", mails.mail_infos.Count);
			connection.Send(Frame(mails.ToByte(), Int32Bytes(0)));
		}

		/// <summary>
		/// The friend requests other players sent to the account (Social.cs).
		/// </summary>
		void OnFriendRequestList(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST_FRIEND_REQUEST_LIST(frame);
			SMESSAGE_RESULT_FRIEND_REQUEST_LIST result = new SMESSAGE_RESULT_FRIEND_REQUEST_LIST();
			FillFriendRequests(result);
			connection.Send(result.ToByte());
		}

		void OnMyQuestInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MY_QUEST_INFO request = new SMESSAGE_REQUEST_MY_QUEST_INFO(frame);
			SMESSAGE_RESULT_MY_QUEST_INFO result = Blank<SMESSAGE_RESULT_MY_QUEST_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_MY_QUEST_INFO);
			if (data.account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
			}
			else
			{
				AnswerTo(result, request, 1);
				AccountRecords.FillQuests(data.account, result.arrMainQuest, result.arrDailyQuest);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Stores the progress of main quest slot nIndex (0..36, the slots of MY_QUEST_INFO) and
		/// answers RESULT_UPDATE_MAINQUEST_PROGRESS, which the client waits for without reading it.
		/// </summary>
		void OnUpdateMainQuestProgress(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS request = new SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MAINQUEST_PROGRESS);
			Account account = data.account;
			if (account == null || request.nIndex < 0 || request.nIndex >= Definition.MAX_MAINQUEST_COUNT)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			while (account.mainQuests.Count <= request.nIndex)
			{
				account.mainQuests.Add(new Quest());
			}
			Quest quest = account.mainQuests[request.nIndex];
			quest.cid = request.nQuestID;
			quest.progress = request.nValue;
			Console.WriteLine("[Game]     main quest slot {0}: quest {1}, progress {2}", request.nIndex, request.nQuestID, request.nValue);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Counts today's attendance with the client's own rule (StagePropertie.CheckAttendEvent): a
		/// new day when 24 hours have passed or the day of the month differs; the streak wraps to 1
		/// after 7 days (table 0) or 28. A second request on the same day changes nothing.
		/// </summary>
		void OnUpdateAttendEvent(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT request = new SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT(frame);
			SMESSAGE_RESULT_UPDATE_ATTEND_EVENT result = Blank<SMESSAGE_RESULT_UPDATE_ATTEND_EVENT>(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_ATTEND_EVENT);
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}

			DateTime now = DateTime.Now;
			bool mailed = false;
			if ((now - account.recentLogin).TotalDays >= 1 || now.Day != account.recentLogin.Day)
			{
				int next = account.continueLoginDay + 1;
				if (next > (account.tableLoginDay == 0 ? 7 : 28))
				{
					next = 1;
				}
				account.continueLoginDay = next;
				account.recentLogin = now;
				MailAttendanceReward(account);
				mailed = true;
			}
			AnswerTo(result, request, 1);
			result.nContinueLoginDay = account.continueLoginDay;
			result.nTableLoginDay = account.tableLoginDay;
			result.timeLastUpdateTime = AccountRecords.Time(account.recentLogin);
			Console.WriteLine("[Game]     attendance day {0} (table {1})", account.continueLoginDay, account.tableLoginDay);
			connection.Send(result.ToByte());
			if (mailed)
			{
				SendMails(connection);
			}
		}

		/// <summary>
		/// The waiting popup texts (Menu.cs).
		/// </summary>
		void OnNotiPopupMessage(Connection connection, byte[] frame)
		{
			SendPopupMessages(connection, new SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE(frame));
		}

		/// <summary>
		/// RESULT_ENTER_CHANNEL names the chat server host (the chat listener, Chat.cs, on the
		/// game server's host).
		/// </summary>
		void OnEnterChannel(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENTER_CHANNEL request = new SMESSAGE_REQUEST_ENTER_CHANNEL(frame);
			SMESSAGE_RESULT_ENTER_CHANNEL result = Blank<SMESSAGE_RESULT_ENTER_CHANNEL>(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL);
			AnswerTo(result, request, 1);
			result.iChannel = request.iChannel;
			result.hostname = gameServerHost;
			Console.WriteLine("[Game]     chat channel {0} on {1}:{2}", request.iChannel, gameServerHost, CHAT_SERVER_PORT);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The event gacha list of the settings (Shops.cs).
		/// </summary>
		void OnLuckyBoxList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_LUCKY_BOX_LIST request = new SMESSAGE_REQUEST_LUCKY_BOX_LIST(frame);
			SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST result = Blank<SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST);
			FillLuckyBoxList(result);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The server time and no dungeon events (all event hours 0).
		/// </summary>
		void OnActiveEventList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACTIVE_EVENT_LIST request = new SMESSAGE_REQUEST_ACTIVE_EVENT_LIST(frame);
			SMESSAGE_RESULT_ACTIVE_EVENT_LIST result = Blank<SMESSAGE_RESULT_ACTIVE_EVENT_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_ACTIVE_EVENT_LIST);
			AnswerTo(result, request, 1);
			result.serverTime = AccountRecords.Time(DateTime.Now);
			connection.Send(result.ToByte());
		}
	}
}
