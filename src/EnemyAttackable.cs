/*
 * An attackable enemy that can stop or slow the player who hit it, depending on collidType.
 */
using UnityEngine;

public class EnemyAttackable : Attackable 
{
	public enum CollidType
	{
		PlayerSpeedZero,
		PassPlayer,
		PlayerSpeedSlow,
	}

	public CollidType collidType = CollidType.PassPlayer;
	public float playerSpeedRatio = 1.0f;
	
	/// <summary>
	/// Does nothing unless skill is non-null, is the skill of the player's last link attack, and
	/// that attack allows speed reduction; PassPlayer changes nothing even then.
	/// </summary>
	protected void PlayerCollidCheck(Player fromPlayer, GlobalData.PlayerSkillAttribute skill)
	{
		//해당 스킬로 때린 경우 아니면 걍 넘김
		if( skill != null && fromPlayer.playerAttackBase.lastLinkAttack.skill == skill && fromPlayer.playerAttackBase.lastLinkAttack.dontReduceMoveSpeed == false)
		{
			if(collidType == CollidType.PlayerSpeedZero)
			{
				fromPlayer.moveControll.moveSpeed = 0;
				fromPlayer.speedStateChange = true;
			}
			else if(collidType == CollidType.PlayerSpeedSlow)
			{
				fromPlayer.buffSpeedRatio = playerSpeedRatio;
			}			
		}
	}
}
