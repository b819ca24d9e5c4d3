/// <summary>
/// Story quest group; groups are numbered from 0.
/// </summary>
public enum QUEST_STORY_GROUP
{
}
