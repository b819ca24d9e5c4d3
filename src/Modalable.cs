/*
 * Base for panels that hide themselves: Close queues ExcuteHide onto GHGlobal's mainThreadExcuteFn
 * list instead of hiding at once.
 */
using UnityEngine;

public class Modalable : MonoBehaviour
{
    public enum ModalType
    {
        Modeless, Modal
    }
    protected ModalType modalType;

    public void Close()
    {
        GHGlobal.instance.mainThreadExcuteFn.Add(ExcuteHide);
    }

    /// <summary>
    /// 숨겨질시 추가될 기능이 있으면 상속받아 오버라이드 해서 쓸것
    /// </summary>
    protected virtual void OnHide() { }

    protected GameObject m_go;

    void Awake()
    {
        this.OnAwake();
    }

    /// <summary>
    /// Subclasses that override this must call the base method, or m_go stays null and ExcuteHide
    /// returns early.
    /// </summary>
    protected virtual void OnAwake()
    {
        InitInstance();
    }

    public void InitInstance()
    {
        this.m_go = this.gameObject;
    }

    public void ExcuteHide()
    {
        // Unity's overloaded equality treats a destroyed component as null, so a queued hide that
        // arrives after destruction is skipped.
        if (this == null)
            return;

        // object.Equals is a plain reference check, so this catches only an m_go that was never
        // assigned.
        if (object.Equals(this.m_go, null))
            return;

        gameObject.SetActive(false);
        ServerMessage.DisableUICamera(0.2f);
        OnHide();
    }
}
