/*
 * Runs a class-selection screen for three classes. ShowUI is the entry point: it registers close
 * handling, looks up child widgets through SettingPrefabs, records the starting class as both the
 * original and the current pick, fills the per-class level labels and fades a shared panel in. The
 * choice handlers overwrite ChangeClassType and redraw through HunterUISetting, which calls one of
 * the Setting* methods; those fill the name, description, model and five skill slots through
 * SettingSkillInfo. The skill press handlers feed the cached HunterSkillInfo values into a shared
 * popup. Clear compares the original and chosen class and either sends a server change request or
 * runs the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectHunter : BasicMainUI<SelectHunter, SelectHunterAttribute>
{
    /// <summary>
    /// Panel that belongs to another UI object; its alpha drives the fade-in. It is looked up again
    /// on every SettingPrefabs call.
    /// </summary>
    private UIPanel MenuContentsUI2Panel;
    private UILabel HunterName;
    private UILabel HunterExplanation;
    private UISprite Warrior_Icon;
    private UILabel Warrior_Level;
    private UISprite Archer_Icon;
    private UILabel Archer_Level;
    private UISprite Magician_Icon;
    private UILabel Magician_Level;
    private UISprite Skill_Icon1;
    private UISprite Skill_Icon2;
    private UISprite Skill_Icon3;
    private UISprite Skill_Icon4;
    private UISprite Skill_Icon5;

    private Transform LeftAnchor;

    private InventoryAvata HunterModel;

    /// <summary>
    /// Cached skill data for the five slots, filled by SettingSkillInfo and read by the press
    /// handlers. Level is -1 in tutorial mode.
    /// </summary>
    private HunterSkillInfo Skill1_Info;
    private HunterSkillInfo Skill2_Info;
    private HunterSkillInfo Skill3_Info;
    private HunterSkillInfo Skill4_Info;
    private HunterSkillInfo Skill5_Info;

    public enum UIType
    {
        Tutorial,
        SelectHunter,
    }

    /// <summary>
    /// Value type: assignments such as Skill1_Info.Name = ... change the field in place only
    /// because SkillN_Info are fields, not properties.
    /// </summary>
    struct HunterSkillInfo
    {
        public int Level;
        public string Name, Explanation;
    }

    /// <summary>
    /// OriginClassType is the class shown when the screen opens and ChangeClassType is the current
    /// pick. Clear branches on whether they differ.
    /// </summary>
    private Server.ClassType OriginClassType;
    private Server.ClassType ChangeClassType;

    private UIType CurrUIType;

    /// <summary>
    /// Guards the child lookups and HunterModel.InitInstance so they run only on the first ShowUI.
    /// </summary>
    private bool isSettingPrefabs = false;
    private void SettingPrefabs()
    {
        // Outside the guard, so the panel reference is looked up again on every call.
        MenuContentsUI2Panel = GameObject.Find("MenuContentsUI2").transform.Find("Camera/Panel").GetComponent<UIPanel>();
        if (isSettingPrefabs == false)
        {
            HunterName = transform.Find("ClassInfo/Name").GetComponent<UILabel>();
            HunterExplanation = transform.Find("ClassInfo/Explanation").GetComponent<UILabel>();
            Warrior_Icon = transform.Find("RightAnchor/ClassIcon/Warrior/Icon").GetComponent<UISprite>();
            Warrior_Level = transform.Find("RightAnchor/ClassIcon/Warrior/lblLevel").GetComponent<UILabel>();
            Archer_Icon = transform.Find("RightAnchor/ClassIcon/Archer/Icon").GetComponent<UISprite>();
            Archer_Level = transform.Find("RightAnchor/ClassIcon/Archer/lblLevel").GetComponent<UILabel>();
            Magician_Icon = transform.Find("RightAnchor/ClassIcon/Magician/Icon").GetComponent<UISprite>();
            Magician_Level = transform.Find("RightAnchor/ClassIcon/Magician/lblLevel").GetComponent<UILabel>();

            Skill_Icon1 = transform.Find("LeftAnchor/SkillIcon/Skill_1").GetComponent<UISprite>();
            Skill_Icon2 = transform.Find("LeftAnchor/SkillIcon/Skill_2").GetComponent<UISprite>();
            Skill_Icon3 = transform.Find("LeftAnchor/SkillIcon/Skill_3").GetComponent<UISprite>();
            Skill_Icon4 = transform.Find("LeftAnchor/SkillIcon/Skill_4").GetComponent<UISprite>();
            Skill_Icon5 = transform.Find("LeftAnchor/SkillIcon/Skill_5").GetComponent<UISprite>();

            LeftAnchor = transform.Find("LeftAnchor");

            HunterModel = transform.Find("HunterObject").GetComponent<InventoryAvata>();

            // Runs once, before any Refresh call made by the Setting* methods.
            HunterModel.InitInstance();

            isSettingPrefabs = true;
        }
    }

    public void ShowUI(UIType _uiType, Action _cb = null)
    {
        // A null _cb leaves any earlier callback in place rather than clearing it.
        if (_cb != null)
            tempCB = _cb;

        UIOpen(OPTION.UICloser, MessageClose);

        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.ChangeHero);

        // Must run before HunterUISetting, which uses the widget references.
        SettingPrefabs();

        CurrUIType = _uiType;

        // Both fields start equal, so if the player closes without choosing, Clear takes the
        // callback branch instead of sending a request.
        ChangeClassType = OriginClassType = GHGlobal.instance.userInfo.startCharacterClassType;
        HunterUISetting(OriginClassType);

        // In tutorial mode the level labels are blanked. Otherwise each shows the localized "Lv"
        // text followed by that class's level.
        if(CurrUIType == UIType.Tutorial)
        {
            Warrior_Level.text = string.Empty;
            Archer_Level.text = string.Empty;
            Magician_Level.text = string.Empty;
        }
        else
        { 
            Warrior_Level.text = string.Format("{0} {1}", GetLoc.Get("Lv"), GHGlobal.instance.GetLevel(Server.ClassType.PC_Warrior).ToString());
            Archer_Level.text = string.Format("{0} {1}", GetLoc.Get("Lv"), GHGlobal.instance.GetLevel(Server.ClassType.PC_Archer).ToString());
            Magician_Level.text = string.Format("{0} {1}", GetLoc.Get("Lv"), GHGlobal.instance.GetLevel(Server.ClassType.PC_Magician).ToString());
        }

        
        // StopCoroutine with a string name only stops coroutines started by that name, which
        // matches the StartCoroutine call below. The restart keeps two fades from stacking.
        MenuContentsUI2Panel.alpha = 0;
        StopCoroutine("FadeInAnimation");
        StartCoroutine("FadeInAnimation");
    }

    IEnumerator FadeInAnimation()
    {
        // The step is 0.065 per frame, so starting from 0 it takes 16 frames to reach 1.04 (15
        // frames give 0.975). The line after the loop clamps the value back to 1.
        while (MenuContentsUI2Panel.alpha < 1)
        {
            MenuContentsUI2Panel.alpha += 0.065f;
            yield return null;
        }
        MenuContentsUI2Panel.alpha = 1;

        // The tutorial message appears only after the fade has finished.
        if (CurrUIType == UIType.Tutorial)
            ShortTimeMessage.instance.Init(GetLoc.Get("_Hunter_Free_Change"), new Vector3(0, 170, 0), 2, 80);
    }

    void HunterUISetting(Server.ClassType _classType)
    {
        // All three icons are reset with ConverHeroIconGName. The selected class then gets
        // ConverHeroIconBName, so only that one differs. Index 0 is warrior, 1 is archer and 2 is
        // magician.
        Warrior_Icon.spriteName = StringConverter.ConverHeroIconGName(0);

        Archer_Icon.spriteName = StringConverter.ConverHeroIconGName(1);

        Magician_Icon.spriteName = StringConverter.ConverHeroIconGName(2);

        // Any other class type resets only the icons; the text, skills and model keep their
        // previous values.
        switch (_classType)
        {
            case Server.ClassType.PC_Warrior:
                SettingWarrior();
                break;
            case Server.ClassType.PC_Archer:
                SettingArcher();
                break;
            case Server.ClassType.PC_Magician:
                SettingMagician();
                break;
        }
    }

    void SettingWarrior()
    {
        HunterName.text = GetLoc.Get("워리어");
        // Newlines in the localized text are replaced with spaces, so the description arrives as a
        // single line.
        HunterExplanation.text = GetLoc.Get("영웅선택_워리어").Replace('\n', ' ');

        Warrior_Icon.spriteName = StringConverter.ConverHeroIconBName(0);

        SettingSkillInfo(Server.ClassType.PC_Warrior);

        HunterModel.classType = Server.ClassType.PC_Warrior;
        // Passes true when in tutorial mode.
        HunterModel.Refresh(CurrUIType == UIType.Tutorial);
    }

    void SettingArcher()
    {
        HunterName.text = GetLoc.Get("아처");
        HunterExplanation.text = GetLoc.Get("영웅선택_아처").Replace('\n', ' ');

        Archer_Icon.spriteName = StringConverter.ConverHeroIconBName(1);

        SettingSkillInfo(Server.ClassType.PC_Archer);

        HunterModel.classType = Server.ClassType.PC_Archer;
        HunterModel.Refresh(CurrUIType == UIType.Tutorial);
    }

    void SettingMagician()
    {
        HunterName.text = GetLoc.Get("위자드");
        HunterExplanation.text = GetLoc.Get("영웅선택_소서리스").Replace('\n', ' ');

        Magician_Icon.spriteName = StringConverter.ConverHeroIconBName(2);

        SettingSkillInfo(Server.ClassType.PC_Magician);

        HunterModel.classType = Server.ClassType.PC_Magician;
        HunterModel.Refresh(CurrUIType == UIType.Tutorial);
    }

    void SettingSkillInfo(Server.ClassType _classType)
    {
        // Only the first element of each array is read.
        Dictionary<int, GlobalData.PlayerSkillAttribute[]> playerSkillMap = GlobalData.instance.playerDataMap[_classType].playerSkillAttributeMap;

        foreach (var keyPair in playerSkillMap)
        {
            GlobalData.PlayerSkillAttribute playerSkilldef = keyPair.Value[0];

            // The slot is chosen by skill type, not by dictionary order. Types outside A to E are
            // ignored. If two entries share a type, the one enumerated later wins. A slot with no
            // matching type keeps the data from the previously shown class.
            switch (playerSkilldef.SkillType)
            {
                case GlobalData.SkilllType.ActiveTypeA:
                    Skill_Icon1.spriteName = playerSkilldef.IconIndex;
                    Skill1_Info.Name = GetLoc.Get(playerSkilldef.Name);
                    Skill1_Info.Explanation = GetLoc.Get(playerSkilldef.Info);
                    // Stores -1 in tutorial mode; otherwise it takes the grade that skillGradeMap
                    // holds for this skill's Id.
                    Skill1_Info.Level = CurrUIType == UIType.Tutorial ? -1 : GHGlobal.classAttributeMap[_classType].skillGradeMap[playerSkilldef.Id];
                    break;
                case GlobalData.SkilllType.ActiveTypeB:
                    Skill_Icon2.spriteName = playerSkilldef.IconIndex;
                    Skill2_Info.Name = GetLoc.Get(playerSkilldef.Name);
                    Skill2_Info.Explanation = GetLoc.Get(playerSkilldef.Info);
                    Skill2_Info.Level = CurrUIType == UIType.Tutorial ? -1 : GHGlobal.classAttributeMap[_classType].skillGradeMap[playerSkilldef.Id];
                    break;
                case GlobalData.SkilllType.ActiveTypeC:
                    Skill_Icon3.spriteName = playerSkilldef.IconIndex;
                    Skill3_Info.Name = GetLoc.Get(playerSkilldef.Name);
                    Skill3_Info.Explanation = GetLoc.Get(playerSkilldef.Info);
                    Skill3_Info.Level = CurrUIType == UIType.Tutorial ? -1 : GHGlobal.classAttributeMap[_classType].skillGradeMap[playerSkilldef.Id];
                    break;
                case GlobalData.SkilllType.ActiveTypeD:
                    Skill_Icon4.spriteName = playerSkilldef.IconIndex;
                    Skill4_Info.Name = GetLoc.Get(playerSkilldef.Name);
                    Skill4_Info.Explanation = GetLoc.Get(playerSkilldef.Info);
                    Skill4_Info.Level = CurrUIType == UIType.Tutorial ? -1 : GHGlobal.classAttributeMap[_classType].skillGradeMap[playerSkilldef.Id];
                    break;
                case GlobalData.SkilllType.ActiveTypeE:
                    Skill_Icon5.spriteName = playerSkilldef.IconIndex;
                    Skill5_Info.Name = GetLoc.Get(playerSkilldef.Name);
                    Skill5_Info.Explanation = GetLoc.Get(playerSkilldef.Info);
                    Skill5_Info.Level = CurrUIType == UIType.Tutorial ? -1 : GHGlobal.classAttributeMap[_classType].skillGradeMap[playerSkilldef.Id];
                    break;
            }
        }
    }

    /// <summary>
    /// Each choice handler sets the pick and redraws. Despite the names, MessageArcherWarrior
    /// selects archer and MessageMagicianWarrior selects magician.
    /// </summary>
    private void MessageChoiceWarrior()
    {
        ChangeClassType = Server.ClassType.PC_Warrior;
        HunterUISetting(ChangeClassType);
    }

    private void MessageArcherWarrior()
    {
        ChangeClassType = Server.ClassType.PC_Archer;
        HunterUISetting(ChangeClassType);
    }

    private void MessageMagicianWarrior()
    {
        ChangeClassType = Server.ClassType.PC_Magician;
        HunterUISetting(ChangeClassType);
    }

    /// <summary>
    /// The popup sits 230 units to the right of LeftAnchor. Its y drops by 90 per slot: 95, 5, -85,
    /// -175, -265.
    /// </summary>
    private void MessageSkill_1_Press()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.transform.localPosition = new Vector3(LeftAnchor.localPosition.x + 230f, 95f, 0f);
            GuardianAwakeningInfo.instance.CustomSetting(Skill1_Info.Name, Skill1_Info.Explanation, Skill1_Info.Level);
        }
    }

    private void MessageSkill_2_Press()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.transform.localPosition = new Vector3(LeftAnchor.localPosition.x + 230f, 5f, 0f);
            GuardianAwakeningInfo.instance.CustomSetting(Skill2_Info.Name, Skill2_Info.Explanation, Skill2_Info.Level);
        }
    }

    private void MessageSkill_3_Press()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.transform.localPosition = new Vector3(LeftAnchor.localPosition.x + 230f, -85f, 0f);
            GuardianAwakeningInfo.instance.CustomSetting(Skill3_Info.Name, Skill3_Info.Explanation, Skill3_Info.Level);
        }
    }

    private void MessageSkill_4_Press()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.transform.localPosition = new Vector3(LeftAnchor.localPosition.x + 230f, -175f, 0f);
            GuardianAwakeningInfo.instance.CustomSetting(Skill4_Info.Name, Skill4_Info.Explanation, Skill4_Info.Level);
        }
    }

    private void MessageSkill_5_Press()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.transform.localPosition = new Vector3(LeftAnchor.localPosition.x + 230f, -265f, 0f);
            GuardianAwakeningInfo.instance.CustomSetting(Skill5_Info.Name, Skill5_Info.Explanation, Skill5_Info.Level);
        }
    }

    /// <summary>
    /// Hides the popup when the press ends, if the popup exists.
    /// </summary>
    private void MessageSkill_Release()
    {
        if (GuardianAwakeningInfo.instance)
        {
            GuardianAwakeningInfo.instance.HideExtraGrowthInfo();
        }
    }

    private void MessageClose()
    {
        UIClose();
    }

    /// <summary>
    /// Restores the main top menu, publishes the pick to MenuMainCastle, and marks the tutorial
    /// condition complete only when the current tutorial step index is 680.
    /// </summary>
    protected override bool Clear()
    {
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);

        MenuMainCastle.SelectCharacterType = ChangeClassType;

        if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 680)
            TutorialProcess.instance.CompleteCondition = true;

        if (OriginClassType != ChangeClassType)
        {
            // An id stays 0 if no entry in classAttributes has the matching class type.
            long originCharacterUID = 0;
            long changeCharacterUID = 0;
            for (int i = 0; i < GHGlobal.instance.classAttributes.Count; i++)
            {
                if (OriginClassType == GHGlobal.instance.classAttributes[i].classType)
                    originCharacterUID = GHGlobal.instance.classAttributes[i].characterUID;

                if (ChangeClassType == GHGlobal.instance.classAttributes[i].classType)
                    changeCharacterUID = GHGlobal.instance.classAttributes[i].characterUID;
            }

            // The request is sent only when initLoginData is set. On this branch tempCB is not
            // invoked.
            if (GHGlobal.instance.initLoginData)
                ServerMessage.instance.SendChangeSelectCharacter(originCharacterUID, changeCharacterUID, (short)ChangeClassType);
        }
        else
        {
            OtherContentsChangeHunter();
        }

        // Stops any running fade and forces the panel fully visible, so the shared panel is not
        // left partly transparent.
        StopCoroutine("FadeInAnimation");
        MenuContentsUI2Panel.alpha = 1;

        return true;
    }

    /// <summary>
    /// Set by ShowUI and cleared after one call, so each stored callback runs at most once.
    /// </summary>
    Action tempCB = null;
    public void OtherContentsChangeHunter()
    {
        if (tempCB != null)
        {
            tempCB();
            tempCB = null;
        }
    }
}
