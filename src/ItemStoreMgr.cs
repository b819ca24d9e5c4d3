/*
 * Handles potion use from the shop: each public method looks up a potion's attribute record in
 * GlobalData by a configured item ID and hands it, with the selected player, to the child
 * ItemUseMgr found in Start. Only the buff potion also starts a stat multiplier coroutine on the
 * player and sets a flag that blocks reuse while it stays set.
 */
using UnityEngine;

public class ItemStoreMgr : MonoBehaviour
{
    // 상점에서 팔고 있는 아이템
    public int m_SmallHpPosionID = 106001;     // HP포션(소)
    /// <summary>
    /// These IDs are public, so Inspector values replace these defaults, and each method reads its
    /// ID at call time.
    /// </summary>
    public int m_AverageHpPosionID = 106002;   // HP포션(중)
    public int m_SmallSpPosionID = 106004;     // SP포션(소)
    public int m_AverageSpPosionID = 106005;   // SP포션(중)
    public int m_BuffPosionID = 106010;   // 버프물약
    ItemUseMgr m_ItemUseMgr;                        // 포션 사용 관리자.

    // Use this for initialization
    void Start()
    {
      
        // ItemUseMgr 컴포넌트를 얻는다.
        m_ItemUseMgr = GetComponentInChildren<ItemUseMgr>();

        // Both checks only log, and only when ShowDebugLog is on; execution continues either way.
        if (m_ItemUseMgr == null)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("ItemUseMgr가 없다");
        }

        if (Player.SelectPlayer == null)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("플레이어가 없다");
        }
    }

    /// <summary>
    /// 능력치 증가 물약 (공격력 Up)
    /// </summary>
    public void UseAbilityUpPotion()
    {
        // This lookup runs before the buff check, so it happens even when the call returns early.
        GlobalData.NormalItemAttribute AbilityItemInfo = GlobalData.instance.itemAttributesMap[ m_BuffPosionID ];

        // This class sets the flag but never clears it.
        if( Player.SelectPlayer.m_bPotionStatBuffState == true)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("이미 버프물약 사용상태");
            return;
        }

        if (GHGlobal.ShowDebugLog) Debug.Log("버프물약 사용");
        m_ItemUseMgr.UseItem( Player.SelectPlayer, AbilityItemInfo );

        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine( Player.SelectPlayer.ApplyBuffAttribute( 1.1f ) );

        // Set after the buff starts, so the next call returns at the guard above.
        Player.SelectPlayer.m_bPotionStatBuffState = true;

    }


    // HP 포션(중)
    public void UseAverageHpPotion()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("HP포션(중) 사용");

        GlobalData.NormalItemAttribute AverageHpPotionInfo = GlobalData.instance.itemAttributesMap[m_AverageHpPosionID];
        // Unlike the buff potion, HP and SP potions have no guard and can be used repeatedly.
        m_ItemUseMgr.UseItem( Player.SelectPlayer, AverageHpPotionInfo);

    }


    // HP포션(소)
    public void UseSmallHpPotion()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("HP포션(소) 사용");

        GlobalData.NormalItemAttribute SmallHpPotion = GlobalData.instance.itemAttributesMap[m_SmallHpPosionID];
        m_ItemUseMgr.UseItem(Player.SelectPlayer, SmallHpPotion);
    }


    // SP포션(중)
    public void UseAverageSpPotion()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("SP포션(중) 사용");

        GlobalData.NormalItemAttribute AverageSpPotion = GlobalData.instance.itemAttributesMap[m_AverageSpPosionID];
        m_ItemUseMgr.UseItem( Player.SelectPlayer, AverageSpPotion);
    }


    // SP포션(소)
    public void UseSmallSpPotion()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("SP포션(소) 사용");

        GlobalData.NormalItemAttribute SmallSpPotion = GlobalData.instance.itemAttributesMap[m_SmallSpPosionID];
        m_ItemUseMgr.UseItem( Player.SelectPlayer, SmallSpPotion);
    }
}
