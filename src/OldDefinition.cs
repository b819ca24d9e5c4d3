using UnityEngine;
using System.Collections.Generic;

public class OldDefinition
{
    /// <summary>
    /// Each RESULT code without an explicit value is its REQUEST code plus one, so both codes of a
    /// pair move together if the request value changes.
    /// </summary>
    public enum Protocol
    {
        // non connect protocol
        LOGOUT_REQUEST = 6657,						// logout request

        /// <summary>
        /// SERVER_MESSAGE_RESULT comes out as 6660, one past this value.
        /// </summary>
        SERVER_MESSAGE_REQUEST = 6659,				// Message From Server
        SERVER_MESSAGE_RESULT,				// Message From Server

        // update
        RELOAD_DATA_REQUEST = 513,				// data reload by file tags.
        RELOAD_DATA_RESULT,					// data reload by file tags.
        RELOAD_NOTICE_REQUEST,				// data reload by file tags.
        RELOAD_NOTICE_RESULT,				// data reload by file tags.

        /// <summary>
        /// NULL_REQUEST is 0x1200, that is 4608.
        /// </summary>
        NULL_REQUEST = 0x1200,				// null request


#region Login Protocol
        /// <summary>
        /// LOGIN_RESULT is 0x1116, which leaves 0x1117 free for VERSION_CHANGE without a collision.
        /// </summary>
        LOGIN_REQUEST = 0x1115,				// 로그인
        LOGIN_RESULT,

        VERSION_CHANGE = 0x1117,					// upgrade request.	
        #endregion


#region New User Message
        /// <summary>
        /// The new-user codes from 0x123E to 0x1242 are all given explicitly, so their order in the
        /// list does not affect their values.
        /// </summary>
        NEW_USER_LOGIN_RESULT = 0x123E,					// New User

        NEW_USER_INIT_NICK_NAME_REQUEST = 0x123F,		

        NEW_USER_INIT_NICK_NAME_RESULT = 0x1240,		// New User



        VALID_NICK_NAME_REQUEST = 0x1241,				

        VALID_NICK_NAME_RESULT = 0x1242,
        #endregion


#region Send Loading Info
        /// <summary>
        /// SEND_LOADING_INFO is sent alone and has no paired result code.
        /// </summary>
        SEND_LOADING_INFO = 0x116F,					// Loading Info Send
        #endregion


#region Change select character
        // change character to select in stage.
        CHANGE_SELECT_CHARACTER_REQUEST = 0x1273,		// Change character
        CHANGE_SELECT_CHARACTER_RESULT,				// Change character
        #endregion


#region Stage Clear
        // close stage
        STAGE_CLEAR_REQUEST = 0x1275,                   // stage clear .
        STAGE_CLEAR_RESULT,                             // stage clear .
        #endregion


#region Set Guardian Configuration
        GUADIAN_CONFIG_REQUEST = 0x127B,				// guadian config.
        GUADIAN_CONFIG_RESULT,				        // guadian config.
        #endregion


#region Change Nick Name
        CHANGE_NICKNAME_REQUEST = 0x127F,				// Nick Name 
        CHANGE_NICKNAME_RESULT,				        // Nick Name 
        #endregion


#region Alter equipment item protocol
        CHANGE_EQUIP_ITEM_REQUEST = 0x1281,			// Equip item
        CHANGE_EQUIP_ITEM_RESULT,			        // Equip item
        #endregion


#region buy item protocol
        // buy item
        BUY_EXIST_ITEM_REQUEST = 0x1283,
        BUY_EXIST_ITEM_RESULT,
        #endregion


#region buy new item protocol
        // buy new item
        BUY_NEW_ITEM_REQUEST = 0x1285,
        BUY_NEW_ITEM_RESULT,
        #endregion


#region Item Sell
        // sell item
        SELL_ITEM_REQUEST = 0x1287,
        SELL_ITEM_RESULT,
        #endregion


#region Item refine
        // refine
        ENCHANT_ITEM_REQUEST = 0x1289,			                    // refine
        ENCHANT_ITEM_RESULT,                                        // refine
        #endregion


#region Item use
        // use item.
        USE_ITEM_REQUEST = 0x128B,					// item use.
        USE_ITEM_RESULT,					// item use.
        #endregion


#region Guardian(Monster) Synthesis
        GUARDIAN_COMPOSE_REQUEST = 0x128D,				// Guardian(Monster) Synthesis
        GUARDIAN_COMPOSE_RESULT,				// Guardian(Monster) Synthesis
        /// <summary>
        /// GEMTOWER_GET_REQUEST restarts at 0x128F so the implicit guardian result code 0x128E
        /// stays inside its own pair.
        /// </summary>
        GEMTOWER_GET_REQUEST = 0x128F,					// GemTower
        GEMTOWER_GET_RESULT,					// GemTower
        #endregion


#region Buy Cach Item
        CASH_BUY_REQUEST = 0x1291,
        CASH_BUY_RESULT,
        #endregion

#region Recommendation
        REQUEST_JOIN_FRIEND_REQUEST = 0x1293,
        REQUEST_JOIN_FRIEND_RESULT,
        #endregion

#region Friends
        ADD_FRIEND_REQUEST = 0x1295,
        ADD_FRIEND_RESULT,
        #endregion


#region Friend Detail Info
        FRIEND_DETAIL_INFO_REQUEST = 0x1297,
        FRIEND_DETAIL_INFO_RESULT,
        #endregion

#region Send Mailbox
        /// <summary>
        /// The mail codes step by two from 0x1299 to 0x12A0, with each result code implied between
        /// the requests.
        /// </summary>
        MAIL_LIST_REQUEST_REQUEST = 0x1299,
        MAIL_LIST_REQUEST_RESULT,

