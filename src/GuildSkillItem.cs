/*
 * A Unity component that draws one guild skill entry from a guild skill info message from the
 * server. It fills the entry's name, description, icon and level, and for timed skills it also
 * shows a countdown and an auto-renew marker. InitPrefab caches the child objects once, so it has
 * to run before OpenUI reads them. OpenUI treats Exp and Gold as passive skills and the four
 * Guardian/Character HP/AP types as active. An active skill stays running for one day after its
 * last use. SetActiveOnlyUI then decides, from the guild level and the caller's flag, whether to
 * show the use button or the locked group. A coroutine counts the time down each second and calls
 * SetActiveOnlyUI(true) when it runs out.
 */
using UnityEngine;
using static Server.MsgStruct;
using System.Collections;
using System;

public class GuildSkillItem : MonoBehaviour {
	private TextMesh _txtSkillName;                            // 스킬이름 (액티브/패시브)
	private TextMesh _txtSkillExplain;                         // 스킬설명 (액티브/패시브)
	private UILabel _lblSkillLevel;                            // 적용효과 수치 (패시브/액티브 하루동안만 적용되는 수치)
		
	private TextMesh _txtInactiveSkillName;                    // 스킬이름 (비활성화 상태)
	private TextMesh _txtInactiveExplain;                      // 스킬설명 (비활성화 상태)
		
	private TextMesh _txtState;                                // 액티브 : 대기상태, 패시브 : 작동중(~Lv),
	private UILabel _lblRemainTime;                           // 남은시간

	private GameObject _btnUse;                                // 사용하기버튼
	private GameObject _BtnAuto;                               // 정기결제 가입
	private GameObject _AutoEffect;                            // 정기결제 가입시 이팩트
	private GHLocalize _IconLocalize;                          // 스킬 아이콘
	private Transform _InactiveGroup;                          // 비활성화시 UI 그룹
    
    /// <summary>
    /// Set again on each OpenUI call for the six handled types; any other type keeps the value from
    /// the previous call.
    /// </summary>
    private bool _isPassiveSkill = false;



    private GlobalData.GuildAttribute _GuildAttribute;
    private GuildSkill.GuildSkillType _GuildSkillType;

	private bool initPrefab = false;

	#region InitPrefab
	public void InitPrefab()
	{
		// The flag makes repeat calls do nothing, so the child lookups run only once per
		// component.
		if(!initPrefab)
		{
			_txtSkillName = transform.FindChild("SkillName").GetComponent<TextMesh>();				// 스킬이름
			_txtSkillExplain = transform.FindChild("SkillExplain").GetComponent<TextMesh>();		// 스킬설명
			_lblSkillLevel = transform.FindChild("SkillLevelPanel/SkillLevel").GetComponent<UILabel>();
		
			Transform childFind;
			// The state text, remaining time, use button, auto button, its effect and the Inactive
			// group stay null when their child is absent. The other children are looked up without
			// that check.
			childFind = transform.FindChild("state");
			if(childFind != null)
			{
				_txtState = childFind.GetComponent<TextMesh>();
			}
			childFind = transform.FindChild("RemainTime");
			if(childFind != null)
			{
				_lblRemainTime = childFind.GetComponent<UILabel>();
			}
			childFind = transform.FindChild("BtnUse");
			if(childFind != null)
			{
				_btnUse = childFind.gameObject;
			}
			childFind = transform.FindChild("BtnAuto");
			if(childFind != null)
			{
				_BtnAuto = childFind.gameObject;
			}
			childFind = transform.FindChild("BtnAuto/Effect");
			if(childFind != null)
			{
				_AutoEffect = childFind.gameObject;
			}
			_InactiveGroup = transform.FindChild("Inactive");

			if(_InactiveGroup != null)
			{
				_txtInactiveSkillName = _InactiveGroup.FindChild("_SkillName").GetComponent<TextMesh>();
				_txtInactiveExplain = _InactiveGroup.FindChild("_Explain").GetComponent<TextMesh>();
			}

			_IconLocalize = transform.FindChild("Icon").GetComponent<GHLocalize>();
			initPrefab = true;
		}
	}
	
	#endregion	// Function

