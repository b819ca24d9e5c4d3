/*
 * Converts stage, monster arena, skill, item-use, item-sell and gem-mount messages between their
 * fields and byte buffers. Each message parses through ByteToClass. It lets the base class consume
 * its part first, then reads its own fields at a shared ref position. ToByte appends the base
 * bytes and then the same fields in the same order, and passes the stream through SetLength before
 * returning it as an array. The byte[] constructors start that position at 0, while the other
 * constructors build outgoing messages with a protocol value. The two guardian lists carry a
 * leading int count, which CheckElementCount bounds before any list is allocated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Server;

namespace Server
{
public partial class MsgStruct
{
    /// <summary>
    /// Bounds a list count read from the wire before it becomes a list capacity or loop limit. A
    /// negative count, or one larger than the bytes left after bytePosition, throws
    /// InvalidDataException; any other count is returned unchanged. The bound allows one byte per
    /// element, so it is loose. With a 100-byte buffer at position 60, a count of 50 throws but 40
    /// passes, and the element reads then decide whether the entries really fit.
    /// </summary>
    private static int CheckElementCount(byte[] data, int bytePosition, int count)
    {
        // Written as count > Length - position rather than position + count > Length, so a very
        // large count cannot overflow the sum.
        if (count < 0 || count > data.Length - bytePosition)
            throw new InvalidDataException("element count out of range");
        return count;
    }

    public partial class SMESSAGE_REQUEST_ENTER_MONSTER_ARENA : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        /// <summary>
        /// Both times are created up front because ByteToClass fills them in place and ToByte calls
        /// ToByte on them; neither method allocates them.
        /// </summary>
        public SYSTEMTIME timeRefresh = new SYSTEMTIME();
        public SYSTEMTIME timeCurrentTime = new SYSTEMTIME();

        /// <summary>
        /// Builds an outgoing request tagged with the enter-monster-arena protocol; the caller sets
        /// the fields before calling ToByte.
        /// </summary>
        public SMESSAGE_REQUEST_ENTER_MONSTER_ARENA()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_MONSTER_ARENA)
        { }
        /// <summary>
        /// Parses a whole received request, starting the shared read position at offset 0.
        /// </summary>
        public SMESSAGE_REQUEST_ENTER_MONSTER_ARENA(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        /// <summary>
        /// Hides rather than overrides the base method, so the constructor's call reaches this
        /// version, and the explicit base call puts the base part first. The fields after it must
        /// keep the same order as the writes in ToByte, or every later field is read from the wrong
        /// offset.
        /// </summary>
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.nEnterUseCrystal = TG.ByteToint(data, ref bytePosition);
            this.eidHelper = TG.ByteToENTITY_ID(data, ref bytePosition);
            this.nMatchType = TG.ByteToint(data, ref bytePosition);
            this.nAddMedal = TG.ByteToint(data, ref bytePosition);
            // The time objects read in place and advance the shared position themselves, so their
            // return value is not needed here.
            this.timeRefresh.ByteToClass(data, ref bytePosition);
            this.timeCurrentTime.ByteToClass(data, ref bytePosition);
            this.nUpdateStamina = TG.ByteToint(data, ref bytePosition);

            return bytePosition;
        }
        /// <summary>
        /// Appends the base bytes, then each field in the order ByteToClass reads it. BitConverter
        /// writes each int as 4 bytes in host byte order, and SetLength is applied to the finished
        /// stream before it becomes the array.
        /// </summary>
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(nEnterUseCrystal));
            AddMemoryStream(ms, BitConverter.GetBytes(eidHelper));
            AddMemoryStream(ms, BitConverter.GetBytes(nMatchType));
            AddMemoryStream(ms, BitConverter.GetBytes(nAddMedal));
            AddMemoryStream(ms, timeRefresh.ToByte());
            AddMemoryStream(ms, timeCurrentTime.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(nUpdateStamina));
            return SetLength(ms).ToArray();
        }
    }
    /// <summary>
    /// Reply to the enter-arena request. It can only be built from bytes, and that constructor also
    /// hands the result protocol to the base.
    /// </summary>
    public class SMESSAGE_RESULT_ENTER_MONSTER_ARENA : MsgStruct.SMESSAGE_RESULT_GAME
    {
        public int nUpdateStamina;
        public SYSTEMTIME timeRefresh = new SYSTEMTIME();
        public SMESSAGE_RESULT_ENTER_MONSTER_ARENA(byte[] data)
            : base(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        /// <summary>
        /// On the wire the refresh time comes before stamina, the reverse of the declaration order,
        /// and ToByte keeps the same order.
        /// </summary>
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.timeRefresh.ByteToClass(data, ref bytePosition);
            this.nUpdateStamina = TG.ByteToint(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            AddMemoryStream(ms, timeRefresh.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(nUpdateStamina));
            return SetLength(ms).ToArray();
        }
    }

    /// <summary>
    /// After the base part, ToByte writes two 8-byte ids, four 4-byte ints (32 bytes so far), the
    /// refresh time, and then a trailing 2-byte short.
    /// </summary>
    public class SMESSAGE_REQUEST_ENTER_STAGE : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public long eidCharacter;
        public long eidHelperUser;
        public int nEnterStageID;
        public int cidTicket;
        public int nUpdateStamina;
        public int nAddMedal;
        /// <summary>
        /// The only short in the message and the last value read, after the refresh time.
        /// </summary>
        public short sUseCrystal;
                
        public SYSTEMTIME timeUpdateRefresh = new SYSTEMTIME();
        public SMESSAGE_REQUEST_ENTER_STAGE()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_STAGE)
        { }
        public SMESSAGE_REQUEST_ENTER_STAGE(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        /// <summary>
        /// The entity ids go into long fields and the class ids into int fields, so ToByte writes
        /// them back as 8-byte and 4-byte values respectively.
        /// </summary>
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.eidCharacter = TG.ByteToENTITY_ID(data, ref bytePosition);
            this.eidHelperUser = TG.ByteToENTITY_ID(data, ref bytePosition);
            this.nEnterStageID = TG.ByteToCLASS_ID(data, ref bytePosition);
            this.cidTicket = TG.ByteToCLASS_ID(data, ref bytePosition);
            this.nUpdateStamina = TG.ByteToint(data, ref bytePosition);
            this.nAddMedal = TG.ByteToint(data, ref bytePosition);
            this.timeUpdateRefresh.ByteToClass(data, ref bytePosition);
            this.sUseCrystal = TG.ByteToshort(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(eidCharacter));
            AddMemoryStream(ms, BitConverter.GetBytes(eidHelperUser));
            AddMemoryStream(ms, BitConverter.GetBytes(nEnterStageID));
            AddMemoryStream(ms, BitConverter.GetBytes(cidTicket));
            AddMemoryStream(ms, BitConverter.GetBytes(nUpdateStamina));
            AddMemoryStream(ms, BitConverter.GetBytes(nAddMedal));
            AddMemoryStream(ms, timeUpdateRefresh.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(sUseCrystal));

            return SetLength(ms).ToArray();
        }
    }

    /// <summary>
    /// After the base part this request carries three shorts, 6 bytes in all: class type, skill
    /// index and grade, read and written in that order.
    /// </summary>
    public class SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public short sClassType;
        public short sSkillIndex;
        public short sGrade;
        public SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPGRADE_SKILL)
        { }
        public SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.sClassType = TG.ByteToshort(data, ref bytePosition);
            this.sSkillIndex = TG.ByteToshort(data, ref bytePosition);
            this.sGrade = TG.ByteToshort(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(sClassType));
            AddMemoryStream(ms, BitConverter.GetBytes(sSkillIndex));
            AddMemoryStream(ms, BitConverter.GetBytes(sGrade));

            return SetLength(ms).ToArray();
        }
    }

    /// <summary>
    /// Arena standing sent back as seven ints (28 bytes) after the base part, followed by the
    /// reward object.
    /// </summary>
    public class SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO : MsgStruct.SMESSAGE_RESULT_GAME
    {
        public int nMedal;		// 투기장 메달
        public int nPoint;		// 투기장 포인트
        public int nPointWeek;	// 투기장 포인트(주단위)
        public int nPointSuccessive; //연승 증폭 포인트
        public int nGrade;		// 투기장 등급
        public int nPreviousPoint;// 이전 시즌 포인트
        public int nPreviousPointWeek;// 이전 주 시즌 포인트
        /// <summary>
        /// Created up front so ByteToClass can fill it in place and ToByte can serialize it.
        /// </summary>
        public REWARD_OBJECT infoReward = new REWARD_OBJECT();
        public SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO(byte[] data)
            : base(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.nMedal = TG.ByteToint(data, ref bytePosition);
            this.nPoint = TG.ByteToint(data, ref bytePosition);
            this.nPointWeek = TG.ByteToint(data, ref bytePosition);
            this.nPointSuccessive = TG.ByteToint(data, ref bytePosition);
            this.nGrade = TG.ByteToint(data, ref bytePosition);
            this.nPreviousPoint = TG.ByteToint(data, ref bytePosition);
            this.nPreviousPointWeek = TG.ByteToint(data, ref bytePosition);
            // The reward object comes last and advances the shared position itself.
            this.infoReward.ByteToClass(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(nMedal));
            AddMemoryStream(ms, BitConverter.GetBytes(nPoint));
            AddMemoryStream(ms, BitConverter.GetBytes(nPointWeek));
            AddMemoryStream(ms, BitConverter.GetBytes(nPointSuccessive));
            AddMemoryStream(ms, BitConverter.GetBytes(nGrade));
            AddMemoryStream(ms, BitConverter.GetBytes(nPreviousPoint));
            AddMemoryStream(ms, BitConverter.GetBytes(nPreviousPointWeek));
            AddMemoryStream(ms, infoReward.ToByte());

            return SetLength(ms).ToArray();
        }
    }

    /// <summary>
    /// Derives from SMESSAGE_REQUEST rather than SMESSAGE_REQUEST_GAME, so its base part is
    /// whatever that class reads and writes.
    /// </summary>
    public class SMESSAGE_REQUEST_USE_ITEM : MsgStruct.SMESSAGE_REQUEST
    {
        public long eidItem;
        /// <summary>
        /// Defaults to 1, so a request built without setting amount asks for one item; parsing
        /// always overwrites the value.
        /// </summary>
        public int amount = 1;
        public SMESSAGE_REQUEST_USE_ITEM()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_USE_ITEM)
        { }
        public SMESSAGE_REQUEST_USE_ITEM(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            this.eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
            this.amount = TG.ByteToint(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(this.eidItem));
            AddMemoryStream(ms, BitConverter.GetBytes(this.amount));
            return SetLength(ms).ToArray();
        }
    }

    /// <summary>
    /// One guardian entry: a 4-byte id and a 2-byte count, 6 bytes per entry. Because it is an
    /// element rather than a message, ByteToClass has no base part and ToByte returns raw bytes
    /// without SetLength.
    /// </summary>
    public class GUARDIAN_KIND
    {
        public int nGuardianID;
        public short sGuardianCount;
        public GUARDIAN_KIND(int _nGuardianID, short _sGuardianCount)
        {
            nGuardianID = _nGuardianID;
            sGuardianCount = _sGuardianCount;
        }
        /// <summary>
        /// Reads an entry at the caller's position and leaves that position just past the entry, so
        /// a list loop can read entries back to back.
        /// </summary>
        public GUARDIAN_KIND(byte[] data, ref int bytePosition)
        {
            this.ByteToClass(data, ref bytePosition);
        }
        public int ByteToClass(byte[] data, ref int bytePosition)
        {

            this.nGuardianID = TG.ByteToint(data, ref bytePosition);
            this.sGuardianCount = TG.ByteToshort(data, ref bytePosition);

            return bytePosition;
        }
        public byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();


            AddMemoryStream(ms, BitConverter.GetBytes(nGuardianID));
            AddMemoryStream(ms, BitConverter.GetBytes(sGuardianCount));

            // The enclosing message's ToByte applies SetLength once to its whole stream, after
            // this entry's bytes have been appended.
            return ms.ToArray();
        }
    }
    /// <summary>
    /// The head fields from the base class come first, then an int count and that many 6-byte
    /// guardian entries.
    /// </summary>
    public class SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO: MsgStruct.SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD
    {
        /// <summary>
        /// Capacity 5 is only a starting size for outgoing messages; ByteToClass replaces the list
        /// with one sized to the parsed count.
        /// </summary>
        public List<MsgStruct.GUARDIAN_KIND> guardianKinds = new List<MsgStruct.GUARDIAN_KIND>(5);
        public SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO)
        { }
        public SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            // The count is checked before it becomes a capacity, so a negative or oversized value
            // throws instead of allocating or looping. For example, count 2 with entries (101, 3)
            // and (205, 1) consumes 4 + 2×6 = 16 bytes.
            int guardianCount = TG.ByteToint(data, ref bytePosition);
            guardianCount = CheckElementCount(data, bytePosition, guardianCount);
            this.guardianKinds = new List<GUARDIAN_KIND>(guardianCount);
            for (int n = 0; n < guardianCount; ++n)
            {
                this.guardianKinds.Add(new GUARDIAN_KIND(data, ref bytePosition));
            }

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            // The count written is the list's own size, so the count and the entries that follow
            // it always agree.
            int guardianCount = this.guardianKinds.Count;
            AddMemoryStream(ms, BitConverter.GetBytes(guardianCount));
            for (int n = 0; n < guardianCount; n++)
                AddMemoryStream(ms,this.guardianKinds[n].ToByte());

            return SetLength(ms).ToArray();
        }
    }
    /// <summary>
    /// Fixed part of the stage-clear request: gold, stage id, four shorts, the helper id, a reward
    /// item and experience, in that wire order. The derived request writes its guardian list after
    /// these fields.
    /// </summary>
    public class SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public int nGold;
        public int nStageID;
        public short sDungeonType;
        public short sQuestInfo;
        public short sRank;
        public short sFreeCrystal;
        public long eidHelper;
        public ITEM.ENTITY eItemReward = new ITEM.ENTITY();
        public int getExp;

        /// <summary>
        /// Lets a derived message reuse this layout under its own protocol; the derived stage-clear
        /// request passes the same value that the parameterless constructor uses.
        /// </summary>
        public SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD(Definition.Protocol protocol)
    : base(protocol)
        { }
        public SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO)
        { }
        public SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO_HEAD(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.nGold = TG.ByteToint(data, ref bytePosition);
            this.nStageID = TG.ByteToCLASS_ID(data, ref bytePosition);
            this.sDungeonType = TG.ByteToshort(data, ref bytePosition);
            this.sQuestInfo = TG.ByteToshort(data, ref bytePosition);
            this.sRank = TG.ByteToshort(data, ref bytePosition);
            this.sFreeCrystal = TG.ByteToshort(data, ref bytePosition);
            this.eidHelper = TG.ByteToENTITY_ID(data, ref bytePosition);
            // The item takes the position by ref and also returns it; assigning the return value
            // keeps bytePosition right whichever of the two the item relies on.
            bytePosition = eItemReward.ByteToClass(data, ref bytePosition);
            // getExp follows the reward item, so its offset depends on how many bytes the item
            // consumed.
            this.getExp = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(nGold));
            AddMemoryStream(ms, BitConverter.GetBytes(nStageID));
            AddMemoryStream(ms, BitConverter.GetBytes(sDungeonType));
            AddMemoryStream(ms, BitConverter.GetBytes(sQuestInfo));
            AddMemoryStream(ms, BitConverter.GetBytes(sRank));
            AddMemoryStream(ms, BitConverter.GetBytes(sFreeCrystal));
            AddMemoryStream(ms, BitConverter.GetBytes(eidHelper));
            AddMemoryStream(ms, eItemReward.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(getExp));
            return SetLength(ms).ToArray();

        }
    }

    /// <summary>
    /// Stage-clear result: the head's fixed layout, then an int count and that many guardian level
    /// entries, each read from the shared position.
    /// </summary>
    public class SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO : MsgStruct.SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO_HEAD
    {
        public List<GUARDIAN.ENTITY_LEV> guardianCollectInfo = new List<GUARDIAN.ENTITY_LEV>();

        public SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO(byte[] data)
            : base(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            // Same check as on the request side: with 10 bytes left after the count, a value of 11
            // throws before the list is allocated.
            int tempCount = TG.ByteToint(data, ref bytePosition);
            tempCount = CheckElementCount(data, bytePosition, tempCount);
            this.guardianCollectInfo = new List<GUARDIAN.ENTITY_LEV>(tempCount);
            for (int i = 0; i < tempCount; i++)
            {
                this.guardianCollectInfo.Add(new GUARDIAN.ENTITY_LEV(data,ref bytePosition));
            }
            return bytePosition;
        }

        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            int tempCount = this.guardianCollectInfo.Count;
            AddMemoryStream(ms, BitConverter.GetBytes(tempCount));
            for(int i = 0; i < tempCount; i++)
                AddMemoryStream(ms, guardianCollectInfo[i].ToByte());
            return SetLength(ms).ToArray();
        }
    }
    /// <summary>
    /// Fixed part of the stage-clear result. It has no byte[] constructor, so it is parsed only
    /// through a derived class's ByteToClass, and the derived class supplies the protocol.
    /// </summary>
    public class SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO_HEAD : MsgStruct.SMESSAGE_RESULT_GAME
    {
        public const int QUEST_ITEM_LENGTH = 4;

        public const int BOUNS_ITEM_LENGTH = 3;

        public short sDungeonType;

        public int nStageNumber;

        public int nStageID;

        public int iQuestInfo;

        public int nAddGold;

        public short sAddFreeCrystal;

        public short sRank;

        /// <summary>
        /// Declared early but read late: the wire order comes from ByteToClass and ToByte, not from
        /// the order of these declarations.
        /// </summary>
        public float cidItemCashRewardExtendValue;

        public long eidBossRaidDiscovered;

        // 1 when the main (sub) guardian reached its max level in this stage.
        public int sIsMaxLevMain;
        public long eidMainGuardian;
        public int sIsMaxLevSub;
        public long eidSubGuardian;

        /// <summary>
        /// The array starts with empty slots. ByteToClass puts a new item in each slot, and ToByte
        /// calls ToByte on every slot, so each slot must hold an item before an outgoing message is
        /// written.
        /// </summary>
        public ITEM.ENTITY[] sItem = new ITEM.ENTITY[QUEST_ITEM_LENGTH];

        public ITEM.CLASS[] sBounsItem = new ITEM.CLASS[BOUNS_ITEM_LENGTH];

        public ITEM.CLASS cItemCashReward = new ITEM.CLASS();
        public CHARACTER.ENTITY_STAMINA eCharacter = new CHARACTER.ENTITY_STAMINA();


        public SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO_HEAD(Definition.Protocol protocol)
            : base(protocol)
        { }
        /// <summary>
        /// Read order: dungeon type, stage number, stage id, quest info, gold, crystals and rank;
        /// then 4 quest items, 3 bonus items, the cash reward item and its float value; then the
        /// character stamina entity, the boss raid id, and the main and sub guardian flag-and-id
        /// pairs.
        /// </summary>
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            sDungeonType = TG.ByteToshort(data, ref bytePosition);
            nStageNumber = TG.ByteToint(data, ref bytePosition);
            nStageID = TG.ByteToCLASS_ID(data, ref bytePosition);
            iQuestInfo = TG.ByteToint(data, ref bytePosition);
            nAddGold = TG.ByteToint(data, ref bytePosition);
            sAddFreeCrystal = TG.ByteToshort(data, ref bytePosition);
            sRank = TG.ByteToshort(data, ref bytePosition);
            // The loop limits 4 and 3 are written as literals and match QUEST_ITEM_LENGTH and
            // BOUNS_ITEM_LENGTH.
            for (int i = 0; i < 4; i++)
            {
                sItem[i] = new ITEM.ENTITY();
                bytePosition = sItem[i].ByteToClass(data, ref bytePosition);
            }
            for (int i = 0; i < 3; i++)
            {
                sBounsItem[i] = new ITEM.CLASS();
                bytePosition = sBounsItem[i].ByteToClass(data, ref bytePosition);
            }

            bytePosition = cItemCashReward.ByteToClass(data, ref bytePosition);

            // ToByte writes this back as a 4-byte float through BitConverter.
            cidItemCashRewardExtendValue = TG.ByteTofloat(data, ref bytePosition);

            bytePosition = eCharacter.ByteToClass(data, ref bytePosition);
            eidBossRaidDiscovered = TG.ByteToENTITY_ID(data, ref bytePosition);
            // Each guardian flag is an int followed by that guardian's id, main pair first and
            // then sub.
            sIsMaxLevMain = TG.ByteToint(data, ref bytePosition);
            eidMainGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
            sIsMaxLevSub = TG.ByteToint(data, ref bytePosition);
            eidSubGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(sDungeonType));
            AddMemoryStream(ms, BitConverter.GetBytes(nStageNumber));
            AddMemoryStream(ms, BitConverter.GetBytes(nStageID));
            AddMemoryStream(ms, BitConverter.GetBytes(iQuestInfo));
            AddMemoryStream(ms, BitConverter.GetBytes(nAddGold));
            AddMemoryStream(ms, BitConverter.GetBytes(sAddFreeCrystal));
            AddMemoryStream(ms, BitConverter.GetBytes(sRank));
            for (int i = 0; i < 4; i++)
                AddMemoryStream(ms, sItem[i].ToByte());
            for (int i = 0; i < 3; i++)
                AddMemoryStream(ms, sBounsItem[i].ToByte());
            AddMemoryStream(ms, cItemCashReward.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(cidItemCashRewardExtendValue));
            AddMemoryStream(ms, eCharacter.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(eidBossRaidDiscovered));
            AddMemoryStream(ms, BitConverter.GetBytes(sIsMaxLevMain));
            AddMemoryStream(ms, BitConverter.GetBytes(eidMainGuardian));
            AddMemoryStream(ms, BitConverter.GetBytes(sIsMaxLevSub));
            AddMemoryStream(ms, BitConverter.GetBytes(eidSubGuardian));

            return SetLength(ms).ToArray();
            
        }
    }
    /// <summary>
    /// Arena battle outcome from the client: a win flag and the enemy id after the base part.
    /// </summary>
    public class SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public bool bMAResult; //승패여부 TRUE승리 FALSE패배
        public long eidEnemy; //상대 일때 eidMainChracter가 상대 eidEnemy가 내꺼

        public SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO)
        { }
        public SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.bMAResult = TG.ByteTobool(data, ref bytePosition);
            this.eidEnemy = TG.ByteToENTITY_ID(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            // BitConverter.GetBytes(bool) yields a single byte, so the enemy id starts right after
            // it.
            AddMemoryStream(ms, BitConverter.GetBytes(bMAResult));
            AddMemoryStream(ms, BitConverter.GetBytes(eidEnemy));

            return SetLength(ms).ToArray();
        }
    }
    /// <summary>
    /// Uses the same protocol value as SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO, but sits on
    /// SMESSAGE_REQUEST and has a different layout after the base part. That layout is eight ints,
    /// the settlement time, the reward, the enemy info and the rank info.
    /// </summary>
    public class SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO_SERVER : MsgStruct.SMESSAGE_REQUEST
    {
        public int nResult;	//-1 끝난날짜 지남, -2 존재하지 않는다.	
        public int nGrade;		// 투기장 등급
        public int nMaxGrade;	// 최고 투기장 등급
        public int nGetPoint; // 획득 포인트
        public int nPoint; // 투기장 포인트
        public int nGetPointWeek; // 이번 주 획득 포인트
        public int nPointWeek; // 이번 주 포인트
        public int nGetMedal; // 획득 메달
        public SYSTEMTIME timeMA = new SYSTEMTIME();// 정산 시간
        public REWARD_OBJECT infoReward = new REWARD_OBJECT();
        public MATCH_USER_INFO infoEnemy = new MATCH_USER_INFO();
        public RANK_INFO infoRank;
        public SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO_SERVER()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO)
        { }
        public SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO_SERVER(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.nResult = TG.ByteToint(data, ref bytePosition);
            this.nGrade = TG.ByteToint(data, ref bytePosition);
            this.nMaxGrade = TG.ByteToint(data, ref bytePosition);
            this.nGetPoint = TG.ByteToint(data, ref bytePosition);
            this.nPoint = TG.ByteToint(data, ref bytePosition);
            this.nGetPointWeek = TG.ByteToint(data, ref bytePosition);
            this.nPointWeek = TG.ByteToint(data, ref bytePosition);
            // The eight ints (32 bytes) come before the nested objects, and each nested object
            // advances the shared position itself.
            this.nGetMedal = TG.ByteToint(data, ref bytePosition);
            this.timeMA.ByteToClass(data, ref bytePosition);
            this.infoReward.ByteToClass(data, ref bytePosition);
            this.infoEnemy.ByteToClass(data, ref bytePosition);
            this.infoRank.ByteToClass(data, ref bytePosition);

            return bytePosition;
        }
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(nResult));
            AddMemoryStream(ms, BitConverter.GetBytes(nGrade));
            AddMemoryStream(ms, BitConverter.GetBytes(nMaxGrade));
            AddMemoryStream(ms, BitConverter.GetBytes(nGetPoint));
            AddMemoryStream(ms, BitConverter.GetBytes(nPoint));
            AddMemoryStream(ms, BitConverter.GetBytes(nGetPointWeek));
            AddMemoryStream(ms, BitConverter.GetBytes(nPointWeek));
            AddMemoryStream(ms, BitConverter.GetBytes(nGetMedal));
            AddMemoryStream(ms, timeMA.ToByte());
            AddMemoryStream(ms, infoReward.ToByte());
            AddMemoryStream(ms, infoEnemy.ToByte());
            AddMemoryStream(ms, infoRank.ToByte());

            return SetLength(ms).ToArray();

        }
    }
    /// <summary>
    /// Sell request: an int count followed by that many SELL_ITEMS_INFO entries.
    /// </summary>
    public class SMESSAGE_REQUEST_SELL_ITEM : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public int nCount;		// 팔 아이템 개수
        /// <summary>
        /// Capacity 20 is only a starting size; the list is empty when the message is constructed.
        /// </summary>
        public List<SELL_ITEMS_INFO> SellItems = new List<SELL_ITEMS_INFO>(20);
        public SMESSAGE_REQUEST_SELL_ITEM()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_ITEM)
        { }
        public SMESSAGE_REQUEST_SELL_ITEM(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        /// <summary>
        /// Parsing appends to SellItems with nCount as the loop limit, so a zero or negative count
        /// reads no entries.
        /// </summary>
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.nCount = TG.ByteToint(data, ref bytePosition);
            for (int i = 0; i < this.nCount; ++i)
            {
                SellItems.Add(new SELL_ITEMS_INFO(data, ref bytePosition));
            }
            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            // The count written is SellItems.Count, not nCount, so the nCount field does not
            // change what is sent.
            AddMemoryStream(ms, BitConverter.GetBytes(SellItems.Count));

            for (int i = 0; i < SellItems.Count; ++i)
                AddMemoryStream(ms, SellItems[i].ToByte());
            return SetLength(ms).ToArray();
        }
    }
    /// <summary>
    /// Inventory item use request: item entity id, item class id, expiry time, then level and
    /// experience.
    /// </summary>
    public class SMESSAGE_REQUEST_USE_ITEM_INVEN : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        public long eidItem;
        public int cidItem;
        public SYSTEMTIME timeExpiredTime = new SYSTEMTIME(); 

        public int nLev;	//레벨 템이면 넘어와야지.
        public int nExp;

        public SMESSAGE_REQUEST_USE_ITEM_INVEN()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_USE_ITEM_INVEN)
        { }
        public SMESSAGE_REQUEST_USE_ITEM_INVEN(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);

            this.eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
            this.cidItem = TG.ByteToCLASS_ID(data, ref bytePosition);
            this.timeExpiredTime.ByteToClass(data, ref bytePosition);
            this.nLev = TG.ByteToint(data, ref bytePosition);
            this.nExp = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());

            AddMemoryStream(ms, BitConverter.GetBytes(eidItem));
            AddMemoryStream(ms, BitConverter.GetBytes(cidItem));
            AddMemoryStream(ms, timeExpiredTime.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(nLev));
            AddMemoryStream(ms, BitConverter.GetBytes(nExp));
            return SetLength(ms).ToArray();

        }
    }

    /// <summary>
    /// Result of inventory item use. It carries the expiry time, level and experience in the same
    /// order as the end of the request.
    /// </summary>
    public class SMESSAGE_RESULT_USE_ITEM_INVEN : MsgStruct.SMESSAGE_RESULT_GAME
    {
        public SYSTEMTIME timeExpiredTime = new SYSTEMTIME();
        public int nLev;	//레벨 템이면 넘어와야지.
        public int nExp;

        public SMESSAGE_RESULT_USE_ITEM_INVEN()
            : base(Definition.Protocol.CGNETMESSAGE_RESULT_USE_ITEM_INVEN)
        { }
        public SMESSAGE_RESULT_USE_ITEM_INVEN(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
        protected int ByteToClass(byte[] data, ref int bytePosition)
        {
            base.ByteToClass(data, ref bytePosition);
            this.timeExpiredTime.ByteToClass(data, ref bytePosition);
            this.nLev = TG.ByteToint(data, ref bytePosition);
            this.nExp = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }
        public override byte[] ToByte()
        {

            MemoryStream ms = new MemoryStream();
            AddMemoryStream(ms, base.ToByte());
            AddMemoryStream(ms, timeExpiredTime.ToByte());
            AddMemoryStream(ms, BitConverter.GetBytes(nLev));
            AddMemoryStream(ms, BitConverter.GetBytes(nExp));

            return SetLength(ms).ToArray();
        }
    }
    public partial class SMESSAGE_REQUEST_MOUNT_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
    {
        /// <summary>
        /// Ids of the item that takes the gems and of the left, mid and right gems.
        /// </summary>
        public long eidMountedItem;
        public long eidLeftGem;
        public long eidMidGem;
        public long eidRightGem;

        public SMESSAGE_REQUEST_MOUNT_GEM()
            : base(Definition.Protocol.CGNETMESSAGE_REQUEST_MOUNT_GEM)
        { }
        /// <summary>
        /// Parses from offset 0 through ByteToClass, as the other messages here do.
        /// </summary>
        public SMESSAGE_REQUEST_MOUNT_GEM(byte[] data)
        {
            int nPos = 0;
            this.ByteToClass(data, ref nPos);
        }
    }

}
}
