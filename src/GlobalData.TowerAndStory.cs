using UnityEngine;
using System.Collections.Generic;
using System;
using Server;

/// <summary>
/// The under-prison tower, guardian exceed, story talk, story quest and hunter level-up reward
/// tables: the serialized rows, the maps InitTowerAndStoryMaps builds from them, and their lookups.
/// </summary>
public partial class GlobalData : MonoBehaviour {

	/// <summary>
	/// Gold needed to create a guild (200,000 on the global server).
	/// </summary>
	public const int WantedRequiredSilverForCreateGuild = 200000;

	public GlobalData.TowerInfoAttribute[] towerInfoAttributes;
	public GlobalData.TowerMonsterAttribute[] towerMonsterAttributes;
	public GlobalData.TowerPropAttribute[] towerPropAttributes;
	public GlobalData.TowerBossAbilityValue[] towerBossAbilityValues;
	public GlobalData.PropAttribute[] propAttributes;
	public GlobalData.ExceedAttribute[] exceedAttributes;
	public GlobalData.ExceedValue[] exceedValues;
	public GlobalData.StoryTermsAttribute[] storyTermsAttributes;
	public GlobalData.StoryTalkAttribute[] storyTalkAttributes;
	public GlobalData.QuestStoryInfo[] questStoryInfos;
	public GlobalData.AchieveLevelUpInfo[] achieveLevelUpInfos;

	public Dictionary<int, TowerInfoAttribute> towerInfoAttributeMap = new Dictionary<int, TowerInfoAttribute>();
	public Dictionary<int, TowerMonsterAttribute> towerMonsterAttributeMap = new Dictionary<int, TowerMonsterAttribute>();
	public Dictionary<int, TowerPropAttribute> towerPropAttributeMap = new Dictionary<int, TowerPropAttribute>();
	public Dictionary<int, PropAttribute> propAttributeMap = new Dictionary<int, PropAttribute>();
	public Dictionary<int, ExceedAttribute> exceedAttributeMap = new Dictionary<int, ExceedAttribute>();
	public Dictionary<string, List<ExceedValue>> exceedValueAttributeMap = new Dictionary<string, List<ExceedValue>>();
	public Dictionary<int, List<StoryTermsAttribute>> storyTermsAttributeMap = new Dictionary<int, List<StoryTermsAttribute>>();
	public Dictionary<int, StoryTalkAttribute> storyTalkAttributeMap = new Dictionary<int, StoryTalkAttribute>();
	public Dictionary<int, QuestStoryInfo> questStoryInfoMap = new Dictionary<int, QuestStoryInfo>();
	public Dictionary<ClassType, List<AchieveLevelUpInfo>> achieveLevelUpInfoMap = new Dictionary<ClassType, List<AchieveLevelUpInfo>>();

	public AchieveLevelUpInfo[] AchieveLevelUpDatas { get { return achieveLevelUpInfos; } }

