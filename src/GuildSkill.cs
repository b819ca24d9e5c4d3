/*
 * Drives a guild skill panel. OpenUI asks the server for the guild's skill info. When the reply
 * arrives, it shows the panel, parses the bytes into _GuildSkillInfo and hands that record to each
 * of the six GuildSkillItem slots, whose array index equals the GuildSkillType value. Static
 * helpers map client skill types to server types and read levels and ratios from a
 * GlobalData.GuildAttribute row. The auto toggles and SetActiveSkill edit the shared
 * _GuildSkillInfo in place and refresh only the affected slot, so they dereference a record that
 * stays null until OpenUI's reply has arrived.
 */
using static Server.MsgStruct;
using UnityEngine;
using System;
using System.Collections.Generic;
using static Definition;

public class GuildSkill : GHSingleton<GuildSkill, GuildSkillAttribute>
{
    public enum GuildSkillType
    {
        /// <summary>
        /// Sits outside the slot range; only GetSkillValue handles it, returning PeopleAmount,
        /// while GetSkillLevel and GetUseableSkillLevel log a warning and return 0.
        /// </summary>
        GuildSkillMemberCount = -1,

        /// <summary>
        /// Values 0 to 5 double as indices into _GuildSkills, so their order must match the slot
        /// order set in InitPrefab.
        /// </summary>
        GuildSkillExp = 0,

        GuildSkillGold,

        //수호자 스킬
        GuildSkillGuardianHP,
        GuildSkillGuardianAP,

        //헌터 스킬
        GuildSkillCharacterHP,
        GuildSkillCharacterAP,

        //List Count
        LastIndex
    }

    /// <summary>
    /// Sized by LastIndex, which gives six slots, one per non-negative GuildSkillType.
    /// </summary>
    GuildSkillItem[] _GuildSkills = new GuildSkillItem[(int)GuildSkillType.LastIndex];

    UILabel _ActiveSkillCount;
    UILabel _GuildLevelSk;
    UILabel _GuildPointSk;

    /// <summary>
    /// Null until the first OpenUI reply; ShowactiveGuildSkillCount checks for this, but the toggle
    /// methods and SetActiveSkill do not.
    /// </summary>
    SMESSAGE_RESULT_GUILD_SKILL_INFO _GuildSkillInfo = null;

    /// <summary>
    /// Makes InitPrefab look up its child objects only once, however often OpenUI is called.
    /// </summary>
    bool initPrefab = false;

    void InitPrefab()
    {
        if (initPrefab == false)
        {
            // Two passive slots (exp, gold) come first, then four active slots (guardian HP,
            // guardian attack, hunter HP, hunter attack), which lines up with enum values 0 to 5.
            _GuildSkills[0] = transform.FindChild("PassiveSkills/PassiveItem1").GetComponent<GuildSkillItem>();
            _GuildSkills[1] = transform.FindChild("PassiveSkills/PassiveItem2").GetComponent<GuildSkillItem>();
            _GuildSkills[2] = transform.FindChild("ActiveSkills/ActiveItem1").GetComponent<GuildSkillItem>();
            _GuildSkills[3] = transform.FindChild("ActiveSkills/ActiveItem2").GetComponent<GuildSkillItem>();
            _GuildSkills[4] = transform.FindChild("ActiveSkills/ActiveItem3").GetComponent<GuildSkillItem>();
            _GuildSkills[5] = transform.FindChild("ActiveSkills/ActiveItem4").GetComponent<GuildSkillItem>();

            for (int iLoop = 0; iLoop < _GuildSkills.Length; ++iLoop)
            {
                _GuildSkills[iLoop].InitPrefab();
                // Every slot is hidden here; the OpenUI reply handler later passes each slot the
                // skill info.
                _GuildSkills[iLoop].gameObject.SetActive(false);
            }

            _ActiveSkillCount = transform.FindChild("ActiveSkill/count").GetComponent<UILabel>();
            _GuildLevelSk = transform.FindChild("GuildLevel").GetComponent<UILabel>();
			_GuildPointSk = transform.FindChild("Point/GuildPoint").GetComponent<UILabel>();

			initPrefab = true;
        }
    }

