/*
 * Shows a confirmation panel for using one guild skill. OpenUI activates the object, caches its
 * child widgets once, and takes the attribute row for the guild's current level. It uses that row
 * to fill in the skill's level, point cost, description and icon. It compares the cost with the
 * guild's current points to colour the cost text and to enable or grey out the confirm button.
 * While the panel is enabled it sits on the global UI closer stack, keyed by its instance ID, so a
 * generic close calls MessageClose. MessageConfirm hides the panel and sends the use request, and
 * the response handler stores the new point total and refreshes the guild skill screen.
 */
using UnityEngine;
using static Server.MsgStruct;


public class GuildSkillUseConfirm : GHSingleton<GuildSkillUseConfirm, GuildSkillUseConfirmAttribute>
{

    private TextMesh _txtExplain = null ;
	private UILabel	 _lblLevel = null ;
	private GHLocalize _iconLocalize = null ;

    private TextMesh _txtPeriod = null;
    private TextMesh _txtPoint = null;

    private TextMesh _SkillName = null ;

    private UISprite _btnUseBG = null;
    private UISprite _btnUseIcon = null;
    private TextMesh _txtUseText = null;

    private Transform    _btnUseConfirm = null ;
    
    /// <summary>
    /// Set by the latest OpenUI call; MessageConfirm reads it to choose the server skill index.
    /// </summary>
    private GuildSkill.GuildSkillType _GuildSkillType;
    
    /// <summary>
    /// Becomes true after InitPrefab's first run, so the FindChild lookups happen only once per
    /// instance.
    /// </summary>
    bool initPrefab = false ;
				
