/*
 * Builds guardian display boxes by cloning a GuardianBox_General template found in the scene UI,
 * and keeps player settings and small ID collections in PlayerPrefs. The box factories share the
 * cached m_menuUI and m_guardianGeneralBox fields, so the template is looked up only when a cached
 * reference is missing. Auto-play settings are stored under keys derived per game mode by
 * GetAutoModeKey. The restart coroutines use the isStartingAgain and isAbleSelectHelper flags to
 * click through the result and helper-selection windows. The nested classes store maps and lists
 * as flattened arrays or Base64 strings, track window history for closing newest first, and read
 * or edit item counts in inventoryItemUIDMap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public partial class GHGlobal : MonoBehaviour {

	/// <summary>
	/// Looks the guardian up by UID in guardianInfoMap and returns null when the UID is zero or
	/// negative or is not found. Otherwise it clones the cached template under _parentTranform and
	/// returns the clone's GameObject.
	/// </summary>
	public GameObject CreateGuardianBoxGeneral( Transform _parentTranform, long _uid, GuardianBox_General.BoxGroupType _boxType = GuardianBox_General.BoxGroupType.eNoneGroup, bool _IsOnBecame = false ) {
		if(_uid <= 0)
			return null;
		
		Client.GuardianInfo info = GHGlobal.instance.guardianInfoMap.GetByUID(_uid);
		
		if (info == null)
			return null;
		
		// The lookup runs only while either cached reference is null, and Unity's == null is also
		// true for destroyed objects. A GameObject named MenuUI must exist at that moment, because
		// its transform is read without a check.
		if (m_menuUI == null || m_guardianGeneralBox == null)
		{
			m_menuUI = GameObject.Find("MenuUI").transform;
			m_guardianGeneralBox = m_menuUI.FindChild("MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GuardianBox_General").gameObject;
		}
		
		GameObject go = TG.Instantiate(m_guardianGeneralBox) as GameObject;

		Boxinterface.BoxBasicInfo boxBasicInfo = new Boxinterface.BoxBasicInfo ();
		boxBasicInfo.UseSelfPanel = true;
		boxBasicInfo.IsOnBecame = _IsOnBecame;
		
		Transform t = go.transform;
		t.parent = _parentTranform;
		t.localScale = Vector3.one;
		t.localPosition = new Vector3 (0f, 0f, -5f);
		// NGUITools.SetLayer applies the layer to the whole cloned hierarchy, so the camera that
		// renders the parent also renders the box.
		NGUITools.SetLayer(go, _parentTranform.gameObject.layer);
		// The clone takes the template's active state, so it is switched on explicitly.
		go.SetActive (true);
		
		GuardianBox_General box = go.GetComponent<GuardianBox_General>();
		box.init(info, MyGuardianList.SortType.None, true, boxBasicInfo, GuardianBox_General.BoxGroupType.eStarGroup);
		return go;
	}

	/// <summary>
	/// Builds a GuardianInfo from the guild-war record rather than from guardianInfoMap, copying
	/// level, skill, awake and the four rune slots. monsterAttribute is not assigned here, unlike
	/// in GetGuardianInfoFromFriendInfo. Returns null for a null record or a cid of 0, and
	/// otherwise returns the component rather than the GameObject.
	/// </summary>
	public GuardianBox_General CreateGuardianBoxGeneral_GuildwarDefenderInfo( Transform _parentTransform, Vector3 _position, GUILDWAR_GUARDIAN _info, bool _IsOnBecame = false, bool _UseSelfPanel = false ) {
		if (_info == null)
			return null;
		if (_info.cid == 0)
			return null;
		
		Client.GuardianInfo info = new Client.GuardianInfo ();
		info.guardianID = _info.cid;
		info.lev = _info.nLev;
		info.skillLev = _info.nSkillLev;
		info.awakeLev = _info.nAwakeLev;
		info.RuneCid1 = _info.nEquipRuneID1;
		info.RuneLevel1 = _info.nEquipRuneLev1;
		info.RuneCid2 = _info.nEquipRuneID2;
		info.RuneLevel2 = _info.nEquipRuneLev2;
		info.RuneCid3 = _info.nEquipRuneID3;
		info.RuneLevel3 = _info.nEquipRuneLev3;
		info.RuneCid4 = _info.nEquipRuneID4;
		info.RuneLevel4 = _info.nEquipRuneLev4;
		
		if (m_menuUI == null || m_guardianGeneralBox == null)
		{
			m_menuUI = GameObject.Find("MenuUI").transform;
			m_guardianGeneralBox = m_menuUI.FindChild("MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GuardianBox_General").gameObject;
		}
		
		GameObject go = TG.Instantiate(m_guardianGeneralBox) as GameObject;
		
		Boxinterface.BoxBasicInfo boxBasicInfo = new Boxinterface.BoxBasicInfo ();
		boxBasicInfo.IsOnBecame = _IsOnBecame;
		boxBasicInfo.UseSelfPanel = _UseSelfPanel;
		
		Transform t = go.transform;
		t.parent = _parentTransform;
		t.localScale = Vector3.one;
		// The position is copied component by component into the local position, relative to
		// _parentTransform.
		t.localPosition = new Vector3 (_position.x, _position.y, _position.z);
		NGUITools.SetLayer(go, _parentTransform.gameObject.layer);
		go.SetActive (true);
		
		GuardianBox_General box = go.GetComponent<GuardianBox_General>();
		box.init(info, MyGuardianList.SortType.None, true, boxBasicInfo, GuardianBox_General.BoxGroupType.eStarGroup);
		return box;
	}

	/// <summary>
	/// Same construction as the defender variant, but BoxBasicInfo keeps its default IsOnBecame and
	/// UseSelfPanel, and the GameObject is returned.
	/// </summary>
	public GameObject CreateGuardianBoxGeneral_GuildwarCampInfo(Transform _parentTransform, Vector3 _position, GUILDWAR_GUARDIAN _info) {
		if (_info == null)
		     return null;
		if (_info.cid == 0)
		     return null;
		
		Client.GuardianInfo info = new Client.GuardianInfo ();
		info.guardianID = _info.cid;
		info.lev = _info.nLev;
		info.skillLev = _info.nSkillLev;
		info.awakeLev = _info.nAwakeLev;
		info.RuneCid1 = _info.nEquipRuneID1;
		info.RuneLevel1 = _info.nEquipRuneLev1;
		info.RuneCid2 = _info.nEquipRuneID2;
		info.RuneLevel2 = _info.nEquipRuneLev2;
		info.RuneCid3 = _info.nEquipRuneID3;
		info.RuneLevel3 = _info.nEquipRuneLev3;
		info.RuneCid4 = _info.nEquipRuneID4;
		info.RuneLevel4 = _info.nEquipRuneLev4;
		
		if (m_menuUI == null || m_guardianGeneralBox == null)
		{
			m_menuUI = GameObject.Find("MenuUI").transform;
			m_guardianGeneralBox = m_menuUI.FindChild("MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GuardianBox_General").gameObject;
		}
		
		GameObject go = TG.Instantiate(m_guardianGeneralBox) as GameObject;
		
		Boxinterface.BoxBasicInfo boxBasicInfo = new Boxinterface.BoxBasicInfo ();
		
		Transform t = go.transform;
		t.parent = _parentTransform;
		t.localScale = Vector3.one;
		t.localPosition = new Vector3 (_position.x, _position.y, _position.z);
		NGUITools.SetLayer(go, _parentTransform.gameObject.layer);
		go.SetActive (true);
		
		GuardianBox_General box = go.GetComponent<GuardianBox_General>();
		box.init(info, MyGuardianList.SortType.None, true, boxBasicInfo, GuardianBox_General.BoxGroupType.eStarGroup);
		return go;
	}

	/// <summary>
	/// The monster attribute takes two lookups: guardianCollectRateAttributeMap maps the guardian
	/// ID to a base ID, and monsterAttributeMap is indexed by that base ID. All rune IDs and levels
	/// are zeroed, so the friend's guardian is shown without runes.
	/// </summary>
	public Client.GuardianInfo GetGuardianInfoFromFriendInfo(Client.FriendInfo _friendinfo) {
		Client.GuardianInfo info = new Client.GuardianInfo ();
		int nGuardianID = GlobalData.instance.guardianCollectRateAttributeMap [_friendinfo.guardianID].GuardianBaseID;
		info.monsterAttribute = GlobalData.instance.monsterAttributeMap [nGuardianID];
		
		info.guardianID = _friendinfo.guardianID;
		info.lev = _friendinfo.guardianLevel;
		info.skillLev = (int)_friendinfo.guardianSkillLevel;
		info.awakeLev = (int)_friendinfo.guardianAwakeLevel;
		info.runeEid1 = 0;
		info.runeEid2 = 0;
		info.runeEid3 = 0;
		info.runeEid4 = 0;
		info.RuneLevel1 = 0;
		info.RuneLevel2 = 0;
		info.RuneLevel3 = 0;
		info.RuneLevel4 = 0;
		return info;
	}

	/// <summary>
	/// Same as the FriendInfo overload, but takes the raw values directly. Both the ID and its base
	/// ID must be present in the two maps.
	/// </summary>
	public Client.GuardianInfo GetGuardianInfoFromFriendInfo(int _guardianID, int _lev, int _skillLev, int _awakeLev) {
		Client.GuardianInfo info = new Client.GuardianInfo ();
		int nGuardianID = GlobalData.instance.guardianCollectRateAttributeMap [_guardianID].GuardianBaseID;
		info.monsterAttribute = GlobalData.instance.monsterAttributeMap [nGuardianID];
		
		info.guardianID = _guardianID;
		info.lev = _lev;
		info.skillLev = _skillLev;
		info.awakeLev = _awakeLev;
		info.runeEid1 = 0;
		info.runeEid2 = 0;
		info.runeEid3 = 0;
		info.runeEid4 = 0;
		info.RuneLevel1 = 0;
		info.RuneLevel2 = 0;
		info.RuneLevel3 = 0;
		info.RuneLevel4 = 0;
		return info;
	}

	/// <summary>
	/// Takes a prepared GuardianInfo and, unlike the UID overload, forwards _boxType to init. When
	/// nothing is cached, the template comes from StageUIRoot.instance if ArenaTest.instance
	/// exists. Otherwise it comes from the MenuUI object if one is found, and failing that from an
	/// object named StageUIRoot. If none of these exist, m_guardianGeneralBox stays null.
	/// </summary>
	public GameObject CreateGuardianBoxGeneral( Transform _parentTranform, Client.GuardianInfo _info, GuardianBox_General.BoxGroupType _boxType = GuardianBox_General.BoxGroupType.eStarGroup) {
		if (m_menuUI == null || m_guardianGeneralBox == null)
		{
			if( ArenaTest.instance == null ) {
				GameObject menuUI = GameObject.Find("MenuUI");
				if( menuUI ) {
					m_menuUI = menuUI.transform;
				}

				if(m_menuUI != null)
					m_guardianGeneralBox = m_menuUI.FindChild("MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GuardianBox_General").gameObject;
				else {
					GameObject pStageUIRoot = GameObject.Find("StageUIRoot");
					if(pStageUIRoot)
						m_guardianGeneralBox = pStageUIRoot.transform.FindChild("Camera/NoneStaticPanel/ItemBoxAnchor/GuardianBox_General").gameObject;
				}
			} else {
				m_guardianGeneralBox = StageUIRoot.instance.transform.Find("Camera/NoneStaticPanel/ItemBoxAnchor/GuardianBox_General").gameObject;
			}
		}
		
		GameObject go = TG.Instantiate(m_guardianGeneralBox) as GameObject;

		Boxinterface.BoxBasicInfo boxBasicInfo = new Boxinterface.BoxBasicInfo ();
		
		Transform t = go.transform;
		t.parent = _parentTranform;
		t.localScale = Vector3.one;
		t.localPosition = new Vector3 (0f, 0f, -5f);
		NGUITools.SetLayer(go, _parentTranform.gameObject.layer);
		go.SetActive (true);
		
		GuardianBox_General box = go.GetComponent<GuardianBox_General>();
		Client.GuardianInfo info = _info;
		box.init(info, MyGuardianList.SortType.None, true, boxBasicInfo, _boxType);
		return go;
	}


	/// <summary>
	/// Serializable pet record. UIDs and levels start at 0 and petState starts at ReadyToExplore.
	/// searchEndTime is hidden from the inspector.
	/// </summary>
	[Serializable]
	public class MyPetAttribute{
		public int petID;
		public int groupItemID;
		public long petUID = 0;
		public long UID = 0;
		public int lv = 0;
		public int growthLv = 0;
		public int exp = 0;


		[HideInInspector]
		public DateTime searchEndTime;

		public enum PetState{
			ReadyToExplore,
			Exploring,
			ResultOfExplore
		};

		public PetState petState = PetState.ReadyToExplore;
	}

	/// <summary>
	/// Modes that share a suffix share one saved value. WindowDungeon uses the same keys as Stage,
	/// and StageRaidBoss the same as StageRaid. Any mode not listed reads and writes the bare key.
	/// Without a mode, the mode being played is used.
	/// </summary>
	static string GetAutoModeKey(string defaltKey, GameMode? gameMode = null)
	{
		string key = defaltKey;
		GameMode mode = gameMode ?? StagePropertie.GameMode;

		switch( mode ) {
		case GameMode.WindowDungeon:
		case GameMode.Stage:
			key = key + "Stage";
			break;
		case GameMode.StageRaid:
		case GameMode.StageRaidBoss:
			key = key + "StageRaid";
			break;
			
		// These two modes append their enum name, so BossRaid reads and writes
		// selectAutoModeBossRaid, while Stage and WindowDungeon both use selectAutoModeStage.
		case GameMode.BossRaid:
		case GameMode.InfiniteWar:
			key = key + mode.ToString();
			break;
		}
		return key;
	}
	public int GetAutoModeValue( GameMode? _gameMode = null ) {

		int value = 0;

		string key = GetAutoModeKey("selectAutoMode", _gameMode);

		// Returns 3 when nothing has been saved yet for this mode's key.
		value = PlayerPrefs.GetInt(key, 3);
			
		return value;
	}
	public void SetAutoModeValue( int _selectAutoMode, GameMode? _gameMode = null ) {

		string key = GetAutoModeKey("selectAutoMode", _gameMode);

		PlayerPrefs.SetInt(key, _selectAutoMode);
		// PlayerPrefs.Save writes to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}
	public float GetAutoModeHPPotionValue( GameMode? _gameMode = null ) {

		float value = 0f;
		string key = GetAutoModeKey("autoUseHPValue", _gameMode);

		// Falls back to StageOption.halfAutoPotionDrinkPercent when this mode has no saved HP
		// threshold. The SP getter below uses the same default.
		value = PlayerPrefs.GetFloat(key, StageOption.halfAutoPotionDrinkPercent);

		return value;
	}
	public float GetAutoModeSPPotionValue( GameMode? _gameMode = null ) {
		
		float value = 0f;
		string key = GetAutoModeKey("autoUseSPValue", _gameMode);

		value = PlayerPrefs.GetFloat(key, StageOption.halfAutoPotionDrinkPercent);
		
		return value;
	}
	public void SetAutoModeHPPotionValue( float _savevalue, GameMode? _gameMode = null ) {

		string key = GetAutoModeKey("autoUseHPValue", _gameMode);

		PlayerPrefs.SetFloat(key, _savevalue);
		PlayerPrefs.Save();
	}
	public void SetAutoModeSPPotionValue( float _savevalue, GameMode? _gameMode = null ) {

		string key = GetAutoModeKey("autoUseSPValue", _gameMode);

		PlayerPrefs.SetFloat(key, _savevalue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// These flags are read by ReStartDungeonCo, SelectAttackBtn and SelectMySubGuardian.
	/// </summary>
	public bool GetisReStartDungeon( ) {
		return isReStartDungeon;
	}
	public void SetisReStartDungeon( bool _isBoolen ) {
		isReStartDungeon = _isBoolen;
	}
	public bool GetIsStartingAgain( ) {
		return isStartingAgain;
	}
	public void SetIsStartingAgain( bool _isBoolen ) {
		isStartingAgain = _isBoolen;
	}
	public void SetisAbleSelectHelper( bool _isBo ) {
		isAbleSelectHelper = _isBo;
	}

	/// <summary>
	/// Runs only while a restart is requested and the result UI exists. Setting isAbleSelectHelper
	/// lets SelectMySubGuardian continue its wait. After 0.3 s it clicks the first reward button,
	/// then polls each frame until the result UI reports its menu button. It waits another 0.3 s
	/// and opens the re-game window. If there are no reward buttons it stops without opening
	/// anything.
	/// </summary>
	public IEnumerator ReStartDungeonCo( ) {
		if( !isStartingAgain )
			yield break;

		if( StageResultUI.instance == null )
			yield break;

		isAbleSelectHelper = true;
		float waitSecond = 0.3f;
		yield return new WaitForSeconds(waitSecond);

		if( StageRewardButton.stageRewardButtons != null )
			StageRewardButton.stageRewardButtons[0].ClickEvent();
		else
			yield break;

		while( !StageResultUI.instance.isOnMenuButton )
			yield return null;

		yield return new WaitForSeconds(waitSecond);
		StageResultUI.instance.ShowReGameWindow();
	}

	/// <summary>
	/// Enters the stage automatically, but only during a restart.
	/// </summary>
	public void SelectAttackBtn( ) {
		if( !isStartingAgain )
			return;

		SelectHelperWindow.instance.AutoEnterStage();
	}

	/// <summary>
	/// Waits frame by frame until SelectHelperWindow exists and has finished building its helper
	/// list. If isAbleSelectHelper becomes false during that wait, it stops. It then clicks every
	/// non-null helper box marked as the player's own sub guardian, pausing 0.3 s before each
	/// click.
	/// </summary>
	public IEnumerator SelectMySubGuardian( ) {
		if( !isStartingAgain )
			yield break;

		float waitSecond = 0.3f;

		while( SelectHelperWindow.instance == null )
			yield return null;

		while( !SelectHelperWindow.instance.GetisEndCreateHelperList() ) {
			if( !isAbleSelectHelper )
				yield break;
			yield return null;
		}

		for( int i = 0; i < HelperBox.HelperBoxs.Count; ++i ) {
			if( HelperBox.HelperBoxs[i] == null )
				continue;
			if( !HelperBox.HelperBoxs[i].GetIsMySubGuardian() )
				continue;

			yield return new WaitForSeconds(waitSecond);
			HelperBox.HelperBoxs[i].PlayClickEvent();
		}
	}

	/// <summary>
	/// Circular index over 0..maxIndex-1. Starting at maxIndex-1 makes the first GetNextIndex
	/// return 0, so with maxIndex 3 the calls yield 0, 1, 2, 0, 1 and so on.
	/// </summary>
	class BufferIndex
	{
		int currentIndex;
		public readonly int maxIndex;
		
		public BufferIndex( int _maxIndex)
		{
			this.maxIndex = _maxIndex;
			
			currentIndex = maxIndex - 1;
		}
		
		public int GetNextIndex()
		{
			currentIndex++;
			if( currentIndex >= maxIndex )
				currentIndex =0;
			return currentIndex;
		}
	}

	[Serializable]
	public class LogStruct
	{
		public bool showSoundPlayLog = false;
		public bool visible;
	}

	/// <summary>
	/// PlayerPrefs key names for option toggles. For the two mail entries the stored strings end in
	/// Msg, not Mail, so search by value rather than by field name.
	/// </summary>
	public class OptionCheckBoxType{
		public static string FixPad = "FixPad";
		public static string EfffectVolume = "EfffectVolume";
		public static string BGVolume = "BGVolume";
		public static string EnableOutLine = "EnableOutLine";
		public static string EnablePush = "EnablePush";
		public static string PauseInChatting = "PauseInChatting";
		public static string StageClearVibrate = "StageClearVibrate";

		public static string PushAlertBossRaid = "PushAlertBossRaid";
		public static string PushAlertUserMail = "PushAlertUserMsg";
		public static string PushAlertGuildMail = "PushAlertGuildMsg";
		public static string PushAlertStageStamina = "PushAlertStageStamina";

		public static string AutoControllMode{get{return "AutoControllMode";}}
	}

	/// <summary>
	/// Persists a string map as one flat PlayerPrefsX string array laid out key, value, key, value.
	/// A duplicate key on load keeps the later value. Changes stay in memory until Save. Saving an
	/// empty map deletes the PlayerPrefs key instead of storing an empty array.
	/// </summary>
	[Serializable]
	public class KeyValueData {
		Dictionary<string, string> keyValueMap;
		string iniKey;
		
		public KeyValueData(string _iniKey){
			iniKey = _iniKey;
			string[] keyValue = PlayerPrefsX.GetStringArray(iniKey, string.Empty);
			
			// Half the array length becomes the dictionary capacity, so six stored strings give 3
			// entries.
			int mapCount = (int)((keyValue.Length) * 0.5f);
			// An odd length cannot be split into pairs, so the stored data is logged and ignored.
			// The empty map replaces it only when Save is called.
			if(keyValue.Length % 2 != 0){
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("{0}, length = {1}", iniKey, keyValue.Length));
				mapCount = 0;
				keyValue = new string[0];
				Clear();
			}

			keyValueMap = new Dictionary<string, string>(mapCount);
			
			for(int i=0; i < keyValue.Length; i+=2){
				keyValueMap[keyValue[i]] = keyValue[i+1];
			}

		}
		
		
		/// <summary>
		/// Returns defaultValue when the key is absent. An entry whose value is stored as an empty
		/// string is still returned as stored.
		/// </summary>
		public string Get(string key, string defaultValue){
			if( !keyValueMap.ContainsKey(key) ){
				return defaultValue;
			}
			return keyValueMap[key];
		}

		public void Set(string key, string value){
			keyValueMap[key] = value;
		}

		public void Save(){
			if( keyValueMap.Count > 0 ){
				List<string> keyValue = new List<string>();
				foreach( KeyValuePair<string, string> kv in keyValueMap ){
					keyValue.Add( kv.Key );
					keyValue.Add( kv.Value );
				}

				PlayerPrefsX.SetStringArray (iniKey, keyValue.ToArray ());
			} else {
				PlayerPrefs.DeleteKey(iniKey);
			}
		}

		public void Clear()
		{
			if( keyValueMap != null ) {
				keyValueMap.Clear();
			}
		}
	}

	/// <summary>
	/// Same flattened-pair storage as KeyValueData, but for ints through PlayerPrefsX int arrays.
	/// </summary>
	[Serializable]
	public class IntKeyValueData {
		[HideInInspector]
		public Dictionary<int, int> keyValueMap;
		string iniKey;
		
		public IntKeyValueData(string _iniKey){
			iniKey = _iniKey;
			int[] keyValue = PlayerPrefsX.GetIntArray(iniKey);
			
			int mapCount = (int)((keyValue.Length) * 0.5f);
			if(keyValue.Length % 2 != 0){
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("{0}, length = {1}", iniKey, keyValue.Length));

				mapCount = 0;
				keyValue = new int[0];
				Clear ();
			}
			
			keyValueMap = new Dictionary<int, int> (mapCount);
			
			for(int i=0; i < keyValue.Length; i+=2){
				keyValueMap[keyValue[i]] = keyValue[i+1];
			}
		}
		
		/// <summary>
		/// A missing key and a stored 0 both return 0; use ContainsKey to tell them apart.
		/// </summary>
		public int Get(int key){
			if( !keyValueMap.ContainsKey(key) ){
				return 0;
			}
			return keyValueMap[key];
		}

		public void Set(int keyIndex, int value){
			keyValueMap[keyIndex] = value;
		}

		public bool ContainsKey( int _key ) {
			return keyValueMap.ContainsKey( _key );
		}
		
		public void Save(){
			if( keyValueMap.Count > 0 ){
				List<int> keyValue = new List<int>();
				foreach( KeyValuePair<int, int> kv in keyValueMap ){
					keyValue.Add( kv.Key );
					keyValue.Add( kv.Value );
				}
				PlayerPrefsX.SetIntArray (iniKey, keyValue.ToArray());
			} else {
				PlayerPrefs.DeleteKey(iniKey);
			}
		}
		
		public void Clear()
		{
			if( keyValueMap != null ) {
				keyValueMap.Clear();
			}
		}
	}

	/// <summary>
	/// Persistent set of IDs for one alarm type on one device. The storage key joins ghAlarm, the
	/// alarm type's enum name and deviceUID, so each type and device pair has its own
	/// Int64DataClass entry.
	/// </summary>
	[Serializable]
	public class NewAlarm{
		public enum AlarmType{
			None,
			Stage,
			Skill,
			Item,
			Guardian,
			Monster,
			Mail,
			Friend,
			Rune,
			Gem
		}

		public AlarmType alarmType;
		Int64DataClass IDs;
		public bool Visible = false;

		string keyString = string.Empty;

		public NewAlarm(string deviceUID, AlarmType alarmType){

			this.alarmType = alarmType;

			keyString = string.Format ("ghAlarm{0}{1}", alarmType, deviceUID);
			IDs = new Int64DataClass (keyString);
		}

		public bool Contains( long id ){
			return IDs.Contains (id);
		}

		public int Count{
			get{
				if (IDs == null) {
					return 0;
				}
				return IDs.Count;
			}
		}

		/// <summary>
		/// Duplicates are ignored, and each new ID is written to PlayerPrefs immediately.
		/// </summary>
		public void AddID(long addID){

			if (IDs == null)
				return;

			if( IDs.Contains(addID) )
				return;
			
			IDs.Add (addID);
			Save ();
		}

		public void Save(){
			if (IDs != null) {
				IDs.Save ();
			}
		}

		/// <summary>
		/// Int64DataClass.Clear also saves, so the stored set is emptied as well.
		/// </summary>
		public void Clear(){
			if (IDs != null) {
				IDs.Clear ();
			}
		}

		internal void Remove(long mapID)
		{
			if( IDs.Contains(mapID) )
			{
				IDs.Remove(mapID);
				Save ();
			}
		}

		/// <summary>
		/// Lists the IDs in stored order, each preceded by a newline, or returns an empty string
		/// when there are none.
		/// </summary>
		public override string ToString ()
		{
			string returnValue = string.Empty;
			foreach (long itemID in IDs.items) {
				returnValue += "\n" + itemID.ToString();
			}

			return returnValue;
		}
	}

	/// <summary>
	/// Live view of one item ID across inventoryItemUIDMap, where several slots can hold the same
	/// item ID. Nothing is cached, and each call scans the whole map.
	/// </summary>
	public class ItemCount
	{
		int itemID;

		public ItemCount( int itemID ) {
			this.itemID = itemID;
		}

		public override string ToString ()
		{
			return Count.ToString();
		}

		/// <summary>
		/// Returns the key of the first slot whose item ID matches, or 0 when the item is absent.
		/// </summary>
		public long UID( ) {

			foreach (KeyValuePair<long, Client.InventorySlotData> kv in inventoryItemUIDMap) {

				if( kv.Value.id == itemID )
				{
					return kv.Key;
				}
			}
			return 0;
		}

		/// <summary>
		/// Takes one unit from the first matching slot and returns that slot's key, or 0 if no slot
		/// matches. A slot that reaches zero is removed after the loop, because a Dictionary cannot
		/// be modified while it is being enumerated.
		/// </summary>
		public long UseItem() {

			long uid = 0;
			bool isRemove = false;

			foreach (KeyValuePair<long, Client.InventorySlotData> kv in inventoryItemUIDMap) {

				if( kv.Value.id == itemID )
				{
					kv.Value.count--;
					uid = kv.Key;
					if( kv.Value.count == 0 )
						isRemove = true;
					break;
				}
			}
			if (isRemove)
				inventoryItemUIDMap.Remove (uid);

			return uid;
		}

		public int Count{
			get{
				int itemCount = 0;
				foreach( KeyValuePair<long, Client.InventorySlotData> kv in inventoryItemUIDMap ){

					if( kv.Value.id == itemID )
					{
						itemCount += kv.Value.count;
					}
				}

				return itemCount;
			}
			// A positive value overwrites only the first matching slot. Zero or less reduces slots
			// in turn: with slots of 3 and 2 and value 0, reduceCount is -5. The first slot then
			// loses 3 and is removed, and reduceCount becomes -2. The second slot loses 2 and is
			// removed. Slot counts never go below zero.
			set{

				if (value > 0) {
					foreach (KeyValuePair<long, Client.InventorySlotData> kv in inventoryItemUIDMap) {
						
						if (kv.Value.id == itemID) {
							kv.Value.count = value;
							return;
						}
					}
				} else {

					int reduceCount = value - Count;

					List<long> removeList = null;
					foreach( KeyValuePair<long, Client.InventorySlotData> kv in inventoryItemUIDMap ){

						if( kv.Value.id == itemID )
						{
							int thisValue = Math.Min(kv.Value.count, -reduceCount);
							kv.Value.count -= thisValue;
							if( kv.Value.count == 0 ) {
								if( removeList == null )
									removeList = new List<long>();
								
								removeList.Add(kv.Key);
							}

							reduceCount += thisValue;
							// Once the reduction is complete, the next matching slot gives
							// thisValue 0 and ends the loop.
							if( thisValue == 0 ) {
								break;
							}
						}
					}
					
					if( removeList != null ) {
						for( int i = 0; i < removeList.Count; ++i ) {
							inventoryItemUIDMap.Remove( removeList[i] );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Window history closed from newest to oldest. Pop keeps trying the last entry, and drops each
	/// one whose window is gone or already inactive, until a close succeeds or the history is
	/// empty. A successfully closed entry stays in the list, and the next Pop drops it because it
	/// is now inactive.
	/// </summary>
	public class UICloserStack
	{
		//이전에 생성되었던 창들을 이전되었던 순서에 따라 이력을 남김.
		//List의 순서가 이력에 대한 자료이므로 sort하지 않음.
		//이력을 저장하는 List의 마지막에 있는창부터 Close하기 위함.
		List<UICloser> previousHistory = new List<UICloser> ();
		
		public void Push( UICloser newHistory)
		{
			previousHistory.Add( newHistory );
		}
		
		public bool Pop( )
		{
			bool state = false;
			while( state == false && previousHistory.Count > 0)
			{
				int listIndex = previousHistory.Count - 1;
				UICloser item = previousHistory[ listIndex ];
				
				state = item.CloseUI(); 
				
				if( state == false ) {
					//창을 닫을려 했는데 닫을 창이 이미 없을 경우
					previousHistory.RemoveAt( listIndex );
				}
			}
			return state;
		}
		
		//이력의 중간에 있는 창이 Destroy되었을 경우에 이력을 Remove할때 사용
		public void Remove( int instanceID)
		{
			// An unknown instanceID makes Find return null, and List.Remove of null changes
			// nothing.
			previousHistory.Remove( previousHistory.Find( p=> p.instanceID == instanceID) );
		}

		/// <summary>
		/// Closes the newest window only when it is a ConfirmUI, the way Pop closes it.
		/// </summary>
		public void CloseConfirmUiIfLastUiIsConfirmUI()
		{
			if( previousHistory.Count == 0 )
				return;
			UICloser item = previousHistory[ previousHistory.Count - 1 ];
			// Unlike Pop, this drops at most one stale entry and tries no older windows.
			if( item.tr != null && item.tr.GetComponent<ConfirmUI>() != null && item.CloseUI() == false )
				previousHistory.RemoveAt( previousHistory.Count - 1 );
		}
		
		public int Count{
			get{
				return previousHistory.Count;
			}
		}
	}

	/// <summary>
	/// Close target for UICloserStack. CloseUI succeeds only when tr exists and is active in the
	/// hierarchy. In that case it calls closeFn if one is set and otherwise deactivates the object.
	/// A missing or hidden window returns false, so the stack can discard it.
	/// </summary>
	public class UICloser{
		public int instanceID;
		public Transform tr;
		public ReturnVoidFn closeFn;
		
		public UICloser( int instanceID ){
			this.instanceID = instanceID;
		}
		
		public bool CloseUI()
		{
			if( tr != null && tr.gameObject.activeInHierarchy )
			{
				//이력에 있었던 UI가 존재한다면 창을 보이지 않게 하고
				if( closeFn != null )
					closeFn();
				else
					tr.gameObject.SetActive( false );

				return true;
			}
			
			return false;
		}
	}


	/// <summary>
	/// Persists a list of longs under one PlayerPrefs key as Base64 of a 16-bit count followed by
	/// each 64-bit value, in BitConverter's platform byte order. Two items therefore take 2 + 16 =
	/// 18 bytes. Add and Remove change only memory until Save or Clear writes.
	/// </summary>
	public class Int64DataClass {
		public List<long> items = new List<long>();
		
		readonly string key;
		
		public Int64DataClass( string _key )
		{
			key = _key;
			ReadData ();
		}
		
		void ReadData() {
			byte[] content = null;
			try {
				string _content = PlayerPrefs.GetString(key);
				if (!string.IsNullOrEmpty( _content )) {
					content = Convert.FromBase64String(_content);
				}
				
				// A missing or empty stored string leaves the list empty and writes nothing.
				if( content == null || content.Length == 0 )
					return;

				int offset = 0;
				short count = BitConverter.ToInt16(content, offset);

				// A stored count of 0 is rewritten, and the loop below then adds nothing.
				if( count == 0 ) {
					items.Clear();
					WriteData();
				}

				offset += sizeof(short);
				items = new List<long>(count);
				for (int i = 0; i < count; i++) {
					items.Add(BitConverter.ToInt64(content, offset));
					offset += sizeof(long);
				}

				
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
				{
					Debug.Log(string.Format("Int64DataClass ReadData , key : {2}, {0}, {1}", this, e, key) );
				}
				items.Clear();
				WriteData();
			}
		}
		
		void WriteData() {
			try {
				List<byte> content = new List<byte>();
				content.AddArray( BitConverter.GetBytes( (short)items.Count ) );
				
				foreach (var item in items) {
					content.AddArray( BitConverter.GetBytes( item ) );
				}
				
				PlayerPrefs.SetString(key, Convert.ToBase64String(content.ToArray()) );
				PlayerPrefs.Save ();
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
				{
					Debug.Log(string.Format("Int64DataClass WriteData , key : {2}, {0}, {1}", this, e, key) );
				}

				// On failure an empty string is stored, which ReadData later loads as an empty
				// list.
				PlayerPrefs.SetString(key, string.Empty );
				PlayerPrefs.Save ();
			}
		}
		
		internal bool Contains (long id)
		{
			return items.Contains(id);
		}

		public int Count{
			get {
				return items.Count;
			}
		}

		internal void Add (long addID)
		{
			items.Add (addID);
		}

		internal void Save ()
		{
			WriteData ();
		}
		
		internal void Clear ()
		{
			items.Clear ();
			Save ();
		}

		internal void Remove (long removeID)
		{
			items.Remove (removeID);
		}

		/// <summary>
		/// The stored form: the Base64 string that WriteData keeps in PlayerPrefs.
		/// </summary>
		internal string GetBase64String ()
		{
			// Writing first makes the returned string match the list in memory.
			WriteData ();
			return PlayerPrefs.GetString(key);
		}

		/// <summary>
		/// Replaces the list with one in the stored form, as GetBase64String gives it.
		/// </summary>
		internal void Save (string base64String)
		{
			// Invalid input is caught by ReadData, which then stores and keeps an empty list.
			PlayerPrefs.SetString(key, base64String);
			ReadData ();
		}
		
	}

	public partial class UidAndTimeDataClass {
		/// <summary>
		/// Maps UIDs to a time. AddUID stamps the local DateTime.Now, replaces any earlier time for
		/// that UID, and writes through WriteData immediately.
		/// </summary>
		public Dictionary<long, DateTime> items = new Dictionary<long, DateTime> (0);
		
		readonly string key;
		
		public UidAndTimeDataClass( string _key )
		{
			key = _key;
			ReadData ();
		}
		
		public void AddUID (long uid)
		{
			items [uid] = DateTime.Now;
			WriteData ();
		}
	}

}
