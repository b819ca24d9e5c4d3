/*
 * Serializable dungeon quest entry: its type, a value and a reward item ID.
 */
using UnityEngine;

[System.Serializable]
public class DungeonQuestInfo {
    public DungeonQuestType questType;
    public int questValue;
    public int rewardItemID;
}
