using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using Server;

public partial class GlobalData : MonoBehaviour {
	public static GlobalData instance;

	public int version = 0;

	public GlobalData.ActionTypeIcon[] actionTypeIconDatas;

	public Dictionary<int, string> actionTypeIconDataMap = new Dictionary<int, string>();
	public GlobalData.AttendEventData[] attendEventDatas;

	public GlobalData.ChangeMoneyAttribute[] changeMoneyAttributes;
	public GlobalData.ChapterMonster[] chapterMonsters;
	public GlobalData.ChapterDescription[] chapterDescriptions;
	public static Dictionary<int, IntIntData> BonusCrystal = new Dictionary<int, IntIntData>();
	public GlobalData.ConfigData[] configDatas;
	public GlobalData.ConfigStringData[] configStringDatas;
	public GlobalData.CostAttribute[] costAttributes;
	public Dictionary<Server.ClassType, PlayerData> playerDataMap = new Dictionary<ClassType, PlayerData>((int)ClassType.LastClassIndex);
	public Dictionary<int, WaveDungeonAttribute> waveDungeonAttributesMap = new Dictionary<int, WaveDungeonAttribute>();
	public Dictionary<int, QuestAttribute> mainQuestAttributeMap = new Dictionary<int, QuestAttribute>();
	public Dictionary<int, GuardianLevelAttribute> guardianLevelAttributesMap = new Dictionary<int, GuardianLevelAttribute>();
	public GlobalData.DefenceCastleAttribute[] defenceCastleAttributes;
	public GlobalData.DungeonAttribute[] dungeonAttributes;
	public GlobalData.DungeonAttribute[] dungeonEliteAttributes;
	public GlobalData.DungeonAttribute[] dungeonHardAttributes;
	public GlobalData.DungeonAttribute[] eventDungeonAttributes;
	public GlobalData.DungeonAttribute[] premiumDungeonAttributes;
	public GlobalData.DwarfAttribute[] dwarfAttributes;
	public GlobalData.EnchantAttribute[] enchantAttributes;
	public GlobalData.GroupItemAttribute[] groupItemEliteAttributes;
	public GlobalData.GroupItemAttribute[] groupItemEpicAttributes;
	public GlobalData.GroupItemAttribute[] groupItemEtcAttributes;
	public GlobalData.GroupItemAttribute[] groupItemHardAttributes;
	public GlobalData.GroupItemAttribute[] groupItemLegendAttributes;
	public GlobalData.GroupItemAttribute[] groupItemNormalAttributes;
	public Dictionary<int, DungeonAttribute> dungeonAttributeMap = new Dictionary<int, DungeonAttribute>();
	public Dictionary<int, MonsterAttribute> monsterAttributeMap = new Dictionary<int,MonsterAttribute>();
	public Dictionary<int, RaidBossAttribute> raidBossAttributeMap = new Dictionary<int, RaidBossAttribute>();
	public Dictionary<string, StageRankAttribute> stageRankAttributeMap = new Dictionary<string, StageRankAttribute>();
	public Dictionary<int, ChapterMonster> chapterMonsterMap = new Dictionary<int, ChapterMonster>();
	public Dictionary<int, NormalItemAttribute> itemAttributesMap = new Dictionary<int, NormalItemAttribute>();
	public Dictionary<int, GemInfoAttribute> gemAttributesMap = new Dictionary<int, GemInfoAttribute>();
	public Dictionary<int, GemSkillAttribute> gemSkillAttributesMap = new Dictionary<int, GemSkillAttribute>();
	public Dictionary<int, GroupItemAttribute> groupItemAttributesMap = new Dictionary<int, GroupItemAttribute>();
	public Dictionary<int, EnchantAttribute> enchantAttributeMap = new Dictionary<int, EnchantAttribute>();
	public Dictionary<int, GuildAttribute> guildAttributeMap = new Dictionary<int, GuildAttribute>();
	public Dictionary<int, ItemUpgradeAttribute> itemUpgradeAttributeMap = new Dictionary<int, ItemUpgradeAttribute>();
	public Dictionary<int, DefenceCastleAttribute> defenceCastleAttributeMap = new Dictionary<int, DefenceCastleAttribute>();
	public Dictionary<int, CostAttribute> costAttributeMap = new Dictionary<int, CostAttribute>();
	public Dictionary<int, LuckyBoxAttribute> luckyBoxAttributesMap = new Dictionary<int, LuckyBoxAttribute>();
	public Dictionary<int, GuardianAttribute> guardianCollectRateAttributeMap = new Dictionary<int, GuardianAttribute>();
	private Dictionary<int, int> monsterIdToGuardianIIdMap = new Dictionary<int, int>();
	public Dictionary<int, int> monsterStarGradeMap = new Dictionary<int, int>();// 몬스터 베이스 아이디로 구성.
	public Dictionary<int, GuardianSkillAttribute> guardianActiveSkillAttributeMap = new Dictionary<int, GuardianSkillAttribute>();
	public Dictionary<int, GuardianSkillAttribute> guardianPassiveSkillAttributeMap = new Dictionary<int, GuardianSkillAttribute>();

	public Dictionary<string, float> configDataMap = new Dictionary<string, float>();
	public Dictionary<string, string> configStringDataMap = new Dictionary<string, string>();
	public Dictionary<string, HelpWord> helpWordMap = new Dictionary<string, HelpWord>();
	public Dictionary<int, InfiniteDungeonRewardAttribute> infiniteDungeonRewardMap = new Dictionary<int, InfiniteDungeonRewardAttribute>();
	public Dictionary<int, MonsterArenaAttribute> monsterArenaMap = new Dictionary<int, MonsterArenaAttribute>();

	public float guardianHitpointRatioInRaid = 1f;

	public Dictionary<int, RuneInfoAttribute> runeInfoAttributeMap = new Dictionary<int, RuneInfoAttribute>();
	public Dictionary<int, RuneStatusAttribute> runeStatueLowAttributeMap = new Dictionary<int, RuneStatusAttribute>();
	public Dictionary<int, RuneStatusAttribute> runeStatueMiddleAttributeMap = new Dictionary<int, RuneStatusAttribute>();
	public Dictionary<int, RuneStatusAttribute> runeStatueHighAttributeMap = new Dictionary<int, RuneStatusAttribute>();

	[HideInInspector]
	public List<bmEventInfo> bmEventInfoList = new List<bmEventInfo>();

	public Dictionary<int, AwakeningAttribute> awakeningAttributeMap = new Dictionary<int, AwakeningAttribute>();
	public Dictionary<AwakeningName, List<AwakeningValue>> awakeningValueAttributeMap = new Dictionary<AwakeningName, List<AwakeningValue>>();

	public Dictionary<int, AwakeningSuperMaterialAttribute> awakeningSuperMaterialAttributesMap = new Dictionary<int, AwakeningSuperMaterialAttribute>();

	public Dictionary<int, AwakeningNotAbleSuperMaterialAttribute> awakeningNotAbleSuperMaterialAttributesMap = new Dictionary<int, AwakeningNotAbleSuperMaterialAttribute>();

	public Dictionary<int, List<WindowDungeonTalkDataInfo>> windowDungeonTalkDataMap = new Dictionary<int, List<WindowDungeonTalkDataInfo>>();

	public Dictionary<int, List<int>> guardianGroupMap = new Dictionary<int, List<int>>();

	public GlobalData.bmEventInfo[] bmEventInfos;
	public GlobalData.GemInfoAttribute[] gemInfoAttributes;
	public GlobalData.GemSkillAttribute[] gemSkillAttributes;
	public GlobalData.AwakeningAttribute[] awakeningAttributes;
	public GlobalData.AwakeningValueAttribute[] awakeningValueAttributes;
	public GlobalData.AwakeningSuperMaterialAttribute[] awakeningSuperMaterialAttributes;
	public GlobalData.AwakeningNotAbleSuperMaterialAttribute[] awakeningNotAbleSuperMaterialAttributes;
	public GlobalData.GuardianAttribute[] normalGuardianCollectRateAttributes;
	public GlobalData.GuardianLevelAttribute[] guardianAttributes;
	public GlobalData.GuardianSkillAttribute[] guardianActiveSkillAttributes;
	public GlobalData.GuardianSkillAttribute[] guardianPassiveSkillAttributes;
	public GlobalData.GuildAttribute[] guildAttributes;
	public GlobalData.GuildWarCardAttribute[] guildWarCardAttributes;
	public GlobalData.HelpWord[] helpWords;
	public GlobalData.InfiniteDungeonRewardAttribute[] infiniteDungeonRewards;

	public GlobalData.InfiniteMatchAttribute[] infiniteMatchAttributes;
	public GlobalData.InfiniteWarPlayCountRewardAttribute[] infiniteWarPlayCountRewards;
	public GlobalData.InfiniteWarPlayCountRewardAttribute[] monsterLeaguePlayCountRewards;
	public GlobalData.ItemUpgradeAttribute[] itemUpgradeAttributes;
	public GlobalData.LoadingImage[] loadingImages;
	public GlobalData.LuckyBoxAttribute[] luckyBoxAttributes;
	public GlobalData.MonsterArenaAttribute[] monsterArenaAttributes;
	public GlobalData.MonsterAttribute[] monsterAttributes;
	public GlobalData.MonsterGradePassiveAttribute[] monsterGradePassiveAttributes;

	public GlobalData.NormalItemAttribute[] accessoryAttributes;
	public GlobalData.NormalItemAttribute[] consumeAttributes;
	public GlobalData.NormalItemAttribute[] consumeDropAttributes;
	public GlobalData.NormalItemAttribute[] dressAttributes;
	public GlobalData.NormalItemAttribute[] etcDropAttributes;
	public GlobalData.NormalItemAttribute[] SoulStoneAttributes;

	public GlobalData.NormalItemAttribute[] weaponAttributes;

	public GlobalData.PlayerData[] playerData;
	public GlobalData.QuestAttribute[] dailyQuestAttribute;

	public GlobalData.QuestAttribute[] mainQuestAttribute;

	public GlobalData.RaidBossAttribute[] raidBossAttributes;
	public GlobalData.RuneInfoAttribute[] runeInfoAttributes;
	public GlobalData.RuneStatusAttribute[] runeStatusHighAttributes; // 높은 등급의 룬 강화 수치
	public GlobalData.RuneStatusAttribute[] runeStatusLowAttributes; // 낮은 등급의 룬 강화 수치
	public GlobalData.RuneStatusAttribute[] runeStatusMiddleAttributes; // 중간 등급의 룬 강화 수치
	public GlobalData.StageRankAttribute[] stageRankAttributes;

	public string[] badWords;
	public string[] tipStrings;

	public GlobalData.TutorialAttribute[] addTutorialAttributes;

	public GlobalData.TutorialAttribute[] tutorialAttributes;

	public GlobalData.WaveDungeonAttribute[] waveDungeonAttributes;
	public GlobalData.WindowDungeonTalkData[] windowDungeonTalkData; // windowDungeon에서만 사용

	public GlobalData.LevelScaling[] levelScalings;


	void Awake () {
		if ( GHGlobal.ShowDebugLog)
		{
			Debug.Log ("Awake::Glolbaldata");	
		}

		if ( instance == null ) {
			TG.DontDestroyOnLoad(gameObject);
			instance = this;
		} else {
			GameObject.Destroy (gameObject);
			return;
		}

		InitVariable (this , this);
	}

