/*
 * Drives an on-screen skill button: it turns touch presses into short-lived Hit and Release flags,
 * animates cooldown fills and swaps which attack the button fires for a timed window. OnPress sets
 * Hit or Release, callers poll those properties, and the next Update clears a flag once a read has
 * returned true. Coroutines fill sprite.fillAmount from start and end timestamps that
 * CoolTime_decrease can pull earlier while they run. InitPrefab or OnAwake must run before OpenUI,
 * because OnAwake finds the filled sprite, remembers its name and adds the button to the shared
 * static list that OnDestroyTouch empties.
 */
using UnityEngine;
using System.Collections;

public class GHScreenButton : GHScreenTouch
{
	/// <summary>
	/// Holds every button whose OnAwake has run; each removes itself on destroy, and the list is
	/// released once its size reaches 0.
	/// </summary>
	static public BetterList<GHScreenButton> gHScreenButtons = new BetterList<GHScreenButton>();
    public int CurrentSkillID { get; set; }

    public bool isEnable;
    public KeyCode keycode;
    public UIFilledSprite sprite;

    public bool Pressing { get; private set; }

    /// <summary>
    /// Reading true arms pumpMessage so the next Update clears hit. Any assignment, true or false,
    /// re-arms the read, sets Pressing, clears release and restamps inputTime.
    /// </summary>
    public bool Hit
    {
        get
        {
            if (hit)
            {
                pumpMessage = true;
            }
            return hit;
        }
        set
        {
            pumpMessage = false;
            Pressing = true;
            release = false;
            inputTime = Time.time;
            hit = value;
        }
    }

    /// <summary>
    /// Reading true arms releasePumpMessage so the next Update sets Release back to false; only
    /// assigning true clears Pressing.
    /// </summary>
    public bool Release
    {
        get
        {
            if (release)
            {
                releasePumpMessage = true;
            }
            return release;
        }
        set
        {
            if(value)
            {
                Pressing = false;
            }
            release = value;
        }
    }
    
    /// <summary>
    /// Seconds since Hit was last assigned; it keeps growing after release until the next press.
    /// </summary>
    public float HoldTime
    {
        get
        {
            return Time.time - inputTime;
        }
    }

    private string originalSpriteName;
    private bool hit;
    private bool pumpMessage;
    private bool release;
    private bool releasePumpMessage;
    private float inputTime;

    private float skillstarttime;
    private float skillendtime;
    /// <summary>
    /// Delay, in seconds, between greying the button and starting the cooldown fill.
    /// </summary>
    float buttonAniWaitTime = 0.2f;
    private float savecooltime;
    public PlayerAttackBase.CustomAttack originalAttack;
    public PlayerAttackBase.CustomAttack currentAttack;

    private bool isUseSkill = true;
    public UIImageButton uIImageButton;
    public bool isInstantSkillEnable = false;
    private bool initPrefab = false;
    private bool excuteAwake = false;

    private float startchangetime;
    private float endchangetime;
    private float savechangecooltime;

    /// <summary>
    /// Remembers the newest timed override so an older StartInstantEnableSkillID coroutine does not
    /// undo a newer one.
    /// </summary>
    public int lastInstantEnableSkillID;
    /// <summary>
    /// Setting this also resets currentAttack and CurrentSkillID to the new attack, so any
    /// swapped-in skill is dropped.
    /// </summary>
    public PlayerAttackBase.CustomAttack OriginalAttack
    {
        get
        {
            return originalAttack;
        }
        set
        {
            originalAttack = value;
            currentAttack = originalAttack;
            CurrentSkillID = originalAttack.skillID;
        }
    }

