/*
 * Holds a player's counts of items, runes, gems and guardians, the time-limited guild skill
 * bonuses, the persisted option settings and a pooled sound player, all on the single persistent
 * GHGlobal instance. Awake sets up the first instance and loads every option from optionData;
 * later copies destroy themselves. Start then waits for login data before it creates the alarms
 * that SavePlayerPrefs and OnDestroy later save. Option setters write each change back into
 * optionData. Sounds go through static per-group lists of AudioSource objects that
 * CheckAudioBufferIndex creates when a group is first used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server ;
using Client ;
using CodeStage.AntiCheat.Detectors;
public partial class GHGlobal : MonoBehaviour
{
	/// <summary>
	/// Removes at most count guardians whose guardianID equals cid, taken in the order the guardian
	/// map returns them; a count of zero or less removes nothing.
	/// </summary>
	public void RemoveGuardians_Slow (int cid, int count)
	{
		List<GuardianInfo> inv = guardianInfoMap.GetGuardiansByGuardianID(cid);
		foreach(GuardianInfo i in inv)
		{
			if(count <= 0)
				break;
			count--;
			guardianInfoMap.RemoveGuardian(i.itemUID);
		}
	}
	
	public void RemoveRunes_Slow (int cid, int count)
	{
		// Keys are gathered first and removed afterwards, because removing from a Dictionary while
		// a foreach walks it throws InvalidOperationException.
		List<long> findList = new List<long>();
		foreach(var pair in inventoryRuneUIDMap)
		{
			if(count<=0)	break;
			if(pair.Value.cid == cid)
			{
				count--;
				findList.Add(pair.Key);
			}
		}
		for(int n=0; n<findList.Count; n++) 
		{
			inventoryRuneUIDMap.Remove(findList[n]);
		}
	}

	public int GetGuildChannelRoomNumber() 
	{
		DATA_GUILD_INFO info = GuildManager.instance.UserGuildInfo;
		// The guild's eid, cast to int, is used as the chat room number.
		return (int)info.eidGuild;

	}


	
	public float GetincreaseGAtk()
	{
		return increaseGAtk;
	}
	public float GetincreaseGHP()
	{
		return increaseGHP;
	}
	public float GetincreaseHAtk()
	{
		return increaseHAtk;

	}
	public float GetincreaseHHP()
	{
		return increaseHHP;
	}
	public int GetactiveGuildSkillCount()
	{
		return activeGuildSkillCount;

	}

	/// <summary>
	/// Recomputes the four guild bonuses from scratch, so a skill that has expired since the last
	/// call drops back to zero.
	/// </summary>
	public void SetGuildSkill()
	{
		increaseGAtk = 0f;
		increaseGHP = 0f;
		increaseHAtk = 0f;
		increaseHHP = 0f;
		activeGuildSkillCount = 0;
		
		// MonsterArena, missing global data and a user with no guild level (0 or less) all leave
		// every bonus at zero.
		if(StagePropertie.GameMode == GameMode.MonsterArena)
			return;
		if (GlobalData.instance == null)
			return;
		
		DATA_GUILD_INFO info = GuildManager.instance.UserGuildInfo;
		int level = info.nLevel;
		if (level <= 0)
			return;
		guildAttributeGhStage = GlobalData.instance.guildAttributeMap[level];
		
		DateTime real_now = GetCurrentRealDateTime();
		
		DateTime time_G_Atk = TG.GetDateTimeFromSystemTime(info.time_G_Atk);
		// Each skill lasts one day from its activation time; for example, activated at 10:00 it
		// still applies at 09:59 the next day and stops from 10:00.
		DateTime limit_G_Atk = time_G_Atk.AddDays(1);
		if(real_now < limit_G_Atk)
		{
			increaseGAtk = guildAttributeGhStage.GuardianAtkRatio;
			++activeGuildSkillCount;
		}

		DateTime time_G_HP = TG.GetDateTimeFromSystemTime(info.time_G_HP);
		DateTime limit_G_HP = time_G_HP.AddDays(1);
		if(real_now < limit_G_HP)
		{
			increaseGHP = guildAttributeGhStage.GuardianHPRatio;
			++activeGuildSkillCount;
		}

		DateTime time_H_Atk = TG.GetDateTimeFromSystemTime(info.time_H_Atk);
		DateTime limit_H_Atk = time_H_Atk.AddDays(1);
		if(real_now < limit_H_Atk)
		{
			increaseHAtk = guildAttributeGhStage.HunterAtkRatio;
			++activeGuildSkillCount;
		}

		DateTime time_H_HP = TG.GetDateTimeFromSystemTime(info.time_H_HP);
		DateTime limit_H_HP = time_H_HP.AddDays(1);
		if(real_now < limit_H_HP)
		{
			increaseHHP = guildAttributeGhStage.HunterHPRatio;
			++activeGuildSkillCount;
		}
	}

	int GetEquipItemCount()
	{
		int retValue = 0;
		// Sums the equipped items of every character class.
		foreach(ClassAttribute inv in classAttributeMap.Values)
		{
			retValue += inv.GetEquipItemCount();
		}
		return retValue;
	}

	/// <summary>
	/// Adds one for each element stone kind held, so the result is 0 to 5 whatever the stack sizes
	/// are.
	/// </summary>
	int GetAttributeStoneItemCount()
	{
		int retValue = 0;
		if(instance.UserFireStone.Count >= 1){ ++retValue; }
		if(instance.UserWaterStone.Count >= 1){ ++retValue; }
		if(instance.UserNatureStone.Count >= 1){ ++retValue; }
		if(instance.UserLightStone.Count >= 1){ ++retValue; }
		if(instance.UserDarkStone.Count >= 1){ ++retValue; }
		return retValue;
	}

	int SoulStoneItemTotalCount()
	{
		int retValue = 0;
		GlobalData.NormalItemAttribute[] soulstones = GlobalData.instance.SoulStoneAttributes;
		// Adds one for each soul stone kind that has at least one inventory entry; the break stops
		// a second entry of the same kind from counting again.
		for(int i=0; i<soulstones.Length; i++)
		{
			foreach(var inv in inventoryItemUIDMap)
			{
				if(inv.Value.id == soulstones[i].Id) 
				{
					retValue += 1;
					break;
				}
			}
		}
		return retValue;
	}

	/// <summary>
	/// Free bag usage leaves out equipped items, element stones and soul stones; for example, 30
	/// entries less 6 equipped, 2 stone kinds and 1 soul stone kind gives 21. A negative result is
	/// logged and clamped to 0.
	/// </summary>
	public int GetInventoryHaveItemCount()
	{
		int retValue = inventoryItemUIDMap.Count - GetEquipItemCount() - GetAttributeStoneItemCount() - SoulStoneItemTotalCount();
		if(retValue < 0)
		{
			Debug.LogError( string.Format("Inventory size : {0}" ,retValue) );
			retValue = 0;
		}

		return retValue;
	}
	int GetEquipRuneItemCount()
	{
		int retValue = 0;
		foreach(var inv in inventoryRuneUIDMap)
		{
			// A rune counts as equipped when IsEquipedRune accepts its eid.
			if(instance.IsEquipedRune(inv.Value.eid))
				retValue++;
		}
		return retValue;
		
	}
	
	public int GetRuneInventoryHaveItemCount()
	{
		// Equipped runes do not count toward bag usage, and a negative result is clamped to 0.
		int retValue = inventoryRuneUIDMap.Count - GetEquipRuneItemCount();
		if(retValue < 0)
		{
			Debug.LogError( string.Format("Error Rune Inventory size : {0}" ,retValue) );
			retValue = 0;
		}		
		return retValue;
	}

	public int GetInventoryHaveGemCount()
	{
		int retValue = inventoryGemUIDMap.Count - GetEquipGemCount();
		if(retValue < 0)
		{
			Debug.LogError( string.Format("GemInventory size : {0}" ,retValue) );
			retValue = 0;
		}
		return retValue;
	}

	public int GetGuardianHaveCount( int cid )
	{
		int retValue = 0;
		// Walks the whole guardian map and counts the entries whose guardianID matches cid.
		var guardians = guardianInfoMap.GetEnumerator();
		while(guardians.MoveNext())
		{
			if(guardians.Current.guardianID == cid)
				retValue++;
		}
		return retValue;
	}
	public int GetRuneHaveCount( int cid )
	{
		int retValue = 0;
		foreach(var i in inventoryRuneUIDMap)
		{
			if(i.Value.cid == cid)
				retValue++;	
			
		}
		return retValue;
	}
	
	public int GetEquipGemCount()
	{
		int retValue = 0;
		// Each item has three gem sockets. A socket counts only when its uid is positive and that
		// gem is still in inventoryGemUIDMap, so one item adds 0 to 3.
		foreach(var pair in inventoryItemUIDMap)
		{
			long uid;
			uid = pair.Value.eidGemLeftStyle;
			if(uid > 0 && inventoryGemUIDMap.ContainsKey(uid))
				retValue++;

			uid = pair.Value.eidGemMidStyle;
			if(uid > 0 && inventoryGemUIDMap.ContainsKey(uid))
				retValue++;

			uid = pair.Value.eidGemRightStyle;
			if(uid > 0 && inventoryGemUIDMap.ContainsKey(uid))
				retValue++;
		}
		
		return retValue;
	}

	/// <summary>
	/// Reads and writes the class choice straight through instance.userInfo, so it needs the
	/// singleton to exist.
	/// </summary>
	public static ClassType SelectPlayerType
	{
		get
		{
			return instance.userInfo.startCharacterClassType;
		}
		set
		{
			instance.userInfo.startCharacterClassType = value;
		}
	}

	public static ClassType RecentLevelUpCharacterType
	{
		get
		{
			return instance.userInfo.recentLevelUpCharacterType;
		}
		set
		{
			instance.userInfo.recentLevelUpCharacterType = value;
		}
	}

	public void	InitControllerMode()
	{
		// Reassigns the stored mode through the ControllerMode property so that its setter runs
		// again.
		ControllerMode  =controllerMode;
	}

	public void SavePlayerPrefs()
	{
		newSkillAlarm.Save();
		// Walks the class values whose integer is below 3; the key check skips classes that have
		// no stage alarm yet.
		for(ClassType i = ClassType.PC_Warrior; (int)i < 3; ++i)
		{
			if(newStageAlarm.ContainsKey(i))
				newStageAlarm[i].Save();
		}
		newItemAlarm.Save();
		newGuardianAlarm.Save();
		newMonsterAlarm.Save();
		newFriendAlarm.Save();
		newRuneAlarm.Save();
		
		optionData.Save();
		
		keepDifficultLevelWarrior.Save();
		keepDifficultLevelArcher.Save();
		keepDifficultLevelWizard.Save();
		
		// Flushes to disk everything the wrappers above have written into PlayerPrefs.
		PlayerPrefs.Save();
	}

	void OnDisable()
	{
		if(StagePropertie.GameMode == global::GHGlobal.GameMode.GuardianHunter)
		{
			// ReferenceEquals checks for a real null reference and skips Unity's overloaded == on
			// destroyed objects.
			if(!object.ReferenceEquals(GHStage.instance, null))
				GHStage.instance.SendStageGiveUpRequest(GHStage.nextScene, true);
		}
	}
	
	void OnDestroy()
	{
		// Only the live singleton cleans up, so a duplicate destroyed in Awake neither saves prefs
		// nor tears down the shared static audio pools.
		if(instance != this)
			return;
		SavePlayerPrefs();
		DeleteCacheTexture(DeleteCacheTextureTiming.OnDestroy);
		foreach(List<GameObject> bufferList in audioBufferMap.Values)
		{
			foreach(GameObject bufferObject in bufferList)
			{
				if(bufferObject)
					Destroy(bufferObject);
			}
			bufferList.Clear();
		}
		audioBufferMap.Clear();
		audioBufferIndexMap.Clear();
	}

	/// <summary>
	/// Schedules a single reminder for when every class is back to full stamina, and does nothing
	/// while push alarms are off.
	/// </summary>
	public void SetLocalNotiStageStamina()
	{
		if( pushAlram == false )
			return;
		
		int maxRestoreMinute = 0;
		foreach(ClassAttribute classAttribute in classAttributeMap.Values)
		{
			// Stamina is capped at 5 and one point comes back every 20 minutes. For example, at 2
			// stamina with the last refresh 7 minutes ago the wait is 20 - 7 + 20 * 2 = 53
			// minutes.
			int deficiency = 5 - classAttribute.StageStaminaCount;
			if(deficiency <= 0){ continue; }
			TimeSpan diff = new DateTime(GetCurrentRealTimeTicks())- classAttribute.LastRefreshStaminaTime;
			int restoreMinute = 20 - (int)diff.TotalMinutes;
			restoreMinute += 20 * (deficiency-1);
			// The largest wait across classes is kept, so the reminder fires once the slowest
			// class is full.
			if(maxRestoreMinute < restoreMinute)
			{
				maxRestoreMinute = restoreMinute;
			}
		}  
		if(maxRestoreMinute > 0)
		{
			if(ShowDebugLog)
				Debug.Log( string.Format("maxRestoreMinute = {0}", maxRestoreMinute) );

			// Notification ID 1 is fixed, so each call reuses the same ID.
			int endtimeID = 1;
			LocalNotiUtil.scheduleLocalNotification(endtimeID, GetLoc.Get("대난투 가디언 헌터") 
			                                        , GetLoc.Get("노티_스테미너회복")
			                                        , DateTime.Now.AddMinutes((double)maxRestoreMinute) );
		}
	}

	public static GameVersionEnum GetGameVersion()
	{
		GameVersionEnum retEnum = GameVersionEnum.DEV;
		// The DEV value is overwritten, so this returns LIVE.
		retEnum = GameVersionEnum.LIVE;
		return retEnum;
	}

	void Awake()
	{
		ingWaitNoticeUI = false;

		// The first instance becomes the singleton and loads its settings; any later copy is
		// destroyed at once and returns before the item setup below runs.
		if(instance == null)
		{
			InstantiateMAT();
			ReadAppInfo();
			Application.targetFrameRate = targetFrameRate;

			useFriendList = new UidAndTimeListClass("UseFriendList");
			likeGuardianList = new Int64DataClass("isLikeGuardian");
			likeItemList = new Int64DataClass("isLikeItem");
			DeleteCacheTexture(DeleteCacheTextureTiming.OnAwake);
			hspUserInfo = null;
			instance = this;
			// Detaching makes this object a scene root before it is marked to persist across
			// loads.
			transform.parent = null;
			MachineDeviceUID = ZENRILIAAuthUtil.getDeviceId();
			GameObject.Instantiate(Resources.Load("HSPUnitySDK", typeof(GameObject)));
			GameObject.Instantiate(Resources.Load("FacebookUnitySDK", typeof(GameObject)));

			InitContryCode();
			gameObject.AddComponent<GhHspAnalytics>();
			TG.DontDestroyOnLoad(transform.gameObject);

			disableReviewAnswer = TG.IntToBool( PlayerPrefs.GetInt(Keys.DisableReviewAnswer, 0) );

			optionData = new KeyValueData("GHOption");
			keepDifficultLevelWarrior = new IntKeyValueData("keepDifficultLevelWarrior");
			keepDifficultLevelArcher = new IntKeyValueData("keepDifficultLevelArcher");
			keepDifficultLevelWizard = new IntKeyValueData("keepDifficultLevelWizard");
			androidLocalNotiValues = new IntKeyValueData("LocalNotiID");
			ServerMessage.ResetNotifications();

			bool changePad = true;
			// Each option is read as a string with its default passed in. If the stored text does
			// not parse, TryParse writes false, or 0 for the volumes, instead of the default. Each
			// property setter then writes the value back into optionData.
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.FixPad, changePad.ToString()), out changePad);
			FixPad = changePad;
		
			float effectV = 1.0f;
			float.TryParse(instance.optionData.Get(OptionCheckBoxType.EfffectVolume, effectV.ToString()), out effectV);
			EffectSoundVolume = effectV;

			float bgV = 1.0f;
			float.TryParse(instance.optionData.Get(OptionCheckBoxType.BGVolume, bgV.ToString()), out bgV);
			BGSoundVolume = bgV;

			bool autoC = false;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.AutoControllMode, autoC.ToString()), out autoC);
			SetAutoControlMode(autoC, true);

			bool outLine = true;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.EnableOutLine, outLine.ToString()), out outLine);
			EnableOutLine = outLine;
		
			bool pauseInChatting = false;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.PauseInChatting, pauseInChatting.ToString()), out pauseInChatting);
			this.PauseInChatting = pauseInChatting;
		
			bool stageClearVibrate = true;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.StageClearVibrate, stageClearVibrate.ToString()), out stageClearVibrate);
			StageClearVibrate = stageClearVibrate;

			bool pushOn = true;
			// The push switch is read from PlayerPrefs rather than optionData, and the PushAlram
			// setter sends it to HSPConfiguration instead of storing it.
			string push = PlayerPrefs.GetString(OptionCheckBoxType.EnablePush, pushOn.ToString());
			bool.TryParse(push, out pushOn);
			PushAlram = pushOn;

			bool pushBoss = true;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.PushAlertBossRaid, pushBoss.ToString()), out pushBoss);
			PushAlertBossRaid = pushBoss;

			bool pushUserMail = true;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.PushAlertUserMail, pushUserMail.ToString()), out pushUserMail);
			PushAlertUserMail = pushUserMail;

			bool pushGuildMail = true;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.PushAlertGuildMail, pushGuildMail.ToString()), out pushGuildMail);
			PushAlertGuildMail = pushGuildMail;

			// Stage stamina alerts take the guild mail setting as their default.
			bool pushStageStamina = pushGuildMail;
			bool.TryParse(instance.optionData.Get(OptionCheckBoxType.PushAlertStageStamina, pushStageStamina.ToString()), out pushStageStamina);
			PushAlertStageStamina = pushStageStamina;
			
		}
		else
		{
			DestroyImmediate(this.gameObject);
			return;
		}
	
		
		HelperUserInfo = null;
		needLevelUpAlarm = false;
		
		// Links each inventory slot to its item attribute data by id; slots with id 0 are skipped.
		foreach (InventorySlotData i in inventoryItemUIDMap.Values)
		{
			if(i.id == 0)
				continue;
			i.attribute = GlobalData.instance.itemAttributesMap[i.id];
		}
	}

	void InstantiateMAT()
	{
		// The tracker object is created only when no GameObject with that name exists yet, so
		// calling this again adds no second copy.
		if(GameObject.Find("MobileAppTracker") == null)
		{
			GameObject matDelegateObject = new GameObject("MobileAppTracker");
			matDelegateObject.AddComponent<MATSDK.MATDelegate>();
			matDelegateObject.AddComponent<MATGH>();
		}
	}

	/// <summary>
	/// Adds audioBufferCount persistent objects, each with an AudioSource, to the group's list; an
	/// existing list is appended to rather than replaced.
	/// </summary>
	static void InitNewAudioBuffer(int groupNumber, int audioBufferCount)
	{
		if(!audioBufferMap.ContainsKey(groupNumber)) audioBufferMap[groupNumber] = new List<GameObject>(audioBufferCount);
		List<GameObject> bufferList = audioBufferMap[groupNumber];
		for(int i = 0; i < audioBufferCount; i++)
		{
			GameObject newObject = new GameObject();
			TG.DontDestroyOnLoad(newObject);
			newObject.name = string.Format("SoundGroup:{0}", groupNumber);
			newObject.AddComponent<AudioSource>();
			bufferList.Add(newObject);
		}
	}

	public static void DelayPlaySound(float delay, string clipName, float volume, float pitch, int groupIndex, int priority)
	{
		if(instance)
		{
			instance.DelayPlaySound_m(delay, clipName, volume, pitch, groupIndex, priority, Vector3.zero);
		}
	}

	public static void DelayPlaySound(float delay, string clipName, float volume, float pitch, int groupIndex, int priority, Vector3 position)
	{
		if(instance)
		{
			instance.DelayPlaySound_m(delay, clipName, volume, pitch, groupIndex, priority, position);
		}
	}

	void DelayPlaySound_m(float delay, string clipName, float volume, float pitch, int groupIndex, int priority, Vector3 position)
	{
		StartCoroutine(DelayPlaySoundCo(delay, clipName, volume, pitch, groupIndex, priority, position));
	}

	/// <summary>
	/// Waits the delay, loads the clip's asset bundle and then plays the clip. A clip that fails to
	/// load arrives as null, and PlaySound then returns at once.
	/// </summary>
	IEnumerator DelayPlaySoundCo(float delay, string clipName, float volume, float pitch, int groupIndex, int priority, Vector3 position)
	{
		if(delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(clipName));
		
		AudioClip clip = BundleManager.Load(clipName, typeof(AudioClip)) as AudioClip;
		PlaySound(clip, volume, pitch, groupIndex, priority, position);
	}

	/// <summary>
	/// Without a position, the sound plays where the AudioListener is, or at the origin when there
	/// is none yet.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch, int groupIndex, int priority)
	{
		if(clip == null)
			return null;
		
		Vector3 pos = Vector3.zero;
		if(mListener != null)
			pos = mListener.transform.position;
		return PlaySound(clip, volume, pitch, groupIndex, priority, pos);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch, int groupIndex, int priority, Vector3 soundPosition)
	{
		return PlaySound(clip, volume, pitch, groupIndex, priority, soundPosition, true);
	}

	/// <summary>
	/// Finds and caches an AudioListener on first use and returns null while the scene has none.
	/// forcePlay decides whether a busy pool overwrites a slot or returns null.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch, int groupIndex, int priority, Vector3 soundPosition, bool forcePlay)
	{
		if(clip == null)
			return null;
		
		if(mListener == null)
		{
			mListener = FindObjectOfType(typeof (AudioListener)) as AudioListener;
			if(mListener == null)
			{
				if(ShowDebugLog)
					Debug.LogWarning("clip : " + clip + "don't play because no have audioListener");
				return null;
			}
		}

		CheckAudioBufferIndex(groupIndex);
		
		// workIndex comes from the group's BufferIndex; whichever source is chosen is moved to
		// this position and played from here.
		int workIndex = audioBufferIndexMap[groupIndex].GetNextIndex();

		List<GameObject> bufferList = audioBufferMap[groupIndex];

		int playPossibleIndex = -1;
		int bufferSize = bufferList.Count;
		// A source counts as free when it has no clip or its playback time is 0. The loop does not
		// break, so the last free index wins.
		for(int i = 0; i < bufferSize; i++)
		{
			if(bufferList[i].GetComponent<AudioSource>().clip == null || bufferList[i].GetComponent<AudioSource>().time == 0.0f)
			{
				playPossibleIndex = i;
			}
		}

		if(playPossibleIndex == -1) 
		{
			// 중요도가 같거불리면 가장 오래된 놈을 넘겨준다.
			for(int i = 0; i < bufferSize; i++)
			{
				// The scan wraps from workIndex around the list; for example, with 3 sources and
				// workIndex 2 it checks 2, 0, 1, and the last match wins.
				int checkIndex = workIndex + i;
				if(checkIndex >= bufferSize) checkIndex -= bufferSize;

				// This compares the stored AudioSource.priority number with the requested one.
				if(bufferList[checkIndex].GetComponent<AudioSource>().priority < priority)
				{
					playPossibleIndex = checkIndex;
				}
			}
		}

		if(playPossibleIndex == -1)
		{
			if(forcePlay)
		{
				// When forcePlay is set, whatever is in the workIndex slot is cut off.
				playPossibleIndex = workIndex;
			}
			else
			{
				return null;
			}
		}
		else
		{
			// Moves the chosen source into the workIndex slot. For example, [a,b,c] with workIndex
			// 1 and c chosen becomes [a,c,b].
			GameObject objectTemp = bufferList[playPossibleIndex];
			bufferList.RemoveAt(playPossibleIndex);
			bufferList.Insert(workIndex, objectTemp);
		}

		AudioSource targetAudioSource = bufferList[workIndex].GetComponent<AudioSource>();
		
		targetAudioSource.transform.position = soundPosition;
		targetAudioSource.clip = clip;
		targetAudioSource.priority = priority;
		float seV = 1.0f;
		if(instance)
		{
			seV = instance.EffectSoundVolume;
		}
		// The final volume scales by the effect volume option; for example, 0.8 at an effect
		// volume of 0.5 plays at 0.4.
		targetAudioSource.volume = volume * seV;
		targetAudioSource.Play();

		return targetAudioSource;
	}

	public static void ClearSoundBuffer()
	{
		foreach(List<GameObject> bufferList in audioBufferMap.Values)
		{
			foreach(GameObject bufferObject in bufferList)
			{
				// Drops clip references only from sources that are not playing, using the same
				// free test as PlaySound.
				if(bufferObject.GetComponent<AudioSource>().clip == null || bufferObject.GetComponent<AudioSource>().time == 0.0f)
				{
					bufferObject.GetComponent<AudioSource>().clip = null;
				}
			}
		}
	}

	public static void CheckAudioBufferIndex(int groupNumber)
	{
		// New groups get 3 sources by default.
		CheckAudioBufferIndex(groupNumber, 3);
	}

	public static void CheckAudioBufferIndex(int groupNumber, int audioBufferCount)
	{
		// Creates a group's sources and its index together, and only the first time that group is
		// seen.
		if(!audioBufferMap.ContainsKey(groupNumber))
		{
			InitNewAudioBuffer(groupNumber, audioBufferCount);
			if(!audioBufferIndexMap.ContainsKey(groupNumber)) audioBufferIndexMap[groupNumber] = new BufferIndex(audioBufferCount);
		}
	}

	/// <summary>
	/// Skin, MainWeapon and SubWeapon map to 1, 2 and 3; any other part gives -1.
	/// </summary>
	public static int PartsToInt(CostumeParts part)
	{
		switch(part)
		{
		case CostumeParts.Skin: return 1;
		case CostumeParts.MainWeapon: return 2;
		case CostumeParts.SubWeapon: return 3;
		default: return -1;
		}
	}

	void CheaterDetected(CheatType cheatType)
	{
		string message = string.Empty;
		// A cheat type with no case here leaves the message empty.
		switch(cheatType)
		{
		case CheatType.Value: message = GetLoc.Get ("해킹감지_값변조"); break;
		case CheatType.Dll: message = GetLoc.Get ("해킹감지_DLL변조"); break;
		case CheatType.Speed: message = GetLoc.Get ("해킹감지_스피드핵"); break;
		}

		Debug.LogWarning(message);
		// The popup's callback is CloseApp.
		ServerMessage.ShowNativePopupMessage("Warrning", message, CloseApp);
	}

	void OnValueCheaterDetected()
	{
		CheaterDetected(CheatType.Value);
	}

	void OnDLLCheaterDetected()
	{
		CheaterDetected(CheatType.Dll);
	}

	IEnumerator Start()
	{
		Toast.LogNCrash.LogNCrash.Initialize();

        ObscuredCheatingDetector.StartDetection(OnValueCheaterDetected);


		EtceteraAndroid.initTTS();
        EtceteraAndroid.setAlertDialogTheme(4);
		
		// Waits one frame at a time until login data is ready, because the alarms are keyed by
		// UserDeviceUID.
		while(!instance.initLoginData)
		{
			yield return null;
		}

		IOSPlugin iosPlugin = gameObject.AddComponent<IOSPlugin>();
		iosPlugin.InitLitmus();
		
		InitAlarm();
		InitPlayerPrefs();
		StartCoroutine(DelayLoadChattingUI());
	}

	public void AllowMultiTouch(bool isEnable)
	{
		// Looks up the UI camera by its fixed path under this object's root.
		UICamera uiCamera = transform.root.FindChild("ServerUI/Camera").GetComponent<UICamera>();
		uiCamera.allowMultiTouch = isEnable;
	}

	public void InitPlayerPrefs()
	{
		PlayerPrefs.SetInt("GListSlime", 1);
		PlayerPrefs.SetInt("GListZome", 1);
		PlayerPrefs.SetInt("GListGuardian", 1);
	}

	public bool IsSettingAlarm
	{
		get;
		private set;
	}

	public void InitAlarm()
	{
		// Runs once; later calls return, so existing alarm objects are never replaced.
		if(IsSettingAlarm == true)
			return;
		
		string deviceUID = UserDeviceUID;

		for(ClassType i = ClassType.PC_Warrior; (int)i < 3; ++i)
		{
			// Each class's stage alarm gets the device UID plus the class number as its key, so
			// the classes keep separate state.
			newStageAlarm[i] = new NewAlarm(deviceUID + (int)i, NewAlarm.AlarmType.Stage);
		}
		newSkillAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Skill);
		newItemAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Item);
		newGuardianAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Guardian);
		newMonsterAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Monster);
		newFriendAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Friend);
		newRuneAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Rune);
		newGemAlarm = new NewAlarm(deviceUID, NewAlarm.AlarmType.Gem);

		IsSettingAlarm = true;
	}
	
	public float EffectSoundVolume
	{
		get
		{
			return effectSoundVolume;
		}
		set
		{
			// Clamps to the range 0 to 1, so 1.3 is stored as 1.0; the clamped value then goes
			// into optionData, which SavePlayerPrefs saves.
			if(value < 0.0f)
			{
				value = 0.0f;
			}
			if(value > 1.0f)
			{
				value = 1.0f;
			}
			effectSoundVolume = value;
			optionData.Set(OptionCheckBoxType.EfffectVolume, effectSoundVolume.ToString());
		}
	}

	public float BGSoundVolume
	{
		get
		{
			return bGSoundVolume;
		}
		set
		{
			// Uses the same clamp to 0 to 1 and the same storage as the effect volume.
			if(value < 0.0f)
			{
				value = 0.0f;
			}
			if(value > 1.0f)
			{
				value = 1.0f;
			}
			bGSoundVolume = value;
			optionData.Set(OptionCheckBoxType.BGVolume, bGSoundVolume.ToString());
		}
	}

	public bool EnableOutLine
	{
		get
		{
			return enableOutLine;
		}
		set
		{
			// Like the other option setters, this stores the new value in optionData right away.
			enableOutLine = value;
			optionData.Set(OptionCheckBoxType.EnableOutLine, enableOutLine.ToString());
		}
	}
	
	public bool PauseInChatting
	{
		get
		{
			return pauseInChatting;
		}
		set
		{
			pauseInChatting = value;
			optionData.Set(OptionCheckBoxType.PauseInChatting, pauseInChatting.ToString());
		}
	}

	public bool StageClearVibrate
	{
		get
		{
			return stageClearVibrate;
		}
		set
		{
			stageClearVibrate = value;
			optionData.Set(OptionCheckBoxType.StageClearVibrate, stageClearVibrate.ToString());
		}
	}

	public bool FixPad
	{
		get
		{
			return fixPad;
		}
		set
		{
			fixPad = value;
			optionData.Set(OptionCheckBoxType.FixPad, fixPad.ToString());
		}
	}


	public static bool AutoControlMode
	{
		get
		{
			// MonsterArena always reports manual control, whatever the stored flag says.
			if(StagePropertie.GameMode == GameMode.MonsterArena)
				return false;
			return instance.autoControllMode;
		}
	}
	public static void SetAutoControlMode(bool value, bool saveState)
	{
		instance.autoControllMode = value;
		// Disabling and re-enabling the player's NavMeshAgent resets it, so the new mode starts
		// from a fresh agent state.
		if(Player.SelectPlayer != null && Player.SelectPlayer.navMeshAgent != null)
		{
			Player.SelectPlayer.navMeshAgent.enabled = false;
			Player.SelectPlayer.navMeshAgent.enabled = true;
		}

		// Awake passes true here, so loading the option also writes it back.
		if(saveState)		instance.optionData.Set(OptionCheckBoxType.AutoControllMode, instance.autoControllMode.ToString());
	}

	public bool PushAlram
	{
		get
		{
			return pushAlram;
		}
		set
		{
			pushAlram = value;
			HSPConfiguration.UsePush = pushAlram;
		}
	}
	public bool PushAlertBossRaid
	{
		get
		{
			return pushAlertBossRaid;
		}
		set
		{
			pushAlertBossRaid = value;
			optionData.Set(OptionCheckBoxType.PushAlertBossRaid, pushAlertBossRaid.ToString());
		}
	}
	
	public bool PushAlertUserMail
	{
		get
		{
			return pushAlertUserMail;
		}
		set
		{
			pushAlertUserMail = value;
			optionData.Set(OptionCheckBoxType.PushAlertUserMail, pushAlertUserMail.ToString());
		}
	}
}
