/*
 * Gathers server-wide constants (packet and name limits, connection settings, level caps, item,
 * guardian and skill IDs, stamina and friend rules) with static helpers. These map enum values and
 * item IDs to strings, ticket IDs, classes and spend types, refill timed stamina, and compute when
 * a league ends. Below them sit small wire types. SendableData parses a 4-byte header holding
 * message length and protocol command, and MailInfoSendable extends it by reading a flag, a count
 * and that many MailInfo records after the header. IntIntData and ShrotIntData are fixed-size
 * pairs that read through TG and write through MsgStruct.AddMemoryStream in the same field order.
 */
namespace Server
{    
    public class DataType
    {
        public const int MaxPacketLength = 10240;

        public const int MAXDeviceIDLength = 32;

        public const string RealGameServerIp = "203.0.113.10";
        public const string TestGameServerIp = "203.0.113.20";
        public const int TestGameServerPort = 10022;
        public const int RealGameServerPort = 10020;

        public const string GameDbIp = "192.168.0.5";
        public const string GameDbId = "sa";
        public const string GameDbPw = "PLACEHOLDER_PASSWORD";
        public const string GameDbName = "GameDB";

        public const int MaxCharacterLevel = 50;
        public const int MaxGuildLevel = 20;

        public const int StageRaidInterpolationLevel = 6;

        public const int StageRaidPlusScalingLevel = 5;

        public const int MaxGuardianLevel = 60;
        public const int MaxSelectableGuardianCount = 4;

        public const string globaldataVersionKey = "globaldataVersionKey";
        public const string assetVersionIniSection = "AssetVersion";

        public const int rewardGoldID = 500012;
        public const int rewardExpID = 500013;

        public const int hpPotionID = 500031; // 포션 (red)
        public const int mpPotionID = 500036; // 포션 (blue)
        public const int enchantStoneID = 500005;
        public const int reviveStoneID = 500009;

        public const int buyWarriorID = 500026; // 전사
        public const int buyArcherID = 500024; // 궁수
        public const int buyMagicianID = 500025; // 마법사

        /// <summary>
        /// GemInventoryExtendID reuses 500029 and RuneInventoryExtendID reuses 500030. Only one
        /// constant of each pair can be a case label in a single switch, because C# rejects
        /// duplicate case values.
        /// </summary>
        public const int ItemInventoryExtendID = 500029;
        public const int GuardianInventoryExtendID = 500030;
        public const int RuneInventoryExtendID = 500030;
        public const int GemInventoryExtendID = 500029; // 단순 인벤토리 추가 아이템 취급

        public const int guardianCashGachaTicketItemID = 500041;

        public const int itemCashWeaponGachaTicketItemID = 500059;
        public const int itemCashArmorGachaTicketItemID = 500060;
        public const int itemCashAccessoryGachaTicketItemID = 500061;

        public const int guardianMedalGachaTicketItemID_1 = 500048;
        public const int guardianMedalGachaTicketItemID_2 = 500049;
        public const int guardianMedalGachaTicketItemID_3 = 500050;
        public const int guardianMedalGachaTicketItemID_4 = 500051;

        public const int itemCoinGachaTicketItemID = 500043;

        public const int itemRuneHammerItemID = 500075;
        
        public const int itemSlotHammerItemID = 500078;

        public const int itemRaidKeyItemID = 500065;

        /// <summary>
        /// The last digit follows fire, water, nature, light, dark in each group, and the tens
        /// digit picks the group: 51000x plain, 51001x HP, 51002x CP. For example,
        /// LIGHT_STONE_ID_CP is 510024.
        /// </summary>
        public const int FIRE_STONE_ID = 510001;
        public const int WATER_STONE_ID = 510002;
        public const int NATURE_STONE_ID = 510003;
        public const int LIGHT_STONE_ID = 510004;
        public const int DARK_STONE_ID = 510005;

        public const int FIRE_STONE_ID_HP = 510011;
        public const int WATER_STONE_ID_HP = 510012;
        public const int NATURE_STONE_ID_HP = 510013;
        public const int LIGHT_STONE_ID_HP = 510014;
        public const int DARK_STONE_ID_HP = 510015;

