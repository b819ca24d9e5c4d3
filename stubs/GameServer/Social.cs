// Stand-in for the game server's social requests: friends (find, request, answer, delete, detail)
// mail (read, receive an attachment, receive all, delete, send, choose a group item) and the rankings (arena, infinite
// war, guild arena, a ranker's detail), the Facebook friends the account invited. The account holds its friends,
// the friend requests sent to it, and its mails; the other players the server knows are the
// "players" of the account file. Attachments go into the account when they are received.
using System;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	/// <summary>
	/// A group item (a mail's attachItem with reward type GROUPITEM): the rewards the player chooses
	/// one of (GROUPITEM_LIST, SELECT_GROUPITEM); rewardType is a REWARD_TYPE, count as a mail's rewardInfo.
	/// </summary>
	public class GroupItem
	{
		public int cid;
		public List<GroupChoice> choices = new List<GroupChoice>();
	}

	public class GroupChoice
	{
		public int rewardType;
		public int cid;
		public int count;
	}

	/// <summary>
	/// Another player as the friend messages describe them (FRIEND_REQUEST_RECV, RESULT_FIND_USER,
	/// RESULT_DETAIL_FRIEND_INFO).
	/// </summary>
	public class Friend
	{
		public long eid;
		public string nickName = string.Empty;
		public int classType;
		public int level = 1;
		public int rankScore;
		public int rankScoreWeek;
		public int infiniteWarScore;
		public int partnerGuardian;
		public int partnerGuardianLevel;
		public int friendCount;
		public int maxFriendCount = 50;
		public DateTime lastPlay;
		/// <summary>
		/// For a request sent to the account: the id of the request (FRIEND_REQUEST_RECV.eid).
		/// </summary>
		public long requestEid;
		/// <summary>
		/// For a friend of the account: the boss raids the friend opened; the shared ones are listed to
		/// the account (BOSS_RAID_SHARED_LIST, Raids.cs).
		/// </summary>
		public List<Data.CBossRaidOpenedInfo> openedBossRaids = new List<Data.CBossRaidOpenedInfo>();
		/// <summary>
		/// For a friend of the account: the bosses the account shared with the friend, its own or another
		/// friend's (BOSS_RAID_SHARE, Raids.cs), which the friend's BOSS_RAID_SHARED_LIST lists with their opener.
		/// </summary>
		public List<Data.CBossRaidOpenedInfo> sharedBossRaids = new List<Data.CBossRaidOpenedInfo>();
	}

	public partial class ServerStandIn
	{
		/// <summary>
		/// FriendListItemBox.AddFriendResult: a request that no longer exists.
		/// </summary>
		const int RESULT_FRIEND_REQUEST_GONE = 510;

		static DBTIMESTAMP DbTime(DateTime time)
		{
			DBTIMESTAMP stamp = new DBTIMESTAMP();
			if (time == default(DateTime))
			{
				return stamp;
			}
			stamp.year = (short)time.Year;
			stamp.month = (ushort)time.Month;
			stamp.day = (ushort)time.Day;
			stamp.hour = (ushort)time.Hour;
			stamp.minute = (ushort)time.Minute;
			stamp.second = (ushort)time.Second;
			return stamp;
		}

		Friend FindPlayer(long eid)
		{
			Friend player = data.account.friends.Find(f => f.eid == eid);
			return player ?? data.players.Find(p => p.eid == eid);
		}

		#region friends

		/// <summary>
		/// The sender's friend requests (FRIEND_REQUEST_LIST), as FRIEND_REQUEST_RECV records.
		/// </summary>
		void FillFriendRequests(SMESSAGE_RESULT_FRIEND_REQUEST_LIST result)
		{
			if (data.account == null)
			{
				return;
			}
			for (int i = 0; i < data.account.friendRequests.Count; ++i)
			{
				Friend sender = data.account.friendRequests[i];
				FRIEND_REQUEST_RECV record = new FRIEND_REQUEST_RECV();
				record.eid = sender.requestEid;
				record.eidSender = sender.eid;
				record.iSenderIndex = i;
				record.timeLastLogin = DbTime(sender.lastPlay);
				record.nRankScore = sender.rankScore;
				record.sMaxHaveFriendCount = (short)sender.maxFriendCount;
				record.sStartCharacterType = (short)sender.classType;
				record.cidPartnerGuardian = sender.partnerGuardian;
				record.sPartnerGuardianLev = (short)sender.partnerGuardianLevel;
				record.sCurSelectCharacterLev = (short)sender.level;
				record.aNickName = sender.nickName;
				result.friendInfos.Add(record);
			}
			result.iCount = result.friendInfos.Count;
			Console.WriteLine("[Game]     {0} friend requests", result.iCount);
		}

		/// <summary>
		/// The account's friends (FRIEND_LIST), as FRIEND_INFO records.
		/// </summary>
		void OnFriendList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FRIEND_INFO request = new SMESSAGE_REQUEST_FRIEND_INFO(frame);
			SMESSAGE_RESULT_FRIEND_LIST result = Blank<SMESSAGE_RESULT_FRIEND_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_LIST);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			foreach (Friend friend in data.account == null ? new List<Friend>() : data.account.friends)
			{
				FRIEND_INFO record = new FRIEND_INFO();
				record.eid = friend.eid;
				record.aNickName = friend.nickName;
				record.sMaxCharacterLev = (short)friend.level;
				record.nRankScore = friend.rankScore;
				record.cidPartnerGuardian = friend.partnerGuardian;
				record.sPartnerGuardianLev = (short)friend.partnerGuardianLevel;
				record.dtLastGamePlayTime = DbTime(friend.lastPlay);
				result.friend_infos.Add(record);
			}
			Console.WriteLine("[Game]     {0} friends listed", result.friend_infos.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A player by nickname; the account's own name and unknown names are ERROR_REASON_NOT_EXIST_NICKNAME.
		/// </summary>
		void OnFindUser(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FIND_USER request = new SMESSAGE_REQUEST_FIND_USER(frame);
			SMESSAGE_RESULT_FIND_USER result = new SMESSAGE_RESULT_FIND_USER();
			Friend player = data.account == null ? null : data.players.Find(p => p.nickName == request.findUserNickName);
			if (player == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOT_EXIST_NICKNAME);
				Console.WriteLine("[Game]     no player named '{0}'", request.findUserNickName);
				connection.Send(result.ToByte());
				return;
			}
			AnswerTo(result, request, 1);
			result.eidFind = player.eid;
			result.nRankScore = player.rankScore;
			result.cidPartnerGuardian = player.partnerGuardian;
			result.sPartnerGuardianLev = (short)player.partnerGuardianLevel;
			result.sStartCharacterType = (short)player.classType;
			result.sStartCharacterLev = (short)player.level;
			result.dtLastGamePlayTime = DbTime(player.lastPlay);
			result.sCurFriendCount = (short)player.friendCount;
			result.strNickName = player.nickName;
			Console.WriteLine("[Game]     found '{0}' ({1})", player.nickName, player.eid);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A friend request to a known player. nAddResult says why it is not sent: already sent,
		/// the player already asked the account, already a friend or the player's list is full.
		/// </summary>
		void OnFriendRequest(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FRIEND_REQUEST request = new SMESSAGE_REQUEST_FRIEND_REQUEST(frame);
			SMESSAGE_RESULT_FRIEND_REQUEST result = Blank<SMESSAGE_RESULT_FRIEND_REQUEST>(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST);
			Account account = data.account;
			Friend player = account == null ? null : data.players.Find(p => p.eid == request.eidFriend);
			if (player == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			AnswerTo(result, request, 1);
			result.eidReceiver = player.eid;
			result.timeRequest = AccountRecords.Time(DateTime.Now);
			if (account.sentFriendRequests.Contains(player.eid))
			{
				result.nAddResult = (int)ERROR_REASON.ERROR_REASON_TO_ADD_FRIEND_REQUEST_ALREADY_REQUESTED;
			}
			else if (account.friendRequests.Exists(f => f.eid == player.eid))
			{
				result.nAddResult = (int)ERROR_REASON.ERROR_REASON_TO_REQUEST_FRIEND_ALREADY_REQUEST_TO_ME;
			}
			else if (account.friends.Exists(f => f.eid == player.eid) || player.friendCount >= player.maxFriendCount)
			{
				result.nAddResult = (int)ERROR_REASON.ERROR_REASON_TO_ADD_FRIEND_CANT_ADD_MY_FRIEND_LIST;
			}
			else
			{
				account.sentFriendRequests.Add(player.eid);
				result.nAddResult = (int)ERROR_REASON.ERROR_REASON_NONE;
			}
			Console.WriteLine("[Game]     friend request to '{0}': {1}", player.nickName, (ERROR_REASON)result.nAddResult);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// nType 0 answers one request (sResultAnswer 1 accepts), nType 1 refuses all. An accept
		/// over the account's friend cap is refused; a request that is gone answers 510.
		/// </summary>
		void OnFriendAnswer(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FRIEND_ANSWER request = new SMESSAGE_REQUEST_FRIEND_ANSWER(frame);
			SMESSAGE_RESULT_FRIEND_ANSWER result = Blank<SMESSAGE_RESULT_FRIEND_ANSWER>(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER);
			result.nType = request.nType;
			result.eid = request.eidRequestSender;
			result.sResultAnswer = request.sResultAnswer;
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
			}
			else if (request.nType == 1)
			{
				Console.WriteLine("[Game]     {0} friend requests refused", account.friendRequests.Count);
				account.friendRequests.Clear();
				AnswerTo(result, request, 1);
			}
			else
			{
				Friend sender = account.friendRequests.Find(f => f.eid == request.eidRequestSender);
				if (sender == null)
				{
					AnswerTo(result, request, RESULT_FRIEND_REQUEST_GONE);
				}
				else if (request.sResultAnswer == 1 && account.friends.Count >= account.maxFriendCount)
				{
					AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				}
				else if (request.sResultAnswer == 1 && sender.friendCount >= sender.maxFriendCount)
				{
					AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_OVER_OTHER_USER_MAX_FRIEND_COUNT);
				}
				else
				{
					account.friendRequests.Remove(sender);
					if (request.sResultAnswer == 1)
					{
						sender.friendCount++;
						account.friends.Add(sender);
					}
					AnswerTo(result, request, 1);
				}
				Console.WriteLine("[Game]     answer {0} to '{1}': result {2}, {3} friends", request.sResultAnswer, sender == null ? "?" : sender.nickName, result.nResult, account.friends.Count);
			}
			connection.Send(result.ToByte());
		}

		void OnDeleteFriend(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_DELETE_FRIEND request = new SMESSAGE_REQUEST_DELETE_FRIEND(frame);
			SMESSAGE_RESULT_DELETE_FRIEND result = new SMESSAGE_RESULT_DELETE_FRIEND();
			result.eidFriend = request.eidFriendDelete;
			Friend friend = data.account == null ? null : data.account.friends.Find(f => f.eid == request.eidFriendDelete);
			if (friend == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				data.account.friends.Remove(friend);
				friend.friendCount--;
				AnswerTo(result, request, 1);
				Console.WriteLine("[Game]     friend '{0}' deleted, {1} friends", friend.nickName, data.account.friends.Count);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The Facebook friends the account invited (GHFacebookManager.GetRegistFacebookFriend: their
		/// count marks the friend window's invite rewards).
		/// </summary>
		void OnFacebookFriendList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST request = new SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST(frame);
			SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST result = Blank<SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_LIST);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			result.facebookFriendList.Clear();
			if (data.account != null)
				result.facebookFriendList.AddRange(data.account.invitedFacebookFriends);
			Console.WriteLine("[Game]     {0} Facebook friends invited", result.facebookFriendList.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The hero of a friend or known player (RankUserDetailView, UserInfoWindow, FriendHome);
		/// its equipment list is empty.
		/// </summary>
		void OnDetailFriendInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO request = new SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO(frame);
			SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO result = Blank<SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO);
			Friend player = data.account == null ? null : FindPlayer(request.eidFriend);
			if (player == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				AnswerTo(result, request, 1);
				result.llFriendUID = player.eid;
				result.sCharacterType = (short)player.classType;
				result.sCharacterLev = (short)player.level;
				result.nMainGuardianID = player.partnerGuardian;
				result.nMainGuardianLevel = player.partnerGuardianLevel;
				Console.WriteLine("[Game]     detail of '{0}'", player.nickName);
			}
			connection.Send(result.ToByte());
		}

		#endregion

		#region mail

		void OnReadMail(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_READ_MAIL request = new SMESSAGE_REQUEST_READ_MAIL(frame);
			SMESSAGE_RESULT_READ_MAIL result = Blank<SMESSAGE_RESULT_READ_MAIL>(Definition.Protocol.CGNETMESSAGE_RESULT_READ_MAIL);
			Mail mail = data.account == null ? null : data.account.mails.Find(m => m.eid == request.eidMail);
			if (mail == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				mail.read = 1;
				AnswerTo(result, request, 1);
				Console.WriteLine("[Game]     mail {0} read", mail.eid);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Puts a mail's attachment into the account and removes the mail. Currencies are added,
		/// an item becomes a new item of the account (its count in rewardInfo), a rune a new rune, a
		/// gem a new gem of a rolled shape and option; other kinds are given back as they are. The
		/// reward carries the amount given and the new entity, which the client adds (RewardManager.AddReceiveItem).
		/// </summary>
		REWARD_OBJECT TakeAttachment(Account account, Mail mail)
		{
			REWARD_OBJECT reward = new REWARD_OBJECT(mail.rewardType, 0, mail.attachItem, mail.rewardInfo);
			switch ((REWARD_TYPE)mail.rewardType)
			{
				case REWARD_TYPE.eREWARD_GOLD:
					account.gold += mail.rewardInfo;
					break;
				case REWARD_TYPE.eREWARD_CRYSTAL:
				case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
					account.crystalFree += mail.rewardInfo;
					break;
				case REWARD_TYPE.eREWARD_MEDAL:
					account.medal += mail.rewardInfo;
					break;
				case REWARD_TYPE.eREWARD_HUNTER_POINT:
					account.hunterPoint += mail.rewardInfo;
					break;
				case REWARD_TYPE.eREWARD_MILEAGE:
					account.mileage += mail.rewardInfo;
					break;
				case REWARD_TYPE.eREWARD_ITEM:
					Item item = new Item();
					item.eid = account.NewEid();
					item.cid = mail.attachItem;
					item.count = Math.Max(1, mail.rewardInfo);
					account.items.Add(item);
					reward.eid = item.eid;
					break;
				case REWARD_TYPE.eREWARD_RUNE:
					Rune rune = new Rune { eid = account.NewEid(), cid = mail.attachItem };
					account.runes.Add(rune);
					reward.eid = rune.eid;
					break;
				case REWARD_TYPE.eREWARD_GEM:
					Gem gem = new Gem { eid = account.NewEid(), cid = mail.attachItem, style = gemRandom.Next(1, 4) };
					System.Text.Json.JsonElement? row = GemTables.Gem(gem.cid);
					RollGemOption(gem, row == null ? 0 : GemTables.Int(row.Value, "gemGrade"));
					account.gems.Add(gem);
					reward = new REWARD_OBJECT(mail.rewardType, gem.eid, gem.cid, mail.rewardInfo, 0, 0, 0, gem.style, gem.optionType, gem.optionLev);
					break;
			}
			account.mails.Remove(mail);
			Console.WriteLine("[Game]     mail {0}: {1} {2} x{3} received (gold {4}, crystal {5}, items {6})",
				mail.eid, (REWARD_TYPE)mail.rewardType, mail.attachItem, mail.rewardInfo, account.gold, account.crystalFree, account.items.Count);
			return reward;
		}

		void OnReceiveItemInMail(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL request = new SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL(frame);
			SMESSAGE_RESULT_RECEIVE_ITEM_MAIL result = Blank<SMESSAGE_RESULT_RECEIVE_ITEM_MAIL>(Definition.Protocol.CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL);
			result.eidMail = request.eidMail;
			result.nCharacterType = request.nCharacterType;
			result.timeLastRefreshStamina = AccountRecords.Time(DateTime.Now);
			Mail mail = data.account == null ? null : data.account.mails.Find(m => m.eid == request.eidMail);
			if (mail == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				AnswerTo(result, request, 1);
				result.infoReward.Add(TakeAttachment(data.account, mail));
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The account's group mail and the group item it holds, or null.
		/// </summary>
		GroupItem FindGroupItem(long eidMail, out Mail mail)
		{
			mail = data.account == null ? null : data.account.mails.Find(m => m.eid == eidMail && m.rewardType == (int)REWARD_TYPE.eREWARD_GROUPITEM);
			int cid = mail == null ? 0 : mail.attachItem;
			return mail == null ? null : data.settings.groupItems.Find(g => g.cid == cid);
		}

		/// <summary>
		/// The rewards of a group mail's item to choose from (MailUI.OnResult_Select_GroupitemList).
		/// </summary>
		void OnGroupItemList(Connection connection, byte[] frame)
		{
			SMEESAGE_REQUEST_GROUPITEM_LIST request = new SMEESAGE_REQUEST_GROUPITEM_LIST(frame);
			SMEESAGE_RESULT_GROUPITEM_LIST result = Blank<SMEESAGE_RESULT_GROUPITEM_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_GROUPITEM_LIST);
			result.eidMail = request.eidMail;
			result.cidGroupItem = request.cidGroupItem;
			result.infoRewards.Clear();
			Mail mail;
			GroupItem group = FindGroupItem(request.eidMail, out mail);
			if (group == null || group.cid != request.cidGroupItem)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				AnswerTo(result, request, 1);
				foreach (GroupChoice choice in group.choices)
					result.infoRewards.Add(new REWARD_OBJECT(choice.rewardType, 0, choice.cid, choice.count));
				Console.WriteLine("[Game]     mail {0}: group item {1}, {2} to choose from", mail.eid, group.cid, group.choices.Count);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The reward chosen from a group mail's item goes into the account as that mail's
		/// attachment, and the mail goes; answered as a received mail (MailUI.OnReceiveAttachedMailItem).
		/// A reward not in the group: ERROR_REASON_INVALID_DATA and nothing changes.
		/// </summary>
		void OnSelectGroupItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SELECT_GROUPITEM request = new SMESSAGE_REQUEST_SELECT_GROUPITEM(frame);
			SMESSAGE_RESULT_RECEIVE_ITEM_MAIL result = Blank<SMESSAGE_RESULT_RECEIVE_ITEM_MAIL>(Definition.Protocol.CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL);
			result.eidMail = request.eidMail;
			result.nCharacterType = request.nCharacterType;
			result.timeLastRefreshStamina = AccountRecords.Time(DateTime.Now);
			Mail mail;
			GroupItem group = FindGroupItem(request.eidMail, out mail);
			GroupChoice choice = group == null ? null : group.choices.Find(c => c.rewardType == request.sType && c.cid == request.cidItem);
			if (choice == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     mail {0}: {1} {2} is not in its group: refused", request.eidMail, (REWARD_TYPE)request.sType, request.cidItem);
			}
			else
			{
				AnswerTo(result, request, 1);
				data.account.mails.Remove(mail);
				result.infoReward.Add(TakeAttachment(data.account, new Mail { eid = mail.eid, rewardType = choice.rewardType, attachItem = choice.cid, rewardInfo = choice.count }));
			}
			connection.Send(result.ToByte());
		}

		void OnTapAllGetMailItem(Connection connection, byte[] frame)
		{
			// SMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM has no reader: its game request head, then
			// an i32 count and the mail ids, as its ToByte writes them.
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = request.ToByte().Length;
			List<long> mailUIDs = new List<long>();
			int count = BitConverter.ToInt32(frame, position);
			for (int i = 0; i < count; ++i)
			{
				mailUIDs.Add(BitConverter.ToInt64(frame, position + 4 + 8 * i));
			}
			SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM result = Blank<SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM);
			if (data.account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}
			AnswerTo(result, request, 1);
			foreach (long eidMail in mailUIDs)
			{
				Mail mail = data.account.mails.Find(m => m.eid == eidMail);
				if (mail == null || mail.rewardType == (int)REWARD_TYPE.eREWARD_NONE)
				{
					continue;
				}
				REWARD_OBJECT reward = TakeAttachment(data.account, mail);
				result.rewardInfo.Add(new REWARD_OBJECT_MAILUID(mail.eid, reward.nType, reward.eid, reward.cid, reward.nAdditionalInfo)
					{ iStyle = reward.iStyle, iOptionType1 = reward.iOptionType1, iOptionLev1 = reward.iOptionLev1 });
			}
			connection.Send(result.ToByte());
		}

		void OnDeleteMail(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_DELETE_MAIL request = new SMESSAGE_REQUEST_DELETE_MAIL(frame);
			SMESSAGE_RESULT_DELETE_MAIL result = Blank<SMESSAGE_RESULT_DELETE_MAIL>(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_MAIL);
			if (data.account == null)
			{
				result.nResult = (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO;
			}
			else
			{
				int removed = data.account.mails.RemoveAll(m => request.deleteMailEids.Contains(m.eid));
				result.nResult = removed == request.deleteMailEids.Count ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				Console.WriteLine("[Game]     {0} of {1} mails deleted, {2} left", removed, request.deleteMailEids.Count, data.account.mails.Count);
			}
			// Its reader stops at nResult; the request's idPacket follows, as SMESSAGE_RESULT_INT_GAME
			// lays them out for the client's reply matching (ServerMessage.resultTriggerGetDeleteKey).
			connection.Send(Frame(result.ToByte(), BitConverter.GetBytes(request.idPacket)));
		}

		/// <summary>
		/// A mail to players (friends, or a sender replied to): every receiver must be a known player,
		/// and the day's count (one per receiver) may not pass 50. The receivers' mailboxes are not held here.
		/// </summary>
		void OnSendMail(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SEND_MAIL request = new SMESSAGE_REQUEST_SEND_MAIL(frame);
			SMESSAGE_RESULT_SEND_MAIL result = Blank<SMESSAGE_RESULT_SEND_MAIL>(Definition.Protocol.CGNETMESSAGE_RESULT_SEND_MAIL);
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
			}
			else if (request.ReceiveIDs.Count == 0 || !request.ReceiveIDs.TrueForAll(id => FindPlayer(id) != null)
				|| account.sendMailCount + request.ReceiveIDs.Count > Definition.MAX_MAILSEND_COUNT)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				account.sendMailCount += request.ReceiveIDs.Count;
				AnswerTo(result, request, 1);
				Console.WriteLine("[Game]     mail to {0} friends: '{1}'", request.ReceiveIDs.Count, request.strContentsText);
			}
			result.nSendMailCnt = account == null ? 0 : account.sendMailCount;
			connection.Send(result.ToByte());
		}

		#endregion

		#region rankings

		/// <summary>
		/// Ranks nStartRank..nEndRank (from 1) of the known players by the given score, highest
		/// first.
		/// </summary>
		List<RANK_INFO_BASE> Ranks(int startRank, int endRank, Func<Friend, int> score, Func<Friend, int> weekScore)
		{
			List<Friend> players = new List<Friend>(data.players);
			players.Sort((a, b) => score(b).CompareTo(score(a)));
			List<RANK_INFO_BASE> ranks = new List<RANK_INFO_BASE>();
			for (int rank = Math.Max(1, startRank); rank <= endRank && rank <= players.Count; ++rank)
			{
				Friend player = players[rank - 1];
				RANK_INFO_BASE info = new RANK_INFO_BASE();
				info.eidUser = player.eid;
				info.aNickName = player.nickName;
				info.nScore = score(player);
				info.nScoreWeek = weekScore(player);
				ranks.Add(info);
			}
			return ranks;
		}

		void OnMonsterArenaRank(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK request = new SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK(frame);
			SMESSAGE_RESULT_MONSTER_LEAGUE_RANK result = Blank<SMESSAGE_RESULT_MONSTER_LEAGUE_RANK>(Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK);
			result.rankList = Ranks(request.nStartRank, request.nEndRank, p => p.rankScore, p => p.rankScoreWeek);
			Console.WriteLine("[Game]     arena ranks {0}..{1}: {2}", request.nStartRank, request.nEndRank, result.rankList.Count);
			connection.Send(result.ToByte());
			if (data.account == null)
				return;
			// The "and me" of the ranking (MONSTER_ARENA_INDIVIDUAL_RANK_INFO and _WEEK_INFO, pushed): the account's
			// rank among the known players by its points and by the week's, and the top percent that rank is in.
			int total = data.players.Count + 1;
			SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO own = Blank<SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO>(Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO);
			own.nResult = 1;
			own.nRank = 1 + data.players.FindAll(p => p.rankScore > data.account.arenaPoint).Count;
			own.fPercent = 100f * own.nRank / total;
			connection.Send(own.ToByte());
			SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO week = Blank<SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO>(Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO);
			week.nResult = 1;
			week.nRank = 1 + data.players.FindAll(p => p.rankScoreWeek > data.account.arenaPointWeek).Count;
			week.fPercent = 100f * week.nRank / total;
			connection.Send(week.ToByte());
			Console.WriteLine("[Game]     own arena rank {0}, this week {1} (of {2})", own.nRank, week.nRank, total);
		}

		void OnInfiniteWarRank(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_INFINIT_WAR_RANK request = new SMESSAGE_REQUEST_INFINIT_WAR_RANK(frame);
			SMESSAGE_RESULT_INFINIT_WAR_RANK result = Blank<SMESSAGE_RESULT_INFINIT_WAR_RANK>(Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RANK);
			result.rankList = Ranks(request.nStartRank, request.nEndRank, p => p.infiniteWarScore, p => 0);
			Console.WriteLine("[Game]     infinite war ranks {0}..{1}: {2}", request.nStartRank, request.nEndRank, result.rankList.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The guilds ranked by their members' arena scores added up, highest first: the guild's id
		/// and name in the row. The client sends no range (its request's bounds are never set), so
		/// every guild is listed; the league shows the first 15.
		/// </summary>
		void OnGuildArenaRank(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST(frame);
			SMESSAGE_RESULT_GUILD_ARENA_RANK result = Blank<SMESSAGE_RESULT_GUILD_ARENA_RANK>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ARENA_RANK);
			foreach (Guild guild in data.guilds)
			{
				RANK_INFO_BASE info = new RANK_INFO_BASE();
				info.eidUser = guild.eid;
				info.aNickName = guild.name;
				foreach (GuildMemberRecord member in guild.members.FindAll(m => m.guildClass > (int)GUILD_CLASS.REQUEST))
				{
					Friend player = data.players.Find(p => p.eid == member.eid);
					info.nScore += player == null ? 0 : player.rankScore;
					info.nScoreWeek += player == null ? 0 : player.rankScoreWeek;
				}
				result.rankList.Add(info);
			}
			result.rankList.Sort((a, b) => b.nScoreWeek.CompareTo(a.nScoreWeek));
			Console.WriteLine("[Game]     guild arena ranks: {0}", result.rankList.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A ranker's profile. SMESSAGE_REQUEST_RANK_DETAILINFO has no reader: its game request
		/// head, then the user's id.
		/// </summary>
		void OnRankDetailInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			long userUID = BitConverter.ToInt64(frame, request.ToByte().Length);
			SMESSAGE_RESULT_RANK_DETAILINFO result = Blank<SMESSAGE_RESULT_RANK_DETAILINFO>(Definition.Protocol.CGNETMESSAGE_RESULT_RANK_DETAILINFO);
			Friend player = data.account == null ? null : FindPlayer(userUID);
			if (player == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			}
			else
			{
				AnswerTo(result, request, 1);
				result.rankInfo.infoBase.eidUser = player.eid;
				result.rankInfo.infoBase.aNickName = player.nickName;
				result.rankInfo.infoBase.nScore = player.rankScore;
				result.rankInfo.infoBase.nScoreWeek = player.rankScoreWeek;
				result.rankInfo.nCharacterType = player.classType;
				result.rankInfo.nCharacterLev = player.level;
				Console.WriteLine("[Game]     ranker '{0}'", player.nickName);
			}
			connection.Send(result.ToByte());
		}

		#endregion
	}
}
