/*
 * Collects living, non-ally monsters and attackable props within range of a base component, can
 * sort them by distance, and then hands them out one per GetTarget call for a fixed number of
 * shots. The expected order is FindTargets, then OrderTargets, then repeated GetTarget calls.
 * While a sequence is in progress, FindTargets refuses to start another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 설정 값에 의거하여 범위내에 있는 타겟팅을 찾아주는 함수
/// </summary>
class TargetingFinderInRange : TargetingFinder
{
    public class FindedInfo
    {
        public Component            m_Component;
        public float                m_fDistance;
    }
    public class Distance_Comparer : IComparer<FindedInfo>
    {
        /// <summary>
        /// Sorts ascending by distance and returns 0 for equal distances. List.Sort is not stable,
        /// so ties may come out in any order.
        /// </summary>
        public int Compare(FindedInfo param1, FindedInfo param2)
        {
            if (param1.m_fDistance < param2.m_fDistance)
                return -1;
            else if (param1.m_fDistance > param2.m_fDistance)
                return 1;
            else
                return 0;
        }
    }


    private bool m_bSkillPlaying = false;
    private bool m_bIsFind = false;
    Component m_BaseComponentInfo;
    private List<FindedInfo> m_lFindedInfo = new List<FindedInfo>();
    private int m_nCurrentIndex = -1;
    /// <summary>
    /// Sets the number of shots per sequence; GetTarget ends the sequence after this many calls.
    /// </summary>
    private int m_nFireCount = 3;
    private float       Range { get; set; }

    public void Init()
    {
        // Sets the base search radius; FindTargets adds each candidate's own radius to it.
        Range = 15f;
    }

    private void Reset()
    {
        m_bSkillPlaying = false;
        m_bIsFind = false;
        m_nCurrentIndex = -1;
        m_lFindedInfo.Clear();
    }

    public void SetBaseComponentInfo(Component p_objInfo)
    {
        m_BaseComponentInfo = p_objInfo;
    }

    public Component GetTarget()
    {
        if (!m_bIsFind)
            return null;

        if (!m_bSkillPlaying)
            return null;

        m_nCurrentIndex++;

        // The index wraps over the list. With two targets and three shots, the calls return the
        // first, second, then first again, after which m_bSkillPlaying is false and further calls
        // return null.
        Component _tr = m_lFindedInfo[m_nCurrentIndex % m_lFindedInfo.Count].m_Component;
        if (m_nFireCount == m_nCurrentIndex + 1)
        {
            // 마지막 몬스터 공격 끝
            m_bSkillPlaying = false;
        }

        return _tr;
    }

    public bool FindTargets()
    {
        // 이미 스킬을 시전중
        if (m_bSkillPlaying)
        {
            return false;
        }

        // When no monsters or props exist at all, this returns false without clearing the previous
        // results.
        if (MonsterFSM.monsters.Count + AttackableProp.attackableProps.Count < 1)
        {
            return false;
        }

        Reset();

        // 우선 타겟 몬스터를 찾는다.
        foreach (MonsterFSM _MonsterFSM in MonsterFSM.monsters)
        {
            if (_MonsterFSM.IsDie() || _MonsterFSM.isAlly) continue;

            float _fDistance = Vector3.Distance(_MonsterFSM.transform.position, m_BaseComponentInfo.transform.position);
            // A target counts when its center is closer than Range plus its radius: with Range 15
            // and radius 1.5, anything under 16.5 units.
            if (_fDistance < Range + _MonsterFSM.GetRadius())
            {
                FindedInfo _FindedInfo = new FindedInfo();
                _FindedInfo.m_Component = _MonsterFSM;
                _FindedInfo.m_fDistance = _fDistance;

                m_lFindedInfo.Add(_FindedInfo);
            }
        }

        foreach (AttackableProp _AttackableProps in AttackableProp.attackableProps)
        {
            if (_AttackableProps.HP <= 0.0f) continue;

            float _fDistance = Vector3.Distance(_AttackableProps.transform.position, m_BaseComponentInfo.transform.position);
            if (_fDistance < Range + _AttackableProps.GetRadius())
            {
                FindedInfo _FindedInfo = new FindedInfo();
                _FindedInfo.m_Component = _AttackableProps;
                _FindedInfo.m_fDistance = _fDistance;

                m_lFindedInfo.Add(_FindedInfo);
            }
        }

        if (m_lFindedInfo.Count > 0)
        {
            m_bIsFind = true;
            m_bSkillPlaying = true;
            return true;
        }

        return false;
    }

    public bool OrderTargets()
    {
        if (m_lFindedInfo.Count < 1)
        {
            return false;
        }

        Distance_Comparer myComparer = new Distance_Comparer();
        m_lFindedInfo.Sort(myComparer);
        return true;
    }
}
