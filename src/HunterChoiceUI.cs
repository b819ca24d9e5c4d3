/*
 * A confirm popup for choosing one of three hunter classes. UIOpen opens the window, caches its
 * labels and sprites on first use, stores the caller's callback, sets the texts and redraws the
 * highlight. The three selection handlers change the chosen class and redraw. MessageConfirm hands
 * the choice to the callback and closes the window, while MessageCancle only closes it. The chosen
 * class is kept between openings, because Clear resets only the callback.
 */
using UnityEngine;

public class HunterChoiceUIAttribute : GHSingletonAttribute
{
    public HunterChoiceUIAttribute () : base() {}

    /// <summary>
    /// Hierarchy path handed to GHSingletonAttribute together with PrefabName below.
    /// </summary>
    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "HunterChoiceUI"; }
    }
}

public class HunterChoiceUI : BasicMainUI<HunterChoiceUI, HunterChoiceUIAttribute>
{
    private UILabel _lblTitle;
    private UILabel _lblSubTitle;
    private UILabel _CancleBtnName;
    private UILabel _ConfirmBtnName;

    private UISprite _WarriorIcon;
    private UILabel _WarriorName;

    private UISprite _ArcherIcon;
    private UILabel _ArcherName;

    private UISprite _SorceressIcon;
    private UILabel _SorceressName;

    /// <summary>
    /// Defaults to warrior on first open; nothing here resets it, so a later open shows the
    /// previous choice.
    /// </summary>
    private Server.ClassType _SelectHunter = Server.ClassType.PC_Warrior;
    /// <summary>
    /// Set on every UIOpen and nulled by Clear, so a confirm after closing cannot reach an old
    /// caller.
    /// </summary>
    private System.Action<Server.ClassType> _cbSelectOK = null;

    /// <summary>
    /// Guards SettingPrefabs so the child lookups run only once per instance.
    /// </summary>
    private bool IsSettingPrefabs;

    /// <summary>
    /// Paths must match the prefab's child names; every field set here is used without a null check
    /// afterwards.
    /// </summary>
    void SettingPrefabs()
    {
        if (!IsSettingPrefabs)
        {
            _lblTitle = transform.FindChild("lblHunterSelect").GetComponent<UILabel>();
            _lblSubTitle = transform.FindChild("SelectBoxUI/lblHunterSelect").GetComponent<UILabel>();
            _CancleBtnName = transform.FindChild("BtnCancle/lblName").GetComponent<UILabel>();
            _ConfirmBtnName = transform.FindChild("BtnConfirm/lblName").GetComponent<UILabel>();

            _WarriorIcon = transform.FindChild("SelectBoxUI/SubBox/Warrior/Icon").GetComponent<UISprite>();
            _WarriorName = transform.FindChild("SelectBoxUI/SubBox/Warrior/Name").GetComponent<UILabel>();

            _ArcherIcon = transform.FindChild("SelectBoxUI/SubBox/Archer/Icon").GetComponent<UISprite>();
            _ArcherName = transform.FindChild("SelectBoxUI/SubBox/Archer/Name").GetComponent<UILabel>();

            _SorceressIcon = transform.FindChild("SelectBoxUI/SubBox/Sorceress/Icon").GetComponent<UISprite>();
            _SorceressName = transform.FindChild("SelectBoxUI/SubBox/Sorceress/Name").GetComponent<UILabel>();
            IsSettingPrefabs = true;
        }
    }

    public void UIOpen(string title, string subtitle, string cancleName, string ConfirmName, System.Action<Server.ClassType> cbSelectOK)
    {
        // Opens through the base class first; the labels are cached only after that, and before
        // any text is written.
        UIOpen(OPTION.UICloser, null);

        SettingPrefabs();

        _cbSelectOK = cbSelectOK;

        _lblTitle.text = title;
        _lblSubTitle.text = subtitle;
        _CancleBtnName.text = cancleName;
        _ConfirmBtnName.text = ConfirmName;

        AllHunterAlphaSetting();
    }

    void AllHunterAlphaSetting()
    {
        // Walks class values from PC_Warrior while the integer value stays below 3; a value that
        // matches no case in HunterAlphaSetting changes nothing.
        for (Server.ClassType i = Server.ClassType.PC_Warrior; (int)i < 3; ++i)
        {
            if (_SelectHunter == i)
            {
                // The chosen class is drawn fully opaque and the other two at 0.4 alpha.
                HunterAlphaSetting(i, 1.0f);
            }
            else
            {
                HunterAlphaSetting(i, 0.4f);
            }
        }
    }

    /// <summary>
    /// Keeps the colour white and changes only alpha, on both the icon and the name label of one
    /// class.
    /// </summary>
    void HunterAlphaSetting(Server.ClassType type, float alpha)
    {
        switch (type)
        {
            case Server.ClassType.PC_Warrior:
                _WarriorIcon.color = new Color(1f, 1f, 1f, alpha);
                _WarriorName.color = new Color(1f, 1f, 1f, alpha);
                break;

            case Server.ClassType.PC_Archer:
                _ArcherIcon.color = new Color(1f, 1f, 1f, alpha);
                _ArcherName.color = new Color(1f, 1f, 1f, alpha);
                break;

            case Server.ClassType.PC_Magician:
                _SorceressIcon.color = new Color(1f, 1f, 1f, alpha);
                _SorceressName.color = new Color(1f, 1f, 1f, alpha);
                break;
        }
    }

    public void MessageWarrior()
    {
        _SelectHunter = Server.ClassType.PC_Warrior;
        AllHunterAlphaSetting();
    }
    public void MessageArcher()
    {
        _SelectHunter = Server.ClassType.PC_Archer;
        AllHunterAlphaSetting();
    }
    public void MessageMagician()
    {
        _SelectHunter = Server.ClassType.PC_Magician;
        AllHunterAlphaSetting();
    }
    public void MessageCancle()
    {
        UIClose();
    }
    public void MessageConfirm()
    {
        // A missing callback is allowed; the window still closes.
        if (null != _cbSelectOK)
            _cbSelectOK(_SelectHunter);
        UIClose();
    }

    protected override bool Clear()
    {
        _cbSelectOK = null;
        return true;
    }
}
