/*
 * Turns two record types to and from flat byte buffers: a pair of ints for a ranking and its
 * reward, and a stage raid record that mixes unsigned numbers with variable-size strings. Each
 * type reads its fields in declaration order through the TG helpers. All reads share one position
 * passed by ref, so several records can be read one after another from the same buffer. Writing
 * appends BitConverter bytes and TG-encoded strings through Server.MsgStruct.AddMemoryStream, in
 * the same field order. The read order and the write order must stay in step, or every field after
 * the first mismatch is read at the wrong offset.
 */
namespace Data
{
    /// <summary>
    /// Fixed-size record: ToByte writes two 4-byte ints, 8 bytes in all, in the same order
    /// ByteToClass reads them.
    /// </summary>
    public class _IW_RANKING_REWARD_INFO_HEAD
    {
        public int nRanking;
        public int nRankingReward;

        /// <summary>
        /// Parsing happens in the constructor. The caller's bytePosition ends just past this
        /// record, so the next record can be read from the same buffer with the same variable.
        /// </summary>
        public _IW_RANKING_REWARD_INFO_HEAD(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        /// <summary>
        /// nRanking must come first and nRankingReward second, matching ToByte. The return value is
        /// simply the ref position after both reads.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            nRanking = TG.ByteToint(data, ref bytePosition);
            nRankingReward = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        /// <summary>
        /// Builds a new stream on every call rather than appending to one. Several records must
        /// have their arrays joined by the caller.
        /// </summary>
        public byte[] ToByte()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            Server.MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nRanking));
            Server.MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nRankingReward));

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Holds one CID, then four variable-size strings, then 22 more uints. The record has no fixed
    /// length, so the offset of PlayTime and everything after it is known only after the four
    /// strings have been read.
    /// </summary>
    public class _STAGE_RAID_INFO_HEAD : IByteConvertable
    {
        public uint m_CID;
        public string m_Name;
        public string m_StageScene;
        public string m_BossRaidScene;
        public string m_Icon;
        public uint m_PlayTime;
        public uint m_Exp;
        public uint m_BossID;
        public uint m_Boss_HP;
        public uint m_Boss_Atk;
        public uint m_Boss_Def;
        public uint m_MonsterID1;
        public uint m_Position1;
        public uint m_MonsterID2;
        public uint m_Position2;
        public uint m_MonsterID3;
        public uint m_Position3;
        public uint m_MonsterID4;
        public uint m_Position4;
        public uint m_MonsterID5;
        public uint m_Position5;
        public uint m_RewardGroup1;
        public uint m_RewardGroup2;
        public uint m_RewardGroup3;
        public uint m_RewardGroup4;
        public uint m_RewardGroup5;
        public uint m_RewardGroup6;

        /// <summary>
        /// Leaves every number at zero and every string null, for callers that set the fields
        /// themselves before serializing.
        /// </summary>
        public _STAGE_RAID_INFO_HEAD()
        {
        }

        public _STAGE_RAID_INFO_HEAD(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        /// <summary>
        /// The order here is the wire layout: CID, Name, StageScene, BossRaidScene, Icon, then the
        /// timing, boss and monster/position fields, and finally the six reward groups.
        /// AddMemoryStream writes in exactly this order.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            m_CID = TG.ByteToDWORD(data, ref bytePosition);
            // Each string read moves bytePosition by an amount that depends on the string's
            // encoded size, so a change to any of these four shifts the offsets of all later
            // fields.
            m_Name = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_StageScene = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_BossRaidScene = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_Icon = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_PlayTime = TG.ByteToDWORD(data, ref bytePosition);
            m_Exp = TG.ByteToDWORD(data, ref bytePosition);
            m_BossID = TG.ByteToDWORD(data, ref bytePosition);
            m_Boss_HP = TG.ByteToDWORD(data, ref bytePosition);
            m_Boss_Atk = TG.ByteToDWORD(data, ref bytePosition);
            m_Boss_Def = TG.ByteToDWORD(data, ref bytePosition);
            m_MonsterID1 = TG.ByteToDWORD(data, ref bytePosition);
            m_Position1 = TG.ByteToDWORD(data, ref bytePosition);
            m_MonsterID2 = TG.ByteToDWORD(data, ref bytePosition);
            m_Position2 = TG.ByteToDWORD(data, ref bytePosition);
            m_MonsterID3 = TG.ByteToDWORD(data, ref bytePosition);
            m_Position3 = TG.ByteToDWORD(data, ref bytePosition);
            m_MonsterID4 = TG.ByteToDWORD(data, ref bytePosition);
            m_Position4 = TG.ByteToDWORD(data, ref bytePosition);
            m_MonsterID5 = TG.ByteToDWORD(data, ref bytePosition);
            m_Position5 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup1 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup2 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup3 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup4 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup5 = TG.ByteToDWORD(data, ref bytePosition);
            m_RewardGroup6 = TG.ByteToDWORD(data, ref bytePosition);
            return bytePosition;
        }

        /// <summary>
        /// Passing null makes AddMemoryStream create its own stream, so the result holds only this
        /// record.
        /// </summary>
        public byte[] ToByte()
        {
            return AddMemoryStream(null).ToArray();
        }

        /// <summary>
        /// Appends to the stream it is given, so callers can pack several records into one buffer
        /// and then call ToArray once. The same stream, or the new one, is returned for chaining.
        /// </summary>
        public System.IO.MemoryStream AddMemoryStream(System.IO.MemoryStream s)
        {
            if (null == s)
                s = new System.IO.MemoryStream();

            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_CID));
            Server.MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(m_Name));
            Server.MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(m_StageScene));
            Server.MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(m_BossRaidScene));
            Server.MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(m_Icon));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_PlayTime));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Exp));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_BossID));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Boss_HP));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Boss_Atk));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Boss_Def));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_MonsterID1));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Position1));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_MonsterID2));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Position2));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_MonsterID3));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Position3));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_MonsterID4));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Position4));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_MonsterID5));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_Position5));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup1));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup2));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup3));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup4));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup5));
            Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(m_RewardGroup6));

            return s;
        }

        /// <summary>
        /// Only the CID and three strings appear, enough to identify a record in a log line without
        /// dumping all the numeric fields.
        /// </summary>
        public override string ToString()
        {
            string rs = string.Format("m_CID : {0}, m_Name : {1}, m_StageScene : {2}, m_BossRaidScene : {3}", this.m_CID, this.m_Name, this.m_StageScene, this.m_BossRaidScene);
            return rs;
        }
    }
}
