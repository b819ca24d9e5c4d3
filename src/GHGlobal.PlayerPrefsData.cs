using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Nested types that callers reach through GHGlobal: the close callback, the skip items of the
/// infinite war and two more PlayerPrefs-backed stores in the pattern of Int64DataClass.
/// </summary>
public partial class GHGlobal : MonoBehaviour {
	public delegate void ReturnVoidFn();

	public enum GameVersionEnum {
		DEV,
		LIVE,
	}

	/// <summary>
	/// Which screen the guardian list serves; GuardianBox routes a tap by it.
	/// </summary>
	public enum MyGuardianListType {
		My,
		General,
		Stage,
		SellGuardian,
		ArenaDeploy,
		CrusaderGuardian,
		GuildWar,
		MenuAttackMonster,
		MenuItemInventory,
		PartyPlayRoom,
		UnderPrison,
	}

	/// <summary>
	/// Tutorial progress steps set outside TutorialProcess, stored in the same PlayerPrefs key.
	/// WaitEvent marks a new account whose start tutorial is pending: TitleScene then creates
	/// TutorialProcess, which resumes a nameless user at step 600 (GetContinueStep).
	/// </summary>
	public enum AddTutorialType {
		WaitEvent = 600,
	}

	/// <summary>
	/// The skip item chosen before an infinite war: the run starts after that many rounds.
	/// </summary>
	public enum StageJumpItemType {
		None,
		StageJump_5,
		StageJump_10,
		StageJump_15,
	}

	// Set by DominateMode's test buttons before it reloads itself; read and cleared in its Start.
	public static bool AutoPlayRoyalSingle = false;
	public static bool AutoPlayRoyalNetwork = false;
	public static bool AutoPlayRoyalReplay = false;

	public static bool needAchieveLevelUpAlarm = false;

	// The stage raid's remaining wave HP as restored from the server.
	public static float CurrentTotalWaveHp = 0f;

	/// <summary>
	/// Whether guardians placed in a deck (arena, crusade, guild war) are kept from being upgraded.
	/// </summary>
	public static bool RestrictDeloyGuardianGrow = false;

	/// <summary>
	/// When true, closed windows are destroyed instead of kept (the option's "optimize" box off).
	/// </summary>
	public static bool DestroyUI = false;

	public enum PlatformMappingType {
		Guest,
		FaceBook,
	}

	// The provider the last account link was tried with, for a retry.
	public static PlatformMappingType platformMappingTryType = PlatformMappingType.Guest;

	/// <summary>
	/// The frame rate chosen in the options, kept in PlayerPrefs (60 until one is chosen).
	/// </summary>
	public static int TargetFrameRate {
		get { return PlayerPrefs.GetInt("TargetFrameRate", 60); }
		set {
			PlayerPrefs.SetInt("TargetFrameRate", value);
			PlayerPrefs.Save();
			Application.targetFrameRate = value;
		}
	}

	public bool IsBGSoundMute {
		get {
			bool mute = false;
			bool.TryParse(optionData.Get("BGSoundMute", mute.ToString()), out mute);
			return mute;
		}
		set { optionData.Set("BGSoundMute", value.ToString()); }
	}

	public bool EnableAllowParytyPlayInvite {
		get {
			bool allow = true;
			bool.TryParse(optionData.Get("AllowPartyPlayInvite", allow.ToString()), out allow);
			return allow;
		}
		set { optionData.Set("AllowPartyPlayInvite", value.ToString()); }
	}

	public void SetEnableGuiText(bool enable) {
		if (guiText != null)
			guiText.enabled = enable;
	}

	public static void GameClose() {
		Application.Quit();
	}

	/// <summary>
	/// Queues fn for the main thread unless it is already queued.
	/// </summary>
	public void UniqueInsertMainThreadExcuteNetworkFn(Action fn) {
		if (!mainThreadExcuteNetworkFn.Contains(fn))
			mainThreadExcuteNetworkFn.Add(fn);
	}

	/// <summary>
	/// Waits on the main object while waitFunc returns true, then runs excuteFn.
	/// </summary>
	public static void WaitFuncAndExcute(Func<bool> waitFunc, Action excuteFn) {
		instance.StartCoroutine(WaitFuncAndExcuteCo(waitFunc, excuteFn));
	}

	static System.Collections.IEnumerator WaitFuncAndExcuteCo(Func<bool> waitFunc, Action excuteFn) {
		while (waitFunc())
			yield return null;
		excuteFn();
	}

