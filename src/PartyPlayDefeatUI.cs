/*
 * Shows the party raid defeat screen with the boss's icon, name and remaining HP gauge. OpenUI
 * first closes the revive and give-up UIs and hides the guardian revive UI. It then opens this UI
 * with MessageGoHome as its closer and resolves its child components once. Max HP is the stage
 * boss HP scaled by the level factor, and current HP is read from a live raid boss in raid-boss
 * mode. MessageGoHome and MessageGoLobby both end the raid and load the menu scene, but each picks
 * a different next menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyPlayDefeatUIAttribute : GHSingletonAttribute
{
    public override string PrefabName 
    { 
        get 
        { 
            return "PartyPlayDefeatUI";
        } 
    }

    public override string OrigianlPath 
    { 
        get 
        { 
            return "StageUIRoot/Camera/NoneStaticPanel/MiddleAnchor";
        } 
    }

    public override MessageVector3 LocalPosition 
    { 
        get 
        { 
            // Places the UI at z -200 under its parent anchor.
            return (MessageVector3)new Vector3(0f, 0f, -200f); 
        } 
    } // local position    
}

public class PartyPlayDefeatUI : BasicMainUI<PartyPlayDefeatUI, PartyPlayDefeatUIAttribute> {
       
    UITexture _BossIcon = null;
    TextMesh _lblBossNameAndHP = null;
    UISprite  _BossHPGage = null;
    UILabel   _lblBossHP = null;

    float _OriginBossGageX = 0f;
    #region Prefab
    bool isSettingPrefabs = false;
	void SettingPrefabs()
    {
        if(isSettingPrefabs == true)
            return;

        _BossIcon = this.transform.FindChild("UI/BossInfo/BossIcon").GetComponent<UITexture>();
        _lblBossNameAndHP = this.transform.FindChild("UI/BossInfo/lblBossNameAndHP").GetComponent<TextMesh>();
        _BossHPGage = this.transform.FindChild("UI/BossInfo/HpGroup/HpFill").GetComponent<UISprite>();        
        _lblBossHP = this.transform.FindChild("UI/BossInfo/HpGroup/HpLabel").GetComponent<UILabel>();

        // The gauge's full-width x scale is captured once, and later fills are computed as a
        // fraction of it.
        _OriginBossGageX = _BossHPGage.transform.localScale.x;

        isSettingPrefabs = true;
    }
    #endregion

	public void OpenUI()
	{
		if(SimpleHunterReviveUI.IsActive)
			SimpleHunterReviveUI.instance.UIClose();

        if(PartyPlayGiveUpUI.IsActive)
            PartyPlayGiveUpUI.instance.MessageCancleBtn();

        ReviveGuardianUI.instance.gameObject.SetActive(false);

		UIOpen(OPTION.UICloser, MessageGoHome);

        SettingPrefabs();

        GlobalData.RaidBossAttribute bossAtt = GlobalData.instance.raidBossAttributeMap[(int)PartyPlayManager.instance.EnterStageInfo.m_BossID];
        
        GHGlobal.LoadIcon(_BossIcon, bossAtt.IconIndex ,StagePropertie.AlphaTest);		

		_lblBossNameAndHP.text = string.Format(GetLoc.Get("BossRaidResult_Text1"), GetLoc.Get(bossAtt.Name));
        
		Data._STAGE_RAID_INFO_HEAD bossInfo = PartyPlayManager.instance.EnterStageInfo;
		// The levelScalings array is indexed by boss level minus one, so level 1 reads element 0
		// and a level of 0 would index out of range.
		GlobalData.LevelScaling multi = GlobalData.instance.levelScalings[PartyPlayManager.instance.GetSelectStageBossLev() - 1];
        
		// Example: a base HP of 10000 with a factor of 1.5 gives 15000.
		int hpMax = (int)((float)bossInfo.m_Boss_HP * multi.BossHPFactor);

        // Defaults to full HP. In raid-boss mode it is overwritten by the last RaidBossFSM found
        // in the monster list.
        int curHp = hpMax;

        if(StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
        {
            List<MonsterFSM> monsterPool = MonsterFSM.monsters;
            
            if(monsterPool != null)
            {
                for(int i = 0; i < monsterPool.Count; ++i)
                {
                    if(monsterPool[i] is RaidBossFSM)
                    {
                        curHp = monsterPool[i].GetHP();
                    }
                }
            }
        }

        _lblBossHP.text = string.Format("{0} / {1}", curHp, hpMax);

        float curHpShow = 0f;
        
        // The fill is 0 when HP is at or below 0, full when HP is at or above max, and otherwise
        // proportional. Example: a scale of 2 with 3750/15000 HP gives 0.5.
        if(curHp > 0)
        {
            if(curHp < hpMax)
            {
                curHpShow = _OriginBossGageX * ((float)curHp/hpMax);
            }
            else
            {
                curHpShow = _OriginBossGageX;
            }
        }

        _BossHPGage.transform.localScale = new Vector3(curHpShow, _BossHPGage.transform.localScale.y, _BossHPGage.transform.localScale.z);
	}

	void MessageGoHome()
	{
		UIClose();

        PartyPlayManager.instance.OnEndStageRaid();
		// The next menu must be set before the scene load so the menu scene opens the main menu;
		// MessageGoLobby sets PartyPlay instead.
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

    void MessageGoLobby()
    {
        UIClose();

        PartyPlayManager.instance.OnEndStageRaid();
        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.PartyPlay;
        SceneLoader.LoadScene(StageKind.MenuMain);
    }

	protected override bool Clear ()
	{
		return true;
	}
}