	//! 길드 스킬 설정
    public void OpenUI(GuildSkill.GuildSkillType guildSkillType, SMESSAGE_RESULT_GUILD_SKILL_INFO rMsg) {

		// The entry is made visible before its fields are filled.
		gameObject.SetActive(true);
		_GuildSkillType = guildSkillType;
        
		// 스킬 타입별 패시브, 액티브 체크
        switch (guildSkillType)
        {
            case GuildSkill.GuildSkillType.GuildSkillExp:
            case GuildSkill.GuildSkillType.GuildSkillGold:
                _isPassiveSkill = true;
                break;

            case GuildSkill.GuildSkillType.GuildSkillGuardianHP:
            case GuildSkill.GuildSkillType.GuildSkillGuardianAP:
            case GuildSkill.GuildSkillType.GuildSkillCharacterHP:
            case GuildSkill.GuildSkillType.GuildSkillCharacterAP:
                _isPassiveSkill = false;
                break;
        }

        //! 길드 레벨 가져오기
        int nGuildLevel = rMsg.nGuildLevel;   //! 내 길드 레벨
		// Looks up the attributes by the level in the message, while SetActiveOnlyUI uses
		// GuildManager's stored guild level instead.
		_GuildAttribute = GlobalData.instance.guildAttributeMap[nGuildLevel];

        // 스킬 아이콘
        string imgName = GetLoc.Get(string.Format("{0}_Icon", guildSkillType));
		_IconLocalize.key = imgName;
		_IconLocalize.SetMakePixelPerfect();
        
		_txtSkillName.text = GetLoc.Get(string.Format("{0}_Name", guildSkillType));
		string skillExplain = GetLoc.Get(string.Format("{0}_Explain", guildSkillType));
		// The description text is a format template, and its {0} gets the skill value cut to an
		// int, so 12.7 shows as 12.
		_txtSkillExplain.text = string.Format(skillExplain, (int)GuildSkill.GetSkillValue(_GuildSkillType, _GuildAttribute));
        
        int useableSkillLevel = GuildSkill.GetSkillLevel(_GuildSkillType, _GuildAttribute);
        //  패시브 스킬
		if(_isPassiveSkill)
        {
			// Passive skills only show the state text and level; they set up no countdown and
			// change no button.
			_txtState.gameObject.SetActive(true);
            _lblSkillLevel.text = string.Format("Lv{0}", useableSkillLevel);
        }
		else // 액티브 스킬
		{
            DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
            // MinValue works as a "no running window" marker. InitActiveSkillUI replaces it only
            // while the skill's one-day window is still open.
            TimeSpan tsRemainTime = TimeSpan.MinValue;
            DateTime dtActiveEndTime = DateTime.MinValue;
            bool showBtnUseable = true;
            

                switch (guildSkillType)
                {
                    case GuildSkill.GuildSkillType.GuildSkillGuardianHP:
                        InitActiveSkillUI(rMsg.time_G_HP, dtNow, ref tsRemainTime, ref dtActiveEndTime, ref showBtnUseable);
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillGuardianAP:
                        InitActiveSkillUI(rMsg.time_G_Atk, dtNow, ref tsRemainTime, ref dtActiveEndTime, ref showBtnUseable);
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillCharacterHP:
                        InitActiveSkillUI(rMsg.time_H_HP, dtNow, ref tsRemainTime, ref dtActiveEndTime, ref showBtnUseable);
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillCharacterAP:
                        InitActiveSkillUI(rMsg.time_H_Atk, dtNow, ref tsRemainTime, ref dtActiveEndTime, ref showBtnUseable);
                        break;
                }


			
            // A member who is not a class operator never gets the use button, whatever the
            // remaining time.
            showBtnUseable = (GuildManager.instance.isClassOperator()) ? showBtnUseable : false;    // 클래스 장이 아니면 활성화 안함

            //! 레벨이 안되면 길드 레벨로 보여줌
            if (useableSkillLevel == 0)
			{
				_lblSkillLevel.text = string.Format("Lv{0}", 1);
				SetActiveOnlyUI(false);
			}
			else
			{
				_lblSkillLevel.text = string.Format("Lv{0}", useableSkillLevel);
				SetActiveOnlyUI(showBtnUseable);
			}
			
			//////////////////////////////////////////////////////////////////////////
			// 개별처리
			//////////////////////////////////////////////////////////////////////////
			if(tsRemainTime != TimeSpan.MinValue)	// 시간차는 것만
			{
				_lblRemainTime.gameObject.SetActive(true);

				// Reaching this branch means InitActiveSkillUI set showBtnUseable to false, so the
				// auto button is always shown here.
				_BtnAuto.gameObject.SetActive(!showBtnUseable);

				// 정기결제 가입 체크
				bool bAutoSkill = false;
				switch (guildSkillType)
                {
                    case GuildSkill.GuildSkillType.GuildSkillGuardianHP:
						// Any auto flag of 1 or more counts as subscribed and turns on the effect.
						if(rMsg.G_HPIsAuto >= 1)
						{
							bAutoSkill = true;
						}
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillGuardianAP:
						if(rMsg.G_AtkIsAuto >= 1)
						{
							bAutoSkill = true;
						}
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillCharacterHP:
						if(rMsg.H_HPIsAuto >= 1)
						{
							bAutoSkill = true;
						}
                        break;
                    case GuildSkill.GuildSkillType.GuildSkillCharacterAP:
						if(rMsg.H_AtkIsAuto >= 1)
						{
							bAutoSkill = true;
						}
                        break;
                }

				_AutoEffect.SetActive(bAutoSkill);

				// Turns the span into a DateTime counted from 0001-01-01 so that Hour, Minute and
				// Second hold its parts; for example, 5h 3m 7s becomes 05:03:07. This holds for
				// spans under one day.
				DateTime dtRemainTime = new DateTime(tsRemainTime.Ticks);	
				// The coroutine is started by name so it can be stopped by name, so opening again
				// restarts the countdown instead of running two.
				StopCoroutine("CoroutineUpdateRemainTime");
				StartCoroutine("CoroutineUpdateRemainTime", dtRemainTime);
			}
			else
			{
				_lblRemainTime.gameObject.SetActive(false);
				_BtnAuto.gameObject.SetActive(false);
			}
			
		}
        GHSingleton<GuildSkill, GuildSkillAttribute>.instance.ShowactiveGuildSkillCount();
    }

