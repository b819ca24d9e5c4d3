/*
 * Caches, per group item id, the reward preview objects the server reports as obtainable, and
 * persists that cache to PlayerPrefs as one Base64 string. The singleton is built on first use and
 * its constructor loads the saved cache. SendGetGroupItemInfo fills the cache from a server reply,
 * Add and Remove edit it, GetRewardList reads it, and Save writes the whole map back.
 */
using System.Collections.Generic;
using static Server.MsgStruct;
using System.IO;
using UnityEngine;
using System;
using Server;
// 이이템으로 획득 가능한 목록 처리 Class

class GroupItemDataManager
{
    /// <summary>
    /// The key embeds GHGlobal's cdnVersion, so data saved under one version is not found after
    /// that value changes. Field initializers run before the constructor body, so Load already sees
    /// this key.
    /// </summary>
    private readonly string _Tag = string.Format("GroupItemList_{0}", GHGlobal.instance.cdnVersion);
    private Dictionary<long, List<REWARD_PREVIEW_OBJECT>> RewardList = new Dictionary<long, List<REWARD_PREVIEW_OBJECT>>();
    private GroupItemDataManager()
    {
        Load();
    }
    public static readonly GroupItemDataManager instance = new GroupItemDataManager();

    /// <summary>
    /// Layout: a 4-byte group count, then for each group a 4-byte list length, the 8-byte key and
    /// each object's ToByte bytes. For one group with two objects that is 4 + 4 + 8 bytes plus the
    /// two objects' bytes, and Load must read fields in exactly this order.
    /// </summary>
    public void Save()
    {
        MemoryStream stream = new MemoryStream();
        MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(RewardList.Count));

        foreach (var item in RewardList)
        {
            MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(item.Value.Count));
            MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(item.Key));
            for (int i = 0; i < item.Value.Count; i++)
            {
                MsgStruct.AddMemoryStream(stream, item.Value[i].ToByte());
            }
        }

        PlayerPrefs.SetString(_Tag, Convert.ToBase64String(stream.ToArray()));
        PlayerPrefs.Save();
    }

    public void Load()
    {
        string str = PlayerPrefs.GetString(_Tag, string.Empty);
        if (string.IsNullOrEmpty(str))
            return;
        byte[] byteData = Convert.FromBase64String(str);
        if (byteData == null || byteData.Length == 0)
            return;

        int pos = 0;
        // Reads in Save's order: the count, then per group its length and key before its objects,
        // with pos passed by reference through every read. Entries are appended to whatever
        // RewardList already holds.
        int Count = TG.ByteToint(byteData, ref pos);
        for (int i = 0; i < Count; i++)
        {
            int len = TG.ByteToint(byteData, ref pos);
            long eid = TG.ByteToENTITY_ID(byteData, ref pos);
            for (int k = 0; k < len; k++) { 
                REWARD_PREVIEW_OBJECT object_PREVIEW = new REWARD_PREVIEW_OBJECT(byteData, ref pos);
                if (RewardList.ContainsKey(eid) == false)
                    RewardList[eid] = new List<REWARD_PREVIEW_OBJECT>();
                RewardList[eid].Add(object_PREVIEW);
            }
        }
    }

    /// <summary>
    /// Returns null, not an empty list, for an id that was never cached; otherwise it returns the
    /// stored list itself.
    /// </summary>
    public List<REWARD_PREVIEW_OBJECT> GetRewardList(long p_GroupItemID)
    {
        if (RewardList.ContainsKey(p_GroupItemID) == false)
            return null;
        return RewardList[p_GroupItemID];
    }

    /// <summary>
    /// Any list already stored for the id is replaced, and the result is always true.
    /// </summary>
    public bool Add(long p_GroupItemID, List<REWARD_PREVIEW_OBJECT> p_RewardList)
    {
        if (RewardList.ContainsKey(p_GroupItemID))
        {
            RewardList[p_GroupItemID] = p_RewardList;
            return true;
        }

        RewardList.Add(p_GroupItemID, p_RewardList);
        return true;
    }

    public bool Remove(long p_GroupItemID)
    {
        if (RewardList.ContainsKey(p_GroupItemID) == false)
            return false;
        RewardList.Remove(p_GroupItemID);
        return true;
    }

    public void SendGetGroupItemInfo(List<int> cidGroupItem, uint nDepth, Action<Dictionary<int, List<REWARD_PREVIEW_OBJECT>>> p_CallBack)
    {
        SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2 request = new SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2();
        request.cidGroupItems = cidGroupItem;
        request.nDepth = nDepth;
        // Each returned list replaces the cached one for its id, with the int keys widened to
        // long. The cache is only updated in memory here and reaches PlayerPrefs only when Save is
        // called. The callback receives the server's dictionary as received.
        ServerMessage.instance.SendToServer(request, Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2, (rByte) =>
        {
            SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2 msg_recv = new SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2(rByte);
            foreach (var item in msg_recv.infoRewards)
            {
                Add(item.Key, item.Value);
            }
            if (p_CallBack != null)
                p_CallBack(msg_recv.infoRewards);
        }, true, true);
    }
}
