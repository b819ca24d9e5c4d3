/*
 * Builds and sends client requests for stages, the monster arena, items, shop, gems, guardians,
 * chat and friends, and recomputes main-quest progress from per-class stage clear data. Most
 * methods fill one MsgStruct request and hand it to SendToServer with the protocol to wait on and
 * a callback. The stage clear and give-up senders first pass through PreSendStageResultRequest and
 * send nothing when it refuses. UpdateStageClearQuestInfo relies on GetQuestStageGroup to map each
 * dungeon's stage group and dungeon type onto the same group numbers its own switch uses, so the
 * two mappings must be changed together. Both quest updaters write ProgressValue on quest objects
 * held by the global user info and then call SendDelayedQuestData.
 */
using Client;
using static Definition;
using Server;
using UnityEngine;
using System;
using System.Collections.Generic;
using static Util;

public partial class ServerMessage : MonoBehaviour
{
    /// <summary>
    /// Copies the arena win count from the global user info into the arena quest's progress. It
    /// then calls SendDelayedQuestData so the changed progress goes through the quest data's
    /// delayed send.
    /// </summary>
    public void UpdateArenaQuestInfo()
    {
        UserInfo.QuestData arenaQuestInfo = null;
        arenaQuestInfo = GHGlobal.instance.userInfo.mainQuestInfo.monsterArenaWinCount;
        arenaQuestInfo.ProgressValue = GHGlobal.instance.userInfo.mAWinCount;
        UserInfo.QuestData.SendDelayedQuestData();
    }

