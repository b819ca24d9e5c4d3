/*
 * Runs one selectable entry in the window-dungeon list. Init finds the child widgets and stores
 * the dungeon record. If the record's end time has passed, Init stops before setting the title or
 * activating the object. Otherwise it loads the boss icon, resets everything to the gray off look,
 * then shows remaining stamina and the reset-time row. Selecting a box first resets every box in
 * WindowDungeonInfoUI's list, then highlights this one. MessageEnterWindowDungeon then publishes
 * this record as the global current dungeon and sends its four difficulty dungeon IDs to
 * WindowDungeonInfoUI.
 */
using UnityEngine;

public class WindowDungeonBox : MonoBehaviour
{
	/// <summary>
	/// Filled by SettingPrefabs. Init must run before InitInfoBoxColor, SetInfoBoxBG or
	/// ShowResetTime, or these are still null.
	/// </summary>
	UITexture m_infoBoxImage = null;
	UILabel m_lblinfoBox = null;
	UISprite m_InfoBoxBG = null;
	UILabel m_ableCount = null;
	UILabel m_ResetTimeText = null;
	GameObject m_ResetTime = null;

	UISprite m_FireBG	= null;
	UISprite m_WaterBG	= null;
	UISprite m_NatureBG	= null;
	UISprite m_LightBG	= null;
	UISprite m_DarkBG	= null;
	
	Data.CWindowDungeonInfo currentWindowDungeonData = new Data.CWindowDungeonInfo();

	string strInfoBoxOn	= "WindowDungeonIcon_On";
	string strInfoBoxOff	= "WindowDungeonIcon_Off";

	/// <summary>
	/// The inactive look: RGB 70 at alpha 220, used on the icon and the attribute backgrounds.
	/// </summary>
	Color grayColor = new Color32(70,70,70,220);

	//################################## getter func
	public Data.CWindowDungeonInfo GetcurrentWindowDungeonData()
	{
		if (currentWindowDungeonData != null)
		{
			return currentWindowDungeonData;
		}

		return null;
	}
	/// <summary>
	/// Remaining entries, set in Init. A box with zero still gets the on background when selected,
	/// but its icon and attributes stay gray and hidden.
	/// </summary>
	[HideInInspector]
	public int staminaCount = 0;

	void SettingPrefabs()
	{
		m_lblinfoBox		= transform.FindChild("lblinfoBox").GetComponent<UILabel>();
		// The title icon's UITexture is added as a new component, not looked up.
		m_infoBoxImage		= transform.FindChild("IconTitle").gameObject.AddComponent<UITexture>();
		m_InfoBoxBG			= transform.FindChild("InfoBox/BG").GetComponent<UISprite>();
		m_ableCount			= transform.FindChild("InfoBox/PlayCount/ableCount").GetComponent<UILabel>();
		m_ResetTimeText		= transform.FindChild("InfoBox/PlayCount/ResetTime/Text").GetComponent<UILabel>();
		m_ResetTime			= transform.FindChild("InfoBox/PlayCount/ResetTime").gameObject;
		m_FireBG			= transform.FindChild("InfoBox/Attribute/Fire/BG").GetComponent<UISprite>();
		m_WaterBG			= transform.FindChild("InfoBox/Attribute/Water/BG").GetComponent<UISprite>();
		m_NatureBG			= transform.FindChild("InfoBox/Attribute/Nature/BG").GetComponent<UISprite>();
		m_LightBG			= transform.FindChild("InfoBox/Attribute/Light/BG").GetComponent<UISprite>();
		m_DarkBG			= transform.FindChild("InfoBox/Attribute/Dark/BG").GetComponent<UISprite>();
	}

	public void InitInfoBoxColor()
	{
		m_InfoBoxBG.spriteName = strInfoBoxOff;
		m_infoBoxImage.color = grayColor;

		m_FireBG.color = grayColor;
		m_WaterBG.color = grayColor;
		m_NatureBG.color = grayColor;
		m_LightBG.color = grayColor;
		m_DarkBG.color = grayColor;

		m_FireBG.gameObject.SetActive(false);
		m_WaterBG.gameObject.SetActive(false);
		m_NatureBG.gameObject.SetActive(false);
		m_LightBG.gameObject.SetActive(false);
		m_DarkBG.gameObject.SetActive(false);
	}

	public void SetInfoBoxBG()
	{
		// Every box in the list is reset first, this one included, so the highlight below must
		// come after the loop.
		var list = WindowDungeonInfoUI.instance.GetwindowDungeonItemBoxList();
		for (int i = 0; i < list.Count; i++) 
		{
			list[i].InitInfoBoxColor();
		}

		m_InfoBoxBG.spriteName = strInfoBoxOn;
		if (staminaCount != 0)
		{
			m_infoBoxImage.color = UIColor.white;
			SetUseableGuardianAttribute();
		}
	}

