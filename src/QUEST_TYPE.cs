/// <summary>
/// Quest tab and the server quest type; 0 is the main quest (sent as sIsMainQuest = 1).
/// </summary>
public enum QUEST_TYPE
{
	MAIN_QUEST = 0,
	DAILY_QUEST,
	EVENT_QUEST,
}
