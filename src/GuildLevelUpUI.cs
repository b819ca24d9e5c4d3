/*
 * Shows a confirm panel for the guild's next level: it lists the member and skill increases and
 * the point cost, then sends the level-up request. OpenUI reads the current level from
 * GuildManager and compares that level's attribute row with the next one. MessageConfirm sends the
 * request. Its reply writes the new level and points into both GuildManager records, then
 * refreshes GuildInfo and, if it is the open tab, GuildSkill. OnEnable and OnDisable add and
 * remove this panel from the global UI close stack.
 */
using System;
using System.Text;
using UnityEngine;
using static Server.MsgStruct;

/// <summary>
/// Gives the GuildLevelUpUI singleton its parent path, prefab name and local position.
/// </summary>
public class GuildLevelUpUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "GuildLevelUp";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(-7.933378E-05f, 7.927418E-05f, -718.5309f);
        }
    }
}
public class GuildLevelUpUI : GHSingleton<GuildLevelUpUI,GuildLevelUpUIAttribute>
{
    /// <summary>
    /// Guards InitPrefab so the four child lookups happen only once.
    /// </summary>
    bool initPrefab;
    UILabel cost;
    UILabel info1_left;
    UILabel info1_right;
    TextMesh info2;

    void OnEnable()
    {
        GHGlobal.UIScaleTween(this.gameObject);

        // The closer is keyed by instance id, so OnDisable can remove exactly this entry, and a
        // close from the stack calls MessageClose.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void InitPrefab()
    {
        if (!initPrefab)
        {
            cost = transform.FindChild("cost").GetComponent<UILabel>();
            info1_left = transform.FindChild("info1_left").GetComponent<UILabel>();
            info1_right = transform.FindChild("info1_right").GetComponent<UILabel>();
            info2 = transform.FindChild("info2").GetComponent<TextMesh>();
            this.initPrefab = true;
        }
    }

    /// <summary>
    /// Uses UserGuildInfo.nLevel as the current level. MessageConfirm keeps it equal to
    /// MyGuildInfo.nGuildLevel, which GuildInfo shows.
    /// </summary>
    public void OpenUI()
    {
        InitPrefab();
        gameObject.SetActive(true);
        int currentLevel = GuildManager.instance.UserGuildInfo.nLevel;//현재 길드레벨
        int nextLevel = currentLevel + 1; // 다음 레벨
        info1_left.text = string.Format("Lv{0}", currentLevel);
        info1_right.text = string.Format("Lv{0}", nextLevel);

        GlobalData.GuildAttribute currentGuildAttri = GlobalData.instance.guildAttributeMap[currentLevel];
        GlobalData.GuildAttribute nextGuildAttri = GlobalData.instance.guildAttributeMap[nextLevel];

		// Adds the member line only if capacity grows. For example, going from 30 to 35 adds "5".
		int addMemberCount = nextGuildAttri.PeopleAmount - currentGuildAttri.PeopleAmount;
		StringBuilder levelUpStrs = new StringBuilder();

		if (addMemberCount > 0)
		{
			levelUpStrs.Append(string.Format(GetLoc.Get("길드 최대 인원 {0}명 증가\n"), addMemberCount));
		}
		GatherGuildLevelUpGuildString(currentGuildAttri.GoldLevel,		nextGuildAttri.GoldLevel,		levelUpStrs, GetLoc.Get("[패시브] 골드 획득량 증가 Lv.{0}\n"));
		GatherGuildLevelUpGuildString(currentGuildAttri.ExLevel,		nextGuildAttri.ExLevel,			levelUpStrs, GetLoc.Get("[패시브] 헌터 경험치 획득량 증가 Lv.{0}\n"));
		GatherGuildLevelUpGuildString(currentGuildAttri.HunterAtkLevel,	nextGuildAttri.HunterAtkLevel,	levelUpStrs, GetLoc.Get("[액티브] 헌터 공격력 증가 Lv.{0}\n"));
		GatherGuildLevelUpGuildString(currentGuildAttri.HunterHPLevel,	nextGuildAttri.HunterHPLevel,	levelUpStrs, GetLoc.Get("[액티브] 헌터 체력 증가 Lv.{0}\n"));
		GatherGuildLevelUpGuildString(currentGuildAttri.GuardianAtkLevel,	nextGuildAttri.GuardianAtkLevel,levelUpStrs, GetLoc.Get("[액티브] 가디언 공격력 증가 Lv.{0}\n"));
		GatherGuildLevelUpGuildString(currentGuildAttri.GuardianHPLevel,	nextGuildAttri.GuardianHPLevel,	levelUpStrs, GetLoc.Get("[액티브] 가디언 체력 증가 Lv.{0}\n"));

		string tmpStr = levelUpStrs.ToString();
		// TrimEnd(null) removes trailing whitespace, so the "\n" at the end of the last line added
		// is dropped.
		tmpStr = tmpStr.TrimEnd(null);
		info2.text = tmpStr;

        // If NeedPoint were 0, the "#,###" pattern would leave the label empty.
        cost.text = string.Format("{0:#,###}", nextGuildAttri.NeedPoint);

    }

    /// <summary>
    /// Adds a line only when the skill level rises, and formats it with the new level. Going from 2
    /// to 3 gives "Lv.3".
    /// </summary>
    private static void GatherGuildLevelUpGuildString(int currentLevel, int nextLevel, StringBuilder levelUpStrs, string formatStr)
    {
		int levelIncrease = nextLevel - currentLevel;
		if (levelIncrease > 0)
		{
			levelUpStrs.Append(string.Format(formatStr, nextLevel));
		}
    }

    void MessageConfirm()
    {
        SMESSAGE_REQUEST_GUILD_LEVELUP levelup = new SMESSAGE_REQUEST_GUILD_LEVELUP();
        // Sends the current level, not the target level.
        levelup.nLevel = GuildManager.instance.UserGuildInfo.nLevel;
        ServerMessage.instance.SendToServer(
            levelup, 
            Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_LEVELUP,
            (receiveByte) =>
            {
                SMESSAGE_RESULT_GUILD_LEVELUP guildInfo = new SMESSAGE_RESULT_GUILD_LEVELUP(receiveByte);
                int nowLevel = guildInfo.nLevel;
                // Stores the level the server returns in both records, so GuildInfo, which reads
                // MyGuildInfo, and OpenUI, which reads UserGuildInfo, stay in step.
                GuildManager.instance.UserGuildInfo.nLevel = nowLevel;
                GuildManager.instance.MyGuildInfo.nGuildLevel = nowLevel;
                GuildManager.instance.MyGuildInfo.nGuildPoint = guildInfo.nNowGuildPoint;
                // The panel is hidden before the GuildInfo labels are redrawn and before the
                // result dialog is shown.
                gameObject.SetActive(false);
                GHSingleton<GuildInfo, GuildInfoAttribute>.instance.RefreshGuildLevelUI();
                GHSingleton<GuildInfo, GuildInfoAttribute>.instance.RefreshGuildPointUI();
                GHSingleton<GuildInfo, GuildInfoAttribute>.instance.RefreshGuildMemberCountUI();
                // The skill view is rebuilt only when it is the window's current mode, so its
                // values match the new level.
                if (GHSingleton<GuildWindow, GuildWindowAttribute>.instance.CurrentMode == GuildWindow.GuildWindowMode.GuildSkill)
                {
                    GHSingleton<GuildSkill, GuildSkillAttribute>.instance.OpenUI();
                }

                ConfirmUI.ShowOnlyConfirm
                (
                    null, GetLoc.Get("_확인"), string.Format(GetLoc.Get("길드레벨업 확인"), nowLevel), Modalable.ModalType.Modal, string.Empty, string.Empty, true
                );
                
            },
            true, true


        );
    }

    void MessageClose()
    {
        print(TG.FnName());
        gameObject.SetActive(false);
    }

}