    /// <summary>
    /// Registers the button for coroutine stopping, then shows or hides it. With init it restores
    /// the first sprite, a full fill and native size. The whole object is toggled off and on for
    /// the three gauge sprite names, which re-runs its OnDisable and OnEnable. Colour is reset to
    /// white whether or not the button is enabled.
    /// </summary>
    public void OpenUI(bool init)
    {
        SceneLoader.needStopAllCorutineComponents.Add(this);
        if (isEnable)
        {
            if (init == true)
            {
                sprite.spriteName = originalSpriteName;
                sprite.fillAmount = 1.0f;
                sprite.MakePixelPerfect();

                if (originalSpriteName == "ingameGaugeFore0" ||
                    originalSpriteName == "ingameGaugeFore1" ||
                    originalSpriteName == "ingameGaugeFore2")
                {
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                }
            }
        }

        sprite.enabled = isEnable;
        GetComponent<Collider>().enabled = isEnable;

        sprite.color = Color.white;
    }

    /// <summary>
    /// Clears all input flags on every call, but runs OnAwake only on the first.
    /// </summary>
    public void InitPrefab()
    {
        hit = false;
        pumpMessage = false;
        Pressing = false;
        release = false;
        releasePumpMessage = false;

        if (initPrefab == false)
        {
            OnAwake();

            initPrefab = true;
        }
    }
    
    protected override void OnAwake()
    {
        // Guard so a second call does not add the button to gHScreenButtons twice or re-read the
        // sprite.
        if (excuteAwake == true) return;
        excuteAwake = true;

        base.OnAwake();
		gHScreenButtons.Add(this);

        uIImageButton = GetComponent<UIImageButton>();

        
        // Includes inactive children; the first filled sprite found becomes the cooldown sprite,
        // and if none exists the inspector value and a null originalSpriteName remain.
        UIFilledSprite[] sprites = GetComponentsInChildren<UIFilledSprite>(true);
        if (sprites.Length > 0)
        {
            sprite = sprites[0];
            originalSpriteName = sprite.spriteName;
        }
    }

    void OnDestroy()
    {
        OnDestroyTouch();
    }

    protected override void OnDestroyTouch()
    {
        base.OnDestroyTouch();

        if (gHScreenButtons != null)
        {
            gHScreenButtons.Remove(this);

            // When the last button goes, the shared list's storage is released.
            if (gHScreenButtons.size == 0)
            {
                gHScreenButtons.Release();
            }
        }
    }

    public override bool IsPressing()
    {
        return Pressing;
    }

    /// <summary>
    /// Flags live until a consumer has read them as true; an unread Hit stays set across frames.
    /// </summary>
    void Update()
    {
		if (pumpMessage)
		{
			hit = false;
		}
		if (releasePumpMessage)
		{
			releasePumpMessage = false;
			Release = false;
		}
    }

    void OnPress(bool isPressed)
    {
        // Input is ignored until the selected player reports a fully loaded mesh; with no selected
        // player, input passes.
        if (Player.SelectPlayer != null && Player.SelectPlayer.GetReadyState() != Player.ReadyState.LoadCompleteMesh )
        {
            return;
        }
        //보스월드 이동중이면
        if (BossRaidWarManager.instance )
        {
            // During the boss-world camera walk, both presses and releases are dropped.
            if (RaidBossAnimationPlayer.ingCameraWalk)
                return;
        }

        if (isPressed)
        {
            Hit = true;
        }

        if (!isPressed)
        {
            Release = true;
        }
    }

    