        SEND_MAIL_REQUEST = 0x129B,					// Send Mailbox
        SEND_MAIL_RESULT,					// Send Mailbox

        DELETE_MAIL_REQUEST = 0x129D,					// Send Mailbox
        DELETE_MAIL_RESULT,					// Send Mailbox

        READ_MAIL_REQUEST = 0x129F,					// Send Mailbox
        READ_MAIL_RESULT,					// Send Mailbox
        #endregion

#region Stage entrance packet
        ENTER_STAGE_REQUEST = 0x12A1,					// 스테이지 진입
        ENTER_STAGE_RESULT,					// 스테이지 진입
        #endregion


#region Skill Enhancement Packet
        SKILL_UPGRADE_REQUEST = 0x12A7,					// Skill enhancement packet
        SKILL_UPGRADE_RESULT,					// Skill enhancement packet
        #endregion


#region Stage Surrender Packet
        STAGE_GIVEUP_REQUEST = 0x12AB,					// Stage Give Up
        STAGE_GIVEUP_RESULT,					// Stage Give Up
        #endregion


#region Buy Character Packet
        BUY_CHARACTER_REQUEST = 0x12B1,					// Buy Character
        BUY_CHARACTER_RESULT,					// Buy Character
        #endregion


#region PVP attack guardian
        SET_MATCH_ATTACK_GUARDIAN_REQUEST = 0x12B3,			// PVP attack guardian
        SET_MATCH_ATTACK_GUARDIAN_RESULT,					// PVP attack guardian
        #endregion


#region Packet Usage
        USE_CRYSTAL_REQUEST = 0x12B5,					// Packet Usage
        USE_CRYSTAL_RESULT,					// Packet Usage
        #endregion


#region PVP battle log
        BATTLE_LOG_LIST_REQUEST = 0x12B7,					// PVP battle log
        BATTLE_LOG_LIST_RESULT,					// PVP battle log
        #endregion


#region Revenge Match
        REVENGE_MATCH_PLAYER_REQUEST = 0X12BD,				// Revenge Match
        REVENGE_MATCH_PLAYER_RESULT,				// Revenge Match
        #endregion


#region Guardian Sale
        SELL_GUARDIAN_LIST_REQUEST = 0x12C1,				//  Guardian Sale
        SELL_GUARDIAN_LIST_RESULT,				//  Guardian Sale
        #endregion


#region Luck Box Extraction
        // luck box
        EXECUTE_LUCKBOX_REQUEST = 0x12C3,					// Luck Box Extraction
        EXECUTE_LUCKBOX_RESULT,				// Luck Box Extraction
        #endregion


#region Recommend List
        // recommend list.
        RECOMMEND_FRIEND_LIST_REQUEST = 0x12C5,			    // Recommend List
        RECOMMEND_FRIEND_LIST_RESULT,			    // Recommend List
        #endregion


#region Friend List
        // friend list.
        FRIEND_REQUEST_LIST_REQUEST = 0x12C7,					// Friend List
        FRIEND_REQUEST_LIST_RESULT,				            // Friend List
        #endregion


#region Search
        FIND_USER_INF0_REQUEST = 0x12CD,
        FIND_USER_INF0_RESULT,
        #endregion


#region Quest Completion
        QUEST_COMPLETE_REQUEST = 0x12CF,					// Quest Completion
        QUEST_COMPLETE_RESULT,					// Quest Completion
        #endregion


#region Main quest progress status.
        MAIN_QUEST_PROGRESS_REQUEST = 0x12D1,				// Main quest progress status
        MAIN_QUEST_PROGRESS_RESULT,				// Main quest progress status
        #endregion


#region Upgrade items to crystals
        ENCHANT_ITEM_BY_CRYSTAL_REQUEST = 0x12D3,			// Upgrade items to crystals
        ENCHANT_ITEM_BY_CRYSTAL_RESULT,			// Upgrade items to crystals
        #endregion


#region Inventory Expansion
        EXTEND_INVENTORY_REQUEST = 0x12D5,					// Inventory Expansion
        EXTEND_INVENTORY_RESULT,				// Inventory Expansion
        #endregion


#region Delete Friends
        DELETE_FRIEND_REQUEST = 0x12D7,
        DELETE_FRIEND_RESULT,
        #endregion


#region Daily Gift
        //Acquisition of daily gifts.
        MESSAGE_REQUEST_GIVE_DAILY_GIFT = 0x12D9,			// Daily Gift
        MESSAGE_RESULT_GIVE_DAILY_GIFT,			// Daily Gift
        #endregion


#region Friend addition support information
        FRIEND_ADDITORY_INFO_REQUEST = 0x12DD,
        FRIEND_ADDITORY_INFO_RESULT,
        #endregion


#region Force disconnect
        MESSAGE_REQUEST_FORCE_LOGOUT = 0x12E5,				// Force disconnect
        MESSAGE_RESULT_FORCE_LOGOUT,				// Force disconnect
        #endregion


#region Broadcast Chatting
        /// <summary>
        /// The chat result code is set explicitly to 0x11E8 and does not follow the request 0x12E7;
        /// it takes no value from its neighbour.
        /// </summary>
        BROADCAST_CHAT_ALL_PEER_REQUEST = 0x12E7,
        RECEIVE_CHAT_MESSAGE_RESULT = 0x11E8,
        #endregion


#region Delete the Advanced Account
        DELETE_ACCOUNT_REQUEST = 0x12E9,		// Delete the advanced account
        DELETE_ACCOUNT_RESULT,		// Delete the advanced account
        #endregion

#region Challenge an acquaintance
        /// <summary>
        /// This block holds two request/result pairs, 0x12ED/0x12EE and 0x12EF/0x12F0.
        /// </summary>
        MESSAGE_REQUEST_CHALLENGE_FRIEND = 0x12ED,					// Challenge an acquaintance
        MESSAGE_RESULT_CHALLENGE_FRIEND,					// Challenge an acquaintance								