    void OnEnable()
    {

        // OnDisable removes the entry by the same instance ID, so the stack holds one entry per
        // open panel.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void InitPrefab()
    {
        if (initPrefab == false)
        {
            _lblLevel = transform.FindChild("Level").GetComponent<UILabel>();
			_iconLocalize = transform.FindChild("Icon").GetComponent<GHLocalize>();
            _txtExplain = transform.FindChild("Explain").GetComponent<TextMesh>();
            _txtPeriod = transform.FindChild("Period").GetComponent<TextMesh>();
            _txtPoint = transform.FindChild("Point").GetComponent<TextMesh>();
            _SkillName = transform.FindChild("SkillName").GetComponent<TextMesh>();

            _btnUseBG = transform.FindChild("BtnConfirm/Background").GetComponent<UISprite>();
            _btnUseIcon = transform.FindChild("BtnConfirm/Icon").GetComponent<UISprite>();
            _txtUseText = transform.FindChild("BtnConfirm/Text").GetComponent<TextMesh>();

            _btnUseConfirm = transform.FindChild("BtnConfirm");
            initPrefab = true ;
        }
    }


    public void OpenUI(GuildSkill.GuildSkillType guildSkillType)
    {
        // Activating the object runs OnEnable, which registers the closer before any widgets are
        // filled.
        gameObject.SetActive(true);
        InitPrefab();

        _GuildSkillType = guildSkillType;
        
		GlobalData.GuildAttribute guildAttribute = GlobalData.instance.guildAttributeMap[GuildManager.instance.UserGuildInfo.nLevel];

        // A type outside the four cases leaves the cost at 0, which counts as affordable whenever
        // the guild has 0 or more points.
        int usePoint = 0;
		int skillLevel = GuildSkill.GetSkillLevel(_GuildSkillType, guildAttribute);

        switch (_GuildSkillType)
        {
                
            case GuildSkill.GuildSkillType.GuildSkillGuardianHP:
                usePoint = guildAttribute.GuardianHPUsePoint;
                break;

            case GuildSkill.GuildSkillType.GuildSkillGuardianAP:
                usePoint = guildAttribute.GuardianAtkUsePoint;
                break;
            
            case GuildSkill.GuildSkillType.GuildSkillCharacterHP:
                usePoint = guildAttribute.HunterHPUsePoint;
                break;
            
            case GuildSkill.GuildSkillType.GuildSkillCharacterAP:
                usePoint = guildAttribute.HunterAtkUsePoint;
                break;

        }


        string colorLine =  string.Empty ; 
        // Equal counts as affordable: a cost of 300 with 300 points gets the first colour and an
        // enabled button, while 301 gets the second colour and a disabled one.
        if(usePoint <= GuildManager.instance.MyGuildInfo.nGuildPoint)
        {
            colorLine = "#54ff00";
        }
        else
        {
            colorLine = "#ff0000";
        }


        SetActiveBtnUseUI(usePoint <= GuildManager.instance.MyGuildInfo.nGuildPoint);
        
        _txtPeriod.text = GetLoc.Get("스킬 사용 확인창 발동기간");
        // The localized template's #color placeholder is replaced first, and then its {0} receives
        // the cost.
        _txtPoint.text = string.Format(GetLoc.Get("스킬사용확인창_길드포인트").Replace("#color",colorLine), usePoint);
        // Name, explanation and icon keys are all built from the enum name plus a suffix, so each
        // skill type needs all three entries.
        _SkillName.text = GetLoc.Get(string.Format("{0}_Name", _GuildSkillType.ToString()));
        
        _lblLevel.text = string.Format("Lv{0}" , skillLevel);
        
        string txtExplain = GetLoc.Get(string.Format("{0}_Explain", _GuildSkillType.ToString()));
        _txtExplain.text = string.Format(txtExplain, GuildSkill.GetSkillValue(_GuildSkillType, guildAttribute));
        
        string iconPath = GetLoc.Get(string.Format("{0}_Icon", _GuildSkillType.ToString()));
		_iconLocalize.key = iconPath;
		_iconLocalize.SetMakePixelPerfect();

    }

    void SetActiveBtnUseUI(bool state)
    {
        _btnUseBG.color = state ? UIColor.white : UIColor.gray150;
        _btnUseIcon.color = state ? UIColor.white : UIColor.gray150;
        _txtUseText.color = state ? UIColor.white : UIColor.gray150;

        _btnUseConfirm.GetComponent<Collider>().enabled = state;

        string language =  PlayerPrefs.GetString("Language", "English");

        // Font size and scale are reset on every call because the disabled English case changes
        // them, and the panel may open enabled the next time.
        _txtUseText.fontSize =26;
        _txtUseText.gameObject.transform.localScale =new Vector3(10 , 10 , 1);

        if (state)
        {
            _txtUseText.text = GetLoc.Get("스킬 사용");
        }
        else
        {
            if (language == "English")
            {
                // Only the disabled label in English gets a smaller font and a taller scale; the
                // language comes from PlayerPrefs and defaults to English.
                _txtUseText.fontSize = 16;
                _txtUseText.gameObject.transform.localScale = new Vector3(10, 15 , 1);
            }

            _txtUseText.text = GetLoc.Get("길드포인트 부족");

        }

    }
    

    /// <summary>
    /// Also registered as the closer callback in OnEnable.
    /// </summary>
    void MessageClose()
    {
        gameObject.SetActive(false);
    }

	void MessageConfirm()
	{
        // The panel closes before the request is sent, so it stays hidden whatever the response.
        MessageClose();
        
        GUILD_SKILL_TYPE serverIndex = GuildSkill.GetServerGuildSkillIndex(_GuildSkillType);
        ServerMessage.instance.GuildSkillUseRequest((int)serverIndex, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_USE, (rBytes) =>
        {
            SMESSAGE_RESULT_GUILD_SKILL_USE result = new SMESSAGE_RESULT_GUILD_SKILL_USE(rBytes);
            GuildManager.instance.MyGuildInfo.nGuildPoint = result.nNowGuildPoint;
            GuildSkill.instance.RereshlblGuildPoint();
            GuildSkill.instance.SetActiveSkill(result);
            
        });

    }
}