    /// <summary>
    /// Coroutines cannot start on an inactive object, so the call is skipped. The bool test on
    /// sprite uses Unity's object check, so a missing or destroyed sprite also skips it.
    /// </summary>
    internal void StartCoolTime(float coolTime)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (sprite == true)
        {
            StartCoroutine(StartCoolTimeCo(coolTime));
        }
    }

    /// <summary>
    /// Example: coolTime 10 started at t=0 greys the button with fill 0.99, waits 0.2 s, then sets
    /// fill to t/10, so 0.5 at t=5, until skillendtime. It then allows use and waits until mana
    /// covers the raw UseSp before turning white and playing the animation. It exits with no
    /// animation and stays grey if the player, attack or skill is null.
    /// </summary>
    IEnumerator StartCoolTimeCo(float coolTime)
    {
        isUseSkill = false;

        skillstarttime = Time.time;
        skillendtime = skillstarttime + coolTime;

        savecooltime = coolTime;

        sprite.color = Color.gray;
        sprite.fillAmount = 0.99f;

        yield return new WaitForSeconds(buttonAniWaitTime);

        while (Time.time < skillendtime)
        {
            sprite.fillAmount = (Time.time - skillstarttime) / coolTime;
            yield return null;
        }

        yield return null;

        isUseSkill = true;
        sprite.fillAmount = 1.0f;

        while (true)
        {
            if (Player.SelectPlayer == null || currentAttack == null || currentAttack.skill == null)
                yield break;

            if (currentAttack.skill.UseSp <= Player.SelectPlayer.manaPoint)
            {
                sprite.color = Color.white;
                break;
            }

            yield return null;
        }

        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Checks run in order: mana against raw UseSp, a hidden sprite or one named "btnSkBase",
    /// player silence, then the cooldown flag.
    /// </summary>
    public bool Get_isUseSkill(float _playerManapoint)
    {
        if (currentAttack.skill.UseSp > _playerManapoint)
        {
            return false;
        }

        if (sprite.enabled == false || sprite.spriteName == "btnSkBase")
        {
            return false;
        }

        if (Player.SelectPlayer.GetisSilence())
        {
            return false;
        }

        return isUseSkill;
    }

    /// <summary>
    /// Moves both the start and end of the running cooldown earlier by fPercent of the saved
    /// cooldown, so the fill jumps forward. Example: saved 10 s with fPercent 0.2 shifts both by 2
    /// s. The shift is capped so the end stays 0.1 s ahead of now: with 1 s left, only 0.9 s. The
    /// skill-change timer is shifted the same way.
    /// </summary>
    public void CoolTime_decrease(float fPercent)
    {
        //쿨타임을 조정 합니다.

        float coolTime = savecooltime * fPercent;
        float sumCoolTimeMax = skillendtime - Time.time - 0.1f;

        if (coolTime >= sumCoolTimeMax)
        {
            coolTime = sumCoolTimeMax;
        }

        skillendtime -= coolTime;
        skillstarttime -= coolTime;


        coolTime = savechangecooltime * fPercent;
        sumCoolTimeMax = endchangetime - Time.time - 0.1f;

        if (coolTime >= sumCoolTimeMax)
        {
            coolTime = sumCoolTimeMax;
        }

        startchangetime -= coolTime;
        endchangetime -= coolTime;
    }

    internal void ResetSkillID()
    {
        CurrentSkillID = originalAttack.skillID;
    }

    /// <summary>
    /// Uses the raw UseSp, unlike ResetSprite, which applies gem reductions first.
    /// </summary>
    public void UpdateLockState(float currentMana)
    {
        if(currentAttack.skill.UseSp > currentMana)
        {
            sprite.color = Color.grey;
        }
        else
        {
            sprite.color = Color.white;
        }
    }

    /// <summary>
    /// Only attacks that have follow-ups start the swap.
    /// </summary>
    internal void InstantEnableSkill(PlayerAttackBase.CustomAttack attack)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if(attack.nextCustomAttackMap.Count != 0)
        {
            StartCoroutine(StartInstantEnableSkill(attack));
        }
    }

    internal void ChangeSkill(PlayerAttackBase.CustomAttack attack)
    {
        if (attack.nextCustomAttackMap.Count != 0)
        {
            StartCoroutine(StartChangeSkill(attack));
        }
    }

    /// <summary>
    /// The follow-up is the one mapped to this button's keycode. Its grade comes from the player's
    /// class attributes, and grade 0 leaves the button unchanged. Otherwise the follow-up is shown
    /// for attack.lockActionTime, then the button reverts to originalAttack, not to attack.
    /// </summary>
    IEnumerator StartInstantEnableSkill(PlayerAttackBase.CustomAttack attack)
    {
        int skillGrade = GHGlobal.classAttributeMap[Player.SelectPlayer.classType].skillGradeMap[attack.nextCustomAttackMap[keycode].skillID];
        if (skillGrade == 0)
        {
            yield break;
        }

        isInstantSkillEnable = true;
        currentAttack = attack.nextCustomAttackMap[keycode];
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        CurrentSkillID = currentAttack.skillID;
        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(attack.lockActionTime);
        isInstantSkillEnable = false;
        currentAttack = originalAttack;
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        CurrentSkillID = currentAttack.skillID;
        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Example: coolTime 10 with ReduceCoolTimeTypeA 0.3 gives 7. A reduction of 0.7 would give 3,
    /// which is raised to the floor of 5, half the base. Types other than A to C return the
    /// cooldown unchanged.
    /// </summary>
    public static float GetActiveCoolTimeByGem(GlobalData.SkilllType skillType, float coolTime)
    {
        float returnValue = 0;
        switch (skillType)
        {
            case GlobalData.SkilllType.ActiveTypeA:
                returnValue = coolTime - (coolTime * Player.SelectPlayer.ReduceCoolTimeTypeA);
                if (returnValue < coolTime * 0.5)
                {
                    returnValue = coolTime * 0.5f;
                }
                break;
            case GlobalData.SkilllType.ActiveTypeB:
                returnValue = coolTime - (coolTime * Player.SelectPlayer.ReduceCoolTimeTypeB);
                if (returnValue < coolTime * 0.5)
                {
                    returnValue = coolTime * 0.5f;
                }

                break;
            case GlobalData.SkilllType.ActiveTypeC:
                returnValue = coolTime - (coolTime * Player.SelectPlayer.ReduceCoolTimeTypeC);
                if (returnValue < coolTime * 0.5)
                {
                    returnValue = coolTime * 0.5f;
                }

                break;
            default:
                returnValue = coolTime;
                break;
        }

        return returnValue;
    }



    /// <summary>
    /// Same rule as the cooldown helper, but types D and E are also reduced. The result never drops
    /// below half of currentAttackUseSp.
    /// </summary>
    public static float GetActiveUseSpByGem(GlobalData.SkilllType skillType, float currentAttackUseSp)
    {
        float returnValue = 0;
        switch (skillType)
        {
            case GlobalData.SkilllType.ActiveTypeA:
                returnValue = currentAttackUseSp - (currentAttackUseSp * Player.SelectPlayer.ReduceUseSpTypeA);
                if (returnValue < currentAttackUseSp * 0.5)
                {
                    returnValue = currentAttackUseSp * 0.5f;
                }
                break;
            case GlobalData.SkilllType.ActiveTypeB:
                returnValue = currentAttackUseSp - (currentAttackUseSp * Player.SelectPlayer.ReduceUseSpTypeB);
                if (returnValue < currentAttackUseSp * 0.5)
                {
                    returnValue = currentAttackUseSp * 0.5f;
                }
                break;
            case GlobalData.SkilllType.ActiveTypeC:
                returnValue = currentAttackUseSp - (currentAttackUseSp * Player.SelectPlayer.ReduceUseSpTypeC);
                if (returnValue < currentAttackUseSp * 0.5)
                {
                    returnValue = currentAttackUseSp * 0.5f;
                }
                break;
            case GlobalData.SkilllType.ActiveTypeD:
                returnValue = currentAttackUseSp - (currentAttackUseSp * Player.SelectPlayer.ReduceUseSpTypeD);
                if (returnValue < currentAttackUseSp * 0.5)
                {
                    returnValue = currentAttackUseSp * 0.5f;
                }
                break;
            case GlobalData.SkilllType.ActiveTypeE:
                returnValue = currentAttackUseSp - (currentAttackUseSp * Player.SelectPlayer.ReduceUseSpTypeE);
                if (returnValue < currentAttackUseSp * 0.5)
                {
                    returnValue = currentAttackUseSp * 0.5f;
                }
                break;
            default:
                returnValue = currentAttackUseSp;
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// The cooldown is gem-reduced and measured from the start of the swap, so
    /// attack.lockActionTime counts toward it. The follow-up is shown first, then attack itself
    /// (not originalAttack) is restored in grey while the fill runs. ResetSprite ends the cooldown.
    /// </summary>
    IEnumerator StartChangeSkill(PlayerAttackBase.CustomAttack attack)
    {
        float coolTime = attack.skill.CoolTime;

        coolTime = GetActiveCoolTimeByGem(attack.skill.SkillType, coolTime);

        savechangecooltime = coolTime;

        startchangetime = Time.time;
        endchangetime = startchangetime + coolTime;

        sprite.fillAmount = 0.99f;



        isInstantSkillEnable = true;
        currentAttack = attack.nextCustomAttackMap[keycode];
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        uIImageButton.target.MakePixelPerfect();
        CurrentSkillID = currentAttack.skillID;
        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(attack.lockActionTime);
        sprite.color = Color.gray;
        isInstantSkillEnable = false;
        currentAttack = attack;
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        CurrentSkillID = currentAttack.skillID;
        GetComponent<Animation>().Play();

        while (Time.time < endchangetime)
        {
            sprite.fillAmount = (Time.time - startchangetime) / coolTime;
            yield return null;
        }

        ResetSprite();
        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Compares the gem-reduced cost with current mana; this only ever turns the button white,
    /// never grey, and always refills it.
    /// </summary>
    public void ResetSprite()
    {
        if (currentAttack != null)
        {
            float useSp = currentAttack.skill.UseSp;
            useSp = GetActiveUseSpByGem(currentAttack.skill.SkillType, useSp);

            if (useSp <= Player.SelectPlayer.manaPoint)
            {
                sprite.color = Color.white;
            }
        }

        sprite.fillAmount = 1.0f;
    }

    internal void InstantEnableSkillID(int newSkillId, float time)
    {
        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(StartInstantEnableSkillID(newSkillId, time));
    }

    /// <summary>
    /// Example: 101 for 5 s at t=0, then 102 for 5 s at t=2. At t=5 the first sees 102 as the last
    /// override and exits; at t=7 the second restores originalAttack's ID.
    /// </summary>
    IEnumerator StartInstantEnableSkillID(int newSkillId, float time)
    {
        CurrentSkillID = newSkillId;
        lastInstantEnableSkillID = newSkillId;
        yield return new WaitForSeconds(time);
        if(lastInstantEnableSkillID != newSkillId)
        {
            yield break;
        }
        CurrentSkillID = originalAttack.skillID;
    }

    /// <summary>
    /// Unlike the timed swaps, this stays in place until ReSetSkill or a new OriginalAttack.
    /// </summary>
    internal void SetSkill(PlayerAttackBase.CustomAttack customAttack)
    {
        isInstantSkillEnable = true;
        currentAttack = customAttack;
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        CurrentSkillID = currentAttack.skillID;

        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Disables touches by turning off the collider; OpenUI turns it back on according to isEnable.
    /// </summary>
    internal void LockSkill()
    {
        sprite.color = Color.grey;
        GetComponent<Collider>().enabled = false;
    }

    internal void ReSetSkill()
    {
        isInstantSkillEnable = false;
        currentAttack = OriginalAttack;
        uIImageButton.normalSprite = currentAttack.normalButtonName;
        uIImageButton.hoverSprite = currentAttack.normalButtonName;
        uIImageButton.pressedSprite = currentAttack.pressedButtonName;
        uIImageButton.target.spriteName = currentAttack.normalButtonName;
        uIImageButton.target.MakePixelPerfect();
        CurrentSkillID = currentAttack.skillID;
        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Must be run with StartCoroutine. After _waitTime it sends _isPressed, then the opposite
    /// state 0.1 s later, so passing true gives a full press and release.
    /// </summary>
    public IEnumerator OnPressOtherScript(bool _isPressed, float _waitTime = 0f)
    {
        //버튼을 한번 누르듯이 이벤트를 실행시킴.
        yield return new WaitForSeconds(_waitTime);
        OnPress(_isPressed);
        yield return new WaitForSeconds(0.1f);
        OnPress(!_isPressed);
    }

    /// <summary>
    /// Sends a single press state with no matching opposite, so the caller must send the release
    /// itself.
    /// </summary>
    public void OnPressOtherScriptAttack(bool _isPressed)
    {
        //버튼을 한번 누르듯이 이벤트를 실행시킴.
        OnPress(_isPressed);
    }
}
