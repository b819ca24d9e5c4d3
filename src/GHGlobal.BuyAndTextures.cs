/*
 * Buys shop items and loads UI textures for the long-lived GHGlobal object, and holds some option,
 * identity and screen-resolution accessors. A purchase starts in SendBuyItemEvent as a server
 * request whose reply arrives in BuyExistItemResultCB or BuyNewItemResultCB. Those replies update
 * the inventory maps, set the shared buyItem and newItemUid fields, and show a confirm that chains
 * into EquipCB and then EquipConfirmCB. Profile pictures go from DownLoadProfileIcon through a URL
 * lookup cached in HspUserInfoMap to DownLoadTextureCo, which reads a file cache under
 * persistentDataPath or downloads into it; DeleteCacheTexture prunes that cache. Static helpers
 * start coroutines on the static instance, so it must exist first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using static Definition;
using Server;
using UnityEngine;
using System.Security.Cryptography;
using System.Linq.Expressions;
using Client;

public partial class GHGlobal : MonoBehaviour
{
	public bool PushAlertGuildMail
	{
		get { return pushAlertGuildMail; }
		// The setter also persists the flag into optionData as its bool string ("True" or
		// "False"), so later reads of the option store match this field.
		set { pushAlertGuildMail = value; optionData.Set(OptionCheckBoxType.PushAlertGuildMail, pushAlertGuildMail.ToString()); }
	}
	public bool PushAlertStageStamina
	{
		get { return pushAlertStageStamina; }
		set 
		{ 
			// Turning the alert off cancels local notification 1; turning it on schedules nothing
			// here.
			pushAlertStageStamina = value; 
			optionData.Set(OptionCheckBoxType.PushAlertStageStamina, pushAlertStageStamina.ToString());
			if (value == false)
				LocalNotiUtil.cancelLocalNotification(1);
		}
	}

	private IEnumerator DelayLoadChattingUI()
	{
		// Waits in stages: half a second, then for as long as a MatchModeManager instance is
		// alive, then until BundleManager reports loading done, then one extra frame. Only after
		// that is the chat bundle made ready and its singleton object created.
		yield return new WaitForSeconds(0.5f);

		while(MatchModeManager.instance)
			yield return null;

		while(!BundleManager.LoadComplete)
			yield return null;

		yield return null;
		
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ChattingUIRoot"));
		
		BundleManager.LoadSingletonObject("ChattingUIRoot", "ChattingUIRoot");
	}

	public void AddTempLog(string log)
	{
		tempLog.Add(log);
	}

	public static void AddLog(object log)
	{
		bool debugLog = false;
		debugLog = true;
		if (debugLog)
			return;

		int i = 1;
		StackFrame frame = new StackFrame(i, true);
		string comment = string.Empty;
		if (frame.GetMethod() != null)
		{
			comment = string.Format("{0}\n{1}\t{2}:{3}", log, frame.GetMethod(), DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
		}

		frame = new StackFrame(++i, true);

		while(frame.GetMethod() != null)
		{
			comment = string.Format("{0}\n{1}", comment, frame.GetMethod());
			frame = new StackFrame(++i, true);
		}

		if (ShowDebugLog)
			UnityEngine.Debug.Log(comment);
	}

	internal static ClassAttribute GetSelectHunter()
	{
		// The dictionary indexer throws KeyNotFoundException if the user's start class has no
		// entry in classAttributeMap.
		return GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
	}

	public static IEnumerator DownLoadProfileIcon(long userUID, UITexture profileIcon)
	{
		// A zero or negative UID, or an HSP core that exists but is not online, gets the bundled
		// "knownProfile" placeholder. A missing HSPCore instance does not count as offline.
		if (userUID <= 0 || (HSPCore.GetInstance() != null && HSPCore.GetInstance().GetState() != HSPCore.HSPState.HSP_STATE_ONLINE))
		{
			if(profileIcon != null)
			{
				yield return instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("knownProfile"));
				profileIcon.mainTexture = BundleManager.Load("knownProfile", typeof(Texture)) as Texture;
			}
			yield break;
		}
		if(Application.isEditor)
		{
			yield break;
		}

		AddLog(profileIcon.GetInstanceID());

		// A URL cached from an earlier lookup skips the server request. Otherwise one-element
		// lists are sent, and the callback pairs uids, urls and textures by index.
		if (HspUserInfoMap.ContainsKey(userUID))
		{
			DownLoadTexture(HspUserInfoMap[userUID].profileImageUrl, profileIcon);
		}
		else
		{
			List<long> uidlist = new List<long>(1);
			List<UITexture> textureList = new List<UITexture>(1);
			uidlist.Add(userUID);
			textureList.Add(profileIcon);

			HSPProfile.RequestProfileImageUrls(uidlist, false,
				new HspCbManager.HSPRequestProileImageUrlsCB(uidlist, textureList, RequestProfileImageUrlsCB));
		}
		
	}

	public static void RequestProfileImageUrlsCB(List<long> uids,
		List<string> urls,
		List<UITexture> textureList,
		HSPResult
		result)
	{
		// The three lists are indexed in parallel by position in urls, so the uid and texture
		// lists must hold at least urls.Count entries in the same order. Each URL is cached in
		// HspUserInfoMap before its download starts.
		if (result.IsSuccess())
		{
			for(int i = 0 ; i < urls.Count ; i++)
			{
				HspUserInfo info = new HspUserInfo(uids[i]);
				info.profileImageUrl = urls[i];
				HspUserInfoMap[uids[i]] = info;

				DownLoadTexture(urls[i], textureList[i]);
			}
		}
		else
		{
			// On failure only a warning is logged, and the target textures keep whatever they
			// showed before.
			UnityEngine.Debug.LogWarning(string.Format("RequestProfileImageUrlsCB :: result.IsSuccess() == false :: {0}, ", result.GetMessage()));
		}
	}

	public static string GetCacheFolderPath()
	{
		// The folder ends in a slash, so callers append a bare file name, as DownLoadTextureCo
		// does.
		return string.Format("{0}/gh_cache/" , Application.persistentDataPath);
	}

	/// <summary>
	/// Deletes files directly in the cache folder and one directory level below it. The deletion
	/// rule comes from cacheImageDeleteType, and NoDelete returns before any file access.
	/// </summary>
	public static void DeleteCacheTexture(DeleteCacheTextureTiming deleteCacheTextureTiming)
	{
		AddLog("DeleteCacheTexture");
		if (cacheImageDeleteType == CacheImageDeleteType.NoDelete)
			return;

		// A missing cache folder is not an error, because nothing has been downloaded yet.
		string folderPath = GetCacheFolderPath();
		if (Directory.Exists(folderPath) == false)
			return;
		DirectoryInfo di = new DirectoryInfo(folderPath);
		// The root folder is added after its direct subfolders, so files in both are visited, but
		// deeper levels are not.
		List<DirectoryInfo> dia = new List<DirectoryInfo>(di.GetDirectories());
		dia.Add(di);
		foreach(DirectoryInfo d in dia)
		{
			FileInfo[] fia = d.GetFiles();
			
			foreach(FileInfo f in fia)
			{
				switch (cacheImageDeleteType)
				{
					case CacheImageDeleteType.ByDate:
						// ByDate removes files created more than 30 days before now. The timing
						// argument is ignored for this mode and for ByAppAwakeAndQuit.
						int day = 30;
						if (f.CreationTime < DateTime.Now.AddDays(-day))
							f.Delete();
						continue;
					case CacheImageDeleteType.ByAppOnAwake:
						if (deleteCacheTextureTiming == DeleteCacheTextureTiming.OnAwake)
							f.Delete();
						continue;
					case CacheImageDeleteType.ByAppOnDestroy:
						if(deleteCacheTextureTiming == DeleteCacheTextureTiming.OnDestroy)
							f.Delete();
						continue;
					case CacheImageDeleteType.ByAppAwakeAndQuit:
							f.Delete();
						continue;
				}
			}
		}
	}

	public static void DownLoadTexture(string texturePath, UITexture uITexture)
	{
		try
		{
			// Only starts the coroutine; the texture is set later, once the download or cache read
			// finishes.
			instance.StartCoroutine(DownLoadTextureCo(texturePath, uITexture));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(string.Format("Exception DownLoadTexture {0}", e));
		}
	}
	

	/// <summary>
	/// AssetBundle에서 인벤토리 이미지를 Load하는 로직
	/// </summary> 
	public IEnumerator AssetBundleLoadTexture(string textureName, UITexture uITexture)
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(textureName));

		Texture2D texture2D = BundleManager.Load(textureName, typeof(Texture2D)) as Texture2D;

		// A failed load leaves the texture already on the widget in place.
		if (texture2D != null) { uITexture.mainTexture = texture2D; }
	}

	public IEnumerator AssetBundleLoadTextureNormal(string Bundle_IconName, UITexture uITexture)
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(Bundle_IconName));
		// Assigns whatever TG.GetIcon returns, without the null check used in
		// AssetBundleLoadTexture.
		uITexture.mainTexture = TG.GetIcon(Bundle_IconName);
	}

	public static string ConvertFileNameString(string p)
	{
		StringBuilder builder = new StringBuilder(p);
		builder.Replace("/", string.Empty);
		builder.Replace(":", string.Empty);
		builder.Replace("?", string.Empty);
		builder.Replace("*", string.Empty);
		builder.Replace("|", string.Empty);
		builder.Replace(" ", string.Empty);
		builder.Replace("%20", string.Empty);
		builder.Replace(@"\", string.Empty);
		return builder.ToString();
	}

	public static void LoadTexture(string imgPath, UITexture desTexture)
	{
		// A directory in place of the expected file is removed, and no texture is set.
		// Directory.Delete without the recursive flag throws if that directory is not empty.
		if(Directory.Exists(imgPath))
		{
			UnityEngine.Debug.LogWarning(string.Format("LoadTexture Directory.Exists : {0}", imgPath));
			Directory.Delete(imgPath);
			return;
		}
		WWW inventoryItemtexture = new WWW(string.Format("file://{0}", imgPath)); instance.StartCoroutine(LoadTextureCo(inventoryItemtexture, desTexture));
	}

	private static IEnumerator LoadTextureCo(WWW www, UITexture desTexture)
	{
		yield return www;
		desTexture.mainTexture = www.texture;
	}

	public static IEnumerator DownLoadTextureCo(string texturePath, UITexture uITexture)
	{
		texturePath = texturePath.Trim();

		// The cache key is built from the trimmed URL, so a later download of the same URL finds
		// the same file.
		string fileName = ConvertFileNameString(texturePath);
		string folderPath = GetCacheFolderPath();
		string fileSavePath = string.Format("{0}{1}", folderPath, fileName);

		if (string.IsNullOrEmpty(texturePath))
		{
			if (uITexture != null)
			{
				yield return instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("knownProfile"));
				uITexture.mainTexture = BundleManager.Load("knownProfile", typeof(Texture)) as Texture;
			}
			yield break;
		}

		if (File.Exists(fileSavePath))
		{
			WWW www = new WWW(string.Format("file://{0}", fileSavePath));
			yield return www;

			if (www.error != null)
			{
				www = new WWW(fileSavePath); yield return www;
				if (www.error != null)
				{
					AddLog(string.Format("Texture Path [{0}] is Invalild :: {1}", texturePath, www.error));

					if (uITexture != null)
					{
						yield return instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("knownProfile"));
						uITexture.mainTexture = BundleManager.Load("knownProfile", typeof(Texture)) as Texture;
					}
					yield break;
				}
				if(uITexture != null)
				{
					uITexture.mainTexture = www.texture;
				}

				yield break;
			}
			if (uITexture != null)
			{
				uITexture.mainTexture = www.texture;
			}
		}
		else
		{
			// Cache miss: downloads from the URL itself. The texture is shown before the bytes are
			// written, so a failure in the file write happens after the widget has updated.
			WWW www = new WWW(texturePath);
			yield return www;

			if (www.error != null)
			{
				AddLog(string.Format("Texture Path [{0}] is Invalild :: {1}", texturePath, www.error));
				if (uITexture != null)
				{
					yield return instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("knownProfile"));
					uITexture.mainTexture = BundleManager.Load("knownProfile", typeof(Texture)) as Texture;
				}

				yield break;
			}
			if(uITexture != null)
			{
				uITexture.mainTexture = www.texture;
			}

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

			FileStream fs = File.Create(fileSavePath);
			fs.Write(www.bytes, 0, www.size);
			fs.Close();
		}
		yield break;
	}

	public void ToggleFullScreen()
	{
		// Requires a GUIText component on the same GameObject; SetFullScreen appends its
		// resolution trace to that text.
		GetComponent<GUIText>().text = "ToggleFullscreen";
		fullScreen = !fullScreen;
		this.SetFullScreen(fullScreen);
	}

	public static void FindVaildRes(out int width, out int height)
	{
		Resolution screen = Screen.currentResolution;
		// Uses the monitor's current aspect ratio as the target that candidate resolutions must
		// stay within 0.1 of, when maintainRatio is set.
		float screenRatio = (float)screen.width / (float)Screen.currentResolution.height;
		FindVaildRes(out width, out height, screenRatio);
	}

	private static void FindVaildRes(out int vaildWidth, out int vaildHeight, float screenRatio)
	{

		Resolution[] resets = Screen.resolutions;

		// Picks the listed resolution narrower than 1600 whose width is closest to 1024, falling
		// back to 1024x768 if none passes. Example: on a 1920x1080 screen with maintainRatio set,
		// 1280x720 (distance 256) beats 1366x768 (distance 342). The strict "<" keeps the earlier
		// entry on a tie.
		vaildWidth = 1024; vaildHeight = 768;
		int dis = 1024;
		foreach (Resolution res in resets)
		{
			float ratio = Math.Abs((float)res.width / (float)res.height - screenRatio);
			int distance = Math.Abs(1024 - res.width);
			if (maintainRatio == false || ratio < 0.1)
			{
				if (res.width < 1600 && distance < dis)
				{
					vaildWidth = res.width;
					vaildHeight = res.height;
					dis = Math.Abs(1024 - vaildWidth);
				}
			}
		}
	}

	public static string AuthTicket
	{
		get { return authTicket; }
		set { authTicket = value; }
	}

	public void SetFullScreen(bool state)
	{
		Resolution screen = Screen.currentResolution;
		float screenRatio = (float)screen.width / (float)Screen.currentResolution.height;
		// The fullscreen flag is set first; a new resolution is chosen only when entering
		// fullscreen, using the same rules as FindVaildRes.
		Screen.fullScreen = state;
		if (state)
		{
			Resolution[] resets = Screen.resolutions;
			int dWidth = 1024; int dHeight = 768;
			int dis = 1024;
			foreach (Resolution res in resets)
			{
				if(ShowDebugLog)
					UnityEngine.Debug.Log(res.width + " x " + res.height);
				GetComponent<GUIText>().text += "\n" + res.width + " x " + res.height;
				float ratio = Math.Abs((float)res.width / (float)res.height - screenRatio);
				int distance = Math.Abs(1024 - res.width);
				if(maintainRatio == false || ratio < 0.1)
				{
					if (res.width < 1600 && distance < dis)
					{
						dWidth = res.width;
						dHeight = res.height;
						dis = Math.Abs(1024 - dWidth);
						GetComponent<GUIText>().text += "\nSet" + res.width + " x " + res.height;
					}
				}
			}
			GetComponent<GUIText>().text += "\nfinal Set" + dWidth + " x " + dHeight;
			Screen.SetResolution(dWidth, dHeight, true);
		}
	}


	public static string UserDeviceUID
	{
		get
		{
			return instance.userInfo.userDeviceUID;
		}
		set
		{
			// Values of 32 or more characters are cut to their first 31. Example: a 40-character
			// ID is stored as characters 0 to 30.
			if (value.Length >= 32)
			{
				string tempValue = value;
				value = tempValue.Substring(0, 31);

				if(ShowDebugLog)
					UnityEngine.Debug.Log(string.Format("{0}, {1}, {2}, {3}", tempValue, value, tempValue.Length, value.Length));
			}

			if(ShowDebugLog)
				UnityEngine.Debug.Log("Set DeviceUID : " + value.ToString());
			instance.userInfo.userDeviceUID = value;
		}
	}
	public static string MachineDeviceUID
	{
		get
		{
			return machineDeviceUID;
		}
		set
		{
			machineDeviceUID = value;
		}
	}



	public static long UserUID
	{
		get
		{
			// Returns 0 instead of throwing when GHGlobal or its userInfo is not set up yet, so
			// callers must treat 0 as "no user".
			if (instance == null || instance.userInfo == null)
			{
				UnityEngine.Debug.LogError("NotInit UserUID");
				return 0;
			}
			return instance.userInfo.userUID;
		}
		set
		{
			if(ShowDebugLog)
				UnityEngine.Debug.Log("instance.userInfo.userUID : " + value.ToString());
			instance.userInfo.userUID = value;
		}
	}



	public static string UserName
	{
		get
		{
			return instance.userInfo.nickName;
		}
	}
	private long FindItemUID(int itemID)
	{
		// Returns the itemUID of the first slot with this item id, in dictionary enumeration
		// order, or 0 when none is held.
		foreach (InventorySlotData inventoryItem in inventoryItemUIDMap.Values)
		{
			if (inventoryItem.id == itemID)
				return inventoryItem.itemUID;
		}
		return 0;
	}

	private void RefreshGoldButtonUI()
	{
		if (GHGoldButtonUI.gHGoldButtonUIs != null)
		{
			// Each registry may hold destroyed components; Unity's bool conversion skips them
			// before RefreshUI is called.
			BetterList<GHGoldButtonUI> temp = GHGoldButtonUI.gHGoldButtonUIs;
			for (int i = 0 ; i < temp.size ; i++)
				if (temp[i])
					temp[i].RefreshUI();
		}
	}

	private void RefreshHunterPointUI()
	{
		if (GHHunterPointUI.gHHunterPointUIs != null)
		{
			BetterList<GHHunterPointUI> temp = GHHunterPointUI.gHHunterPointUIs;
			for (int i = 0; i < temp.size; i++)
				if (temp[i])
					temp[i].RefreshUI();
		}
	}

	private void RefreshMileageUI()
	{
		if (GHMileageUI.gHMileageUIs != null)
		{
			BetterList<GHMileageUI> temp = GHMileageUI.gHMileageUIs;
			for (int i = 0 ; i < temp.size ; i++ )
				if (temp[i])
					temp[i].RefreshUI();
		}
	}

	public void StopStaminaButtonUI()
    {
		if (GHGemButtonUI.gHGemButtonUIs != null)
		{
			BetterList<GHGemButtonUI> temp = GHGemButtonUI.gHGemButtonUIs;
			// Stops every coroutine on each live GHGemButtonUI, including any refresh started by
			// RefreshStaminaButtonUI.
			for (int i = 0 ; i < temp.size ; i++ )
				if (temp[i])
					temp[i].StopAllCoroutines();
		}
	}

	public void RefreshStaminaButtonUI()
	{
		if (GHGemButtonUI.gHGemButtonUIs != null)
		{
			BetterList<GHGemButtonUI> temp = GHGemButtonUI.gHGemButtonUIs;
			for (int i = 0 ; i < temp.size ; i++ )
				if (temp[i])
					temp[i].RefreshUI(true);
		}
	}

	public void SendBuyItemEvent(int itemID)
	{
		SendBuyItemEvent(itemID, 1);
	}

	public void SendBuyItemEvent(int itemID, int buyCount, bool _isRune = false)
	{
		bool isBuyExistItem = false;
		// Rune purchases match an owned rune by its cid against the attribute's ID, and reuse its
		// eid if one is found.
		if (_isRune)
		{
			GlobalData.RuneInfoAttribute attribute = GlobalData.instance.runeInfoAttributeMap[itemID];

			var count = 1;
			count = count * buyCount;
			int costumeItem = attribute.ID;
			foreach (DATA_RUNE_INFO item in inventoryRuneUIDMap.Values)
			{
				if (item.cid == costumeItem)
				{
					isBuyExistItem = true;
					ServerMessage.instance.BuyExistItem(item.eid, itemID, (short)buyCount, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_EXIST_ITEM, BuyExistItemResultCB);
					break;
				}
			}
			if (isBuyExistItem == false)
			{
				int maxCount = 0;
				foreach (ClassAttribute attribute1 in classAttributeMap.Values)
				{
					foreach (InventorySlotData slot in attribute1.equipItemMap.Values)
					{
						if (slot != null && slot.id != 0)
							maxCount++;
					}
				}
				// Attribute stones skip the capacity check. Otherwise a full inventory shows a
				// notice and sends no request.
				if (!GHGlobal.instance.IsAttributeStone(itemID) && GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount())
				{
					ConfirmUI.ShowOnlyConfirm(InventoryFullGuideMessageCB, GetLoc.Get("안내"), GetLoc.Get("인벤토리_가득참정리요망"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}

				ServerMessage.instance.BuyNewItem(itemID, (short)buyCount, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_NEW_ITEM, BuyNewItemResultCB);
			}
		}
		else
		{
			GlobalData.NormalItemAttribute attribute = GlobalData.instance.itemAttributesMap[itemID];
			var count = 1;
			// Bundle items are counted in base-item units. Example: BundleCount 10 times buyCount
			// 3 gives 30, so a stack of 75 with a limit of 99 is skipped (105 > 99), while a stack
			// of 60 fits (90).
			if (attribute.BundleBaseID != 0)
				count = attribute.BundleCount;
			count = count * buyCount;

			int itemBaseID = attribute.BundleBaseID == 0 ? itemID : attribute.BundleBaseID;

			if (ShowDebugLog) UnityEngine.Debug.LogWarning(itemBaseID);
			foreach (InventorySlotData item in inventoryItemUIDMap.Values)
			{
				if (item.attribute.Id == itemBaseID && item.count + count <= item.attribute.StackMaxCount)
				{
					isBuyExistItem = true;
					// buyItem is set only when topping up an existing stack; for a new item it is
					// assigned when the server reply arrives.
					buyItem = item;
					// The server gets the bought item ID and buyCount, not the base ID or unit
					// count; buyCount is narrowed to short.
					ServerMessage.instance.BuyExistItem(item.itemUID, itemID, (short)buyCount, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_EXIST_ITEM, BuyExistItemResultCB);
					break;
				}
			}
			if (isBuyExistItem == false)
			{
				int maxCount = 0;
				foreach (ClassAttribute attribute1 in classAttributeMap.Values)
				{
					foreach (InventorySlotData slot in attribute1.equipItemMap.Values)
					{
						if (slot != null && slot.id != 0)
							maxCount++;
					}
				}

				if (ShowDebugLog) UnityEngine.Debug.Log(inventoryItemUIDMap.Values.Count + "::" + maxCount + "::" + userInfo.maxHaveItemCount);
				if (!GHGlobal.instance.IsAttributeStone(itemID) && GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount())
				{
					ConfirmUI.ShowOnlyConfirm(InventoryFullGuideMessageCB, GetLoc.Get("안내"), GetLoc.Get("인벤토리_가득참정리요망"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}

				ServerMessage.instance.BuyNewItem(itemID, (short)buyCount, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_NEW_ITEM, BuyNewItemResultCB);
			}
			// Runs after either request is sent, but not when the inventory-full branch returns
			// early.
			ItemUseMgr.BuyItemUseMoney(attribute, buyCount);
		}
	}

	private void BuyExistItemResultCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_BUY_EXIST_ITEM exsitItem = new Server.MsgStruct.SMESSAGE_RESULT_BUY_EXIST_ITEM(byteData);

		int result = exsitItem.nResult;
		int ID = exsitItem.cItem.cid;
		int count = exsitItem.cItem.nCount;

		// Any result other than 1 is a failure; the error confirm chains into a restart notice
		// that quits the application.
		if (result != 1)
		{
			ConfirmUI.ShowOnlyConfirm(ErrorComfirmCB, GetLoc.Get("에러"), string.Format("Error : {0}", result), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		GlobalData.NormalItemAttribute Attriute = GlobalData.instance.itemAttributesMap[ID];
		int itemBaseID = Attriute.BundleBaseID == 0 ? ID : Attriute.BundleBaseID;
		UnityEngine.Debug.LogWarning(itemBaseID);

		// Adds the server's count to the first slot whose base ID matches.
		foreach (InventorySlotData item in inventoryItemUIDMap.Values)
		{
			if (ShowDebugLog) UnityEngine.Debug.Log(item.attribute.Id);
			if (ShowDebugLog) UnityEngine.Debug.Log(item.attribute.Id);
			if (item.attribute.Id == itemBaseID)
			{ 
				item.count += count; break;
			}
		}
		
		// The purchase notice, and with it the equip prompt in EquipCB, is shown only when an
		// onlyConfirm UI has been registered.
		if(ConfirmUI.confirmUIMap.ContainsKey(ConfirmUI.ConfirmTypes.onlyConfirm))
			ConfirmUI.ShowOnlyConfirm(EquipCB,GetLoc.Get("_구입완료"), string.Format(GetLoc.Get("GHGlobal_아이템구입완료"), GetLoc.Get(GlobalData.instance.itemAttributesMap[ID].Name)), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
	}

	public static void ErrorComfirmCB(ConfirmUI.QueryType query)
	{
		ConfirmUI.ShowOnlyConfirm(ApplicationQuit, "Error", GetLoc.Get("에러_재시작알림"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
	}
	private static void ApplicationQuit(ConfirmUI.QueryType query)
	{
		Application.Quit();
	}

	private void BuyNewItemResultCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_BUY_NEW_ITEM newItem = new Server.MsgStruct.SMESSAGE_RESULT_BUY_NEW_ITEM(byteData);
		// newItemUid is kept in a field because EquipConfirmCB later clears the new-item alarm by
		// this UID.
		newItemUid = newItem.eItem.eid;
		int ID = newItem.eItem.cid;
		int count = newItem.eItem.nCount;

		int leftId = newItem.eItem.iGemLeftStyle;
		int midId = newItem.eItem.iGemMidStyle;
		int rightId = newItem.eItem.iGemRightStyle;

		if (ShowDebugLog) UnityEngine.Debug.Log(string.Format("{0}, {1}, {2}", ID, count, newItemUid));
		if (inventoryItemUIDMap == null)
			UnityEngine.Debug.LogError("GHGlobal.inventoryItemUIDMap == null");
		// The category is picked in a fixed order: guardian first, then gem type, then IDs below
		// 900000 as normal items, and everything else as runes.
		if(GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(ID))
		{
			GHSingleton<GetRandomItemWindow, GetRandomItemWindowAttribute>.instance.InitGetZombie(ID);
			guardianInfoMap.AddGuardian(new GuardianInfo(newItemUid, ID, count, 1, 0));
			newGuardianAlarm.AddID(newItemUid);
			AddNewMonsterCheck(GlobalData.instance.guardianCollectRateAttributeMap[ID].GuardianBaseID);
		}
		else if (GlobalDataUtil.instance.GetObjectType(ID) == GlobalDataUtil.ObejctType.Gem)
		{
			GemInventorySlotData temp = new GemInventorySlotData(GlobalData.instance.gemAttributesMap[ID], ID, leftId, midId, rightId, newItemUid);
			inventoryGemUIDMap[newItemUid] = temp;
			instance.newGemAlarm.AddID(newItemUid);
			MenuBtnUI.instance.RefreshNewItemAlarm();

			if (ConfirmUI.confirmUIMap.ContainsKey(ConfirmUI.ConfirmTypes.onlyConfirm))
				ConfirmUI.ShowOnlyConfirm(EquipCB, GetLoc.Get("_구입완료"), string.Format(GetLoc.Get("GHGlobal_아이템구입완료"), GetLoc.Get(GlobalData.instance.gemAttributesMap[ID].Name)), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
		else if (ID < 900000)
		{
			// Only this branch sets buyItem, so only newly bought normal items can reach the equip
			// prompt.
			buyItem = new InventorySlotData(GlobalData.instance.itemAttributesMap[ID], count, 0, newItemUid);
			inventoryItemUIDMap[newItemUid] = buyItem;
			instance.newItemAlarm.AddID(newItemUid);
			MenuBtnUI.instance.RefreshNewItemAlarm();
			if (ConfirmUI.confirmUIMap.ContainsKey(ConfirmUI.ConfirmTypes.onlyConfirm))
				ConfirmUI.ShowOnlyConfirm(EquipCB, GetLoc.Get("_구입완료"), string.Format(GetLoc.Get("GHGlobal_아이템구입완료"), GetLoc.Get(GlobalData.instance.itemAttributesMap[ID].Name)), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
		else
		{
			DATA_RUNE_INFO runeTemp = new DATA_RUNE_INFO(newItemUid, ID, 1);
			inventoryRuneUIDMap[newItemUid] = runeTemp;
			instance.newRuneAlarm.AddID(newItemUid);
			StartCoroutine(GHSingleton<GetItemWindow, GetItemWindowAttribute>.instance.Init(ID));
		}
	}

	private void EquipConfirmCB(ConfirmUI.QueryType queryType)
	{
		// The popup camera is restored whatever the answer is; only Yes continues to the equip
		// request.
		PopupListCamera.Show(true);

		if (queryType != ConfirmUI.QueryType.Yes)
		{
			return;
		}
		// The response lambda reads the buyItem field when the reply arrives, so buyItem must not
		// change while the request is in flight; it is cleared only on success.
		ServerMessage.instance.SendEquipItemRequest(classAttributeMap[MenuMainCastle.SelectCharacterType].characterUID, buyItem.attribute.ItemType, buyItem.itemUID, _byte =>
		{
			Server.MsgStruct.SMESSAGE_RESULT_INT_GAME resultItem = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

			if (resultItem.nResult != 1)
			{
				ErrorDefinition.ShowErrorConfirmMessage(resultItem.nResult, null);
				return;
			}
			
			classAttributeMap[MenuMainCastle.SelectCharacterType].AddAndChangeEquipItem(buyItem);

			TrainingCharacterStateUI.RefreshUI();
			GHSingleton<MenuStateUI, MenuStateUIAttribute>.instance.RefreshHeroMesh();
			InventoryAvata.RefreshUI();
			EquipItemButton.RefreshUI();

			instance.newItemAlarm.Remove(newItemUid);

			buyItem = null;
		});
	}

	private void InventoryFullGuideMessageCB(ConfirmUI.QueryType quaryType)
	{
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// An equip prompt appears only if the bought item can be equipped by the selected character.
	/// Potions get their own wording. Otherwise buyItem is released immediately.
	/// </summary>
	private void EquipCB(ConfirmUI.QueryType queryType)
	{
		bool isExistAttribute = buyItem != null && buyItem.attribute != null;
		// Equipability is checked against the currently selected character, and that character
		// must also have an entry in classAttributeMap.
		bool isEquip = isExistAttribute && GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) && ItemInfoBox.IsEquipableItem(buyItem.attribute, MenuMainCastle.SelectCharacterType, true);
		if (isEquip) // Equip이 바로 클릭하는게 나을것 같아서 확인 절차를 추가
		{
			if (buyItem.attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION)
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(EquipConfirmCB, GetLoc.Get("안내"), string.Format(GetLoc.Get("GHGlobal_포션장착확인"), GetLoc.Get(buyItem.attribute.Name)), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			else
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(EquipConfirmCB, GetLoc.Get("_장비확인"), string.Format(GetLoc.Get("GHGlobal_아이템장착확인"), GetLoc.Get(buyItem.attribute.Name)), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
		else
		{
			PopupListCamera.Show(true);
			buyItem = null;
		}
	}
}
