/*
 * Shows a boss's health gauge split into stacked segments, a skill-cast gauge, a fight timer and
 * an element icon. One of the Init overloads must run first: it finds the child widgets once,
 * shows or hides the timer by game mode, builds the HP thresholds and draws full health. After
 * that, SetHp is called with the raw HP and a 0–1 fill amount; the fill amount alone decides the
 * segment label and bar widths. SetSkillBar is a coroutine that SetisAttacked(true) can cut short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RaidBossStateUI : MonoBehaviour {
	/// <summary>
	/// Set by InitInstance and cleared in OnDestroy only if it still points at this object, so a
	/// newer instance is never wiped.
	/// </summary>
	public static RaidBossStateUI instance;
	UILabel hpLabel;
	UISprite hpBar;
	UISprite hpBarB;
	UnityEngine.GameObject skillgauge;
	UILabel skillLabel;
	UISprite skillBar;
	UISprite skillBg;
	UISprite skillBgRed;
	/// <summary>
	/// The front bar's full-width scale, captured once; every SetHp scales x relative to it.
	/// </summary>
	Vector3 hpBarOriginalsize;
	Transform fightTime;
	UILabel fightTimeLabel;
	UISprite AttributeIcon;
	List<Color> hpBarStepColors = new List<Color>();
	List<float> hpBarStepPoints = new List<float>();
	int currentHpBarStep;
	float hpBarStep = 10;
	int maxHp;
	/// <summary>
	/// HP thresholds not yet crossed; stepHpHealTemp holds the ones crossed, so healing can move
	/// them back.
	/// </summary>
	List<float> stepHp = new List<float>();
	List<float> stepHpHealTemp = new List<float>();
	/// <summary>
	/// Guards SettingPrefabs so the child lookups run once, whether Init or ShowTime comes first.
	/// </summary>
	bool isSettingPrefabs;

	float stepHpG;
	int m_currentHP;
	int m_currentHPbarStep;

	Color tempcolor;
	Color hpColorR;


	public void InitInstance()
	{
        instance = this;
	}

	public void CloseUI()
	{
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	void SettingPrefabs()
	{
		// The front bar flashes from tempcolor back to hpColorR on each SetHp.
		hpColorR = new Color(1f, 1f, 1f, 1f);
		tempcolor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		AttributeIcon = transform.FindChild("HpGauge/AttributeIcon").GetComponent<UISprite>();
		hpLabel = transform.FindChild("HpGauge/Label").GetComponent<UILabel>();
		hpBar = transform.FindChild("HpGauge/Bar").GetComponent<UISprite>();
		hpBarB = transform.FindChild("HpGauge/BarB").GetComponent<UISprite>();

		hpBarB.gameObject.SetActive(true);

		skillgauge = transform.FindChild("SkillGauge").gameObject;
		skillLabel = transform.FindChild("SkillGauge/Label").GetComponent<UILabel>();
		skillBar = transform.FindChild("SkillGauge/Bar").GetComponent<UISprite>();
		skillBg = transform.FindChild("SkillGauge/Bg").GetComponent<UISprite>();
		skillBgRed = transform.FindChild("SkillGauge/BgRed").GetComponent<UISprite>();
		skillgauge.SetActive(false);
		skillLabel.text = String.Empty;
		
		fightTime = transform.FindChild("FightTime");
		fightTimeLabel = transform.FindChild("FightTime/Label").GetComponent<UILabel>();

		hpBarOriginalsize = hpBar.transform.localScale;

		// Eleven colours are loaded, indexed from a transparent entry at 0.
		hpBarStepColors.Add(new Color32(0, 0, 0, 0));
		hpBarStepColors.Add(new Color32(238, 0, 0, 255));
		hpBarStepColors.Add(new Color32(242, 114, 0, 255));
		hpBarStepColors.Add(new Color32(232, 180, 0, 255));
		hpBarStepColors.Add(new Color32(60, 214, 0, 255));
		hpBarStepColors.Add(new Color32(0, 203, 221, 255));
		hpBarStepColors.Add(new Color32(17, 0, 244, 255));
		hpBarStepColors.Add(new Color32(198, 0, 224, 255));
		hpBarStepColors.Add(new Color32(255, 0, 255, 255));
		hpBarStepColors.Add(new Color32(120, 0, 255, 255));
		hpBarStepColors.Add(new Color32(222, 0, 255, 255));

		hpBar.color = new Color(1f, 1f, 1f, 1f);
		hpBarB.color = new Color(1f, 1f, 1f, 1f);
	}

	public void Init(RaidBossFSM raidBossFSM, int _hpBarStep)
	{
		Init(raidBossFSM, raidBossFSM.raidBossAttribute, _hpBarStep);
	}

	public void Init(OtherPatternFSM otherPatternFSM, int _hpBarStep)
	{
		Init(otherPatternFSM, otherPatternFSM.otherPatternMonsterAttribute, _hpBarStep);
	}

	/// <summary>
	/// A normal monster shown with the boss bar has no raid boss attribute, so no element icon.
	/// </summary>
	public void InitNormalMonster(MonsterFSM monsterFSM, int _hpBarStep)
	{
		Init(monsterFSM, null, _hpBarStep);
	}

	void Init(MonsterFSM raidBossFSM, GlobalData.RaidBossAttribute raidBossAttribute, int _hpBarStep)
	{
		StagePropertie.RegisteUnload(this, false);

		if(isSettingPrefabs == false)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}
		// Only StageRaidBoss hides the timer; every other mode shows it.
		switch(StagePropertie.GameMode)
		{
			case GHGlobal.GameMode.StageRaidBoss:
				fightTime.gameObject.SetActive(false);
				break;
			case GHGlobal.GameMode.BossRaid:
			case GHGlobal.GameMode.WindowDungeon:
			default:
				fightTime.gameObject.SetActive(true);
				break;
		}

		// Adds evenly spaced fractions: with 4 steps it adds 0.25, 0.5, 0.75 and 1.
		for(float i = 1; i <= _hpBarStep; i++)
		{
			hpBarStepPoints.Add(i / _hpBarStep);
		}

		hpBarStep = _hpBarStep;
		m_currentHPbarStep = _hpBarStep;
		InitMaxHP((int)raidBossFSM.HpMax);
		SetHp((int)raidBossFSM.HpMax, 1);

		// A null attribute, as from InitNormalMonster, counts as None and hides the icon; element
		// values not listed below leave the icon unchanged.
		Attackable.MonsterElement curruntAttr = raidBossAttribute != null ? (Attackable.MonsterElement)raidBossAttribute.AttributeType : Attackable.MonsterElement.None;
		switch(curruntAttr)
		{
			case Attackable.MonsterElement.None:
			{
				AttributeIcon.spriteName = String.Empty;
				AttributeIcon.gameObject.SetActive(false);
			}
			break;

			case Attackable.MonsterElement.Fire:
			{
				AttributeIcon.spriteName = "attributeFire";
			}
			break;

			case Attackable.MonsterElement.Water:
			{
				AttributeIcon.spriteName = "attributeWater";
			}
			break;

			case Attackable.MonsterElement.Nature:
			{
				AttributeIcon.spriteName = "attributeNature";
			}
			break;

			case Attackable.MonsterElement.Light:
			{
				AttributeIcon.spriteName = "attributeLight";
			}
			break;

			case Attackable.MonsterElement.Darkness:
			{
				AttributeIcon.spriteName = "attributeDarkness";
			}
			break;
		}
	}

	public void ShowTime(int second)
	{
		if(isSettingPrefabs == false)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}
		// Pads seconds to two digits, but not minutes: 125 gives "2:05", 600 gives "10:00".
		if(second % 60 > 9)
		{
			fightTimeLabel.text = string.Format("{0:n0}:{1:n0}", second / 60, second % 60);
		}
		else
		{
			fightTimeLabel.text = string.Format("{0:n0}:0{1:n0}", second / 60, second % 60);
		}
	}
	
	public string GetFightTime()
	{
		return fightTimeLabel.text;
	}

	void InitMaxHP(int maxHp)
	{
		this.maxHp = maxHp;
		// The int is divided by the float hpBarStep, so 1000 HP over 4 steps gives 250, and the
		// thresholds 250, 500 and 750 are stored; maxHp itself is not added.
		stepHpG = maxHp / hpBarStep;
		for(int i = 1; i < hpBarStep; i++)
		{
			float hpValue = stepHpG * i;
			stepHp.Add(hpValue);
		}
	}

	public int GetMaxHp()
	{
		return maxHp;
	}

	public int GetCurrentHP()
	{
		return m_currentHP;
	}

	public int GetDecreaseHpValue()
	{
		// Compares against the remaining HP held globally, not against maxHp.
		return (GHGlobal.remainedRaidBossHp - m_currentHP);
	}
	
	public void SetHp(int currentHp, float fillAmount)
	{
		m_currentHP = currentHp;

	    if(stepHp.Count > 0)
		{
			// Checks from the highest threshold down and moves at most one per call: with
			// thresholds 250, 500 and 750, HP 600 moves only 750.
			for(int i = stepHp.Count - 1; i >= 0; i--)
			{
				if(currentHp <= stepHp[i])
				{
					m_currentHPbarStep--;

					if(stepHpHealTemp.Contains(stepHp[i]) == false)
					{ 
						stepHpHealTemp.Add(stepHp[i]);
					}

					stepHp.Remove(stepHp[i]);
					break;
				}
			}
		}
		
		if(stepHpHealTemp.Count > 0)
		{
			// A threshold returns once HP is back at or above it, again one per call.
			for(int i = stepHpHealTemp.Count - 1; i >= 0; i--)
			{
				if(currentHp >= stepHpHealTemp[i])
				{
					m_currentHPbarStep++;
					
					if(stepHp.Contains(stepHpHealTemp[i]) == false)
					{
						stepHp.Add(stepHpHealTemp[i]);
					}
					
					stepHpHealTemp.Remove(stepHpHealTemp[i]);
					break;
				}
			}
		}

		// currentHpBarStep is computed from this call's fill amount before the label and back bar
		// use it.
		currentHpBarStep = (int)((fillAmount - 0.001f) / (1f / hpBarStep));
		int currentStep = currentHpBarStep + 1;
		if(currentStep > 1)
		{
			hpLabel.text = string.Format("X{0}", currentStep);
		}
		else
		{
			hpLabel.text = string.Empty;
		}

		if(currentStep == 1)
		{
			hpBarB.gameObject.SetActive(false);
		}
		else
		{
			hpBarB.gameObject.SetActive(true);
		}

		currentHpBarStep = (int)((fillAmount - 0.001f) / (1f / hpBarStep));
		// The leftover part of the current segment: fill 0.6 with 4 steps gives 2.4 - 2 = 0.4, so
		// the front bar is 40% wide. At fill 0 the index truncates to 0 and the width to 0.
		float gap = fillAmount * hpBarStep - currentHpBarStep;

		// Starts half-transparent grey and tweens back to white over 0.1 s as a hit flash.
		hpBar.color = tempcolor;
		TweenColor.Begin(hpBar.gameObject, 0.1f, hpColorR);

		hpBar.transform.localScale = new Vector3(gap * hpBarOriginalsize.x, hpBarOriginalsize.y, hpBarOriginalsize.z);
	}

    bool isAttacked;

    public void SetisAttacked(bool _isboolen)
    {
        isAttacked = _isboolen;
    }
	

	
	public IEnumerator SetSkillBar(float _endTime, string _skillName)
	{
		// Reset here so a hit flagged before this cast does not cancel it.
		isAttacked = false;
		skillgauge.SetActive(true);
		skillBgRed.gameObject.SetActive(false);
		skillBar.gameObject.SetActive(true);
		float nowTime = 0;
		float endTime = _endTime;
		
		int endtimeN = (int)endTime;
		float endtimeF = endTime - endtimeN;
		endtimeF *= 10;
		skillLabel.text = String.Empty;

		Vector3 skillBgSize = skillBg.transform.localScale;

		while(nowTime < endTime)
		{
			nowTime += Time.deltaTime;

			if(_skillName != String.Empty)
			{
				skillLabel.text = GetLoc.Get(_skillName);
			}

			float skillDelayPer = nowTime / endTime;
			// The bar grows from zero to the background's width as nowTime reaches endTime.
			skillBar.transform.localScale = new Vector3(skillDelayPer * skillBgSize.x, skillBgSize.y, skillBgSize.z);
			yield return null;

			// Checked after the yield, so a SetisAttacked(true) from elsewhere during the frame
			// hides the gauge and ends the fill.
			if(isAttacked == true)
			{
				skillgauge.SetActive(false);
				break;
			}
		}

		{
			float skillDelayPer = 1;
			skillBar.transform.localScale = new Vector3(skillDelayPer * skillBgSize.x, skillBgSize.y, skillBgSize.z);
			bool alphaplus = false;

			float colorAlpha = 1f;

			// Only an uninterrupted cast reaches the finish effect; after a hit, the gauge is
			// already hidden.
			if(isAttacked == false)
			{
				skillBgRed.gameObject.SetActive(true);
				// For half a second the bar's alpha moves 0.2 per frame between 1 and 0: 0.8, 0.6
				// and so on down, then back up. The alpha is then restored and the gauge hides a
				// frame later.
				float tempTime = Time.time + 0.5f;
				while(tempTime > Time.time)
				{
					if(colorAlpha >= 1f)
					{
						alphaplus = false;
					}
					else if(colorAlpha <= 0f)
					{
						alphaplus = true;
					}

					if(alphaplus == true)
					{
						colorAlpha += 0.2f;
					}
					else
					{
						colorAlpha -= 0.2f;
					}

					skillBar.color = new Color(1f, 1f, 1f, colorAlpha);
					yield return null;
				}
				skillBar.color = new Color(1f, 1f, 1f, 1f);
				yield return null;
				skillgauge.SetActive(false);
			}
		}
	}
}
