/*
 * Drives a character slot's face icon, HP and MP bars and labels by overriding CharacterSlot's UI
 * hooks. Child components are looked up once, the first time SettingUI runs, so the gauge and text
 * setters expect SettingUI to have been called first.
 */
using UnityEngine;

public class CharacterSlotBot : CharacterSlot
{
    UIFilledSprite HPGage;
    UIFilledSprite MPGage;

    UILabel HPText;
    UILabel MPText;
    UISprite FaceIcon;

    UISprite FaceIconBGLeft;
    UISprite FaceIconBGRight;

    bool initPrefab;
    /// <summary>
    /// initPrefab guards the lookup, so repeated SettingUI calls reuse the components already
    /// found.
    /// </summary>
    protected override void FindComponentAndCasing()
    {
        if (initPrefab == false)
        {
            HPText = transform.Find("lblHP").GetComponent<UILabel>();
            MPText = transform.Find("lblMP").GetComponent<UILabel>();
            FaceIcon = transform.Find("FaceIcon").GetComponent<UISprite>();
            FaceIconBGLeft = transform.Find("BGLeft").GetComponent<UISprite>();
            FaceIconBGRight = transform.Find("BGRight").GetComponent<UISprite>();
            HPGage = transform.Find("scale/hp").GetComponent<UIFilledSprite>();
            MPGage = transform.Find("scale/mp").GetComponent<UIFilledSprite>();

            initPrefab = true;
        }
    }

    public override void SettingUI(Server.ClassType _selectClassType)
    {
        base.SettingUI(_selectClassType);
        FindComponentAndCasing();
        // Colors are reset to white before the face sprite is chosen from SelectClassType.
        FaceIcon.color = Color.white;
        FaceIconBGLeft.color = Color.white;
        FaceIconBGRight.color = Color.white;
        FaceIcon.spriteName = StringConverter.ConverHeroIconBName((short)SelectClassType);
    }

    public override void SetHPGageRatio(float _ratio)
    {
        HPGage.fillAmount = _ratio;
    }

    public override void SetHPGageText(string _hp)
    {
        HPText.text = _hp;
    }

    public override void SetMPGageRatio(float _ratio)
    {
        MPGage.fillAmount = _ratio;
    }

    public override void SetMPGageText(string _mp)
    {
        MPText.text = _mp;
    }

    /// <summary>
    /// Flashes the face and both backgrounds red, then tweens each back to white over 0.3 seconds.
    /// </summary>
    public override void StartBGRedColorAnimation()
    {
        FaceIcon.color = Color.red;
        FaceIconBGLeft.color = Color.red;
        FaceIconBGRight.color = Color.red;
        TweenColor.Begin(FaceIcon.gameObject, 0.3f, Color.white);
        TweenColor.Begin(FaceIconBGLeft.gameObject, 0.3f, Color.white);
        TweenColor.Begin(FaceIconBGRight.gameObject, 0.3f, Color.white);
    }

    /// <summary>
    /// A dead slot hides both gauges and is grayed through SetUIGray; passing false restores them.
    /// </summary>
    public override void SetDieUI(bool _isDie)
    {
        MPGage.enabled = !_isDie;
        HPGage.enabled = !_isDie;
        SetUIGray(_isDie);
    }
}
