/*
 * An item that reports the use type and hands its use to the player's default item.
 */
using UnityEngine;

public class UsePlayerDefaultItem : UseableItem
{
    public override UseType GetUseType
    {
        get
        {
            return UseType.use;
        }
    }

    public override void OnUseItemEvent(Player player)
    {
        player.UseDefaultItem();
    }
}
