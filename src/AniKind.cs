/*
 * String constants naming animation clips and states for the hunter, monsters, bosses and
 * guardians, so the code refers to them by field instead of by literal. Several fields share one
 * value: idle and monster_idle are both "idle", as are run and monster_run, attacked and
 * monster_attacked, stun and monster_stun, die and monster_die. Fields that share a value name the
 * same clip. The fields are static readonly, not const, so they are read at runtime rather than
 * copied into callers.
 */
using UnityEngine;

static class AniKind
{
	public static readonly string idle = "idle";
	public static readonly string infoIdle = "infoIdle";
	public static readonly string run = "run";
	public static readonly string watching = "watching";
	public static readonly string walk = "walk";
	public static readonly string attack = "attack";
	public static readonly string specialAttack = "specialAttack";
	

	/// <summary>
	/// Jump and landing are separate clips for the two phases of a jump.
	/// </summary>
	public static readonly string jump = "jump";
	public static readonly string landing = "landing";


	/// <summary>
	/// Run-time attack and the two strafing run directions.
	/// </summary>
	public static readonly string runAttack = "runAttack";
	public static readonly string run_left = "run_left";
	public static readonly string run_right = "run_right";

	// Prefix of the hunter's combo clips: Combat + the attack's animationName.
	public static readonly string Combat = "Combat";

	public static readonly string monster_stun = "stun";
	public static readonly string monster_attacked = "attacked";
	public static readonly string monster_attackedGetUp = "attackedGetUp";
	public static readonly string monster_attackedJump = "attackedJump";
	public static readonly string monster_die = "die";
	public static readonly string monster_idle = "idle";
	public static readonly string monster_defenseIdle = "defenseIdle";
	public static readonly string monster_run = "run";
	public static readonly string monster_walk = "walk";
	public static readonly string monster_watching = "watching";

	/// <summary>
	/// Start and end names of a speed attack, kept as two separate clips.
	/// </summary>
	public static readonly string speedAttackStart = "speedAttackStart";

	public static readonly string speedAttackEnd = "speedAttackEnd";


	/// <summary>
	/// Numbered steps of a hunter attack chain, from attack1_1 to attack1_5, with sub-branches
	/// under attack1_2.
	/// </summary>
	public static readonly string attack1_1 = "attack1_1";
	public static readonly string attack1_2 = "attack1_2";

	public static readonly string attack1_2_1 = "attack1_2_1";
	public static readonly string attack1_2_2 = "attack1_2_2";

	/// <summary>
	/// The _copy names are different strings from attack1_1, attack1_2 and wheelWind, so they refer
	/// to different clips.
	/// </summary>
	public static readonly string attack1_1_copy = "attack1_1_copy";
	public static readonly string attack1_2_copy = "attack1_2_copy";
	public static readonly string wheelWind_copy = "wheelWind_copy";

	public static readonly string attack1_3 = "attack1_3";
	public static readonly string attack1_4 = "attack1_4";
	public static readonly string attack1_5 = "attack1_5";

	/// <summary>
	/// Same values as monster_attacked and monster_stun.
	/// </summary>
	public static readonly string attacked = "attacked";
	public static readonly string stun = "stun";

	public static readonly string stayFireballAttack = "stayFireballAttack";
	public static readonly string runFireballAttack = "runFireballAttack";

	public static readonly string die = "die";
	


	// 2nd 보스
	public static readonly string attackedJump = "attackedJump";
	/// <summary>
	/// attackedDown has no monster_ counterpart; attackedJump and attackedGetUp share values with
	/// their monster_ fields.
	/// </summary>
	public static readonly string attackedDown = "attackedDown";

	public static readonly string attackedGetUp = "attackedGetUp";
	

	public static readonly string battleCry = "battleCry";


	// 3rd 보스 몬스터 (Dash 몬스터)
	public static readonly string dashAttack = "dashAttack";
	/// <summary>
	/// Pairs with dashAttack for the dash boss.
	/// </summary>
	public static readonly string dashRun = "dashRun";

	public static readonly string slashAttack = "slashAttack";

	
	/// <summary>
	/// Charge attack clips, with separate names for charging while running and while standing.
	/// </summary>
	public static readonly string chargeAttack = "chargeAttack";
	public static readonly string chargeAttackSmall = "chargeAttackSmall";
	public static readonly string runCharge = "runCharge";
	public static readonly string stayCharge = "stayCharge";