	public static void InitVariable(GlobalData to, GlobalData from)
	{
		InitTowerAndStoryMaps(to, from);
		BonusCrystal.Clear();
		float iOSRate = from.changeMoneyAttributes[0].Crystal / (float)from.changeMoneyAttributes[0].IosCrystalDollar;
		float AndroidRate = ((float)from.changeMoneyAttributes[0].Crystal) / from.changeMoneyAttributes[0].AndroidCrystalWon;
		to.changeMoneyAttributes = from.changeMoneyAttributes;
		for (int i = 0; i < from.changeMoneyAttributes.Length; i++)
		{
			int iosCrystal = (int)(from.changeMoneyAttributes[i].IosCrystalDollar * iOSRate);
			int iosExtra = from.changeMoneyAttributes[i].Crystal - iosCrystal;
			int androidCrystal = (int)(from.changeMoneyAttributes[i].AndroidCrystalWon * AndroidRate);
			int androidExtra = from.changeMoneyAttributes[i].Crystal - androidCrystal;
			BonusCrystal.Add(i, new IntIntData(iosExtra, androidExtra));
		}
		to.playerDataMap.Clear();
		to.playerData = from.playerData;
		for(int i = 0 ; i < from.playerData.Length ; i++) {
			PlayerData playerData = from.playerData[i];
			to.playerDataMap[playerData.classType] = playerData;

			foreach(PlayerAttribute playerAttribute in playerData.playerAttribute) {
				playerData.playerAttributeMap[playerAttribute.Lv] = playerAttribute;
			}


			{
				Dictionary<int, List<PlayerSkillAttribute>> map = new Dictionary<int, List<PlayerSkillAttribute>>(20);
				foreach (PlayerSkillAttribute playerSkillAttribute in playerData.playerSkillAttributes)
				{
					if (!map.ContainsKey(playerSkillAttribute.Id))
					{
						map[playerSkillAttribute.Id] = new List<PlayerSkillAttribute>(); // 같은 id의 레벨을 묶어서 관리하는 용.
						map[playerSkillAttribute.Id].Add(playerSkillAttribute);
					}
					else
					{
						map[playerSkillAttribute.Id].Add(playerSkillAttribute);
					}
				}
				foreach(KeyValuePair<int, List<PlayerSkillAttribute>> pair in map)
				{
					playerData.playerSkillAttributeMap[pair.Key] = pair.Value.ToArray();
				}
			}
		}
		to.waveDungeonAttributesMap.Clear();
		to.waveDungeonAttributes = from.waveDungeonAttributes;
		for (int i = 0; i < from.waveDungeonAttributes.Length; i++)
		{
			WaveDungeonAttribute waveDungeonAttribute = from.waveDungeonAttributes[i];
			to.waveDungeonAttributesMap[waveDungeonAttribute.ID] = waveDungeonAttribute;
		}

		to.luckyBoxAttributesMap.Clear ();
		to.luckyBoxAttributes = from.luckyBoxAttributes;
		for(int i = 0 ; i < from.luckyBoxAttributes.Length ; i++) {
			LuckyBoxAttribute item = from.luckyBoxAttributes[i];
			to.luckyBoxAttributesMap[item.Index] = item;
		}

		to.configDataMap.Clear ();
		to.configDatas = from.configDatas;
		for(int i = 0 ; i < from.configDatas.Length ; i++) {
			ConfigData item = from.configDatas[i];
			to.configDataMap[item.Key] = item.Value;
		}

		to.configStringDataMap.Clear();
		to.configStringDatas = from.configStringDatas;
		for (int i = 0; i < from.configStringDatas.Length; i++)
		{
			ConfigStringData item = from.configStringDatas[i];
			to.configStringDataMap[item.Key] = item.Value;
		}

		to.helpWordMap.Clear ();
		to.helpWords = from.helpWords;
		for (int i = 0; i < from.helpWords.Length; i++)
		{
			HelpWord item = from.helpWords[i];
			to.helpWordMap[item.keyword] = item;
		}

		to.mainQuestAttributeMap.Clear();
		to.mainQuestAttribute = from.mainQuestAttribute;
		for (int i = 0; i < from.mainQuestAttribute.Length; i++)
		{
			QuestAttribute item = from.mainQuestAttribute[i];
			to.mainQuestAttributeMap[item.QuestID] = item;
		}


		to.actionTypeIconDataMap.Clear();
		to.actionTypeIconDatas = from.actionTypeIconDatas;
		for (int i = 0; i < from.actionTypeIconDatas.Length; i++)
		{
			GlobalData.ActionTypeIcon item = from.actionTypeIconDatas[i];
			to.actionTypeIconDataMap[item.ID] = item.IconIndex;
		}

		to.guardianLevelAttributesMap.Clear();
		to.guardianAttributes = from.guardianAttributes;
		for(int i = 0 ; i < from.guardianAttributes.Length ; i++) {
			GuardianLevelAttribute item = from.guardianAttributes[i];

			to.guardianLevelAttributesMap[item.LV] = item;
		}

		to.groupItemAttributesMap.Clear ();
		to.groupItemNormalAttributes = from.groupItemNormalAttributes;
		for(int i = 0 ; i < from.groupItemNormalAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemNormalAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}

		to.groupItemHardAttributes = from.groupItemHardAttributes;
		for(int i = 0 ; i < from.groupItemHardAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemHardAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}
		to.groupItemEliteAttributes = from.groupItemEliteAttributes;
		for(int i = 0 ; i < from.groupItemEliteAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemEliteAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}
		to.groupItemEpicAttributes = from.groupItemEpicAttributes;
		for(int i = 0 ; i < from.groupItemEpicAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemEpicAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}
		to.groupItemLegendAttributes = from.groupItemLegendAttributes;
		for(int i = 0 ; i < from.groupItemLegendAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemLegendAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}

		to.groupItemEtcAttributes = from.groupItemEtcAttributes;
		for(int i = 0 ; i < from.groupItemEtcAttributes.Length ; i++) {
			GroupItemAttribute item = from.groupItemEtcAttributes[i];
			to.groupItemAttributesMap[item.GroupItemID] = item;
		}

		#region // LoadItemInfo
		to.itemAttributesMap.Clear ();
		to.weaponAttributes = from.weaponAttributes;
		for(int i = 0 ; i < from.weaponAttributes.Length ; i++) {
			NormalItemAttribute item = from.weaponAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.dressAttributes = from.dressAttributes;
		for(int i = 0 ; i < from.dressAttributes.Length ; i++) {
			NormalItemAttribute item = from.dressAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.accessoryAttributes = from.accessoryAttributes;
		for(int i = 0 ; i < from.accessoryAttributes.Length ; i++) {
			NormalItemAttribute item = from.accessoryAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.consumeAttributes = from.consumeAttributes;
		for(int i = 0 ; i < from.consumeAttributes.Length ; i++) {
			NormalItemAttribute item = from.consumeAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.consumeDropAttributes = from.consumeDropAttributes;
		for(int i = 0 ; i < from.consumeDropAttributes.Length ; i++) {
			NormalItemAttribute item = from.consumeDropAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.etcDropAttributes = from.etcDropAttributes;
		for(int i = 0 ; i < from.etcDropAttributes.Length ; i++) {
			NormalItemAttribute item = from.etcDropAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}
		to.SoulStoneAttributes = from.SoulStoneAttributes;
		for (int i = 0; i < from.SoulStoneAttributes.Length; i++)
		{
			NormalItemAttribute item = from.SoulStoneAttributes[i];
			to.itemAttributesMap[item.Id] = item;
		}


		#endregion // LoadItemInfo

		to.gemInfoAttributes = from.gemInfoAttributes;
		for (int i = 0; i < from.gemInfoAttributes.Length; i++)
		{
			GemInfoAttribute item = from.gemInfoAttributes[i];
			to.gemAttributesMap[item.ID] = item;
		}

		#region // LoadGemSkillInfo

		to.gemSkillAttributes = from.gemSkillAttributes;
		for (int i = 0; i < from.gemSkillAttributes.Length; i++)
		{
			GemSkillAttribute item = from.gemSkillAttributes[i];
			to.gemSkillAttributesMap[item.SkillType] = item;
		}

		#endregion // LoadGemSkillInfo

		to.dungeonAttributeMap.Clear ();
		to.dungeonAttributes = from.dungeonAttributes;
		for(int i = 0 ; i < from.dungeonAttributes.Length ; i++) {
			DungeonAttribute item = from.dungeonAttributes[i];
			to.dungeonAttributeMap[item.Id] = item;
		}
		to.dungeonHardAttributes = from.dungeonHardAttributes;
		for(int i = 0 ; i < from.dungeonHardAttributes.Length ; i++) {
			DungeonAttribute item = from.dungeonHardAttributes[i];
			to.dungeonAttributeMap[item.Id] = item;
		}
		to.dungeonEliteAttributes = from.dungeonEliteAttributes;
		for(int i = 0 ; i < from.dungeonEliteAttributes.Length ; i++) {
			DungeonAttribute item = from.dungeonEliteAttributes[i];
			to.dungeonAttributeMap[item.Id] = item;
		}
		to.premiumDungeonAttributes = from.premiumDungeonAttributes;
		for(int i = 0 ; i < from.premiumDungeonAttributes.Length ; i++) {
			DungeonAttribute item = from.premiumDungeonAttributes[i];
			to.dungeonAttributeMap[item.Id] = item;
		}

		to.eventDungeonAttributes = from.eventDungeonAttributes;
		for(int i = 0 ; i < from.eventDungeonAttributes.Length ; i++) {
			DungeonAttribute item = from.eventDungeonAttributes[i];
			to.dungeonAttributeMap[item.Id] = item;
		}


		to.stageRankAttributeMap.Clear();
		to.stageRankAttributes = from.stageRankAttributes;
		for(int i = 0 ; i < from.stageRankAttributes.Length ; i++) {
			StageRankAttribute item = from.stageRankAttributes[i];
			to.stageRankAttributeMap[item.dungeonRank] = item;
		}


		to.chapterMonsterMap.Clear();
		to.chapterMonsters = from.chapterMonsters;
		for(int i = 0 ; i < from.chapterMonsters.Length ; i++) {
			ChapterMonster item = from.chapterMonsters[i];
			to.chapterMonsterMap[item.MonsterID] = item;
		}

		to.monsterAttributeMap.Clear ();
		to.monsterAttributes = from.monsterAttributes;
		Dictionary<int, List<int>> tempEvolutionBaseGuardianIDMap = new Dictionary<int, List<int>>();
		for (int i = 0; i < from.monsterAttributes.Length; i++)
		{
			MonsterAttribute item = from.monsterAttributes[i];
			to.monsterAttributeMap[item.Id] = item;

			if (item.EvolutionBaseGuardianID != 0)
			{
				if (!tempEvolutionBaseGuardianIDMap.ContainsKey(item.EvolutionBaseGuardianID))
				{
					tempEvolutionBaseGuardianIDMap[item.EvolutionBaseGuardianID] = new List<int>();
				}
				tempEvolutionBaseGuardianIDMap[item.EvolutionBaseGuardianID].Add(item.Id);
			}
		}
		#region // Rune
		to.runeInfoAttributeMap.Clear();
		to.runeInfoAttributes = from.runeInfoAttributes;
		for(int i = 0 ; i < from.runeInfoAttributes.Length ; i++) {
			RuneInfoAttribute item = from.runeInfoAttributes[i];
			to.runeInfoAttributeMap[item.ID] = item;
		}

		to.runeStatueLowAttributeMap.Clear();
		to.runeStatusLowAttributes = from.runeStatusLowAttributes;
		for(int i = 0 ; i < from.runeStatusLowAttributes.Length ; i++) {
			RuneStatusAttribute item = from.runeStatusLowAttributes[i];
			to.runeStatueLowAttributeMap[item.Lv] = item;
		}
		to.runeStatueMiddleAttributeMap.Clear();
		to.runeStatusMiddleAttributes = from.runeStatusMiddleAttributes;
		for(int i = 0 ; i < from.runeStatusMiddleAttributes.Length ; i++) {
			RuneStatusAttribute item = from.runeStatusMiddleAttributes[i];
			to.runeStatueMiddleAttributeMap[item.Lv] = item;
		}
		to.runeStatueHighAttributeMap.Clear();
		to.runeStatusHighAttributes = from.runeStatusHighAttributes;
		for(int i = 0 ; i < from.runeStatusHighAttributes.Length ; i++) {
			RuneStatusAttribute item = from.runeStatusHighAttributes[i];
			to.runeStatueHighAttributeMap[item.Lv] = item;
		}
		#endregion // Rune

		// 각성관련
		to.awakeningAttributeMap.Clear();
		to.awakeningAttributes = from.awakeningAttributes;
		for(int i = 0 ; i < from.awakeningAttributes.Length ; i++) {
			AwakeningAttribute item = from.awakeningAttributes[i];
			to.awakeningAttributeMap[item.GuardianID] = item;
		}


		to.awakeningValueAttributeMap.Clear();
		to.awakeningValueAttributes = from.awakeningValueAttributes;
		for(int i = 0 ; i < from.awakeningValueAttributes.Length ; i++) {
			AwakeningValueAttribute item = from.awakeningValueAttributes[i];

			AwakeningValue newItem = new AwakeningValue();
			newItem.ValueType = item.ValueType;
			newItem.Index = item.Index;
			newItem.Value1 = item.AwakeValue1;
			newItem.Value2 = item.AwakeValue2;
			newItem.Value3 = item.AwakeValue3;
			newItem.StringValue = item.AwakeStringValue;
			newItem.AwakeIcon = item.AwakeIcon;
			newItem.AwakeName = item.AwakeName;
			newItem.AwakeExplanation = item.AwakeExplanation;

			if (!to.awakeningValueAttributeMap.ContainsKey(item.AwakeType))
			{
				to.awakeningValueAttributeMap[item.AwakeType] = new List<AwakeningValue>();
			}
			to.awakeningValueAttributeMap[item.AwakeType].Add(newItem);

		}


		to.awakeningSuperMaterialAttributesMap.Clear();
		to.awakeningSuperMaterialAttributes = from.awakeningSuperMaterialAttributes;
		for (int i = 0; i < from.awakeningSuperMaterialAttributes.Length; i++)
		{
			AwakeningSuperMaterialAttribute item = from.awakeningSuperMaterialAttributes[i];
			to.awakeningSuperMaterialAttributesMap[item.MaterialID] = item;
		}

		to.awakeningNotAbleSuperMaterialAttributesMap.Clear();
		to.awakeningNotAbleSuperMaterialAttributes = from.awakeningNotAbleSuperMaterialAttributes;
		for (int i = 0; i < from.awakeningNotAbleSuperMaterialAttributes.Length; i++)
		{
			AwakeningNotAbleSuperMaterialAttribute item = from.awakeningNotAbleSuperMaterialAttributes[i];
			to.awakeningNotAbleSuperMaterialAttributesMap[item.GuardianID] = item;
		}

		to.raidBossAttributeMap.Clear();
		to.raidBossAttributes = from.raidBossAttributes;
		for(int i = 0 ; i < from.raidBossAttributes.Length ; i++) {
			RaidBossAttribute item = from.raidBossAttributes[i];
			to.raidBossAttributeMap[item.Id] = item;
		}

		to.enchantAttributeMap.Clear();
		to.enchantAttributes = from.enchantAttributes;
		for(int i = 0 ; i < from.enchantAttributes.Length ; i++) {
			EnchantAttribute item = from.enchantAttributes[i];
			to.enchantAttributeMap[item.Upgrade] = item;
		}

		to.guildAttributeMap.Clear();
		to.guildAttributes = from.guildAttributes;
		for(int i = 0 ; i < from.guildAttributes.Length ; i++) {
			GuildAttribute item = from.guildAttributes[i];
			to.guildAttributeMap[item.Level] = item;
		}

		to.itemUpgradeAttributeMap.Clear();
		to.itemUpgradeAttributes = from.itemUpgradeAttributes;
		for (int i = 0; i < from.itemUpgradeAttributes.Length; i++)
		{
			ItemUpgradeAttribute item = from.itemUpgradeAttributes[i];
			to.itemUpgradeAttributeMap[item.Level] = item;
		}

		to.defenceCastleAttributeMap.Clear();
		to.defenceCastleAttributes = from.defenceCastleAttributes;
		for(int i = 0 ; i < from.defenceCastleAttributes.Length ; i++) {
			DefenceCastleAttribute item = from.defenceCastleAttributes[i];

			if ( DefenceCastleAttribute.MaxGrade < item.BuildStep)
				DefenceCastleAttribute.MaxGrade = item.BuildStep;

			to.defenceCastleAttributeMap[item.BuildStep] = item;
		}

		to.costAttributeMap.Clear();
		to.costAttributes = from.costAttributes;
		for(int i = 0 ; i < from.costAttributes.Length ; i++) {
			to.costAttributeMap[from.costAttributes[i].LV] = from.costAttributes[i];
		}

		to.windowDungeonTalkDataMap.Clear();
		to.windowDungeonTalkData = from.windowDungeonTalkData;
		for(int i = 0 ; i < from.windowDungeonTalkData.Length ; i++) {
			to.windowDungeonTalkDataMap[from.windowDungeonTalkData[i].TalkID] = from.windowDungeonTalkData[i].TalkData;
		}

		to.guardianCollectRateAttributeMap.Clear();
		to.normalGuardianCollectRateAttributes = from.normalGuardianCollectRateAttributes;
		for(int i = 0 ; i < from.normalGuardianCollectRateAttributes.Length ; i++) {
			GuardianAttribute normalGuardianCollecteRateAttribute = from.normalGuardianCollectRateAttributes[i];
			to.guardianCollectRateAttributeMap[normalGuardianCollecteRateAttribute.ID] = normalGuardianCollecteRateAttribute;
			to.monsterIdToGuardianIIdMap[normalGuardianCollecteRateAttribute.GuardianBaseID] = normalGuardianCollecteRateAttribute.ID;
			if (!to.monsterStarGradeMap.ContainsKey(normalGuardianCollecteRateAttribute.GuardianBaseID))
			{
				to.monsterStarGradeMap[normalGuardianCollecteRateAttribute.GuardianBaseID] = normalGuardianCollecteRateAttribute.StarGrade;
			}
		}

		to.guardianGroupMap.Clear();
		{
			List<List<int>> m_guardisList = new List<List<int>>();
			for (int i = 0; i < from.monsterAttributes.Length; i++)
			{
				MonsterAttribute item = from.monsterAttributes[i];

				// 진화체가 아닌 아이들에 대해서 
				if (item.EvolutionBaseGuardianID == 0)
				{
					List<int> ids = new List<int>();
					int baseGuardianID = GetGuardianID(item.Id, to); // item.Id는 monsterID, 그것을 guardianID로 바꾸면 곧 base가 된다
					ids.Add(baseGuardianID);
					GetChildGuardianID(tempEvolutionBaseGuardianIDMap, item.Id, ids);  // 해당 ID를 받아오면서 자식 아이들 ID를 다 긁어온다.
					m_guardisList.Add(ids);
				}
			}

			for (int i = 0; i < m_guardisList.Count; i++) {
				List<int> kvalue = m_guardisList[i];
				for (int j = 0; j < kvalue.Count; j++)
				{
					to.guardianGroupMap[kvalue[j]] = kvalue;
				}
			}

			if ( GHGlobal.ShowDebugLog )
			{
				StringBuilder log = new StringBuilder();
				StringBuilder maxLog = new StringBuilder();
				for (int i = 0; i < to.normalGuardianCollectRateAttributes.Length; i++)
				{
					GuardianAttribute att = to.normalGuardianCollectRateAttributes[i];
					log.AppendFormat("Base : {1}.{0}, child : ", to.monsterAttributeMap[att.GuardianBaseID].Name , att.StarGrade); 
					if (!to.guardianGroupMap.ContainsKey(att.ID))
					{
						Debug.LogError("to.guardianGroupMap.ContainsKey==false " + att.ID);
					}
					else
					{
						List<int> guards = to.guardianGroupMap[att.ID];
						int maxGrage = 0;
						for (int j = 0; j < guards.Count; j++)
						{
							GuardianAttribute childAtt = to.guardianCollectRateAttributeMap[guards[j]];
							log.AppendFormat("{1}.{0}, ", to.monsterAttributeMap[childAtt.GuardianBaseID].Name , childAtt.StarGrade);
							if (maxGrage < childAtt.MaxGrade)
							{
								maxGrage = childAtt.MaxGrade;
							}
						}
						if (att.MaxGrade != maxGrage)
						{
							maxLog.AppendFormat("맥스 그레이드 틀림 : {0}, 적힌거:{1}, 실제:{2}\n", to.monsterAttributeMap[att.GuardianBaseID].Name, att.MaxGrade, maxGrage);
						}
						log.AppendFormat("\n");
					}
				}
				Debug.Log(log.ToString());
				if (maxLog.Length > 0)
				{
					Debug.LogWarning(maxLog.ToString());
				}
			}

			// Guardian 목록에 해당 monster의 attribute가 없을 때 삭제
			List<int> isDeleteGuardianIds = new List<int>();
			foreach (GuardianAttribute item in to.guardianCollectRateAttributeMap.Values) {
				if (!to.monsterAttributeMap.ContainsKey (item.GuardianBaseID)) {
					Debug.LogError (string.Format ("가디언 ID수정해주세요. 가디언 BaseID가 없는 몬스터 아이디 입니다. MonsterID {0}, guardianID {1}", item.GuardianBaseID, item.ID));
					isDeleteGuardianIds.Add (item.ID);
				}
			}
			foreach(int delKey in isDeleteGuardianIds) {
				to.guardianCollectRateAttributeMap.Remove (delKey);
			}
			#region // ActiveSkill && PassiveSkill
			to.guardianActiveSkillAttributeMap.Clear();
			to.guardianActiveSkillAttributes = from.guardianActiveSkillAttributes;
			for (int i = 0; i < from.guardianActiveSkillAttributes.Length; i++)
			{
				GuardianSkillAttribute guardianSkillAttribute = from.guardianActiveSkillAttributes[i];
				to.guardianActiveSkillAttributeMap[guardianSkillAttribute.ID] = guardianSkillAttribute;
			}

			to.guardianPassiveSkillAttributeMap.Clear();
			to.guardianPassiveSkillAttributes = from.guardianPassiveSkillAttributes;
			for (int i = 0; i < from.guardianPassiveSkillAttributes.Length; i++)
			{
				GuardianSkillAttribute guardianSkillAttribute = from.guardianPassiveSkillAttributes[i];
				to.guardianPassiveSkillAttributeMap[guardianSkillAttribute.ID] = guardianSkillAttribute;
			}
			#endregion // ActiveSkill && PassiveSkill
			#region // BossMode
			to.infiniteDungeonRewardMap.Clear();
			to.infiniteDungeonRewards = from.infiniteDungeonRewards;
			for (int i = 0; i < from.infiniteDungeonRewards.Length; i++)
			{
				InfiniteDungeonRewardAttribute infiniteDungeonRewardAttribute = from.infiniteDungeonRewards[i];
				to.infiniteDungeonRewardMap[infiniteDungeonRewardAttribute.TopPercent] = infiniteDungeonRewardAttribute;
			}
			#endregion // BossMode

			to.monsterArenaMap.Clear();
			to.monsterArenaAttributes = from.monsterArenaAttributes;
			for (int i = 0; i < from.monsterArenaAttributes.Length; i++)
			{
				MonsterArenaAttribute monsterArenaAttribute = from.monsterArenaAttributes[i];
				to.monsterArenaMap[monsterArenaAttribute.Index] = monsterArenaAttribute;
			}

			if (GHGlobal.instance && GHGlobal.instance.guardianInfoMap != null)
				GHGlobal.instance.guardianInfoMap.RefreshGuardianInfo();

			// 이벤트 정보
			to.bmEventInfoList.Clear();
			to.bmEventInfos = from.bmEventInfos;
			for (int i = 0; i < from.bmEventInfos.Length; i++)
			{
				bmEventInfo item = from.bmEventInfos[i];
				to.bmEventInfoList.Add(item);
			}
		}
	}

	static void GetChildGuardianID(Dictionary<int, List<int>> baseGuardianIDMap, int monsterID, List<int> evolutionBaseGuardianIDList)
	{
		int guardianid = GetGuardianID(monsterID);

		if (baseGuardianIDMap.ContainsKey(guardianid))
		{
			List<int> childMonsterIDList = baseGuardianIDMap[guardianid];
			for (int i = 0; i < childMonsterIDList.Count; i++)
			{
				int childGuardianID = GetGuardianID(childMonsterIDList[i]);

				evolutionBaseGuardianIDList.Add(childGuardianID);
				GetChildGuardianID(baseGuardianIDMap, childMonsterIDList[i], evolutionBaseGuardianIDList);
			}
		}
	}

	public NormalItemAttribute GetItemAttribute(int itemID)
	{
		if (!itemAttributesMap.ContainsKey(itemID)) { TG.LogCallStack(2, string.Format("itemID {0} is InvalidID, {1}", itemID, itemAttributesMap.Count)); return null; }
		return itemAttributesMap[itemID];
	}

	public GemInfoAttribute GetGemAttribute(int itemID)
	{
		if (!gemAttributesMap.ContainsKey(itemID)) { TG.LogCallStack(2, string.Format("itemID {0} is InvalidID, {1}", itemID, gemAttributesMap.Count)); return null; }
		return gemAttributesMap[itemID];
	}

	public static int GetGuardianID(int monsterID,GlobalData _instance = null)
	{
		if ( instance == null && _instance != null )
			instance = _instance;
		if (instance == null)
			return 0;
		return instance.m_GetGuardianID(monsterID);
	}

	public int m_GetGuardianID(int monsterID)
	{
		if ( !monsterIdToGuardianIIdMap.ContainsKey(monsterID) )
		{
			return 0;
		}
		
		return monsterIdToGuardianIIdMap[monsterID];
	}

	public static void Calculate(OptionOperator optionOperator, ref float sumValue, ref float muliplyValue, float value2)
	{
		switch(optionOperator)
		{
		case OptionOperator.None:
			break;
		case OptionOperator.Multiply:
			muliplyValue *= value2;
			break;
		case OptionOperator.Plus:
			sumValue += value2;
			break;
		case OptionOperator.Minus:
			sumValue -= value2;
			break;
		}
	}

	public static void RestoreCalculatValue(OptionOperator optionOperator, ref float value1, ref float value2)
	{
		switch(optionOperator)
		{
		case OptionOperator.None:
			break;
		case OptionOperator.Multiply:
			value1 /= value2;
			break;
		case OptionOperator.Plus:
			value1 -= value2;
			break;
		case OptionOperator.Minus:
			value1 += value2;
			break;
		}
	}

	public static string ConvertMonsterClass( MonsterGradeType monsterGradeType )
	{
		switch (monsterGradeType)
		{
			case MonsterGradeType.Boss:
				return "보스(사용하지 않는 타입)";
			case MonsterGradeType.Elite:
				return "엘리트";
			case MonsterGradeType.MiddleBoss:
				return "중간보스";
			default:
				return "일반";
		}
	}

	internal static MonsterAttribute GetMonsterAttributeByGuardianID(int guardianID)
	{
		if (guardianID == 0)
			return null;
		if ( instance == null )
			return null;
		GuardianAttribute attr = GetGuardianAttributeByGuardianID(guardianID);
		if (attr == null)
			return null;
		
		int monsterID = attr.GuardianBaseID;
		if (!instance.monsterAttributeMap.ContainsKey(monsterID))
			return null;
		return instance.monsterAttributeMap[monsterID];
	}

	internal static GuardianAttribute GetGuardianAttributeByGuardianID(int guardianID)
	{
		if (instance == null)
		{
			Debug.LogError("GlobalData.instance == null");
			return null;
		}
		return instance.GetGuardianAttributeByGuardianID_m(guardianID);
	}

	GuardianAttribute GetGuardianAttributeByGuardianID_m(int guardianID)
	{
		if (guardianID == 0)
			return null;
		if (guardianCollectRateAttributeMap == null)
			return null;

		if (!guardianCollectRateAttributeMap.ContainsKey(guardianID))
		{
			return null;
		}
		return guardianCollectRateAttributeMap[guardianID];
	}

	internal static RuneInfoAttribute GetRuneInfoAttributeByRuneID_m(int _runeID)
	{
		if (_runeID == 0)
			return null;
		if (instance.runeInfoAttributeMap == null)
		{
			Debug.LogError("GlobalData.instance.runeInfoAttributeMap == null");
			return null;
		}

		if (!instance.runeInfoAttributeMap.ContainsKey(_runeID))
		{
			if ( GHGlobal.ShowDebugLog)
				Debug.LogError(string.Format("GlobalData.instance.runeInfoAttributeMap.ContainsKey(guardianID) == false : {0}", _runeID));
			return null;
		}
		return instance.runeInfoAttributeMap[_runeID];
	}

	internal static RuneStatusAttribute GetRuneStatueAttributeByLv_m(int _Lv, int _Grade)
	{
		if (_Lv == 0)
			return null;

		Dictionary<int, RuneStatusAttribute> temp = new Dictionary<int, RuneStatusAttribute>();
		switch (_Grade)
		{
		case 1:
			temp = instance.runeStatueLowAttributeMap;
			break;
		case 2:
			temp = instance.runeStatueMiddleAttributeMap;
			break;
		case 3:
			temp = instance.runeStatueHighAttributeMap;
			break;
		}


		if (temp == null)
		{
			return null;
		}

		if (!temp.ContainsKey(_Lv))
		{
			return null;
		}
		return temp[_Lv];
	}


	public bmEventInfo GetBmEventInfo(int attendTableID)
	{
		return  bmEventInfoList.Find(x => x.NAttendTableClient == attendTableID);
	}
	
	public AwakeningAttribute GetAwakeningAttribute(int _guardianID)
	{
		if (!awakeningAttributeMap.ContainsKey(_guardianID))
		{
			return null;
		}
		return awakeningAttributeMap[_guardianID];
	}

    [System.Serializable]
    public class PlayerData
    {
        public ClassType classType;
        public PlayerAttribute[] playerAttribute;
        public PlayerSkillAttribute[] playerSkillAttributes;

        public Dictionary<int, PlayerAttribute> playerAttributeMap = new Dictionary<int, PlayerAttribute>();
        public Dictionary<int, PlayerSkillAttribute[]> playerSkillAttributeMap = new Dictionary<int, PlayerSkillAttribute[]>();
    }
    [System.Serializable]
    public class PlayerAttribute
    {
        [SerializeField]
        private int classID;
        [SerializeField]
        private string prefabName;
        [SerializeField]
        private int lv;
        [SerializeField]
        private float hpMax;
        [SerializeField]
        private float hpRegen;
        [SerializeField]
        private float spMax;
        [SerializeField]
        private float spRegen;
        [SerializeField]
        private float attackDamage;
        [SerializeField]
        private float defense;
        [SerializeField]
        private float critical;
        [SerializeField]
        private float dodge;
        [SerializeField]
        private float moveSpeed;
        [SerializeField]
        private int nextExp;


        public PlayerAttribute(int classID, string prefabName,int lv, float hpMax, float hpRegen, float spMax, float spRegen, float attackDamage, float defense, float critical, float dodge, float moveSpeed, int nextExp)
        {
            this.classID = classID;
            this.prefabName = prefabName.Trim(new char[] { ' ', '?' });  // 값 사이에 ' '이 붙어있는 문제 수정
            this.lv = lv;
            this.hpMax = hpMax;
            this.hpRegen = hpRegen;
            this.spMax = spMax;
            this.spRegen = spRegen;
            this.attackDamage = attackDamage;
            this.defense = defense;
            this.critical = critical;
            this.dodge = dodge;
            this.moveSpeed = moveSpeed;
            this.nextExp = nextExp;
        }

        public int ClassID
        {
            get
            {
                return classID;
            }
        }

        public string PrefabName
        {
            get
            {
                return prefabName;
            }
        }

        public int Lv
        {
            get
            {
                return lv;
            }
        }

        public float HpMax
        {
            get
            {
                return hpMax;
            }
        }

        public float HpRegen
        {
            get
            {
                return hpRegen;
            }
        }

        public float SpMax
        {
            get
            {
                return spMax;
            }
        }

        public float SpRegen
        {
            get
            {
                return spRegen;
            }
        }

        public float AttackDamage
        {
            get
            {
                return attackDamage * 10;
            }
        }

        public float Defense
        {
            get
            {
                return defense * 50;
            }
        }

        public float Critical
        {
            get
            {
                return critical;
            }
        }

        public float Dodge
        {
            get
            {
                return dodge;
            }
        }

        public float MoveSpeed
        {
            get
            {
                return moveSpeed;
            }
        }

        public int NextExp
        {
            get
            {
                return nextExp;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}::LV:{1}, hpMax:{2}, hpRegen:{3}, spMax:{4}, attackDamage:{5}, defense:{7}, critical:{9}, dodge:{10}, prefabName{11}", classID, lv, hpMax, hpRegen, spMax, attackDamage, attackDamage, defense, defense, critical, dodge, prefabName);
        }

  
    }
    [System.Serializable]
    public class PlayerSkillAttribute
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int skillType;
        [SerializeField]
        private string name;
        [SerializeField]
        private int useClass;
        [SerializeField]
        private float damageRatio;
        [SerializeField]
        private int attackDamageMount;

        [SerializeField]
        private int skillFixedDamage;

        [SerializeField]
        private int defenseMount;
        [SerializeField]
        private float criticalMount;
        [SerializeField]
        private int hPMaxMount;
        [SerializeField]
        private int sPMaxMount;
        [SerializeField]
        private int fixedDamageMount;
        [SerializeField]
        private float backAttackDamageWeight;
        [SerializeField]
        private float counterAttackDamageWeight;
        [SerializeField]
        private float airAttackDamageWeight;
        [SerializeField]
        private float criticalAttackDamageWeight;
        [SerializeField]
        private float useSp;
        [SerializeField]
        private float takeSp;
        [SerializeField]
        private float coolTime;
        [SerializeField]
        private string iconIndex;
        [SerializeField]
        private int optionType;
        [SerializeField]
        private int operatorType;
        [SerializeField]
        private float value;
        [SerializeField]
        private float continueTime;
        [SerializeField]
        private string info;
        [SerializeField]
        private int questionType;
        [SerializeField]
        private int studyLv;
        [SerializeField]
        private int studyStep;
        [SerializeField]
        private int consumeGold;

        public Player player;

        public PlayerSkillAttribute()
        {
            
        }
        public PlayerSkillAttribute(int id, int skillType, string name, int useClass, float damageRatio, int attackDamageMount,int skillFixedDamage, int defenseMount, float criticalMount, int hPMaxMount, int sPMaxMount, int fixedDamageMount, float backAttackDamageWeight, float counterAttackDamageWeight, float airAttackDamageWeight, float criticalAttackDamageWeight, float useSp, float takeSp, float coolTime, string iconIndex, int optionType, int operatorType, float value, float continueTime, string info , int questionType, int studyLv, int studyStep, int consumeGem)
        {
            this.id = id;
            this.skillType = skillType;
            this.name = name;
            this.useClass = useClass;
            this.damageRatio = damageRatio;
            this.attackDamageMount = attackDamageMount;
            this.skillFixedDamage = skillFixedDamage;
            this.defenseMount = defenseMount;
            this.criticalMount = criticalMount;
            this.hPMaxMount = hPMaxMount;
            this.sPMaxMount = sPMaxMount;
            this.fixedDamageMount = fixedDamageMount;
            this.backAttackDamageWeight = backAttackDamageWeight;
            this.counterAttackDamageWeight = counterAttackDamageWeight;
            this.airAttackDamageWeight = airAttackDamageWeight;
            this.criticalAttackDamageWeight = criticalAttackDamageWeight;
            this.useSp = useSp;
            this.takeSp = takeSp;
            this.coolTime = coolTime;
            this.iconIndex = iconIndex;
            this.optionType = optionType;
            this.operatorType = operatorType;
            this.value = value;
            this.continueTime = continueTime;
            this.info = info;
            this.questionType = questionType;
            this.studyLv = studyLv;
            this.studyStep = studyStep;
            this.consumeGold = consumeGem;
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public SkilllType SkillType
        {
            get
            {
                return (SkilllType)skillType;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int UseClass
        {
            get
            {
                return useClass;
            }
        }

        public float DamageRatio
        {
            get
            {
                return damageRatio;
            }
        }

        public int AttackDamageMount
        {
            get
            {
                return attackDamageMount;
            }
        }

        public int SkillFixedDamage
        {
            get
            {
                return skillFixedDamage;
            }
        }

        public int DefenseMount
        {
            get
            {
                return defenseMount;
            }
        }

        public float CriticalMount
        {
            get
            {
                return criticalMount;
            }
        }

        public int HPMaxMount
        {
            get
            {
                return hPMaxMount;
            }
        }

        public int SPMaxMount
        {
            get
            {
                return sPMaxMount;
            }
        }

        public int FixedDamageMount
        {
            get
            {
                return fixedDamageMount;
            }
        }

        public float BackAttackDamageWeight
        {
            get
            {
                return backAttackDamageWeight;
            }
        }

        public float CounterAttackDamageWeight
        {
            get
            {
                return counterAttackDamageWeight;
            }
        }

        public float AirAttackDamageWeight
        {
            get
            {
                return airAttackDamageWeight;
            }
        }

        public float CriticalAttackDamageWeight
        {
            get
            {
                return criticalAttackDamageWeight;
            }
        }

        public float UseSp
        {
            get
            {
                return 0;
            }
        }

        public float TakeSp
        {
            get
            {
                return takeSp;
            }
        }

        public float CoolTime
        {
            get
            {
                return 0;
            }
        }

        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }

        public SkillOption OptionType
        {
            get
            {
                return (SkillOption)optionType;
            }
        }

        public OptionOperator OperatorType
        {
            get
            {
                return (OptionOperator)operatorType;
            }
        }

        public float Value
        {
            get
            {
                return value;
            }
        }

        public float ContinueTime
        {
            get
            {
                return continueTime;
            }
        }

        public string Info
        {
            get
            {
                return info;
            }
        }

        public int QuestionType
        {
            get
            {
                return questionType;
            }
        }

        public int StudyLv
        {
            get
            {
                return studyLv;
            }
        }

        public int StudyStep
        {
            get
            {
                return studyStep;
            }
        }

        public int ConsumeGold
        {
            get
            {
                return consumeGold;
            }
        }
    }
	[System.Serializable]
    public class ChapterMonster
    {
		[SerializeField]
		private int monsterID;
		[SerializeField]
		private int index;
        [SerializeField]
        private int line;
        [SerializeField]
        private int chapter;
		[SerializeField]
		private int starGrade;

		public ChapterMonster(int monsterID,int index, int line, int chapter, int starGrade)
        {
			this.monsterID = monsterID;
            this.index = index;
            this.line = line;
            this.chapter = chapter;
			this.starGrade = starGrade;
        }

		public int MonsterID
		{
			get
			{
				return monsterID;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
		}

		public int Line
		{
			get
			{
				return line;
			}
		}

		public int Chapter
		{
			get
			{
				return chapter;
			}
		}

		public int StarGrade
		{
			get
			{
				return starGrade;
			}
		}
    }
    [System.Serializable]
    public class ChapterDescription
    {
        [SerializeField]
        private int chapter;
        [SerializeField]
        private int line;
        [SerializeField]
        private string name;
        [SerializeField]
        private string description;

        public ChapterDescription(int Chapter, int Line, string Name, string Description)
        {
            chapter = Chapter;
            line = Line;
            name = Name;
            description = Description;
        }

        public int Chapter
        {
            get
            {
                return chapter;
            }
        }

        public int Line
        {
            get
            {
                return line;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }
    }
    [System.Serializable]
    public class MonsterGradePassiveAttribute
    {
        [SerializeField]
        private float grade;
        [SerializeField]
        private float guardianAttackBuff;
        [SerializeField]
        private float guardianDefenseBuff;

        public MonsterGradePassiveAttribute(int grade, float guardianAttackBuff, float guardianDefenseBuff)
        {
            this.grade = grade;
            this.guardianAttackBuff = guardianAttackBuff;
            this.guardianDefenseBuff = guardianDefenseBuff;
        }

        public float Grade
        {
            get
            {
                return grade;
            }
        }

        public float GuardianAttackBuff
        {
            get
            {
                return guardianAttackBuff;
            }
        }

        public float GuardianDefenseBuff
        {
            get
            {
                return guardianDefenseBuff;
            }
        }

    }
    [System.Serializable]
    public class MonsterAttribute
    {
        public static readonly int attackCount = 4;

        // Dominate (royal) mode: how many spawn per regen, the points a regen costs, the spawn
        // scale, the skill damage factor and the kind of royal monster.
        [SerializeField]
        private int royalRegenCount;
        [SerializeField]
        private int royalRegenPoint;
        [SerializeField]
        private float royalScale = 1f;
        [SerializeField]
        private float royalSkillDamageRate = 1f;
        [SerializeField]
        private DominateMode.RoyalMonsterType royalMonsterType;

        public int RoyalRegenCount { get { return royalRegenCount; } }
        public int RoyalRegenPoint { get { return royalRegenPoint; } }
        public float RoyalScale { get { return royalScale; } }
        public float RoyalSkillDamageRate { get { return royalSkillDamageRate; } }
        public DominateMode.RoyalMonsterType RoyalMonsterType { get { return royalMonsterType; } }

        [SerializeField]
        private float[] monsterSkillDamageRatio = new float[attackCount];
        [SerializeField]
        private float[] guardianSkillDamageRatio = new float[attackCount];
        public static readonly int TargetGuardianCount = 4;

        [SerializeField]
        private int id;
        [SerializeField]
        private int guardianid;
        [SerializeField]
		private MonsterGradeType gradeType;
        [SerializeField]
        private string name;
        [SerializeField]
        private float hpMax;
        [SerializeField]
		private float leagueHP;
        [SerializeField]
        private float leagueAP;
        [SerializeField]
        private float hpLvWeight;
        [SerializeField]
        private float followHP;
        [SerializeField]
        private float attackDamage;
        [SerializeField]
        private float followAP;
        [SerializeField]
        private float attackLvWeight;
        [SerializeField]
        private float defense;
        [SerializeField]
        private float defenseLvWeight;
        [SerializeField]
        private float knockbackResi;
        [SerializeField]
        private float expRatio;
        [SerializeField]
        private float foodExp;
        [SerializeField]
        private float goldRatio;
        [SerializeField]
        private string prefabName;
        [SerializeField]
        private string guardianName;
        [SerializeField]
        private string iconIndex;
        [SerializeField]
		private float guardianExp;
        [SerializeField]
        private int needPopulation;
        [SerializeField]
        private float collectRate;
        [SerializeField]
        private string info;
        [SerializeField]
		private int upgradeGold;
        [SerializeField]
        private float guardianSell;
        [SerializeField]
        private int evolutionBaseGuardianID;
        public List<int> targetGuardianIDs;
		[SerializeField]
		private float speed;

		// 에디터에서 raidbossattribute를 커버하기 위한 임시방편
		public void UseOnlyExcel_SetGuardianID( int _nguardianID )
		{
			guardianid = _nguardianID;
		}

        [SerializeField]
		private float ableUseSkillTime;
        [SerializeField]
		private float tenacity; // 강인
        [SerializeField]
        private MonsterType monsterKind;

        public MonsterAttribute(int id, int guardianid, int gradeType, string name, float hpMax, float leagueAP, float guardianHP, float hpLvWeight, float followHP, float attackDamage, 
                    float followAP, float attackLvWeight, float defense, float defenseLvWeight, float knockbackResi, float expRatio, float foodExp,
                    float goldRatio, float[] skillDamageRatio, float[] guardianSkillDamageRatio, string prefabName, string iconIndex, float guardianExp, int needPopulation, float collectRate, string info, int upgradeGold, float guardianSell,
                    int evolutionBaseGuardianID, List<int> targetGuardianIDs, float speed, string _type, float ableUseSkillTime, float tenacity)
        {
            this.id = id;
            this.guardianid = guardianid;
            this.gradeType = (MonsterGradeType)gradeType;
            this.name = name;
            this.hpMax = hpMax;
            this.leagueAP = leagueAP;
			this.leagueHP = guardianHP;
            this.hpLvWeight = hpLvWeight;
            this.followHP = followHP;
            this.attackDamage = attackDamage;
            this.followAP = followAP;
            this.attackLvWeight = attackLvWeight;
            this.defense = defense;
            this.defenseLvWeight = defenseLvWeight;
            this.knockbackResi = knockbackResi;
            this.expRatio = expRatio;
            this.foodExp = foodExp;
            this.goldRatio = goldRatio;
            this.monsterSkillDamageRatio = skillDamageRatio;
            this.guardianSkillDamageRatio = guardianSkillDamageRatio;
            this.prefabName = prefabName.Trim(new char[] { ' ', '?' });
            this.guardianName = this.prefabName.Remove(this.prefabName.Length - 1);
            this.guardianName += "G";
            this.iconIndex = iconIndex.Trim(new char[] { ' ', '?' });
            this.guardianExp = guardianExp;
            this.needPopulation = needPopulation;
            this.collectRate = collectRate;
            this.info = info;
            this.upgradeGold = upgradeGold;
            this.guardianSell = guardianSell;
            this.evolutionBaseGuardianID = evolutionBaseGuardianID;
            this.targetGuardianIDs = targetGuardianIDs;
			this.speed = speed;
            this.ableUseSkillTime = ableUseSkillTime;
			this.tenacity = tenacity;
			switch(_type) {
			case "Assassin":
				monsterKind = MonsterType.None;
				break;
			case "Fighter":
				monsterKind = MonsterType.Fighter;
				break;
			case "Mage":
				monsterKind = MonsterType.Mage;
				break;
			case "Support":
				monsterKind = MonsterType.Support;
				break;
			case "Tank":
				monsterKind = MonsterType.Tank;
				break;
			case "Marksman":
				monsterKind = MonsterType.Marksman;
				break;
			case "Evolution":
				monsterKind = MonsterType.Evolution;
				break;
			case "Enchant":
				monsterKind = MonsterType.Enchant;
				break;
			}
        }
		public MonsterAttribute(RaidBossAttribute raidBoss)
		{
			id = raidBoss.Id;
			name = raidBoss.Name;
			prefabName = raidBoss.PrefabName;
			iconIndex = raidBoss.IconIndex;

			hpMax = raidBoss.HpMax;
			hpLvWeight = raidBoss.HpLvWeight;
			attackDamage = raidBoss.AttackDamage;
			attackLvWeight = raidBoss.AttackLvWeight;
			defense = raidBoss.Defense;
			defenseLvWeight = raidBoss.DefenseLvWeight;
			knockbackResi = raidBoss.KnockbackResi;
			speed = raidBoss.Speed;
		}

        public int Id
        {
            get
            {
                return id;
            }
        }

        public int guardianId
        {
            get
            {
                return guardianid;
            }
        }

        public MonsterGradeType GradeType
        {
            get
            {
                return gradeType;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public float HpMax
        {
            get
            {
                return hpMax;
            }
        }

		public float LeagueHP
		{
			get
			{
				return leagueHP;
			}
		}

		public float LeagueAP
		{
			get
			{
				return leagueAP;
			}
		}

        public float HpLvWeight
        {
            get
            {
                return hpLvWeight;
            }
        }

        public float FollowHP
        {
            get
            {
                return followHP;
            }
        }

        public float AttackDamage
        {
            get
            {
                return attackDamage;
            }
        }

        public float FollowAP
        {
            get
            {
                return followAP;
            }
        }

        public float AttackLvWeight
        {
            get
            {
                return attackLvWeight;
            }
        }

        public float Defense
        {
            get
            {
                return defense;
            }
        }

        public float DefenseLvWeight
        {
            get
            {
                return defenseLvWeight;
            }
        }

        public float KnockbackResi
        {
            get
            {
                return knockbackResi;
            }
        }

        public float ExpRatio
        {
            get
            {
                return expRatio;
            }
        }

        public float FoodExp
        {
            get
            {
                return foodExp;
            }
        }

        public float GoldRatio
        {
            get
            {
                return goldRatio;
            }
        }

        public float[] MonsterSkillDamageRatio
        {
            get
            {
                return monsterSkillDamageRatio;
            }
        }

        public float[] GuardianSkillDamageRatio
        {
            get
            {
                return guardianSkillDamageRatio;
            }
        }

        public string PrefabName
        {
            get
            {
                return prefabName;
            }
        }

        public string GuardianName
        {
            get
            {
                return guardianName;
            }
        }

        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }

        public float GuardianExp
        {
            get
            {
                return guardianExp;
            }
        }

        public int NeedPopulation
        {
            get
            {
                return needPopulation;
            }
        }

        public float CollectRate
        {
            get
            {
                return collectRate;
            }
        }

        public string Info
        {
            get
            {
                return info;
            }
        }

        public int UpgradeGold
        {
            get
            {
                return upgradeGold;
            }
        }

        public float GuardianSell
        {
            get
            {
                return guardianSell;
            }
        }

        public int EvolutionBaseGuardianID
        {
            get
            {
                return evolutionBaseGuardianID;
            }
        }

		public float Speed
		{
			get
			{
				return speed;
			}
		}

		public float AbleUseSkillTime
		{
			get {
				return ableUseSkillTime;
			}
		}

		public float Tenacity
		{
			get {
				return tenacity;
			}
		}
        public MonsterType MonsterKind
        {
            get
            {
                return monsterKind;
            }
        }
  
    }


	[System.Serializable]
	public class RaidBossAttackAttribute
	{
		[SerializeField]
		private float damageRatio;
		[SerializeField]
		private float coolTime;
		[SerializeField]
		private float value4;
		[SerializeField]
		private float value3;
		[SerializeField]
		private float value2;
		[SerializeField]
		private float value1;
		[SerializeField]
		private float continueTime;

		public RaidBossAttackAttribute(float _damageRatio, float _coolTime, float _value4, float _value3, float _value2, float _value1, float _continueTime )
		{
			damageRatio = _damageRatio;
			coolTime = _coolTime;
			value4 = _value4;
			value3 = _value3;
			value2 = _value2;
			value1 = _value1;
			continueTime = _continueTime;
		}

		public float DamageRatio
		{
			get
			{
				return damageRatio;
			}
		}

		public float CoolTime
		{
			get
			{
				return coolTime;
			}
		}

		public float Value4
		{
			get
			{
				return value4;
			}
		}

		public float Value3
		{
			get
			{
				return value3;
			}
		}

		public float Value2
		{
			get
			{
				return value2;
			}
		}

		public float Value1
		{
			get
			{
				return value1;
			}
		}

		public float ContinueTime
		{
			get
			{
				return continueTime;
			}
		}
	}

	[System.Serializable]
	public class bmEventInfo
	{
        [SerializeField]
        private int bm_No;

        [SerializeField]
        private BMEvent.BMPopupType popupType;

        [SerializeField]
        private int canBuyIapCount;

        [SerializeField]
        private int canBuySingleCount;

        [SerializeField]
        private int nAttendTableClient;
        [SerializeField]
        private int nAttendTableClient2;
        [SerializeField]
        private int nAttendTableClient3;


        [SerializeField]
        private string itemIDGoogle;
        [SerializeField]
        private string itemIDGoogle2;
        [SerializeField]
        private string itemIDGoogle3;

        [SerializeField]
        private string itemIDAppStore;
        [SerializeField]
        private string itemIDAppStore2;
        [SerializeField]
        private string itemIDAppStore3;

        [SerializeField]
        private string itemIDTStore;

        [SerializeField]
        private string bMEventTextureNameKor;

        [SerializeField]
        private string bMEventTextureNameJap;

        [SerializeField]
        private string bMEventTextureNameEng;

        [SerializeField]
        private string bMEventTextureNameChiS;

        [SerializeField]
        private string bMEventTextureNameChiT;

        [SerializeField]
        private string bMEventTextureNameThai;

        [SerializeField]
        private string codetableName;

		[SerializeField]
		private CashBuyWindow.ShopItemTable itemTable;

		[SerializeField]
		private int ableCount;
		[SerializeField]
		private int getCount;

        [SerializeField]
        private string packageName;

        [SerializeField]
        private string etcText;


        public bmEventInfo(int bm_No, BMEvent.BMPopupType popupType, int canBuyIapCount, int canBuySingleCount, 
            int nAttendTableClient, int nAttendTableClient2, int nAttendTableClient3, 
            string itemIDGoogle, string itemIDGoogle2, string itemIDGoogle3,
            string itemIDAppStore, string itemIDAppStore2, string itemIDAppStore3,
            string itemIDTStore,
			string bMEventTextureNameKor, string bMEventTextureNameJap, string bMEventTextureNameEng, string bMEventTextureNameChiS, string bMEventTextureNameChiT, string bMEventTextureNameThai, 
			string codetableName, CashBuyWindow.ShopItemTable itemTable, int ableCount, int getCount, string packageName, string etcText)
        {
            this.bm_No = bm_No;
            this.popupType = popupType;
            this.canBuyIapCount = canBuyIapCount;
            this.canBuySingleCount = canBuySingleCount;
            this.nAttendTableClient = nAttendTableClient;
            this.nAttendTableClient2 = nAttendTableClient2;
            this.nAttendTableClient3 = nAttendTableClient3;
            this.itemIDGoogle = itemIDGoogle;
            this.itemIDGoogle2 = itemIDGoogle2;
            this.itemIDGoogle3 = itemIDGoogle3;
            this.itemIDAppStore = itemIDAppStore;
            this.itemIDAppStore2 = itemIDAppStore2;
            this.itemIDAppStore3 = itemIDAppStore3;
            this.itemIDTStore = itemIDTStore;
            this.bMEventTextureNameKor = bMEventTextureNameKor;
            this.bMEventTextureNameJap = bMEventTextureNameJap;
            this.bMEventTextureNameEng = bMEventTextureNameEng;
            this.bMEventTextureNameChiS = bMEventTextureNameChiS;
            this.bMEventTextureNameChiT = bMEventTextureNameChiT;
            this.bMEventTextureNameThai = bMEventTextureNameThai;
            this.codetableName = codetableName;
			this.itemTable = itemTable;
            this.ableCount = ableCount;
            this.getCount = getCount;
            this.packageName = packageName;
            this.etcText = etcText;
        }

        public int Bm_No
        {
            get
            {
                return bm_No;
            }
        }

        public BMEvent.BMPopupType PopupType
        {
            get
            {
                return popupType;
            }
        }

        public int CanBuyIapCount
        {
            get
            {
                return canBuyIapCount;
            }
        }

        public int CanBuySingleCount
        {
            get
            {
                return canBuySingleCount;
            }
        }

        public int NAttendTableClient
        {
            get
            {
                return nAttendTableClient;
            }
        }

        public int NAttendTableClient2
        {
            get
            {
                return nAttendTableClient2;
            }
        }

        public int NAttendTableClient3
        {
            get
            {
                return nAttendTableClient3;
            }
        }

        public string ItemIDGoogle
        {
            get
            {
                return itemIDGoogle;
            }
        }

        public string ItemIDGoogle2
        {
            get
            {
                return itemIDGoogle2;
            }
        }

        public string ItemIDGoogle3
        {
            get
            {
                return itemIDGoogle3;
            }
        }

        public string ItemIDAppStore
        {
            get
            {
                return itemIDAppStore;
            }
        }

        public string ItemIDAppStore2
        {
            get
            {
                return itemIDAppStore2;
            }
        }

        public string ItemIDAppStore3
        {
            get
            {
                return itemIDAppStore3;
            }
        }

        public string ItemIDTStore
        {
            get
            {
                return itemIDTStore;
            }
        }

        public string BMEventTextureNameKor
        {
            get
            {
                return bMEventTextureNameKor;
            }
        }

        public string BMEventTextureNameJap
        {
            get
            {
                return bMEventTextureNameJap;
            }
        }
        public string BMEventTextureNameEng
        {
            get
            {
                return bMEventTextureNameEng;
            }
        }
        public string BMEventTextureNameChiS
        {
            get
            {
                return bMEventTextureNameChiS;
            }
        }
        public string BMEventTextureNameChiT
        {
            get
            {
                return bMEventTextureNameChiT;
            }
        }
        public string BMEventTextureNameThai
        {
            get
            {
                return bMEventTextureNameThai;
            }
        }

        public string CodetableName
        {
            get
            {
                return codetableName;
            }
        }

		public CashBuyWindow.ShopItemTable ItemTable
		{
			get
			{
				return itemTable;
			}
		}

		public int AbleCount
		{
			get
			{
				return ableCount;
			}
		}

		public int GetCount
		{
			get
			{
				return getCount;
			}
		}

		public string PackageName
		{
			get
			{
				return packageName;
			}
		}

        public string EtcText
        {
            get
            {
                return etcText;
            }
        }

        // The icon of the offer: its shop item's icon, as the BM icon shows it.
        public string IconName
        {
            get
            {
                return itemTable.iconName;
            }
        }

        // The configured attend tables in order; a zero ID is an unused slot and is left out.
        public List<int> AttendTableClient
        {
            get
            {
                List<int> tables = new List<int>();
                if (nAttendTableClient != 0)
                    tables.Add(nAttendTableClient);
                if (nAttendTableClient2 != 0)
                    tables.Add(nAttendTableClient2);
                if (nAttendTableClient3 != 0)
                    tables.Add(nAttendTableClient3);
                return tables;
            }
        }

        internal string GetProductID()
        {
            string str = null;
#if UNITY_ANDROID
            str = itemIDGoogle;
#elif UNITY_IOS
            str = itemIDAppStore;
#endif
            return str;
        }
    }

	[System.Serializable]
	public class RaidBossAttribute
	{
		[SerializeField]
		private int id;
		[SerializeField]
		private int starGrade;
		[SerializeField]
		private string name;
		[SerializeField]
		private string prefabName;
		[SerializeField]
		private string iconIndex;
		[SerializeField]
		private string spriteName;
		[SerializeField]
		private string mapName;
		[SerializeField]
		private float attackDamage;
		[SerializeField]
		private float attackLvWeight;
		[SerializeField]
		private float hpMax;
		[SerializeField]
		private float defense;
		[SerializeField]
		private float hpLvWeight;
		[SerializeField]
		private float defenseLvWeight;
		[SerializeField]
		private float speed;
		[SerializeField]
		private float knockbackResi;
		[SerializeField]
		private List<RaidBossAttackAttribute> raidBossAttacks;
		[SerializeField]
		private int attributeType;
		public static readonly int attackCount = 6;

		public RaidBossAttribute(int id, int starGrade, string name, string prefabName, string iconIndex, string spriteName, string mapName, float attackDamage, float hpMax, float defense, float attackLvWeight, float hpLvWeight, float defenseLvWeight, float speed, float knockbackResi, List<RaidBossAttackAttribute> raidBossAttacks, int attributeType)
		{
			this.id = id;
			this.starGrade = starGrade;
			this.name = name;
			this.prefabName = prefabName.Trim(new char[] { ' ', '?' });  // 값 사이에 ' '이 붙어있는 문제 수정
			this.iconIndex = iconIndex.Trim(new char[] { ' ', '?' });
			this.spriteName = spriteName;
			this.mapName = mapName;
			this.hpMax = hpMax;
			this.hpLvWeight = hpLvWeight;
			this.attackDamage = attackDamage;
			this.attackLvWeight = attackLvWeight;
			this.defense = defense;
			this.defenseLvWeight = defenseLvWeight;
			this.knockbackResi = knockbackResi;
			this.speed = speed;
			this.raidBossAttacks = raidBossAttacks;
			this.attributeType = attributeType;
		}

		public int Id
		{
			get {
				return id;
			}
		}
		public int StarGrade
		{
			get {
				return starGrade;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
		public string PrefabName
		{
			get
			{
				return prefabName;
			}
		}
		public string IconIndex
		{
			get
			{
				return iconIndex;
			}
		}
		public string SpriteName
		{
			get
			{
				return spriteName;
			}
		}

		public string MapName
		{
			get
			{
				return mapName;
			}
		}
		public float AttackDamage
		{
			get
			{
				return attackDamage;
			}
		}

		public float AttackLvWeight
		{
			get
			{
				return attackLvWeight;
			}
		}

		public float HpMax
		{
			get
			{
				return hpMax;
			}
		}

		public float Defense
		{
			get
			{
				return defense;
			}
		}

		public float HpLvWeight
		{
			get
			{
				return hpLvWeight;
			}
		}

		public float DefenseLvWeight
		{
			get
			{
				return defenseLvWeight;
			}
		}

		public float Speed
		{
			get
			{
				return speed;
			}
		}

		public float KnockbackResi
		{
			get
			{
				return knockbackResi;
			}
		}
		public List<RaidBossAttackAttribute> RaidBossAttacks
		{
			get
			{
				return raidBossAttacks;
			}
		}

		public int AttributeType
		{
			get
			{
				return attributeType;
			}
		}
	}
    [System.Serializable]
    public class GuardianLevelAttribute
    {
        [SerializeField]
        private int lV;
        [SerializeField]
        private float nextExp;
        [SerializeField]
        private float hPMaxMount;
        [SerializeField]
        private float attackMount;
        [SerializeField]
        private float defenseMount;
        [SerializeField]
		private float timeGemTakeMount;
        [SerializeField]
        private float guardianSellMount;

        public GuardianLevelAttribute(int lV, float nextExp, float hPMaxMount, float attackMount, float defenseMount, float guardianSellMount)
        {
            this.lV = lV;
            this.nextExp = nextExp;
            this.hPMaxMount = hPMaxMount;
            this.attackMount = attackMount;
            this.defenseMount = defenseMount;
            this.guardianSellMount = guardianSellMount;

            timeGemTakeMount = 0;
        }

        public int LV
        {
            get
            {
                return lV;
            }
        }

        public float NextExp
        {
            get
            {
                return nextExp;
            }
        }

        public float HPMaxMount
        {
            get
            {
                return hPMaxMount;
            }
        }

        public float AttackMount
        {
            get
            {
                return attackMount;
            }

        }
        public float DefenseMount
        {
            get
            {
                return defenseMount;
            }
        }

        public float TimeGemTakeMount
        {
            get
            {
                return timeGemTakeMount;
            }
        }

        public float GuardianSellMount
        {
            get
            {
                return guardianSellMount;
            }
        }
    }
	[System.Serializable]
	public class ItemRate
	{
		public int id;
		public float rate;
		public float sumRate;

		public ItemRate(int id, float rate, float sumRate)
		{
			this.id = id;
			this.rate = rate;
			this.sumRate = sumRate;
		}
	}
	[System.Serializable]
	public class StageRankAttribute
	{
		public string dungeonRank;
		public int scoreMin;
		public int scoreMax;
		public float bonusExpRate;
		public float bonusGoldRate;

		public StageRankAttribute(string dungeonRank, int scoreMin, int scoreMax, float bonusExpRate, float bonusGoldRate)
		{
			this.dungeonRank = dungeonRank;
			this.scoreMin = scoreMin;
			this.scoreMax = scoreMax;
			this.bonusExpRate = bonusExpRate;
			this.bonusGoldRate = bonusGoldRate;
		}
	}

	[System.Serializable]
	public class InfiniteRegenMonsterType
	{
		public int monsterID;
		public int count;
		public float attackPowerWeight;
		public float hpWeight;

		public InfiniteRegenMonsterType() { }
	}
	[System.Serializable]
	public class InfiniteMatchAttribute
	{
		public const int MaxMonsterKindCount = 5;

		public int waveIndex;
		public int rewardGold;
		public List<InfiniteRegenMonsterType> monsters;
		public InfiniteMatchAttribute( int waveIndex, int rewardGold, List<InfiniteRegenMonsterType> monsters )
		{
			this.waveIndex = waveIndex;
			this.rewardGold = rewardGold;
			this.monsters = monsters;
		}
	}

	[System.Serializable]
    public class DungeonAttribute
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int stagenumber;
        [SerializeField]
        private int stageGroup;
        [SerializeField]
        private int enableStageCondition;
        [SerializeField]
		private string loadName;
        [SerializeField]
		private string dungeonName;
        [SerializeField]
		private string dungeonExplain;
        [SerializeField]
		private int enterLimitLevel;
        [SerializeField]
		private int ticketUse;
        [SerializeField]
		private float hPMaxMount;
        [SerializeField]
		private float attackMount;
        [SerializeField]
		private float defenseMount;
        [SerializeField]
		private int monsterLevel;
        [SerializeField]
		private float mobGoldRate;
        [SerializeField]
        private int standardTime;
        [SerializeField]
        private int standardCombo;
        [SerializeField]
        private int standardDamage;
        [SerializeField]
        private float standardTechnical;
        [SerializeField]
        private float giftGold;
        [SerializeField]
        private float giftExp;
        [SerializeField]
        private int mobGold;
        [SerializeField]
        private int boomDamage;
        [SerializeField]
        private int playerBoomDamage;
        [SerializeField]
		private float dungeonGemCost;
		public List<int> groupItemIDs = new List<int>();
        public List<DungeonQuestInfo> questInfos;
        [SerializeField]
        private int allClearCrystal;

        [SerializeField]
		private int bonusItemBoxCost;
        [SerializeField]
		private DungeonType dungeonType;


		public List<int> getableMonsters;

        [SerializeField]
        private float elementAddDMG;
        [SerializeField]
        private float elementDecreDMG;

		public DungeonAttribute(int id, int stagenumber, int stageGroup, int enableStageCondition, string loadName, string dungeonName, string dungeonExplain, int enterLimitLevel, int ticketUse, float hPMaxMount, float attackMount, float defenseMount, int monsterLevel, float mobGoldRate, int standardTime, int standardCombo, int standardDamage, float standardTechnical, float giftGold, float giftExp, int mobGold, int boomDamage, int playerBoomDamage, float dungeonGemCost, List<int> groupItemIDs, 
			List<DungeonQuestInfo> questInfos, int allClearCrystal, int bonusItemBoxCost, DungeonType dungeonType, List<int> getableMonsters, float elementAddDMG, float elementDecreDMG)
		{
            this.id = id;
            this.stagenumber = stagenumber;
            this.stageGroup = stageGroup;
            this.enableStageCondition = enableStageCondition;
            this.loadName = loadName;
            this.dungeonName = dungeonName;
            this.dungeonExplain = dungeonExplain;
            this.enterLimitLevel = enterLimitLevel;
            this.ticketUse = ticketUse;
            this.hPMaxMount = hPMaxMount;
            this.attackMount = attackMount;
            this.defenseMount = defenseMount;
            this.monsterLevel = monsterLevel;
            this.mobGoldRate = mobGoldRate;
            this.standardTime = standardTime;
            this.standardCombo = standardCombo;
            this.standardDamage = standardDamage;
            this.standardTechnical = standardTechnical;
            this.giftGold = giftGold;
            this.giftExp = giftExp;
            this.mobGold = mobGold;
            this.boomDamage = boomDamage;
			this.playerBoomDamage = playerBoomDamage;
			this.dungeonGemCost = dungeonGemCost;
			this.groupItemIDs = groupItemIDs;
			this.questInfos = questInfos;
			this.allClearCrystal = allClearCrystal;
			this.bonusItemBoxCost = bonusItemBoxCost;
			this.dungeonType = dungeonType;
			this.getableMonsters = getableMonsters;
            this.elementAddDMG = elementAddDMG;
            this.elementDecreDMG = elementDecreDMG;
        }


        public int Id
        {
            get
            {
                return id;
            }
        }

        public int Stagenumber
        {
            get
            {
                return stagenumber;
            }
        }

        public int StageGroup
        {
            get
            {
                return stageGroup;
            }
        }

        public int EnableStageCondition
        {
            get
            {
                return enableStageCondition;
            }
        }

        public string LoadName
        {
            get
            {
                return loadName;
            }
        }

        public string DungeonName
        {
            get
            {
                return dungeonName;
            }
        }

        public string DungeonExplain
        {
            get
            {
                return dungeonExplain;
            }
        }

        public int EnterLimitLevel
        {
            get
            {
                return enterLimitLevel;
            }
        }

        public int TicketUse
        {
            get
            {
                return ticketUse;
            }
        }

        public float HPMaxMount
        {
            get
            {
                return hPMaxMount;
            }
        }

        public float AttackMount
        {
            get
            {
                return attackMount;
            }
        }

        public float DefenseMount
        {
            get
            {
                return defenseMount;
            }
        }

        public int MonsterLevel
        {
            get
            {
                return monsterLevel;
            }
        }

        public float MobGoldRate
        {
            get
            {
                return mobGoldRate;
            }
        }

        public int StandardTime
        {
            get
            {
                return standardTime;
            }
        }

        public int StandardCombo
        {
            get
            {
                return standardCombo;
            }
        }

        public int StandardDamage
        {
            get
            {
                return standardDamage;
            }
        }

        public float StandardTechnical
        {
            get
            {
                return standardTechnical;
            }
        }

        public float GiftGold
        {
            get
            {
                return giftGold;
            }
        }

        public float GiftExp
        {
            get
            {
                return giftExp;
            }
        }

        public int MobGold
        {
            get
            {
                return mobGold;
            }
        }

        public int BoomDamage
        {
            get
            {
                return boomDamage;
            }
        }

        public int PlayerBoomDamage
        {
            get
            {
                return playerBoomDamage;
            }
        }

        public float DungeonStaminaCost
        {
            get
            {
                return dungeonGemCost;
            }
        }

        public int AllClearCrystal
        {
            get
            {
                return allClearCrystal;
            }
        }

        public int BonusItemBoxCost
        {
            get
            {
                return bonusItemBoxCost;
            }
        }

        public DungeonType DungeonType
        {
            get
            {
                return dungeonType;
            }
        }

        public int GetGroupItemByClassType(Server.ClassType classType)
        {
			if (groupItemIDs.Count <= (int)classType)
				Debug.LogError(string.Format("groupItems.Count = {0}, {1}", groupItemIDs.Count, (int)classType));
            return groupItemIDs[(int)classType];
        }

        public float ElementAddDMG
        {
            get
            {
                return elementAddDMG;
            }
        }

        public float ElementDecreDMG
        {
            get
            {
                return elementDecreDMG;
            }
        }
    }
    [System.Serializable]
    public class WaveDungeonAttribute
    {
        [SerializeField]
        private int iD;
        [SerializeField]
        private int waveStep;
        [SerializeField]
        private int spawnStartTime;
        [SerializeField]
        private int spawnCreateTime;
        [SerializeField]
        private int mob1ID;
        [SerializeField]
        private int mob1Count;
        [SerializeField]
        private int mob1Point;
        [SerializeField]
        private int mob2ID;
        [SerializeField]
        private int mob2Count;
        [SerializeField]
        private int mob2Point;
        [SerializeField]
        private int mob3ID;
        [SerializeField]
        private int mob3Count;
        [SerializeField]
        private int mob3Point;
        [SerializeField]
        private int mob4ID;
        [SerializeField]
        private int mob4Count;
        [SerializeField]
        private int mob4Point;
        [SerializeField]
        private int maxCount;
        [SerializeField]
        private int bossSpawnTime;
        [SerializeField]
        private int bossMobID;
        [SerializeField]
        private int bossMobPoint;
        [SerializeField]
        private float hpMaxMount;
        [SerializeField]
        private float attackMount;
        [SerializeField]
        private float defenseMount;
        [SerializeField]
        private int keyPiecePoint;

        public WaveDungeonAttribute(int iD, int waveStep, int spawnStartTime, int spawnCreateTime, int mob1ID, int mob1Count, int mob1Point, int mob2ID, int mob2Count, int mob2Point, int mob3ID, int mob3Count, int mob3Point, int mob4ID, int mob4Count, int mob4Point, int maxCount, int bossSpawnTime, int bossMobID, int bossMobPoint, float hpMaxMount, float attackMount, float defenseMount, int keyPiecePoint)
        {

            this.iD = iD;
            this.waveStep = waveStep;
            this.spawnStartTime = spawnStartTime;
            this.spawnCreateTime = spawnCreateTime;
            this.mob1ID = mob1ID;
            this.mob1Count = mob1Count;
            this.mob1Point = mob1Point;
            this.mob2ID = mob2ID;
            this.mob2Count = mob2Count;
            this.mob2Point = mob2Point;
            this.mob3ID = mob3ID;
            this.mob3Count = mob3Count;
            this.mob3Point = mob3Point;
            this.mob4ID = mob4ID;
            this.mob4Count = mob4Count;
            this.mob4Point = mob4Point;
            this.maxCount = maxCount;
            this.bossSpawnTime = bossSpawnTime;
            this.bossMobID = bossMobID;
            this.bossMobPoint = bossMobPoint;
            this.hpMaxMount = hpMaxMount;
            this.attackMount = attackMount;
            this.defenseMount = defenseMount;
            this.keyPiecePoint = keyPiecePoint;
        }

        public int ID
        {
            get
            {
                return iD;
            }
        }

        public int WaveStep
        {
            get
            {
                return waveStep;
            }
        }

        public int SpawnStartTime
        {
            get
            {
                return spawnStartTime;
            }
        }

        public int SpawnCreateTime
        {
            get
            {
                return spawnCreateTime;
            }
        }

        public int Mob1ID
        {
            get
            {
                return mob1ID;
            }
        }

        public int Mob1Count
        {
            get
            {
                return mob1Count;
            }
        }

        public int Mob1Point
        {
            get
            {
                return mob1Point;
            }
        }

        public int Mob2ID
        {
            get
            {
                return mob2ID;
            }
        }

        public int Mob2Count
        {
            get
            {
                return mob2Count;
            }
        }

        public int Mob2Point
        {
            get
            {
                return mob2Point;
            }
        }

        public int Mob3ID
        {
            get
            {
                return mob3ID;
            }
        }

        public int Mob3Count
        {
            get
            {
                return mob3Count;
            }
        }

        public int Mob3Point
        {
            get
            {
                return mob3Point;
            }
        }

        public int Mob4ID
        {
            get
            {
                return mob4ID;
            }
        }

        public int Mob4Count
        {
            get
            {
                return mob4Count;
            }
        }

        public int Mob4Point
        {
            get
            {
                return mob4Point;
            }
        }

        public int MaxCount
        {
            get
            {
                return maxCount;
            }
        }

        public int BossSpawnTime
        {
            get
            {
                return bossSpawnTime;
            }
        }

        public int BossMobID
        {
            get
            {
                return bossMobID;
            }
        }

        public int BossMobPoint
        {
            get
            {
                return bossMobPoint;
            }
        }

        public float HpMaxMount
        {
            get
            {
                return hpMaxMount;
            }
        }

        public float AttackMount
        {
            get
            {
                return attackMount;
            }
        }

        public float DefenseMount
        {
            get
            {
                return defenseMount;
            }
        }

        public int KeyPiecePoint
        {
            get
            {
                return keyPiecePoint;
            }
        }
    }
    [System.Serializable]
    public class QuestAttribute
    {
        [SerializeField]
        private int questID;
        [SerializeField]
        private int questType;
        [SerializeField]
        private int categoryType;
        [SerializeField]
        private int questStep;
        [SerializeField]
        private int stepGroup;
        [SerializeField]
        private string iconIndex;
        [SerializeField]
        private int questValue;
        [SerializeField]
        private bool accumulate;
        [SerializeField]
        private int gifCrystal;
        [SerializeField]
        private int giftGold;
        [SerializeField]
        private int giftMedal;
        [SerializeField]
        private int giftItemID;
        [SerializeField]
        private string questName;
        [SerializeField]
        private string questString;
        [SerializeField]
		private int order; // 퀘스트의 순서
		[SerializeField]
		private bool visible;

		public QuestAttribute(int questID, int questType, int categoryType, int questStep, int stepGroup, string iconIndex, int questValue, bool accumulate, int gifCrystal, int giftGold, int giftMedal, int giftItemID, string questName, string questString, int order, bool visible)
        {
            this.questID = questID;
            this.questType = questType;
            this.categoryType = categoryType;
            this.questValue = questValue;
            this.accumulate = accumulate;
            this.gifCrystal = gifCrystal;
            this.iconIndex = iconIndex;
            this.questStep = questStep;
            this.stepGroup = stepGroup;
            this.giftGold = giftGold;
            this.giftMedal = giftMedal;
            this.giftItemID = giftItemID;
            this.questName = questName;
            this.questString = questString;
            this.order = order;
            this.visible = visible;
        }

        public int QuestID
        {
            get
            {
                return questID;
            }
        }

        public int QuestType
        {
            get
            {
                return questType;
            }
        }

        public int CategoryType
        {
            get
            {
                return categoryType;
            }
        }

        public int QuestStep
        {
            get
            {
                return questStep;
            }
        }

        public int StepGroup
        {
            get
            {
                return stepGroup;
            }
        }

        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }

        public int QuestValue
        {
            get
            {
                return questValue;
            }
        }

        public bool Accumulate
        {
            get
            {
                return accumulate;
            }
        }

        public int GifCrystal
        {
            get
            {
                return gifCrystal;
            }
        }

        public int GiftGold
        {
            get
            {
                return giftGold;
            }
        }

        public int GiftMedal
        {
            get
            {
                return giftMedal;
            }
        }

        public int GiftItemID
        {
            get
            {
                return giftItemID;
            }
        }

        public string QuestName
        {
            get
            {
                return questName;
            }
        }

        public string QuestString
        {
            get
            {
                return questString;
            }
        }

        public int Order
        {
            get
            {
                return order;
            }
        }

        public bool Visible
        {
            get
            {
                return visible;
            }
        }
    }
    [System.Serializable]
    public class GroupItemAttribute
    {
		[SerializeField]
        private int groupItemID;
        [SerializeField]
        private float goldRate;
        [SerializeField]
        private int goldMin;
        [SerializeField]
        private int goldMax;
        [SerializeField]
        private float expRate;
        [SerializeField]
        private int expMin;
        [SerializeField]
        private int expMax;

		public float groupItemsSumRate = 0;
		public List<ItemRate> groupItems = new List<ItemRate>();
		public List<ItemRate> showGroupItems = new List<ItemRate>(); // Debug용도. 이거는 건들지 말아 주세요~, 게임 로직에는 들어가지 않습니다.

		public GroupItemAttribute(int groupItemID, float goldRate, int goldMin, int goldMax, float expRate, int expMin, int expMax,
            float dropItem1Rate, int dropItem1ID, 
            float dropItem2Rate, int dropItem2ID, 
            float dropItem3Rate, int dropItem3ID, 
            float dropItem4Rate, int dropItem4ID,
            float dropItem5Rate, int dropItem5ID, 
            float dropItem6Rate, int dropItem6ID, 
            float dropItem7Rate, int dropItem7ID,
            float dropItem8Rate, int dropItem8ID, 
            float dropItem9Rate, int dropItem9ID, 
            float dropItem10Rate, int dropItem10ID, 
            float dropItem11Rate, int dropItem11ID,
            float dropItem12Rate, int dropItem12ID, 
            float dropItem13Rate, int dropItem13ID,
            float dropItem14Rate, int dropItem14ID, 
            float dropItem15Rate, int dropItem15ID 
            )
        {
            this.groupItemID = groupItemID;
            this.goldRate = goldRate;
            this.goldMin = goldMin;
            this.goldMax = goldMax;
            this.expRate = expRate;
            this.expMin = expMin;
            this.expMax = expMax;

			List<ItemRate> dropList = new List<ItemRate>();
			dropList.Add(new ItemRate(500012, goldRate, 0));
			dropList.Add(new ItemRate(500013, expRate, 0));

			dropList.Add(new ItemRate(dropItem1ID , dropItem1Rate,0));
			dropList.Add(new ItemRate(dropItem2ID , dropItem2Rate,0));
			dropList.Add(new ItemRate(dropItem3ID , dropItem3Rate,0));
			dropList.Add(new ItemRate(dropItem4ID , dropItem4Rate,0));
			dropList.Add(new ItemRate(dropItem5ID , dropItem5Rate,0));
			dropList.Add(new ItemRate(dropItem6ID , dropItem6Rate,0));
			dropList.Add(new ItemRate(dropItem7ID , dropItem7Rate,0));
			dropList.Add(new ItemRate(dropItem8ID , dropItem8Rate,0));
			dropList.Add(new ItemRate(dropItem9ID , dropItem9Rate,0));
			dropList.Add(new ItemRate(dropItem10ID, dropItem10Rate, 0));
			dropList.Add(new ItemRate(dropItem11ID, dropItem11Rate, 0));
			dropList.Add(new ItemRate(dropItem12ID, dropItem12Rate, 0));
			dropList.Add(new ItemRate(dropItem13ID, dropItem13Rate, 0));
			dropList.Add(new ItemRate(dropItem14ID, dropItem14Rate, 0));
			dropList.Add(new ItemRate(dropItem15ID, dropItem15Rate, 0));

			float rateSum = 0;
			for (int i = 0; i < dropList.Count; i++)
			{
				if (dropList[i].id == 0 )
					continue;
				if (dropList[i].rate == 0 && dropList[i].id != 500013)
				{
					Debug.LogWarning(string.Format("GroupItemID : {0}, ID : {1}, rate Error : {2}", groupItemID, dropList[i].id, dropList[i].rate));
					continue;
				}
				rateSum += dropList[i].rate;
				dropList[i].sumRate = rateSum;
				showGroupItems.Add(dropList[i]);
			}

			dropList.Sort((x1, x2) => x1.rate.CompareTo(x2.rate)); // rate 오름차순

			float rateSum2 = 0 ; //확률이 0인 경우를 빼고, 다시 계산한다.
			groupItems.Clear();
			for (int i = 0; i < dropList.Count; i++)
			{
				if (dropList[i].id == 0)
					continue;
				if (dropList[i].rate == 0 && dropList[i].id != 500013)
				{
					Debug.LogWarning(string.Format("GroupItemID : {0}, ID : {1}, rate Error : {2}", groupItemID, dropList[i].id, dropList[i].rate));
					continue;
				}
				rateSum2 += dropList[i].rate;
				dropList[i].sumRate = rateSum2;
				groupItems.Add(dropList[i]);
			}
			groupItemsSumRate = rateSum2;
		}

        public int GroupItemID
        {
            get
            {
                return groupItemID;
            }
        }

        public float GoldRate
        {
            get
            {
                return goldRate;
            }
        }

        public int GoldMin
        {
            get
            {
                return goldMin;
            }
        }

        public int GoldMax
        {
            get
            {
                return goldMax;
            }
        }

        public float ExpRate
        {
            get
            {
                return expRate;
            }
        }

        public int ExpMin
        {
            get
            {
                return expMin;
            }
        }

        public int ExpMax
        {
            get
            {
                return expMax;
            }
        }

		public int GetGroupItemRandomID()
		{
			float randomIndex = UnityEngine.Random.Range(0, groupItemsSumRate);
			for (int i = 0; i<groupItems.Count; i++)
			{
				if (groupItems[i].sumRate > randomIndex)
					return groupItems[i].id;
			}
			Debug.LogError("GetGroupItemRandomID return 0");
			return 0;
		}
	}
    [System.Serializable]
    public class OptionType
    {
        public SkillOption optionType;
        public OptionOperator optionOperator;
        public float optionValue;

        public OptionType(int optionType, int optionOperator, float optionValue)
        {
            this.optionType = (SkillOption) optionType;
            this.optionOperator = (OptionOperator)optionOperator;
            this.optionValue = optionValue;
        }
    }
    [System.Serializable]
    public class NormalItemAttribute
    {
        public static readonly int MAX_OPTION_COUNT = 4;

        [SerializeField]
        private int id;
        [SerializeField]
        private string name;
        [SerializeField]
        private string explanation;
        [SerializeField]
        private int lv;
        [SerializeField]
        private ClassType equipClass;
        [SerializeField]
        private int grade;
        [SerializeField]
        private ITEM_TYPE itemType;
        [SerializeField]
        private int enableSale;
        [SerializeField]
        private int stackMaxCount;
        [SerializeField]
        private int buyMaxCount;
        [SerializeField]
        private int bundleCount;
        [SerializeField]
        private int bundleBaseID;
        [SerializeField]
        private int priceBuy;
        [SerializeField]
        private int priceSell;
        [SerializeField]
        private string iconIndex;
        [SerializeField]
        private float attackDamage;
        [SerializeField]
        private float defense;
        [SerializeField]
        private int enchantCount;
        [SerializeField]
        private REWARD_TYPE cashType;
        [SerializeField]
        private string prefabName;
        [SerializeField]
        private int register;
        [SerializeField]
        private float registerChance;
        [SerializeField]
        private float luckyBoxChance;
        [SerializeField]
        private ItemLobbyUiTabType storeTapType;
        [SerializeField]
        private int listOrder;

        [SerializeField]
        private int soulGetGuardianID;

        [SerializeField]
        private int soulNeedCnt;

        [SerializeField]
        private int useAllRoundStoneMaxCount;

        public List<OptionType> itemOption = new List<OptionType>();

        public NormalItemAttribute(int id, string name, string explanation, int lv, int equipClass, int grade, int itemType, int enableSale, int stackMaxCount, int buyMaxCount,
            int bundleCount, int bundleBaseID, int priceBuy, int priceSell, string iconIndex, float attackDamage, float defense, int enchantCount, int pricePoint, int cashType, string prefabName, int register, float registerChance, float luckyBoxChance, int storeTapType, int listOrder,
            int option1Type, int operator1, float value1,
            int option2Type, int operator2, float value2,
            int option3Type, int operator3, float value3,
            int option4Type, int operator4, float value4,
            int SoulGetGuardianId,
            int SoulNeedCnt,
            int UseAllRoundStoneMaxCount)
        {
            this.id = id;
            this.name = name;
            this.explanation = explanation;
            this.lv = lv;
            this.equipClass = DataType.GetWearClassFromItemID(equipClass);
            this.grade = grade;
            this.itemType = (ITEM_TYPE)itemType;
            this.enableSale = enableSale;
            this.stackMaxCount = stackMaxCount;
            this.buyMaxCount = buyMaxCount;
            this.bundleCount = bundleCount;
            this.bundleBaseID = bundleBaseID;
            this.priceBuy = priceBuy;
            this.priceSell = priceSell;
            this.iconIndex = iconIndex.Trim(new char[] { ' ', '?' });
            this.attackDamage = attackDamage;
            this.defense = defense;
            this.enchantCount = enchantCount;
            this.cashType = (REWARD_TYPE)cashType;
            this.prefabName = prefabName.Trim(new char[] { ' ', '?' });
            this.register = register;
            this.registerChance = registerChance;
            this.luckyBoxChance = luckyBoxChance;
            this.storeTapType = (ItemLobbyUiTabType) storeTapType;
            this.listOrder = listOrder;
            if (option1Type != 0 && value1 != 0)
				itemOption.Add(new OptionType(option1Type, operator1, value1));
			if (option2Type != 0 && value2 != 0)
				itemOption.Add(new OptionType(option2Type, operator2, value2));
			if (option3Type != 0 && value3 != 0)
				itemOption.Add(new OptionType(option3Type, operator3, value3));
			if (option4Type != 0 && value4 != 0)
				itemOption.Add(new OptionType(option4Type, operator4, value4));

            this.soulGetGuardianID = SoulGetGuardianId;
            this.soulNeedCnt = SoulNeedCnt;
            this.useAllRoundStoneMaxCount = UseAllRoundStoneMaxCount;
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Explanation
        {
            get
            {
                return explanation;
            }
        }

        public int Lv
        {
            get
            {
                return lv;
            }
        }

        public ClassType EquipClass
        {
            get
            {
                return equipClass;
            }
        }

        public int Grade
        {
            get
            {
                return grade;
            }
        }

        public Server.ITEM_TYPE ItemType
        {
            get
            {
                return itemType;
            }
        }

        public int EnableSale
        {
            get
            {
                return enableSale;
            }
        }

        public int StackMaxCount
        {
            get
            {
                return stackMaxCount;
            }
        }

        public int BuyMaxCount
        {
            get
            {
                return buyMaxCount;
            }
        }

        public int BundleCount
        {
            get
            {
                return bundleCount;
            }
        }

        public int BundleBaseID
        {
            get
            {
                return bundleBaseID;
            }
        }

        public int PriceBuy
        {
            get
            {
                return priceBuy;
            }
        }

        public int PriceSell
        {
            get
            {
                return priceSell;
            }
        }

        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }

        public float AttackDamage
        {
            get
            {
                return attackDamage;
            }
        }

        public float Defense
        {
            get
            {
                return defense;
            }
        }

		public int EnchantCount
		{
			get
			{
				return enchantCount;
			}
		}

		public REWARD_TYPE CashType
		{
			get
			{
				return cashType;
			}
		}


		public string PrefabName
		{
			get
			{
				return prefabName;
			}
		}
		[SerializeField]
		public string SkinWeaponName
		{
			get
			{
				int weaponLetterIndex = prefabName.Length - 6;
				return prefabName.Remove(weaponLetterIndex, 1).Insert(weaponLetterIndex, "W");
			}
		}
		public int Register
		{
			get
			{
				return register;
			}
		}

		public float RegisterChance
		{
			get
			{
				return registerChance;
			}
		}

		public float LuckyBoxChance
		{
			get
			{
				return luckyBoxChance;
			}
		}

		public ItemLobbyUiTabType StoreTapType
		{
			get
			{
				return storeTapType;
			}
		}

		public int ListOrder
		{
			get
			{
				return listOrder;
			}
		}

        public int SoulGetGuardianID
        {
            get
            {
                return soulGetGuardianID;
            }
        }

        public int SoulNeedCnt
        {
            get
            {
                return soulNeedCnt;
            }
        }
        public int UseAllRoundStoneMaxCount
        {
            get
            {
                return useAllRoundStoneMaxCount;
            }
        }
        public override string ToString()
		{
			return string.Format("Name:{0}, Lv:{1}, Grade:{2}, Explanation:{3}, CashType:{4}, EquipClass:{5}, Register:{6}", Name, Lv, grade, Explanation, cashType, EquipClass, Register);
		}
		public static string GetCashNameFromCashType(REWARD_TYPE cashType)
		{
			return GetCashNameFromCashType(cashType, false);
		}


		public static string GetCashNameFromCashType(REWARD_TYPE cashType, bool postposition)
		{
			if(postposition)
			{
				switch(cashType)
				{
				case REWARD_TYPE.eREWARD_GOLD: //골드
					return "골드가";
				case REWARD_TYPE.eREWARD_CRYSTAL: //크리스탈
					return "크리스탈이";
				case REWARD_TYPE.eREWARD_STAMINA: //스태미나
					return "스테미나가";
				case REWARD_TYPE.eREWARD_MEDAL: //메달
					return "메달이";
				case REWARD_TYPE.eREWARD_HUNTER_POINT: //헌터 포인트
					return "헌터포인트가";
				default:
					Debug.LogError(string.Format("Invalid Type {0}", cashType));
					return string.Empty;
				}

			}


			switch(cashType)
			{
			case REWARD_TYPE.eREWARD_GOLD: //골드
                return "골드";
			case REWARD_TYPE.eREWARD_CRYSTAL: //크리스탈
                return "크리스탈";
			case REWARD_TYPE.eREWARD_STAMINA: //스태미나
                return "스테미나";
			case REWARD_TYPE.eREWARD_MEDAL: //메달
                return "메달";
			case REWARD_TYPE.eREWARD_HUNTER_POINT: //헌터 포인트
                return "헌터포인트";
			default:
				Debug.LogError(string.Format("Invalid Type {0}", cashType));
				return string.Empty;
			}
		}
        public static string GetCashIconNameFromCashType(REWARD_TYPE cashType)
        {
            switch (cashType)
            {
                case REWARD_TYPE.eREWARD_GOLD: //골드
                    return "IconGold";
                case REWARD_TYPE.eREWARD_CRYSTAL: //크리스탈
                    return "IconCrystal";
                case REWARD_TYPE.eREWARD_STAMINA: //스태미나
                    return "IconGem";
                case REWARD_TYPE.eREWARD_HUNTER_POINT: //헌터 포인트
                    return "iconRaidPoint";

                default:
                    Debug.LogError(string.Format("GetCashSpriteNameFromItemInfo Error~!"));
                    break;
            }
            return string.Empty;
        }
        public static string GetCashSpriteNameFromItemInfo(NormalItemAttribute p_Item)
		{
			switch(p_Item.cashType)
			{
			case REWARD_TYPE.eREWARD_GOLD: //골드
				return "IconGold";
			case REWARD_TYPE.eREWARD_CRYSTAL: //크리스탈
				return "IconCrystal";
			case REWARD_TYPE.eREWARD_STAMINA: //스태미나
				return "IconGem";
			case REWARD_TYPE.eREWARD_HUNTER_POINT: //헌터 포인트
				return "iconRaidPoint";

			default:
				Debug.LogError(string.Format("GetCashSpriteNameFromItemInfo Error~!"));
				break;
			}
			return string.Empty;
		}

		public static string GradeToString(NormalItemAttribute p_Item)
		{
			if(p_Item.storeTapType == ItemLobbyUiTabType.ETC || p_Item.storeTapType == ItemLobbyUiTabType.POTION )
				return "소모품";
			
			switch(p_Item.Grade)
			{
			case 1:
				return "일반";
			case 2:
				return "매직";
			case 3:
				return "에픽";
			case 4:
				return "유니크";
			case 5:
				return "레전드";
			}
			return "Error";
		}
		public static Color32 ColorByItemGrade(NormalItemAttribute p_Item)
		{
			switch(p_Item.Grade)
			{
			case 1:
				return new Color32(255, 255, 255, 255);
			case 2:
				return new Color32(164,237,51, 255);
			case 3:
				return new Color32(51,152,255, 255);
			case 4:
				return new Color32(233,110,255, 255);
			case 5:
				return new Color32(255,100,14, 255);
			}
			return Color.white;
		}
		public static string ColorCodeByItemGrade(NormalItemAttribute p_Item)
		{
			switch(p_Item.Grade)
			{
			case 1:
				return "#ffffff";
			case 2:
				return "#a4ed33";
			case 3:
				return "#3398ff";
			case 4:
				return "#e96eff";
			case 5:
				return "#ff640e";
			}
			return "#ffffff";
		}

		public static string GradeToString(int grade)
		{
			switch(grade)
			{
			case 1:
				return "일반";
			case 2:
				return "매직";
			case 3:
				return "에픽";
			case 4:
				return "유니크";
			case 5:
				return "레전드";
			}
			return "Error";
		}

		public static Texture LoadIconBgByGrade(int grade)
		{
			switch(grade)
			{
			case 2:
				return TG.GetIcon("Icon_BlankRare");
			case 3:
				return TG.GetIcon("Icon_BlankEpic");
			case 4:
				return TG.GetIcon("Icon_BlankUniq");
			case 5:
				return TG.GetIcon("Icon_BlankLegend");
			}
			return TG.GetIcon("Icon_Blank");
		}
		public static bool IsNormalGrade(NormalItemAttribute p_Item)
		{
			if(p_Item.Grade == 1)
				return true;
			else if(p_Item.Grade != 2 && p_Item.Grade != 3 && p_Item.Grade != 4)
				print (string.Format("Error item Grade :: {0}, id: {1}", p_Item.Grade, p_Item.Id));
			return false;
		}

		public static string GetGradeSpriteNameFromItemInfo(NormalItemAttribute p_Item)
		{
			switch(p_Item.Grade)
			{
			case 1:
				return string.Empty;
			case 2:
				return "iconRare";
			case 3:
				return "iconEpic";
			case 4:
				return "iconLegend";
				
			default:
				print (p_Item.Grade);
				Debug.LogError(string.Format("GetGradeSpriteNameFromItemInfo Error~!"));
				break;
			}
			return string.Empty;
		}

        public static bool IsEquipableItem(ITEM_TYPE itemType)
        {
            return (itemType == ITEM_TYPE.WEAPON || itemType == ITEM_TYPE.ARMOR || itemType == ITEM_TYPE.NECKLACE || itemType == ITEM_TYPE.EARRING || itemType == ITEM_TYPE.RING
                || itemType == ITEM_TYPE.Skin);
        }

        public static string GetEmptyGemIconFromiStyle_Weapon(int iStyle)
        {
            switch(iStyle)
            {
                case 1: return "Icon_Gem_Empty_WeaponA";
                case 2: return "Icon_Gem_Empty_WeaponB";
                case 3: return "Icon_Gem_Empty_WeaponC";
            }
            return "Error";
        }

        public static string GetEmptySlotNameFromiStyle_Weapon(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return GetLoc.Get("_빈삼각모양");
                case 2: return GetLoc.Get("_빈원형모양");
                case 3: return GetLoc.Get("_빈마퀴즈모양");
            }
            return "Error";
        }
        public static string GetEmptyGemIconFromiStyle_Armor(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return "Icon_Gem_Empty_ArmorA";
                case 2: return "Icon_Gem_Empty_ArmorB";
                case 3: return "Icon_Gem_Empty_ArmorC";
            }
            return "Error";
        }

        public static string GetEmptySlotNameFromiStyle_Armor(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return GetLoc.Get("_빈사각모양");
                case 2: return GetLoc.Get("_빈물방울모양");
                case 3: return GetLoc.Get("_빈별모양");
            }
            return "Error";
        }

    }
    [System.Serializable]
    public class EnchantAttribute
    {

        [SerializeField]
        private int upgrade;
        [SerializeField]
        private float successRate;
        [SerializeField]
        private float itemMount;
        [SerializeField]
        private int bonus;
        [SerializeField]
        private int perfectCrystal;

        public EnchantAttribute(int upgrade, float successRate, float itemMount, int bonus, int perfectCrystal)
        {
            this.upgrade = upgrade;
            this.successRate = successRate;
            this.itemMount = itemMount;
            this.bonus = bonus;
            this.perfectCrystal = perfectCrystal;
        }

        public int Upgrade
        {
            get
            {
                return upgrade;
            }
        }

        public float SuccessRate
        {
            get
            {
                return successRate;
            }
        }

        public float ItemMount
        {
            get
            {
                return itemMount;
            }
        }

        public int Bonus
        {
            get
            {
                return bonus;
            }
        }

        public int PerfectCrystal
        {
            get
            {
                return perfectCrystal;
            }
        }
    }
    [System.Serializable]
    public class GuildAttribute
    {
        [SerializeField]
		private int level;
        [SerializeField]
        private int needPoint;
        [SerializeField]
        private int peopleAmount;
        [SerializeField]
        private int exLevel;
        [SerializeField]
        private float exRatio;
        [SerializeField]
        private int goldLevel;
        [SerializeField]
        private float goldRatio;
        [SerializeField]
        private int hunterAtkLevel;
        [SerializeField]
        private float hunterAtkRatio;
        [SerializeField]
        private int hunterAtkUsePoint;
        [SerializeField]
        private int hunterHPLevel;
        [SerializeField]
        private float hunterHPRatio;
        [SerializeField]
        private int hunterHPUsePoint;
        [SerializeField]
        private int guardianAtkLevel;
        [SerializeField]
        private float guardianAtkRatio;
        [SerializeField]
        private int guardianAtkUsePoint;
        [SerializeField]
        private int guardianHPLevel;
        [SerializeField]
        private float guardianHPRatio;
        [SerializeField]
        private int guardianHPUsePoint;

		public GuildAttribute(int level, int needPoint, int peopleAmount, int exLevel, float exRatio, int goldLevel, float goldRatio, int hunterAtkLevel, float hunterAtkRatio, int hunterAtkUsePoint, int hunterHPLevel, float hunterHPRatio, int hunterHPUsePoint, int guardianAtkLevel, float guardianAtkRatio, int guardianAtkUsePoint, int guardianHPLevel, float guardianHPRatio, int guardianHPUsePoint)
        {
            this.level = level;
            this.needPoint = needPoint;
            this.peopleAmount = peopleAmount;
            this.exLevel = exLevel;
            this.exRatio = exRatio;
			this.goldLevel = goldLevel;
			this.goldRatio = goldRatio;
			this.hunterAtkLevel = hunterAtkLevel;
			this.hunterAtkRatio = hunterAtkRatio;
			this.hunterAtkUsePoint = hunterAtkUsePoint;
			this.hunterHPLevel = hunterHPLevel;
			this.hunterHPRatio = hunterHPRatio;
			this.hunterHPUsePoint = hunterHPUsePoint;
			this.guardianAtkLevel = guardianAtkLevel;
			this.guardianAtkRatio = guardianAtkRatio;
			this.guardianAtkUsePoint = guardianAtkUsePoint;
			this.guardianHPLevel = guardianHPLevel;
			this.guardianHPRatio = guardianHPRatio;
			this.guardianHPUsePoint = guardianHPUsePoint;
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public int NeedPoint
        {
            get
            {
                return needPoint;
            }
        }

        public int PeopleAmount
        {
            get
            {
                return peopleAmount;
            }
        }

        public int ExLevel
        {
            get
            {
                return exLevel;
            }
        }

        public float ExRatio
        {
            get
            {
                return exRatio;
            }
        }

        public int GoldLevel
        {
            get
            {
				return goldLevel;
            }
        }

        public float GoldRatio
        {
			get
			{
				return goldRatio;
			}
        }

		public int HunterAtkLevel
		{
			get
			{
				return hunterAtkLevel;
			}
		}

		public float HunterAtkRatio
		{
			get
			{
				return hunterAtkRatio;
			}
		}

		public int HunterAtkUsePoint
		{
			get
			{
				return hunterAtkUsePoint;
			}
		}

		public int HunterHPLevel
		{
			get
			{
				return hunterHPLevel;
			}
		}

		public float HunterHPRatio
		{
			get
			{
				return hunterHPRatio;
			}
		}

		public int HunterHPUsePoint
		{
			get
			{
				return hunterHPUsePoint;
			}
		}

		public int GuardianAtkLevel
		{
			get
			{
				return guardianAtkLevel;
			}
		}

		public float GuardianAtkRatio
		{
			get
			{
				return guardianAtkRatio;
			}
		}

		public int GuardianAtkUsePoint
		{
			get
			{
				return guardianAtkUsePoint;
			}
		}

		public int GuardianHPLevel
		{
			get
			{
				return guardianHPLevel;
			}
		}

		public float GuardianHPRatio
		{
			get
			{
				return guardianHPRatio;
			}
		}

		public int GuardianHPUsePoint
		{
			get
			{
				return guardianHPUsePoint;
			}
		}
	}
    [System.Serializable]
    public class GuildWarCardAttribute
    {
        [SerializeField]
		private int index;
        [SerializeField]
		private int cardID;
		[SerializeField]
		private string cardName;
		[SerializeField]
		private string cardDesc;
		[SerializeField]
		private int cardCost;
		[SerializeField]
		private string cardIcon;
		[SerializeField]
		private string cardThumIcon;
		[SerializeField]
		private GuildWarCard.CardApplyTarget cardApplyTarget;
		[SerializeField]
		private GuildWarCard.CardAffectType cardAffectType;
		[SerializeField]
		private int coolTime;
		[SerializeField]
		private float value1;
		[SerializeField]
		private float value2;
		[SerializeField]
		private float value3;
		[SerializeField]
		private string cardEffect;

        public GuildWarCardAttribute(int index, int cardID, string cardName, string cardDesc, int cardCost, string cardIcon, string cardThumIcon, GuildWarCard.CardApplyTarget cardApplyTarget, GuildWarCard.CardAffectType cardAffectType, int coolTime, float value1, float value2, float value3, string cardEffect)
        {
            this.index = index;
            this.cardID = cardID;
			this.cardName = cardName;
			this.cardDesc = cardDesc;
			this.cardCost = cardCost;
			this.cardIcon = cardIcon;
			this.cardThumIcon = cardThumIcon;
			this.cardApplyTarget = cardApplyTarget;
			this.cardAffectType = cardAffectType;
			this.coolTime = coolTime;
			this.value1 = value1;
			this.value2 = value2;
			this.value3 = value3;
			this.cardEffect = cardEffect;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public int CardID
        {
            get
            {
				return cardID;
            }
        }

        public string CardName
        {
            get
            {
				return cardName;
            }
        }

        public string CardDesc
        {
            get
            {
				return cardDesc;
            }
        }

        public int CardCost
        {
            get
            {
				return cardCost;
            }
        }

        public string CardIcon
        {
            get
            {
				return cardIcon;
            }
        }

        public string CardThumIcon
        {
            get
            {
				return cardThumIcon;
            }
        }

        public GuildWarCard.CardApplyTarget CardApplyTarget
        {
            get
            {
				return cardApplyTarget;
            }
        }

        public GuildWarCard.CardAffectType CardAffectType
        {
            get
            {
				return cardAffectType;
            }
        }

        public int CoolTime
        {
            get
            {
				return coolTime;
            }
        }

        public float Value1
        {
            get
            {
				return value1;
            }
        }

        public float Value2
        {
            get
            {
				return value2;
            }
        }

        public float Value3
        {
            get
            {
				return value3;
            }
        }

        public string CardEffect
        {
            get
            {
				return cardEffect;
            }
        }
    }

	[System.Serializable]
	public class DefenceCastleAttribute
	{
		public static int MaxGrade = 0;

        [SerializeField]
        private int buildStep;
        [SerializeField]
        private int populationLimitLV;
        [SerializeField]
        private int population;
        [SerializeField]
        private int populationConsumeGold;
        [SerializeField]
        private int populationConsumeCrystal;
		public DefenceCastleAttribute(int buildStep, int populationLimitLV, int population, int populationConsumeGold, int populationConsumeCrystal)
		{
			this.buildStep = buildStep;
			this.populationLimitLV = populationLimitLV;
			this.population = population;
			this.populationConsumeGold = populationConsumeGold;
			this.populationConsumeCrystal = populationConsumeCrystal;
		}

        public int BuildStep
        {
            get
            {
                return buildStep;
            }
        }

        public int PopulationLimitLV
        {
            get
            {
                return populationLimitLV;
            }
        }

        public int Population
        {
            get
            {
                return population;
            }
        }

        public int PopulationConsumeGold
        {
            get
            {
                return populationConsumeGold;
            }
        }

        public int PopulationConsumeCrystal
        {
            get
            {
                return populationConsumeCrystal;
            }
        }
    }
    [System.Serializable]
    public class CostAttribute
    {
        [SerializeField]
        private int lV;
        [SerializeField]
        private int searchCost;
        [SerializeField]
        private int registerChanceCost;
        [SerializeField]
        private int hPPotionCost;
        [SerializeField]
        private int sPPotionCost;
        [SerializeField]
        private int itemGachaCost;
        [SerializeField]
        private int weaponGachaCost;
        [SerializeField]
        private int armorGachaCost;
        [SerializeField]
        private int accessoryGachaCost;
        [SerializeField]
        private int itemCrystalGachaCost;
        [SerializeField]
        private int leagueCost;
        [SerializeField]
		private float attackRevisionRatio;

		public CostAttribute(int lV, int searchCost, int registerChanceCost, int hPPotionCost, int sPPotionCost, int itemGachaCost, int weaponGachaCost, int armorGachaCost, int accessoryGachaCost, int itemCrystalGachaCost, int leagueCost, float attackRevisionRatio)
        {
            this.lV = lV;
            this.searchCost = searchCost;
            this.registerChanceCost = registerChanceCost;
            this.hPPotionCost = hPPotionCost;
            this.sPPotionCost = sPPotionCost;
            this.itemGachaCost = itemGachaCost;
            this.weaponGachaCost = weaponGachaCost;
            this.armorGachaCost = armorGachaCost;
            this.accessoryGachaCost = accessoryGachaCost;
            this.itemCrystalGachaCost = itemCrystalGachaCost;
            this.leagueCost = leagueCost;
			this.attackRevisionRatio = attackRevisionRatio;
        }

        public int LV
        {
            get
            {
                return lV;
            }
        }

        public int SearchCost
        {
            get
            {
                return searchCost;
            }
        }

        public int RegisterChanceCost
        {
            get
            {
                return registerChanceCost;
            }
        }

        public int HPPotionCost
        {
            get
            {
                return hPPotionCost;
            }
        }

        public int SPPotionCost
        {
            get
            {
                return sPPotionCost;
            }
        }

        public int ItemGachaCost
        {
            get
            {
                return itemGachaCost;
            }
        }

        public int WeaponGachaCost
        {
            get
            {
                return weaponGachaCost;
            }
        }

        public int ArmorGachaCost
        {
            get
            {
                return armorGachaCost;
            }
        }

        public int AccessoryGachaCost
        {
            get
            {
                return accessoryGachaCost;
            }
        }

        public int ItemCrystalGachaCost
        {
            get
            {
                return itemCrystalGachaCost;
            }
        }

        public int LeagueCost
        {
            get
            {
                return leagueCost;
            }
        }

        public float AttackRevisionRatio
        {
            get
            {
                return attackRevisionRatio;
            }
        }
    }
    [System.Serializable]
    public class ChangeMoneyAttribute
    {
        [SerializeField]
		private int index;
        [SerializeField]
		private int group;
		[SerializeField]
		private int groupItemIndex;
		[SerializeField]
		private string iosProductID;
        [SerializeField]
        private string androidProductID;
        [SerializeField]
        private string tstoreProductID;
        [SerializeField]
        private string goldTitle;
        [SerializeField]
        private int gold;
        [SerializeField]
        private int goldCostCrystal;
        [SerializeField]
        private string goldIcon;
        [SerializeField]
        private string stageStaminaTitle;
        [SerializeField]
        private float stageStamina;
        [SerializeField]
		private float stageStaminaCostCrystal;
        [SerializeField]
        private string stageStaminaIcon;
        [SerializeField]
        private string crystalTitle;
        [SerializeField]
        private int crystal;
        [SerializeField]
		private float iosCrystalDollar;
        [SerializeField]
		private int androidCrystalWon;
        [SerializeField]
        private string crystalIcon;

		public ChangeMoneyAttribute(int index, int group, int groupItemIndex, string iosProductID, string androidProductID, string tstoreProductID, string goldTitle, int gold, int goldCostCrystal, string goldIcon, string stageStaminaTitle, float stageStamina, float stageStaminaCostCrystal, string stageStaminaIcon, string crystalTitle, int crystal, float iosCrystalDollar, int androidCrystalWon, string crystalIcon)
        {
            this.index = index;
			this.group = group;
			this.groupItemIndex = groupItemIndex;
			this.iosProductID = iosProductID;
            this.androidProductID = androidProductID;
            this.tstoreProductID = tstoreProductID;
            this.goldTitle = goldTitle;
            this.gold = gold;
            this.goldCostCrystal = goldCostCrystal;
            this.goldIcon = goldIcon;
            this.stageStaminaTitle = stageStaminaTitle;
            this.stageStamina = stageStamina;
            this.stageStaminaCostCrystal = stageStaminaCostCrystal;
            this.stageStaminaIcon = stageStaminaIcon;
            this.crystalTitle = crystalTitle;
            this.crystal = crystal;
            this.iosCrystalDollar = iosCrystalDollar;
            this.androidCrystalWon = androidCrystalWon;
            this.crystalIcon = crystalIcon;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

		public int Group
		{
			get
			{
				return group;
			}
		}

		public int GroupItemIndex
		{
			get
			{
				return groupItemIndex;
			}
		}

		public string IosProductID
		{
			get
			{
				return iosProductID;
			}
		}

        public string AndroidProductID
        {
            get
            {
                return androidProductID;
            }
        }

        public string TstoreProductID
        {
            get
            {
                return tstoreProductID;
            }
        }

        public string GoldTitle
        {
            get
            {
                return goldTitle;
            }
        }

        public int Gold
        {
            get
            {
                return gold;
            }
        }

        public int GoldCostCrystal
        {
            get
            {
                return goldCostCrystal;
            }
        }

        public string GoldIcon
        {
            get
            {
                return goldIcon;
            }
        }

        public string StageStaminaTitle
        {
            get
            {
                return stageStaminaTitle;
            }
        }

        public float StageStamina
        {
            get
            {
                return stageStamina;
            }
        }

        public float StageStaminaCostCrystal
        {
            get
            {
                return stageStaminaCostCrystal;
            }
        }

        public string StageStaminaIcon
        {
            get
            {
                return stageStaminaIcon;
            }
        }

        public string CrystalTitle
        {
            get
            {
                return crystalTitle;
            }
        }

        public int Crystal
        {
            get
            {
                return crystal;
            }
        }

        public float IosCrystalDollar
        {
            get
            {
                return iosCrystalDollar;
            }
        }

        public int AndroidCrystalWon
        {
            get
            {
                return androidCrystalWon;
            }
        }

        public string CrystalIcon
        {
            get
            {
                return crystalIcon;
            }
        }
    }

	[System.Serializable]
	public class LuckyBoxAttribute
	{
		[SerializeField]
		private int index;
		[SerializeField]
		private string name;
		[SerializeField]
		private bool isPreview;
		[SerializeField]
		private string explanation;
		[SerializeField]
		private REWARD_TYPE cashType;
		[SerializeField]
		private int price;
        [SerializeField]
        private string prefabName;

        [SerializeField]
        private float starRatio1;
        [SerializeField]
        private float starRatio2;
        [SerializeField]
        private float starRatio3;
        [SerializeField]
        private float starRatio4;
        [SerializeField]
        private float starRatio5;
        [SerializeField]
        private float starRatio6;

		public LuckyBoxAttribute(int index, string name, bool isPreview, string explanation ,int cashType, int price, string prefabName, 
            float starRatio1,
            float starRatio2,
            float starRatio3,
            float starRatio4,
            float starRatio5,
            float starRatio6)
		{
			this.index = index;
			this.name = name;
			this.isPreview = isPreview;
			this.explanation = explanation;
			this.cashType = (REWARD_TYPE) cashType;
			this.price = price;
            this.prefabName = prefabName.Trim(new char[] { ' ', '?' });  // 값 사이에 ' '이 붙어있는 문제 수정

            this.starRatio1 = starRatio1;
            this.starRatio2 = starRatio2;
            this.starRatio3 = starRatio3;
            this.starRatio4 = starRatio4;
            this.starRatio5 = starRatio5;
            this.starRatio6 = starRatio6;
		}

		public int Index
		{
			get
			{
				return index;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public bool IsPreview
		{
			get
			{
				return isPreview;
			}
		}

		public string Explanation
		{
			get
			{
				return explanation;
			}
		}

		public REWARD_TYPE CashType
		{
			get
			{
				return cashType;
			}
		}

		public int Price
		{
			get
			{
				return price;
			}
		}

        public string PrefabName
        {
            get
            {
                return prefabName;
            }
        }

        public float StarRatio1
        {
            get
            {
                return starRatio1;
            }
        }
        public float StarRatio2
        {
            get
            {
                return starRatio2;
            }
        }
        public float StarRatio3
        {
            get
            {
                return starRatio3;
            }
        }
        public float StarRatio4
        {
            get
            {
                return starRatio4;
            }
        }
        public float StarRatio5
        {
            get
            {
                return starRatio5;
            }
        }
        public float StarRatio6
        {
            get
            {
                return starRatio6;
            }
        }
    }

	[System.Serializable]
	public class TutorialAttribute
	{
		public enum ConditionType
		{
			NONE = 0,
			SELF_CONFIRM = 1,
			TARGET_OBJECT_CLICK = 2,
            SPECIAL = 3,
		}

		[SerializeField]
		private int index;
		[SerializeField]
		private float initLockTime;
		[SerializeField]
		private string continueStep;
		[SerializeField]
		private string sentence;
		[SerializeField]
		private ConditionType condition;
		[SerializeField]
		private string clickTarget;
		[SerializeField]
		private float arrowX;
		[SerializeField]
		private float arrowY;
		[SerializeField]
		private float arrowRotate;

		public TutorialAttribute(int index, float initLockTime, string continueStep, string sentence, int condition, string clickTarget, float arrowX, float arrowY, float arrowRotate)
		{
			this.index = index;
			this.initLockTime = initLockTime;
			this.continueStep = continueStep;
			this.sentence = sentence;
			this.condition = (ConditionType) condition;
			this.clickTarget = clickTarget;
			this.arrowX = arrowX;
			this.arrowY = arrowY;
			this.arrowRotate = arrowRotate;
		}

		public int Index
		{
			get
			{
				return index;
			}
		}

		public float InitLockTime
		{
			get
			{
				return initLockTime;
			}
		}

		public string ContinueStep
		{
			get
			{
				return continueStep;
			}
		}

		public string Sentence
		{
			get
			{
				return sentence;
			}
		}

		public ConditionType Condition
		{
			get
			{
				return condition;
			}
		}

		public string ClickTarget
		{
			get
			{
				return clickTarget;
			}
		}

		public float ArrowX
		{
			get
			{
				return arrowX;
			}
		}

		public float ArrowY
		{
			get
			{
				return arrowY;
			}
		}

		public float ArrowRotate
		{
			get
			{
				return arrowRotate;
			}
		}
	}

	[System.Serializable]
	public class DwarfAttribute
	{
		[SerializeField]
		private int dwarfItemID;
		[SerializeField]
		private string prefabName;
		[SerializeField]
		private int attackedCount;
		[SerializeField]
		private float runSpeed;
		[SerializeField]
		private float comeOnRate;
		[SerializeField]
		private float sumComeOnRate;
		[SerializeField]
		private float goldRate;
		[SerializeField]
		private float goldValue;
		[SerializeField]
		private float dropRate;
		[SerializeField]
		private int dropCountMin;
		[SerializeField]
		private int dropCountMax;
		[SerializeField]
		private float[] dropItemRate;
		[SerializeField]
		private int[] dropItemID;

		public DwarfAttribute(int dwarfItemID, string prefabName, int attackedCount, float runSpeed, float comeOnRate, float sumComeOnRate, float goldRate, float goldValue, float dropRate, int dropCountMin, int dropCountMax, float[] dropItemRate, int[] dropItemID)
		{
			this.dwarfItemID = dwarfItemID;
			this.prefabName = prefabName;
			this.attackedCount = attackedCount;
			this.runSpeed = runSpeed;
			this.comeOnRate = comeOnRate;
			this.sumComeOnRate = sumComeOnRate;
			this.goldRate = goldRate;
			this.goldValue = goldValue;
			this.dropRate = dropRate;
			this.dropCountMin = dropCountMin;
			this.dropCountMax = dropCountMax;
			this.dropItemRate = dropItemRate;
			this.dropItemID = dropItemID;
		}

		public int DwarfItemID
		{
			get
			{
				return dwarfItemID;
			}
		}

		public string PrefabName
		{
			get
			{
				return prefabName;
			}
		}

		public int AttackedCount
		{
			get
			{
				return attackedCount;
			}
		}

		public float RunSpeed
		{
			get
			{
				return runSpeed;
			}
		}

		public float ComeOnRate
		{
			get
			{
				return comeOnRate;
			}
		}

		public float SumComeOnRate
		{
			get
			{
				return sumComeOnRate;
			}
		}

		public float GoldDropRate
		{
			get
			{
				return goldRate;
			}
		}

		public float GoldValue
		{
			get
			{
				return goldValue;
			}
		}

		public float DropRate
		{
			get
			{
				return dropRate;
			}
		}

		public int DropCountMin
		{
			get
			{
				return dropCountMin;
			}
		}

		public int DropCountMax
		{
			get
			{
				return dropCountMax;
			}
		}

		public float[] DropItemRate
		{
			get
			{
				return dropItemRate;
			}
		}

		public int[] DropItemID
		{
			get
			{
				return dropItemID;
			}
		}
	}
	[System.Serializable]
	public class LoadingImage
	{
		public string imageName;
		public int guardianID;

		public LoadingImage(string imageName, int guardianID )
		{
			this.imageName = imageName;
			this.guardianID = guardianID;
		}
	}

	[System.Serializable]
	public class HelpWord
	{
		public string keyword;
		public string value;
		public string resourceImage;
		public string webImage;

		public HelpWord(string keyword, string value, string resourceImage, string webImage)
		{
			this.keyword = keyword;
			this.value = value;
			this.resourceImage = resourceImage;
			this.webImage = webImage;
		}
	}
    [System.Serializable]
    public class AttendEventData
    {
        public int day;
		public REWARD_TYPE giftType;
        public int giftvalue;
        public int attendeventtable;
        public int giftamount;
        public int bonuscrystalamount;

        public int lastDay; // 이벤트가 끝나는 마지막 날

        public AttendEventData(int day, int giftType, int giftvalue, int attendeventtable, int giftamount, int bonuscrystalamount, int lastDay)
        {
            this.day = day;
			this.giftType = (REWARD_TYPE) giftType;
            this.giftvalue = giftvalue;
            this.attendeventtable = attendeventtable;
            this.giftamount = giftamount;
            this.bonuscrystalamount = bonuscrystalamount;
            this.lastDay = lastDay;
        }

        // 심사 서버인 경우 크리스탈 대신 골드로 지급
        public REWARD_TYPE GiftType
        {
            get {
                if (GHGlobal.IsSimsaServer)
                {
                    if (giftType == REWARD_TYPE.eREWARD_CRYSTAL || giftType == REWARD_TYPE.eREWARD_CRYSTAL_PAY)
                    {
                        giftType = REWARD_TYPE.eREWARD_GOLD;
                    }
                }
                return giftType;
            }
        }
    }
	[System.Serializable]
	public class ActionTypeIcon
	{
		public int ID;
		public string IconIndex;

		public ActionTypeIcon(int id, string iconIndex)
		{
			ID = id;
			IconIndex = iconIndex;
		}
	}

	[System.Serializable]
	public class ConfigData
	{
		[SerializeField]
		private string key;
		[SerializeField]
        private float value;

		public ConfigData(string key, float value)
		{
			this.key = key;
			this.value = value;
		}
		public string Key
		{
			get
			{
				return key;
			}
		}

        public float Value
        {
            get
            {
                return value;
            }
        }
    }

    [System.Serializable]
    public class ConfigStringData
    {
        [SerializeField]
        private string key;
        [SerializeField]
        private string _value;



        public ConfigStringData(string key, string value)
        {
            this.key = key;
            this._value = value;
        }
        public string Key
        {
            get
            {
                return key;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }
    }

	public class GuardianCollectRateAttributeRate
	{
		public float rateSum = 0;
		public List<GuardianAttribute> list = new List<GuardianAttribute>();
	}
    [System.Serializable]
    public class GuardianAttribute
    {
        // Exceed: the exp this guardian gives as material, and the two guardians it can exceed.
        [SerializeField]
        private int exceedGuardianAddExp;
        [SerializeField]
        private int exceedTargetGuardianID1;
        [SerializeField]
        private int exceedTargetGuardianID2;

        public int ExceedGuardianAddExp { get { return exceedGuardianAddExp; } }
        public int ExceedTargetGuardianID1 { get { return exceedTargetGuardianID1; } }
        public int ExceedTargetGuardianID2 { get { return exceedTargetGuardianID2; } }

        [SerializeField]
		private int id;
        [SerializeField]
		private int guardianBaseID;
        [SerializeField]
		private int startLV;
        [SerializeField]
		private int maxLV;
        [SerializeField]
		private int starGrade;
        [SerializeField]
		private int maxGrade;
        [SerializeField]
		private int buyPriceHunterPoint;
        [SerializeField]
		private int buyPriceCrystal;
        [SerializeField]
		private float dungeonCollectRate;
        [SerializeField]
		private float pointGachaGradeRate;
        [SerializeField]
		private float cashGachaGradeRate;
        [SerializeField]
		private Attackable.MonsterElement attributeType;
        [SerializeField]
        private float attributePower;
        [SerializeField]
        private int activeID;
        [SerializeField]
        private int revivalCrystal;
        /// <summary>
        /// 가디언 각성에서 쓸 수 있는 최대 횟수
        /// 해당 수치만큼 각성시킬 수 있다.
        /// </summary>
        [SerializeField]
        private int maxAwakeCount;

		public GuardianAttribute(int id, int guardianBaseID, int startLV, int maxLV, int starGrade, int maxGrade, int buyPriceHunterPoint, int buyPriceCrystal, float dungeonCollectRate, float pointGachaGradeRate, float cashGachaGradeRate, 
            int attributeType, float attributePower, int activeID, int revivalCrystal, int maxAwakeCount)
        {
            this.id = id;
            this.guardianBaseID = guardianBaseID;
            this.startLV = startLV;
            this.maxLV = maxLV;
            this.starGrade = starGrade;
            this.maxGrade = maxGrade;
            this.buyPriceHunterPoint = buyPriceHunterPoint;
            this.buyPriceCrystal = buyPriceCrystal;
            this.dungeonCollectRate = dungeonCollectRate;
            this.pointGachaGradeRate = pointGachaGradeRate;
            this.cashGachaGradeRate = cashGachaGradeRate;
            this.attributeType = (Attackable.MonsterElement)attributeType;
            this.attributePower = attributePower;
            this.activeID = activeID;
            this.revivalCrystal = revivalCrystal;
            this.maxAwakeCount = maxAwakeCount;
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public int GuardianBaseID
        {
            get
            {
                return guardianBaseID;
            }
        }

        public int StartLV
        {
            get
            {
                return startLV;
            }
        }

        public int MaxLV
        {
            get
            {
                return maxLV;
            }
        }

        public int StarGrade
        {
            get
            {
                return starGrade;
            }
        }

        public int MaxGrade
        {
            get
            {
                return maxGrade;
            }
        }

        public int BuyPriceHunterPoint
        {
            get
            {
                return buyPriceHunterPoint;
            }
        }

        public int BuyPriceCrystal
        {
            get
            {
                return buyPriceCrystal;
            }
        }

        public float DungeonCollectRate
        {
            get
            {
                return dungeonCollectRate;
            }
        }

        public float PointGachaGradeRate
        {
            get
            {
                return pointGachaGradeRate;
            }
        }

        public float CashGachaGradeRate
        {
            get
            {
                return cashGachaGradeRate;
            }
        }

        public Attackable.MonsterElement AttributeType
        {
            get
            {
                return attributeType;
            }
        }

        public float AttributePower
        {
            get
            {
                return attributePower;
            }
        }

        public int PassiveID
        {
            get
            {
                Debug.LogWarning("사용하지 않는 속성입니다. 삭제해주세요");
                return 850001;
            }
        }

        public int ActiveID
        {
            get
            {
                return activeID;
            }
        }

        public int RevivalCrystal
        {
            get
            {
                return revivalCrystal;
            }
        }
        public int MaxAwakeCount
        {
            get
            {
                return maxAwakeCount;
            }
        }
    }

    [System.Serializable]
    public class GuardianSkillAttribute
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private string skillName;
        [SerializeField]
        private float skillDamageRatio;
        [SerializeField]
        private float coolTime;
        [SerializeField]
        private float value4;
        [SerializeField]
        private float value3;
        [SerializeField]
        private float value2;
        [SerializeField]
        private float value1;
        [SerializeField]
        private float continueTime;
        [SerializeField]
        private float nextFsm;
        [SerializeField]
        private float skill2value4;
        [SerializeField]
        private float skill2value3;
        [SerializeField]
        private float skill2value2;
        [SerializeField]
        private float skill2value1;
        [SerializeField]
        private float skill2continueTime;
        [SerializeField]
        private float skill2nextFsm;
        [SerializeField]
        private float skill3value4;
        [SerializeField]
        private float skill3value3;
        [SerializeField]
        private float skill3value2;
        [SerializeField]
        private float skill3value1;
        [SerializeField]
        private float skill3continueTime;
        [SerializeField]
        private float skill3nextFsm;
        [SerializeField]
        private float maxLevel;
        [SerializeField]
        private float reduceCoolTime;
        [SerializeField]
        private string iconName;
        [SerializeField]
        private string explain;


        public GuardianSkillAttribute(int id, string skillName, float skillDamageRatio, float coolTime, float value4, float value3, float value2, float value, float continueTime, float nextFsm, float skill2value4, float skill2value3, float skill2value2, float skill2value, float skill2continueTime, float skill2nextFsm, float skill3value4, float skill3value3, float skill3value2, float skill3value, float skill3continueTime, float skill3nextFsm, int maxLevel, float reduceCoolTime, string iconName, string explain)
        {
            this.id = id;
            this.skillName = skillName;
            this.skillDamageRatio = skillDamageRatio;
            this.coolTime = coolTime;
            this.value4 = value4;
            this.value3 = value3;
            this.value2 = value2;
            this.value1 = value;
            this.continueTime = continueTime;
            this.nextFsm = nextFsm;
            this.skill2value4 = skill2value4;
            this.skill2value3 = skill2value3;
            this.skill2value2 = skill2value2;
            this.skill2value1 = skill2value;
            this.skill2continueTime = skill2continueTime;
            this.skill2nextFsm = skill2nextFsm;
            this.skill3value4 = skill3value4;
            this.skill3value3 = skill3value3;
            this.skill3value2 = skill3value2;
            this.skill3value1 = skill3value;
            this.skill3continueTime = skill3continueTime;
            this.skill3nextFsm = skill3nextFsm;
            this.maxLevel = maxLevel;
            this.reduceCoolTime = reduceCoolTime;
            this.iconName = iconName;
            this.explain = explain;
        }

        public GuardianSkillAttribute(RaidBossAttackAttribute raidBossAttackAttribute)
        {
            skillDamageRatio = raidBossAttackAttribute.DamageRatio;
            coolTime = raidBossAttackAttribute.CoolTime;
            value4 = raidBossAttackAttribute.Value4;
            value3 = raidBossAttackAttribute.Value3;
            value2 = raidBossAttackAttribute.Value2;
            value1 = raidBossAttackAttribute.Value1;
            continueTime = raidBossAttackAttribute.ContinueTime;
            skill2value4 = raidBossAttackAttribute.Value4;
            skill2value3 = raidBossAttackAttribute.Value3;
            skill2value2 = raidBossAttackAttribute.Value2;
            skill2value1 = raidBossAttackAttribute.Value1;
            skill2continueTime = raidBossAttackAttribute.ContinueTime;
            skill3value4 = raidBossAttackAttribute.Value4;
            skill3value3 = raidBossAttackAttribute.Value3;
            skill3value2 = raidBossAttackAttribute.Value2;
            skill3value1 = raidBossAttackAttribute.Value1;
            skill3continueTime = raidBossAttackAttribute.ContinueTime;

        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public string SkillName
        {
            get
            {
                return skillName;
            }
        }

        public float SkillDamageRatio
        {
            get
            {
                return skillDamageRatio;
            }
        }

        public float CoolTime
        {
            get
            {
                return coolTime;
            }
        }

        public float Value4
        {
            get
            {
                return value4;
            }
        }

        public float Value3
        {
            get
            {
                return value3;
            }
        }

        public float Value2
        {
            get
            {
                return value2;
            }
        }

        public float Value1
        {
            get
            {
                return value1;
            }
        }

        public float ContinueTime
        {
            get
            {
                return continueTime;
            }
        }

        public float NextFsm
        {
            get
            {
                return nextFsm;
            }
        }

        public float skill2Value4
        {
            get
            {
                return skill2value4;
            }
        }

        public float skill2Value3
        {
            get
            {
                return skill2value3;
            }
        }

        public float skill2Value2
        {
            get
            {
                return skill2value2;
            }
        }

        public float skill2Value1
        {
            get
            {
                return skill2value1;
            }
        }

        public float skill2ContinueTime
        {
            get
            {
                return skill2continueTime;
            }
        }

        public float skill2NextFsm
        {
            get
            {
                return skill2nextFsm;
            }
        }

        public float skill3Value4
        {
            get
            {
                return skill3value4;
            }
        }

        public float skill3Value3
        {
            get
            {
                return skill3value3;
            }
        }

        public float skill3Value2
        {
            get
            {
                return skill3value2;
            }
        }

        public float skill3Value1
        {
            get
            {
                return skill3value1;
            }
        }

        public float skill3ContinueTime
        {
            get
            {
                return skill3continueTime;
            }
        }

        public float skill3NextFsm
        {
            get
            {
                return skill3nextFsm;
            }
        }

        public float MaxLevel
        {
            get
            {
                return maxLevel;
            }
        }

        public float ReduceCoolTime
        {
            get
            {
                return reduceCoolTime;
            }
        }

        public string IconName
        {
            get
            {
                return iconName;
            }
        }

        public string Explain
        {
            get
            {
                return explain;
            }
        }
    }

    [System.Serializable]
    public class RuneInfoAttribute
    {
        [SerializeField]
        private int id;
        [HideInInspector]
        public string Name
        {

            get {
                string s1 = GetLoc.Get( string.Format( "_RuneNamePrefix_G:{0}_A:{1}", runeGrade, ( int )runeAttributeType ) );
                string s2 = GetLoc.Get(string.Format("_RuneNameEndfix_S:{0}", runeStatusType));
                return s1 + s2;
            }

        }

        [SerializeField]
        private string iconIndex;
        [SerializeField]
        private int runeGrade;
        [SerializeField]
        private Attackable.MonsterElement runeAttributeType;
        [SerializeField]
        private int runeStatusType;
        [SerializeField]
        private int optionType1;
        [SerializeField]
        private float value1;
        [SerializeField]
        private int optionType2;
        [SerializeField]
        private float value2;
        [SerializeField]
        private string runeFirstname;
        [SerializeField]
        private string runeSecondname;

        public RuneInfoAttribute(int id, string iconIndex, int runeGrade, int runeAttributeType, int runeStatusType, int optionType1, float value1, int optionType2, float value2, string runeFirstname, string runeSecondname)
        {
            this.id = id;
            this.iconIndex = iconIndex;
            this.runeGrade = runeGrade;
			this.runeAttributeType = (Attackable.MonsterElement)runeAttributeType;
            this.runeStatusType = runeStatusType;
            this.optionType1 = optionType1;
            this.value1 = value1;
            this.optionType2 = optionType2;
            this.value2 = value2;
            this.runeFirstname = runeFirstname;
            this.runeSecondname = runeSecondname;
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }

        public int RuneGrade
        {
            get
            {
                return runeGrade;
            }
        }

        public Attackable.MonsterElement RuneAttributeType
        {
            get
            {
                return runeAttributeType;
            }
        }

        public int RuneStatusType
        {
            get
            {
                return runeStatusType;
            }
        }

        public int OptionType1
        {
            get
            {
                return optionType1;
            }
        }

        public float Value1
        {
            get
            {
                return value1;
            }
        }

        public int OptionType2
        {
            get
            {
                return optionType2;
            }
        }

        public float Value2
        {
            get
            {
                return value2;
            }
        }

        public string RuneFirstname
        {
            get
            {
                return runeFirstname;
            }
        }

        public string RuneSecondname
        {
            get
            {
                return runeSecondname;
            }
        }
    }
    [System.Serializable]
    public class RuneStatusAttribute
    {
        [SerializeField]
        private int lv;
        [SerializeField]
        private float runeAttack;
        [SerializeField]
        private float runeDamageReduction;
        [SerializeField]
        private float runeHP;
        [SerializeField]
        private float runeCritical;
        [SerializeField]
        private int runeNextExp;
        [SerializeField]
        private int runeFoodExp;
        [SerializeField]
        private int runeSell;

        public RuneStatusAttribute(int lv, float runeAttack, float runeDamageReduction, float runeHP, float runeCritical, int runeNextExp, int runeFoodExp, int runeSell)
        {
            this.lv = lv;
            this.runeAttack = runeAttack;
            this.runeDamageReduction = runeDamageReduction;
            this.runeHP = runeHP;
            this.runeCritical = runeCritical;
            this.runeNextExp = runeNextExp;
            this.runeFoodExp = runeFoodExp;
            this.runeSell = runeSell;
        }

        public int Lv
        {
            get
            {
                return lv;
            }
        }

        public float RuneAttack
        {
            get
            {
                return runeAttack;
            }
        }

        public float RuneDamageReduction
        {
            get
            {
                return runeDamageReduction;
            }
        }

        public float RuneHP
        {
            get
            {
                return runeHP;
            }
        }

        public float RuneCritical
        {
            get
            {
                return runeCritical;
            }
        }

        public int RuneNextExp
        {
            get
            {
                return runeNextExp;
            }
        }

        public int RuneFoodExp
        {
            get
            {
                return runeFoodExp;
            }
        }

        public int RuneSell
        {
            get
            {
                return runeSell;
            }
        }
    }
	[System.Serializable]
	public class AwakeningAttribute
	{
        [SerializeField]
        private int guardianID;
        [SerializeField]
        private AwakeningName awake1;
        [SerializeField]
        private AwakeningName awake2;
        [SerializeField]
        private AwakeningName awake3;
        [SerializeField]
        private AwakeningName awake4;
		[SerializeField]
		private int awake1Index;
		[SerializeField]
		private int awake2Index;
		[SerializeField]
		private int awake3Index;
		[SerializeField]
		private int awake4Index;

        public AwakeningAttribute(int guardianID, AwakeningName awake1, AwakeningName awake2, AwakeningName awake3, AwakeningName awake4,
			int awake1Index, int awake2Index, int awake3Index, int awake4Index)
        {
            this.guardianID = guardianID;
            this.awake1 = awake1;
            this.awake2 = awake2;
            this.awake3 = awake3;
            this.awake4 = awake4;
			this.awake1Index = awake1Index;
			this.awake2Index = awake2Index;
			this.awake3Index = awake3Index;
			this.awake4Index = awake4Index;
		}

        public int GuardianID
        {
            get
            {
                return guardianID;
            }
        }

        public AwakeningName Awake1
        {
            get
            {
                return awake1;
            }
        }

        public AwakeningName Awake2
        {
            get
            {
                return awake2;
            }
        }

        public AwakeningName Awake3
        {
            get
            {
                return awake3;
            }
        }

        public AwakeningName Awake4
        {
            get
            {
                return awake4;
            }
        }

		public int Awake1Index
		{
			get
			{
				return awake1Index;
			}
		}

		public int Awake2Index
		{
			get
			{
				return awake2Index;
			}
		}

		public int Awake3Index
		{
			get
			{
				return awake3Index;
			}
		}

		public int Awake4Index
		{
			get
			{
				return awake4Index;
			}
		}
	}

	[System.Serializable]
	public class AwakeningValueAttribute
	{
        [SerializeField]
        private AwakeningName awakeType;
        [SerializeField]
        private string valueType;
		[SerializeField]
		private int index;
        [SerializeField]
        private float awakeValue1;
        [SerializeField]
        private float awakeValue2;
        [SerializeField]
        private float awakeValue3;
        [SerializeField]
        private string awakeStringValue;

		[SerializeField]
		private string awakeIcon;
        [SerializeField]
        private string awakeName;
        [SerializeField]
        private string awakeExplanation;

        public AwakeningValueAttribute(AwakeningName awakeType, string valueType, int index, 
			float awakeValue1, float awakeValue2, float awakeValue3, 
			string awakeStringValue, string awakeIcon,
			string awakeName, 
			string awakeExplanation
			)
        {
            this.awakeType = awakeType;
            this.valueType = valueType;
            this.index = index;
            this.awakeValue1 = awakeValue1;
            this.awakeValue2 = awakeValue2;
            this.awakeValue3 = awakeValue3;
            this.awakeStringValue = awakeStringValue;

            this.awakeIcon = awakeIcon;
            this.awakeName = awakeName;
			this.awakeExplanation = awakeExplanation;
        }

        public AwakeningName AwakeType
        {
            get
            {
                return awakeType;
            }
        }

        public string ValueType
        {
            get
            {
                return valueType;
            }
        }

		public int Index
		{
			get
			{
				return index;
			}
		}

        public float AwakeValue1
        {
            get
            {
                return awakeValue1;
            }
        }

        public float AwakeValue2
        {
            get
            {
                return awakeValue2;
            }
        }

        public float AwakeValue3
        {
            get
            {
                return awakeValue3;
            }
        }

        public string AwakeStringValue
        {
            get
            {
                return awakeStringValue;
            }
        }

        public string AwakeIcon
        {
            get
            {
                return awakeIcon;
            }
        }

        public string AwakeName
        {
            get
            {
                return awakeName;
            }
        }

        public string AwakeExplanation
        {
            get
            {
                return awakeExplanation;
            }
        }
    }
    [System.Serializable]
    public class AwakeningSuperMaterialAttribute
    {
        [SerializeField]
        private int materialID;

        public AwakeningSuperMaterialAttribute(int materialID)
        {
            this.materialID = materialID;
        }

        public int MaterialID
        {
            get
            {
                return materialID;
            }
        }
    }
    [System.Serializable]
    public class AwakeningNotAbleSuperMaterialAttribute
    {
        [SerializeField]
        private int guardianID;

        public AwakeningNotAbleSuperMaterialAttribute(int guardianID)
        {
            this.guardianID = guardianID;
        }

        public int GuardianID
        {
            get
            {
                return guardianID;
            }
        }
    }
    [System.Serializable]
    public class InfiniteDungeonRewardAttribute
    {
        [SerializeField]
        private int topPercent;
        [SerializeField]
        private int rankReward;

        public InfiniteDungeonRewardAttribute(int topPercent, int rankReward)
        {
            this.topPercent = topPercent;
            this.rankReward = rankReward;
        }

        public int TopPercent
        {
            get
            {
                return topPercent;
            }
        }

        public int RankReward
        {
            get
            {
                return rankReward;
            }
        }
    }
    [System.Serializable]
    public class MonsterArenaAttribute
    {
        [SerializeField]
        private int index;
        [SerializeField]
        private string title;
        [SerializeField]
        private int point;
        [SerializeField]
        private REWARD_TYPE cashType;
        [SerializeField]
        private int itemID;
        [SerializeField]
        private int rewardMedal;

        public MonsterArenaAttribute(int index, string title, int point, int cashType, int itemID, int rewardMedal)
        {
            this.index = index;
            this.title = title;
            this.point = point;
            this.cashType = (REWARD_TYPE )cashType;
            this.itemID = itemID;
            this.rewardMedal = rewardMedal;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public int Point
        {
            get
            {
                return point;
            }
        }

        public REWARD_TYPE CashType
        {
            get
            {
                return cashType;
            }
        }

        public int ItemID
        {
            get
            {
                return itemID;
            }
        }

        public int RewardMedal
        {
            get
            {
                return rewardMedal;
            }
        }
    }
    [System.Serializable]
    public class InfiniteWarPlayCountRewardAttribute
    {
        [SerializeField]
        private int playCount;
        [SerializeField]
        private int rewardItemID;
        [SerializeField]
        private int rewardCount;

        public InfiniteWarPlayCountRewardAttribute(int playCount, int rewardItemID, int rewardCount)
        {
            this.playCount = playCount;
            this.rewardItemID = rewardItemID;
            this.rewardCount = rewardCount;
        }

        public int PlayCount
        {
            get
            {
                return playCount;
            }
        }

        public int RewardItemID
        {
            get
            {
                return rewardItemID;
            }
        }

        public int RewardCount
        {
            get
            {
                return rewardCount;
            }
        }
    }
    [System.Serializable]
    public class ItemUpgradeAttribute
    {
        public const int MAX_GRADE = 7;

        [SerializeField]
        private int level;
        public int[] consumeStone;

        public ItemUpgradeAttribute(int level, int[] consumeStone)
        {
            this.level = level;
            this.consumeStone = consumeStone;
        }

        public int Level
        {
            get
            {
                return level;
            }
        }
    }
	[System.Serializable]
	public class WindowDungeonTalkData
	{
		[SerializeField]
		private int talkID;
		[SerializeField]
		private List<WindowDungeonTalkDataInfo> talkData;

		public WindowDungeonTalkData( int talkID, List<WindowDungeonTalkDataInfo> talkData)
		{
			this.talkID = talkID;
			this.talkData = talkData;
		}

		public int TalkID
		{
			get{ return talkID; }
		}

		public List<WindowDungeonTalkDataInfo> TalkData
		{
			get{ return talkData; }
		}
	}

	[System.Serializable]
	public class WindowDungeonTalkDataInfo
	{
		public int talkUnitNumber;
		public string talkLoc;
	}
    [System.Serializable]
    public class GemInfoAttribute
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int gemGrade;
        [SerializeField]
        private int hunterType;
        [SerializeField]
        private int partsType;

        [SerializeField]
        private int gemAttributeType;
        [SerializeField]
        private float gemAttributePower;

        [SerializeField]
        private int sellPrice;
        [SerializeField]
        private string iconIndex;

        [SerializeField]
        private string name;

        public GemInfoAttribute(int id, int gemGrade, int hunterType, int partsType, int gemAttributeType, float gemAttributePower, int sellPrice, string iconIndex, string name)
        {
            this.id = id;
            this.gemGrade = gemGrade;
            this.hunterType = hunterType;
            this.partsType = partsType;
            this.gemAttributeType = gemAttributeType;
            this.gemAttributePower = gemAttributePower;
            this.sellPrice = sellPrice;
            this.iconIndex = iconIndex.Trim(new char[] { ' ', '?' });
            this.name = name;
        }

        public int ID
        {
            get
            {
                return id;
            }
        }
        public int GemGrade
        {
            get
            {
                return gemGrade;
            }
        }
        public int HunterType
        {
            get
            {
                return hunterType;
            }
        }
        public int PartsType
        {
            get
            {
                return partsType;
            }
        }
        public int GemAttributeType
        {
            get
            {
                return gemAttributeType;
            }
        }
        public float GemAttributePower
        {
            get
            {
                return gemAttributePower;
            }
        }
        public int SellPrice
        {
            get
            {
                return sellPrice;
            }
        }
        public string IconIndex
        {
            get
            {
                return iconIndex;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }
        public static string GradeToString(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.GemGrade)
            {
                case 0:
                    return GetLoc.Get("일반"); 
                case 1:
                    return GetLoc.Get("매직"); 
                case 2:
                    return GetLoc.Get("에픽"); 
                case 3:
                    return GetLoc.Get("유니크"); 
                case 4:
                    return GetLoc.Get("레전드"); 
            }
            return "Error";
        }
        public static Color32 ColorByItemGrade(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.GemGrade)
            {
                case 0:
                    return new Color32(255, 255, 255, 255);
                case 1:
                    return new Color32(164, 237, 51, 255);
                case 2:
                    return new Color32(51, 152, 255, 255);
                case 3:
                    return new Color32(233, 110, 255, 255);
                case 4:
                    return new Color32(255, 100, 14, 255);
            }
            return Color.white;
        }

        public static string ColorCodeByItemGrade(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.GemGrade)
            {
                case 0:
                    return "#ffffff";
                case 1:
                    return "#a4ed33";
                case 2:
                    return "#3398ff";
                case 3:
                    return "#e96eff";
                case 4:
                    return "#ff640e";
            }
            return "#ffffff";
        }

        public static Texture LoadIconBgByGrade(int grade)
        {
            switch (grade)
            {
                case 1:
                    return TG.GetIcon("Icon_BlankRare");
                case 2:
                    return TG.GetIcon("Icon_BlankEpic");
                case 3:
                    return TG.GetIcon("Icon_BlankUniq");
                case 4:
                    return TG.GetIcon("Icon_BlankLegend");
            }
            return TG.GetIcon("Icon_Blank");
        }

        public static string LoadIconNameBgByGrade(int grade)
        {
            switch (grade)
            {
                case 1:
                    return "Icon_BlankRare";
                case 2:
                    return "Icon_BlankEpic";
                case 3:
                    return "Icon_BlankUniq";
                case 4:
                    return "Icon_BlankLegend";
            }
            return "Icon_Blank";
        }

        public static Texture LoadEmptyGemIconStyleWeapon(int iStyle)
        {
            switch(iStyle)
            {
                case 1: return TG.GetIcon("Icon_Gem_Empty_WeaponA");
                case 2: return TG.GetIcon("Icon_Gem_Empty_WeaponB");
                case 3: return TG.GetIcon("Icon_Gem_Empty_WeaponC");
            }
            return TG.GetIcon("Icon_Blank");
        }

        public static Texture LoadEmptyGemIconStyleArmor(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return TG.GetIcon("Icon_Gem_Empty_ArmorA");
                case 2: return TG.GetIcon("Icon_Gem_Empty_ArmorB");
                case 3: return TG.GetIcon("Icon_Gem_Empty_ArmorC");
            }
            return TG.GetIcon("Icon_Blank");
        }

        public static string LoadIconBgStringByGrade(int grade)
        {
            switch (grade)
            {
                case 1:
                    return "Icon_BlankRare";
                case 2:
                    return "Icon_BlankEpic";
                case 3:
                    return "Icon_BlankUniq";
                case 4:
                    return "Icon_BlankLegend";
            }
            return "Icon_Blank";
        }

        public static string LoadIconAttributeRandomStyle(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.gemAttributeType)
            {
                case 1: return "Gem_Ticket_Fire";
                case 2: return "Gem_Ticket_Ice";
                case 3: return "Gem_Ticket_Nature";
                case 4: return "Gem_Ticket_Light";
                case 5: return "Gem_Ticket_Dark";
            }
            return "Icon_Blank";
        }

        public static string GetGemAttributeType(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.gemAttributeType)
            {
                case 1:
                    return GetLoc.Get("자연");
                case 2:
                    return GetLoc.Get("화염");
                case 3:
                    return GetLoc.Get("냉기");
                case 4:
                    return GetLoc.Get("어둠");
                case 5:
                    return GetLoc.Get("빛");
            }
            return "Error";
        }

        public static string ColorCodeByGemAttribute(GlobalData.GemInfoAttribute p_Item)
        {
            switch (p_Item.gemAttributeType)
            {
                case 1:
                    return "#ff300e"; // 자연
                case 2:
                    return "#007eff"; // 화염
                case 3:
                    return "#0aec4f"; // 냉기
                case 4:
                    return "#fff60e"; // 어둠
                case 5:
                    return "#b52be3"; // 빛
            }
            return "#ffffff";
        }

        public static string GetGemAttributePower(GlobalData.GemInfoAttribute p_Item)
        {
            float result = p_Item.gemAttributePower * 100f;
            return string.Format("{0}", result);
        }

        public static string GetShapeFromiStyle(int iStyle)
        {
            switch (iStyle)
            {
                case 0: return "R";
                case 1: return "A";
                case 2: return "B";
                case 3: return "C";
            }
            return "Error";
        }

        public static string GetShapeNameFromiStyleWeaponGem(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return GetLoc.Get("_삼각");
                case 2: return GetLoc.Get("_원형");
                case 3: return GetLoc.Get("_마퀴즈");
            }
            return "Error";
        }

        public static string GetShapeNameFromiStyleArmorGem(int iStyle)
        {
            switch (iStyle)
            {
                case 1: return GetLoc.Get("_사각");
                case 2: return GetLoc.Get("_물방울");
                case 3: return GetLoc.Get("_별모양");
            }
            return "Error";
        }

        public static string GetSlotAttribute(Client.GemInventorySlotData geminfo)
        {
            switch (geminfo.attribute.GemAttributeType)
            {
                case 1:
                    return "Gem_thum_F";
                case 2:
                    return "Gem_thum_I";
                case 3:
                    return "Gem_thum_N";
                case 4:
                    return "Gem_thum_L";
                case 5:
                    return "Gem_thum_D";
                default:
                    return "Error";
            }
        }
    }
    [System.Serializable]
    public class GemSkillAttribute
    {
        [SerializeField]
        private int skillType;
        [SerializeField]
        private float optionLevel1;
        [SerializeField]
        private float optionLevel2;
        [SerializeField]
        private float optionLevel3;
        [SerializeField]
        private float optionLevel4;
        [SerializeField]
        private float optionLevel5;
        [SerializeField]
        private float optionLevel6;
        [SerializeField]
        private float optionLevel7;

        public GemSkillAttribute(int skillType, float optionLevel1, float optionLevel2, float optionLevel3,
            float optionLevel4, float optionLevel5, float optionLevel6, float optionLevel7)
        {
            this.skillType = skillType;
            this.optionLevel1 = optionLevel1;
            this.optionLevel2 = optionLevel2;
            this.optionLevel3 = optionLevel3;
            this.optionLevel4 = optionLevel4;
            this.optionLevel5 = optionLevel5;
            this.optionLevel6 = optionLevel6;
            this.optionLevel7 = optionLevel7;
        }

        public int SkillType
        {
            get
            {
                return skillType;
            }
        }
        public float OptionLevel1
        {
            get
            {
                return optionLevel1;
            }
        }
        public float OptionLevel2
        {
            get
            {
                return optionLevel2;
            }
        }
        public float OptionLevel3
        {
            get
            {
                return optionLevel3;
            }
        }
        public float OptionLevel4
        {
            get
            {
                return optionLevel4;
            }
        }
        public float OptionLevel5
        {
            get
            {
                return optionLevel5;
            }
        }
        public float OptionLevel6
        {
            get
            {
                return optionLevel6;
            }
        }
        public float OptionLevel7
        {
            get
            {
                return optionLevel7;
            }
        }
        public static string GetGemSkillTypeExplain(int hunterType, int _iOptionType1)
        {
            switch (hunterType)
            {
                case 1:
                    return string.Format("SkillType_Warrior_{0}", _iOptionType1);
                case 2:
                    return string.Format("SkillType_Archer_{0}", _iOptionType1);
                case 3:
                    return string.Format("SkillType_Magician_{0}", _iOptionType1);
            }
            return "Error";
        }

        public static float GetGemSkillTypeExplain_Level(GlobalData.GemSkillAttribute item, int iOptionLev)
        {
            switch (iOptionLev)
            {
                case 1:
                    return item.optionLevel1 * 100f;
                case 2:
                    return item.optionLevel2 * 100f;
                case 3:
                    return item.optionLevel3 * 100f;
                case 4:
                    return item.optionLevel4 * 100f;
                case 5:
                    return item.optionLevel5 * 100f;
                case 6:
                    return item.optionLevel6 * 100f;
                case 7:
                    return item.optionLevel7 * 100f;
            }
            return 0f;
        }

        public static float GetGemSkillStat(GlobalData.GemSkillAttribute item, int iOptionLev)
        {
            switch (iOptionLev)
            {
                case 1:
                    return item.optionLevel1;
                case 2:
                    return item.optionLevel2;
                case 3:
                    return item.optionLevel3;
                case 4:
                    return item.optionLevel4;
                case 5:
                    return item.optionLevel5;
                case 6:
                    return item.optionLevel6;
                case 7:
                    return item.optionLevel7;
            }
            return 0f;
        }
    }
    [System.Serializable]
    public class LevelScaling
    {
        [SerializeField]
        private float monsterHPFactor;
        [SerializeField]
        private float monsterATKFactor;
        [SerializeField]
        private float bossHPFactor;
        [SerializeField]
        private float bossATKFactor;
        [SerializeField]
        private float exp;
        public LevelScaling(float monsterHPFactor, float monsterATKFactor, float bossHPFactor, float bossATKFactor, float exp)
        {
            this.monsterHPFactor = monsterHPFactor;
            this.monsterATKFactor = monsterATKFactor;
            this.bossHPFactor = bossHPFactor;
            this.bossATKFactor = bossATKFactor;
            this.exp = exp;
        }

        public float MonsterHPFactor
        {
            get
            {
                return monsterHPFactor;
            }
        }

        public float MonsterATKFactor
        {
            get
            {
                return monsterATKFactor;
            }
        }

        public float BossHPFactor
        {
            get
            {
                return bossHPFactor;
            }
        }

        public float BossATKFactor
        {
            get
            {
                return bossATKFactor;
            }
        }

        public float Exp
        {
            get
            {
                return exp;
            }
        }
    }

	public enum OptionOperator
	{
		None,
		Multiply,
		Plus,
		Minus
	}
	public enum SkillOption
	{
		None = 0,
		HPMax = 1,  //최대 체력 = ,
		SPMax = 2,  //최대 SP = ,
		AttackPower = 3,  //공격력 =
		Defence = 4,  //방어력 =
		MoveSpeed = 5,  //이동 속도
		HPRegen = 6,  //체력 자동 회복
		SPRegen = 7,  //SP 자동 회복 
		Critical = 8,  //치명타율
		Dodge = 9,  //회피율
		Stun = 10,  //기절
		Immortal = 11, // 일정시간 무적
		Trap = 12, // 함정 
		HPRecovery = 13, // 체력회복
		SPRecovery = 14, // Sp회복
		SKillCoolTime = 15, // 스킬 쿨타임
		ExperienceAcquireAmount = 16, // 획득경험치
		GoldAcquireAmount = 17, // 획득골드
		AllState = 18, // 전체 스텟
		MeleeResist = 19, // 근거리 저항
		RangeResist = 20, // 원거리 저항     
		AddDamageByAttribute = 21, // 속성별 추가데미지
		MaxDamageDefendeOnHP = 22,// 최대공격 방어
		Bloodsucking = 23,      // 피의흡수
		Berserk = 24,           // 버서크
		AddFixedDamage = 25,    // 고정 추가 대미지  
		AddFireDamage = 26,		// 화염속성추가대미지
		AddWaterDamage = 27,    // 냉각
		AddNatureDamage = 28,   // 자연
		AddLightDamage = 29,    // 빛
		AddDarknessDamage = 30, // 어둠
		ReduceFireDamage = 31,   // 화염속성감열대미지
		ReduceWaterDamage = 32,    // 냉각
		ReduceNatureDamage = 33,   // 자연
		ReduceLightDamage = 34,    // 빛
		ReduceDarknessDamage = 35, // 어둠

		ExpBoost = 1000,			// 획득량
		GoldBoost = 1001,			// 획득량
	}

	public enum ItemLobbyUiTabType{
		NONE = -1,
		WEAPON = 0,
		ARMOR = 1,
		ACCESSORY = 2,
		ETC = 3,
		POTION = 4,
		SKIN = 5,
		LASTINDEX = 6,
	}
    public enum SkilllListType
    {
        Active = 0,
        Passive = 1,
    }
    public enum SkilllType
    {
        Active = 0,
        AttackPassive = 1, // 공격력 수식
        DefencePassive = 2, // 방어력 수식
        CriticalPassive = 3, // 크리티컬 수식
        HPPassive = 4, // HP 수식
        MpPassive = 5, // SP 수식
        FixedAttackDamage = 6, // 고정 데미지
        ActiveTypeA = 7, //, 직업 자동 버프
        ActiveTypeB = 8, // 독점가능 직업 버프
        ActiveTypeC = 9, // 독점가능 디버프
        ActiveTypeD = 10, // 도벽
        ActiveTypeE = 11, // 도벽 2 (ItemBoxCrystalCost 정보가 추가됨.)
        ActiveTypeF = 12, // 듀얼공격
        HandAttack = 13,
    }
    public enum AwakeningName
    {
        None, //0

        increase_MaxHP, // 1
        increase_AttackPoint, // 2
        increase_DefencePoint, // 3
        increase_HPRegen, // 4

        increase_CriticalRate, // 5
        increase_AttributeAttackPoint, // 6
        increase_AttributeDefencePoint, // 7
        Add_ActiveSkillContinueTime, // 8

        AddDamage_NormalAttack, // 9
        AddDamage_SpecialAttack, // 10 
        AddDamage_ActiveSkill, // 11 

        AddDamage_TargetTanker, // 12
        AddDamage_TargetFighter, // 13
        AddDamage_TargetMarksman, // 14
        AddDamage_TargetMage, // 15
        AddDamage_TargetSupporter, // 16

        AddDamage_TargetFreeze, // 17
        AddDamage_TargetBurn, // 18

        EnchantSpecialAttack_Silence, // 19
        EnchantSpecialAttack_Freeze, // 20
        EnchantSpecialAttack_Stun, // 21
        EnchantSpecialAttack_Burn, // 22

        BuffHunter_AttackPoint, // 23
        BuffHunter_SPRegen, // 24

        Resistance_Silence, // 25
        Resistance_Stun, // 26
        Resistance_Freeze, // 27
        Resistance_Burn, // 28

        Make_Arrow, // 29

        Rare_Revival, // 30

        BuffGuardian_AllyElement_AttackPoint, // 31
        BuffHunter_HpRegenByKill, // 32

        Rare_Suicide, // 33
        Rare_Berserk, // 34

        DamageReduce_WhenHPDown, // 35

        Buff_CCReduceAlly, // 36
        Buff_CCReduceSelf, // 37
        ElementalAttack, // 38
        ElementalGuard, // 39
        IncreaseSpawnPrefabCount, // 40

        HpRegenWhenDeathOurGuardian, // 41
        Increase_APWhenDeathOurGuardian, // 42

        ReflectDamage, // 43
        ReduceDamageWhenEtcHpRate, // 44
        ReduceSkillDamage, // 45

        Buff_CCReduceAlly2, // 46
        DeadANDAlive, // 47
        Resistance_ChangeAppearance, // 48

        // AI 공용
        SplitDamage, // 49

        // guardian sonata 전용
        increase_AttackPoint_When_Heal, // 50

        // guardian collect 전용
        increase_HealPoint, // 51
        decrease_CoolTimeSpecialAttack, // 52
        increase_AttackPoint_WithGuardian, // 53
        increase_AttackPoint_EnemyHPRate, // 54

    }
	public struct AwakeningValue
	{
		public string ValueType;
		public int Index;
		public float Value1;
		public float Value2;
		public float Value3;
		public string StringValue;

		public string AwakeIcon;
		public string AwakeName;
		public string AwakeExplanation;
		public List<float> Value1List;
		public List<float> Value2List;
		public List<float> Value3List;
	}
}
