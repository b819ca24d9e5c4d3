using UnityEngine;
using static Server.MsgStruct;
using Server;



/// <summary>
/// 보스 레이드가 있을때 출몰한다는 경고.
/// </summary>
public class BossRaidAlarmAttribute : GHSingletonAttribute {
	/// <summary>
	/// Gives the anchor and prefab name for the boss raid warning popup.
	/// </summary>
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
	public override string PrefabName { get { return "BossRaidAlarm"; } }
}
