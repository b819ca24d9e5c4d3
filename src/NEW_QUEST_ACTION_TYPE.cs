/// <summary>
/// Action kind of a new quest.
/// </summary>
public enum NEW_QUEST_ACTION_TYPE
{
	COMMON,
}
