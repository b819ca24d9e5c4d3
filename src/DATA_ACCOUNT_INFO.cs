/*
 * Converts account records to and from a flat byte layout. In each class, ByteToClass reads the
 * fields in a fixed order from a shared buffer and advances the caller's offset by ref. ToByte
 * appends the same fields in the same order to a MemoryStream and returns the bytes. Nested
 * records such as the item, SYSTEMTIME values and quest progress use their own ByteToClass/ToByte
 * pair, so a parent's layout is its children's bytes placed one after another. Nothing in the
 * stream marks where one field ends, so the read and write sequences must stay identical: one
 * extra or missing field shifts every value after it.
 */
using System.IO;

/// <summary>
/// Holds one account's serialized state. The byte order comes from ByteToClass and ToByte, not from
/// the order the fields are declared. For example, nMaxHaveGemCount is declared among the other
/// capacity limits but is the last field on the wire, and cItemCashReward is transferred after
/// nFriendshipMatchCount.
/// </summary>
public class DATA_ACCOUNT_INFO {
    public string strName;                   // 계정의 이름!
    public int nGold;                         // 돈 
    /// <summary>
    /// Created up front so ByteToClass can fill it in place; the item's own ByteToClass decides how
    /// many bytes it takes from the buffer.
    /// </summary>
    public ITEM.CLASS cItemCashReward = new ITEM.CLASS();
    public int nCrystal;                      // 다이아     ANS
    public int nCrystalFree;                  // AOS (무료 Pass)
    public int nMedal;                        // 명훈메달
    public int nHunterPoint;                  // 종족점수
    public int nStartCharType;                // 처음 시작하는 종족(ID)
    public int nMaxCharacterLevel;            // 모든 종족 캐릭터의 최대레벨
    public int nMaxHaveGuardianCount;         // 가디언 최대 보유 가능 수 
    public int nMaxHaveItemCount;             // 아이템 최대 보유 가능 수 
    public int nMaxHaveRuneCount;             // 룬 최대 보유 가능 수 
    public int nMaxHaveGemCount;              //Gem의 최대 보유 가능 수 (중복x)
    public int nMaxHaveFriendCount;
    public int nFriendshipMatchCount;
    public float cidItemCashRewardExtendValue;
    public int nLastPlayStage;                // 마지막으로 플레이한 스테이지ID
    public int nIsGiveDailyGift;              // 그날 데일리 선물을 받은 횟수
    public int nGuerrillaDungeon_InCount;
    public int nContinueLoginDayCount;
    public int nTableLoginDay;
    public SYSTEMTIME timeRecentLoginDateTime = new SYSTEMTIME();
    public SYSTEMTIME timeLastGamePlayTime = new SYSTEMTIME();
    public SYSTEMTIME timeLastMonsterArenaMatchTime = new SYSTEMTIME();
    /// <summary>
    /// Sized for 2048 entries, but ByteToClass and ToByte move only the first 512. Entries 512 to
    /// 2047 are never read from or written to the buffer and keep whatever value they already hold.
    /// </summary>
    public int[] HadGuardianInfo = new int[2048];
    /// <summary>
    /// The lengths 37 and 4 match the literal loop bounds in both methods; changing a length
    /// without changing the loops changes how many records each side transfers.
    /// </summary>
    public QUEST_PROGRESS[] arrMainQuest = new QUEST_PROGRESS[37];
    public QUEST_PROGRESS[] arrDailyQues = new QUEST_PROGRESS[4];
    public int nIWStamina;
    public SYSTEMTIME dwIWStaminaRefreshTime = new SYSTEMTIME();
    public int nIWTopRound;
    public int nIWTopPointWeek;
    public int nIWPlayCount;
    public int nIWPrePlayCount;
    public int nIWRewardReceiveState;
    
    public int nMAStamina;
    public SYSTEMTIME timeMAStaminaRefreshTime = new SYSTEMTIME();
    public int nMABattleCount;
    public int nMAWinCount;
    public int nMAWinCountAttack;
    public int nMAWinCountDefense;
    public int nMALoseCount;
    public int nMAPointWinSum;
    public int nMAPoint;
    public int nMAGrade;
    public int nMAMaxGrade;
    public int nMAPointWeek;
    public int nMAGuardiansPower;
    public int nMAFindMatchUserExecCount;
    public int nMAWinCountSeason;
    public int nMALoseCountSeason;
    