        public const int FIRE_STONE_ID_CP = 510021;
        public const int WATER_STONE_ID_CP = 510022;
        public const int NATURE_STONE_ID_CP = 510023;
        public const int LIGHT_STONE_ID_CP = 510024;
        public const int DARK_STONE_ID_CP = 510025;

        public const int infiniteWarGuardianRevivalItemID = 500044;
        public const int infiniteWarStageJump_10_ItemID = 500045;
        public const int infiniteWarStageJump_15_ItemID = 500046;
        public const int infiniteWarStageJump_20_ItemID = 500047;

        /// <summary>
        /// For each class the body ID is the item ID plus 100000, for example warrior 100002 and
        /// 200002.
        /// </summary>
        public const int WarriorDefaultEquipItemID = 100002;
        public const int WarriorDefaultEquipBodyID = 200002;
        public const int ArcherDefaultEquipItemID = 100038;
        public const int ArcherDefaultEquipBodyID = 200038;
        public const int MagicianDefaultEquipItemID = 100074;
        public const int MagicianDefaultEquipBodyID = 200074;

        public const int defaultHelperGuardianID = 800006;

        public const int defaultBossGuardianID = 800002;

        public const int toturialBossGuardianID = 800001;
        public const int toturialNormalGuardianID1 = 800004;
        /// <summary>
        /// Same value as defaultHelperGuardianID, 800006.
        /// </summary>
        public const int toturialNormalGuardianID2 = 800006;
        public const int toturialHelperGuardianID = 800163;

        public const int MaxMedalPoint = 10000;

        public const int FriendAddPoint = 10;
        public const int BaseFriendCount = 10; // 기본 친구 인원을 10명으로 설정.
        public const int NotFriendAddPoint = 5;
        public const int UseFriendTimeDay = 1; // UseFriendTime 할 수 있는 총 기간(일)
        public const int UseFriendTimeHour = 0; // UseFriendTime 할 수 있는 총 기간(시간)
        public const int UseFriendAddHour = 24;

        public const int defenceMatchMapID = -200;
        public const int FirstStageID = 401001;
        public const int MaxQuestreItemIDCount = 3;
        public const int MaxMaterialGuardianCount = 4;
        public const int DungeonGroupItemMaxCount = 5;

        public const int AllowGuardianLevelupLimit = 40;
        public const int GuardianBalanceLevelLimit = 0;

        public const int MaxMailContentsLength = 256;
        public const int MatchSheldTime = 12;
        public const int MaxEvoutionMaterialCount = 4;
        public const int MaxNicknameLength = 8;
        public const int MaxCouponLength = 16;
        public const int RegisteRecommenderCrystalRewardCount = 10;

        public const int MaxStageDropMonserKindCount = 6;
        public const int MaxStageDropGuardianCount = 7;

        public const int RestoreStageStaminaMinute = 20;
        public const int StageStaminaMaxCount = 5;

        public const int LeagueEndHour = 6;

        public const int RestoreInfiniteWarStaminaMinute = 30;
        public const int InfiniteWarStaminaMaxCount = 5;

        public const int MonsterArenaMaxCharacterCount = 5;

        public const int DailyQuestMaxCount = 4;

        public const int MaxGuardianFixEvolutionMaterialCount = 4;

        /// <summary>
        /// Sun through Sat use the same numbers as System.DayOfWeek, which is what lets
        /// GetLeagueEndDateTime cast dt.DayOfWeek directly. Count is a bound, not a day.
        /// </summary>
        public enum DayOfTheWeek
        {
            Sun = 0,
            Mon = 1,
            Tue = 2,
            Wed = 3,
            Thu = 4,
            Fri = 5,
            Sat = 6,
            Count = 7
        }

