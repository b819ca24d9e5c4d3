/*
 * Holds the client-side guild war state: the schedule phase, the player's attacker deck, cached
 * defender and mercenary assignments, the matched enemy and the card the enemy plays. Defender and
 * mercenary data are fetched from the server on first need into GHGlobal's user info and reused
 * after that, while the attacker deck lives in guardianUID and _OurGuardianInfos and is saved to
 * PlayerPrefs. During a battle PlayCard applies _enemyCurrentCard to the fighters in
 * MatchModeManager, and GuildWarAttackResultUpdateSend_Server turns the survivors, minus any card
 * penalty, into the count sent to the server. CheckOverLapGuardianFromGuildWar tells which other
 * deck already uses a guardian.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;
using static Definition;
using static Server.MsgStruct;
using System;

public class GuildWarManager
{
    /// <summary>
    /// Size of the attacker deck: the length of guardianUID and the number of saved PlayerPrefs
    /// slots; it matches the literal 5 used as the upper clamp of the reported win count.
    /// </summary>
    public const int guardianCountValue = 5;        // 길드전 전체 보유 가능 갯수

    public delegate void Action();
    public enum GuildWar_Schedule_State
    {
        GuildWar_Schedule_State_NONE                = -1,
        GuildWar_Schedule_State_DAYOFF              = 0,
        GuildWar_Schedule_State_ATTEND              = 1,                    // 길드전에 참가가 가능한 상태
        GuildWar_Schedule_State_MATCHING            = 2,                    // 적 길드와 매칭이 되어있는 상태
        GuildWar_Schedule_State_BATTLE_READY        = 3,                    // 길드전 배틀이 준비된 상태
        GuildWar_Schedule_State_BATTLE_INFO_UPDATE  = 4,                    // 양 길드의 가디언 아이디를 모르는 상태 (자신의 길드전 시 얻을 수 있다.)
        GuildWar_Schedule_State_BATTLE              = 5,                    // 길드전 배틀이 시작된 상태
        GuildWar_Schedule_State_RESULT_UPDATE       = 6,
    }

    public enum GuildWarGuardianType
    {
        None            = 0,
        GuildWar_Defender,          // 방어덱 타입
        GuildWar_Attacker,         // 공격덱 타입
        GuildWar_Mercenary,         // 길드전 용병
        GuildWar_BanList,           // 밴 리스트

    }

    public string           _enemyGuildName;

    public GUILDWAR_GUILDINFO _ourGuildWarMatchInfo = null;
    public GUILDWAR_GUILDINFO _enemyGuildWarMatchInfo = null;

    public List<GUILDWAR_GUARDIAN> _OurGuardianInfos = new List<GUILDWAR_GUARDIAN>(guardianCountValue);          // 현재 배치중인 덱상의 가디언들 (정보 리스트)
    public List<GUILDWAR_GUARDIAN> _EnemyGuardianInfos = new List<GUILDWAR_GUARDIAN>(guardianCountValue);        // 상대 가디언

    public Server.MsgStruct.SMESSAGE_RESULT_GUILD_INFO _enemyGuildInfo = null;              // 상대팀 길드 멤버 정보
    public List<GUILD_MEMBER_INFO> _enemyGuildMemberInfoList = null;                        // 상대 가디언 숫자 + 용병 정보 정보
    public SYSTEMTIME nextSchedulTime;                                                   // 다음 스케쥴 시간

    public GUILD_MEMBER_INFO _enemyInfo = null;                          // 상대 길드전 매칭시 상대방의 정보를 Save
    public GlobalData.GuildWarCardAttribute _enemyCurrentCard = null;    // 상대 길드전 카드


    public GuildWarManager.GuildWarTacticsMode tacticsMode = GuildWarTacticsMode.Defender; // 전술창 메뉴 상태값

    public bool isFinish = false;

    public enum GuildWarTacticsMode
    {
        Defender,                   // 길드전 방어 수호신 입장
        Card,                       // 길드전 카드 입장
        BanList,                    // 길드전 밴리스트 입자
        Camp_OtherMercenary,        // 캠프 (길드원 용병의 설정) 입장
        Camp_MyMercenary,           // 캠프 (내 계정의 역할군 길드 용병의 설정) 입자
    }

    /// <summary>
    /// Attacker deck by slot, with 0 marking an empty slot; SetGuildWarAttackerGuardianData and
    /// GetGuildWarAttackerGuardianData keep it in step with _OurGuardianInfos.
    /// </summary>
    public long[] guardianUID = new long[guardianCountValue];
    public GuildWar_Schedule_State guildwarScheduleState = GuildWar_Schedule_State.GuildWar_Schedule_State_NONE;

    private GuildWarManager() { }

    /// <summary>
    /// Single shared instance; the private constructor keeps all guild war state in this one
    /// object.
    /// </summary>
    public static readonly GuildWarManager instance = new GuildWarManager();

    /// <summary>
    /// Fetches each member's defender guardians for the user's guild: a non-empty cached map or a
    /// user with no guild skips the request, and the callback runs either at once or after the
    /// response has been stored.
    /// </summary>
    public void RequestGetGuildWarDefenderFromServer(Action cbFunction = null)
    {
        // 가디언 정보를 받아온다.
        if (GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.Count >= 1 || GuildManager.instance.UserGuildInfo.eidGuild <= 0)
        {
            if (cbFunction != null)
            {
                cbFunction();
            }
            return;
        }

        SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN _request = new SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN();

        _request.eidGuild = GuildManager.instance.UserGuildInfo.eidGuild;
        _request.eidUser = 0;

        ServerMessage.instance.SendToServer(_request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_DEFENCE_GUARDIAN, delegate (byte[] rByte)
        {
            SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN _response = new SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN(rByte);

            foreach (var memberGuardians in _response.vDefenceGuardian.Values)
            {
                var currentList = memberGuardians;

                // Drops repeated guardian eids within each member's list, keeping the first: eids
                // 7, 9, 7 become 7, 9. Decrementing i after a removal re-checks the element that
                // shifted into that index.
                List<long> eidList = new List<long>();

                for(int i=0; i < currentList.Count; i++)
                {
                    if(eidList.Contains(currentList[i].eid))
                    {
                        currentList.Remove(currentList[i]);
                        i--;
                    }
                    else
                    {
                        eidList.Add(currentList[i].eid);
                    }
                }
            }
            // The whole response map replaces the cache, so members missing from the response are
            // no longer known locally.
            GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap = _response.vDefenceGuardian;

            if (cbFunction != null)
            {
                cbFunction();
            }

        }, true, true);
    }

    /// <summary>
    /// Reads the guild war camp list to learn this user's registered mercenary, the same request
    /// GuildWindow and GuildWarCamp use. Skipped when it is already known or the user has no guild;
    /// the callback still runs either way.
    /// </summary>
    public void RequestGetGuildWarMercenaryFromServer(Action cbFunction = null)
    {
        if (GHGlobal.instance.userInfo.myGuildWarMercenary != 0 || GuildManager.instance.UserGuildInfo.eidGuild <= 0)
        {
            if (cbFunction != null)
            {
                cbFunction();
            }
            return;
        }

        ServerMessage.instance.GuildWarSetCampGuardian(GuildManager.instance.UserGuildInfo.eidGuild, 0, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN, delegate (byte[] rByte)
        {
            SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN _response = new SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN(rByte);

            // When the user has no camp entry the mercenary stays 0, so the next call asks the
            // server again.
            if (_response.m_GuildWarCampList.ContainsKey(GHGlobal.instance.userInfo.userUID))
            {
                GHGlobal.instance.userInfo.myGuildWarMercenary = _response.m_GuildWarCampList[GHGlobal.instance.userInfo.userUID].eid;
            }

            if (cbFunction != null)
            {
                cbFunction();
            }
        });
    }

    /// <summary>
    /// Looks only in the current user's own defender list, not in other members' lists.
    /// </summary>
    public bool IsHaveBaseGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return false;
        }
        if (null == GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap)
        {
            return false;
        }

        if (!GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
        {
            return false;
        }

        foreach (GUILDWAR_GUARDIAN _info in GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID])
        {
            if (_info.eid == _guardianUID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the in-memory attacker deck only; the PlayerPrefs slots keep their values until
    /// SaveGuildWarAttackerGuardianData runs.
    /// </summary>
    public void ClearSaveData()
    {
        _OurGuardianInfos.Clear();

        for (int i = 0; i < guardianUID.Length; i++)
        {
            guardianUID[i] = 0;
        }
    }

    /// <summary>
    /// Places a guardian in slot _index. The index must be below guardianCountValue and the uid
    /// must exist in guardianInfoMap, as its info is read without a null check. When the list is
    /// shorter than the index the entry is appended instead, so with one entry and index 3 it lands
    /// at list position 1 while guardianUID[3] holds the uid and deployIndex stays 3.
    /// </summary>
    public void SetGuildWarAttackerGuardianData(long _guardianUID, int _index)
    {
        GuardianInfo matchGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(_guardianUID);

        int _nIndex = _index;

        GUILDWAR_GUARDIAN _guardianinfo = GetGUILDWAR_GUARDIANFromGuardianInfo(matchGuardianInfo, _nIndex);
        _guardianinfo.eidUser = GHGlobal.instance.userInfo.userUID;

        if (_OurGuardianInfos.Count > _nIndex)
        {
            _OurGuardianInfos[_nIndex] = _guardianinfo;
        }
        else
        {
           _OurGuardianInfos.Add(_guardianinfo);
        }
        guardianUID[_nIndex] = _guardianUID;
    }

    /// <summary>
    /// Writes the five slots to PlayerPrefs as ints under keys numbered 01 to 05 for array slots 0
    /// to 4; GetGuildWarAttackerGuardianData reads the same keys.
    /// </summary>
    public void SaveGuildWarAttackerGuardianData()
    {
        int _guardianUID00 = (int)guardianUID[0];
        int _guardianUID01 = (int)guardianUID[1];
        int _guardianUID02 = (int)guardianUID[2];
        int _guardianUID03 = (int)guardianUID[3];
        int _guardianUID04 = (int)guardianUID[4];
        PlayerPrefs.SetInt("GuildWarAttackerGuardian01UID", _guardianUID00);
        PlayerPrefs.SetInt("GuildWarAttackerGuardian02UID", _guardianUID01);
        PlayerPrefs.SetInt("GuildWarAttackerGuardian03UID", _guardianUID02);
        PlayerPrefs.SetInt("GuildWarAttackerGuardian04UID", _guardianUID03);
        PlayerPrefs.SetInt("GuildWarAttackerGuardian05UID", _guardianUID04);
    }

    /// <summary>
    /// Restores the deck from PlayerPrefs and rebuilds _OurGuardianInfos in slot order. A slot
    /// whose guardian is no longer in guardianInfoMap, or whose entry Contains reports as already
    /// listed, is zeroed in guardianUID; the list has no gaps, so list positions can differ from
    /// slots while each entry's deployIndex keeps its slot.
    /// </summary>
    public void GetGuildWarAttackerGuardianData()
    {
        guardianUID[0] = PlayerPrefs.GetInt("GuildWarAttackerGuardian01UID", 0);
        guardianUID[1] = PlayerPrefs.GetInt("GuildWarAttackerGuardian02UID", 0);
        guardianUID[2] = PlayerPrefs.GetInt("GuildWarAttackerGuardian03UID", 0);
        guardianUID[3] = PlayerPrefs.GetInt("GuildWarAttackerGuardian04UID", 0);
        guardianUID[4] = PlayerPrefs.GetInt("GuildWarAttackerGuardian05UID", 0);
        _OurGuardianInfos.Clear();
        for (int i = 0; i < guardianCountValue; i++)
		{
            if (guardianUID[i] != 0)
			{
                GUILDWAR_GUARDIAN _info = new GUILDWAR_GUARDIAN();
				GuardianInfo _guardian = GHGlobal.instance.guardianInfoMap.GetByUID(guardianUID[i]);
				if (_guardian != null)
				{
                    _info = GetGUILDWAR_GUARDIANFromGuardianInfo(_guardian, i);
                    _info.eidUser = GHGlobal.instance.userInfo.userUID;

                    if (!_OurGuardianInfos.Contains(_info))
                    {
                        _OurGuardianInfos.Add(_info);
                    }
                    else 
                    {
                        guardianUID[i] = 0;
                    }
				}
                else
				{
                    guardianUID[i] = 0;
				}
			}
		}
    }

    /// <summary>
    /// Copies the deck-relevant stats of a local guardian into the network struct; _info must not
    /// be null, and eidUser is left for the caller to set.
    /// </summary>
    public GUILDWAR_GUARDIAN GetGUILDWAR_GUARDIANFromGuardianInfo(GuardianInfo _info, int _index)
    {
        GUILDWAR_GUARDIAN _guardianInfo = new GUILDWAR_GUARDIAN();

        _guardianInfo.eid = _info.itemUID;
        _guardianInfo.cid = _info.guardianID;
        _guardianInfo.nLev = (int)_info.lev;
        _guardianInfo.nSkillLev = _info.skillLev;
        _guardianInfo.nAwakeLev = _info.awakeLev;
        _guardianInfo.nEquipRuneID1 = _info.RuneCid1;
        _guardianInfo.nEquipRuneID2 = _info.RuneCid2;
        _guardianInfo.nEquipRuneID3 = _info.RuneCid3;
        _guardianInfo.nEquipRuneID4 = _info.RuneCid4;
        _guardianInfo.nEquipRuneLev1 = _info.RuneLevel1;
        _guardianInfo.nEquipRuneLev2 = _info.RuneLevel2;
        _guardianInfo.nEquipRuneLev3 = _info.RuneLevel3;
        _guardianInfo.nEquipRuneLev4 = _info.RuneLevel4;
        _guardianInfo.deployIndex = _index;
        return _guardianInfo;
    }

    /// <summary>
    /// Linear search by CardID; returns null when no attribute has the id.
    /// </summary>
    public GlobalData.GuildWarCardAttribute GetGuildWarCardAttributeFromID(int _terms)
    {
        for (int i = 0; i < GlobalData.instance.guildWarCardAttributes.Length; i++)
        {
            if (GlobalData.instance.guildWarCardAttributes[i].CardID == _terms)
            {
                GlobalData.GuildWarCardAttribute _attribute = GlobalData.instance.guildWarCardAttributes[i];
                return _attribute;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns which other deck already holds guardian _eid, or None. The decks checked depend on
    /// _type: Defender checks the mercenary only, Attacker checks the defender list and the
    /// mercenary, Mercenary checks the defender list only, and any other type checks nothing.
    /// Checks run in the order defender, attacker, mercenary, so a guardian found both in the
    /// defender list and as mercenary is reported as Mercenary.
    /// </summary>
    public GuildWarManager.GuildWarGuardianType CheckOverLapGuardianFromGuildWar(GuildWarManager.GuildWarGuardianType _type, long _eid)
    {
        GuildWarManager.GuildWarGuardianType _otherGuardianType = GuildWarGuardianType.None;

        bool _defenderCheck = false;
        bool _attackerCheck = false;
        bool _mercenaryCheck = false;

        switch (_type)
        {
            case GuildWarGuardianType.GuildWar_Defender:
                _defenderCheck = false;
                _attackerCheck = false;
                _mercenaryCheck = true;
                break;
            case GuildWarGuardianType.GuildWar_Attacker:
                _defenderCheck = true;
                _attackerCheck = false;
                _mercenaryCheck = true;
                break;
            case GuildWarGuardianType.GuildWar_Mercenary:
                _defenderCheck = true;
                _attackerCheck = false;
                _mercenaryCheck = false;
                break;
        }

        // Needs the cached defender map; a user with no entry of their own counts as no overlap.
        if(_defenderCheck && GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
        {
            List<GUILDWAR_GUARDIAN> _guardianList = GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID];

            for (int i = 0; i < _guardianList.Count; i++)
            {
                if (_guardianList[i].eid == _eid)
                {
                    _otherGuardianType = GuildWarGuardianType.GuildWar_Defender;
                }
            }
        }

        if (_attackerCheck)
        {
            List<GUILDWAR_GUARDIAN> _guardianList = instance._OurGuardianInfos;

            for (int i = 0; i < _guardianList.Count; i++)
            {
                if (_guardianList[i].eid == _eid)
                {
                    _otherGuardianType = GuildWarGuardianType.GuildWar_Attacker;
                }
            }
        }

        if (_mercenaryCheck)
        {
            if (GHGlobal.instance.userInfo.myGuildWarMercenary == _eid)
            {
                _otherGuardianType = GuildWarGuardianType.GuildWar_Mercenary;
            }
        }

        return _otherGuardianType;
    }

    /// <summary>
    /// Applies the enemy's card during battle. Affect types in the first group act on each chosen
    /// fighter through PlayCardAffect; the rest are handled as global effects, and affect types
    /// named in neither group take that global path too.
    /// </summary>
    public void PlayCard()
    {
        if (_enemyCurrentCard == null)
        {
            return;
        }

        bool isApplyTarget = false;

        switch(_enemyCurrentCard.CardAffectType)
        {
            case GuildWarCard.CardAffectType.FixedDamage :
            case GuildWarCard.CardAffectType.Invincible :
            case GuildWarCard.CardAffectType.StartCoolTime :
            case GuildWarCard.CardAffectType.Change3Elemental :
            case GuildWarCard.CardAffectType.Change2Elemental :
                isApplyTarget = true;
                break;

            // Of these, only DecreasePlayTime acts in this method; DecreasePoint is applied to the
            // count in GuildWarAttackResultUpdateSend_Server, and Tower and Summon do nothing
            // here.
            case GuildWarCard.CardAffectType.Tower :    
            case GuildWarCard.CardAffectType.Summon :   
            case GuildWarCard.CardAffectType.DecreasePoint :    
            case GuildWarCard.CardAffectType.DecreasePlayTime :    
                isApplyTarget = false;
                break;
        }

        if(isApplyTarget)
        {
            List<MonsterFSM> _currentTarget = new List<MonsterFSM>();

            // AllyAll collects enemyGuardians and EnemyAll collects myGuardians, the reverse of
            // the list names; any other target value leaves the list empty, so nothing is applied.
            switch(_enemyCurrentCard.CardApplyTarget)
            {
                case GuildWarCard.CardApplyTarget.All :
                    for (int i = 0; i < MatchModeManager.instance.myGuardians.Count; i++)
                    {
                        if (MatchModeManager.instance.myGuardians[i] == null)
                        {
                            continue;
                        }
                        _currentTarget.Add(MatchModeManager.instance.myGuardians[i]);
                    }

                    for (int i = 0; i < MatchModeManager.instance.enemyGuardians.Count; i++)
                    {
                        if (MatchModeManager.instance.enemyGuardians[i] == null)
                        {
                            continue;
                        }
                        _currentTarget.Add(MatchModeManager.instance.enemyGuardians[i]);
                    }
                    break;

                case GuildWarCard.CardApplyTarget.AllyAll :
                    for (int i = 0; i < MatchModeManager.instance.enemyGuardians.Count; i++)
                    {
                        if (MatchModeManager.instance.enemyGuardians[i] == null)
                        {
                            continue;
                        }
                        _currentTarget.Add(MatchModeManager.instance.enemyGuardians[i]);
                    }
                    break;

                case GuildWarCard.CardApplyTarget.EnemyAll :
                    for (int i = 0; i < MatchModeManager.instance.myGuardians.Count; i++)
                    {
                        if (MatchModeManager.instance.myGuardians[i] == null)
                        {
                            continue;
                        }
                        _currentTarget.Add(MatchModeManager.instance.myGuardians[i]);
                    }
                    break;
            }

            for (int i = 0; i < _currentTarget.Count; i++)
            {
                _currentTarget[i].PlayCardAffect(_enemyCurrentCard);
            }
        }
        else
        {
            switch(_enemyCurrentCard.CardAffectType)
            {
                case GuildWarCard.CardAffectType.DecreasePlayTime :
                    // Shortens the shown battle time by the card's Value1, truncated to int.
                    MatchModeManager.instance.DecreaseShowMaxPlayTime(GetCardAffectValue(GuildWarCard.CardAffectType.DecreasePlayTime, 1));
                    break;
            }
        }
    }

    /// <summary>
    /// Sends the attack result once per battle, guarded by isFinish. The count is the number of own
    /// fighters still alive, minus the card's Value1 when the enemy card is DecreasePoint, clamped
    /// to 0..5, and 0 on any loss: 4 survivors with a penalty of 2 give 2, and 1 survivor with a
    /// penalty of 3 gives 0.
    /// </summary>
    public void GuildWarAttackResultUpdateSend_Server(bool result)
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;

        int _finalWinGuardianCount = 0;
        int _currentWinGuardianCount = 0;

        for (int i = 0; i < MatchModeManager.instance.myGuardians.Count; i++)
        {
            if (MatchModeManager.instance.myGuardians[i] == null)
            {
                continue;
            }

            if (MatchModeManager.instance.myGuardians[i].HitPoint > 0)
            {
                _currentWinGuardianCount++;
            }
        }

        _finalWinGuardianCount = _currentWinGuardianCount;

        if (_enemyCurrentCard != null)      // 카드를 사용했다면
        {
            // GetCardAffectValue returns 0 unless the card's type is DecreasePoint, so other cards
            // leave the count unchanged.
            _finalWinGuardianCount -= GetCardAffectValue(GuildWarCard.CardAffectType.DecreasePoint, 1);
        }

        if (_finalWinGuardianCount < 0)
        {
            _finalWinGuardianCount = 0;
        }

        if (_finalWinGuardianCount > 5)
        {
            _finalWinGuardianCount = 5;
        }

        if (!result)
        {
            _finalWinGuardianCount = 0;
        }

        ServerMessage.instance.GuildWarResultAttack(_finalWinGuardianCount, Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK,
            delegate (byte[] datas)
            {
                SMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK response = new SMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK(datas);
                // The result UI is given the server's nGetScore, not the count that was sent.
                GuildWarMatchResultUI.instance.Init(response.nGetScore);
            });
    }

    /// <summary>
    /// Reads Value1, Value2 or Value3 of the enemy card, truncated to int, only when its type
    /// equals _type; a different type, no card, or a _wantValue outside 1 to 3 gives 0.
    /// </summary>
    public int GetCardAffectValue(GuildWarCard.CardAffectType _type, int _wantValue)
    {
        if (_enemyCurrentCard == null)
        {
            return 0;
        }

        int _currentValue = 0;

        if (_enemyCurrentCard.CardAffectType == _type)
        {
            switch(_wantValue)
            {
                case 1 :
                    _currentValue = (int)_enemyCurrentCard.Value1;
                    break;
                case 2:
                    _currentValue = (int)_enemyCurrentCard.Value2;
                    break;
                case 3:
                    _currentValue = (int)_enemyCurrentCard.Value3;
                    break;
            }
        }
        return _currentValue;
    }
}
