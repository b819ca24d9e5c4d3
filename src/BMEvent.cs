/*
 * Builds and tracks the event purchase icons in a menu and keeps their buy counts. On init it
 * waits for the code tables, then turns each GlobalData bmEventInfo into a BMEventInfomation
 * record in a static list and, when the code table switches the entry on, clones a template icon
 * into one of ten slot positions. Login data from the server fills serverDataInfo and the list of
 * used attend tables, and per-table buy counts are merged into the static map bmNumberNBuyCount.
 * After a purchase, InitUIAfterBuyBMStatic shows a confirmation, raises the count for
 * currentBuyBMnAttendTable and hides or re-initializes the matching icon. Direct popups wait on
 * the isWaitDirectPopup and isShowDirectPopup flags before they open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BMEvent : MonoBehaviour
{
	/// <summary>
	/// Data for one event entry, copied field by field from GlobalData.bmEventInfo in
	/// CreateBmIconUI and shared between this class and the icons.
	/// </summary>
	[Serializable]
	public class BMEventInfomation
	{
        /// <summary>
        /// CreateBmIconUI never makes an icon for SpotPopup, and makes one for RotationPopup only
        /// when bm_Number equals GetCurrentRotationIndex().
        /// </summary>
        public BMEvent.BMPopupType popupType;
		/// <summary>
		/// In CheckAblePurchase, a canBuyIapCount above 1 makes canBuySingleCount a second purchase
		/// limit alongside ableCount.
		/// </summary>
		public int canBuyIapCount;
		public int canBuySingleCount;
		/// <summary>
		/// InitUIAfterBuyBMStatic matches itemIdStr only against this Google ID to find the package
		/// name.
		/// </summary>
		public string itemIDGoogle;
        public string itemIDGoogle2;
        public string itemIDGoogle3;
		public string itemIDAppStore;
        public string itemIDAppStore2;
        public string itemIDAppStore3;
        public string itemIDTStore;
		public string bMEventTextureName;
		/// <summary>
		/// Key looked up under the "EventBM_URL" code table group to decide whether the entry is
		/// switched on.
		/// </summary>
		public string codetableName;
		public string bMEventTextureNameKor;
		public string bMEventTextureNameJap;
		public string bMEventTextureNameEng;
		public string bMEventTextureNameChiS;
		public string bMEventTextureNameChiT;
		public string bMEventTextureNameThai;
		public int bm_Number;
		/// <summary>
		/// Purchase limit per attend table; in InitUIAfterBuyBM a value of zero skips the limit and
		/// Lucia checks.
		/// </summary>
		public int ableCount;
		/// <summary>
		/// When below 2, InitUIAfterBuyBM only marks the icon for re-init and stops.
		/// </summary>
		public int getCount;   
        public string packageName;
        public string etcText;
		public int slotIndex;
		/// <summary>
		/// Holds the nonzero IDs among NAttendTableClient, 2 and 3, in that order, so it has zero
		/// to three items; index 0 identifies the Lucia entry.
		/// </summary>
		public List<int> nAttendTableClient;
		public bool isActive;
		/// <summary>
		/// Buy counts of this entry keyed by attend table ID, filled from server data and after
		/// purchases.
		/// </summary>
		public Dictionary<int, int> tableClientBuyCountClientMap = new Dictionary<int, int>();
		public CashBuyWindow.ShopItemTable itemTable;
	}

    public enum BMPopupType
    {
        NormalPopup,
        SpotPopup,
        RotationPopup,
    }

	/// <summary>
	/// Set by InitInstance and cleared in OnDestroy only when it still points at this object.
	/// </summary>
	public static BMEvent instance;

	private const string strEventBM_URL = "EventBM_URL";

	/// <summary>
	/// Lucia's attend table ID; that entry gets at most one icon and an extra CanOpenLuciaBM check.
	/// </summary>
	public static readonly int  LuciaBMAtendTableID = 40001;
	public static readonly int  GladiatorBMAtendTableID = 60100;
    public static readonly int  GuardianSupportBMAtendTableID = 60200;
	public static readonly int  SuccesiveBMAtendTableID = 10001;

	/// <summary>
	/// Static lists shared by all instances; the information list is cleared on destroy and init,
	/// the icon list only on init.
	/// </summary>
	public static List<BMEventInfomation> bmEventInformationList = new List<BMEventInfomation>();
	public static List<BMEvent_Icon> bmEventIconList = new List<BMEvent_Icon>();
	/// <summary>
	/// Known buy count per attend table ID across all entries; the server merge only ever raises an
	/// existing value.
	/// </summary>
	public static Dictionary<int, int> bmNumberNBuyCount = new Dictionary<int, int>();

	/// <summary>
	/// Template icon read from the "OriginBM" child and cloned for each shown entry.
	/// </summary>
	private static BMEvent_Icon originamBmEventIcon;
	private GameObject m_go;
	/// <summary>
	/// Set once OnResultBMEventWhenLogin has parsed the server reply.
	/// </summary>
	public static bool isEndBMLoad = false;
	/// <summary>
	/// Guards SetBmInfomation so icons are built only once per instance.
	/// </summary>
	public bool isEndCreateBMObject;
	/// <summary>
	/// Attend tables the server reports with nIsUsed != 0, plus any bought during this session.
	/// </summary>
	public static List<int> usedNAttendTableList = new List<int>(); 
	/// <summary>
	/// Null until OnResultBMEventWhenLogin runs; GetInfomationFromServerAndSetBuyCount reads it
	/// without a null check, so it must run after login data arrives.
	/// </summary>
	public static Server.MsgStruct.SMESSAGE_RESULT_BM_INFO serverDataInfo = null;    

	/// <summary>
	/// Index of the next slot in iconPosition; wraps to 0 after the tenth icon.
	/// </summary>
	private int iconSlotCount;

	/// <summary>
	/// Ten slot positions read from the children SlotPosition0 to SlotPosition9.
	/// </summary>
	private Vector3[] iconPosition = new Vector3[10];

    /// <summary>
    /// While isWaitDirectPopup is true WaitDirectPopup holds; isShowDirectPopup then decides
    /// whether ShowDirectPopup opens.
    /// </summary>
    public bool isWaitDirectPopup;
    public bool isShowDirectPopup;

	/// <summary>
	/// Read by InitUIAfterBuyBMStatic to build the purchase confirmation text.
	/// </summary>
	public static string itemIdStr = string.Empty;
	public static string pacakageNameStr = string.Empty;

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;

		// Empties the shared information list, so lookups by attend table return null until the
		// next init.
		bmEventInformationList.Clear(); 

        isWaitDirectPopup = false;
        isShowDirectPopup = false;
	} 


    /// <summary>
    /// Attend table of the purchase just completed; zero makes InitUIAfterBuyBMStatic skip the
    /// count update.
    /// </summary>
    public static int currentBuyBMnAttendTable = 0;
	internal static BMEvent_Icon GetOriginalObject()
	{
		return originamBmEventIcon;
	}

    /// <summary>
    /// Clears the static lists before reuse, so entries from an earlier instance are dropped.
    /// </summary>
    public void InitInstance()
    {
        bmEventInformationList.Clear();
        bmEventIconList.Clear();

        instance = this;
        m_go = gameObject;

        if (instance)
        {
            // Runs on GHGlobal's coroutine host rather than on this object.
            GHGlobal.instance.StartCoroutine(instance.InitBMEvent());
        }
    }

	/// <summary>
	/// Needs the children "OriginBM" and SlotPosition0 to SlotPosition9 to exist.
	/// </summary>
	private void SettingPrefab()
	{
		originamBmEventIcon = transform.FindChild("OriginBM").GetComponent<BMEvent_Icon>(); 

		for (int i = 0; i < iconPosition.Length; i++)
		{
			iconPosition[i] = transform.FindChild("SlotPosition/SlotPosition" + i).localPosition; 
		}
	}

	/// <summary>
	/// Activates the object, resets the slot counter and reads the template before icons are
	/// created.
	/// </summary>
	public IEnumerator InitBMEvent()
	{
		if (m_go == null)
			yield break;

		m_go.SetActive(true);

        iconSlotCount = 0; 

		SettingPrefab();

		// Waits frame by frame for the code tables, since SetBmInfomation reads on/off switches
		// from them.
		while (!CodeMGR.isEndInitCodeTable)
		{
			yield return null; 
		}

		SetBmInfomation();
	}

    /// <summary>
    /// Creates the icons once; it returns early when already done, when the object is gone or when
    /// it has no parent.
    /// </summary>
    public void SetBmInfomation()
    {
        if (isEndCreateBMObject == true)
            return; 

        if (m_go == null)
            return;

        if (m_go.transform.parent == null)
            return;

        GameObject _originObj = originamBmEventIcon.gameObject;

        for (int i = 0; i < GlobalData.instance.bmEventInfoList.Count; i++)
        {
            GlobalData.bmEventInfo _bmEventInfo = GlobalData.instance.bmEventInfoList[i];

            // A Lucia icon already present, or a failed CanOpenLuciaBM(true), skips the entry.
            if (_bmEventInfo.NAttendTableClient == LuciaBMAtendTableID)
            {
                var alreadyExist = bmEventIconList.Find(x => x.bmInfomation.nAttendTableClient[0] == LuciaBMAtendTableID);
                if (alreadyExist != null)
                    continue;

                if (!BMEvent_Icon.CanOpenLuciaBM(true))
                    continue;
            }

            // The list index only feeds the clone name "BM_" plus index.
            var obj = CreateBmIconUI(
                _originObj: _originObj, 
                _i: i, 
                bmEventInfo: _bmEventInfo);

            if (obj != null)
            {
                obj.SetActive(true);
            }
        }

        // Set even when no icon was created, so later calls return at once.
        isEndCreateBMObject = true; 
    }

    /// <summary>
    /// Always records a new information entry, but returns a placed clone only for a switched-on,
    /// non-spot entry; otherwise it returns null.
    /// </summary>
    public GameObject CreateBmIconUI(GameObject _originObj, int _i, GlobalData.bmEventInfo bmEventInfo)
    {
        GameObject _obj; 

        BMEventInfomation bmInfomation = new BMEventInfomation(); 

        bmInfomation.popupType = bmEventInfo.PopupType; 
        bmInfomation.nAttendTableClient = new List<int>();                         
        bmInfomation.canBuyIapCount = bmEventInfo.CanBuyIapCount;
        bmInfomation.canBuySingleCount = bmEventInfo.CanBuySingleCount;
        bmInfomation.itemIDAppStore = bmEventInfo.ItemIDAppStore;
        bmInfomation.itemIDAppStore2 = bmEventInfo.ItemIDAppStore2;
        bmInfomation.itemIDAppStore3 = bmEventInfo.ItemIDAppStore3; 
        bmInfomation.itemIDGoogle = bmEventInfo.ItemIDGoogle;
        bmInfomation.itemIDGoogle2 = bmEventInfo.ItemIDGoogle2;
        bmInfomation.itemIDGoogle3 = bmEventInfo.ItemIDGoogle3; 
        bmInfomation.itemIDTStore = bmEventInfo.ItemIDTStore; 
        bmInfomation.itemTable = bmEventInfo.ItemTable;

        // Zero IDs are left out, so an entry whose three IDs are zero has an empty list.
        if (bmEventInfo.NAttendTableClient != 0)
        {
            bmInfomation.nAttendTableClient.Add(bmEventInfo.NAttendTableClient); 
        }
        if (bmEventInfo.NAttendTableClient2 != 0)
        {
            bmInfomation.nAttendTableClient.Add(bmEventInfo.NAttendTableClient2); 
        }
        if (bmEventInfo.NAttendTableClient3 != 0)
        {
            bmInfomation.nAttendTableClient.Add(bmEventInfo.NAttendTableClient3); 
        }
        bmInfomation.codetableName = bmEventInfo.CodetableName;                    
        bmInfomation.bMEventTextureNameKor = bmEventInfo.BMEventTextureNameKor; 
        bmInfomation.bMEventTextureNameJap = bmEventInfo.BMEventTextureNameJap; 
        bmInfomation.bMEventTextureNameEng = bmEventInfo.BMEventTextureNameEng; 
        bmInfomation.bMEventTextureNameChiS = bmEventInfo.BMEventTextureNameChiS; 
        bmInfomation.bMEventTextureNameChiT = bmEventInfo.BMEventTextureNameChiT; 
        bmInfomation.bMEventTextureNameThai = bmEventInfo.BMEventTextureNameThai;
        bmInfomation.bm_Number = bmEventInfo.Bm_No;                                
        bmInfomation.ableCount = bmEventInfo.AbleCount;    
        bmInfomation.getCount = bmEventInfo.GetCount;
        bmInfomation.packageName = bmEventInfo.PackageName;       
        bmInfomation.etcText = bmEventInfo.EtcText; 

        if (bmEventInformationList.Contains(bmInfomation) == false)
            bmEventInformationList.Add(bmInfomation); 

        int _bmNumber = 0;

        _bmNumber = 0; 

        bool isBmAble = false;

        // _bmNumber is 0 here, so the on/off switch is read at index 0 of the entry's code table
        // row.
        isBmAble = GHGlobal.GetCodeTableOnOff(strEventBM_URL, bmInfomation.codetableName, _bmNumber);

        // Computed for every entry, though only RotationPopup entries use it.
        int _rotationBmNumber = GetCurrentRotationIndex();

        if (bmInfomation.popupType != BMPopupType.SpotPopup)
        {
            if (isBmAble)
            {
                if (bmInfomation.popupType == BMPopupType.RotationPopup && _rotationBmNumber != bmInfomation.bm_Number)
                    return null; 

                _obj = (GameObject)TG.Instantiate(_originObj);
                _obj.name = "BM_" + _i;
                _obj.transform.parent = _originObj.transform.parent;
                _obj.transform.localScale = _originObj.transform.localScale;

                // Past ten icons the slots are reused from 0; for example the eleventh icon takes
                // slot 0's position.
                if (iconSlotCount >= iconPosition.Length)
                    iconSlotCount = 0; 

                _obj.transform.localPosition = iconPosition[iconSlotCount];

                iconSlotCount++;

                BMEvent_Icon bmEventIcon = _obj.GetComponent<BMEvent_Icon>();

                bmEventIcon.bmInfomation = bmInfomation;

                // Each icon is added to the shared list only once.
                if (bmEventIcon != null)
                {
                    if (bmEventIconList.Contains(bmEventIcon) == false)
                        bmEventIconList.Add(bmEventIcon);  
                }

                return _obj; 
            }
        }

        return null;
    }

	/// <summary>
	/// Sets every BM icon up again: an active icon at once, an inactive one when it is next
	/// enabled.
	/// </summary>
	public void BMIconListRefresh()
	{
		for (int i = 0; i < bmEventIconList.Count; i++)
		{
			BMEvent_Icon icon = bmEventIconList[i];
			if (icon == null)
				continue;

			if (icon.gameObject.activeInHierarchy)
				icon.StartCoroutine(icon.InitUI());
			else
				icon.SetisReInitIcon(true);
		}
	}

	/// <summary>
	/// Moves every icon along x by _valueX and keeps y and z.
	/// </summary>
	public void AllPositionMove(float _valueX)
	{
		for (int i = 0; i < bmEventIconList.Count; i++)
		{
			bmEventIconList[i].transform.localPosition = new Vector3(bmEventIconList[i].transform.localPosition.x + _valueX, 
				bmEventIconList[i].transform.localPosition.y, 
				bmEventIconList[i].transform.localPosition.z);
		}
	}

	/// <summary>
	/// Moves only the icons after _icon in list order; _icon and those before it stay, and nothing
	/// moves when _icon is not in the list.
	/// </summary>
	public void AllPositionMove(float _valueX, BMEvent_Icon _icon)
	{
		bool isFindObj = false;

		for (int i = 0; i < bmEventIconList.Count; i++)
		{
			if (isFindObj)
			{
				bmEventIconList[i].transform.localPosition = new Vector3(bmEventIconList[i].transform.localPosition.x + _valueX, 
					bmEventIconList[i].transform.localPosition.y, 
					bmEventIconList[i].transform.localPosition.z);
			}

			if (_icon == bmEventIconList[i])
			{
				isFindObj = true;
			}
		}
	}

	/// <summary>
	/// Merges the server's buy counts into _info in two passes: matching server records overwrite
	/// the entry map and raise the global map, then the global values overwrite the entry map.
	/// </summary>
	public void GetInfomationFromServerAndSetBuyCount(ref BMEventInfomation _info)
	{
        if (serverDataInfo.BM_Myinfos.Count > 0)
        {
            for (int j = 0; j < serverDataInfo.BM_Myinfos.Count; j++)
            {
                if (serverDataInfo.BM_Myinfos[j] == null)
                    continue;

                for (int i = 0; i < _info.nAttendTableClient.Count; i++)
                {
                    if (serverDataInfo.BM_Myinfos[j].nAttendTable == _info.nAttendTableClient[i])
                    {
                        if (_info.tableClientBuyCountClientMap.ContainsKey(serverDataInfo.BM_Myinfos[j].nAttendTable))
                        {
                            _info.tableClientBuyCountClientMap[serverDataInfo.BM_Myinfos[j].nAttendTable] = serverDataInfo.BM_Myinfos[j].nBuyCount;
                        }
                        else
                        {
                            _info.tableClientBuyCountClientMap.Add(
                                serverDataInfo.BM_Myinfos[j].nAttendTable,
                                serverDataInfo.BM_Myinfos[j].nBuyCount);
                        }

                        if (!bmNumberNBuyCount.ContainsKey(serverDataInfo.BM_Myinfos[j].nAttendTable))
                        {
                            bmNumberNBuyCount.Add(serverDataInfo.BM_Myinfos[j].nAttendTable, serverDataInfo.BM_Myinfos[j].nBuyCount);
                        }
                        else
                        {
                            if (bmNumberNBuyCount[serverDataInfo.BM_Myinfos[j].nAttendTable] < serverDataInfo.BM_Myinfos[j].nBuyCount)
                            {
                                bmNumberNBuyCount[serverDataInfo.BM_Myinfos[j].nAttendTable] = serverDataInfo.BM_Myinfos[j].nBuyCount;
                            }
                        }
                    }
                }
            }
        }

		// Example: the server reports 2 and the global map already holds 3, so the entry map ends
		// at 3.
		if (bmNumberNBuyCount.Count > 0)
		{
			foreach (var item in bmNumberNBuyCount)
			{
				for (int j = 0; j < _info.nAttendTableClient.Count; j++)
				{
					if (item.Key == _info.nAttendTableClient[j])
					{
						_info.tableClientBuyCountClientMap[item.Key] = item.Value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first server record for the attend table, or null when no login data or no match
	/// exists.
	/// </summary>
	public static BM_INFO_CLIENT FindBMInfo(int attendTableID)
	{
		if (serverDataInfo == null || serverDataInfo.BM_Myinfos == null)
		{
			if (GHGlobal.ShowDebugLog)
			{
				if (serverDataInfo == null)
					Debug.LogError("serverDataInfo = null"); 
				else
					Debug.LogError("serverDataInfo.BM_Myinfos = null"); 
			}
			return null; 
		}
		return serverDataInfo.BM_Myinfos.Find(x => x.nAttendTable == attendTableID); 
	}

	public static bool IsReadyBmInfo()
	{
		if (serverDataInfo == null)
			return false;

		return true; 
	}

	/// <summary>
	/// Parses the login reply, rebuilds the used list from records with nIsUsed != 0 and marks the
	/// load done.
	/// </summary>
	public static void OnResultBMEventWhenLogin(byte[] byteData)
	{        		
		usedNAttendTableList.Clear(); 
		serverDataInfo = new Server.MsgStruct.SMESSAGE_RESULT_BM_INFO(byteData);    

		if (serverDataInfo.BM_Myinfos.Count > 0)
		{
			for (int i = 0; i < serverDataInfo.BM_Myinfos.Count; i++)
			{
				if (serverDataInfo.BM_Myinfos[i].nIsUsed != 0)
				{
					usedNAttendTableList.Add(serverDataInfo.BM_Myinfos[i].nAttendTable);  
				}
			}
		}
		else
		{
			usedNAttendTableList.Clear(); 
		}

		isEndBMLoad = true; 
	}

	/// <summary>
	/// Yields at most one frame when the load is not finished, then runs InitUIAfterBuyBMStatic.
	/// </summary>
	public static IEnumerator WaitForSetBMInfo()
	{
		if (isEndBMLoad == false)
			yield return null; 

		InitUIAfterBuyBMStatic(); 
	}

    /// <summary>
    /// Runs after a purchase: confirmation popup, count update, used list, icon update through
    /// InitUIAfterBuyBM, then PlaySuccesiveIAP.
    /// </summary>
    public static void InitUIAfterBuyBMStatic()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("InitUIAfterBuyBMStatic"); 
            
        // 패키지로 구매인데  
        if (!string.IsNullOrEmpty(pacakageNameStr))
        {
            // "Purchase_Package" is a format string that receives the localized package name.
            string _text = string.Format(GetLoc.Get("Purchase_Package"), GetLoc.Get(pacakageNameStr)); 

            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), _text, Modalable.ModalType.Modal, string.Empty, string.Empty, true); 
        }
        else if (!string.IsNullOrEmpty(itemIdStr) && bmEventInformationList.Count > 0)
        {
            // When several entries share the Google ID, the last match sets the package name.
            for (int i = 0; i < bmEventInformationList.Count; i++)                
            {
                if (bmEventInformationList[i].itemIDGoogle == itemIdStr)
                {
                    pacakageNameStr = bmEventInformationList[i].packageName;
                }
            }

            string _text = string.Format(GetLoc.Get("Purchase_Package"), GetLoc.Get(pacakageNameStr)); 
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), _text, Modalable.ModalType.Modal, string.Empty, string.Empty, true); 
        }

        if (currentBuyBMnAttendTable != 0)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("BMEvent.currentBuyBMnAttendTable = " + currentBuyBMnAttendTable);            

            // An existing count goes up by one; otherwise it starts from the entry map plus one.
            if (bmNumberNBuyCount.ContainsKey(currentBuyBMnAttendTable))
            {
                bmNumberNBuyCount[currentBuyBMnAttendTable] += 1;   
            }
            else
            {
                // Example: the entry map holds 2, so the global count becomes 3; when the map has
                // no key, both the entry map and the global count become 1.
                var bmInfo = GetBMEventInfoFromAttendTableID(currentBuyBMnAttendTable);
                if (bmInfo != null)
                {
                    int buyCount = 0;
                    if (bmInfo.tableClientBuyCountClientMap.ContainsKey(currentBuyBMnAttendTable)) {
                        buyCount = bmInfo.tableClientBuyCountClientMap[currentBuyBMnAttendTable];
                    }
                    else
                    {
                        bmInfo.tableClientBuyCountClientMap.Add(currentBuyBMnAttendTable, buyCount+1);
                    }
                    buyCount++;
                    bmNumberNBuyCount.Add(currentBuyBMnAttendTable, buyCount);
                }
            }

            // Records the table as used; buying an already used table only logs a warning.
            if (usedNAttendTableList.Contains(currentBuyBMnAttendTable) == false)
                usedNAttendTableList.Add(currentBuyBMnAttendTable);
            else
            {
                if (GHGlobal.ShowDebugLog)
                {
                    if (GHGlobal.ShowDebugLog)
                        Debug.LogWarning("이미 구입해서 이벤트중인 BM 을 또 구입하였다."); 
                }
            }
        }
        else
        {
            if (GHGlobal.ShowDebugLog)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.LogWarning("BMEvent.currentBuyBMnAttendTable == 0)");
            }
        }

        InitUIAfterBuyBM(); 

        if (MenuBtnUI.instance)
        {
            MenuBtnUI.instance.PlaySuccesiveIAP(); 
        }
    }

	/// <summary>
	/// Finds entries whose map holds a nonzero count for currentBuyBMnAttendTable and updates their
	/// icon; every return inside the loop also skips the re-init at the end.
	/// </summary>
	public static void InitUIAfterBuyBM()
	{
		if (bmEventInformationList.Count > 0)
		{
			for (int b = 0; b < bmEventInformationList.Count; b++)
			{
				if (bmEventInformationList[b] != null)
				{
					var _info = bmEventInformationList[b];

					int buyBmCount = 0;

					foreach (var item in _info.nAttendTableClient)
					{
						if (currentBuyBMnAttendTable == item)
						{
							if (_info.tableClientBuyCountClientMap.ContainsKey(item))
							{
								buyBmCount = _info.tableClientBuyCountClientMap[item];  
							}
						}
					}

					if (buyBmCount == 0)
						continue; 

					BMEvent_Icon _icon = GetBMEventIconFromAttendTableID(currentBuyBMnAttendTable); 

					try
					{
						if (_info.ableCount != 0)
						{
							bool isAble = true;

							// A missing key throws here, and the catch below ends the method.
							if (bmNumberNBuyCount[currentBuyBMnAttendTable] >= _info.ableCount)
							{
								isAble = false; 
							}

							if (!isAble)
							{
								if (_icon != null)
								{
									_icon.gameObject.SetActive(false);
								}

								return; 
							}

							// For Lucia, a failed open check also hides the sibling "DailyBMText"
							// object.
							if (_info.nAttendTableClient[0] == LuciaBMAtendTableID)
							{
								var isAble_Lucia = BMEvent_Icon.CanOpenLuciaBM(true); 

								print(string.Format("Lucia open = {0}", isAble_Lucia)); 

								if (!isAble_Lucia && _icon != null)
								{
									_icon.gameObject.SetActive(false);

									var _text = _icon.transform.parent.FindChild("DailyBMText");
									if (_text != null)
									{
										_text.gameObject.SetActive(false);
									}
								}
							}
						}

						// With getCount 0 or 1 the icon is only marked for re-init.
						if (_info.getCount < 2)
						{
							var _iconc = GetBMEventIconFromAttendTableID(currentBuyBMnAttendTable);
							if(_iconc != null)
								_iconc.SetisReInitIcon(true);
						
							return;
						}   

						if (MenuBtnUI.instance)
						{
							MenuBtnUI.instance.PlaySuccesiveIAP(); 
						}   

						// ingBMEvent becomes false when nothing is used and true when any of the
						// entry's tables is used; otherwise it stays as it was.
						if (usedNAttendTableList.Count == 0)
						{
							if (_icon != null)
							{
								_icon.ingBMEvent = false; 
							}
						}
						else
						{
							foreach (var item in _info.nAttendTableClient)
							{
								if (usedNAttendTableList.Contains(item))
								{
									if (_icon != null)
									{
										_icon.ingBMEvent = true;
									}
								}
							}
						}
					}
					catch (Exception)
					{
						return; 
					}
				}
			}
		}
		
		// Reached only when the loop ends without returning.
		var icon = GetBMEventIconFromAttendTableID(currentBuyBMnAttendTable);
		if(icon != null)
			icon.SetisReInitIcon(true);

	}

	/// <summary>
	/// Returns the first icon whose entry lists the attend table, or null.
	/// </summary>
	public static BMEvent_Icon GetBMEventIconFromAttendTableID(int _attendTableID)
	{
		if (bmEventIconList.Count > 0)
		{
			for (int b = 0; b < bmEventIconList.Count; b++)
			{
				for (int a = 0; a < bmEventIconList[b].bmInfomation.nAttendTableClient.Count; a++)
				{
					if (bmEventIconList[b].bmInfomation.nAttendTableClient[a] == _attendTableID)
					{
						return bmEventIconList[b]; 
					}
				}
			}
		}

		return null; 
	}

	/// <summary>
	/// Returns the first information entry listing the attend table, or null, logging the result
	/// when debug logging is on.
	/// </summary>
	public static BMEventInfomation GetBMEventInfoFromAttendTableID(int _attendTableID)
	{
		if (bmEventInformationList.Count > 0)
		{
			for (int b = 0; b < bmEventInformationList.Count; b++)
			{
				for (int a = 0; a < bmEventInformationList[b].nAttendTableClient.Count; a++)
				{                    
					if (bmEventInformationList[b].nAttendTableClient[a] == _attendTableID)
					{
						if (GHGlobal.ShowDebugLog)
						{
							Debug.Log(bmEventInformationList[b]);
						}

						return bmEventInformationList[b]; 
					}
				}
			}
		}

		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("GetBMEventInfoFromAttendTableID Null");
		}

		return null; 
	}

	/// <summary>
	/// _number picks one of up to three attend tables; any other value leaves the ID at 0.
	/// </summary>
	public bool CheckAblePurchase(BMEventInfomation _info, int _number)
	{
		bool isAble = true;
		int _attendTableId = 0;   

		switch (_number)
		{
		case 0:
			_attendTableId = _info.nAttendTableClient[0];  
			break;
		case 1:
			_attendTableId = _info.nAttendTableClient[1];  
			break;
		case 2:
			_attendTableId = _info.nAttendTableClient[2];  
			break;
		default:
			break;
		}

		// With no recorded count the purchase is always allowed.
		if (bmNumberNBuyCount.ContainsKey(_attendTableId))
		{
			// Example: ableCount 5, canBuyIapCount 2, canBuySingleCount 1 and a count of 1 give
			// false.
			if (bmNumberNBuyCount[_attendTableId] >= _info.ableCount ||
				(_info.canBuyIapCount > 1 && (bmNumberNBuyCount[_attendTableId] >= _info.canBuySingleCount)))
			{
				isAble = false;  
			}
		}   

		return isAble;
	}


    /// <summary>
    /// Waits for an instance, finds the entry and opens either the shop popup or, for Lucia, the
    /// Lucia icon's popup, then clears both direct-popup flags.
    /// </summary>
    public static IEnumerator ShowDirectPopup(int _bmId)
    {
        while(instance == null) {
            yield return null;
        }

        BMEventInfomation tempInfo = GetBMEventInfoFromAttendTableID(_bmId);
        if (tempInfo == null)
        {
            // A missing entry also clears both flags, so WaitDirectPopup callers are released.
            instance.isWaitDirectPopup = false;
            instance.isShowDirectPopup = false;
            if(GHGlobal.ShowDebugLog) Debug.LogWarning(string.Format("GetBMEventInfoFromAttendTableID Null : {0}", _bmId));
            yield break;
        }

        if(LuciaBMAtendTableID != _bmId) {
            var menuUIMiddleAnchor = MenuUI.instance.transform.Find("MenuConfirmUI/Camera/Panel/MiddleAnchor");
            string price = string.Empty;
            string currency = string.Empty;
            string tempItemName = string.Empty; 

            // Price and currency come from the shop lookup by the entry's productID.
            CashBuyWindow.GetCashItemInfo(tempInfo.itemTable.productID, out price, out currency, out tempItemName);

            BMEvent_Popup.instance = menuUIMiddleAnchor.FindChild("BMEvent").GetComponent<BMEvent_Popup>(); 
            BMEvent_Popup.instance.bmInfomation = tempInfo; 
            BMEvent_Popup.instance.Init(tempInfo, currency, price, false);
        } else {
            BMEvent_Icon alreadyExistLuciaBMUI = BMEvent.bmEventIconList.Find(x => x.bmInfomation.nAttendTableClient[0] == BMEvent.LuciaBMAtendTableID);
            if(alreadyExistLuciaBMUI == null) {
                GameObject go = null;

                GlobalData.bmEventInfo bmEventInfo = GlobalData.instance.GetBmEventInfo(BMEvent.LuciaBMAtendTableID);
                BMEvent_Icon _originObj = BMEvent.GetOriginalObject(); 
                // The index only names the new clone.
                int index = GlobalData.instance.bmEventInfoList.FindIndex(x=>x.NAttendTableClient == BMEvent.LuciaBMAtendTableID);

                go = instance.CreateBmIconUI(_originObj.gameObject, index, bmEventInfo);
                if(go) {
                    alreadyExistLuciaBMUI = go.GetComponent<BMEvent_Icon>();
                }
                else
                {
                    Debug.LogError("루치아 BM 아이콘 생성 실패( UI 열 수 없음 ) BMEvent.instance.CreateBmIconUI(_originObj.gameObject, index, bmEventInfo) == null");
                }
            }

            if(alreadyExistLuciaBMUI) {
                alreadyExistLuciaBMUI.MessageShowBMPopup(); 
            }
            else
            {
                Debug.LogError("alreadyExistLuciaBMUI 이 없다");
            }
        }

        instance.isWaitDirectPopup = false;
        instance.isShowDirectPopup = false;
    }

    /// <summary>
    /// Builds the icons first if this instance has not done so yet, then clears isWaitDirectPopup
    /// once they exist.
    /// </summary>
    public void SetFalseIsWaitDirectPopup()
    {
        if(instance && !instance.isEndCreateBMObject) {
            instance.InitInstance();
        }

        GHGlobal.instance.StartCoroutine(SetFalseIsWaitDirectPopupCo());
    }

    private IEnumerator SetFalseIsWaitDirectPopupCo()
    {
        while(!instance.isEndCreateBMObject) {
            yield return null;
        }

        isWaitDirectPopup = false;
    }

    /// <summary>
    /// Starts ShowDirectPopup only when isShowDirectPopup is still true after the wait ends.
    /// </summary>
    public IEnumerator WaitDirectPopup(int _bmID)
    {
        while(isWaitDirectPopup) {
            yield return null;
        }

        if(isShowDirectPopup) {
            GHGlobal.instance.StartCoroutine(ShowDirectPopup(_bmID));
        }
    }

    /// <summary>
    /// Clones "IAPTestButton" once for each attend table of an entry, at least once per entry, then
    /// hides the template.
    /// </summary>
    public void TESTCODE_ShowAllIAP()
    {
        GameObject _originObj = new GameObject(); 
        if (bmEventInformationList.Count > 0)
        {
            _originObj = transform.FindChild("IAPTestButton").gameObject; 
        }

        for (int i = 0; i < bmEventInformationList.Count; i++)
        {
            if (bmEventInformationList[i] == null)
                continue; 

            int infoCount = 1; 
            if (bmEventInformationList[i].nAttendTableClient.Count > 1)
            {
                infoCount = bmEventInformationList[i].nAttendTableClient.Count; 
            }

            for (int j = 0; j < infoCount; j++)
            {
                GameObject obj = new GameObject(); 

                obj = (GameObject)TG.Instantiate(_originObj); 
                obj.name = "BMTEST_" + i;
                obj.transform.parent = _originObj.transform.parent;
                obj.transform.localScale = _originObj.transform.localScale;
                // Example: entry 2, table 1 is offset by +320 on x and -200 on y.
                obj.transform.localPosition = new Vector3(_originObj.transform.localPosition.x + (j*320), _originObj.transform.localPosition.y - (i*100), _originObj.transform.localPosition.z); 

                BMEvent_TEST _bmEventTest = obj.GetComponent<BMEvent_TEST>();

                _bmEventTest.SettingTESTIAP(bmEventInformationList[i], j);
            }
        }

        if (_originObj != null)
        {
            _originObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the start index (column 0), start time (column 1) and offset (column 2) from the
    /// "BM_Week_Index" row and counts whole weeks since the start time.
    /// </summary>
    public static int GetCurrentRotationIndex()
    {
        const string BM_URL = "EventBM_URL";
        const string BM_WEEK_INDEX = "BM_Week_Index";

        DateTime curServerTime = GHGlobal.GetCurrentRealDateTime();
        // Drops seconds so the comparison works at minute precision.
        curServerTime = new DateTime(curServerTime.Year, curServerTime.Month, curServerTime.Day, curServerTime.Hour, curServerTime.Minute, 0);

        int startValue = GHGlobal.GetCodeTableReturnIntValue(BM_URL, BM_WEEK_INDEX, 0);
        int addValue = GHGlobal.GetCodeTableReturnIntValue(BM_URL, BM_WEEK_INDEX, 2);
        string setTime = GHGlobal.GetCodeTableReturnStringValue(BM_URL, BM_WEEK_INDEX, 1);
        DateTime clientDT = TG.ServerTimeFormatToDateTime(setTime);
        // Starts at -1 so the loop leaves the number of completed weeks; for example, a start 10
        // days ago gives 1.
        int remainWeek = -1;

        if(clientDT <= curServerTime)
        {   
            TimeSpan timeSpan = TimeSpan.FromDays(7);
            while(clientDT <= curServerTime)
            {
                clientDT = clientDT.Add(timeSpan);
                remainWeek += 1;
            }

            if(clientDT <= curServerTime)
            {
                if(GHGlobal.ShowDebugLog) Debug.Log("Exception) Invalid CalcTime");
                return 0;
            }
        }

        // A start time in the future leaves -1, which becomes 0.
        if(remainWeek <= 0) remainWeek = 0;
    
        // The index advances by one each week from startValue and wraps within 1..5. Example:
        // startValue 2, remainWeek 7 gives 4; startValue 4, remainWeek 3 gives 2.
        int index = (startValue - 1 + remainWeek) % 5 + 1;
        if(index < 1 || index > 5)
        {
            index = 1;
        }

        // The offset is added after the wrap, so the result can exceed 5.
        index += addValue;
        return index;
    }
}