        /// <summary>
        /// An item of class PC_Public fits any character class. Any other item fits only when its
        /// class is exactly the character's class.
        /// </summary>
        public static bool IsEquipableClass(ClassType itemClass, ClassType characterClass)
        {
            if(itemClass == ClassType.PC_Public || itemClass == characterClass)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The int is cast to RewardType without any range check. Any value that is not one of the
        /// four listed types throws a plain Exception whose message is just the number.
        /// </summary>
        public static string GetMoneyStringByType(int i)
        {
            switch ((RewardType)i)
            {
                case RewardType.Gold:       return "gold";
                case RewardType.Crystal:    return "crystal"; 
                case RewardType.Gem:        return "gem";
                case RewardType.MedalPoint: return "MedalPoint";
                default:            throw new System.Exception(i.ToString());
            }
        }

        /// <summary>
        /// Only these four exact IDs are recognised. Any other value, including a near one such as
        /// 110001, returns ClassType.ERROR.
        /// </summary>
        public static ClassType GetWearClassFromItemID(int p_nID)
        {
            switch (p_nID)
            {
                case 100000:    return ClassType.PC_Public;
                case 110000:    return ClassType.PC_Warrior;
                case 120000:    return ClassType.PC_Archer;
                case 130000:    return ClassType.PC_Magician;
            }
            return ClassType.ERROR;
        }

        /// <summary>
        /// Refills stamina by whole RestoreMinute periods since lastRefreshTime and returns the new
        /// count. lastRefreshTime is changed only when points are added. Example with RestoreMinute
        /// 20 and max 5: count 1 after 45 minutes gains 2 and becomes 3, and the refresh time moves
        /// forward 40 minutes, so the 5 leftover minutes count toward the next point.
        /// </summary>
        public static int UpdateStaminaCount(System.DateTime currentTime, int MaxStaminaCount, int RestoreMinute, int currentCount, ref System.DateTime lastRefreshTime)
        {
            // At or above the maximum nothing changes, and the input count is returned as it is.
            if (currentCount < MaxStaminaCount)
            {
                System.TimeSpan timeDurning = currentTime - lastRefreshTime;
                // The test is strict, so exactly RestoreMinute elapsed restores nothing yet.
                // RestoreMinute must be positive, because 0 makes the integer division below
                // throw.
                if (timeDurning.TotalMinutes > RestoreMinute)
                {
                    // The cast applies to TotalMinutes before the division, so this is integer
                    // division. For example, 65.9 minutes becomes 65, and 65 / 20 gives 3.
                    int restoredPoints = (int)timeDurning.TotalMinutes / RestoreMinute;
                    if (restoredPoints > 0)
                    {
                        currentCount = (short)System.Math.Min(MaxStaminaCount, currentCount + restoredPoints);
                        // Once the count reaches the cap, the timer restarts at currentTime and
                        // leftover minutes are dropped. Example: count 2 after 65 minutes gains 3,
                        // reaches 5, and the refresh time becomes now.
                        if (currentCount == MaxStaminaCount)
                        {
                            lastRefreshTime = currentTime;
                        }
                        else
                        {
                            lastRefreshTime = lastRefreshTime.AddMinutes((double)(RestoreMinute * restoredPoints));
                        }
                    }
                }                
            }

            return currentCount;
        }

        /// <summary>
        /// Any box type not listed returns 0, which matches none of the ticket constants.
        /// </summary>
        public static int GetUseableLuckyboxTicketItemID(LuckyBoxType luckyBoxType)
        {
            switch (luckyBoxType)
            {
                case LuckyBoxType.GuardianCash:     return guardianCashGachaTicketItemID;
                case LuckyBoxType.WeaponCash:       return itemCashWeaponGachaTicketItemID;
                case LuckyBoxType.ArmorCash:        return itemCashArmorGachaTicketItemID;
                case LuckyBoxType.AccessoryCash:    return itemCashAccessoryGachaTicketItemID;
                case LuckyBoxType.GuardianMedal1:   return guardianMedalGachaTicketItemID_1;
                case LuckyBoxType.GuardianMedal2:   return guardianMedalGachaTicketItemID_2;
                case LuckyBoxType.GuardianMedal3:   return guardianMedalGachaTicketItemID_3;
                case LuckyBoxType.GuardianMedal4:   return guardianMedalGachaTicketItemID_4;
                case LuckyBoxType.CharacterItemNormal: return itemCoinGachaTicketItemID;
                default: return 0;
            }
        }

        /// <summary>
        /// Only the three playable classes have a start index. Every other value, including
        /// PC_Public, returns 0.
        /// </summary>
        public static int GetClassSkillIDStartIndex(ClassType classType)
        {
            switch (classType)
            {
                case ClassType.PC_Warrior: return 511001;
                case ClassType.PC_Archer: return 512001;
                case ClassType.PC_Magician: return 513001;
                default : return 0;
            }
        }

        /// <summary>
        /// Only types 1–5, 9, 10, 21 and 22 have names. Any other value, such as 6 or 11, throws.
        /// </summary>
        public static string ItemtypeToString(short itemType)
        {
            switch (itemType)
            {
                case 1 : return "equipItemWeapon";
                case 2 : return "equipItemBody";
                case 3 : return "equipItemNecklace";
                case 4 : return "equipItemEarring";
                case 5 : return "equipItemRing";
                
                case 9 : return "potion1";
                case 10: return "potion2";
                
                case 21: return "equipItemSkinBody";
                case 22: return "equipItemSkinWeapon";

				default:
                    throw new System.Exception(string.Format("Invalid itemType : {0}", itemType));
            }
        }

        /// <summary>
        /// Only the two potion types map to a spend type. Everything else gives
        /// CrystalSpendType.None.
        /// </summary>
        public static CrystalSpendType GetCrystalSpendType(UseItemtype useItemtype)
        {
            switch (useItemtype)
            {
                case UseItemtype.MpPotion:
                    return CrystalSpendType.MpPotion;
                case UseItemtype.HpPotion:
                    return CrystalSpendType.HpPotion;
                default:
                    return CrystalSpendType.None;
            }
        }

        /// <summary>
        /// The result is LeagueEndHour on dt's calendar date plus a number of days chosen by
        /// weekday and hour. Minutes and seconds of dt are discarded, and the result is built from
        /// the date fields, so dt's DateTimeKind is not carried over.
        /// </summary>
        public static System.DateTime GetLeagueEndDateTime(System.DateTime dt)
        {
            DataType.DayOfTheWeek day = (DataType.DayOfTheWeek)dt.DayOfWeek;
            int addingDay = 0;
            switch (day)
            {
                case DataType.DayOfTheWeek.Sun:
                    // On Sunday, either side of LeagueEndHour gives 1 day, so the end is Monday.
                    // The comparison uses only the whole hour, so 06:59 counts as not yet past.
                    if (dt.Hour > LeagueEndHour)
                    {
                        addingDay = 1;
                    }
                    else
                    {
                        addingDay = 1;
                    }
                    break;
                case DataType.DayOfTheWeek.Mon:
                case DataType.DayOfTheWeek.Tue:
                case DataType.DayOfTheWeek.Wed:
                    // Monday gives 3 (before LeagueEndHour 0, so the end is that Monday), Tuesday 2
                    // and Wednesday 1, all landing on Thursday.
                    addingDay = (day == DataType.DayOfTheWeek.Mon && dt.Hour < LeagueEndHour) ? 0 : 4-(int)day;
                    break;
                case DataType.DayOfTheWeek.Thu:
                    // On Thursday, from LeagueEndHour on gives 4 days, so the end is the following
                    // Monday. Before that hour it is 0 days, so the end is that Thursday.
                    if (dt.Hour >= LeagueEndHour)
                    {
                        addingDay = 4;
                    }
                    else
                    {
                        addingDay = 0;
                    }
                    break;
                // Friday adds 3 and Saturday adds 2, so both land on the following Monday at
                // LeagueEndHour, whatever the hour.
                case DataType.DayOfTheWeek.Fri:
                case DataType.DayOfTheWeek.Sat:
                    addingDay = 8-(int)day;
                    break;
            }

            // Example: Thursday 10:30 gives Thursday 06:00 plus 4 days, which is Monday 06:00.
            System.DateTime endDt = new System.DateTime(dt.Year, dt.Month, dt.Day, LeagueEndHour, 0, 0);
            endDt = endDt.AddDays(addingDay);

            return endDt;
        }

        /// <summary>
        /// Replaces a null string with an empty one through the ref parameter. A non-null string is
        /// left unchanged.
        /// </summary>
        public static void NullToEmpty(ref string str)
        {
            str = str ?? string.Empty;
        }
    }
    
