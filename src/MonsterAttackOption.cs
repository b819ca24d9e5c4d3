/*
 * Holds the parameters of one monster attack and converts them to and from a flat byte array.
 * GetMemoryStream writes the fields in a fixed order with BitConverter, and ByteToClass reads them
 * back in the same order while advancing a shared offset, so the two methods must change together.
 * Object references travel as identifiers: the custom attack as its skill ID, the monster skill as
 * its index in the given MonsterFSM's attack list, and the attacker in its own byte form. All
 * three are resolved again when reading.
 */
using UnityEngine;
using System.IO;
using System;

public class MonsterAttackOption {
	public int forceDamage;
	public Attackable.DamageType damageType;
	public Attackable.DamageOption damageOption;
	public float damage;
	public float networkApplyedDamage;
	public float attackMoveBack;
	public Attackable.AttackedType attackedType;
	public Vector3 attackPosition;
	public PlayerAttackBase.CustomAttack customAttack;
	public MonsterFSM.MonsterCustomAttack monsterSkill;
	public float attackDamageRatio;
	public float skillStunTime;
	public float skillStunRecoveryTime;
	public Attackable attacker;
	/// <summary>
	/// These fields are reachable only through the Get/Set pairs, and they form the last block of
	/// the byte layout.
	/// </summary>
	bool useAttackElement;
	Attackable.MonsterElement attackElement;
	int fixedDamage;
	float elementalDamage;
	Attackable.MonsterElement elementalDamageType;
	bool isFieldAtkSkill;
	bool isDontHitEffect;

	public MonsterAttackOption () {}
	/// <summary>
	/// Reads a buffer that holds only this record, starting at offset 0.
	/// </summary>
	public MonsterAttackOption(byte[] byteData, MonsterFSM monsterFSM) {
		int bytePosition = 0;
		ByteToClass(byteData, ref bytePosition, monsterFSM); 
	}
	/// <summary>
	/// Reads from an offset inside a larger buffer and leaves bytePosition just past this record,
	/// so the caller can continue reading.
	/// </summary>
	public MonsterAttackOption(byte[] byteData, ref int bytePosition, MonsterFSM monsterFSM) {
		ByteToClass(byteData, ref bytePosition, monsterFSM);
	}

	public bool GetuseAttackElement() { return useAttackElement; }
	public void SetuseAttackElement(bool _isbool) { useAttackElement = _isbool; }
	public Attackable.MonsterElement GetattackElement() { return attackElement; }
	public void SetattackElement(Attackable.MonsterElement _element) { attackElement = _element; }
	public int GetFixedDamage() { return fixedDamage; }
	public void SetFixedDamage(int _damage) { fixedDamage = _damage; }
	public float GetElementalDamage() { return elementalDamage; }
	public void SetElementalDamage(float _value) { elementalDamage = _value; }
	public Attackable.MonsterElement GetElementalDamageType() { return elementalDamageType; }
	public void SetElementalDamageType(Attackable.MonsterElement _value) { elementalDamageType = _value; }
	public bool GetisFieldAtkSkill() { return isFieldAtkSkill; }
	public void SetisFieldAtkSkill(bool _isbool) { isFieldAtkSkill = _isbool; }
	public bool GetisDontHitEffect() { return isDontHitEffect; }
	public void SetisDontHitEffect(bool _isbool) { isDontHitEffect = _isbool; }