    public void OpenUI()
    {
        // The callback reads _GuildSkills and _ActiveSkillCount, which InitPrefab fills further
        // down, so it depends on the reply arriving after this method has run.
        ServerMessage.instance.GuildSkillInfoRequest(GuildManager.instance.UserGuildInfo.eidGuild, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_INFO, rBytes =>
        {
            gameObject.SetActive(true);
            
            TG.SetActiveFirstChild(transform, true);
            
            // Parsing replaces the whole record, so any earlier local edits from auto toggles or
            // skill use are dropped.
            _GuildSkillInfo = new SMESSAGE_RESULT_GUILD_SKILL_INFO(rBytes);

            ShowactiveGuildSkillCount();

            for(int iLoop = 0; iLoop < _GuildSkills.Length; ++iLoop)
            {
                // Casting the loop index to GuildSkillType works only because the enum values and
                // slot indices line up.
                _GuildSkills[iLoop].OpenUI((GuildSkillType)iLoop, _GuildSkillInfo);
            }
        });

        InitPrefab();

        // The level label comes from GuildManager's own guild info, not from the reply's
        // nGuildLevel that ShowactiveGuildSkillCount uses.
        _GuildLevelSk.text = string.Format("Lv {0}", GuildManager.instance.MyGuildInfo.nGuildLevel);

        RereshlblGuildPoint();
    }

    public void ShowactiveGuildSkillCount()
    {
        if (_GuildSkillInfo == null) return;

        // The attribute row is looked up by the guild level carried in the reply.
        GlobalData.GuildAttribute guildAttribute = GlobalData.instance.guildAttributeMap[_GuildSkillInfo.nGuildLevel];

        System.DateTime dateTimeNow = GHGlobal.GetCurrentRealDateTime();
        // Serves only as the ref argument to IsUseActiveSkill; this method never reads it.
        System.DateTime leftTime = System.DateTime.MinValue;
        
        // For example, if guardian HP is currently in use and this guild level unlocks three of
        // the four active skills, the label reads "1 / 3".
        int iUsedCount = 0;
        int iMaxUsedCount = 0;
        
        //사용된 스킬들
        iUsedCount += GuildSkillItem.IsUseActiveSkill(_GuildSkillInfo.time_G_HP, dateTimeNow, ref leftTime) ? 1 : 0;
        iUsedCount += GuildSkillItem.IsUseActiveSkill(_GuildSkillInfo.time_G_Atk, dateTimeNow, ref leftTime) ? 1 : 0;
        iUsedCount += GuildSkillItem.IsUseActiveSkill(_GuildSkillInfo.time_H_HP, dateTimeNow, ref leftTime) ? 1 : 0;
        iUsedCount += GuildSkillItem.IsUseActiveSkill(_GuildSkillInfo.time_H_Atk, dateTimeNow, ref leftTime) ? 1 : 0;

        //총 스킬수
        iMaxUsedCount += GetSkillLevel(GuildSkillType.GuildSkillGuardianHP, guildAttribute) > 0 ? 1 : 0;
        iMaxUsedCount += GetSkillLevel(GuildSkillType.GuildSkillGuardianAP, guildAttribute) > 0 ? 1 : 0;
        iMaxUsedCount += GetSkillLevel(GuildSkillType.GuildSkillCharacterHP, guildAttribute) > 0 ? 1 : 0;
        iMaxUsedCount += GetSkillLevel(GuildSkillType.GuildSkillCharacterAP, guildAttribute) > 0 ? 1 : 0;

        _ActiveSkillCount.text = string.Format("{0} / {1}", iUsedCount, iMaxUsedCount);
    }

    /// <summary>
    /// Only the four active skills have server equivalents; any other value, including exp and
    /// gold, falls through to hunter attack.
    /// </summary>
    public static GUILD_SKILL_TYPE GetServerGuildSkillIndex(GuildSkillType clientSKillType)
    {
        switch (clientSKillType)
        {
            case GuildSkillType.GuildSkillGuardianHP: return GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_HP;
            case GuildSkillType.GuildSkillGuardianAP: return GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK;
            case GuildSkillType.GuildSkillCharacterHP: return GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_HP;
            case GuildSkillType.GuildSkillCharacterAP: return GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK;
        }

        return GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK;
    }

    /// <summary>
    /// A level above 0 means the skill is unlocked in that guild level's row, which is how
    /// ShowactiveGuildSkillCount counts available skills.
    /// </summary>
    public static int GetSkillLevel(GuildSkillType clientSKillType, GlobalData.GuildAttribute guildAttribute)
    {
        switch (clientSKillType)
        {
            case GuildSkillType.GuildSkillExp: return guildAttribute.ExLevel;
            case GuildSkillType.GuildSkillGold: return guildAttribute.GoldLevel;
            case GuildSkillType.GuildSkillGuardianHP: return guildAttribute.GuardianHPLevel;
            case GuildSkillType.GuildSkillGuardianAP: return guildAttribute.GuardianAtkLevel;
            case GuildSkillType.GuildSkillCharacterHP: return guildAttribute.HunterHPLevel;
            case GuildSkillType.GuildSkillCharacterAP: return guildAttribute.HunterAtkLevel;
            default: Debug.LogWarning(string.Format("Invalid Type:{0}", clientSKillType)); return 0;
        }
    }

