namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Element of a boss attack; the values follow Attackable.MonsterElement, 0 being no element.
		/// </summary>
		public enum ATTRIBUTE_TYPE
		{
			ATTRIBUTE_NO_2 = 0,
			ATTRIBUTE_FIRE = 1,
			ATTRIBUTE_WATER = 2,
			ATTRIBUTE_NATURE = 3,
			ATTRIBUTE_LIGHT = 4,
			ATTRIBUTE_DARK = 5,
		}

		/// <summary>
		/// nResult of SMESSAGE_RESULT_GUILD_BOSS_CALL; 1 is success, as for the other results.
		/// </summary>
		public enum RESULT_CALL_GUILD_BOSS
		{
			RESULT_CALL_GUILD_BOSS_SUCCESS = 1,
		}
	}
}
