/*
 * Shows one guild war member row: the nickname, five star icons for the defence score and a number
 * badge whose sprite depends on defence state and member type. Init finds the child widgets, fills
 * them and then either shows the badge at once through SetBox or, while the member is defending,
 * shows a sword and lets the WaitBattleTime coroutine call SetBox once the defence window ends.
 * Clicking the row hands the stored data to a shared GuildWarMember instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuildWarMemberBox : MonoBehaviour
{
    public enum GuildWarMemberType
    {
        EnemyMember = 0,
        OurMember = 1,    
        Mine = 2
    };
    /// <summary>
    /// Default only; Init always overwrites it with the caller's type.
    /// </summary>
    public GuildWarMemberType warMemberType = GuildWarMemberType.OurMember;

    GameObject m_go;

    UISprite m_NumberBG;
    UILabel m_NumberText;
    UILabel m_TextBoxText;

    public GUILD_MEMBER_INFO memberInfo;
    public List<GUILDWAR_GUARDIAN> defenderList;
   
    BetterList<GuardianBox_General> guildMemberDefenderItemBoxs = new BetterList<GuardianBox_General>();

    /// <summary>
    /// One sprite per star; Init lights icons below the score and dims the rest, so a score of 3
    /// gives three lit stars and two dimmed ones.
    /// </summary>
    UISprite[] m_Icon = new UISprite[5];
    string strNumber = string.Empty;


    void Awake()
    {
        m_go = this.gameObject;        
    }


    void OnDestroy()
    {
        
    }

    void CreateGuildMemberDefenderBox(Transform _tranform)
	{       
	}

    void SettingPrefab()
    {
        // Children are looked up by path on every Init call, so the prefab must keep these exact
        // names.
        m_NumberBG = this.transform.FindChild("NumberBox/NumberBG").GetComponent<UISprite>();
        m_NumberText = this.transform.FindChild("NumberBox/NumberText").GetComponent<UILabel>();
        m_TextBoxText = this.transform.FindChild("TextBox/TextBoxText").GetComponent<UILabel>();

        m_Icon[0] = this.transform.FindChild("PointBox/Icon0").GetComponent<UISprite>();
        m_Icon[1] = this.transform.FindChild("PointBox/Icon1").GetComponent<UISprite>();
        m_Icon[2] = this.transform.FindChild("PointBox/Icon2").GetComponent<UISprite>();
        m_Icon[3] = this.transform.FindChild("PointBox/Icon3").GetComponent<UISprite>();
        m_Icon[4] = this.transform.FindChild("PointBox/Icon4").GetComponent<UISprite>();

    }

	public void Init (GUILD_MEMBER_INFO _Info, List<GUILDWAR_GUARDIAN> _list, int _number, GuildWarMemberType _isType) 
    {
        warMemberType = _isType;
        SettingPrefab();
        strNumber = _number.ToString();
        memberInfo = _Info;
        defenderList = _list;

        m_TextBoxText.text = _Info.strNickname;
        for (int i = 0; i < _Info.nGuildWarDefenceScore; i++)
        {
            m_Icon[i].spriteName = "iconStarL";
        }
        for (int i = _Info.nGuildWarDefenceScore; i < 5; i++)
        {
            m_Icon[i].spriteName = "iconStarLOff";
        }
    
        if (_Info.nIsGuildWarDefence != 0 )
        {
            m_NumberBG.spriteName = "iconSword";        
            m_NumberText.text = string.Empty;

            // A coroutine needs an active object; if the row is inactive here, neither the
            // coroutine nor SetBox runs and the sword stays shown.
            if (m_go != null && m_go.activeInHierarchy)
            {
                StartCoroutine(WaitBattleTime());
            }            
        }
        else
        {
            SetBox();
        }
	}	

    /// <summary>
    /// The end time is recomputed on each pass, so a start time changed in memberInfo is picked up;
    /// with a start 1 minute ago, about 120 one-second waits pass before SetBox.
    /// </summary>
    IEnumerator WaitBattleTime()
    {        
        DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
        DateTime getStartTime = TG.GetDateTimeFromSystemTime(memberInfo.nGuildWarDefenceStartTime);
        DateTime battleEndTime = getStartTime.AddMinutes(3);
        TimeSpan tempSpan = battleEndTime - dtNow;

        while (tempSpan.Ticks > 0 && memberInfo.nIsGuildWarDefence  != 0)
        {
            dtNow = GHGlobal.GetCurrentRealDateTime();

            getStartTime = TG.GetDateTimeFromSystemTime(memberInfo.nGuildWarDefenceStartTime);
            battleEndTime = getStartTime.AddMinutes(3); 

            tempSpan = battleEndTime - dtNow;

            yield return new WaitForSeconds(1);
        }

        SetBox();        
    }

    void SetBox()
    {        
        // A full score of 5 shows the defeat sprite whatever the member type.
        if (memberInfo.nGuildWarDefenceScore == 5)
        {            
            m_NumberBG.spriteName = "Icon_campDefeat";
        }
        else if (warMemberType == GuildWarMemberType.OurMember ||
            warMemberType == GuildWarMemberType.Mine)
        {
            m_NumberBG.spriteName = "Icon_campAlly";
        }else if(warMemberType == GuildWarMemberType.EnemyMember)
        {
            m_NumberBG.spriteName = "Icon_campEnemy";
        }

        m_NumberText.text = strNumber.ToString();
    }

	void OnClick()
    {
        // The badge label's world position is passed along with the list, number and member info.
        GHSingleton<GuildWarMember, GuildWarMemberAttribute>.instance.Init(defenderList, strNumber, memberInfo, m_NumberText.transform.position);
    }
}
