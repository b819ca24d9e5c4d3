/*
 * Defines the data shapes a monster's state machine uses for custom attacks, effects, knockback
 * animations and incoming damage, plus the rune pipeline that turns four equipped rune slots into
 * stat bonuses. SetRuneForMonster runs that pipeline in a fixed order. SetRune builds [id, level]
 * pairs and totals them through GetRuneStatus and SetRuneFixedStatus. SetRuneStatus and
 * SetRuneOption then add those totals onto the monster's own stats, and SetMonsterElement picks
 * the element. Arena enemies supply their pairs beforehand through SetArenaEnemyGuardianRuneInfo.
 * TargetSelector ranks nearby opposing attackables, WaitTarget polls for a target before handing
 * over to the custom attack handler, and NetworkAttackInfo packs an attack index and monster id
 * into bytes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Client;

public partial class MonsterFSM : AnimateEnemy
{
	[System.Serializable]
	public class MonsterOptionPropertie
	{
		public bool		noCollide;
	}
	
	[System.Serializable]
	public class AnimaintionClipSpeedModifyStruct
	{
		public string	clipName;
		public float	speed;
	}


	[System.Serializable]
	public class KnockbackAniChange
	{
		public AnimationClip	run;
		public AnimationClip	walk;
		public AnimationClip	idle;
		public AnimationClip	attacked;
		public AnimationClip	attack1;
		public AnimationClip	attack2;
		public AnimationClip	attack3;
		public AnimationClip	attack4;

		/// <summary>
		/// Used with the replacement clips above; it defaults to 3 units when not set in the
		/// inspector.
		/// </summary>
		public float			moveSpeed = 3.0f;
	}


#region // CustomAttack
	/// <summary>
	/// Shared timing and damage-scaling fields for both CustomEffect and CustomAttack, so one delay
	/// and ratio model covers visuals and hits alike.
	/// </summary>
	public class CustomDamage
	{
		public float			delayTime;
		public float			damageRatio = 1.0f;
		public float			skillDamageRatio;
		// Real damage calculated by monster's attack status
		[HideInInspector]
		public float			realDamageRatio = 1.0f;
	}
	
	[System.Serializable]
	public class CustomEffect : CustomDamage
	{
		public string			effectName;
		public bool				followMonster;
		public Vector3			offsetPosition;
		public bool				maintainHorizontal;
		public float 			effectScale = 1;
		public bool				createHeadDirection;
		/// <summary>
		/// Each entry spawns another instance of the same effect with its own offset and delay.
		/// </summary>
		public CopyEffect[]		copyEffect;
	}
	
	[System.Serializable]
	public class CopyEffect
	{
		public Vector3			offsetPosition;
		public float			delayTime;
	}
	
	[System.Serializable]
	public class Vector2D
	{
		public float			x;
		public float			z;
	}
	
	[System.Serializable]
	public class CustomAttack : CustomDamage
	{
		public Vector2D			offsetPosition;
		public float			attackRange = 3.0f;
		public float			attackAngle = 30.0f;
		public float			effectPositionRatio = 0.8f; // 0.0f ~ 1.0f
		public Attackable.AttackedType	attackedType = Attackable.AttackedType.DefaultAttack;
		public DamageType			damageType;
		public DamageOption			damageOption;
		public int					forceDamage = 0;
        public float				moveBack = 0;
        public float				stunStopTime;
        public float				stunReconveryTime;
	}
	
	[System.Serializable]
	public class MonserChangeSpeedVariable
	{
		public float			moveDelayTime;
		public float			attackSpeed = 5.0f;
		public float			attackMoveForward = 7.0f;
		public float			attackMoveRight;
		public bool				isRightRandom;
		[HideInInspector]
		public float			preSpeed;
	}
	
	[System.Serializable]
	public class MonsterCustomAttack
	{
		public string			skillName;
		
		public float			sameAttackEnableTime;
		public UseType			useType;
		public bool				offNavCollider;
		public AnimationClip	animationClip;
		public FsmState			nextFsm;
        public SoundInfo		sound;
		
		/// <summary>
		/// Default 0.3 applies only to attacks created in code or left unchanged in the inspector.
		/// </summary>
		public float			attackChance = 0.3f;
		public float			coolTime;
		[HideInInspector]
		public float			nextEnableTime;
		[HideInInspector]
		public float			maxAttackableRange = 3.0f;
		public float			predictChance = 0.5f;
		
		public bool				useMultiTarget = false;
		
		public CustomEffect[]	effects;
		public CustomAttack[]	attacks;
		
		public float			cameraStartDelay;
		
		public AnimationClip	cameraAniClip;
		
		// Attack Spawn
		public bool				spawnTargetPosition;
		public float			minAttackableRange;
		public float			moveDelayTime;
		public float			attackSpeed;
		public float			attackMoveForward;
		public float			attackMoveRight = 0.0f;
		public bool				isRightRandom = false;
		public MonserChangeSpeedVariable[]	changeSpeeds;
		public float			predictTargetPositionForward = 0.0f;
		
		// SkillStiff
		public float			stiffTime;
		public float			stiffSpeed;
		
		// Predict Attack Direction
		private Vector3			fixedAttackDirection = Vector3.zero;

        // Real Damage
		public float			realDamage;
		private	AttackValueType	attackValueType;

		private GlobalData.GuardianSkillAttribute	skillAttribute;
		
		public void				SetSkillAttribute(GlobalData.GuardianSkillAttribute _index)	{ skillAttribute = _index; }
		
		public GlobalData.GuardianSkillAttribute GetSkillAttribute()							{ return skillAttribute; }
		
		/// <summary>
		/// Starts as Vector3.zero until a direction is stored.
		/// </summary>
		public void				SetfixedAttackDirection(Vector3 _vec)						{ fixedAttackDirection = _vec; }
		
		public Vector3			GetfixedAttackDirection()									{ return fixedAttackDirection; }
		
		public void				SetattackValueType(AttackValueType _type)					{ attackValueType = _type; }
		
		public AttackValueType	GetattackValueType()										{ return attackValueType; }
		
		[HideInInspector]
		public float			randomMaxValue;

		/// <summary>
		/// Starts as an empty array, so loops over it need no null check unless something assigns
		/// null.
		/// </summary>
		public CustomAttackAnimation[]	Animations = new CustomAttackAnimation[0];

		// Time the last cast of this attack ended; 0 while a cast is still running.
		[HideInInspector]
		public float			lastActionTime;

		// What the owner runs to fire this attack; MonsterFSM sets it when the attack becomes
		// its current one.
		[NonSerialized]
		public Action			logic;

		/// <summary>
		/// Returns an empty delegate when logic is unset, so callers can invoke the result without
		/// checking for null.
		/// </summary>
		public Action			Logic()														{ return logic ?? delegate { }; }

		/// <summary>
		/// Waits for the cast (the attack's clip length) to end, then stamps lastActionTime so the
		/// cool time counts from there. A cast that ends without a target gives its cool time back.
		/// </summary>
		public IEnumerator WaitCustomAttackExcuteTime(bool noTargetCancel)
		{
			// Zeroing first keeps lastActionTime at 0 for the whole wait. Example: a 1.5 s clip
			// started at t=10 leaves it 0 until t=11.5, then sets it to 11.5. With noTargetCancel,
			// nextEnableTime is also set to 11.5.
			lastActionTime = 0f;
			// A missing clip gives a zero-length wait instead of a null reference.
			yield return new WaitForSeconds(animationClip != null ? animationClip.length : 0f);
			lastActionTime = Time.time;
			if (noTargetCancel)
			{
				nextEnableTime = Time.time;
			}
		}
	}
#endregion
	
	/// <summary>
	/// Clear resets every field except attackedType, so a reused instance keeps its previous
	/// attackedType until the caller sets it.
	/// </summary>
	public class DamageStruct
	{
		public float			moveBack;
		public Attackable.AttackedType attackedType;
		public Vector3			attackDirection;
		public Player			fromPlayer;
		public float			skillStunTime;
		public PlayerAttackBase.CustomAttack customAttack;
		public Attackable.DamageOption damageOption;
		
		public void Clear()
		{
			moveBack = 0;
			attackDirection = Vector3.zero;
			fromPlayer = null;
			skillStunTime = 0;
			customAttack = null;
			damageOption = Attackable.DamageOption.None;
		}
	}
	
#region STIFF
	[System.Serializable]
	public class StiffMotionType
	{
		public	string				clipName;
		public	float				stiffSpeed;
	}
	
	private class AttackMotionInfo
	{
		public  float				stiffTime;
		public  float				originalSpeed;
		public  float				stiffSpeed;
	}
	
	
#endregion
	
#region
	
	/// <summary>
	/// Keeps opposing attackables near a point, sorted by distance, and hands them out one after
	/// another.
	/// </summary>
	private class TargetSelector
	{
		private struct TargetByDistance
		{
			public Attackable		attackable;
			public float			distance;
			
			public TargetByDistance(Attackable attackable, float distance)
			{
				this.attackable = attackable;
				this.distance = distance;
			}
		}
		
		private List<TargetByDistance>		targets = new List<TargetByDistance>();
		
		/// <summary>
		/// Appends to targets without emptying it first, so call Clear before running Init again.
		/// Same-side attackables and props are skipped. Example: findRange 5 and a target radius of
		/// 1 admit a target whose centre is 5.5 away, and 5.5 is the stored distance.
		/// </summary>
		internal void Init(Vector3 initPos, float findRange, bool isAlly)
		{
			foreach (Attackable a in Attackable.attackables)
			{
				if (isAlly == a.isAlly || a.kind == Attackable.Kind.Prop) continue;
				
				float distance = Vector3.Distance(a.transform.position, initPos);
				if (Vector3.Distance(a.transform.position, initPos) < findRange + a.GetRadius())
				{
					targets.Add(new TargetByDistance(a, distance));
				}
			}
			SortByNearnest();
		}
		
		private void SortByNearnest()
		{
			// Sorts ascending by centre distance; List.Sort is unstable, so the order among equal
			// distances is unspecified.
			targets.Sort(delegate(TargetByDistance p1, TargetByDistance p2)
			{
				return p1.distance.CompareTo(p2.distance);
			});
		}
		
		/// <summary>
		/// Zero entries give null. One entry is returned on every call without rotating. With more
		/// than one, the front entry is returned and moved to the back. Example: A(2), B(4), C(6)
		/// returns A and leaves B, C, A, so the next call returns B.
		/// </summary>
		internal Attackable GetNextTarget()
		{
			Attackable attackable = null;
			switch (targets.Count)
			{
			case 0:
				attackable = null;
				break;
			case 1:
				attackable = targets[0].attackable;
				break;
			default:
				TargetByDistance top = targets[0];
				targets.Remove(top);
				targets.Add(top);					
				attackable = top.attackable;
				break;
			}
			return attackable;
		}
		
		internal void Clear()
		{
			targets.Clear();
		}
	}
	
#endregion
	
	/// <summary>
	/// Plays idle and loops once per frame until StateChange is set. The search block runs while
	/// nextFindTime is later than Time.time, and each run moves nextFindTime to 0.2 s past the
	/// current time.
	/// </summary>
	private IEnumerator WaitTarget()
	{
		PlayAnimation(idleAniName);
		
		float findInterVal = 0.2f;
		float nextFindTime = Time.time + findInterVal;
		
		while (!this.StateChange)
		{
			if (nextFindTime > Time.time)
			{
				nextFindTime = Time.time + findInterVal;
				
				// Find Target
				AttackTarget = Attackable.FindNearestAttackTarget(this, transform.position, isAlly, maxAttackableRange, false);
				// On a hit, it chooses an attack and points NetworkValueCheckFsm at
				// OnCustomAttack. The loop itself keeps running until StateChange ends it.
				if (AttackTarget != null)
				{
					// Select Custom Attack
					SelectCurrentAttack();
					
					NetworkValueCheckFsm = OnCustomAttack;
				}
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Order matters here. SetRune fills runeStatusEquipped, which SetRuneStatus and SetRuneOption
	/// read. The fresh list keeps SetRune's four appended pairs from stacking onto older ones.
	/// </summary>
	private void SetRuneForMonster()
	{
		this.runeNum = 4; // fixed

		runeIdEquipped = new List<int[]> (runeNum);

		SetRune();
		SetRuneStatus();
		SetRuneOption();
		SetMonsterElement();
	}

	/// <summary>
	/// Raid bosses take the element from their RaidBossFSM attribute, allies from
	/// guardianAttribute, and enemies from a guardian looked up by monsterID. When a lookup finds
	/// nothing, monsterElement keeps its current value. The result is then copied to
	/// monsterOriginElement.
	/// </summary>
	void SetMonsterElement()
	{
		// Raid boss
		if (isRaidBoss)
		{
			RaidBossFSM rbf = transform.GetComponent<RaidBossFSM>();
			if (rbf)
			{
				monsterElement = (Attackable.MonsterElement)rbf.raidBossAttribute.AttributeType;
			}
		}
		else
		{
			// Ally Guardian
			if (isAlly)
			{
				if (guardianAttribute != null)
				{
					monsterElement = guardianAttribute.AttributeType;
				}
			}
			// Enemy monster
			else
			{
				int _guardianId = GlobalData.instance.m_GetGuardianID (this.monsterID);
				GlobalData.GuardianAttribute _guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID (_guardianId);
				if (_guardianAttribute != null)
				{
					monsterElement = _guardianAttribute.AttributeType;
				}
			}
		}
		
		monsterOriginElement = monsterElement;
	}

	/// <summary>
	/// A slot is kept only when both its id and level are nonzero; otherwise it stays {0, 0}.
	/// Example: (101, 3, 0, 5, …) gives slot 1 {101, 3} and slot 2 {0, 0}. When no slot qualifies,
	/// isSetEnemyRune is false and the existing rune0xEnemy fields are left untouched.
	/// </summary>
	public void SetArenaEnemyGuardianRuneInfo(int _rune01id, int _rune01lev, int _rune02id, int _rune02lev, int _rune03id, int _rune03lev, int _rune04id, int _rune04lev)
	{
		int[]	_rune01Enemy = new int[2] {0, 0};
		int[]	_rune02Enemy = new int[2] {0, 0};
		int[]	_rune03Enemy = new int[2] {0, 0};
		int[]	_rune04Enemy = new int[2] {0, 0};

		this.isSetEnemyRune = false;

		if (_rune01id != 0 && _rune01lev != 0)
		{
			_rune01Enemy[0] = _rune01id;
			_rune01Enemy[1] = _rune01lev;
			
			this.isSetEnemyRune = true;
		}
		
		if (_rune02id != 0 && _rune02lev != 0)
		{
			_rune02Enemy[0] = _rune02id;
			_rune02Enemy[1] = _rune02lev;
			
			this.isSetEnemyRune = true;
		}
		
		if (_rune03id != 0 && _rune03lev != 0)
		{
			_rune03Enemy[0] = _rune03id;
			_rune03Enemy[1] = _rune03lev;
			
			this.isSetEnemyRune = true;
		}
		
		if (_rune04id != 0 && _rune04lev != 0)
		{
			_rune04Enemy[0] = _rune04id;
			_rune04Enemy[1] = _rune04lev;
			
			this.isSetEnemyRune = true;
		}

		if (this.isSetEnemyRune)
		{
			rune01Enemy = _rune01Enemy;
			rune02Enemy = _rune02Enemy;
			rune03Enemy = _rune03Enemy;
			rune04Enemy = _rune04Enemy;
		}
	}

	public Client.GuardianInfo				cGuardianInfo			{ get; private set; }

	public void								SetcGuardianInfo(GuardianInfo _cGuardianInfo){cGuardianInfo = _cGuardianInfo;}


	/// <summary>
	/// For each slot, guardian info wins. An inventory entry keyed by runeEid supplies cid and
	/// level; otherwise the RuneCid and RuneLevel fields on the info are used. Without guardian
	/// info, the arena enemy arrays are used when isSetEnemyRune is set; otherwise the slot stays
	/// {0, 0}.
	/// </summary>
	private void SetRune ()
	{
		int[] _rune01 = new int[2] {0, 0};
		
		if (this.cGuardianInfo != null)
		{
			if (GHGlobal.inventoryRuneUIDMap.ContainsKey(this.cGuardianInfo.runeEid1))
			{
				DATA_RUNE_INFO	_rune = GHGlobal.inventoryRuneUIDMap[this.cGuardianInfo.runeEid1];
				_rune01[0] = _rune.cid;
				_rune01[1] = _rune.iLevel;
			}
			else
			{
				_rune01[0] = this.cGuardianInfo.RuneCid1;
				_rune01[1] = this.cGuardianInfo.RuneLevel1;
			}
		}
		else if (isSetEnemyRune)
		{
			_rune01 = rune01Enemy;
		}


		int[] _rune02 = new int[2] {0, 0};

		if (this.cGuardianInfo != null)
		{
			if (GHGlobal.inventoryRuneUIDMap.ContainsKey(this.cGuardianInfo.runeEid2))
			{
				DATA_RUNE_INFO	_rune = GHGlobal.inventoryRuneUIDMap[this.cGuardianInfo.runeEid2];
				_rune02[0] = _rune.cid;
				_rune02[1] = _rune.iLevel;
			}
			else
			{
				_rune02[0] = this.cGuardianInfo.RuneCid2;
				_rune02[1] = this.cGuardianInfo.RuneLevel2;
			}
		}
		else if (isSetEnemyRune)
		{
			_rune02 = rune02Enemy;
		}

		int[] _rune03 = new int[2] {0, 0};
		
		if (this.cGuardianInfo != null)
		{
			if (GHGlobal.inventoryRuneUIDMap.ContainsKey(this.cGuardianInfo.runeEid3))
			{
				DATA_RUNE_INFO	_rune = GHGlobal.inventoryRuneUIDMap[this.cGuardianInfo.runeEid3];
				_rune03[0] = _rune.cid;
				_rune03[1] = _rune.iLevel;
			}
			else
			{
				_rune03[0] = this.cGuardianInfo.RuneCid3;
				_rune03[1] = this.cGuardianInfo.RuneLevel3;
			}
		}
		else if (isSetEnemyRune)
		{
			_rune03 = rune03Enemy;
		}

		int[] _rune04 = new int[2] {0, 0};
		
		if (this.cGuardianInfo != null)
		{
			if (GHGlobal.inventoryRuneUIDMap.ContainsKey(this.cGuardianInfo.runeEid4))
			{
				DATA_RUNE_INFO	_rune = GHGlobal.inventoryRuneUIDMap[this.cGuardianInfo.runeEid4];
				_rune04[0] = _rune.cid;
				_rune04[1] = _rune.iLevel;
			}
			else
			{
				_rune04[0] = this.cGuardianInfo.RuneCid4;
				_rune04[1] = this.cGuardianInfo.RuneLevel4;
			}
		}
		else if (isSetEnemyRune)
		{
			_rune04 = rune04Enemy;
		}

		// New arrays are built here, so runeIdEquipped does not share storage with rune0xEnemy,
		// which the locals may have pointed to.
		this.runeIdEquipped.Add(new int[] {_rune01[0], _rune01[1]});
		this.runeIdEquipped.Add(new int[] {_rune02[0], _rune02[1]});
		this.runeIdEquipped.Add(new int[] {_rune03[0], _rune03[1]});
		this.runeIdEquipped.Add(new int[] {_rune04[0], _rune04[1]});

		this.runeStatusEquipped = GetRuneStatus (this.runeIdEquipped);
	}

	/// <summary>
	/// Slots with id 0, and ids with no rune info, add nothing. Each remaining rune reads its level
	/// row for its grade, then keeps only the base stat named by RuneStatusType (1 attack, 2 damage
	/// reduction, 3 HP, 4 critical) before being summed. Example: type 3 keeps runeHP and zeroes
	/// the other three.
	/// </summary>
	public static MonsterRuneStatus GetRuneStatus(List<int[]> runeIdEquipped)
	{
		MonsterRuneStatus	_runeStatusEquipped = new MonsterRuneStatus ();
		
		for (int i = 0; i < runeIdEquipped.Count; i++)
		{
			if (runeIdEquipped[i][0] == 0)
			{
				continue;
			}
			
			int	level = runeIdEquipped[i][1];
			GlobalData.RuneInfoAttribute	runeInfoAttribute = GlobalData.GetRuneInfoAttributeByRuneID_m (runeIdEquipped[i][0]);
			
			if (runeInfoAttribute == null)
			{
				continue;
			}
			
			// get this rune status at this level
			GlobalData.RuneStatusAttribute	runeStatusAttribute = GlobalData.GetRuneStatueAttributeByLv_m (level, runeInfoAttribute.RuneGrade);
			
			// Exp, food and sell values are copied for completeness; the totals below read only
			// the four base stats and the option fields.
			MonsterRune	runeTotalStatus = new MonsterRune ();
			runeTotalStatus.runeInfoAttribute = runeInfoAttribute;
			runeTotalStatus.runeLv = runeStatusAttribute.Lv;
			runeTotalStatus.runeAttack = runeStatusAttribute.RuneAttack;
			runeTotalStatus.runeDamageReduction = runeStatusAttribute.RuneDamageReduction;
			runeTotalStatus.runeHP = runeStatusAttribute.RuneHP;
			runeTotalStatus.runeCritical = runeStatusAttribute.RuneCritical;
			runeTotalStatus.runeNextExp = runeStatusAttribute.RuneNextExp;
			runeTotalStatus.runeFoodExp = runeStatusAttribute.RuneFoodExp;
			runeTotalStatus.runeSell = runeStatusAttribute.RuneSell;
			
			// set base option
			if (runeInfoAttribute.RuneStatusType != 1)		runeTotalStatus.runeAttack = 0.0f;
			if (runeInfoAttribute.RuneStatusType != 2)		runeTotalStatus.runeDamageReduction = 0.0f;
			if (runeInfoAttribute.RuneStatusType != 3)		runeTotalStatus.runeHP = 0.0f;
			if (runeInfoAttribute.RuneStatusType != 4)		runeTotalStatus.runeCritical = 0.0f;
			
			// set fixed Option, add setting
			SetRuneFixedStatus (ref _runeStatusEquipped, runeTotalStatus);
		}
		return _runeStatusEquipped;
	}
	
	// toal rune status change, add
	public static MonsterRuneStatus SetRuneFixedStatus(ref MonsterRuneStatus runeStatusEquipped, MonsterRune _rune)
	{
		// Base stats add up across runes. Each OptionType from 1 to 8 adds its Value into the
		// matching option total, and any other type adds nothing. The passed object is changed in
		// place and also returned.
		runeStatusEquipped.runeBaseAttack += _rune.runeAttack;
		
		runeStatusEquipped.runeBaseDamageReduction += _rune.runeDamageReduction;
		runeStatusEquipped.runeBaseHP += _rune.runeHP;
		runeStatusEquipped.runeBaseCritical += _rune.runeCritical;
		
		switch (_rune.runeInfoAttribute.OptionType1)
		{
		case 1 :
			runeStatusEquipped.runeOptionVampiric += _rune.runeInfoAttribute.Value1;
			break;
			
		case 2 :
			runeStatusEquipped.runeOptionCounter += _rune.runeInfoAttribute.Value1;
			break;
		case 3 :
			runeStatusEquipped.runeOptionMeleeReduce += _rune.runeInfoAttribute.Value1;
			break;
			
		case 4 :
			runeStatusEquipped.runeOptionRangeReduce += _rune.runeInfoAttribute.Value1;
			break;
			
		case 5 :
			runeStatusEquipped.runeOptionHpRestore += _rune.runeInfoAttribute.Value1;
			break;
			
		case 6 :
			runeStatusEquipped.runeOptionMoveSpeed += _rune.runeInfoAttribute.Value1;
			break;
			
		case 7 :
			runeStatusEquipped.runeOptionCooltime += _rune.runeInfoAttribute.Value1;
			break;
			
		case 8 :
			runeStatusEquipped.runeOptionHighResistance += _rune.runeInfoAttribute.Value1;
			break;
		}
		
		// The second option can feed the same total as the first. Example: OptionType1 = 1 with
		// Value1 0.05 and OptionType2 = 1 with Value2 0.03 add 0.08 to runeOptionVampiric.
		switch (_rune.runeInfoAttribute.OptionType2)
		{
		case 1 :
			runeStatusEquipped.runeOptionVampiric += _rune.runeInfoAttribute.Value2;
			break;
			
		case 2 :
			runeStatusEquipped.runeOptionCounter += _rune.runeInfoAttribute.Value2;
			break;
			
		case 3 :
			runeStatusEquipped.runeOptionMeleeReduce += _rune.runeInfoAttribute.Value2;
			break;
			
		case 4 :
			runeStatusEquipped.runeOptionRangeReduce += _rune.runeInfoAttribute.Value2;
			break;

		case 5 :
			runeStatusEquipped.runeOptionHpRestore += _rune.runeInfoAttribute.Value2;
			break;
			
		case 6 :
			runeStatusEquipped.runeOptionMoveSpeed += _rune.runeInfoAttribute.Value2;
			break;
			
		case 7 :
			runeStatusEquipped.runeOptionCooltime += _rune.runeInfoAttribute.Value2;
			break;
			
		case 8 :
			runeStatusEquipped.runeOptionHighResistance += _rune.runeInfoAttribute.Value2;
			break;
		}
		
		return runeStatusEquipped;
	}


	/// <summary>
	/// Returns the monster's own instance, so changes made through it change the monster's totals.
	/// </summary>
	public MonsterRuneStatus GetRuneFixedStatus()
	{
		return runeStatusEquipped;
	}
	
	
	/// <summary>
	/// Attack and HP scale by a fraction, while damage reduction and critical are added flat.
	/// Example: attackDamage 100 with runeBaseAttack 0.2 becomes 120; hpMax 1000 with runeBaseHP
	/// 0.1 becomes 1100. HitPoint scales the same way before SetHP. originDamage ends holding the
	/// boosted attack.
	/// </summary>
	void SetRuneStatus()
	{
		// basic
		this.originDamage = attackDamage;

		this.attackDamage += (attackDamage * runeStatusEquipped.runeBaseAttack);

		this.reduceRuneFromDMG += runeStatusEquipped.runeBaseDamageReduction;

		if (runeStatusEquipped.runeBaseHP > 0)
		{
			hpMax += (hpMax * runeStatusEquipped.runeBaseHP);
			this.HitPoint += (this.HitPoint * runeStatusEquipped.runeBaseHP);
			SetHP ((float)this.HitPoint);
		}

		this.criticalPerMyAtk += runeStatusEquipped.runeBaseCritical;

		this.originDamage = attackDamage;
	}
	
	/// <summary>
	/// Adds the summed rune option totals onto the monster's own counters.
	/// </summary>
	void SetRuneOption()
	{
		this.vampiric += runeStatusEquipped.runeOptionVampiric;
		this.restoreHP += runeStatusEquipped.runeOptionHpRestore;
		this.counterAtk += runeStatusEquipped.runeOptionCounter;
		this.cooltimeDown += runeStatusEquipped.runeOptionCooltime;
		this.meleeReduce += runeStatusEquipped.runeOptionMeleeReduce;
		this.rangeReduce += runeStatusEquipped.runeOptionRangeReduce;
		this.moveSpeedUp += runeStatusEquipped.runeOptionMoveSpeed;
	}

	public class TempSkillAttrtbute
	{
		public float ContinueTime;
		public float Value1;
		public float Value2;
		public float Value3;
		public float Value4;
	}

	/// <summary>
	/// Wire layout is attackIndex then monsterID, each a BitConverter int in platform byte order.
	/// ByteToClass reads in that same order, advances bytePosition and returns it, so both sides
	/// must keep the order in step.
	/// </summary>
	public class NetworkAttackInfo : IByteConvertable
	{
		public int attackIndex;
		public int monsterID;

		public NetworkAttackInfo() {}
		
		public NetworkAttackInfo (byte[] byteData)
		{
			int	position = 0;

			this.ByteToClass (byteData, ref position);
		}
		
		public int ByteToClass(byte[] byteData, ref int bytePosition)
		{
			attackIndex	= TG.ByteToint (byteData, ref bytePosition);
			monsterID	= TG.ByteToint (byteData, ref bytePosition);
			
			return	bytePosition;
		}
		
		public byte[] ToByte()
		{
			return (this.AddMemoryStream(null).ToArray());
		}
		
		/// <summary>
		/// A null stream starts a new one. A passed stream is appended to, which lets this record
		/// sit inside a larger message.
		/// </summary>
		public MemoryStream AddMemoryStream(MemoryStream s)
		{
			if (s == null)
			{
				s = new MemoryStream();
			}
			
			TG.AddMemoryStream (s, BitConverter.GetBytes (attackIndex));
			TG.AddMemoryStream (s, BitConverter.GetBytes (monsterID));
			
			return	s;
		}
	}


	/// <summary>
	/// Compares references, not contents, so it matches only the very instance held in
	/// CurrentAttack.
	/// </summary>
	private bool IsCurrentAttack(MonsterCustomAttack x)
	{
		return x == this.CurrentAttack;
	}
	
	/// <summary>
	/// Holds one MonsterCustomAttack reference inside a class instance, so every holder of the same
	/// pointer sees a reassignment of customAttack.
	/// </summary>
	private class MonsterCustomAttackPointer
	{
		public MonsterCustomAttack	customAttack;
		
		public MonsterCustomAttackPointer(MonsterCustomAttack _customAttack)
		{
			this.customAttack = _customAttack;
		}
	}
	
	
	/// <summary>
	/// One rune's resolved level row plus its info; after GetRuneStatus, only one of the four base
	/// stats is nonzero.
	/// </summary>
	public class MonsterRune
	{
		public GlobalData.RuneInfoAttribute	runeInfoAttribute;
		public int							runeLv;
		public float						runeAttack;
		public float						runeDamageReduction;
		public float						runeHP;
		public float						runeCritical;
		public int							runeNextExp;
		public int							runeFoodExp;
		public int							runeSell;
	}
	
	/// <summary>
	/// Running totals over all equipped runes: base fractions first, then option sums filled by
	/// SetRuneFixedStatus.
	/// </summary>
	public class MonsterRuneStatus
	{
		public float						runeBaseAttack;
		public float						runeBaseDamageReduction;
		public float						runeBaseHP;
		public float						runeBaseCritical;
		
		public float						runeOptionVampiric;
		public float						runeOptionCounter;
		public float						runeOptionMeleeReduce;
		public float						runeOptionRangeReduce;
		public float						runeOptionHpRestore;
		public float						runeOptionMoveSpeed;
		public float						runeOptionCooltime;
		public float						runeOptionHighResistance;
	}
}
