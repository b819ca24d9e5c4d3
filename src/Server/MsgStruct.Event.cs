/*
 * Defines the active-event list request and its reply, and converts each between objects and byte
 * arrays. Each byte[] constructor starts at offset zero and calls its class's own ByteToClass.
 * That method first lets the base class consume its header, then reads its own fields, moving one
 * shared bytePosition forward. ToByte writes the base bytes and then the same fields in the same
 * order, so the read and write sequences must be changed together. The reply is split in two: a
 * head class holds server time and event hours and minutes, and a subclass adds guerrilla dungeon
 * data and a counted event list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using static Definition;

namespace Server
{
    public partial class MsgStruct
    {
        /// <summary>
        /// Has no fields of its own, so its body is just the base request header.
        /// </summary>
        public class SMESSAGE_REQUEST_ACTIVE_EVENT_LIST : SMESSAGE_REQUEST
        {
            public SMESSAGE_REQUEST_ACTIVE_EVENT_LIST() : base(Protocol.CGNETMESSAGE_REQUEST_ACTIVE_EVENT_LIST) { }

            /// <summary>
            /// Parses a received request from offset zero. The base constructor with no arguments
            /// runs implicitly before this body.
            /// </summary>
            public SMESSAGE_REQUEST_ACTIVE_EVENT_LIST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// This method is declared without override, so it hides the base method. The
            /// constructor binds to this version, and it must call base explicitly or the header
            /// would not be read.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ACTIVE_EVENT_LIST : SMESSAGE_RESULT_ACTIVE_EVENT_LIST_HEAD
        {
            public _GUERRILLA_DUNGEON_INFO_HEAD guerrillaDungeonInfo = new _GUERRILLA_DUNGEON_INFO_HEAD();

            public List<DUNGEON_EVENT> dungeonEventList = new List<DUNGEON_EVENT>();

            /// <summary>
            /// The implicit call to the head class's constructor with no arguments sets the result
            /// protocol before parsing begins.
            /// </summary>
            public SMESSAGE_RESULT_ACTIVE_EVENT_LIST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Dungeon info follows the head fields directly; its own ByteToClass moves
                // bytePosition past its bytes.
                guerrillaDungeonInfo.ByteToClass(data, ref bytePosition);

                // Reads an int count. A count of 2 makes the loop build two DUNGEON_EVENT records
                // back to back, each moving bytePosition past its own bytes. A count of zero
                // leaves the list empty.
                int cnt = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < cnt; ++i)
                {
                    dungeonEventList.Add(new DUNGEON_EVENT(data, ref bytePosition));
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());

                AddMemoryStream(ms, guerrillaDungeonInfo.ToByte());
                // The count is written before the entries, mirroring the read loop in ByteToClass.
                int cnt = dungeonEventList.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(cnt));
                for (int i = 0; i < cnt; ++i)
                {
                    AddMemoryStream(ms, dungeonEventList[i].ToByte());
                }

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ACTIVE_EVENT_LIST_HEAD : SMESSAGE_RESULT
        {
            public int nEventStartTime_Hour = 0;
            public int nEventStartTime_Minute = 0;
            public int nEventEndTime_Hour = 0;
            public int nEventEndTime_Minute = 0;

            public int nNextStartTime_Hour = 0;
            public int nNextStartTime_Minute = 0;

            public SYSTEMTIME serverTime = new SYSTEMTIME();

            public SMESSAGE_RESULT_ACTIVE_EVENT_LIST_HEAD() : base(Protocol.CGNETMESSAGE_RESULT_ACTIVE_EVENT_LIST) { }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // On the wire, server time comes first and the six hour and minute ints follow,
                // which differs from the field declaration order. ToByte keeps this same order.
                serverTime.ByteToClass(data, ref bytePosition);
                nEventStartTime_Hour = TG.ByteToint(data, ref bytePosition);
                nEventStartTime_Minute = TG.ByteToint(data, ref bytePosition);
                nEventEndTime_Hour = TG.ByteToint(data, ref bytePosition);
                nEventEndTime_Minute = TG.ByteToint(data, ref bytePosition);

                nNextStartTime_Hour = TG.ByteToint(data, ref bytePosition);
                nNextStartTime_Minute = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();

                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, serverTime.ToByte());

                // BitConverter writes each int as four bytes in the machine's byte order, so the
                // six time ints take 24 bytes after server time.
                AddMemoryStream(ms, BitConverter.GetBytes(nEventStartTime_Hour));
                AddMemoryStream(ms, BitConverter.GetBytes(nEventStartTime_Minute));
                AddMemoryStream(ms, BitConverter.GetBytes(nEventEndTime_Hour));
                AddMemoryStream(ms, BitConverter.GetBytes(nEventEndTime_Minute));

                AddMemoryStream(ms, BitConverter.GetBytes(nNextStartTime_Hour));
                AddMemoryStream(ms, BitConverter.GetBytes(nNextStartTime_Minute));

                return SetLength(ms).ToArray();
            }
        }

    }
}