    public SYSTEMTIME timeLastModify = new SYSTEMTIME();
    public int nGuardianCashGachaBuyCount;
    public int nEventGroup;
    public int m_nBundleVersionCode;
    /// <summary>
    /// Same 2048/512 split as HadGuardianInfo; its 512 transferred values sit near the end of the
    /// layout, after nMASuccessive.
    /// </summary>
    public int[] HadMaxLevGuardianInfo = new int[2048];

    public int nBRStamina;
    public SYSTEMTIME timeBRStaminaRefresh = new SYSTEMTIME();
    public ulong nSNO;
    public int nCharacterCnt;
    public int nIsChattingBlock;
    public int nPushSet;
    public int nMileage;
    public int nRewardMileage;
    public int nGuildBossStamina;
    public SYSTEMTIME timeGuildBossStaminaRefresh = new SYSTEMTIME();
    public int nMASuccessive;
    public int SendMailCnt;
    public SYSTEMTIME SendMailCntRefreshTime = new SYSTEMTIME();
    public int IsActiveExpItem;
    public SYSTEMTIME IsActiveExpItemTime = new SYSTEMTIME();
    /// <summary>
    /// Fills every serialized field from data, starting at bytePosition. Each TG reader and nested
    /// ByteToClass moves the offset past what it consumed. The final offset is left in bytePosition
    /// and also returned, so a caller can go straight on to the next record. data must hold the
    /// whole record from the starting offset.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        // The name takes a fixed 33-character slot whatever its real length, so the offset where
        // nGold starts does not depend on the name.
        strName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        nGold = TG.ByteToint(data, ref bytePosition);
        nCrystal = TG.ByteToint(data, ref bytePosition);
        nCrystalFree = TG.ByteToint(data, ref bytePosition);
        nMedal = TG.ByteToint(data, ref bytePosition);
        nHunterPoint = TG.ByteToint(data, ref bytePosition);
        nStartCharType = TG.ByteToint(data, ref bytePosition);
        nMaxCharacterLevel = TG.ByteToint(data, ref bytePosition);
        nMaxHaveGuardianCount = TG.ByteToint(data, ref bytePosition);
        nMaxHaveItemCount = TG.ByteToint(data, ref bytePosition);
        nMaxHaveRuneCount = TG.ByteToint(data, ref bytePosition);
        nMaxHaveFriendCount = TG.ByteToint(data, ref bytePosition);
        nFriendshipMatchCount = TG.ByteToint(data, ref bytePosition);
        // The nested reader's return value is assigned back to bytePosition, while the SYSTEMTIME
        // reads below rely only on the ref update.
        bytePosition = cItemCashReward.ByteToClass(data, ref bytePosition);
        cidItemCashRewardExtendValue = TG.ByteTofloat(data, ref bytePosition);
        // The stage ID is read through the CLASS_ID reader, but ToByte writes it as a plain int
        // with BitConverter; both must cover the same bytes for later fields to line up.
        nLastPlayStage = TG.ByteToCLASS_ID(data, ref bytePosition);
        nIsGiveDailyGift = TG.ByteToint(data, ref bytePosition);
        nGuerrillaDungeon_InCount = TG.ByteToint(data, ref bytePosition);
        nContinueLoginDayCount = TG.ByteToint(data, ref bytePosition);
        nTableLoginDay = TG.ByteToint(data, ref bytePosition);

