/*
 * Drives one guardian slot button in a match screen: it shows the guardian's icon box, HP bar,
 * skill cooldown gauge, silence marker and revive price. Awake caches the child widgets by name.
 * SetIconByFriendGuardianID (explicit stats) or SetIconUID (owned guardian looked up by UID) then
 * fills the slot; an id of 0 hides it. A click either fires the linked MonsterFSM's active skill
 * or opens the revive window. The cooldown coroutine runs on a stage manager rather than on this
 * component, so its handle is kept in startCoolTimeCo and stopped through StopCoroutineCoolTime.
 * SetGuardianDieState grays the slot and, after a delay, shows the revive price in stage modes.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Hanoi;
using UnityEngine;

public partial class MatchAttackMonster : MonoBehaviour
{
    public int slotIndex;
    /// <summary>
    /// The attackGuardian fields describe the guardian in this slot; both icon setters fill them,
    /// and CloseUI zeroes them without touching any visuals.
    /// </summary>
    public long attackGuardianUID;
    public int attackGuardianMonsterID;
    public int attackGuardianID;
    public int attackGuardianLevel;
    public int attackGuardianSkillLevel;
    public int attackGuardianAwakeLevel;

    private UISprite hpGuage;
    /// <summary>
    /// Unscaled X scale of the HP bar, read once in Awake; setHPGuage multiplies it by the fill
    /// ratio.
    /// </summary>
    private float hpGuageOriginalSize;

    public UITexture guardianIcon;

    private UITexture reviveIcon;
    private UILabel revivePrice;
    private GameObject skillOnEffect;
    private UILabel skillCoolTime;
    private TextMesh skillText;

    private UISprite sliencesprite;

    private Transform m_guardianBoxPosition;
    private GameObject m_guardianBox;
    private GameObject m_go;

    private bool isAlly;
    /// <summary>
    /// Handle of the cooldown coroutine; it lives on StageRaidManager or GHStage, so
    /// StopAllCoroutines on this component does not end it.
    /// </summary>
    private Coroutine startCoolTimeCo;

    /// <summary>
    /// Battle unit bound to this slot; when it is null, a click can only lead to the revive window.
    /// </summary>
    public MonsterFSM guardian;

    private UISprite coolGuageSprite;
    private UISprite coolGuageSpriteBg;
    private UISprite skillSprite;

    /// <summary>
    /// Second click gate next to the Collider; both must be on for HelperGuardianOnClick to act.
    /// </summary>
    private bool colliderEnable = true;

    /// <summary>
    /// startTime and RefCoolTime hold the running cooldown's start and length; CoolEndTime_Change
    /// shifts startTime to shorten a running cooldown.
    /// </summary>
    private float startTime;
    private float RefCoolTime;
    private float currentRemainCoolTime;

    // 스킬버튼들의 애니메이션과 연결하여 사용합니다.
    float buttonAniWaitTime = 0.2f;

    /// <summary>
    /// Each cooldown end and each reset snaps the slot to normalSize and tweens it down to
    /// activeSize over one second.
    /// </summary>
    Vector3 normalSize = new Vector3(1.2f, 1.2f, 1.2f);
    Vector3 activeSize = new Vector3(0.9f, 0.9f, 1f);

    #region
    /// <summary>
    /// Hands the revive texture to GHGlobal.Release when the slot is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GHGlobal.Release(reviveIcon);
    }
    /// <summary>
    /// Hides the revive widgets whenever the slot is disabled; DelayColiderOn turns the icon back
    /// on after a later death.
    /// </summary>
    void OnDisable()
    {
        if (reviveIcon != null)
            reviveIcon.gameObject.SetActive(false);
        if (revivePrice != null)
            revivePrice.gameObject.SetActive(false);
    }
    /// <summary>
    /// ReviveIcon, RevivePrice, SkillOnEffect, SkillCoolTime, SkillSprite and SlienceSprite are
    /// optional and null-checked. SkillText, Mosnter1Hp, Mosnter1CoolGuage and Background are
    /// required: FindChild returns null for a missing child, and the chained GetComponent call then
    /// throws.
    /// </summary>
    void Awake()
    {
        m_go = gameObject;

        //Revive 관련 오브젝트가 있다면 Disable함
        var findObj = transform.FindChild("ReviveIcon");
        if (findObj)
        {
            reviveIcon = findObj.GetComponent<UITexture>();
            reviveIcon.gameObject.SetActive(false);
        }

        findObj = transform.FindChild("RevivePrice");
        if (findObj)
        {
            revivePrice = findObj.GetComponent<UILabel>();
            revivePrice.text = string.Empty;
        }

        findObj = transform.FindChild("SkillOnEffect");
        if (findObj)
            skillOnEffect = findObj.gameObject;

        //Skill Cool Time text
        findObj = transform.FindChild("SkillCoolTime");
        if (findObj)
        {
            skillCoolTime = findObj.GetComponent<UILabel>();
            skillCoolTime.text = string.Empty;
        }

        skillText = transform.FindChild("SkillText").GetComponent<TextMesh>();

        // HP 관련 읽기
        hpGuage = transform.FindChild("Mosnter1Hp").GetComponent<UISprite>();
        hpGuageOriginalSize = hpGuage.transform.localScale.x;

        coolGuageSprite = transform.FindChild("Mosnter1CoolGuage").GetComponent<UISprite>();
        coolGuageSpriteBg = transform.FindChild("Background").GetComponent<UISprite>();

        if (transform.FindChild("SkillSprite") != null)
        {
            skillSprite = transform.FindChild("SkillSprite").GetComponent<UISprite>();

            // The skill button sprite is never shown in BossRaid or WindowDungeon.
            if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
                skillSprite.gameObject.SetActive(false);
        }
        if (transform.FindChild("SlienceSprite") != null)
        {
            sliencesprite = transform.FindChild("SlienceSprite").GetComponent<UISprite>();
        }

        if (sliencesprite)
            sliencesprite.gameObject.SetActive(false);
        m_guardianBoxPosition = transform.FindChild("GuardianBoxPosition");
    }
    #endregion

    /// <summary>
    /// Clears only the identity fields; widgets, coroutines and the guardian box stay as they are.
    /// </summary>
    internal void CloseUI()
    {
        attackGuardianUID = 0;
        attackGuardianMonsterID = 0;
        attackGuardianID = 0;
        attackGuardianLevel = 0;
        attackGuardianSkillLevel = 0;
        attackGuardianAwakeLevel = 0;
    }

    // PVP에서 사용합니다. (친구 수호신, 상대방 수호신)
    public void SetIconByFriendGuardianID(int guardianID, int guardianLev, int guardianSkillLev, int _guardianAwakeLev, bool isAlly, long _uid = 0)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("guardianID = " + guardianID);

        // While the tutorial is at step 1900, the slot's collider is turned off;
        // HelperGuardianOnClick turns it back on at step 2250.
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 1900)
            GetComponent<Collider>().enabled = false;

        StagePropertie.RegisteUnload(this);

        // isAlly decides whether a click on a living guardian fires its skill; enemy slots never
        // do.
        this.isAlly = isAlly;
        coolGuageSprite.enabled = true;
        coolGuageSpriteBg.enabled = true;

        // 가드너 없음
        if (guardianID == 0)
        {
            HideSlot();
        }
        else
        {
            // Clears any cooldown left from a previous occupant before the new stats are written.
            ResetCoolTimeUI();

            attackGuardianUID = _uid;
            attackGuardianID = guardianID;
            attackGuardianLevel = guardianLev;
            attackGuardianSkillLevel = guardianSkillLev;
            attackGuardianAwakeLevel = _guardianAwakeLev;

            // attackGuardianMonsterID must be set before the bundle coroutine starts, because that
            // coroutine's first step runs inside StartCoroutine and reads it at once.
            GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
            attackGuardianMonsterID = guardianCollectRateAttribute.GuardianBaseID;

            // Runs on BundleManager's host and only makes the icon bundle ready; the visible icon
            // comes from the guardian box built by CreateGuardianBox.
            BundleManager.instance.StartCoroutine(SetIconByFriendGuardianID_CoBundle(guardianID, guardianLev, guardianSkillLev, isAlly));
            skillText.gameObject.SetActive(false);
            CreateGuardianBox(guardianID, guardianLev, guardianSkillLev, _guardianAwakeLev);
        }

        // Called for every request, including the empty-slot case that hides this slot.
        if (MatchModeManager.instance)
            MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(true);
    }

    public IEnumerator SetIconByFriendGuardianID_CoBundle(int guardianID, int guardianLev, int guardianSkillLev, bool isAlly)
    {
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.monsterAttributeMap[attackGuardianMonsterID].IconIndex));
    }

    /// <summary>
    /// Fills the slot from the player's own guardian, so the slot is always treated as an ally.
    /// </summary>
    public void SetIconUID(long guardianUID)
    {
        StagePropertie.RegisteUnload(this);

        isAlly = true;

        // 가드너 없음
        if (guardianUID == 0)
        {
            HideSlot();
        }
        else
        {
            ResetCoolTimeUI();

            attackGuardianUID = guardianUID;

            // The level, skill and awake values come from the stored GuardianInfo rather than from
            // parameters.
            Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(attackGuardianUID);
            attackGuardianMonsterID = guardianInfo.monsterAttribute.Id;
            attackGuardianID = guardianInfo.guardianID;
            attackGuardianLevel = (int)guardianInfo.lev;
            attackGuardianSkillLevel = guardianInfo.skillLev;
            attackGuardianAwakeLevel = guardianInfo.awakeLev;

            GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(attackGuardianID);

            GHGlobal.instance.StartCoroutine(SetIconUID_Bundle());

            skillText.gameObject.SetActive(false);
            CreateGuardianBox(attackGuardianID, attackGuardianLevel, attackGuardianSkillLevel, attackGuardianAwakeLevel);
        }


    }

    /// <summary>
    /// Stops early without GlobalData or with an empty slot; otherwise it waits for the icon bundle
    /// and then reapplies a death recorded while loading.
    /// </summary>
    public IEnumerator SetIconUID_Bundle()
    {
        if (GlobalData.instance == null)
            yield break;
        if (attackGuardianMonsterID == 0)
            yield break;

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.monsterAttributeMap[attackGuardianMonsterID].IconIndex));
        
        coolGuageSpriteBg.enabled = true;

        // In BossRaid the raid manager's saved state decides death, so a guardian already dead
        // when the slot is filled is shown grayed.
        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && BossRaidWarManager.instance &&
            BossRaidWarManager.instance.userGuardianInfo[BossRaidWarManager.instance.guardianIndexMap[attackGuardianID]].state == BossRaidWarManager.RaidGuardianStateType.Die)
            SetGuardianDieState();
        if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon && guardian != null && guardian.state == Attackable.State.Die)
            SetGuardianDieState();
    }

    /// <summary>
    /// Polled check for BossRaid fights; a guardian id missing from guardianIndexMap is ignored
    /// rather than looked up.
    /// </summary>
    public void CheckDie()
    {
        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && BossRaidWarManager.instance && GHStage.IsFight)
        {
            if (!BossRaidWarManager.instance.guardianIndexMap.ContainsKey(attackGuardianID))
                return;

            if (BossRaidWarManager.instance.userGuardianInfo[BossRaidWarManager.instance.guardianIndexMap[attackGuardianID]].state == BossRaidWarManager.RaidGuardianStateType.Die)
                SetGuardianDieState();
        }
    }

    // Monster Die후의 Roll을 돌린후 사용합니다.
    public void SetGaurdianRevive()
    {
        // A coroutine cannot be started on an inactive object, so an inactive slot skips the
        // revive visuals.
        if (m_go == null || !m_go.activeInHierarchy)
            return;

        if (GlobalData.instance.monsterAttributeMap.ContainsKey(attackGuardianMonsterID) == false && GHGlobal.ShowDebugLog)
            Debug.Log(attackGuardianMonsterID);

        // Reloads the icon texture with the AlphaTest shader, replacing the gray shader set by
        // SetGuardianDieState.
        StartCoroutine(SetGaurdianRevive_Bundle());

        coolGuageSpriteBg.enabled = true;

        if (reviveIcon)
            reviveIcon.gameObject.SetActive(false);
        if (revivePrice)
            revivePrice.text = string.Empty;

        if (skillSprite != null)
            skillSprite.spriteName = "skillOnE";
        if (skillOnEffect != null)
            skillOnEffect.SetActive(true);

        colliderEnable = true;
        GetComponent<Collider>().enabled = true;

        // Cancels a pending DelayColiderOn; that coroutine was started by name, so the by-name
        // stop finds it, and a revive inside the two-second window keeps the revive icon hidden.
        if (gameObject.activeInHierarchy)
            StopCoroutine("DelayColiderOn");
    }

    public IEnumerator SetGaurdianRevive_Bundle()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.monsterAttributeMap[attackGuardianMonsterID].IconIndex));
        // The texture load runs on BundleManager's host, so it carries on even if this slot stops
        // its own coroutines.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(guardianIcon, GlobalData.instance.monsterAttributeMap[attackGuardianMonsterID].IconIndex, StagePropertie.AlphaTest));
    }



    /// <summary>
    /// The host is StageRaidManager when one exists, otherwise GHStage; StopCoroutineCoolTime must
    /// make the same choice so it stops the coroutine on the right host.
    /// </summary>
    public void StartCoolTime(float coolTime)
    {
        if (StageRaidManager.instance)
            startCoolTimeCo = StageRaidManager.instance.StartCoroutine(StartCoolTimeCo(coolTime));
        else
            startCoolTimeCo = GHStage.instance.StartCoroutine(StartCoolTimeCo(coolTime));
    }

    private void StopCoroutineCoolTime()
    {
        if (startCoolTimeCo != null)
        {
            if (StageRaidManager.instance)
                StageRaidManager.instance.StopCoroutine(startCoolTimeCo);
            else
                GHStage.instance.StopCoroutine(startCoolTimeCo);
        }
    }

    /// <summary>
    /// The host-side cooldown is stopped first because StopAllCoroutines below only reaches
    /// coroutines started on this component.
    /// </summary>
    public void SetGuardianDieState()
    {
        StopCoroutineCoolTime();

        if (GlobalData.instance.monsterAttributeMap.ContainsKey(attackGuardianMonsterID) == false && GHGlobal.ShowDebugLog)
            Debug.Log(attackGuardianMonsterID);

        // The icon is looked up again under the current guardian box so the gray shader lands on
        // the box that exists now.
        guardianIcon = transform.FindChild("GuardianBoxPosition/GuardianBox_General/UI/GuardianIcon").GetComponent<UITexture>();
        if (guardianIcon)
        {
            guardianIcon.shader = StagePropertie.GrayWithAlpha;
        }

        // Unity's overloaded null check, which is true once this component has been destroyed.
        if (this == null)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("this == null");
        }
        else
        {
            // Ends the skill text motion, the bundle loads and any earlier DelayColiderOn running
            // on this slot.
            StopAllCoroutines();
        }

        // colliderEnable is set back on here, but the Collider itself is switched off for two
        // seconds by DelayColiderOn.
        colliderEnable = true;

        if (coolGuageSprite)
            coolGuageSprite.fillAmount = 0;
        if (coolGuageSpriteBg)
            coolGuageSpriteBg.enabled = false;


        if (skillSprite != null)
            skillSprite.enabled = false;
        if (skillCoolTime != null)
            skillCoolTime.text = string.Empty;
        if (skillOnEffect != null)
            skillOnEffect.SetActive(false);

        if (skillText)
            skillText.gameObject.SetActive(false);

        // Started by name so SetGaurdianRevive can cancel it with StopCoroutine("DelayColiderOn").
        if (gameObject.activeInHierarchy)
            StartCoroutine("DelayColiderOn", 2);
    }

    /// <summary>
    /// Blocks clicks right after a death, then turns the slot into a revive button in Stage and
    /// StageRaid modes.
    /// </summary>
    IEnumerator DelayColiderOn(float waitTime)
    {
        GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(waitTime);
        GetComponent<Collider>().enabled = true;

        if (StagePropertie.IsStageOrStageRaid)
        {
            if (skillSprite != null)
            {
                skillSprite.spriteName = "reviveE";
                skillSprite.enabled = true;
            }

            if (reviveIcon)
            {
                reviveIcon.gameObject.SetActive(true);

                reviveIcon.shader = StagePropertie.AlphaTest;
            }

            if (revivePrice)
            {
                // The price shown is the RevivalCrystal value from the guardian's attribute
                // record.
                GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(attackGuardianID);
                revivePrice.text = guardianCollectRateAttribute.RevivalCrystal.ToString();
            }
        }
    }

    public void OnClick()
    {
        HelperGuardianOnClick();
    }

    public void HelperGuardianOnClick()
    {
        // Before tutorial step 2250, clicks on the guardian with id 800163 are ignored.
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index < 2250 && attackGuardianID == 800163)
            return;

        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 2250)
            GetComponent<Collider>().enabled = true;

        // Either gate being off, during a cooldown or the post-death delay, drops the click.
        if (colliderEnable == false || GetComponent<Collider>().enabled == false)
            return;

        // ArenaTest being present lets clicks through even before login data is loaded.
        if (ArenaTest.instance == null && GHGlobal.instance.initLoginData == false)
            return;

        // The && binds tighter than ||, so the MatchModeManager test is tied only to IsFight;
        // Stage and StageRaid accept clicks whether or not a fight is running, and InfiniteWar
        // always accepts them.
        if (MatchModeManager.instance && GHStage.IsFight || StagePropertie.IsStageOrStageRaid ||
            StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar || (BossRaidWarManager.instance && GHStage.IsFight) || (WindowDungeonManager.instance && GHStage.IsFight))
        {
            // For a living guardian, an ally click uses the skill. For a dead one, the revive
            // window opens only in Stage or StageRaid and only when revival is allowed.
            if (guardian)
            {
                if (guardian.IsDie() == false)
                {
                    if (isAlly)
                        UserGuardianActiveSkill();
                }
                else if (GHStage.useableGuardianRevival)
                {
                    if (StagePropertie.GameMode == GHGlobal.GameMode.Stage ||
                        StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
                    {
                        if (attackGuardianID != 0)
                            ReviveGuardianUI.instance.Init(attackGuardianID, this);
                    }
                }
            }
            else
            {
                // With no unit bound, only an ally slot in a running Stage or StageRaid fight can
                // open the revive window.
                if (isAlly && GHStage.useableGuardianRevival)
                {
                    if (StagePropertie.IsStageOrStageRaid)
                    {
                        if (attackGuardianID != 0 && GHStage.instance.isFight)
                            ReviveGuardianUI.instance.Init(attackGuardianID, this);
                    }
                }
            }
        }
    }


    /// <summary>
    /// The skill fires only when the unit is not transformed, silenced, stunned or frozen, and when
    /// its own check allows casting in its current live or dead state.
    /// </summary>
    public void UserGuardianActiveSkill()
    {
        if (!guardian.GetischangeAppearnce() && !guardian.GetisSilence() && !guardian.GetisStun()
            && !guardian.GetisDisabledAttackedTypeMap(Attackable.AttackedType.Frozen) && guardian.GetisAbleSkillWhenDeadAndAlive())
        {
            guardian.UseActiveSkill();
            StartCoroutine(skillTextMotion());
        }
    }

    /// <summary>
    /// Shows the localized active skill name followed by "!", grows it to scale 11 over one second,
    /// holds until two seconds have passed, then shrinks it over half a second and hides it.
    /// </summary>
    IEnumerator skillTextMotion()
    {
        skillText.gameObject.SetActive(true);

        Dictionary<int, GlobalData.GuardianSkillAttribute> guardianActiveSkillAttributeMap = GlobalData.instance.guardianActiveSkillAttributeMap;
        GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(attackGuardianID);

        // An active skill id missing from the map yields an empty title, so only "!" is
        // localized-free text shown.
        string activeSkillTitle = guardianActiveSkillAttributeMap.ContainsKey(guardianCollectRateAttribute.ActiveID) ? guardianActiveSkillAttributeMap[guardianCollectRateAttribute.ActiveID].SkillName : string.Empty;
        skillText.text = string.Format("{0}!", GetLoc.Get(activeSkillTitle));

        iTween.ScaleTo(skillText.gameObject, new Vector3(11, 11, 11), 1);
        yield return new WaitForSeconds(2);

        iTween.ScaleTo(skillText.gameObject, new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.5f);

        skillText.gameObject.SetActive(false);
    }



    /// <summary>
    /// Zero hides the bar. A positive value shows it and scales its width, for example an original
    /// width of 100 and a fill of 0.4 gives 40. The Y scale is always reset to 12.
    /// </summary>
    public void setHPGuage(float fillAmount)
    {
        if (fillAmount == 0)
        {
            hpGuage.enabled = false;
        }
        else
        {
            // A negative value leaves the bar's visibility as it was but still scales its width.
            if (fillAmount > 0)
            {
                hpGuage.enabled = true;
            }

            hpGuage.transform.localScale = new Vector3(hpGuageOriginalSize * fillAmount, 12f, 1);
        }
    }

    /// <summary>
    /// Ready when the gauge is at or below 1%; the cooldown coroutine and SetGuardianDieState both
    /// set it to exactly 0.
    /// </summary>
    public bool CanActiveCoolTime()
    {
        return coolGuageSprite.fillAmount <= 0.01f;
    }

    /// <summary>
    /// Restarts the cooldown from full, dropping any remaining time.
    /// </summary>
    internal void StopAndStartCoolTime(float _coolTime)
    {
        StopCoroutineCoolTime();
        StartCoolTime(_coolTime);
    }

    public void SetStartTime(float _starttime)
    {
        startTime = _starttime;
    }
    public float GetStartTime()
    {
        return startTime;
    }
    /// <summary>
    /// Shortens a running cooldown by a fraction of its length: with RefCoolTime 10 and fPercentage
    /// 0.3, startTime moves 3 seconds earlier. The coroutine then sees 3 more seconds elapsed and
    /// ends 3 seconds sooner through its ratio check.
    /// </summary>
    public void CoolEndTime_Change(float fPercentage)
    {
        float endTime = RefCoolTime * fPercentage;
        // Reached when the fraction covers the whole cooldown, or when RefCoolTime is 0 because no
        // cooldown is running.
        if (RefCoolTime - endTime <= 0f)
        {
            startTime = RefCoolTime - (Time.time - startTime);
        }
        else
        {
            startTime -= endTime;
        }
    }
    public float GetcurrentRemainCoolTime()
    {
        return currentRemainCoolTime;
    }

    // 버튼 쿨타임을 연출한다. 시작하기전에 CoolTime으로 gauge sprite가 full이되도록
    IEnumerator StartCoolTimeCo(float coolTime)
    {
        // startTime is taken before the button wait below, so that 0.2 seconds counts toward the
        // cooldown.
        startTime = Time.time;
        RefCoolTime = coolTime;
        float endTime = startTime + coolTime;
        
        // Only MonsterArena keeps colliderEnable on, but the Collider itself is still disabled
        // there.
        if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena)
            colliderEnable = false;

        GetComponent<Collider>().enabled = false;
        if (coolGuageSprite)
        {
            coolGuageSprite.fillAmount = 1;

            if (skillSprite != null)
                skillSprite.spriteName = "skillOffE";
            if (skillOnEffect != null)
                skillOnEffect.SetActive(false);


            yield return new WaitForSeconds(buttonAniWaitTime);
            // A coolTime of zero or less skips the loop, so the gauge goes straight to 0 with no
            // division.
            while (Time.time < endTime)
            {
                currentRemainCoolTime = coolTime - (Time.time - startTime);
                // The gauge drains linearly: with coolTime 10 and 2.5 seconds elapsed, the fill is
                // 0.75 and the label reads the remaining 7.5 formatted with no decimals.
                coolGuageSprite.fillAmount = 1 - (Time.time - startTime) / coolTime;
                if (skillCoolTime != null)
                    skillCoolTime.text = string.Format("{0:n0}", coolTime - (Time.time - startTime));
                yield return null;

                // This check uses startTime, which CoolEndTime_Change may have moved, so a
                // shortened cooldown ends here before the endTime fixed at the start.
                if ((Time.time - startTime) / coolTime >= 1)
                    break;
            }
            // Zeroing RefCoolTime lets a later CoolEndTime_Change call fall into its first branch.
            startTime = 0;
            RefCoolTime = 0;
            coolGuageSprite.fillAmount = 0;

            if (skillCoolTime != null)
                skillCoolTime.text = string.Empty;

            // A guardian in its changed appearance keeps the off sprite; a slot with no unit
            // always shows the on sprite.
            if (skillSprite != null)
            {
                if (guardian != null)
                {
                    if (!guardian.GetischangeAppearnce())
                    {
                        skillSprite.spriteName = "skillOnE";
                    }
                }
                else
                {
                    skillSprite.spriteName = "skillOnE";
                }
            }
            if (skillOnEffect != null)
                skillOnEffect.SetActive(true);

            // Pops the button from normalSize down to activeSize to mark it usable again.
            gameObject.transform.localScale = normalSize;
            iTween.ScaleTo(gameObject, activeSize, 1f);
            
        }
        else
        {
            // Without a gauge sprite, the slot simply waits out the cooldown with no visuals.
            yield return new WaitForSeconds(coolTime);
        }

        // Both gates reopen only after the full cooldown, and a legacy Animation, if present,
        // plays as the ready cue.
        colliderEnable = true;
        GetComponent<Collider>().enabled = true;

        if (GetComponent<Animation>())
            GetComponent<Animation>().Play();
    }


    
    /// <summary>
    /// Deactivates the whole slot object, which also fires OnDisable and hides the revive widgets.
    /// </summary>
    void HideSlot()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports whether the revive icon is switched on by itself; reviveIcon must have been found in
    /// Awake.
    /// </summary>
    public bool isReviveIcon()
    {
        if (reviveIcon.gameObject.activeSelf == false)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Stops only this component's coroutines, hides the HP bar, empties the gauge, shows the skill
    /// as ready and reopens both click gates; a cooldown running on a stage manager keeps going.
    /// </summary>
    internal void ResetCoolTimeUI()
    {
		StopAllCoroutines();

		// This scale is replaced a few lines below by normalSize before the tween.
		gameObject.transform.localScale = activeSize;
		setHPGuage(0);
		startTime = 0;
		RefCoolTime = 0;
		coolGuageSprite.fillAmount = 0;
		if (skillCoolTime != null)
			skillCoolTime.text = string.Empty;
		if (skillSprite != null)
			skillSprite.spriteName = "skillOnE";
		if (skillOnEffect != null)
			skillOnEffect.SetActive(true);

		gameObject.transform.localScale = normalSize;
		iTween.ScaleTo(gameObject, activeSize, 1f);

		colliderEnable = true;
		GetComponent<Collider>().enabled = true;
    }

	/// <summary>
	/// Applies the same reset as ResetCoolTimeUI, step for step.
	/// </summary>
	internal void InitCoolTimeUI()
	{
		StopAllCoroutines();

		gameObject.transform.localScale = activeSize;
		setHPGuage(0);
		startTime = 0;
		RefCoolTime = 0;
		coolGuageSprite.fillAmount = 0;
		if (skillCoolTime != null)
			skillCoolTime.text = string.Empty;
		if (skillSprite != null)
			skillSprite.spriteName = "skillOnE";
		if (skillOnEffect != null)
			skillOnEffect.SetActive(true);

		gameObject.transform.localScale = normalSize;
		iTween.ScaleTo(gameObject, activeSize, 1f);

		colliderEnable = true;
		GetComponent<Collider>().enabled = true;
	}

	// 침묵 아이콘 노출
	public IEnumerator SilenceIconLive(bool _isboolen, float _time)
    {
        // The caller must start this as a coroutine. With true, the marker shows and hides again
        // after _time seconds; with false it is hidden at once.
        if (sliencesprite != null)
        {
            sliencesprite.gameObject.SetActive(_isboolen);
        }

        if (_isboolen)
        {
            yield return new WaitForSeconds(_time);
            sliencesprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns off the skill glow when the slot has one; a slot without SkillOnEffect does nothing.
    /// </summary>
    public void HideEffect()
    {
        if (skillOnEffect)
        {
            StopCoroutine("StartCoolTimeCo");

            skillOnEffect.SetActive(false);
        }
    }


    /// <summary>
    /// FindObjectsOfType returns only active instances, so hidden slots keep their effect state.
    /// </summary>
    internal static void HideAllEffect()
    {
        MatchAttackMonster[] allMatchAttackMonsters = FindObjectsOfType(typeof(MatchAttackMonster)) as MatchAttackMonster[];
        foreach (MatchAttackMonster matchAttackMonster in allMatchAttackMonsters)
        {
            matchAttackMonster.HideEffect();
        }      
    }

    /// <summary>
    /// true shows the skill-ready sprite and false shows the cooling sprite; a slot without
    /// SkillSprite ignores the call.
    /// </summary>
    public void SetSkillSprite(bool _boolen)
    {
        string tempString = string.Empty;

        if (_boolen)
            tempString = "skillOnE";
        else
            tempString = "skillOffE";

        if (skillSprite != null)
            skillSprite.spriteName = tempString;
    }

    /// <summary>
    /// Replaces the displayed guardian box with one built from the given stats.
    /// </summary>
    private void CreateGuardianBox(int _id, int _lev, int _skillLev, int _awakeLev)
    {
        if (m_guardianBox != null)
        {
            // Destroy is deferred to the end of the frame, so the old box still exists for the
            // rest of this call.
            Destroy(m_guardianBox);
        }

        // Both icon setters build the box through this friend-info path, including SetIconUID for
        // an owned guardian.
        Client.GuardianInfo guardianInfo = GHGlobal.instance.GetGuardianInfoFromFriendInfo(_id, _lev, _skillLev, _awakeLev);
        m_guardianBox = GHGlobal.instance.CreateGuardianBoxGeneral(m_guardianBoxPosition, guardianInfo, GuardianBox_General.BoxGroupType.eNoneGroup);
        // guardianIcon is found again under the box's fixed child path so later gray-shader and
        // texture calls target this box's icon.
        guardianIcon = transform.FindChild("GuardianBoxPosition/GuardianBox_General/UI/GuardianIcon").GetComponent<UITexture>();
    }
}
