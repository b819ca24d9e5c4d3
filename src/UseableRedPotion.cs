/*
 * Using it heals the player by addHP, 50 by default.
 */
using UnityEngine;

public class UseableRedPotion : UseableItem
{
    public float addHP = 50.0f;

    public override void OnUseItemEvent(Player player)
    {
        player.AddHP(addHP);
    }
}
