/*
 * Drives the top character slot HUD: a face icon, HP and MP gauges, and a sub-panel that shows
 * either the hunter's EXP and level or a guardian's icon, HP bar and cooldown. SettingUI must run
 * first, because it caches the child components once through FindComponentAndCasing and picks the
 * layout mode from the game mode. The setters after that read those cached fields and CurryUIType.
 * In party play, HP values go to the MP gauge and text, which are re-skinned as an HP bar, and MP
 * calls are ignored. The cooldown runs as a stoppable coroutine hosted on GHStage, and the
 * guardian icon is a UITexture added at runtime.
 */
using System.Collections;
using UnityEngine;

public class CharacterSlotTop : CharacterSlot
{
    public enum Type
    {
        Normal,    //일반전(모험)
        PartyPlay, //파티플레이
    }

    UISprite HunterFaceIcon = null;
    UISprite EnergeBarBGTop = null;                  //에너지바 상단 배경
    UISprite EnergeBarBGBot = null;                  //에너지바 하단 배경
    UISprite HPGage = null;                          //체력 게이지
    UISprite MPGage = null;                                //기력 게이지
    UILabel HPText = null;                           //HP 텍스트
    UILabel MPText = null;                                 //MP 텍스트
    UILabel UserNickName = null;                     //PartyPlay UserNickName

    GameObject SubHunterInfo = null;                 //용사 슬롯 정보
    Transform SubEXPGage = null;                     //경험치 바
    UILabel SubLevelText = null;                     //용사 레벨 텍스트

    GameObject SubGuardianInfo = null;               //가디언 슬롯 정보
    Transform SubGuardianIconPos = null;             //가디언 아이콘 위치
    Transform SubHPGage = null;                      //가디언 체력바
    UILabel SubCoolTimeText = null;                  //가디언 쿨타임 텍스트
    UISprite SubCoolTimeBG = null;             //가디언 쿨타임 배경

    /// <summary>
    /// Set in SettingUI to PartyPlay for the StageRaid game mode and to Normal otherwise; it
    /// decides which gauge the HP setters write to and which sub-panel is visible.
    /// </summary>
    private Type CurryUIType                         = Type.Normal;
    /// <summary>
    /// Full-width X scales read once from the prefab; the EXP and guardian HP bars are scaled as a
    /// fraction of these.
    /// </summary>
    private float OriginSubEXPGageScaleX             = 0f;
    private float OriginSubHPGageScaleX              = 0f;
    /// <summary>
    /// Handle to the running cooldown animation, kept so it can be stopped before a new one starts,
    /// on SettingUI, and on guardian death.
    /// </summary>
    private StoppableCoroutine CoolTimeCoroutine = null;

    /// <summary>
    /// Added by SetGuardianImage as a component on SubGuardianIconPos, so it is removed again
    /// before a new icon is created.
    /// </summary>
    UITexture GuardianIcon = null;

    bool isFindComponentAndCasing = false;
    protected override void FindComponentAndCasing()
    {
        // Lookups run only once; later calls reuse the cached references. A missing child path
        // makes GetComponent run on a null Transform and throw here.
        if (isFindComponentAndCasing == false)
        {
            HunterFaceIcon = transform.Find("FaceIcon").GetComponent<UISprite>();
            EnergeBarBGTop = transform.Find("EnergeBar_Top").GetComponent<UISprite>();
            EnergeBarBGBot = transform.Find("EnergeBar_Bot").GetComponent<UISprite>();
            HPGage = transform.Find("HPGage").GetComponent<UISprite>();
            MPGage = transform.Find("MPGage").GetComponent<UISprite>();
            HPText = transform.Find("lblHP").GetComponent<UILabel>();
            MPText = transform.Find("lblMP").GetComponent<UILabel>();
            UserNickName = transform.Find("UserNickName").GetComponent<UILabel>();

            SubHunterInfo = transform.Find("SubInfo/SubHunterInfo").gameObject;
            SubEXPGage = transform.Find("SubInfo/SubHunterInfo/EXPBar");
            SubLevelText = transform.Find("SubInfo/SubHunterInfo/lblLebel").GetComponent<UILabel>();

            SubGuardianInfo = transform.Find("SubInfo/SubGuardianInfo").gameObject;
            SubGuardianIconPos = transform.Find("SubInfo/SubGuardianInfo/GuardianIconPosition");
            SubHPGage = transform.Find("SubInfo/SubGuardianInfo/HPBar");
            SubCoolTimeText = transform.Find("SubInfo/SubGuardianInfo/lblCoolTime").GetComponent<UILabel>();
            SubCoolTimeBG = transform.Find("SubInfo/SubGuardianInfo/CoolTimeBG").GetComponent<UISprite>();

            // Captured right after the lookup, before any setter has rescaled the bars, so these
            // hold the prefab widths.
            OriginSubEXPGageScaleX = SubEXPGage.localScale.x;
            OriginSubHPGageScaleX = SubHPGage.localScale.x;

            isFindComponentAndCasing = true;
        }
    }

