/*
 * Holds quest definitions, reward previews and the player's quest progress sent by the server, and
 * keeps the quest UI and quest alarms in step with them. SetQuestInfoList and SetUserQuestInfoList
 * keep the first message's collections as the cache and merge later messages into them by ID. User
 * progress for item-collection quests is recomputed from the inventory count on receipt and raised
 * by ActionTypeItemValueAdd as rewards arrive. When a quest's progress reaches its target, its ID
 * is added to the quest alarm list. The user list is re-sorted by UserQuestSort after each user
 * update.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

public class QuestManager {
    /// <summary>
    /// Null until the first SetQuestInfoList; that message's list becomes this list.
    /// </summary>
    private List<NewQuest> _QuestsInfo;
    private Dictionary<uint, List<REWARD_PREVIEW_OBJECT>> _QuestRewardInfo;

    private List<NEW_QUEST_INFO_ITEM> _UserQuestinfo;
    /// <summary>
    /// Taken from non-expired daily quests and created on the first one seen.
    /// </summary>
    private GHTime _DailyQuestResetTime;

	QuestManager()
    {

    }

	public static readonly QuestManager instance = new QuestManager();

    public void SetQuestInfoList(SMESSAGE_SEND_NEW_QUEST_INFO message)
    {
        // A later message copies into the entry with the same m_ID, or appends the quest when no
        // entry matches.
        if (_QuestsInfo == null)
            _QuestsInfo = message.infoQuests;
        else
        {
            for (int i = 0; i < message.infoQuests.Count; ++i)
            {
                NewQuest quest = _QuestsInfo.Find(p => p.m_ID == message.infoQuests[i].m_ID);
                if (quest != null)
                    quest.Copy(message.infoQuests[i]);
                else
                    _QuestsInfo.Add(message.infoQuests[i]);
            }
        }

        if(_QuestRewardInfo == null)
            _QuestRewardInfo = message.infoRewards;
        else
        {
            // Reward previews are replaced whole for each quest key, not merged item by item.
            foreach (KeyValuePair<uint, List<REWARD_PREVIEW_OBJECT>> reward in message.infoRewards)
            {
                if (_QuestRewardInfo.ContainsKey(reward.Key))
                    _QuestRewardInfo[reward.Key] = reward.Value;
                else
                    _QuestRewardInfo.Add(reward.Key, reward.Value);
            }
        }

        // The refresh runs only when the QuestUI singleton reports an initialized instance.
        if (GHSingleton<QuestUI, QuestUIAttribute>.IsInitInstance)
            GHSingleton<QuestUI, QuestUIAttribute>.instance.CurrentTapRefresh();
    }

    public void SetUserQuestInfoList(SMESSAGE_SEND_NEW_QUEST_USER_INFO message)
    {
        // On the first load the message's list becomes the cache, and alarms and progress are set
        // up in place on it.
        if (_UserQuestinfo == null)
        {
            _UserQuestinfo = message.infoQuests;
            for(int i = 0 ; i < _UserQuestinfo.Count; ++i)
            {
                // Expired quests are skipped for reset time, inventory recount and alarms, but on
                // this first load they stay in the list; in the merge branch below they are not
                // merged at all.
                if (_UserQuestinfo[i].expired.time < GHGlobal.GetCurrentRealDateTime() )
                    continue;

                // Each non-expired daily quest overwrites the reset time, so the last one in list
                // order decides it.
                if(_UserQuestinfo[i].questType == ((int)QUEST_TYPE.DAILY_QUEST ) )
                    SetDailyQuestResetTime(_UserQuestinfo[i].expired.time);

                // A value of -1 marks an inactive quest and is left as is. Active GET_ITEM quests
                // take the owned count of targetValueId as their progress: owning 12 with
                // targetValueCount 10 gives value 12 and an alarm below.
                if (_UserQuestinfo[i].value != -1 && _UserQuestinfo[i].actionType == (int)QUEST_ALARM_ACTION_ID.GET_ITEM)
                    _UserQuestinfo[i].value = GlobalDataUtil.instance.GetObjectHaveCount(_UserQuestinfo[i].targetValueId);

                // This path only adds alarms; a quest still under target gets no removal here.
                if (_UserQuestinfo[i].value >= _UserQuestinfo[i].targetValueCount)
                {
                    NewAlarmManager.instance.Quest.Add(_UserQuestinfo[i].id, false);
                }
            }
            NewAlarmManager.instance.Quest.Save();
           
        }
        else
        {
            for (int i = 0; i < message.infoQuests.Count; ++i)
            {
                if (message.infoQuests[i].expired.time < GHGlobal.GetCurrentRealDateTime())
                    continue;

                if (message.infoQuests[i].questType == ((int)QUEST_TYPE.DAILY_QUEST))
                    SetDailyQuestResetTime(message.infoQuests[i].expired.time);

                if (message.infoQuests[i].value != -1 && message.infoQuests[i].actionType == (int)QUEST_ALARM_ACTION_ID.GET_ITEM)
                    message.infoQuests[i].value = GlobalDataUtil.instance.GetObjectHaveCount(message.infoQuests[i].targetValueId);

                // Matched by id: an existing entry is copied over, and a new one is appended.
                NEW_QUEST_INFO_ITEM quest = _UserQuestinfo.Find(p => p.id == message.infoQuests[i].id);
                if (quest != null)
                    quest.Copy(message.infoQuests[i]);
                else
                    _UserQuestinfo.Add(message.infoQuests[i]);

                if (message.infoQuests[i].value >= message.infoQuests[i].targetValueCount)
                {
                    NewAlarmManager.instance.Quest.Add(message.infoQuests[i].id, false);
                }
            }
            NewAlarmManager.instance.Quest.Save();

        }
        // Sorting after the merge keeps newly appended quests in their proper place.
        UserQuestSort();

        if (GHSingleton<QuestUI, QuestUIAttribute>.IsInitInstance)
            GHSingleton<QuestUI, QuestUIAttribute>.instance.CurrentTapRefresh();
    }

    void SetDailyQuestResetTime(System.DateTime time)
    {
        if(_DailyQuestResetTime == null)
            _DailyQuestResetTime = new GHTime(time);
        else
            _DailyQuestResetTime.SetResetTime(time);

    }


    public GHTime GetDailyQuestResetTime()
    {
        return _DailyQuestResetTime;
    }

    public void UserQuestSort()
    {
        if(_UserQuestinfo == null)
            return;

        // Quests with a value other than -1 come before those with -1. Next, cleared quests (value
        // at or over target) come before uncleared ones, then groupId ascending, then earlier
        // expiry, then id ascending. So an inactive quest sorts after an uncleared active one even
        // with a smaller groupId.
        _UserQuestinfo.Sort(delegate(NEW_QUEST_INFO_ITEM a, NEW_QUEST_INFO_ITEM b)
        {
            bool isClearA = a.value >= a.targetValueCount;
            bool isClearB = b.value >= b.targetValueCount;

            bool isNotActiveA = a.value == -1;
            bool isNotActiveB = b.value == -1;

            if(isNotActiveA && !isNotActiveB)
                return 1;
            else if (!isNotActiveA && isNotActiveB)
                return -1;

            if (isClearA && !isClearB)
                return -1;
            else if(!isClearA && isClearB)
                return 1;

            if (a.groupId < b.groupId)
                return -1;
            if (a.groupId > b.groupId)
                return 1;

            if (a.expired.time < b.expired.time)
                return -1;
            if (a.expired.time > b.expired.time)
                return 1;

            if (a.id > b.id)
                return 1;
            if (a.id < b.id)
                return -1;


            return 0;
        });
    }

    public List<NEW_QUEST_INFO_ITEM> GetUserQuestInfos() 
    {
        if(_UserQuestinfo == null)
            return null;
            
        return _UserQuestinfo;
    }

    public NEW_QUEST_INFO_ITEM GetUserQuestInfo(int id)
    {
        // Expects SetUserQuestInfoList to have run, since the list isn't null-checked here.
        NEW_QUEST_INFO_ITEM quest = _UserQuestinfo.Find(p => p.id == id);
        if (quest == null)
            return null;

        return quest;
    }

    public int GetUserQuestTypeCount(QUEST_TYPE type)
    {
        // Returns 0 until both the reward previews and the user quests are loaded, even though
        // only the user list is counted.
        if (_QuestRewardInfo == null || _UserQuestinfo == null)
            return 0;
        int count = 0;
        for(int i = 0 ; i < _UserQuestinfo.Count; ++i)
        {
            if (_UserQuestinfo[i].questType == (int)type)
                ++count;
        }

        return count;
    }

    public NewQuest GetQuestInfo(int id)
    {
        if (_QuestsInfo == null)
            return null;

        NewQuest quest = _QuestsInfo.Find(p => p.m_ID == id);
        if (quest == null)
            return null;

        return quest;
    }

    public List<REWARD_PREVIEW_OBJECT> GetQuestReward(uint id)
    {
        if (_QuestRewardInfo == null)
            return null;

        if (_QuestRewardInfo.ContainsKey(id) == false)
            return null;

        return _QuestRewardInfo[id];
    }

    /// <summary>
    /// Removes by reference; returns false when the list isn't loaded or doesn't hold that object.
    /// </summary>
    public bool RemoveUserQuest(NEW_QUEST_INFO_ITEM userQuest)
    {
        if (_UserQuestinfo == null)
            return false;

        return _UserQuestinfo.Remove(userQuest);
    }

    /// <summary>
    /// Finds by id first; returns false when the list isn't loaded or no quest has that id.
    /// </summary>
    public bool RemoveUserQuest(int id)
    {
        if (_UserQuestinfo == null)
            return false;

        NEW_QUEST_INFO_ITEM quest = _UserQuestinfo.Find(p => p.id == id);
        if (quest == null)
            return false;

        return _UserQuestinfo.Remove(quest);
    }

    public List<NEW_QUEST_INFO_ITEM> GetSame_ActionType_Item_TargetID(int cid)
    {
        if (_UserQuestinfo == null)
            return null;

        // Matches active GET_ITEM quests whose target is the given cid; quests with value -1 are
        // excluded.
        return _UserQuestinfo.FindAll(p => p.value != -1 && p.actionType == (int)QUEST_ALARM_ACTION_ID.GET_ITEM && p.targetValueId == cid);
    }

    public void ActionTypeItemValueAdd(int cid, int addCount=1)
    {
        // Does nothing, not even the save below, unless SceneLoader.instance.ingLoad is true.
        if (!SceneLoader.instance.ingLoad)
            return;

        List<NEW_QUEST_INFO_ITEM> quests = GetSame_ActionType_Item_TargetID(cid);
        if (quests != null)
        {
            for (int i = 0; i < quests.Count; ++i)
            {
                // Adds addCount and sets the alarm from the new total: value 8, target 10 and
                // addCount 3 give 11, so the alarm is added. A total still under target removes
                // any alarm.
                quests[i].value += addCount;
                if (quests[i].value >= quests[i].targetValueCount)
                {
                    NewAlarmManager.instance.Quest.Add(quests[i].id, false);
                }
                else
                {
                    NewAlarmManager.instance.Quest.Remove(quests[i].id, false);
                }
            }
        }




        // Saved even when no quest matched.
        NewAlarmManager.instance.Quest.Save();
    }

}
