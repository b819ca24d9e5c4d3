/// <summary>
/// Quest action the quest alarm tracks.
/// </summary>
public enum QUEST_ALARM_ACTION_ID
{
	GET_ITEM,
}
