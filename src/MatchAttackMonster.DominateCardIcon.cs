using UnityEngine;

/// <summary>
/// The deck card icons of the dominate (royal) mode.
/// </summary>
public partial class MatchAttackMonster : MonoBehaviour
{
    /// <summary>
    /// Shows the card of info's guardian (an emptied slot for null) for the given side. onClick
    /// gets the icon's guardian box when it is tapped; showSkillOnEffect shows the skill-ready
    /// effect.
    /// </summary>
    public void SetIcon(Client.MatchGuardianInfo info, bool isAlly, Boxinterface.OnClickFn onClick, bool showSkillOnEffect)
    {
        if (info == null)
        {
            SetIconEmpty();
            return;
        }

        SetIconByFriendGuardianID(info.guardianID, info.lev, info.skillLev, info.awakeLev, isAlly, info.itemUID);
        RefreshMyIcon(onClick);

        if (skillOnEffect != null)
            skillOnEffect.SetActive(showSkillOnEffect);
    }

    /// <summary>
    /// A card slot left empty after its guardian was sent out: the box goes, while the guardian
    /// ids stay for the regen that reads them next.
    /// </summary>
    public void SetIconEmpty()
    {
        if (m_guardianBox != null)
        {
            Destroy(m_guardianBox);
            m_guardianBox = null;
        }
    }

    /// <summary>
    /// Builds the card's guardian box again with onClick as its tap handler (none for null).
    /// </summary>
    public void RefreshMyIcon(Boxinterface.OnClickFn onClick)
    {
        if (m_guardianBox == null || attackGuardianID == 0)
            return;

        GuardianBox_General box = m_guardianBox.GetComponent<GuardianBox_General>();
        if (box == null)
            return;

        Client.GuardianInfo guardianInfo = GHGlobal.instance.GetGuardianInfoFromFriendInfo(attackGuardianID, attackGuardianLevel, attackGuardianSkillLevel, attackGuardianAwakeLevel);
        box.init(guardianInfo, MyGuardianList.SortType.None, true, new Boxinterface.BoxBasicInfo(onClick), GuardianBox_General.BoxGroupType.eNoneGroup);
    }

    /// <summary>
    /// Restarts the cool time of _coolTime seconds with _elapsedTime of it already passed: the
    /// start is moved back as CoolEndTime_Change does, so the gauge starts part way down.
    /// </summary>
    internal void StopAndStartCoolTime(float _coolTime, float _elapsedTime)
    {
        StopAndStartCoolTime(_coolTime);
        startTime -= _elapsedTime;
    }
}