    override public void SettingUI(Server.ClassType _selectClassType)
    {
        base.SettingUI(_selectClassType);
        // Components must be cached before the mode switch and the resets below touch them.
        FindComponentAndCasing();

        CurryUIType = (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid) ? Type.PartyPlay : Type.Normal;

        UITypeSetting();
        HunterFaceIcon.spriteName = StringConverter.ConverHeroIconBName((short)_selectClassType);
        SetUIGray(false);
        HunterFaceIcon.color = Color.white;
        EnergeBarBGTop.color = Color.white;
        EnergeBarBGBot.color = Color.white;
        SubCoolTimeText.text = string.Empty;
        SubCoolTimeBG.fillAmount = 0f;

        // Clears the guardian icon from a previous use of this slot.
        if (GuardianIcon != null) 
        { 
            GameObject.Destroy(GuardianIcon);
        }

        if(CoolTimeCoroutine != null)
        {
            CoolTimeCoroutine.Stop();
        }
    }

    override public void SetHPGageRatio(float _ratio)
    {
        // In party play the MP gauge shows HP (UITypeSetting gives it the HP sprite and hides the
        // real HP gauge), so HP is written there.
        if (CurryUIType == Type.PartyPlay)
        {
            MPGage.fillAmount = _ratio;
        }
        else
        {
            HPGage.fillAmount = _ratio;
        }
    }

    override public void SetHPGageText(string _hp)
    {
        if(CurryUIType == Type.PartyPlay)
        {
            MPText.text = _hp;
        }
        else
        {
            HPText.text = _hp;
        }
    }

    override public void SetMPGageRatio(float _ratio)
    {
        // Party play has no MP display, because the MP gauge is busy showing HP.
        if (CurryUIType == Type.PartyPlay)
        {
            return;
        }

        MPGage.fillAmount = _ratio;
    }

    override public void SetMPGageText(string _mp)
    {
        if (CurryUIType == Type.PartyPlay)
        {
            return;
        }
        MPText.text = _mp;
    }

    override public void SetEXPGageRatio(float _ratio)
    {
        // Width is proportional to the ratio, e.g. an origin X scale of 2 and a ratio of 0.5 give
        // an X scale of 1.
        SubEXPGage.localScale = new Vector3(OriginSubEXPGageScaleX * _ratio, SubEXPGage.localScale.y, SubEXPGage.localScale.z);
    }

    override public void SetLevelText(string _text)
    {
        SubLevelText.text = _text;
    }

    override public void StartCoolTime(float _collTime)
    {
        if(CoolTimeCoroutine != null)
        {
            CoolTimeCoroutine.Stop();
        }

        // MakeStoppable lets the animation be cancelled later; it runs on GHStage.instance instead
        // of on this slot.
        CoolTimeCoroutine = CoolTimeAnimation(_collTime).MakeStoppable();
        GHStage.instance.StartCoroutine(CoolTimeCoroutine);
    }

    IEnumerator CoolTimeAnimation(float _collTime)
    {
        float startTime = Time.time;

        float endTime = startTime + _collTime;
        SubCoolTimeBG.fillAmount = 1f;
        SubCoolTimeText.text = string.Format("{0:n0}", _collTime);

        // A zero or negative duration skips the loop, so the overlay is cleared at once.
        if (_collTime > 0f)
        {
            // Holds the full overlay and the initial number for 0.2 seconds before counting down.
            yield return new WaitForSeconds(.2f);
            while (Time.time < endTime)
            {
                // For a 5 second cooldown with 2 seconds elapsed, the remaining time is 3 and the
                // fill is 1 - 2/5 = 0.6; "{0:n0}" shows the value rounded to a whole number.
                float currentRemainCoolTime = (_collTime - (Time.time - startTime));
                SubCoolTimeText.text = string.Format("{0:n0}", currentRemainCoolTime);
                SubCoolTimeBG.fillAmount = 1 - ((Time.time - startTime) / _collTime);

                yield return null;

                // Checked after the frame yield, so the loop ends as soon as the full duration has
                // passed.
                if (((Time.time - startTime) / _collTime) >= 1f) break;
            }
        }

        SubCoolTimeBG.fillAmount = 0f;
        SubCoolTimeText.text = string.Empty;
    }