        MESSAGE_REQUEST_CHALLENGE_FRIEND_RESULT = 0x12EF,					// Challenge an acquaintance
        MESSAGE_RESULT_CHALLENGE_FRIEND_RESULT,					// Challenge an acquaintance
        #endregion


#region Monster Evolution
        MESSAGE_REQUEST_EVOLUTION_GUARDIAN = 0x12F1,				// Monster Evolution	
        MESSAGE_RESULT_EVOLUTION_GUARDIAN,				// Monster Evolution  
        #endregion


#region Mainstage Selection
        MESSAGE_REQUEST_SELECT_CASH_STAGE_REWARD_BOX = 0x12F3, // Mainstage Selection
        MESSAGE_RESULT_SELECT_CASH_STAGE_REWARD_BOX, // Mainstage Selection
        #endregion


#region 
        MESSAGE_REQUEST_REGISTER_COUPON = 0x12F7,
        MESSAGE_RESULT_REGISTER_COUPON,
        #endregion


#region A list of people I recommend
        MESSAGE_REQUEST_WHO_DID_I_RECOMMEND = 0x12F9,	// A list of people I recommend
        MESSAGE_RESULT_WHO_DID_I_RECOMMEND,				// A list of people I recommend
        #endregion


#region Matching/ Recommendation 
        MESSAGE_REQUEST_MY_RANKING = 0x12FB,			// Matching/ Recommendation
        MESSAGE_RESULT_MY_RANKING,						// Matching/ Recommend.
        #endregion


#region Recommended Code Registration
        MESSAGE_REQUEST_REGISTER_RECOMMENDER = 0x12FD,	// Recommender Code Registration
        MESSAGE_RESULT_REGISTER_RECOMMENDER,			//Recommender Code Registration
        #endregion


#region Applying chatting channels
        CHANGE_CHAT_ROOM_REQUEST = 0x1301,              // Applying chatting channels
        CHANGE_CHAT_ROOM_RESULT,              // Applying chatting channels
        #endregion


#region
        /// <summary>
        /// With no explicit value, the attached-item result code is 0x1304.
        /// </summary>
        MESSAGE_REQUEST_RECEIVE_ATTACHED_ITEM_IN_MAIL = 0x1303,
        MESSAGE_RESULT_RECEIVE_ATTACHED_ITEM_IN_MAIL,

