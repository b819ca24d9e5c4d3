/*
 * A confirmation popup asking whether to refill a character class's daily dungeon stamina. The
 * attribute class sets the parent path, prefab name and local position for the singleton. A caller
 * runs Init with a class type and a callback. Init fills the two labels. MessageConfirm passes the
 * stored class type to that callback, and MessageCancel drops the callback. Both then hide the
 * popup. While it is enabled during a stage, a closer entry routes a back or close action to
 * MessageCancel.
 */
using Client;
using UnityEngine;

public class DayDungeonRefillConfirmAttribute : GHSingletonAttribute
{
    public DayDungeonRefillConfirmAttribute()
    {
    }

    public override string OrigianlPath
    {
        get { return "MenuAttackMonsterConfirmUI/Camera/Anchor/Panel"; }
    }

    public override string PrefabName
    {
        get { return "DayDungeonRefillConfirm"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return (MessageVector3)new Vector3(0, 0, -200); }
    }
}

public class DayDungeonRefillConfirm : GHSingleton<DayDungeonRefillConfirm, DayDungeonRefillConfirmAttribute>
{
    public delegate void ResultFn(Server.ClassType _classType);

    private ResultFn CBFunction;
    private Server.ClassType m_ClassType;
    private UILabel m_lblMainText;

    private UILabel m_lblNeedCnt;

    private bool IsSettingPrefabs;

    private void OnEnable()
    {
        // Outside a started stage the scale tween and the closer registration are both skipped.
        if (StagePropertie.instance.StageStart == false)
            return;

        GHGlobal.UIScaleTween(gameObject);

        // The closer is keyed by this object's instance ID, so OnDisable can remove the same
        // entry.
        var _closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _closer.tr = transform;
        _closer.closeFn = MessageCancel;
        GHGlobal.PushUiCloserStack(_closer);

        if (GHGlobal.instance != null)
            GHGlobal.instance.Set_isAttackMenuBack(false);
    }


    private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    private void SettingPrefabs()
    {
        // The child lookups run only once, and the labels stay cached for later Init calls.
        if (!IsSettingPrefabs)
        {
            m_lblMainText = transform.FindChild("TextBox").FindChild("lblMainText").GetComponent<UILabel>();

            m_lblNeedCnt = transform.FindChild("TextBox").FindChild("NeedInfo/NeedCnt").GetComponent<UILabel>();

            IsSettingPrefabs = true;
        }
    }

    public void Init(Server.ClassType _ClassType, ResultFn resultFn)
    {
        StagePropertie.RegisteUnload(this);
        SettingPrefabs();

        // Init must run before MessageConfirm, because confirming invokes whatever callback was
        // stored here.
        CBFunction = resultFn;
        m_ClassType = _ClassType;

        // Any class other than archer or magician keeps the warrior key, and that key is itself
        // localized before it fills the main text.
        var strClassType = "워리어";
        switch (_ClassType)
        {
            case Server.ClassType.PC_Archer:
                strClassType = "아쳐";
                break;

            case Server.ClassType.PC_Magician:
                strClassType = "소서리스";
                break;
        }

        m_lblMainText.text = string.Format(GetLoc.Get("_DayStaminaRefill_Text"), GetLoc.Get(strClassType));

        // Only the first value in the code list is shown as the required count.
        var NeedCNT = CodeMGR.GetCode("AttributeStone", "NeedResetValue", true)[0];
        m_lblNeedCnt.text = string.Format(GetLoc.Get("_NeedCnt"), NeedCNT);
    }

    public void MessageCancel()
    {
        CBFunction = null;
        gameObject.SetActive(false);
    }


    public void MessageConfirm()
    {
        CBFunction(m_ClassType);
        gameObject.SetActive(false);
    }
}
