/*
 * Runs a timed totem inside a sphere trigger. Each unit staying in the trigger is buffed if it is
 * on the totem's side, or attacked if it is not, at most once per timeCycle seconds. Start creates
 * the per-collider timer map and launches the coroutine that ends the totem after timeDuration.
 * OnTriggerStay filters by tag and hands off to PlayTotemOption, which registers the collider,
 * checks its timer and dispatches. Buffed units are remembered so that OnDestroy can end their
 * buff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class MonsterTotem: MonoBehaviour
{
    public float timeDuration;  //How long will this totem be effective
    public float timeCycle;     //Cycle to give buff or damage
    public GameObject destroyEffect;
    public TotemBuffValue totemBuffStruct;          //Totem Buff to Ally
    public TotemDeBuffValue totemDeBuffStruct;      //Totem DeBuff to Enemy
    [HideInInspector] public MonsterFSM.MonsterCustomAttack monsterCustomAttack;

    public MonsterFSM ownerMonster;
    public bool isAlly;
    //Totem has 2 kind of effect, Buff and deBuff
    //So, set the its to one
    public bool isBuff;


    //data which consider how much time spend since last effect
    Dictionary<Collider, MonsterInfomationInTotem> unitNextActiveTimeMap;
	private List<Attackable> buffFSMList = new List<Attackable>();

    void Start()
    {
        unitNextActiveTimeMap = new Dictionary<Collider, MonsterInfomationInTotem>();

        // Lifetime is counted from the first frame, because the coroutine starts here rather than
        // at instantiation.
        StartCoroutine(DelayDestoryCo());
    }

    public void OnTriggerStay(Collider other)
    {
        if (other == null)
            return;
        if (other.tag == TagKind.Goblin || other.tag == TagKind.Hunter || other.tag == TagKind.MyGuardian)
        {
            PlayTotemOption(other);
        }
    }

    private void PlayTotemOption(Collider other)
    {
        if (null == other)
            return;
        // Only colliders whose root has an Attackable get registered; any other tagged collider
        // fails the next check and returns each frame.
        if (false == unitNextActiveTimeMap.ContainsKey(other))
        {
            Attackable fsm = other.transform.root.GetComponent<Attackable>();
            if (fsm != null)
            {
                MonsterInfomationInTotem info = new MonsterInfomationInTotem();
                // A zero start time makes the first contact fire at once.
                info.nextActiveTime = 0f;
                info.monsterAttackable = fsm;

                unitNextActiveTimeMap.Add(other, info);
            }
        }
        //I use the way, that player gets effect first, and next time player comes, check time and give effect to player
        //Player can get affect any time when these situatuins are, totem is down, when player is damage

        if (false == unitNextActiveTimeMap.ContainsKey(other))
            return;
        // With timeCycle 2 and entry at t=5, effects fire at 5, 7, 9 and so on while the collider
        // stays inside.
        if (unitNextActiveTimeMap[other].nextActiveTime <= Time.time)
        {
            unitNextActiveTimeMap[other].nextActiveTime = Time.time + timeCycle;

            Attackable fsm = other.transform.root.GetComponent<Attackable>();
            if (fsm != null)
            {
                // The two conditions are complementary, so exactly one of buff or attack runs per
                // tick.
                if (isAlly == fsm.isAlly)
                {
                    OnBuffPlayer(fsm);
                }
                if (isAlly != fsm.isAlly)
                {
                    OnAttackPlayer(fsm);
                }
            }
        }
    }

    void OnAttackPlayer(Attackable _fsm)
    {
        if(_fsm==null)
            return;
        Attackable.AttackInfo ainfo = new Attackable.AttackInfo();
        ainfo.attackPosition = transform.position;
        ainfo.damage = totemDeBuffStruct.damage;
        ainfo.attackedType = totemDeBuffStruct.attackType;
        ainfo.damageOption = totemDeBuffStruct.damageOption;
        ainfo.forceDamage = 0;
        ainfo.moveBack = 0f;
        ainfo.damageRatio = totemDeBuffStruct.damageRatio;
        ainfo.skillStunStopTime = totemDeBuffStruct.stunStopTime;
        ainfo.skillStunRecoveryTime = totemDeBuffStruct.stunValue;
        ainfo.attacker = ownerMonster;
        ainfo.damageType = totemDeBuffStruct.damageType;
        ainfo.monsterCustomAttack = monsterCustomAttack;
        ainfo.SetisFieldAtkSkill(true);
        // With isGiveDamage off, the attack still carries the stun and type settings but deals
        // zero damage and shows no hit effect.
        if (totemDeBuffStruct.isGiveDamage == false)
        {
            ainfo.damage = 0;
            ainfo.SetisDontHitEffect(true);
        }

        _fsm.OnAttacked(ainfo, Attackable.MessageFrom.FromLocal);  
    }
    void OnBuffPlayer(Attackable _fsm)
    {
        _fsm.StartTotemStateBuffSkill(totemBuffStruct, this, ownerMonster);
		// Deduplicated so that OnDestroy ends each unit's buff once, however many ticks it
		// received.
		if(buffFSMList.Contains(_fsm) == false )
			buffFSMList.Add(_fsm);
    }

    void OnDestroy()
    {
		for (int i = 0; i < buffFSMList.Count; i++)
		{
			// Ends the buff for every unit buffed during the totem's life, including units that
			// have already left the trigger.
			buffFSMList[i].EndTotemBuff(totemBuffStruct.totemBuffOption);
		}
    }

    IEnumerator DelayDestoryCo()
    {
        yield return new WaitForSeconds(timeDuration);

        if (destroyEffect != null)
        {
            TG.Instantiate(destroyEffect, transform.position, transform.rotation);
        }
        // The object is removed 0.1 seconds after the effect spawns, and that removal triggers
        // OnDestroy.
        Destroy(gameObject, 0.1f);
    }
    
    //Unit information to save time
    public class MonsterInfomationInTotem
    {
        /// <summary>
        /// Time.time at or after which this collider may be affected again.
        /// </summary>
        public float nextActiveTime;
        public Attackable monsterAttackable;
    }

    [System.Serializable]
    public class TotemBuffValue
    {
        public MonsterTotemBuffOption totemBuffOption = MonsterTotemBuffOption.None;
        public string totemBuffEffectName;
        public float totemContinueTime;

        public float totemValue1;
        public float totemValue2;
        public float totemAttackDamage = 0.0f;
        public Attackable.MonsterElement totemElement;
    }

    [System.Serializable]
    public class TotemDeBuffValue
    {
        public Attackable.AttackedType attackType = Attackable.AttackedType.DefaultAttack;
        public Attackable.DamageType damageType = Attackable.DamageType.RangeAttack;
        public string totemDeBuffEffectName;
        public float stunStopTime = 0f;
        public float stunValue = 0f;
        public Attackable.DamageOption damageOption;
        public float damage;
        public float damageRatio;
        public bool isGiveDamage;
    }

	public enum MonsterTotemBuffOption
	{
		None,
		MoveSpeedUp,
		Invincible,
		Immunity,
	}
}