    /// <summary>
    /// Base of the message types. The first HeadByteLength bytes of a packet are a 2-byte length
    /// followed by a 2-byte protocol command.
    /// </summary>
    [System.Serializable]
    public class SendableData
    {
        /// <summary>
        /// 2 bytes for messageLength plus 2 for cmdCommand. Subclasses start reading their body at
        /// this offset.
        /// </summary>
        public static readonly int HeadByteLength = 4;

        public ushort messageLength;

        public OldDefinition.Protocol cmdCommand;

        /// <summary>
        /// Reads the length at offset 0 and the command at offset 2. data needs at least 4 bytes,
        /// or BitConverter throws.
        /// </summary>
        public SendableData(byte[] data)
        {
            messageLength = System.BitConverter.ToUInt16(data, 0);
            cmdCommand = (OldDefinition.Protocol)(System.BitConverter.ToInt16(data, 2));
        }

        /// <summary>
        /// Sets only the command. messageLength stays 0.
        /// </summary>
        public SendableData(OldDefinition.Protocol commend)
        {
            cmdCommand = commend;
        }

        public SendableData()
        {
            cmdCommand = OldDefinition.Protocol.NULL_REQUEST;
        }
    }    
        
    /// <summary>
    /// Fixed 8-byte pair: two 4-byte ints, read and written in the order m_int1, m_int2.
    /// </summary>
    [System.Serializable]
    public class IntIntData
    {
        public int m_int1 = 0;
        public int m_int2 = 0;

