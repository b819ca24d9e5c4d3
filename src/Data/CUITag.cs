/*
 * Reads one UI tag record from a byte buffer and compares two tags field by field.
 */
namespace Data
{
	public class CUITag
	{
		public int m_UID;
		public int m_TagType;
		public string m_TagImageName;
		public string m_TagParentPath;
		public string m_TagPosition;
		public string m_TagColisionBoxInfo;
		public Time_t m_EndTime;

		public CUITag(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteToint(data, ref bytePosition);
			m_TagType = TG.ByteToint(data, ref bytePosition);
			// Each string is read from a fixed-size area of 64, 128, 32 and 64 characters, passed
			// to the helper as given rather than taken from a length in the data.
			m_TagImageName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 64);
			m_TagParentPath = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 128);
			m_TagPosition = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 32);
			m_TagColisionBoxInfo = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 64);
			m_EndTime.ByteToClass(data, ref bytePosition);
			return bytePosition;
		}

		/// <summary>
		/// Checks the fields in declaration order and returns false at the first one that differs.
		/// Strings compare by value, and the end time compares by its time member. A null tag
		/// throws on the first member access.
		/// </summary>
		public bool Compare(CUITag tag)
		{
			if (m_UID != tag.m_UID)
			{
				return false;
			}
			if (m_TagType != tag.m_TagType)
			{
				return false;
			}
			if (m_TagImageName != tag.m_TagImageName)
			{
				return false;
			}
			if (m_TagParentPath != tag.m_TagParentPath)
			{
				return false;
			}
			if (m_TagPosition != tag.m_TagPosition)
			{
				return false;
			}
			if (m_TagColisionBoxInfo != tag.m_TagColisionBoxInfo)
			{
				return false;
			}
			if (m_EndTime.time != tag.m_EndTime.time)
			{
				return false;
			}
			return true;
		}
	}
}