	void SetActiveOnlyUI(bool showBtnUseable)
	{
		bool bBtnUse = false;
		bool bInactive = false;

		int curGuildLevel = GuildManager.instance.MyGuildInfo.nGuildLevel;
		int useableSkillLevel = GuildSkill.GetUseableSkillLevel(_GuildSkillType);
		// The skill is unlocked once the guild level reaches the skill's required level; for
		// example, level 5 against a required 5 counts as open.
		bool isOpenedGuildSkill = curGuildLevel >= useableSkillLevel;

		if(isOpenedGuildSkill)	// 레벨이 되면
		{
			if(showBtnUseable)
			{
				bBtnUse = true;
			}
		}
		else
		{
			bInactive = true;
		}

		// The locked group shows only for skills below the required level, and the use button only
		// for unlocked skills whose caller allowed it.
		_InactiveGroup.gameObject.SetActive(bInactive);
		_btnUse.gameObject.SetActive(bBtnUse);

		// 비활성화 상태일때 프로퍼티 구분
		if(!bBtnUse)
		{
			if(isOpenedGuildSkill)	// 레벨이되면
			{
				_txtInactiveSkillName.text = string.Empty;
				_txtInactiveExplain.text = string.Empty;
			}
			else
			{
				// Locked skills blank the main texts and show the name with a "usable from guild
				// level N" note in the inactive group.
				_lblSkillLevel.text = string.Empty;
				_txtSkillName.text = string.Empty;
				_txtSkillExplain.text = string.Empty;
				_txtInactiveSkillName.text = GetLoc.Get(string.Format("{0}_Name", _GuildSkillType));
				_txtInactiveExplain.text = string.Format(GetLoc.Get("길드 레벨<color=#ffff00>{0}</color>부터 사용가능"), useableSkillLevel);
			}

			// The icon is grayed whenever the use button is hidden, for locked skills and for
			// unlocked ones that cannot be used now.
			_IconLocalize.SetUITextureColorOnCompleteLocalize(UIColor.gray150);
		}
		else
		{
			_txtInactiveSkillName.text = string.Empty;
			_txtInactiveExplain.text = string.Empty;
		}
	}

	void InitActiveSkillUI(SYSTEMTIME stLastSkillUseTime, DateTime dtNow, ref TimeSpan tsRemainTime, ref DateTime dtActiveEndTime, ref bool showBtnUseable)
	{
		// 활성화 시간이 남았다면
		if(IsUseActiveSkill(stLastSkillUseTime, dtNow, ref dtActiveEndTime))
		{
			tsRemainTime = dtActiveEndTime - dtNow;
			showBtnUseable = false;
		}
	}

	// 활성화 시간이 남았는지 확인
	public static bool IsUseActiveSkill(SYSTEMTIME stLastSkillUseTime, DateTime dtNow, ref DateTime dtActiveEndTime)
	{
		// dtActiveEndTime is written even when this returns false. For example, a last use at
		// 10:00 on day 1 gives an end of 10:00 on day 2, so at 15:00 on day 1 it returns true with
		// 19h left.
		DateTime dtLastUse = TG.GetDateTimeFromSystemTime(stLastSkillUseTime);
		dtActiveEndTime = dtLastUse.AddDays(1); ;	// 활성화 종료 시간 = 마지막으로 스킬 사용한 날짜로부터 +1일 된 시간 

		// 현재 시간이 활성화 종료시간 보다 크지 않다면
		if(dtNow < dtActiveEndTime)
		{
			return true;	// 아직도 사용할 시간이 남음
		}

		return false;
	}


	private IEnumerator CoroutineUpdateRemainTime(DateTime dtRemainTime)
	{
		while(true)
		{
			// The hour is not zero-padded, while minutes and seconds are, as in "5:03:07".
			_lblRemainTime.text = string.Format("{0}:{1:00}:{2:00}", dtRemainTime.Hour, dtRemainTime.Minute, dtRemainTime.Second);
	
			yield return new WaitForSeconds(1);
			
			// The loop ends once the value shown before the wait was at most one second. Starting
			// from 0:00:03 it shows 3, 2 and 1, and then, one second after showing 1, calls
			// SetActiveOnlyUI(true).
			TimeSpan span = dtRemainTime - new DateTime(1, 1, 1, 0, 0, 1);
			if(span.TotalSeconds <= 0)
			{
				// Passes true without checking the operator role, so the use button then depends
				// only on the guild level.
				SetActiveOnlyUI(true);
				yield break;
			}
			dtRemainTime = dtRemainTime.AddSeconds(-1);
		}
	}

	void MessageUseSkill()
	{
        // Hands this entry's skill type to the shared confirmation popup.
        GHSingleton<GuildSkillUseConfirm, GuildSkillUseConfirmAttribute>.instance.OpenUI(this._GuildSkillType);
	}
}