        public IntIntData(int int1, int int2)
        {
            m_int1 = int1;
            m_int2 = int2;
        }

        public IntIntData(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            m_int1 = TG.ByteToint(data, ref bytePosition);
            m_int2 = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public byte[] ToByte()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_int1));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_int2));

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Fixed 6-byte pair: a 2-byte short followed by a 4-byte int, in the same order for reading
    /// and writing.
    /// </summary>
    [System.Serializable]
    public class ShrotIntData
    {
        public short m_short = 0;
        public int m_int = 0;

        public ShrotIntData(short _short, int _int)
        {
            m_short = _short;
            m_int = _int;
        }

        public ShrotIntData(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            m_short = TG.ByteToshort(data, ref bytePosition);
            m_int = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public byte[] ToByte()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_short));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_int));

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Carries either a whole mail list or added mail, with isReceiveMailList telling which, plus
    /// the MailInfo entries.
    /// </summary>
    [System.Serializable]
    public class MailInfoSendable : SendableData
    {
        public bool isReceiveMailList = false; // true : 우편 리스트, false : 우편 추가
        public System.Collections.Generic.List<MailInfo> mailInfos = new System.Collections.Generic.List<MailInfo>();

        /// <summary>
        /// Wraps each entry of the server message in a MailInfo and always marks the result as a
        /// list. The base default constructor leaves the command as NULL_REQUEST.
        /// </summary>
        public MailInfoSendable(MsgStruct.SMESSAGE_MAIL_INFO data)
        {
            isReceiveMailList = true;
            for (int i = 0; i < data.mail_infos.Count; i++)
            {
                this.mailInfos.Add(new MailInfo(data.mail_infos[i]));
            }
        }

        public MailInfoSendable()
        {
            isReceiveMailList = true;
        }

        /// <summary>
        /// Body layout after the 4-byte header: 1-byte flag, 2-byte count, then count MailInfo
        /// records back to back. The base constructor has already read the header fields.
        /// </summary>
        public MailInfoSendable(byte[] data)
            : base(data)
        {
            int bytePosition = HeadByteLength; // 헤더까지

            isReceiveMailList = System.BitConverter.ToBoolean(data, bytePosition);
            ++bytePosition;

            // A zero or negative count adds no entries.
            short count = System.BitConverter.ToInt16(data, bytePosition);
            bytePosition += 2;

            for (int i = 0; i < count; ++i)
            {
                MailInfo mailData = new MailInfo();
                // MailInfo.ByteToClass takes the position by value and returns the next one. The
                // result must be stored back here, or every record would be read from the same
                // offset.
                bytePosition = mailData.ByteToClass(data, bytePosition);
                mailInfos.Add(mailData);
            }
        }
    }
}
