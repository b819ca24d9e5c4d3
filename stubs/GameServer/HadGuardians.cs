// Stand-in for the game server: the guardians an account has had, for the login's HadGuardianInfo
// (the guardian book's record, UserInfo.hadMonsters).
using System;
using System.Text.Json;

namespace GameServer
{
	public partial class ServerStandIn
	{
		/// <summary>
		/// The monster (monsterAttributes id) of each guardian the account holds, once each, in the
		/// 512 slots the login carries.
		/// </summary>
		internal static void FillHadGuardians(Account account, int[] had)
		{
			int count = 0;
			foreach (Guardian guardian in account.guardians)
			{
				JsonElement? monster = GuardianTables.Find("monsterAttributes", "guardianid", guardian.cid);
				if (monster == null || count == 512)
				{
					continue;
				}
				int id = monster.Value.GetProperty("id").GetInt32();
				if (Array.IndexOf(had, id, 0, count) < 0)
				{
					had[count++] = id;
				}
			}
		}
	}
}