        // The three timestamps are read back to back, each SYSTEMTIME consuming its own fixed
        // block before the guardian table starts.
        timeRecentLoginDateTime.ByteToClass(data, ref bytePosition);
        timeLastGamePlayTime.ByteToClass(data, ref bytePosition);
        timeLastMonsterArenaMatchTime.ByteToClass(data, ref bytePosition);

        
        // 512 is the transfer count for both guardian tables. ToByte uses the same literal, so
        // changing only one side shifts every field after the first table.
        int nMaxCount = 512;
        // On the write side each int is 4 bytes, so this block is 512 × 4 = 2048 bytes.
        for (int i = 0; i < nMaxCount; ++i)
        {
            HadGuardianInfo[i] = TG.ByteToint(data, ref bytePosition);
        }
        // Quest records are read in place through the array elements: 37 main entries first, then
        // 4 daily entries.
        for (int i = 0; i < 37; ++i)
        {
            arrMainQuest[i].ByteToClass(data, ref bytePosition);
        }
        for (int i = 0; i < 4; ++i)
        {
            arrDailyQues[i].ByteToClass(data, ref bytePosition);
        }
        // The stamina groups follow the same pattern: a count, then its refresh time, then the
        // related counters.
        nIWStamina = TG.ByteToint(data, ref bytePosition);
        dwIWStaminaRefreshTime.ByteToClass(data, ref bytePosition);
        nIWTopRound = TG.ByteToint(data, ref bytePosition);
        nIWTopPointWeek = TG.ByteToint(data, ref bytePosition);
        nIWPlayCount = TG.ByteToint(data, ref bytePosition);
        nIWPrePlayCount = TG.ByteToint(data, ref bytePosition);
        nIWRewardReceiveState = TG.ByteToint(data, ref bytePosition);

        // Arena statistics run in this exact sequence from stamina to season losses; ToByte writes
        // them in the same order.
        nMAStamina = TG.ByteToint(data, ref bytePosition);
        timeMAStaminaRefreshTime.ByteToClass(data, ref bytePosition);
        nMABattleCount = TG.ByteToint(data, ref bytePosition);
        nMAWinCount = TG.ByteToint(data, ref bytePosition);
        nMAWinCountAttack = TG.ByteToint(data, ref bytePosition);
        nMAWinCountDefense = TG.ByteToint(data, ref bytePosition);
        nMALoseCount = TG.ByteToint(data, ref bytePosition);
        nMAPointWinSum = TG.ByteToint(data, ref bytePosition);
        nMAPoint = TG.ByteToint(data, ref bytePosition);
        nMAGrade = TG.ByteToint(data, ref bytePosition);
        nMAMaxGrade = TG.ByteToint(data, ref bytePosition);
        nMAPointWeek = TG.ByteToint(data, ref bytePosition);
        nMAGuardiansPower = TG.ByteToint(data, ref bytePosition);
        nMAFindMatchUserExecCount = TG.ByteToint(data, ref bytePosition);
        nMAWinCountSeason = TG.ByteToint(data, ref bytePosition);
        nMALoseCountSeason = TG.ByteToint(data, ref bytePosition);

        timeLastModify.ByteToClass(data, ref bytePosition);
        nGuardianCashGachaBuyCount = TG.ByteToint(data, ref bytePosition);
        nEventGroup = TG.ByteToint(data, ref bytePosition);
        m_nBundleVersionCode = TG.ByteToint(data, ref bytePosition);
        nBRStamina = TG.ByteToint(data, ref bytePosition);
        timeBRStaminaRefresh.ByteToClass(data, ref bytePosition);
        // nSNO is an unsigned 64-bit value; ToByte writes it with the ulong overload as 8 bytes.
        nSNO = TG.ByteToQWORD(data, ref bytePosition);
        nCharacterCnt = TG.ByteToint(data, ref bytePosition);
        nIsChattingBlock = TG.ByteToint(data, ref bytePosition);
        nPushSet = TG.ByteToint(data, ref bytePosition);
        nMileage = TG.ByteToint(data, ref bytePosition);
        nRewardMileage = TG.ByteToint(data, ref bytePosition);

        nGuildBossStamina = TG.ByteToint(data, ref bytePosition);
        timeGuildBossStaminaRefresh.ByteToClass(data, ref bytePosition);

        nMASuccessive = TG.ByteToint(data, ref bytePosition);