	/// <summary>
	/// Like UIScaleTween without waiting for the stage: from 0.9 of scale up to scale over time,
	/// then onComplete (when given).
	/// </summary>
	static public void UIScaleTweenCustom(GameObject go, Action onComplete, float scale, float time) {
		go.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f) * scale;
		iTween.ScaleTo(go, new Vector3(scale, scale, scale), time, true);
		if (onComplete != null)
			instance.StartCoroutine(InvokeAfter(onComplete, time));
	}

	static System.Collections.IEnumerator InvokeAfter(Action fn, float time) {
		yield return new WaitForSeconds(time);
		fn();
	}

	/// <summary>
	/// Sets to 0 every eid in the list that is not an owned guardian, so a deck never sends a
	/// guardian the user no longer has.
	/// </summary>
	public void ValidateCheckGuardianEid(List<long> guardianEids) {
		for (int i = 0; i < guardianEids.Count; i++) {
			if (guardianEids[i] != 0 && (guardianInfoMap == null || !guardianInfoMap.ContainsUID(guardianEids[i])))
				guardianEids[i] = 0;
		}
	}

	/// <summary>
	/// The guardian id as ValidateCheckGuardianEid treats a deck entry: an id the game data does
	/// not know becomes 0 (no guardian).
	/// </summary>
	public static int ValidDateArenaGuardianIDCheck(int guardianID) {
		return GlobalData.GetGuardianAttributeByGuardianID(guardianID) == null ? 0 : guardianID;
	}

	/// <summary>
	/// The arena attack decks, kept per user in PlayerPrefs. deck is the one ArenaAttackerIndex
	/// selects; a deck never saved starts with four empty slots.
	/// </summary>
	public static class ArenaGuardianDeckManager {
		static Dictionary<string, ArenaGuardianDeckGroup> decks = new Dictionary<string, ArenaGuardianDeckGroup>();

		static string IndexKey { get { return string.Format("ArenaAttackerIndex{0}", GHGlobal.UserUID); } }

		static string DeckKey(int index) { return string.Format("ArenaGuardianDeck{0}_{1}", index, GHGlobal.UserUID); }

		public static int ArenaAttackerIndex {
			get { return PlayerPrefs.GetInt(IndexKey, 0); }
			set { PlayerPrefs.SetInt(IndexKey, value); PlayerPrefs.Save(); }
		}

		public static ArenaGuardianDeckGroup deck {
			get {
				int index = ArenaAttackerIndex;
				string key = DeckKey(index);
				if (!decks.ContainsKey(key))
					decks[key] = LoadLocalData(index);
				return decks[key];
			}
		}

		static ArenaGuardianDeckGroup LoadLocalData(int index) {
			string saved = PlayerPrefs.GetString(DeckKey(index), string.Empty);
			if (!string.IsNullOrEmpty(saved)) {
				try {
					return new ArenaGuardianDeckGroup(Convert.FromBase64String(saved));
				} catch (Exception e) {
					Debug.Log(string.Format("ArenaGuardianDeckManager LoadLocalData {0}, {1}", index, e));
				}
			}
			ArenaGuardianDeckGroup newDeck = new ArenaGuardianDeckGroup();
			newDeck.deckName = string.Empty;
			newDeck.deckIndex = index;
			newDeck.guardianEids = new List<long>(new long[4]);
			return newDeck;
		}

		public static void SaveLocalData() {
			int index = ArenaAttackerIndex;
			PlayerPrefs.SetString(DeckKey(index), Convert.ToBase64String(deck.ToByte()));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// An int to time map kept under key in PlayerPrefs, as a Base64 string of a two-byte count
	/// followed by (4-byte key, 8-byte ticks) pairs.
	/// </summary>
	public class IntDateTimeData {
		public Dictionary<int, DateTime> items = new Dictionary<int, DateTime>();

		readonly string key;

		public IntDateTimeData( string _key )
		{
			key = _key;
			ReadData ();
		}

		void ReadData() {
			items.Clear();
			try {
				string _content = PlayerPrefs.GetString(key);
				if (string.IsNullOrEmpty( _content ))
					return;
				byte[] content = Convert.FromBase64String(_content);
				int offset = 0;
				short count = BitConverter.ToInt16(content, offset);
				offset += sizeof(short);
				for (int i = 0; i < count; i++) {
					int itemKey = BitConverter.ToInt32(content, offset);
					offset += sizeof(int);
					items[itemKey] = new DateTime(BitConverter.ToInt64(content, offset));
					offset += sizeof(long);
				}
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("IntDateTimeData ReadData , key : {0}, {1}", key, e) );
				items.Clear();
				WriteData();
			}
		}

		public void WriteData() {
			List<byte> content = new List<byte>();
			content.AddRange( BitConverter.GetBytes( (short)items.Count ) );
			foreach (var item in items) {
				content.AddRange( BitConverter.GetBytes( item.Key ) );
				content.AddRange( BitConverter.GetBytes( item.Value.Ticks ) );
			}
			PlayerPrefs.SetString(key, Convert.ToBase64String(content.ToArray()) );
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Sets the time for index, replacing an earlier one, and saves at once.
		/// </summary>
		public void AddAndSave(int index, DateTime time) {
			items[index] = time;
			WriteData();
		}
	}

	/// <summary>
	/// A string to int map kept under key in PlayerPrefs, as a Base64 string of a two-byte count
	/// followed by (string, 4-byte value) pairs, each string with its two-byte UTF-8 length.
	/// </summary>
	public class StringIntDataClass {
		public Dictionary<string, int> items = new Dictionary<string, int>();

		readonly string key;

		public StringIntDataClass( string _key )
		{
			key = _key;
			ReadData ();
		}

		void ReadData() {
			items.Clear();
			try {
				string _content = PlayerPrefs.GetString(key);
				if (string.IsNullOrEmpty( _content ))
					return;
				byte[] content = Convert.FromBase64String(_content);
				int offset = 0;
				short count = BitConverter.ToInt16(content, offset);
				offset += sizeof(short);
				for (int i = 0; i < count; i++) {
					short length = BitConverter.ToInt16(content, offset);
					offset += sizeof(short);
					string itemKey = System.Text.Encoding.UTF8.GetString(content, offset, length);
					offset += length;
					items[itemKey] = BitConverter.ToInt32(content, offset);
					offset += sizeof(int);
				}
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("StringIntDataClass ReadData , key : {0}, {1}", key, e) );
				items.Clear();
				WriteData();
			}
		}

		public void WriteData() {
			List<byte> content = new List<byte>();
			content.AddRange( BitConverter.GetBytes( (short)items.Count ) );
			foreach (var item in items) {
				byte[] itemKey = System.Text.Encoding.UTF8.GetBytes(item.Key);
				content.AddRange( BitConverter.GetBytes( (short)itemKey.Length ) );
				content.AddRange( itemKey );
				content.AddRange( BitConverter.GetBytes( item.Value ) );
			}
			PlayerPrefs.SetString(key, Convert.ToBase64String(content.ToArray()) );
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Every time each uid was used, kept under key in PlayerPrefs as a Base64 string: a two-byte
	/// uid count, then per uid the 8-byte uid, a two-byte time count and 8-byte ticks.
	/// </summary>
	public class UidAndTimeListClass {
		public Dictionary<long, List<DateTime>> items = new Dictionary<long, List<DateTime>>();

		readonly string key;

		public UidAndTimeListClass( string _key )
		{
			key = _key;
			ReadData ();
		}

		void ReadData() {
			items.Clear();
			try {
				string _content = PlayerPrefs.GetString(key);
				if (string.IsNullOrEmpty( _content ))
					return;
				byte[] content = Convert.FromBase64String(_content);
				int offset = 0;
				short count = BitConverter.ToInt16(content, offset);
				offset += sizeof(short);
				for (int i = 0; i < count; i++) {
					long uid = BitConverter.ToInt64(content, offset);
					offset += sizeof(long);
					short timeCount = BitConverter.ToInt16(content, offset);
					offset += sizeof(short);
					List<DateTime> times = new List<DateTime>(timeCount);
					for (int j = 0; j < timeCount; j++) {
						times.Add(new DateTime(BitConverter.ToInt64(content, offset)));
						offset += sizeof(long);
					}
					items[uid] = times;
				}
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("UidAndTimeListClass ReadData , key : {0}, {1}", key, e) );
				items.Clear();
				WriteData();
			}
		}

		void WriteData() {
			List<byte> content = new List<byte>();
			content.AddRange( BitConverter.GetBytes( (short)items.Count ) );
			foreach (var item in items) {
				content.AddRange( BitConverter.GetBytes( item.Key ) );
				content.AddRange( BitConverter.GetBytes( (short)item.Value.Count ) );
				foreach (DateTime time in item.Value)
					content.AddRange( BitConverter.GetBytes( time.Ticks ) );
			}
			PlayerPrefs.SetString(key, Convert.ToBase64String(content.ToArray()) );
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Records a use of uid now and saves at once.
		/// </summary>
		public void AddUID (long uid)
		{
			if (!items.ContainsKey(uid))
				items[uid] = new List<DateTime>();
			items[uid].Add(DateTime.Now);
			WriteData();
		}

		public void Clear ()
		{
			items.Clear();
			WriteData();
		}
	}

	/// <summary>
	/// Stored like Int64DataClass: a two-byte count, then (8-byte uid, 8-byte ticks) pairs, Base64
	/// encoded.
	/// </summary>
	public partial class UidAndTimeDataClass {
		void ReadData() {
			items.Clear();
			try {
				string _content = PlayerPrefs.GetString(key);
				if (string.IsNullOrEmpty( _content ))
					return;
				byte[] content = Convert.FromBase64String(_content);
				int offset = 0;
				short count = BitConverter.ToInt16(content, offset);
				offset += sizeof(short);
				for (int i = 0; i < count; i++) {
					long uid = BitConverter.ToInt64(content, offset);
					offset += sizeof(long);
					items[uid] = new DateTime(BitConverter.ToInt64(content, offset));
					offset += sizeof(long);
				}
			} catch (Exception e) {
				if( GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("UidAndTimeDataClass ReadData , key : {0}, {1}", key, e) );
				items.Clear();
				WriteData();
			}
		}

		void WriteData() {
			List<byte> content = new List<byte>();
			content.AddRange( BitConverter.GetBytes( (short)items.Count ) );
			foreach (var item in items) {
				content.AddRange( BitConverter.GetBytes( item.Key ) );
				content.AddRange( BitConverter.GetBytes( item.Value.Ticks ) );
			}
			PlayerPrefs.SetString(key, Convert.ToBase64String(content.ToArray()) );
			PlayerPrefs.Save ();
		}
	}
}
