using System;

namespace Server
{
	/// <summary>
	/// Client-side mail record, built from the server's MAIL_INFO under the names the mail UI
	/// uses. receiveTime is MinValue until the attached item is received, so IsReceivedItem is 1
	/// only after that. Mails of type 0 and 24 are deleted 30 days after sending, every other
	/// type after 3 days.
	/// </summary>
	[Serializable]
	public class MailInfo
	{
		public long mailUID;
		public short mailType;
		public long sendUserUID;
		public int rewardType;
		public int attachedItemID;
		public int nRewardAdditionalInfo;
		public int isRead;
		public DateTime sendTime;
		public DateTime receiveTime = DateTime.MinValue;
		public string content;
		public string nickname;

		public MailInfo()
		{
		}

		public MailInfo(MAIL_INFO info)
		{
			SetData(info);
		}

		public int IsReceivedItem
		{
			get { return receiveTime == DateTime.MinValue ? 0 : 1; }
		}

		public bool IsOutOfDate()
		{
			int keepDays = (mailType == 0 || mailType == 24) ? 30 : 3;
			return sendTime.AddDays(keepDays) < GHGlobal.GetCurrentRealDateTime();
		}

		/// <summary>
		/// Reads one record in MAIL_INFO's layout starting at bytePosition and returns the offset
		/// after it.
		/// </summary>
		public int ByteToClass(byte[] data, int bytePosition)
		{
			MAIL_INFO info = new MAIL_INFO(data, ref bytePosition);
			SetData(info);
			return bytePosition;
		}

		void SetData(MAIL_INFO info)
		{
			mailUID = info.eid;
			mailType = info.sType;
			sendUserUID = info.eidSendUser;
			rewardType = info.nRewardType;
			attachedItemID = info.cidAttachItem;
			nRewardAdditionalInfo = info.nRewardAdditionalInfo;
			isRead = info.nIsRead;
			sendTime = ToDateTime(info.dtSendTime);
			receiveTime = ToDateTime(info.dtReceiveItemTime);
			content = info.strContentsText;
			nickname = info.strNickName;
		}

		/// <summary>
		/// A zero year is an unset time and gives MinValue.
		/// </summary>
		static DateTime ToDateTime(SYSTEMTIME st)
		{
			if (st.wYear == 0)
				return DateTime.MinValue;
			return TG.GetDateTimeFromSystemTime(st);
		}
	}
}
