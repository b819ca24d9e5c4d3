/*
 * Shows the enemy guild's chosen cards and banned guardians, read from
 * GuildWarManager.instance._enemyGuildWarMatchInfo, in three fixed slots each. Init first adds a
 * UITexture to each of the six slot objects in SettingPrefab. CreateCard and CreateBanList then
 * blank every slot and start icon loads for the entries present. Closing, through CloseFn or the
 * global closer stack, hides the panel, and disabling destroys those six textures, so each Init
 * adds fresh ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used as the second type argument of the GHSingleton base, this supplies the shared
/// MenuContentsUI2MiddleAnchor path and this panel's prefab name.
/// </summary>
public class GuildWarEnemyDefensiveTacticsAttribute : GHSingletonAttribute {
    public GuildWarEnemyDefensiveTacticsAttribute()
    {
    }

    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "GuildWarEnemyDefensiveTactics";
        }
    }
}

public class GuildWarEnemyDefensiveTactics :  GHSingleton<GuildWarEnemyDefensiveTactics, GuildWarEnemyDefensiveTacticsAttribute>{


	/// <summary>
	/// Index i holds the texture on InfoGroup/BanListBox/Position0 to Position2 in order.
	/// m_CardTexture follows the same pattern under CardBox.
	/// </summary>
	private UITexture[] m_BanGuardianTexture = new UITexture[3];

	private UITexture[] m_CardTexture = new UITexture[3];

	private Dictionary<int, GlobalData.GuildWarCardAttribute> selectedCardMap = new Dictionary< int, GlobalData.GuildWarCardAttribute>();

	#region UICloser
	/// <summary>
	/// Registers a closer keyed by this object's instance ID that calls MessageConfirm; OnDisable
	/// removes it by the same ID.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		uiCloser.closeFn = MessageConfirm;
		uiCloser.tr = this.transform;
		
		GHGlobal.PushUiCloserStack( uiCloser );
		
	}
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID() );
		DestroyItemBox();
	}
	
	/// <summary>
	/// Destroys the texture components that SettingPrefab added, not the slot objects, so the next
	/// SettingPrefab can add new ones.
	/// </summary>
	public void DestroyItemBox()
	{
		for( int i = 0; i < m_CardTexture.Length; i++)
			Destroy(m_CardTexture[i]);
		for( int i = 0; i < m_BanGuardianTexture.Length; i++)
			Destroy(m_BanGuardianTexture[i]);
	}
	
	void OnDestroy()
	{
		if (m_instance == this)
			instance = null;
	}
	#endregion


	/// <summary>
	/// Must run before CreateCard and CreateBanList, which write to these textures.
	/// </summary>
	void SettingPrefab () {

		m_CardTexture[0] = transform.FindChild("InfoGroup/CardBox/Position0").gameObject.AddComponent<UITexture>();
		m_CardTexture[1] = transform.FindChild("InfoGroup/CardBox/Position1").gameObject.AddComponent<UITexture>();
		m_CardTexture[2] = transform.FindChild("InfoGroup/CardBox/Position2").gameObject.AddComponent<UITexture>();

		m_BanGuardianTexture[0] = transform.FindChild("InfoGroup/BanListBox/Position0").gameObject.AddComponent<UITexture>();
		m_BanGuardianTexture[1] = transform.FindChild("InfoGroup/BanListBox/Position1").gameObject.AddComponent<UITexture>();
		m_BanGuardianTexture[2] = transform.FindChild("InfoGroup/BanListBox/Position2").gameObject.AddComponent<UITexture>();
	}

	
	public void Init()
	{
		SettingPrefab();

		CreateCard();
		
		CreateBanList();
		
		gameObject.SetActive(true);
	}

	void CreateCard()
	{
		// The map outlives each Init, and Dictionary.Add throws on an existing key, so the map is
		// cleared first.
		selectedCardMap.Clear();

		m_CardTexture[0].mainTexture = null;
		m_CardTexture[1].mainTexture = null;
		m_CardTexture[2].mainTexture = null;
		// Slots are blanked and disabled, so any slot without a card stays empty.
		m_CardTexture[0].enabled = false;
		m_CardTexture[1].enabled = false;
		m_CardTexture[2].enabled = false;

		// Each attribute is matched against the three card IDs in turn, and the else-if chain
		// enters it under the first ID it equals.
		for (int i=0;i<GlobalData.instance.guildWarCardAttributes.Length;i++) {

			if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID)
			{
				selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID, GlobalData.instance.guildWarCardAttributes[i]);
			}else if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card2_ID)
			{
				selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card2_ID, GlobalData.instance.guildWarCardAttributes[i]);
			}else if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card3_ID)
			{
				selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card3_ID, GlobalData.instance.guildWarCardAttributes[i]);
			}
		}

		int i2=0;
		// The keys can only be the three card IDs, so the map holds at most three entries and i2
		// stays within the array. The slot each card gets follows the map's enumeration order.
		foreach (KeyValuePair<int, GlobalData.GuildWarCardAttribute> var in selectedCardMap)
		{
			BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad(m_CardTexture[i2], var.Value.CardThumIcon, null, true));
			i2++;
		}

	}

	void CreateBanList()
	{
		m_BanGuardianTexture[0].mainTexture = null;
		m_BanGuardianTexture[1].mainTexture = null;
		m_BanGuardianTexture[2].mainTexture = null;
		m_BanGuardianTexture[0].enabled = false;
		m_BanGuardianTexture[1].enabled = false;
		m_BanGuardianTexture[2].enabled = false;


		// Slot N always shows ban N, and an ID of 0 or below leaves that slot blank. The icon is
		// found by guardian ID, then that guardian's GuardianBaseID, then that monster's
		// IconIndex.
		if(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben1_ID > 0)
		{
			string _tmpIcon = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben1_ID).GuardianBaseID].IconIndex;
			BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad(m_BanGuardianTexture[0], _tmpIcon, null, true));
		}
		
		if(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben2_ID > 0)
		{
			string _tmpIcon = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben2_ID).GuardianBaseID].IconIndex;
			BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad(m_BanGuardianTexture[1], _tmpIcon, null, true));
		}
		
		if(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben3_ID > 0)
		{
			string _tmpIcon = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben3_ID).GuardianBaseID].IconIndex;
			BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad(m_BanGuardianTexture[2], _tmpIcon, null, true));
		}
	}
	
	
	

	/// <summary>
	/// Destroys the textures before hiding; OnDisable then calls DestroyItemBox again.
	/// </summary>
	public void CloseFn()
	{
		DestroyItemBox();

		gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// The closer callback, which simply closes the panel.
	/// </summary>
	void MessageConfirm()
	{
		CloseFn();
	}
}