	/// <summary>
	/// Guard names: shieldGuard and shieldGuarding are two distinct clips.
	/// </summary>
	public static readonly string shieldGuard = "shieldGuard";
	public static readonly string shieldGuarding = "shieldGuarding";
	public static readonly string shieldAttack = "shieldAttack";
	public static readonly string wheelWind = "wheelWind";



	// 4th 보스 몬스터 (Shotgun 몬스터)
	public static readonly string comboShotStart = "comboShotStart";
	/// <summary>
	/// Start, fire and end of a combo shot, used as three separate clips.
	/// </summary>
	public static readonly string comboShotFire = "comboShotFire";
	public static readonly string comboShotEnd = "comboShotEnd";


	/// <summary>
	/// These differ from jumpAttack1 and jumpAttack2 below only by letter case, so they are
	/// different strings.
	/// </summary>
	public static readonly string JumpAttack1 = "JumpAttack1";
	public static readonly string JumpAttack2 = "JumpAttack2";
	public static readonly string JumpAttack3 = "JumpAttack3";


	// 가디언 (원거리형)
	// attack1 -> 덩굴형 식물
	// attack2 -> 벌
	// attack3 -> 난쟁이
	// attack4 -> 산타


	public static readonly string attack1 = "attack1";
	/// <summary>
	/// Numbered guardian attacks; the d suffix below marks separate clip names, not aliases.
	/// </summary>
	public static readonly string attack2 = "attack2";
	public static readonly string attack3 = "attack3";
	public static readonly string attack4 = "attack4";

	public static readonly string attack1d = "attack1d";
	public static readonly string attack2d = "attack2d";
	public static readonly string attack3d = "attack3d";
	public static readonly string attack4d = "attack4d";


	// 공중에서 날라가는 투사체
	// comboAttack2는 유도 투사체




	public static readonly string comboAttack1 = "comboAttack1";
	/// <summary>
	/// Combo attack names, numbered 1 to 4, each with a d-suffixed counterpart.
	/// </summary>
	public static readonly string comboAttack2 = "comboAttack2";
	public static readonly string comboAttack3 = "comboAttack3";
	public static readonly string comboAttack4 = "comboAttack4";


	public static readonly string comboAttack1d = "comboAttack1d";
	public static readonly string comboAttack2d = "comboAttack2d";
	public static readonly string comboAttack3d = "comboAttack3d";
	public static readonly string comboAttack4d = "comboAttack4d";



	/// <summary>
	/// Power attack names, with numbered and d-suffixed variants.
	/// </summary>
	public static readonly string powerAttack = "powerAttack";
	public static readonly string powerAttackd = "powerAttackd";

	public static readonly string powerAttack1 = "powerAttack1";
	public static readonly string powerAttack2 = "powerAttack2";

	public static readonly string powerAttack1d = "powerAttack1d";
	public static readonly string powerAttack2d = "powerAttack2d";

// 공중에서 쓰는 스킬

	public static readonly string jumpFireball = "jumpFireball";

	/// <summary>
	/// Lower-case counterparts of JumpAttack1 and JumpAttack2, kept as separate values.
	/// </summary>
	public static readonly string jumpAttack1 = "jumpAttack1";
	public static readonly string jumpAttack2 = "jumpAttack2";

	/// <summary>
	/// Air combo attack and the fall clip that follows it.
	/// </summary>
	public static readonly string airComboAttack1 = "airComboAttack1";
	public static readonly string airComboAttackFall = "airComboAttackFall";





// 5rd, 7 th 보스, 서리늑대 (Default 몬스터)
	public static readonly string attackStart = "attackStart";
	/// <summary>
	/// attackFire and chargeShot go with attackStart for these monsters.
	/// </summary>
	public static readonly string attackFire = "attackFire";
	public static readonly string chargeShot = "chargeShot";


	// 모험가 4종
	public static readonly string bowAttackStart = "bowAttackStart";
	/// <summary>
	/// Bow attack end, paired with bowAttackStart.
	/// </summary>
	public static readonly string bowAttackEnd = "bowAttackEnd";

	// 무기 교체
	public static readonly string pickUpItem = "pickUpItem";
	/// <summary>
	/// Pick-up and throw clips used when swapping items.
	/// </summary>
	public static readonly string throwItem = "throwItem";
}