	/// <summary>
	/// Returns the offset after the last field. monsterFSM must be the monster whose attack list
	/// was used when writing, because the skill index is resolved against it.
	/// </summary>
	public int ByteToClass(byte[] byteData, ref int bytePosition, MonsterFSM monsterFSM) {
		forceDamage = TG.ByteToint(byteData, ref bytePosition);
		damageType = (Attackable.DamageType)TG.ByteToint(byteData, ref bytePosition);
		damageOption = (Attackable.DamageOption)TG.ByteToint(byteData, ref bytePosition);
		damage = TG.ByteTofloat(byteData, ref bytePosition);
		networkApplyedDamage = TG.ByteTofloat(byteData, ref bytePosition);
		attackMoveBack = TG.ByteTofloat(byteData, ref bytePosition);
		attackedType = (Attackable.AttackedType)TG.ByteToint(byteData, ref bytePosition);
		attackPosition = MyExtensions.ToVector3(byteData, ref bytePosition);
		int customAttackID = TG.ByteToint(byteData, ref bytePosition);
		int monsterSkillIndex = TG.ByteToint(byteData, ref bytePosition);
		// The writer stores -1 here when the skill was missing from that monster's attack list.
		monsterSkill = monsterFSM.GetAttackAttribute(monsterSkillIndex);
		attackDamageRatio = TG.ByteTofloat(byteData, ref bytePosition);
		skillStunTime = TG.ByteTofloat(byteData, ref bytePosition);
		skillStunRecoveryTime = TG.ByteTofloat(byteData, ref bytePosition);

		// The attacker is decoded between the stun values and the element block because that is
		// where the writer places attacker.ToByte().
		attacker = Attackable.FindAttackable(byteData, ref bytePosition);
		// ID 0 means no custom attack. A non-zero ID is resolved only for a Hunter attacker, from
		// its player's allAttacksDic. Otherwise customAttack keeps its previous value (null on a
		// new instance) and a warning is logged.
		if(attacker && attacker.kind == Attackable.Kind.Hunter && customAttackID != 0) {
			Player player = (Player)attacker;
			if(player.playerAttackBase.allAttacksDic.ContainsKey(customAttackID)) {
				customAttack = player.playerAttackBase.allAttacksDic[customAttackID];
			} else {
				Debug.LogWarning("player.playerAttackBase.allAttacksDic.ContainsKey(customAttackID) == false : " + customAttackID);
			}
		}
		if(customAttackID != 0 && customAttack == null) {
			Debug.LogWarning("customAttackID != 0 && customAttack == null:: " + customAttackID + ", " + (!attacker ? "attacker == null" : attacker.kind.ToString()));
		}


		useAttackElement = TG.ByteTobool(byteData, ref bytePosition);
		attackElement = (Attackable.MonsterElement)TG.ByteToint(byteData, ref bytePosition);
		fixedDamage = TG.ByteToint(byteData, ref bytePosition);
		elementalDamage = TG.ByteTofloat(byteData, ref bytePosition);
		elementalDamageType = (Attackable.MonsterElement)TG.ByteToint(byteData, ref bytePosition);
		isFieldAtkSkill = TG.ByteTobool(byteData, ref bytePosition);
		isDontHitEffect = TG.ByteTobool(byteData, ref bytePosition);

		return bytePosition;
	}
	public byte[] ToByte(MonsterFSM monsterFSM) {
		return GetMemoryStream (monsterFSM).ToArray ();
	}
	/// <summary>
	/// attacker must be set, because its ToByte is called without a null check. Each int and float
	/// adds 4 bytes and each bool adds 1, in the platform's byte order.
	/// </summary>
	protected MemoryStream GetMemoryStream(MonsterFSM monsterFSM) {
		MemoryStream stream = new MemoryStream();
		
		TG.AddMemoryStream(stream, BitConverter.GetBytes(forceDamage));
		TG.AddMemoryStream(stream, BitConverter.GetBytes((int)damageType));
		TG.AddMemoryStream(stream, BitConverter.GetBytes((int)damageOption));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(damage));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(networkApplyedDamage));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(attackMoveBack));
		TG.AddMemoryStream(stream, BitConverter.GetBytes((int)attackedType));
		TG.AddMemoryStream(stream, MyExtensions.ToByte(attackPosition));
		// A null customAttack is written as 0, which the reader treats as none.
		TG.AddMemoryStream(stream, BitConverter.GetBytes((customAttack == null) ? 0 : customAttack.skillID));
		// Stores monsterSkill's position in monsterAttacks, compared by reference, or -1 if it is
		// absent.
		TG.AddMemoryStream(stream, BitConverter.GetBytes(monsterFSM.monsterAttacks.FindIndex(x => (x == monsterSkill))));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(attackDamageRatio));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(skillStunTime));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(skillStunRecoveryTime));
		TG.AddMemoryStream(stream, attacker.ToByte());


		// The element block, which ByteToClass reads back right after the attacker.
		TG.AddMemoryStream(stream, BitConverter.GetBytes(useAttackElement));
		TG.AddMemoryStream(stream, BitConverter.GetBytes((int)attackElement));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(fixedDamage));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(elementalDamage));
		TG.AddMemoryStream(stream, BitConverter.GetBytes((int)elementalDamageType));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(isFieldAtkSkill));
		TG.AddMemoryStream(stream, BitConverter.GetBytes(isDontHitEffect));

		return stream;
	}

}