	/// <summary>
	/// Builds the maps of the tables above; InitVariable calls it.
	/// </summary>
	static void InitTowerAndStoryMaps(GlobalData to, GlobalData from)
	{
		to.towerInfoAttributeMap.Clear();
		to.towerInfoAttributes = from.towerInfoAttributes;
		for (int i = 0; i < from.towerInfoAttributes.Length; i++)
			to.towerInfoAttributeMap[from.towerInfoAttributes[i].ClientID] = from.towerInfoAttributes[i];

		to.towerMonsterAttributeMap.Clear();
		to.towerMonsterAttributes = from.towerMonsterAttributes;
		for (int i = 0; i < from.towerMonsterAttributes.Length; i++)
			to.towerMonsterAttributeMap[from.towerMonsterAttributes[i].ClientID] = from.towerMonsterAttributes[i];

		to.towerPropAttributeMap.Clear();
		to.towerPropAttributes = from.towerPropAttributes;
		for (int i = 0; i < from.towerPropAttributes.Length; i++)
			to.towerPropAttributeMap[from.towerPropAttributes[i].ClientID] = from.towerPropAttributes[i];

		to.towerBossAbilityValues = from.towerBossAbilityValues;

		to.propAttributeMap.Clear();
		to.propAttributes = from.propAttributes;
		for (int i = 0; i < from.propAttributes.Length; i++)
			to.propAttributeMap[from.propAttributes[i].Index] = from.propAttributes[i];

		to.exceedAttributeMap.Clear();
		to.exceedAttributes = from.exceedAttributes;
		for (int i = 0; i < from.exceedAttributes.Length; i++)
			to.exceedAttributeMap[from.exceedAttributes[i].GuardianID] = from.exceedAttributes[i];

		// Each name lists its values in table order, so [name][index] is the index-th row.
		to.exceedValueAttributeMap.Clear();
		to.exceedValues = from.exceedValues;
		for (int i = 0; i < from.exceedValues.Length; i++)
		{
			ExceedValue item = from.exceedValues[i];
			if (!to.exceedValueAttributeMap.ContainsKey(item.ExceedName))
				to.exceedValueAttributeMap[item.ExceedName] = new List<ExceedValue>();
			to.exceedValueAttributeMap[item.ExceedName].Add(item);
		}

		to.storyTermsAttributeMap.Clear();
		to.storyTermsAttributes = from.storyTermsAttributes;
		for (int i = 0; i < from.storyTermsAttributes.Length; i++)
		{
			StoryTermsAttribute item = from.storyTermsAttributes[i];
			if (!to.storyTermsAttributeMap.ContainsKey(item.StageNumber))
				to.storyTermsAttributeMap[item.StageNumber] = new List<StoryTermsAttribute>();
			to.storyTermsAttributeMap[item.StageNumber].Add(item);
		}

		to.storyTalkAttributeMap.Clear();
		to.storyTalkAttributes = from.storyTalkAttributes;
		for (int i = 0; i < from.storyTalkAttributes.Length; i++)
			to.storyTalkAttributeMap[from.storyTalkAttributes[i].Index] = from.storyTalkAttributes[i];

		to.questStoryInfoMap.Clear();
		to.questStoryInfos = from.questStoryInfos;
		for (int i = 0; i < from.questStoryInfos.Length; i++)
			to.questStoryInfoMap[from.questStoryInfos[i].ID] = from.questStoryInfos[i];

		to.achieveLevelUpInfoMap.Clear();
		to.achieveLevelUpInfos = from.achieveLevelUpInfos;
		for (int i = 0; i < from.achieveLevelUpInfos.Length; i++)
		{
			AchieveLevelUpInfo item = from.achieveLevelUpInfos[i];
			if (!to.achieveLevelUpInfoMap.ContainsKey(item.ClassType))
				to.achieveLevelUpInfoMap[item.ClassType] = new List<AchieveLevelUpInfo>();
			to.achieveLevelUpInfoMap[item.ClassType].Add(item);
		}
	}

	/// <summary>
	/// The boss ability row of that name and index, or null when the table has none.
	/// </summary>
	public TowerBossAbilityValue GetTowerAbiltyOption(TowerAbilityName abilityName, int index)
	{
		if (abilityName == TowerAbilityName.None || towerBossAbilityValues == null)
			return null;
		for (int i = 0; i < towerBossAbilityValues.Length; i++)
		{
			if (towerBossAbilityValues[i].AbilityType == abilityName && towerBossAbilityValues[i].Index == index)
				return towerBossAbilityValues[i];
		}
		return null;
	}

	internal static GuardianAttribute GetGuardianAttributeByMonsterID(int monsterID)
	{
		return GetGuardianAttributeByGuardianID(GetGuardianID(monsterID));
	}

	internal static bool IsExistMosnterAttributeByGuardianID(int guardianID)
	{
		return GetMonsterAttributeByGuardianID(guardianID) != null;
	}

	/// <summary>
	/// A boss ability of the under-prison tower; None means the slot has no ability.
	/// </summary>
	public enum TowerAbilityName
	{
		None,
	}

	/// <summary>
	/// One floor of the under-prison tower. ClientID is the floor's key, ServerID the group of
	/// floors open together, StageOrder its number in the group and EndTime its time limit in
	/// seconds.
	/// </summary>
	[Serializable]
	public class TowerInfoAttribute
	{
		public int ClientID;
		public int ServerID;
		public int StageOrder;
		public string StageExplanation;
		public int RecommendLevel;
		public int EndTime;
		public int Reward1_ID;
		public REWARD_TYPE Reward1_Type;
		public int Reward1_Count;
		public int Reward2_ID;
		public REWARD_TYPE Reward2_Type;
		public int Reward2_Count;
		public int Reward3_ID;
		public REWARD_TYPE Reward3_Type;
		public int Reward3_Count;
		public TowerAbilityName BossAbility1_type;
		public int BossAbility1_index;
		public TowerAbilityName BossAbility2_type;
		public int BossAbility2_index;
		public TowerAbilityName BossAbility3_type;
		public int BossAbility3_index;
		public TowerAbilityName BossAbility4_type;
		public int BossAbility4_index;
	}