	public void Init(Data.CWindowDungeonInfo _dungeonInfo, int _number)
	{
		SettingPrefabs();

		currentWindowDungeonData = _dungeonInfo;
		
		System.DateTime endtime = TG.GetDateTimeFromSystemTime(currentWindowDungeonData.m_EndTime);
		
		System.DateTime currentTime = GHGlobal.GetCurrentRealDateTime();
		// An expired dungeon leaves the box without a title, icon or stamina text.
		if (currentTime > endtime)
		{
			return;
		}
		m_lblinfoBox.text = GetLoc.Get(_dungeonInfo.m_Title);
		gameObject.SetActive(true);

		// monster icon setting
		GlobalData.MonsterAttribute mAttr = GlobalData.GetMonsterAttributeByGuardianID(currentWindowDungeonData.BossID);
		
		// Runs on BundleManager's instance, so the coroutine's lifetime is tied to that object,
		// not to this box.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_infoBoxImage, mAttr.IconIndex, StagePropertie.UnlitTransparentColored, false));

		InitInfoBoxColor ();

		staminaCount = GHGlobal.windowdungeonData.GetWindowDungeonRemainStamina(currentWindowDungeonData.m_UID);

		// For example, staminaCount 2 with RefillStaminaCount 3 shows "2 / 3".
		m_ableCount.text = string.Format ("{0} / {1}", staminaCount.ToString (), currentWindowDungeonData.RefillStaminaCount);

		if(staminaCount != 0)
		{
			m_ResetTime.SetActive(false);
		}
		else
		{
			m_ResetTime.SetActive(true);
		}


		// Index 0 starts highlighted. The other boxes are already gray from their own Init, so no
		// list reset is needed here.
		if(_number == 0)
		{
			m_InfoBoxBG.spriteName = strInfoBoxOn;

			if(staminaCount != 0)
			{
				m_infoBoxImage.color = UIColor.white;
				SetUseableGuardianAttribute();
			}
		}
	}

	public void ShowResetTime(string _time)
	{
		m_ResetTimeText.text = _time;
	}

	/// <summary>
	/// Shows and whitens all five backgrounds, then hides each one whose Able flag is 0. For
	/// example, AbleFire 1 and AbleWater 0 leave Fire shown and Water hidden.
	/// </summary>
	void SetUseableGuardianAttribute()
	{
		m_FireBG.gameObject.SetActive(true);
		m_WaterBG.gameObject.SetActive(true);
		m_NatureBG.gameObject.SetActive(true);
		m_LightBG.gameObject.SetActive(true);
		m_DarkBG.gameObject.SetActive(true);

		m_FireBG.color = UIColor.white;
		m_WaterBG.color = UIColor.white;
		m_NatureBG.color = UIColor.white;
		m_LightBG.color = UIColor.white;
		m_DarkBG.color = UIColor.white;

		if(currentWindowDungeonData.AbleFire == 0)
		{
			m_FireBG.gameObject.SetActive(false);
		}
		
		if(currentWindowDungeonData.AbleWater == 0)
		{
			m_WaterBG.gameObject.SetActive(false);
		}
		
		if(currentWindowDungeonData.AbleNature == 0)
		{
			m_NatureBG.gameObject.SetActive(false);
		}

		if(currentWindowDungeonData.AbleLight == 0)
		{
			m_LightBG.gameObject.SetActive(false);
		}

		if(currentWindowDungeonData.AbleDark == 0)
		{
			m_DarkBG.gameObject.SetActive(false);
		}
	}

	public void MessageEnterWindowDungeon()
	{
		SetInfoBoxBG();
		
		// WindowDungeonGuardianChange later reads this global for attribute checks, the enter
		// request and the scene name.
		GHGlobal.windowdungeonData.currentWindowDungeonInfo = currentWindowDungeonData;
		
		// Order is Normal, Hard, Elite, Hell. MessageClose in WindowDungeonGuardianChange builds
		// the same order.
		int[] dungeons = new int[4];
		dungeons[0] = currentWindowDungeonData.DungeonID_Normal;
		dungeons[1] = currentWindowDungeonData.DungeonID_Hard;
		dungeons[2] = currentWindowDungeonData.DungeonID_Elite;
		dungeons[3] = currentWindowDungeonData.DungeonID_Hell;

		WindowDungeonInfoUI.instance.SetNewDungeonInfo(dungeons, currentWindowDungeonData.m_EndTime);
	}
}