    /// <summary>
    /// MemberCount is accepted here and returns the row's PeopleAmount as a float.
    /// </summary>
    public static float GetSkillValue(GuildSkillType clientSKillType, GlobalData.GuildAttribute guildAttribute)
    {
        switch (clientSKillType)
        {
            case GuildSkillType.GuildSkillExp: return guildAttribute.ExRatio;
            case GuildSkillType.GuildSkillGold: return guildAttribute.GoldRatio;
            case GuildSkillType.GuildSkillGuardianHP: return guildAttribute.GuardianHPRatio;
            case GuildSkillType.GuildSkillGuardianAP: return guildAttribute.GuardianAtkRatio;
            case GuildSkillType.GuildSkillCharacterHP: return guildAttribute.HunterHPRatio;
            case GuildSkillType.GuildSkillCharacterAP: return guildAttribute.HunterAtkRatio;
            case GuildSkillType.GuildSkillMemberCount: return guildAttribute.PeopleAmount;
            default: Debug.LogWarning(string.Format("Invalid Type:{0}", clientSKillType)); return 0f;
        }
    }

    //Tables에서 해당 스킬의 가능한 레벨을 구한다.
    public static int GetUseableSkillLevel(GuildSkillType clientSKillType)
    {
        // Walks guild levels 1 through Count and returns the first level whose row gives this
        // skill a level above 0, which is the lowest guild level that unlocks it. For example, if
        // GoldLevel is 0 at levels 1 and 2 and 1 at level 3, Gold returns 3. If no level unlocks
        // the skill, it returns 0.
        int curSkillLevel = 0;

        for(int iLoop =0; iLoop < GlobalData.instance.guildAttributeMap.Count; ++iLoop)
        {
            // The map is read with 1-based keys, so levels 1 through Count must all be present.
            int iLevel = iLoop + 1;

            var guildAttribute = GlobalData.instance.guildAttributeMap[iLevel];

            switch (clientSKillType)
            {
                case GuildSkillType.GuildSkillExp:
                    if (guildAttribute.ExLevel > 0) curSkillLevel = iLevel;
                    break;

                case GuildSkillType.GuildSkillGold:
                    if (guildAttribute.GoldLevel > 0) curSkillLevel = iLevel;

                    break;

                case GuildSkillType.GuildSkillGuardianHP:
                    if (guildAttribute.GuardianHPLevel > 0) curSkillLevel = iLevel;
                    break;

                case GuildSkillType.GuildSkillGuardianAP:
                    if (guildAttribute.GuardianAtkLevel > 0) curSkillLevel = iLevel;

                    break;

                case GuildSkillType.GuildSkillCharacterHP:
                    if (guildAttribute.HunterHPLevel > 0) curSkillLevel = iLevel;

                    break;

                case GuildSkillType.GuildSkillCharacterAP:
                    if (guildAttribute.HunterAtkLevel > 0) curSkillLevel = iLevel;

                    break;

                // MemberCount and LastIndex end up here on the first pass, returning 0 before any
                // level is checked.
                default:
                    Debug.LogWarning(string.Format("Invalid Type:{0}", clientSKillType));
                    return 0;
            }

            // Returning at the first hit is what makes the result the lowest unlocking level
            // rather than the highest.
            if (curSkillLevel > 0)
                return curSkillLevel;
        }

        return curSkillLevel;
    }

    /// <summary>
    /// Reverses GetServerGuildSkillIndex; unknown server values map to guardian HP, so the result
    /// is always a valid slot index.
    /// </summary>
    public GuildSkillType GetClientGuildSkillIndex(GUILD_SKILL_TYPE serverSKillType)
    {
        switch (serverSKillType)
        {
            case GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_HP: return GuildSkillType.GuildSkillGuardianHP;
            case GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK: return GuildSkillType.GuildSkillGuardianAP;
            case GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_HP: return GuildSkillType.GuildSkillCharacterHP;
            case GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK: return GuildSkillType.GuildSkillCharacterAP;
        }

        return GuildSkillType.GuildSkillGuardianHP;
    }

