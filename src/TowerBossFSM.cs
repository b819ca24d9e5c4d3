/*
 * Sets a tower boss's max HP and attack from its monster attributes, multiplied by the
 * infinite-match weights, and then fills its HP.
 */
using UnityEngine;

public class TowerBossFSM : OtherPatternFSM
{
	protected override void InitAttribute()
	{
		InitBossAttribute();
	}
	
	private void InitBossAttribute()
	{
		hpMax = monsterAttribute.HpMax * infiniteMatchHPWeight;
		attackDamage = monsterAttribute.AttackDamage * infiniteMatchAttackPowerWeight;
		SetHP(hpMax);
	}
}
