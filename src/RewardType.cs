/// <summary>
/// Reward kind of a raid result mail, compared with the mail's rewardType, so each is the
/// REWARD_TYPE value of the same reward (the raid ticket is the raid point, shown with the raid
/// point icon).
/// </summary>
public enum RewardType
{
	GOLD = (int)REWARD_TYPE.eREWARD_GOLD,
	ITEM = (int)REWARD_TYPE.eREWARD_ITEM,
	RUNE = (int)REWARD_TYPE.eREWARD_RUNE,
	RAID_TICKET = (int)REWARD_TYPE.eREWARD_HUNTER_POINT,
}
