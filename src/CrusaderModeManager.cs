/*
 * Keeps the client-side state of crusade mode: the player's guardian pool fetched from the server,
 * the guardians picked for battle, the enemy lineup, and the daily reset time.
 * CrusadeFormationInit fills the pool once and then rebuilds the battle lineup from PlayerPrefs
 * slots; each later add or remove on the lineup writes those slots back. After a battle,
 * CrusaderResultUpdateSend_Server turns the fighters in MatchModeManager into percentage hit
 * points, stores them on the pool entries, sends them, and opens the result screen with any
 * rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Client;
using static Definition;
using static Server.MsgStruct;

public class CrusaderModeManager
{
    /// <summary>
    /// Used only as the initial capacity of the pool list; it does not cap how many entries the
    /// server response adds.
    /// </summary>
    public const int baseGuardianFullValue = 20;
    /// <summary>
    /// Number of battle slots saved to and restored from PlayerPrefs (keys CrusaderBattleBaseUID0
    /// to CrusaderBattleBaseUID4); lineup entries past this count stay in memory but are never
    /// saved.
    /// </summary>
    public const int baseGuardianUsedValue = 5;
    public const int enemyGuardianValue = 5;

    public delegate void Action();
    private CrusaderModeManager() { }

    /// <summary>
    /// Single shared instance; the private constructor keeps all crusade state in this one object.
    /// </summary>
    public static readonly CrusaderModeManager instance = new CrusaderModeManager();

    public int _Status;     // (0) : 초기화상태		, (1) : 도전가능중	, (2) : 클리어			, (3) : Hard모드
    public int _nRound;     // 서버로부터 받은 번호중에 아직 전투중인 인덱스가 무엇인지? ( 0 : 기본 5명끝 , 줄리아 전에 만나는 1 : 포커스 끝, 줄리아 1RD ~ 3RD 구간을 해당 )
    public int _nHPRecoveryCount;       // 회복 실시한 횟수
    public int _nStartCount;            // 전투 시작한 횟수
    public string _EnemyName;           // 상대의 이름

    public int _tryCount;         // 재도전 ID 티켓

    /// <summary>
    /// Pool of the player's crusade guardians; it stays null until the first formation response
    /// arrives, and CrusadeFormationInit uses that null to decide whether to ask the server.
    /// </summary>
    public List<CRUSADE_GUARDIAN> _GuardianBaseInfos;
    /// <summary>
    /// Battle lineup; when filled by GetCrusaderBattleGuardianData it holds the same objects as the
    /// pool, so hp written to a pool entry is seen here too.
    /// </summary>
    public List<CRUSADE_GUARDIAN> _GuardianBattleInfos = new List<CRUSADE_GUARDIAN>(baseGuardianUsedValue);
    public List<CRUSADE_GUARDIAN> _GuardianEnemyInfos = new List<CRUSADE_GUARDIAN>(baseGuardianUsedValue);

    /// <summary>
    /// Runs the callback at once when the pool is already loaded; otherwise it sends one formation
    /// request and runs the callback only after the response has built the pool and restored the
    /// lineup, so follow-up work must go in the callback.
    /// </summary>
    public void CrusadeFormationInit(Action cbFunction = null)
    {
        if (_GuardianBaseInfos != null)
        {
            if (cbFunction != null)
            {
                cbFunction();
            }
            return;
        }
        SMESSAGE_REQUEST_CRUSADE_FORMATION _request = new SMESSAGE_REQUEST_CRUSADE_FORMATION();
        ServerMessage.instance.SendToServer(_request, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_FORMATION, delegate (byte[] rByte) 
        {
            SMESSAGE_RESULT_CRUSADE_FORMATION _formation = new SMESSAGE_RESULT_CRUSADE_FORMATION(rByte);
            _GuardianBaseInfos = new List<CRUSADE_GUARDIAN>(CrusaderModeManager.baseGuardianFullValue);
            for (int i = 0; i < _formation.crusadeGuardian.Count; i++)
            {
                // Entries whose uid is not in the local guardianInfoMap are dropped, but the
                // deploy index passed below is still the response position i, so dropping entry 1
                // leaves pool entries with indexes 0, 2, 3.
                GuardianInfo _info = GHGlobal.instance.guardianInfoMap.GetByUID(_formation.crusadeGuardian[i].eid);
                if (_info == null)
                {
                    continue;
                }
                _formation.crusadeGuardian[i].SetGuardianInfo(_info, 0, i, _formation.crusadeGuardian[i].hp);
                _GuardianBaseInfos.Add(_formation.crusadeGuardian[i]);
            }
            // Must follow the pool build, since the lineup restore looks up each saved uid in the
            // pool.
            GetCrusaderBattleGuardianData();
            if (cbFunction != null)
            {
                cbFunction();
            }
        }, true, true);
    }

    /// <summary>
    /// Unlike GetBaseGuardian, this tolerates a pool that is not yet loaded and answers false.
    /// </summary>
    public bool IsHaveBaseGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return false;
        }
        if (null == _GuardianBaseInfos)
        {
            return false;
        }
        for (int i = 0; i < _GuardianBaseInfos.Count; i++)
        {
            if (_GuardianBaseInfos[i].eid == _guardianUID)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsHaveBattleGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return false;
        }
        for (int i = 0; i < _GuardianBattleInfos.Count; i++)
        {
            if (_GuardianBattleInfos[i].eid == _guardianUID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Expects the pool to be loaded; uids of zero or below return null without searching.
    /// </summary>
    public CRUSADE_GUARDIAN GetBaseGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return null;
        }
        for (int i = 0; i < _GuardianBaseInfos.Count; i++)
        {
            if (_GuardianBaseInfos[i].eid == _guardianUID)
            {
                return _GuardianBaseInfos[i];
            }
        }
        return null;
    }

    public CRUSADE_GUARDIAN GetBattleGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return null;
        }
        for (int i = 0; i < _GuardianBattleInfos.Count; i++)
        {
            if (_GuardianBattleInfos[i].eid == _guardianUID)
            {
                return _GuardianBattleInfos[i];
            }
        }
        return null;
    }

    public CRUSADE_GUARDIAN GetEnemyGuardian(Int64 _guardianUID)
    {
        if (_guardianUID <= 0)
        {
            return null;
        }
        for (int i = 0; i < _GuardianEnemyInfos.Count; i++)
        {
            if (_GuardianEnemyInfos[i].eid == _guardianUID)
            {
                return _GuardianEnemyInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Appends without a size or duplicate check, then rewrites all saved slots.
    /// </summary>
    public void AddBattleGuardian(CRUSADE_GUARDIAN _crusadeGuardianInfo)
    {
        if (_crusadeGuardianInfo == null)
        {
            return;
        }
        _GuardianBattleInfos.Add(_crusadeGuardianInfo);
        instance.SetCrusaderBattleGuardianData();
    }

    /// <summary>
    /// Removes the first matching pool entry only; unlike RemoveBattleGuardian it does not touch
    /// PlayerPrefs.
    /// </summary>
    public bool RemoveBaseGuardian(Int64 _guardianUID)
    {
        for (int i = 0; i < _GuardianBaseInfos.Count; i++)
        {
            if (_GuardianBaseInfos[i].eid == _guardianUID)
            {
                _GuardianBaseInfos.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public bool RemoveBattleGuardian(Int64 _guardianUID)
    {
        for (int i = 0; i < _GuardianBattleInfos.Count; i++)
        {
            if (_GuardianBattleInfos[i].eid == _guardianUID)
            {
                _GuardianBattleInfos.RemoveAt(i);
                instance.SetCrusaderBattleGuardianData();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the lineup from the saved slots in slot order. Each slot is read as a string,
    /// falling back to an int-stored value, then to 0; a uid not in the pool or a guardian with hp
    /// of 0 or below is skipped, so the list can come out shorter and is re-saved compacted: slots
    /// holding 11, 0, 22 become 11, 22, 0.
    /// </summary>
    public void GetCrusaderBattleGuardianData()
    {
        _GuardianBattleInfos.Clear();

        string _name = string.Empty;
        for (int i = 0; i < baseGuardianUsedValue; i++)
        {
            _name = string.Format("CrusaderBattleBaseUID{0}", i);
            CRUSADE_GUARDIAN _guardian = GetBaseGuardian(Int64.Parse(PlayerPrefs.GetString(_name, PlayerPrefs.GetInt(_name, 0).ToString())));
            if (_guardian == null)
            {
                continue;
            }
            if (_guardian.hp <= 0)
            {
                continue;
            }
            _GuardianBattleInfos.Add(_guardian);
        }
        SetCrusaderBattleGuardianData();
    }

    /// <summary>
    /// Writes lineup entry i to slot i and "0" to each unused slot, so uids left by a longer
    /// earlier lineup are cleared.
    /// </summary>
    public void SetCrusaderBattleGuardianData()
    {
        string _name = string.Empty;
        for (int i = 0; i < baseGuardianUsedValue; i++)
        {
            _name = string.Format("CrusaderBattleBaseUID{0}", i);

            if (_GuardianBattleInfos.Count > i)
            {
                // The uid is kept as text because PlayerPrefs has no 64-bit int; restore parses it
                // back (a slot saved by an older build as an int is read as that int).
                PlayerPrefs.SetString(_name, _GuardianBattleInfos[i].eid.ToString());
            }
            else
            {
                PlayerPrefs.SetString(_name, "0");
            }
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Next daily reset, computed once by ResetTimeCrusader on the first read of m_SpanTime.
    /// </summary>
    public DateTime m_CrusaderResetTime;
    private TimeSpan _SpanTime;
    /// <summary>
    /// A read returns the time left until m_CrusaderResetTime, which turns negative after that
    /// moment because the reset time is not recomputed once set; a value given to the setter is
    /// overwritten by the next read.
    /// </summary>
    public TimeSpan m_SpanTime
    {
        get
        {
            if (!isResetTimeCrusader)
            {
                ResetTimeCrusader();
            }
            DateTime _now = GHGlobal.GetCurrentRealDateTime();
            _SpanTime = m_CrusaderResetTime - _now;

            return _SpanTime;
        }
        set
        {
            _SpanTime = value;
        }
    }
    private bool isResetTimeCrusader = false;

    /// <summary>
    /// Moves the current time to the following midnight by adding a day and subtracting the hour,
    /// minute and second parts: 14:37:22 becomes 00:37:22, then 00:00:22, then 00:00:00 of the next
    /// day.
    /// </summary>
    public void ResetTimeCrusader()
    {
        m_CrusaderResetTime = GHGlobal.GetCurrentRealDateTime();
        m_CrusaderResetTime = m_CrusaderResetTime.AddDays(1);
        m_CrusaderResetTime = m_CrusaderResetTime.AddHours(-m_CrusaderResetTime.Hour);
        m_CrusaderResetTime = m_CrusaderResetTime.AddMinutes(-m_CrusaderResetTime.Minute);
        m_CrusaderResetTime = m_CrusaderResetTime.AddSeconds(-m_CrusaderResetTime.Second);
        isResetTimeCrusader = true;
    }

    /// <summary>
    /// Keeps a battle result from being sent twice; once true, later result calls return at once
    /// until it is set back to false.
    /// </summary>
    public bool isFinish = false;
    public void CrusaderResultUpdateSend_Server(bool result)
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;

        List<REWARD_OBJECT> rewardObjects = new List<REWARD_OBJECT>();

        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_UPDATE _request = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_UPDATE();

        for (int i = 0; i < MatchModeManager.instance.myGuardians.Count; i++)
        {
            long _tUid = MatchModeManager.instance.myGuardians[i].cGuardianInfo.itemUID;
            // Hit points are sent as a percentage: 150 of 600 gives 25.
            float _hp = ((float)MatchModeManager.instance.myGuardians[i].HitPoint / MatchModeManager.instance.myGuardians[i].HpMax) * 100f;
            
            // 가디언 wUid 찾기
            CRUSADE_GUARDIAN _Guardian = instance.GetBaseGuardian(_tUid);
            if (_Guardian == null)
            {
                continue;
            }
            // Storing the new hp on the pool entry lets the next lineup restore skip guardians
            // that ended at 0.
            _Guardian.hp = _hp;

            CRUSADE_DEPLOY _info = new CRUSADE_DEPLOY();
            _info.deployIndex = _Guardian.deployIndex;
            // Type 0 marks the player's own guardians and type 1 the enemy's within the same
            // deploy list.
            _info.type = 0;
            _info.eid = _tUid;
            _info.hp = _hp;
            _request.crusadeGuardianDeploy.Add(_info);
        }
        List<CRUSADE_GUARDIAN> _usedEnemies = new List<CRUSADE_GUARDIAN>();
        for (int i = 0; i < MatchModeManager.instance.enemyGuardians.Count; i++)
        {
            long _tUID = 0;			// 가디언 wUID
            int _nIndex = 0;

            // On a win each enemy is sent with 0 hp; on a loss its remaining percentage is sent.
            float _hp = !result ? ((float)MatchModeManager.instance.enemyGuardians[i].HitPoint / MatchModeManager.instance.enemyGuardians[i].HpMax) * 100f : 0;		// 가디언 체력

            foreach (CRUSADE_GUARDIAN _info in instance._GuardianEnemyInfos)
            {
                // Enemies are matched by guardian type id (cid); entries already matched are
                // skipped, so two enemies of the same type map to distinct entries.
                if (_info.cid == MatchModeManager.instance.enemyGuardians[i].GuardianID && !_usedEnemies.Contains(_info))
                {
                    _usedEnemies.Add(_info);
                    _tUID = _info.eid;
                    _nIndex = _info.deployIndex;
                    break;
                }
            }
            
            // Enemies with no matching unused entry are left out of the request.
            if (_tUID == 0)
            {
                continue;
            }

            CRUSADE_DEPLOY _cbi = new CRUSADE_DEPLOY();
            _cbi.deployIndex = _nIndex;
            _cbi.type = 1;
            _cbi.eid = _tUID;
            _cbi.hp = _hp;
            _request.crusadeGuardianDeploy.Add(_cbi);
        }

        ServerMessage.instance.SendToServer(_request, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_UPDATE,
        delegate (byte[] rByte)
        {
            // Rewards are parsed only for a win; a loss opens the result screen with the empty
            // list created above.
            if (result)
            {
                SMESSAGE_RESULT_CRUSADE_UPDATE _update = new SMESSAGE_RESULT_CRUSADE_UPDATE(rByte);
                rewardObjects = _update.infoRewards;
            }

            CrusaderMatchResultUI.instance.CrusaderMatchResultOpen(result, rewardObjects);
        }, true, true);
    }
}