    /// <summary>
    /// Recomputes the progress of the main quest tied to one quest stage group from the per-class
    /// clear byte arrays. questStageGroup uses the numbering that GetQuestStageGroup produces:
    /// normal chapters 1–4 and 13, towers 5–8 and 20, hard chapters 9–12 and 14, and elite chapters
    /// 15–19. Any other value leaves stageClearQuestInfo null, so the method returns without
    /// updating or sending.
    /// </summary>
    public void UpdateStageClearQuestInfo(int questStageGroup)
    {
        // Holds one entry per class: Warrior at index 0, Archer at 1, and Magician at 2 only when
        // the class map has it. The Warrior and Archer lookups use the indexer, so a map missing
        // either class throws KeyNotFoundException. Normal chapters and towers keep these
        // normal-stage arrays.
        List<byte[]> classClearInfos = new List<byte[]>(3);
        classClearInfos.Add(GHGlobal.classAttributeMap[ClassType.PC_Warrior].stageQuestInfo);
        classClearInfos.Add(GHGlobal.classAttributeMap[ClassType.PC_Archer].stageQuestInfo);
        if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
        {
            classClearInfos.Add(GHGlobal.classAttributeMap[ClassType.PC_Magician].stageQuestInfo);
        }

        UserInfo.QuestData stageClearQuestInfo = null;
        switch (questStageGroup)
        {
            case 1: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter1Clear; break;
            case 2: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter2Clear; break;
            case 3: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter3Clear; break;
            case 4: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter4Clear; break;
            case 13: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter5Clear; break;

            case 5: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.tower1Clear; break;
            case 6: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.tower2Clear; break;
            case 7: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.tower3Clear; break;
            case 8: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.tower4Clear; break;
            case 20: stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.tower5Clear; break;

            // Hard and elite cases swap in the matching difficulty arrays at the same indices. The
            // Magician guard repeats the earlier one, so index 2 is written only when the list has
            // a third entry; writing it otherwise would throw ArgumentOutOfRangeException.
            case 9:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter1HardClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].hardStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].hardStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].hardStageQuestInfo;
                }
                break;
            case 10:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter2HardClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].hardStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].hardStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].hardStageQuestInfo;
                }
                break;
            case 11:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter3HardClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].hardStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].hardStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].hardStageQuestInfo;
                }
                break;
            case 12:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter4HardClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].hardStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].hardStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].hardStageQuestInfo;
                }
                break;
            case 14:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter5HardClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].hardStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].hardStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].hardStageQuestInfo;
                }
                break;

            case 15:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter1EliteClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].eliteStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].eliteStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].eliteStageQuestInfo;
                }
                break;
            case 16:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter2EliteClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].eliteStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].eliteStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].eliteStageQuestInfo;
                }
                break;
            case 17:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter3EliteClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].eliteStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].eliteStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].eliteStageQuestInfo;
                }
                break;
            case 18:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter4EliteClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].eliteStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].eliteStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].eliteStageQuestInfo;
                }
                break;
            case 19:
                stageClearQuestInfo = gHGlobal.userInfo.mainQuestInfo.chapter5EliteClear;
                classClearInfos[0] = GHGlobal.classAttributeMap[ClassType.PC_Warrior].eliteStageQuestInfo;
                classClearInfos[1] = GHGlobal.classAttributeMap[ClassType.PC_Archer].eliteStageQuestInfo;
                if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician))
                {
                    classClearInfos[2] = GHGlobal.classAttributeMap[ClassType.PC_Magician].eliteStageQuestInfo;
                }
                break;
        }

        if (stageClearQuestInfo == null)
        {
            return;
        }

        // SubQuestType selects how progress is measured. Any type other than 2 and 102 only logs a
        // warning (when debug logging is on) but still reaches SendDelayedQuestData below.
        switch (stageClearQuestInfo.SubQuestType)
        {
            case 2: // 해당 난이도 챕터 완료
                // For each class entry, walks every dungeon in the global map and keeps those
                // whose converted group equals questStageGroup. For each kept dungeon it adds the
                // number of the three flag checks (1, 2, 4) that report set in that stage's byte.
                // Example: two matching stages, one with two flags set and one with one, give a
                // clearCount of 3. The count restarts at zero for each class entry and is written
                // to ProgressValue after that class's scan.
                for (int i = 0; i < classClearInfos.Count; i++)
                {
                    int clearCount = 0;
                    foreach (GlobalData.DungeonAttribute data in GlobalData.instance.dungeonAttributeMap.Values)
                    {
                        // Converting with GetQuestStageGroup makes a hard stage of chapter 1 count
                        // toward group 9 rather than 1, so normal, hard and elite clears of the
                        // same chapter never mix in one count.
                        if (GetQuestStageGroup(data.StageGroup, data.DungeonType) != questStageGroup)
                        {
                            continue;
                        }

                        // The class array is indexed directly by the stage number, so each array
                        // must be longer than every Stagenumber in the dungeon map or this throws
                        // IndexOutOfRangeException.
                        byte clearInfo = classClearInfos[i][data.Stagenumber];
                        bool[] difficultyClearFlags = new bool[3] { ByteFlags.IsSet(clearInfo, 1)
                                                      , ByteFlags.IsSet(clearInfo, 2)
                                                      , ByteFlags.IsSet(clearInfo, 4)};
                        foreach (bool isCleared in difficultyClearFlags)
                        {
                            if (isCleared)
                            {
                                clearCount++;
                            }
                        }
                    }
                    stageClearQuestInfo.ProgressValue = clearCount;
                }
                break;
            case 102:   // 토벌작전 퀘스트
                // For each class entry, stops at the first dungeon in the map's enumeration order
                // whose group matches. It counts that stage's set flags the same way and writes
                // the count (0 to 3) to ProgressValue; later matching stages are not examined.
                for (int i = 0; i < classClearInfos.Count; i++)
                {
                    foreach (GlobalData.DungeonAttribute data in GlobalData.instance.dungeonAttributeMap.Values)
                    {
                        if (GetQuestStageGroup(data.StageGroup, data.DungeonType) != questStageGroup)
                        {
                            continue;
                        }

                        byte clearInfo = classClearInfos[i][data.Stagenumber];
                        bool[] difficultyClearFlags = new bool[3] { ByteFlags.IsSet(clearInfo, 1)
                                                      , ByteFlags.IsSet(clearInfo, 2)
                                                      , ByteFlags.IsSet(clearInfo, 4)};

                        int clearCount = 0;
                        foreach (bool isCleared in difficultyClearFlags)
                        {
                            if (isCleared)
                            {
                                clearCount++;
                            }
                        }
                        stageClearQuestInfo.ProgressValue = clearCount;
                        break;  // use only active stage data
                    }
                }
                break;
            default:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.LogWarning(string.Format("Invlaid SubQuestType :{0}, {1}", stageClearQuestInfo.SubQuestType, stageClearQuestInfo.QeustID));
                }
                break;
        }

        // Reached for every group the switch above recognizes, whatever the sub quest type, so the
        // delayed send is requested even when no progress value changed.
        UserInfo.QuestData.SendDelayedQuestData();
    }

    /// <summary>
    /// Sends the stage clear update only if PreSendStageResultRequest accepts the request's stage
    /// ID. On refusal nothing is sent and the callback is not handed to SendToServer.
    /// </summary>
    internal void SendStageClearRequest(Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD stageClearRequest, Protocol protocol, CallBackFn cb)
    {
        if (!PreSendStageResultRequest(stageClearRequest.nStageID))
        {
            return;
        }
        SendToServer(stageClearRequest, protocol, cb);
    }

    /// <summary>
    /// Maps a dungeon's stage group and type to the quest stage group numbers that
    /// UpdateStageClearQuestInfo switches on. Only groups 1–4 and 13 have hard and elite variants:
    /// for those, StageHard gives 9–12 or 14 and StageElite gives 15–19. Every other combination
    /// returns stageGroup unchanged. Example: (3, StageElite) gives 17, (3, any other type) gives
    /// 3, and (5, StageHard) gives 5 because group 5 has no entry.
    /// </summary>
    public static int GetQuestStageGroup(int stageGroup, DungeonType dungeonType)
    {
        switch (stageGroup)
        {
            case 1:
                switch (dungeonType)
                {
                    case DungeonType.StageHard: return 9;
                    case DungeonType.StageElite: return 15;
                }
                break;
            case 2:
                switch (dungeonType)
                {
                    case DungeonType.StageHard: return 10;
                    case DungeonType.StageElite: return 16;
                }
                break;
            case 3:
                switch (dungeonType)
                {
                    case DungeonType.StageHard: return 11;
                    case DungeonType.StageElite: return 17;
                }
                break;
            case 4:
                switch (dungeonType)
                {
                    case DungeonType.StageHard: return 12;
                    case DungeonType.StageElite: return 18;
                }
                break;
            case 13:
                switch (dungeonType)
                {
                    case DungeonType.StageHard: return 14;
                    case DungeonType.StageElite: return 19;
                }
                break;
        }
        return stageGroup;
    }
    /// <summary>
    /// Uses the same gate as the clear request: the give-up message goes out only when
    /// PreSendStageResultRequest approves its stage ID.
    /// </summary>
    internal void SendStageGiveUpRequest(Server.MsgStruct.SMESSAGE_REQUEST_STAGE_GIVEUP stageGiveupRequest, Protocol waitProtocal, CallBackFn cb)
    {
        if (!PreSendStageResultRequest(stageGiveupRequest.nStageID))
        {
            return;
        }
        SendToServer(stageGiveupRequest, waitProtocal, cb);
    }
    /// <summary>
    /// Builds the arena defense deployment by placing each guardian UID (the dictionary key) at the
    /// slot given by its info's index. Two entries with the same index leave the later-enumerated
    /// UID in that slot. An index beyond the length of array_eIdEntity throws.
    /// </summary>
    internal void SendGuardianConfigRequest(Dictionary<long, Client.MyMatchGuardianInfo> assignedGuardian, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA();
        foreach (KeyValuePair<long, Client.MyMatchGuardianInfo> pair in assignedGuardian)
        {
            msgToSend.array_eIdEntity[pair.Value.index] = pair.Key;
        }
        SendToServer(msgToSend, protocol, cb, false);
    }

    /// <summary>
    /// Reports a monster arena result. The protocol argument becomes the message's command,
    /// matchResult the result flag and enemyUID the opponent. The reply is awaited on waitProtocal,
    /// which is a separate argument from protocol.
    /// </summary>
    internal void SendMatchClearRequest(bool matchResult, long enemyUID, short chracterType, Protocol protocol, Protocol waitProtocal, CallBackFn cb)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("SendMatchClearRequest : " + matchResult);
        }
        
        Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO();

        msgToSend.cmdCommand = protocol;
        msgToSend.bMAResult = matchResult;
        msgToSend.eidEnemy = enemyUID;

        if (gHGlobal.matchPlayerInfo.matchGameType == Server.MatchGameType.MonsterArena ||
            gHGlobal.matchPlayerInfo.matchGameType == Server.MatchGameType.FriendShipMatch)
        {
            string[] initData = new string[5] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            string[] initDataEnemy = new string[5] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            for (int i = 0; i < 5; i++)
            {
                initData[i] = string.Empty;
                initDataEnemy[i] = string.Empty;
            }
            
            int assignedIndex = 0;
            foreach (MyMatchGuardianInfo info in gHGlobal.userInfo.myMatchGuardianInfoMap.Values)
            {
                GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(info.itemUID);
                initData[assignedIndex++] = string.Format("{0} Lv{1}", guardianInfo.monsterAttribute.Name, guardianInfo.lev);
            }

            assignedIndex = 0;
            foreach (MatchGuardianInfo info in gHGlobal.matchPlayerInfo.matchGuardianInfos)
            {
                GlobalData.MonsterAttribute guardianAttribute = GlobalData.GetMonsterAttributeByGuardianID(info.guardianID);
                assignedIndex++;
                if (guardianAttribute == null)
                {
                    initDataEnemy[assignedIndex - 1] = string.Empty;
                    continue;
                }

                initDataEnemy[assignedIndex-1] = string.Format("{0} Lv{1}", guardianAttribute.Name, info.lev);
            }
            
        }

        SendToServer(msgToSend, waitProtocal, cb);
    }

    /// <summary>
    /// Asks the server to put itemUID into the equip slot that equipType names on the given
    /// character. The enum is narrowed to short for the message field, and the reply is always
    /// awaited on CGNETMESSAGE_RESULT_CHANGE_EQUIP_ITEM.
    /// </summary>
    public void SendEquipItemRequest(long charcterUID, Server.ITEM_TYPE equipType, long itemUID, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM();
        msgToSend.eidCharacter = charcterUID;
        msgToSend.eidItem = itemUID;
        msgToSend.sEquipType = (short)equipType;
        SendToServer(msgToSend, Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_ITEM, cb);
    }


    /// <summary>
    /// Buys more of an item that already exists, identified by both its entity UID and its item ID,
    /// with the count to add. BuyNewItem below sends only the item ID and count.
    /// </summary>
    internal void BuyExistItem(long itemUID, int itemID, short itemCount, Protocol waitProtocal, CallBackFn cb)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("BuyExistItem");
        }
        Server.MsgStruct.SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT();
        msgToSend.eItem.eid = itemUID;
        msgToSend.eItem.cid = itemID;
        msgToSend.eItem.nCount = itemCount;
        SendToServer(msgToSend, waitProtocal, cb);
    }

    internal void BuyNewItem(int itemID, short itemCount, Protocol waitProtocal, CallBackFn cb)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("BuyNewItem");
        }
        Server.MsgStruct.SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT();
        msgToSend.cItem.cid = itemID;
        msgToSend.cItem.nCount = itemCount;
        SendToServer(msgToSend, waitProtocal, cb);
    }
    /// <summary>
    /// Assigns the caller's list to the message by reference; the list object itself is not copied
    /// here.
    /// </summary>
    internal void SellItems(List<SELL_ITEMS_INFO> sellItems, Protocol waitProtocal, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_SELL_ITEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_SELL_ITEM();
        msgToSend.SellItems = sellItems;

        SendToServer(msgToSend, waitProtocal, cb);
    }
    /// <summary>
    /// This and SendEnchantEvent differ only in the message struct they send; both carry just the
    /// item UID.
    /// </summary>
    internal void SendEnchantEventByCrystal(long enchantItemUID, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL();
        msgToSend.eidItem = enchantItemUID;
        SendToServer(msgToSend, protocol, cb);
    }
    internal void SendEnchantEvent(long enchantItemUID, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ENCHANT_ITEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENCHANT_ITEM();
        msgToSend.eidItem = enchantItemUID;
        SendToServer(msgToSend, protocol, cb);
    }
    /// <summary>
    /// Passes NULL_REQUEST and a null callback, so the caller gets no result handler from this
    /// call.
    /// </summary>
    internal void SendUseItemEvent(long itemUID)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_USE_ITEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_USE_ITEM();
        msgToSend.eidItem = itemUID;
        SendToServer(msgToSend, Protocol.NULL_REQUEST, null, false);
    }


    /// <summary>
    /// Fills the gem option change with the upgrade type, the enchant stone UID and the whole gem
    /// entity as given.
    /// </summary>
    internal void SendGemOptionChange(int upgradeType, GEM.ENTITY gemInfo, long enchantStoneID, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_OPTIONCHANGE_GEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_OPTIONCHANGE_GEM();
        msgToSend.nType = upgradeType;
        msgToSend.eidEnchantStone = enchantStoneID;
        msgToSend.eChangOptionGem = gemInfo;
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// The sell price comes from the caller and is sent as the gold amount to add.
    /// </summary>
    internal void SendSellGem(long itemUID, int sellPrice, Protocol protocal, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_SELL_GEM msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_SELL_GEM();
        msgToSend.eidGem = itemUID;
        msgToSend.nAddGold = sellPrice;
        SendToServer(msgToSend, protocal, cb);
    }
    /// <summary>
    /// Sends the target guardian and appends every material UID through AddArray in list order.
    /// </summary>
    internal void SendGuardianCompose(long upgradeGuardianUID, List<long> materialGuardianUIDs, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT();
        msgToSend.eidDestGuardian = upgradeGuardianUID;
        msgToSend.arrMaterialEntityIDs.AddArray(materialGuardianUIDs);
        SendToServer(msgToSend, protocol, cb); 
    }

    /// <summary>
    /// For a cash purchase, the reward type enum is sent as its int value, isSandbox becomes 1 or
    /// 0, and the product ID and receipt fields go through unchanged. Unlike most senders, the wait
    /// protocol and callback are fixed to CGNETMESSAGE_RESULT_BUY_CASH and
    /// CashBuyWindow.CashBuyRequestStatic.
    /// </summary>
    internal void BuyCash(REWARD_TYPE cashTypeEnum, int buyIndex, string productID, string receiptParam1, string receiptParam2, bool isSandbox)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_BUY_CASH msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_BUY_CASH();
        msgToSend.nBuyType = (int)cashTypeEnum;
        msgToSend.nBuyIndex = buyIndex;
        msgToSend.isSandbox = (isSandbox) ? 1 : 0;
        msgToSend.productID = productID;
        msgToSend.receiptParam1 = receiptParam1;
        msgToSend.receiptParam2 = receiptParam2;
        SendToServer(msgToSend, Protocol.CGNETMESSAGE_RESULT_BUY_CASH, CashBuyWindow.CashBuyRequestStatic);
    }

    internal void RequestFriendDetailInfo(long friendUID, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO();
        msgToSend.eidFriend = friendUID;
        SendToServer(msgToSend, protocol, cb, false);
    }

    /// <summary>
    /// The helper UID is sent as 0 when no helper user is set, and as the helper's friend UID
    /// otherwise. The cost type enum is narrowed to short.
    /// </summary>
    internal void SendStageEnter(int enterStageID, SelectHelperWindow.StageEnterCostType userCrystal, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ENTER_STAGE msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENTER_STAGE();
        msgToSend.nEnterStageID = enterStageID;
        msgToSend.eidHelperUser = (gHGlobal.HelperUserInfo == null) ? 0 : gHGlobal.HelperUserInfo.friendUID;
        msgToSend.sUseCrystal = (short)userCrystal;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("msgToSend.nEnterStageID : {0}, sUseCrystal : {1}", msgToSend.nEnterStageID, msgToSend.sUseCrystal));
        }

        SendToServer(msgToSend, protocol, cb);
    }


    /// <summary>
    /// Identifies the skill by class type and skill index, and sends the grade as given.
    /// </summary>
    internal void SkillUpgrade(short classType, short skillIndex, short grade, Protocol protocol, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT();
        msgToSend.sClassType = classType;
        msgToSend.sSkillIndex = skillIndex;
        msgToSend.sGrade = grade;
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// Requests an arena opponent; isrefind becomes 1 or 0 in the message.
    /// </summary>
    internal void FindNextMatchPlayer(bool useCrystal, MatchGameType matchType, Protocol protocol, CallBackFn cb, bool isrefind = false)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT();
        if (isrefind == true)
        {
            msgToSend.isRefind = 1;
        }
        else
        {
            msgToSend.isRefind = 0;
        }
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// Deploys two attacker guardians, the first as main and the second as sub, with NULL_REQUEST
    /// and no callback.
    /// </summary>
    internal void SetMatchAttackGuardianInfo(long matchAttackGuardianUid1, long matchAttackGuardianUid2)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER();
        msgToSend.eidMainGuardian = matchAttackGuardianUid1;
        msgToSend.eidSubGuardian = matchAttackGuardianUid2;
        SendToServer(msgToSend, Protocol.NULL_REQUEST, null);
    }

    /// <summary>
    /// Reports crystal spending with the spend type as its int value and the count, with no
    /// callback.
    /// </summary>
    internal void SendSpendCrystal(CrystalSpendType crystalSpendType, int spendCount)
    {
        MsgStruct.SMESSAGE_REQUEST_USE_CRYSTAL msgToSend = new MsgStruct.SMESSAGE_REQUEST_USE_CRYSTAL();
        msgToSend.nConsumeType = (int)crystalSpendType;
        msgToSend.nCount = spendCount;
        SendToServer(msgToSend, Protocol.NULL_REQUEST, null);
    }

    internal void RequestBattleLogList(Protocol waitProtocal, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_LOG msgToSend = new MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_LOG();
        SendToServer(msgToSend, waitProtocal, cb);
    }

    /// <summary>
    /// Shows the chat line locally before sending it, and sends the same formatted text that was
    /// displayed. The nickname is cut at the first '\0', so only the text before it appears. Type 1
    /// is a channel notice sent to both the Guild and Normal channels. Type 10 is a party play
    /// alarm sent to Normal. Type 0 and any other type go to the current channel with the nickname
    /// prefix.
    /// </summary>
    internal void SendChatMessage(string chatMessage, int chatType = 0)
    {
        string[] splitedData = gHGlobal.userInfo.nickName.Split('\0');
        string displayedMessage = string.Format("{0} : {1}", splitedData[0], chatMessage);

        // The block applies only to chatType 0. A blocked user sees the localized notice locally,
        // and nothing is sent to the chat server; other types skip this check.
        if (gHGlobal.userInfo.nIsChattingBlock == 1 && chatType == 0)
        {
            chatMessage = GetLoc.Get("블럭되었습니다");
            displayedMessage = string.Format("{0} : {1}", splitedData[0], chatMessage);
            ChattingUI.instance.OnReceiveChatMessage(displayedMessage, ChannelTypeEnum.Normal);
        }
        else
        { 

            if (chatType == 1)
            {
                // Notice and party alarm lines are shown and sent without the nickname prefix.
                displayedMessage = string.Format("{0}", chatMessage);
                ChattingUI.instance.OnReceiveChatMessage(displayedMessage, MessageType.ChannelNotice, ChannelTypeEnum.Normal);
            }
            else if (chatType == 10)    // 파티플레이 채팅
            {
                displayedMessage = string.Format("{0}", chatMessage);
                ChattingUI.instance.OnReceiveChatMessage(displayedMessage, MessageType.PartyPlayAlarm, ChannelTypeEnum.Normal);
            }
            else
            {
                displayedMessage = string.Format("{0} : {1}", splitedData[0], chatMessage);
                ChattingUI.instance.OnReceiveChatMessage(displayedMessage, ChattingUI.currentChannelType);
            }

            MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG msgToSend = new MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG();
            msgToSend.chatMsg = displayedMessage;
            msgToSend.msgType = chatType;
            // A notice is sent twice with the same message object, once per channel.
            if (chatType == 1)
            {
                SendToChatServer(msgToSend, ChannelTypeEnum.Guild);
                SendToChatServer(msgToSend, ChannelTypeEnum.Normal);
            }
            else if (chatType == 10)
            {
                SendToChatServer(msgToSend, ChannelTypeEnum.Normal);
            }
            else
            {
                SendToChatServer(msgToSend, ChattingUI.currentChannelType);
            }
        }
    }

    /// <summary>
    /// Switches the chat channel number, sent with NULL_REQUEST and no callback.
    /// </summary>
    internal void ChangeChatRoom(short chatRoomNumber)
    {
        MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL msgToSend = new MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL();
        msgToSend.iChannel = chatRoomNumber;
        SendToServer(msgToSend, Protocol.NULL_REQUEST, null, false);
    }

    internal void RequestRecommendFriendList(int enterStageID, Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST msgToSend = new MsgStruct.SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST();
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// Looks up a user by nickname; the request carries only the nickname string.
    /// </summary>
    internal void AddFriendInfo(string addFriendNickName, Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_FIND_USER msgToSend = new MsgStruct.SMESSAGE_REQUEST_FIND_USER();
        msgToSend.findUserNickName = addFriendNickName;
        SendToServer(msgToSend, protocol, cb);
    }

    internal void SendFriendRequest(long addFriendUID, Protocol waitProtocal, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_FRIEND_REQUEST msgToSend = new MsgStruct.SMESSAGE_REQUEST_FRIEND_REQUEST();
        msgToSend.eidFriend = addFriendUID;
        SendToServer(msgToSend, waitProtocal, cb);
    }

    /// <summary>
    /// Answers a friend request. confirmFriend becomes sResultAnswer 1 when true and 0 when false,
    /// and the type, item index and sender identifiers are passed through unchanged.
    /// </summary>
    internal void AddFriend(int _nType, long eidItemIndex, long newFriendUID, int iSenderIndex, bool confirmFriend, Protocol waitProtocal, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_FRIEND_ANSWER msgToSend = new MsgStruct.SMESSAGE_REQUEST_FRIEND_ANSWER();
        msgToSend.nType = _nType;
        msgToSend.eidItemIndex = eidItemIndex;
        msgToSend.eidRequestSender = newFriendUID;
        msgToSend.iSenderIndex = iSenderIndex;
        msgToSend.sResultAnswer = (short)((confirmFriend) ? 1 : 0);
        SendToServer(msgToSend, waitProtocal, cb);
    }
}
