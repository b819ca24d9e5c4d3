/*
 * A dropped item whose awake, start and pickup handlers only call DropedItem's versions.
 */
using UnityEngine;

public class HunterDefaultItem : DropedItem
{
    void OnAwake()
    {
        base.OnAwake();
    }

    void OnStart()
    {
        base.OnStart();
    }

    public override void OnPickUpEvent(Player player)
    {
        base.OnPickUpEvent(player);
    }
}
