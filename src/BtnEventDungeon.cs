/*
 * Drives the daily event dungeon button. GetDailydGungeonIDs maps a weekday to a config entry,
 * icon name and localized label, and parses that entry into dungeon ids. Init takes the weekday
 * from the real-time ticks, shows the button and starts the icon coroutine. On Saturday or Sunday,
 * with a non-null, unexpired active event list, it also shows an event badge if any event's stage
 * number matches the first dungeon's stage. MessageEventDungeon hands the ids kept from Init to
 * the day dungeon info UI. The static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class BtnEventDungeon : MonoBehaviour
{
	public static BtnEventDungeon instance;

	private int[] eventDungeonIDs;

	private GameObject btnEventDungeon;
	private UITexture dayDungeonIcon;
	private TextMesh dungeonName;
	private GameObject newEventIcon;

	private void Awake()
	{
		instance = this;

		btnEventDungeon = transform.FindChild("BtnEventDungeon").gameObject;
		dayDungeonIcon = transform.FindChild("BtnEventDungeon/Texture").GetComponent<UITexture>();
		dungeonName = transform.FindChild("BtnEventDungeon/DungeonName").GetComponent<TextMesh>();
		newEventIcon = transform.FindChild("BtnEventDungeon/EventIcon").gameObject;
		newEventIcon.SetActive (false);
		btnEventDungeon.SetActive (false);
	}

	private void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// 요일별 이벤트 던전 아이디 받아와서 저장함.
	/// </summary>
	public static void GetDailydGungeonIDs(Server.DataType.DayOfTheWeek today, out int[] eventDungeonIDs, out string iconName, out string tempDungeonName)
	{
		string[] stringarr1;
		int i;
		
		string tempdungeon = string.Empty;
		tempDungeonName = string.Empty;
		iconName = string.Empty;
		
		switch(today)
		{
		case Server.DataType.DayOfTheWeek.Mon:
			tempdungeon = GlobalData.instance.configStringDataMap["MondayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Tue:
			tempdungeon = GlobalData.instance.configStringDataMap["TuesdayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Wed:
			tempdungeon = GlobalData.instance.configStringDataMap["WednesdayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Thu:
			tempdungeon = GlobalData.instance.configStringDataMap["ThursdayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Fri:
			tempdungeon = GlobalData.instance.configStringDataMap["FridayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Sat:
			tempdungeon = GlobalData.instance.configStringDataMap["SaturdayDungeon"].ToString();
			iconName = "Btn_DayD";
			tempDungeonName = GetLoc.Get("요일 던전");
			break;
		case Server.DataType.DayOfTheWeek.Sun:
			tempdungeon = GlobalData.instance.configStringDataMap["SundayDungeon"].ToString();
			iconName = "Icon_DayDungeon6";
			tempDungeonName = GetLoc.Get("_골드던전");
			break;
		// On this path tempdungeon stays empty; splitting it yields one empty entry, which
		// int.Parse rejects with a FormatException.
		default:
			Debug.LogError(string.Format("Invalid type : {0}", today));
			break;
		}
		
		// TrimStart drops all leading 'd' characters before splitting on '&'; for example
		// "d101&102" becomes "101&102", then {"101","102"}, then the ids {101, 102}.
		stringarr1 = tempdungeon.TrimStart('d').Split('&');
		eventDungeonIDs = new int[stringarr1.Length];
		
		for(i = 0; i < stringarr1.Length; i++)
		{
			eventDungeonIDs[i] = int.Parse(stringarr1[i]);
		}
	}

	public void Init()
	{
		string iconName = string.Empty;
		string tempDungeonName = string.Empty;

		System.DateTime time = new System.DateTime(GHGlobal.GetCurrentRealTimeTicks());
		// The cast relies on DayOfTheWeek sharing System.DayOfWeek's numbering, where Sunday is 0
		// and Saturday is 6.
		Server.DataType.DayOfTheWeek dow = (Server.DataType.DayOfTheWeek)time.DayOfWeek;

		GetDailydGungeonIDs(dow, out eventDungeonIDs, out iconName, out tempDungeonName);

		if(eventDungeonIDs.Length > 0)
		{
			btnEventDungeon.SetActive(true);
			StartCoroutine(btnEvenDun_BundleIconLoad(iconName));
			dungeonName.text = tempDungeonName;
		}
		
		int stagenumber = 0;

		// The event badge is considered only when the active event list exists and has not
		// expired.
		if(GHGlobal.instance.ActiveEventList != null && GHGlobal.instance.IsValidExpiryActiveEventList() == true)
		{
			if(dow == Server.DataType.DayOfTheWeek.Sat || dow == Server.DataType.DayOfTheWeek.Sun)
			{
				if(eventDungeonIDs.Length > 0)
				{
					foreach(Data.DUNGEON_EVENT eventItem in GHGlobal.instance.ActiveEventList.dungeonEventList)
					{
						// Only the first dungeon id's stage number is compared with each event.
						stagenumber = GlobalData.instance.dungeonAttributeMap[eventDungeonIDs[0]].Stagenumber;
						
						if(eventItem.nStageNumber == stagenumber)
						{
							string iconRuneName = string.Empty;
							string amount = string.Empty;
							
							if(dow == Server.DataType.DayOfTheWeek.Sat)
							{
								iconRuneName = "iconRuneRandom";
								amount = "MAX";
							}
							else if(dow == Server.DataType.DayOfTheWeek.Sun)
							{
								iconRuneName = "IconGold";
								amount = "MAX";
							}
							
							// Saturday shows a random-rune icon and Sunday a gold icon, both with
							// the amount "MAX".
							newEventIcon.SetActive(true);
							
							newEventIcon.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = iconRuneName;
							newEventIcon.transform.FindChild("Amount").GetComponent<UILabel>().text = amount;
							
							// The first matching event wins.
							break;
						}
					}
					
					// This return also skips the final hide, so a weekend with no matching event
					// leaves the badge in its previous state.
					return;
				}
			}
		}
		
		newEventIcon.SetActive(false);
	}

	public IEnumerator btnEvenDun_BundleIconLoad (string Bundle_IconName)
	{
		// The coroutine waits until the icon's asset bundle is ready and only then reads the
		// texture.
		yield return StartCoroutine (BundleManager.ReadyToLoadAssetBundle (Bundle_IconName));
		dayDungeonIcon.mainTexture = TG.GetIcon (Bundle_IconName);
	}

	public void MessageEventDungeon()
	{
		// This passes the array reference from the last Init, which is null if Init has not run.
		GHSingleton<DayDungeonInfoUI, DayDungeonInfoUIAttribute>.instance.Init(eventDungeonIDs);
	}
}
