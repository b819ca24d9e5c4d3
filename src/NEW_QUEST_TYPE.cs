/// <summary>
/// Kind of a new quest.
/// </summary>
public enum NEW_QUEST_TYPE
{
	DAY_MISSION,
}