        // New Infinite War.
        MESSAGE_REQUEST_INFINITE_WAR_BEGIN = 0x1305,
        MESSAGE_RESULT_INFINITE_WAR_BEGIN,

        MESSAGE_REQUEST_INFINITE_WAR_RESULT = 0x1307,
        MESSAGE_RESULT_INFINITE_WAR_RESULT,

        MESSAGE_REQUEST_INFINITE_WAR_RANK = 0x1309,	
        MESSAGE_RESULT_INFINITE_WAR_RANK,

        // New - Monster Arena.
        MESSAGE_REQUEST_MONSTER_ARENA_RANK = 0x130B,
        MESSAGE_RESULT_MONSTER_ARENA_RANK,

        /// <summary>
        /// The two daily quest members follow the reward pair implicitly, giving 0x1313 and 0x1314,
        /// which ends just before 0x1315.
        /// </summary>
        MESSAGE_REQUEST_REQUEST_INFINITE_WAR_REWARD = 0x1311,
        MESSAGE_RESULT_REQUEST_INFINITE_WAR_REWARD,
        /// <summary>
        /// Moving or inserting a member above this one changes this value and any codes that count
        /// on from it.
        /// </summary>
        MESSAGE_REQUEST_DAILY_QUEST_PROGRESS,
        MESSAGE_RESULT_DAILY_QUEST_PROGRESS,

        MESSAGE_REQUEST_MONSTER_ARENA_FIND_OPPONENT = 0x1315,
        MESSAGE_RESULT_MONSTER_ARENA_FIND_OPPONENT,

        MESSAGE_REQUEST_MONSTER_ARENA_START = 0x1317,
        MESSAGE_RESULT_MONSTER_ARENA_START,

