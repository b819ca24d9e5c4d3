/*
 * Runs a row of tab buttons, one per item type, that share one static registry and one static
 * current selection. Each tab registers itself under m_ItemType in Awake and removes that key on
 * destroy. A click repaints every registered tab as active or inactive. Only when the type
 * actually changes does it hide the selection marker and ask the shop UI to refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 상단의 아이템 종류 셀렉트 버튼.
/// </summary>
public class SelectItemTypeLobbyUI : MonoBehaviour
{
    UISprite backgroundSprite;
    TextMesh textMerchant;

    /// <summary>
    /// Keyed by item type, so a second tab with the same m_ItemType replaces the first and the last
    /// one awakened wins. The capacity of 4 is only an initial size.
    /// </summary>
    public static Dictionary<SEL_ITEM_TYPE, SelectItemTypeLobbyUI> selectItemTypeLobbyUIMap = new Dictionary<SEL_ITEM_TYPE, SelectItemTypeLobbyUI>(4);

    public SEL_ITEM_TYPE m_ItemType;
    static SEL_ITEM_TYPE curSelectItemType = SEL_ITEM_TYPE.WEAPON;
    public static SEL_ITEM_TYPE CurSelectItemType
    {
        get
        {
            return curSelectItemType;
        }
        set
        {
            curSelectItemType = value;
        }
    }

    readonly string selectSpriteName = "BtnTabAActive";
    readonly string normalSpriteName = "BtnTabADeactive";

    void Awake()
    {
        selectItemTypeLobbyUIMap[m_ItemType] = this;
        backgroundSprite = transform.FindChild("Background").GetComponent<UISprite>();
        textMerchant = transform.FindChild("TextMerchant").GetComponent<TextMesh>();
    }

    void OnDestroy()
    {
        selectItemTypeLobbyUIMap.Remove(m_ItemType);
    }

    public void SetState(bool isSelect)
    {
        backgroundSprite.spriteName = isSelect ? selectSpriteName : normalSpriteName;
        textMerchant.GetComponent<Renderer>().material.color = isSelect ? UIColor.ActiveTabText : UIColor.DeactiveTabText;
        backgroundSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Same repaint as SetState but one frame later. It only runs when started as a coroutine.
    /// </summary>
    public IEnumerator SetStateCo(bool isSelect)
    {
        yield return null;
        backgroundSprite.spriteName = isSelect ? selectSpriteName : normalSpriteName;
        textMerchant.GetComponent<Renderer>().material.color = isSelect ? UIColor.ActiveTabText : UIColor.DeactiveTabText;
        backgroundSprite.MakePixelPerfect();
    }

    public void OnClick()
    {
        if(GHGlobal.ShowDebugLog)Debug.Log("OnClick" + m_ItemType);
        // Hides the sell window first, and only if it has been created, so a tab switch never
        // leaves it open.
        if (ItemSellWindow.IsInitInstance)
            ItemSellWindow.instance.SetActiveUI(false);
		
		foreach(SelectItemTypeLobbyUI eachTab in selectItemTypeLobbyUIMap.Values)
		{
			eachTab.SetState(eachTab.m_ItemType == m_ItemType);
		}
		
		// Repainting happens on every click, but the marker reset and shop refresh are skipped
		// when the clicked tab is already current.
		if(CurSelectItemType != m_ItemType) {
			CurSelectItemType = m_ItemType;
			SelectSlot.Show(false);
			
			ShopUI.instance.RefreshUI();
		}	
    }
}
