/*
 * A base for usable items: Unity's Start calls the virtual OnStart hook, and subclasses override
 * the use type and the use event.
 */
using UnityEngine;

public class UseableItem : MonoBehaviour
{
    public Player fromPlayer;

    public string spriteName = string.Empty;

    public enum UseType
    {
        instate = 0,
        use,
        throwing
    }

    public virtual UseType GetUseType
    {
        get
        {
            return UseType.instate;
        }
    }

    void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {
    }

    // 아이템이 실행될때 어떤 녀석이 실행시켰는지 알려주는 함수
    public virtual void OnUseItemEvent(Player player)
    {
        player.PlayAnimation(AniKind.throwItem);
    }

    /// <summary>
    /// Intersects a cursor ray with the horizontal plane at the item's height; when the ray misses,
    /// it logs and returns Vector3.zero.
    /// </summary>
    protected void GetmousePoint(out Vector3 mousePoint)
    {
        Plane plane = new Plane(Vector3.up, -transform.position.y);
        float d;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (plane.Raycast(ray, out d))
        {
            mousePoint = ray.GetPoint(d);
            return;
        }
        Debug.Log("Error mousePoint no Hit, Error return");
        mousePoint = Vector3.zero;
    }


}
