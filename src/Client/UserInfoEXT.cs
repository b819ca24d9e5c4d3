/*
 * Holds the extended account record; InitData replaces it as a whole.
 */
using System;

namespace Client
{
	[Serializable]
	public class UserInfoEXT
	{
		public UserInfoEXT()
		{ }

		public void InitData(DATA_ACCOUNT_INFO_EXT rhs)
		{
			Data = rhs;
		}
		public DATA_ACCOUNT_INFO_EXT Data;
	}
}
