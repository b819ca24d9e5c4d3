/*
 * Button handler: when debug logging is on, OnClick logs the highest level, the gold and that
 * level's HP potion cost, then branches on the selected miniShopItem.
 */
using UnityEngine;

public class MiniShopBuyBtn : MonoBehaviour
{
    public enum MiniShopItem
    {
        HpPotion,
        MpPotion,
        ReviveStone,
    }

    private GHGlobal gHGlobal;
    public MiniShopItem miniShopItem;
    private void OnClick()
    {
        // Uses gHGlobal, which is cached in Start, so a click before Start runs would hit a null
        // reference.
        if (GHGlobal.ShowDebugLog) Debug.Log(gHGlobal.GetHighestLevel());
        if (GHGlobal.ShowDebugLog) Debug.Log(gHGlobal.UserGold);
        // The costAttributeMap indexer throws if the highest level has no cost entry.
        if (GHGlobal.ShowDebugLog) Debug.Log(GlobalData.instance.costAttributeMap[gHGlobal.GetHighestLevel()].HPPotionCost);
        switch (miniShopItem)
        {
            case MiniShopItem.ReviveStone:
                break;
            default:
                if (GHGlobal.ShowDebugLog) Debug.Log("error! None Selected miniShopItem");
                break;
        }
        
        
    }
    // Use this for initialization
    void Start()
    {
        gHGlobal = GHGlobal.instance;
    }
}
