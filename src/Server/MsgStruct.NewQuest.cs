/*
 * Parses the quest definitions and per-user quest state sent by the server, and builds and parses
 * the quest reward claim exchange. The quest info message reads both counts before either list,
 * then all quests, then reward groups keyed by quest id. The other messages each use a single
 * count-prefixed list. Every reader starts with the inherited header and advances one shared
 * bytePosition, so entries must be read in the exact order they were written.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

namespace Server
{
	public partial class MsgStruct
	{
	    //////////////////////////////////////////////////////////////////////////
	    public class SMESSAGE_SEND_NEW_QUEST_INFO : SMESSAGE_SEND
	    {
	        public int questCount;
	        public List<NewQuest> infoQuests = new List<NewQuest>();

	        public int rewardCount;
	        public Dictionary<uint/*nQuestID*/, List<REWARD_PREVIEW_OBJECT>> infoRewards = new Dictionary<uint/*nQuestID*/, List<REWARD_PREVIEW_OBJECT>>();
	        /// <summary>
	        /// Parsing starts at offset 0, so data must begin with the message header.
	        /// </summary>
	        public SMESSAGE_SEND_NEW_QUEST_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_INFO)
	        {
	            int bytePosition = 0;
	            this.ByteToClass(data, ref bytePosition);
	        }

	        protected int ByteToClass(byte[] data, ref int bytePosition)
	        {
	            base.ByteToClass(data, ref bytePosition);

	            // Both counts come before both lists. For questCount 2 and rewardCount 1, the
	            // reader takes two NewQuest entries, then one group made of a quest id, a preview
	            // count and the previews.
	            this.questCount = TG.ByteToint(data, ref bytePosition);
	            this.rewardCount = TG.ByteToint(data, ref bytePosition);

	            for (int i = 0; i < questCount; ++i)
	                this.infoQuests.Add(new NewQuest(data, ref bytePosition));

	            for (int i = 0; i < rewardCount; ++i)
	            {
	                // Each reward group is a 4-byte quest id, a 4-byte preview count, then that
	                // many REWARD_PREVIEW_OBJECT entries.
	                uint    nQuestID = TG.ByteToDWORD(data, ref bytePosition);
                    int     preCount = TG.ByteToint(data, ref bytePosition);
                    List<REWARD_PREVIEW_OBJECT> preList = new List<REWARD_PREVIEW_OBJECT>(); ;
	                for (int j = 0; j < preCount; ++j)
                        preList.Add(new REWARD_PREVIEW_OBJECT(data, ref bytePosition)); 
	                // The indexer replaces any earlier list for the same quest id, so a repeated
	                // id keeps only its last group.
	                this.infoRewards[nQuestID] = preList;
	            }
	            return bytePosition;
	        }
	    }

        
        //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_SEND_NEW_QUEST_USER_INFO : SMESSAGE_SEND
        {
            public List<NEW_QUEST_INFO_ITEM>    infoQuests = new List<NEW_QUEST_INFO_ITEM>();

            public SMESSAGE_SEND_NEW_QUEST_USER_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_USER_INFO)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // A zero count leaves infoQuests empty, and the returned position sits just after
                // the count.
                int questCount = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < questCount; ++i)
                    this.infoQuests.Add(new NEW_QUEST_INFO_ITEM(data, ref bytePosition));

                return bytePosition;
            }
        }
        
        //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_NEW_QUEST_REWARD : SMESSAGE_REQUEST_GAME
        {
            public int questType;
            public int questId;
	        public int characterType;
	        
            public SMESSAGE_REQUEST_NEW_QUEST_REWARD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NEW_QUEST_REWARD)
	        {            
	        }

	        public override byte[] ToByte ()
	        {
	            MemoryStream    ms = new MemoryStream ();
	            AddMemoryStream (ms, base.ToByte ());
	            
	            // The body is questType, questId and characterType, 4 bytes each, so 12 bytes
	            // after the header.
	            AddMemoryStream(ms, BitConverter.GetBytes(this.questType));
	            AddMemoryStream(ms, BitConverter.GetBytes(this.questId));
	            AddMemoryStream(ms, BitConverter.GetBytes(this.characterType));
	            
	            return SetLength (ms).ToArray();
	        }
	    }
	        
	    public class SMESSAGE_RESULT_NEW_QUEST_REWARD : SMESSAGE_RESULT_GAME
	    {
	        public List<REWARD_OBJECT_SERVER> infoRewards = new List<REWARD_OBJECT_SERVER>();
	        
            public SMESSAGE_RESULT_NEW_QUEST_REWARD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_NEW_QUEST_REWARD)
	        {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
	        }

	        #region ByteToClass
	        protected int ByteToClass (byte [] data, ref int bytePosition)
	        {
	            base.ByteToClass (data, ref bytePosition);
	            
                // Rewards come back as REWARD_OBJECT_SERVER entries, count first, each built from
                // the shared position.
                int rewardCount = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < rewardCount; i++)
	                infoRewards.Add(new REWARD_OBJECT_SERVER(data, ref bytePosition));

	            return bytePosition;
	        }

	        #endregion
	    }
	}
}