        // Reuses nMaxCount, so both guardian tables always transfer the same number of entries.
        for (int i = 0; i < nMaxCount; ++i)
        {
            HadMaxLevGuardianInfo[i] = TG.ByteToint(data, ref bytePosition);
        }
        SendMailCnt = TG.ByteToint(data, ref bytePosition);
        SendMailCntRefreshTime.ByteToClass(data, ref bytePosition);
        IsActiveExpItem = TG.ByteToint(data, ref bytePosition);
        IsActiveExpItemTime.ByteToClass(data, ref bytePosition);
        // Last field on the wire; any new field must go after it in both ByteToClass and ToByte.
        nMaxHaveGemCount = TG.ByteToint(data, ref bytePosition);
        return bytePosition;
    }
    /// <summary>
    /// Builds a new byte array by appending each field to a fresh MemoryStream, in exactly the
    /// order ByteToClass reads them. Numbers go through BitConverter and so use the machine's byte
    /// order. Nested records contribute their own ToByte output.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();
        // Writes the name into the same fixed 33-character slot that ByteToClass reads.
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(strName, 33));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGold));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCrystal));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCrystalFree));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMedal));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nHunterPoint));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nStartCharType));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxCharacterLevel));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxHaveGuardianCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxHaveItemCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxHaveRuneCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxHaveFriendCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nFriendshipMatchCount));
        // Item bytes come before the float, matching the read order rather than the declaration
        // order.
        Server.MsgStruct.AddMemoryStream(memStream, cItemCashReward.ToByte());
        // BitConverter writes the float as 4 bytes; ByteTofloat reads it back on the other side.
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(cidItemCashRewardExtendValue));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nLastPlayStage));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIsGiveDailyGift));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGuerrillaDungeon_InCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nContinueLoginDayCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nTableLoginDay));

        Server.MsgStruct.AddMemoryStream(memStream, timeRecentLoginDateTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, timeLastGamePlayTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, timeLastMonsterArenaMatchTime.ToByte());

        // Only indices 0 to 511 are written, mirroring the read loop.
        int nMaxCount = 512;
        for (int i = 0; i < nMaxCount; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(HadGuardianInfo[i]));
        }

        for (int i = 0; i < 37; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, arrMainQuest[i].ToByte());
        }

        for (int i = 0; i < 4; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, arrDailyQues[i].ToByte());
        }
        
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWStamina));
        Server.MsgStruct.AddMemoryStream(memStream, dwIWStaminaRefreshTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWTopRound));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWTopPointWeek));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWPlayCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWPrePlayCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIWRewardReceiveState));

        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAStamina));
        Server.MsgStruct.AddMemoryStream(memStream, timeMAStaminaRefreshTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMABattleCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAWinCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAWinCountAttack));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAWinCountDefense));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMALoseCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAPointWinSum));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAPoint));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAGrade));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAMaxGrade));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAPointWeek));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAGuardiansPower));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAFindMatchUserExecCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAWinCountSeason));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMALoseCountSeason));

        Server.MsgStruct.AddMemoryStream(memStream, timeLastModify.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGuardianCashGachaBuyCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nEventGroup));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(m_nBundleVersionCode));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nBRStamina));
        Server.MsgStruct.AddMemoryStream(memStream, timeBRStaminaRefresh.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nSNO));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCharacterCnt));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nIsChattingBlock));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nPushSet));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMileage));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nRewardMileage));

        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGuildBossStamina));
        Server.MsgStruct.AddMemoryStream(memStream, timeGuildBossStaminaRefresh.ToByte());

        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMASuccessive));


        // The second table is written just after nMASuccessive, at the same point where
        // ByteToClass reads it.
        for (int i = 0; i < nMaxCount; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(HadMaxLevGuardianInfo[i]));
        }
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(SendMailCnt));
        Server.MsgStruct.AddMemoryStream(memStream, SendMailCntRefreshTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(IsActiveExpItem));
        Server.MsgStruct.AddMemoryStream(memStream, IsActiveExpItemTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMaxHaveGemCount));

        // ToArray copies just the bytes written, so the array's length is the record's serialized
        // size.
        return memStream.ToArray();
    }
}

/// <summary>
/// Extra account counters. The serialized part is five chapter values, three counters and one
/// refresh time, read and written in that order.
/// </summary>
public class DATA_ACCOUNT_INFO_EXT
{
    /// <summary>
    /// Length 5 matches the literal loop bounds in both methods.
    /// </summary>
    public int[] Chapter = new int[5];
    public int nRefreshShopCount;
    public int ParticipationRewardCount;
    public int HuntingRewardCount;
    public SYSTEMTIME StageRaidRewardRefreshTime = new SYSTEMTIME();

    // Arena match search payment state, kept on the client only; not part of the block.
    public int PaySearchArena;
    public int MAPayCount;
    public System.DateTime MAPayDate;
    public long LastMAEnemyUID;