	[Serializable]
	public class TowerMonsterInfo
	{
		public int monsterID;
		public int index;
		public int spawnIndex;
		public int count;
		public bool isBoss;
		public bool isDontShowIcon;
		public float attackPowerWeight;
		public float hpWeight;
	}

	/// <summary>
	/// The monsters of the floor ClientID.
	/// </summary>
	[Serializable]
	public class TowerMonsterAttribute
	{
		public int ClientID;
		public List<TowerMonsterInfo> AllMonsterInfo = new List<TowerMonsterInfo>();
	}

	/// <summary>
	/// A prop of a floor: the PropAttribute index, its spawn points (0 = empty) and HP weight.
	/// </summary>
	[Serializable]
	public class TowerPropInfo
	{
		public int index;
		public int[] spawnIndex;
		public float hpWeight;
	}

	/// <summary>
	/// The props of the floor ClientID.
	/// </summary>
	[Serializable]
	public class TowerPropAttribute
	{
		public int ClientID;
		public List<TowerPropInfo> AllPropInfo = new List<TowerPropInfo>();
	}

	/// <summary>
	/// Shaped like AwakeningValue: Value1..3 fill the explanation; with ValueType "%" values of 3
	/// or less are ratios.
	/// </summary>
	[Serializable]
	public class TowerBossAbilityValue
	{
		public TowerAbilityName AbilityType;
		public int Index;
		public string AbilityName;
		public string AbilityIcon;
		public string AbilityExplanation;
		public string ValueType;
		public float Value1;
		public float Value2;
		public float Value3;
	}

	[Serializable]
	public class PropAttribute
	{
		public int Index;
		public string PrefabName;
		public float MaxHP;
	}

	/// <summary>
	/// One exceed step of a guardian: the ExceedValue row exceedValueAttributeMap[exceedName][exceedIndex].
	/// </summary>
	[Serializable]
	public class GuardianExceedInfo
	{
		public string exceedName;
		public int exceedIndex;
	}

	/// <summary>
	/// The exceed steps of a guardian, one per exceed level.
	/// </summary>
	[Serializable]
	public class ExceedAttribute
	{
		public int GuardianID;
		public List<GuardianExceedInfo> guardianExceedInfoList = new List<GuardianExceedInfo>();
	}

	[Serializable]
	public class ExceedValue
	{
		public string ExceedName;
		public int Index;
		public string ExceedIcon;
		public string ExceedExplanation;
	}

	/// <summary>
	/// When a story talk plays: on StageNumber at TermsType, the talks StartIndex to EndIndex.
	/// Index is the story step it belongs to.
	/// </summary>
	[Serializable]
	public class StoryTermsAttribute
	{
		public int Index;
		public int StageNumber;
		public TalkProcess.TalkTermsType TermsType;
		public int StartIndex;
		public int EndIndex;
	}

	/// <summary>
	/// One talk screen: its images and up to six lines.
	/// </summary>
	[Serializable]
	public class StoryTalkAttribute
	{
		public int Index;
		public string BigImage;
		public string LeftFaceImage;
		public string RightFaceImage;
		public string TalkString0;
		public string TalkString1;
		public string TalkString2;
		public string TalkString3;
		public string TalkString4;
		public string TalkString5;
	}

	/// <summary>
	/// A story quest: done when ActionType reaches Value1/Value2; PrecededID is the quest before it
	/// in its GroupType.
	/// </summary>
	[Serializable]
	public class QuestStoryInfo
	{
		public int ID;
		public int GroupType;
		public int ActionType;
		public int Value1;
		public int Value2;
		public int PrecededID;
		public int RewardType;
		public int RewardID;
		public int RewardAdditionalInfo;
		public string Name;
		public string Contents;
		public string ContentsImage;
		public string QuestTargetContents;
	}

	/// <summary>
	/// The reward for a hunter of ClassType reaching HunterLevel: Count items, ItemID1..6 with
	/// their counts and types.
	/// </summary>
	[Serializable]
	public class AchieveLevelUpInfo
	{
		public ClassType ClassType;
		public int HunterLevel;
		public int Count;
		public int ItemID1;
		public int ItemID1Count;
		public ITEM_TYPE ItemType1;
		public int ItemID2;
		public int ItemID2Count;
		public ITEM_TYPE ItemType2;
		public int ItemID3;
		public int ItemID3Count;
		public ITEM_TYPE ItemType3;
		public int ItemID4;
		public int ItemID4Count;
		public ITEM_TYPE ItemType4;
		public int ItemID5;
		public int ItemID5Count;
		public ITEM_TYPE ItemType5;
		public int ItemID6;
		public int ItemID6Count;
		public ITEM_TYPE ItemType6;
	}
}