	/// <summary>
	/// Sends the inverted guardian HP auto flag: any value below 1 is sent as 1, anything else as
	/// 0. The local flag is flipped and the slot redrawn only when the reply comes back. The four
	/// toggle methods pass 0 to 3 for guardian HP, guardian attack, hunter HP and hunter attack.
	/// </summary>
	void MessageActive1AutoToggle()
    {
        ServerMessage.instance.GuildSkillIsAuto(
            0, _GuildSkillInfo.G_HPIsAuto < 1 ? 1 : 0,
            Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO, rBytes =>
        {
            // Flips the current local value rather than reusing the value that was sent; the two
            // agree unless the field changed while the request was pending.
            _GuildSkillInfo.G_HPIsAuto = _GuildSkillInfo.G_HPIsAuto < 1 ? 1 : 0;

            _GuildSkills[(int)GuildSkillType.GuildSkillGuardianHP].OpenUI(GuildSkillType.GuildSkillGuardianHP, _GuildSkillInfo);
        });
    }

    /// <summary>
    /// Same toggle as MessageActive1AutoToggle, for guardian attack with index 1.
    /// </summary>
    void MessageActive2AutoToggle()
    {
        ServerMessage.instance.GuildSkillIsAuto(
            1, _GuildSkillInfo.G_AtkIsAuto < 1 ? 1 : 0,
            Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO, rBytes =>
        {
            _GuildSkillInfo.G_AtkIsAuto = _GuildSkillInfo.G_AtkIsAuto < 1 ? 1 : 0;

            _GuildSkills[(int)GuildSkillType.GuildSkillGuardianAP].OpenUI(GuildSkillType.GuildSkillGuardianAP, _GuildSkillInfo);
        });
    }
    
    /// <summary>
    /// Same toggle, for hunter HP with index 2.
    /// </summary>
    void MessageActive3AutoToggle()
    {
        ServerMessage.instance.GuildSkillIsAuto(
            2, _GuildSkillInfo.H_HPIsAuto < 1 ? 1 : 0,
            Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO, rBytes =>
        {
            _GuildSkillInfo.H_HPIsAuto = _GuildSkillInfo.H_HPIsAuto < 1 ? 1 : 0;

            _GuildSkills[(int)GuildSkillType.GuildSkillCharacterHP].OpenUI(GuildSkillType.GuildSkillCharacterHP, _GuildSkillInfo);
        });
    }

    /// <summary>
    /// Same toggle, for hunter attack with index 3.
    /// </summary>
    void MessageActive4AutoToggle()
    {
        ServerMessage.instance.GuildSkillIsAuto(
            3, _GuildSkillInfo.H_AtkIsAuto < 1 ? 1 : 0,
            Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO, rBytes =>
        {
            _GuildSkillInfo.H_AtkIsAuto = _GuildSkillInfo.H_AtkIsAuto < 1 ? 1 : 0;

            _GuildSkills[(int)GuildSkillType.GuildSkillCharacterAP].OpenUI(GuildSkillType.GuildSkillCharacterAP, _GuildSkillInfo);
        });
    }


    /// <summary>
    /// Stores the server's skill use time in the matching field of the cached record, then redraws
    /// that one slot; any other server type is redrawn as guardian HP without storing a time.
    /// </summary>
    internal void SetActiveSkill(SMESSAGE_RESULT_GUILD_SKILL_USE rMsg)
    {
        GuildSkillType eClientSkillType = GetClientGuildSkillIndex((GUILD_SKILL_TYPE)rMsg.nType);

        Debug.Log(eClientSkillType);

        switch (eClientSkillType)
        {
            case GuildSkillType.GuildSkillGuardianHP:
                _GuildSkillInfo.time_G_HP = rMsg.timeSkillUse;
                break;

            case GuildSkillType.GuildSkillGuardianAP:
                _GuildSkillInfo.time_G_Atk = rMsg.timeSkillUse;
                break;

            case GuildSkillType.GuildSkillCharacterHP:
                _GuildSkillInfo.time_H_HP = rMsg.timeSkillUse;
                break;

            case GuildSkillType.GuildSkillCharacterAP:
                _GuildSkillInfo.time_H_Atk = rMsg.timeSkillUse;
                break;
        }

        _GuildSkills[(int)eClientSkillType].OpenUI(eClientSkillType, _GuildSkillInfo);
    }

    void MessageAboutGuildLevel()
    {
        GuildInfo.instance.ShowBuffInfoByLevel();
    }

    public void RereshlblGuildPoint()
    {
        int value = GuildManager.instance.MyGuildInfo.nGuildPoint;
        // The "#,###" format prints an empty string for zero, so zero is written as a literal "0";
        // for example, 12345 becomes "12,345".
        _GuildPointSk.text = string.Format(value != 0 ? "{0:#,###}" : "0", value);
    }

    public void CloseUI()
    {
        // Only hides the panel; _GuildSkillInfo is kept until the next OpenUI reply replaces it.
        gameObject.SetActive(false);
    }
}
