/*
 * Lists click target kinds; None is zero, so unset fields read None.
 */
using UnityEngine;

public enum ClickTargetType
{
	None = 0,
	Player,
	HelperGuardian,
	EnemyMonster,
}