    /// <summary>
    /// Reads only the serialized fields and returns the advanced offset; the arena payment members
    /// keep their current values.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        for (int i = 0; i < 5; ++i)
        {
            Chapter[i] = TG.ByteToint(data, ref bytePosition);
        }
        nRefreshShopCount = TG.ByteToint(data, ref bytePosition);
        ParticipationRewardCount = TG.ByteToint(data, ref bytePosition);
        HuntingRewardCount = TG.ByteToint(data, ref bytePosition);
        StageRaidRewardRefreshTime.ByteToClass(data, ref bytePosition);
        return bytePosition;
    }
    /// <summary>
    /// Writes 5 × 4 + 3 × 4 = 32 bytes of ints, then the refresh time's own bytes.
    /// </summary>
    public byte[] ToByte()
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        for (int i = 0; i < 5; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(Chapter[i]));
        }
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nRefreshShopCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(ParticipationRewardCount));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(HuntingRewardCount));
        Server.MsgStruct.AddMemoryStream(memStream, StageRaidRewardRefreshTime.ToByte());
        return memStream.ToArray();
    }
}

/// <summary>
/// Reward and cost details whose fields have mixed widths and are transferred in declaration order.
/// </summary>
public class OPEN_ITEM_LUCKYBOX
{
    public int nRewardObjID;            // 보상완료 후 ItemLuckyboxType에 매칭되는 Gem.ID(보상종류 변경.), Char, Coin, Gem ... 중 1개
    public int nAdditionalInfo;            // (Char) ID, 성별 가중치, POWER, RANK 순으로 bit처리. 
    public bool bIsExistItem;            // 티켓존재여부. 상점에서 저화폐구매의 경우 티켓 없이 아이템ID만 주어진다.
    public long eidTicket;                // 티켓 EID
    public short sCostType;                // 요청한 구매화폐 (GOLD:2, CRYSTAL:13)
    public int nCost;                    // 요청한 구매화폐 가격 (이미 행햇다면 0)
    public int nCost2;                    // 캐릭터 확정 교환 아이템 가격 (해당하는 경우만. (GUARDIAN만 포함)
    public int nMonsterBaseID;            // 행햇다면 IID 행하지 않았다면 0
    public short sLuckyBoxType;            // ITEM.LUCKYBOX_TYPE
    public int nRewardGold;                // GACHA.COST 골드화폐일 경우 더블 타임 체크
    public long eidNewAddedObj;         // 새로 받은 보상 오브젝트 eid
    public short sTicketLeftCount;        // 남은 티켓 개수 (0 or 1)
    /// <summary>
    /// Readers are picked by field width (bool, ENTITY_ID, short, int). Each must advance by the
    /// same number of bytes ToByte writes for that field, or every later field is misaligned.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        nRewardObjID = TG.ByteToint(data, ref bytePosition);
        nAdditionalInfo = TG.ByteToint(data, ref bytePosition);
        bIsExistItem = TG.ByteTobool(data, ref bytePosition);
        eidTicket = TG.ByteToENTITY_ID(data, ref bytePosition);
        sCostType = TG.ByteToshort(data, ref bytePosition);
        nCost = TG.ByteToint(data, ref bytePosition);
        nCost2 = TG.ByteToint(data, ref bytePosition);
        nMonsterBaseID = TG.ByteToint(data, ref bytePosition);
        sLuckyBoxType = TG.ByteToshort(data, ref bytePosition);
        nRewardGold = TG.ByteToint(data, ref bytePosition);
        eidNewAddedObj = TG.ByteToENTITY_ID(data, ref bytePosition);
        sTicketLeftCount = TG.ByteToshort(data, ref bytePosition);
        return bytePosition;
    }
    /// <summary>
    /// The BitConverter widths add up to 4+4+1+8+2+4+4+4+2+4+8+2 = 47 bytes, with no padding
    /// because each piece is appended directly.
    /// </summary>
    public byte[] ToByte()
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nRewardObjID));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nAdditionalInfo));
        // GetBytes(bool) produces a single byte.
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(bIsExistItem));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(eidTicket));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(sCostType));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCost));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCost2));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMonsterBaseID));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(sLuckyBoxType));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nRewardGold));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(eidNewAddedObj));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(sTicketLeftCount));
        return memStream.ToArray();
    }

}