    override public void SetGuardianHP(float _ratio)
    {
        // A ratio of zero or less is drawn as a 10% sliver, not an empty bar, e.g. origin 2 gives
        // X scale 0.2; only DieGuardian sets the width to zero.
        if(_ratio <= 0) _ratio = 0.1f;
        SubHPGage.localScale = new Vector3(OriginSubHPGageScaleX * _ratio, SubHPGage.localScale.y, SubHPGage.localScale.z);
    }

    override public void DieGuardian(bool _isDie)
    {
        if(CoolTimeCoroutine != null)
        {
            CoolTimeCoroutine.Stop();
        }

        SubCoolTimeText.text = string.Empty;
        SubCoolTimeBG.fillAmount = 0f;
        SubHPGage.localScale = new Vector3(0f, SubHPGage.localScale.y, SubHPGage.localScale.z);

        // A dead guardian's icon is grayed by swapping its shader.
        if (GuardianIcon != null) { GuardianIcon.shader = StagePropertie.GrayWithAlpha; }
    }

    override public void SetGuardianImage(int _guardianID)
    {
        // Guardian icons exist only in the party-play layout.
        if(CurryUIType != Type.PartyPlay) return;

        if (GuardianIcon != null)
        {
            // Removed immediately, not at the end of the frame, before a new UITexture is added to
            // the same object.
            GameObject.DestroyImmediate(GuardianIcon);
        }

        GuardianIcon = SubGuardianIconPos.gameObject.AddComponent<UITexture>();
        GlobalData.GuardianAttribute _guardianAttData = GlobalData.GetGuardianAttributeByGuardianID(_guardianID);
        // The icon index is found by going from the guardian ID to its guardian attribute and from
        // there to the monster attribute; the texture then loads asynchronously on BundleManager.
        GlobalData.MonsterAttribute monsterAttData = GlobalData.GetMonsterAttributeByGuardianID(_guardianAttData.ID);
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(GuardianIcon, monsterAttData.IconIndex, StagePropertie.AlphaTest, false));
    }

    void UITypeSetting()
    {
        switch (CurryUIType)
        {
            case Type.PartyPlay:
                SubHunterInfo.SetActive(false);
                SubGuardianInfo.SetActive(true);
                UserNickName.gameObject.SetActive(true);
                HPGage.gameObject.SetActive(false);
                HPText.gameObject.SetActive(false);
                // The MP gauge takes the HP sprite in party play and the MP sprite in Normal mode,
                // matching how the HP and MP setters route values.
                MPGage.spriteName = "inGameGaugeHpB";
                break;

            case Type.Normal:
                SubHunterInfo.SetActive(true);
                SubGuardianInfo.SetActive(false);
                UserNickName.gameObject.SetActive(false);
                HPGage.gameObject.SetActive(true);
                HPText.gameObject.SetActive(true);
                MPGage.spriteName = "inGameGaugeMpB";
                break;
        }
    }

    override public void ConnectPlayer(Player _player, string _nickname = null)
    {
        base.ConnectPlayer(_player, _nickname);
        // The nickname label is only visible in party play.
        UserNickName.text = _nickname;
    }

    override public void StartBGRedColorAnimation()
    {
        // Flashes the icon and energy bar backgrounds red, then tweens them back to white over 0.3
        // seconds.
        HunterFaceIcon.color = Color.red;
        EnergeBarBGTop.color = Color.red;
        EnergeBarBGBot.color = Color.red;

        TweenColor.Begin(HunterFaceIcon.gameObject, 0.3f, Color.white);
        TweenColor.Begin(EnergeBarBGTop.gameObject, 0.3f, Color.white);
        TweenColor.Begin(EnergeBarBGBot.gameObject, 0.3f, Color.white);
    }

    override public void SetDieUI(bool _isDie)
    {
        // On death the gauge fills are hidden, not emptied, and the slot is grayed.
        MPGage.enabled = !_isDie;
        HPGage.enabled = !_isDie;
        SetUIGray(_isDie);
    }
}