        MESSAGE_REQUEST_MONSTER_ARENA_RESULT = 0x1319,
        MESSAGE_RESULT_MONSTER_ARENA_RESULT,

        MESSAGE_REQUEST_MONSTER_ARENA_DETAIL_LOG = 0x131B,
        MESSAGE_RESULT_MONSTER_ARENA_DETAIL_LOG,
        #endregion


#region ACCOUNT TRANSFER
        /// <summary>
        /// The account transfer codes run in pairs from 0x131D to 0x1322.
        /// </summary>
        MESSAGE_REQUEST_SET_ACCOUNT_TRANSFER_CODE = 0x131D,
        MESSAGE_RESULT_SET_ACCOUNT_TRANSFER_CODE,
        
        MESSAGE_REQUEST_IS_VAILD_ACCOUNT_TRANSFER = 0x131F,
        MESSAGE_RESULT_IS_VAILD_ACCOUNT_TRANSFER,
        
        MESSAGE_REQUEST_EXCUTE_ACCOUNT_TRANSFER = 0x1321,
        MESSAGE_RESULT_EXCUTE_ACCOUNT_TRANSFER,
        #endregion

        /// <summary>
        /// The group-visible result code is 0x1324.
        /// </summary>
        MESSAGE_REQUEST_GROUP_IS_CURRENTLY_VISIBLE = 0x1323,
        MESSAGE_RESULT_GROUP_IS_CURRENTLY_VISIBLE,
    }


    // 한 캐릭터 내의 PART 규칙
    public const int CODE_TYPE_HEAD_0 = 0x00000000;
    /// <summary>
    /// HEAD codes use bits 12 and 13, so there are four values from 0x0000 to 0x3000. They can be
    /// combined with a TALE code using OR; for example HEAD_2 | TALE_5 gives 0x2500.
    /// </summary>
    public const int CODE_TYPE_HEAD_1 = 0x00001000;
    public const int CODE_TYPE_HEAD_2 = 0x00002000;
    public const int CODE_TYPE_HEAD_3 = 0x00003000;

    /// <summary>
    /// TALE codes use bits 8 to 11, so there are sixteen values. HEAD_0 and TALE_0 are both zero
    /// and add nothing when combined.
    /// </summary>
    public const int CODE_TYPE_TALE_0 = 0x00000000;
    public const int CODE_TYPE_TALE_1 = 0x00000100;
    public const int CODE_TYPE_TALE_2 = 0x00000200;
    public const int CODE_TYPE_TALE_3 = 0x00000300;
    public const int CODE_TYPE_TALE_4 = 0x00000400;
    public const int CODE_TYPE_TALE_5 = 0x00000500;
    public const int CODE_TYPE_TALE_6 = 0x00000600;
    public const int CODE_TYPE_TALE_7 = 0x00000700;

    public const int CODE_TYPE_TALE_8 = 0x00000800;
    public const int CODE_TYPE_TALE_9 = 0x00000900;
    /// <summary>
    /// The decimal names 10 to 15 and the hex names A to F are aliases that hold equal values, so
    /// either name can be used.
    /// </summary>
    public const int CODE_TYPE_TALE_10 = 0x00000A00;
    public const int CODE_TYPE_TALE_A = 0x00000A00;
    public const int CODE_TYPE_TALE_11 = 0x00000B00;
    public const int CODE_TYPE_TALE_B = 0x00000B00;
    public const int CODE_TYPE_TALE_12 = 0x00000C00;
    public const int CODE_TYPE_TALE_C = 0x00000C00;
    public const int CODE_TYPE_TALE_13 = 0x00000D00;
    public const int CODE_TYPE_TALE_D = 0x00000D00;
    public const int CODE_TYPE_TALE_14 = 0x00000E00;
    public const int CODE_TYPE_TALE_E = 0x00000E00;
    public const int CODE_TYPE_TALE_15 = 0x00000F00;
    public const int CODE_TYPE_TALE_F = 0x00000F00;
}
