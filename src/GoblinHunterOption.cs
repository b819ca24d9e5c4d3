/*
 * A scene-wide singleton that holds monster and effect settings set in the Inspector: edge widths
 * and colours, buff types, effect and bundle names, animation clips, sounds, match chances and
 * per-skill options. Awake lets only the first instance register in the static field and destroys
 * any later copy. OnDestroy clears that field only for the registered instance. Start launches one
 * coroutine per effect-name field; each keeps its bundle through BundleManager and records its
 * progress in a GHStage.yieldLoadState slot that stays false until loading ends. GetSkillInfo
 * joins skillInfoList to AwakeMakePrefabList through the shared awakeIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode makes Awake, Start and OnDestroy run in the editor as well, so the singleton
/// check and the bundle loads also happen outside play mode.
/// </summary>
[ExecuteInEditMode]
public class GoblinHunterOption : MonoBehaviour {
	[System.Serializable]
	public class ColorOptions
	{
		public float hunterEdgeWidth = 0.025f;
		
		public float allyEdgeWidth = 0.0015f;
		public Color32 allyEdgeColor = Color.black;
		
		public float enemyEdgeWidth = 0.001f;
		public Color32 enemyEdgeColor = Color.black;
		
		public Color32 spawnAllyEdgeColor = Color.black;
		public Color32 spawnEnemyEdgeColor = Color.red;
	}
	public					ColorOptions colorDefines;

	public BuffAttributeType			armorReduceBuff;
	public BuffAttributeType			addedDamageBuff;
	public BuffAttributeType			poison;
	public BuffAttributeType			purplepoison;
	public BuffAttributeType			fire;
	public BuffAttributeType			darkness;
	public BuffAttributeType			fear;
	public BuffAttributeType			ice;
	public BuffAttributeType			frozen;
	public BuffAttributeType			provoke;
	public BuffAttributeType			silence;
	public BuffAttributeType			atkDown;
	public BuffAttributeType			moveStop;
	public BuffAttributeType			moveSpeed;
	public BuffAttributeType			buffAttackPower;
	public BuffAttributeType			hpRecoveryOnSucceedAllyAttack;
	public BuffAttributeType			addAttackedDamage;
	public BuffAttributeType			shield;
	public BuffAttributeType			rangeShield;
	public BuffAttributeType			cure;
	public BuffAttributeType			invincible;
	public BuffAttributeType			immunity;
	public BuffAttributeType			elementBuffAttackPower;
	public BuffAttributeType			meleeShield;
	public BuffAttributeType			buffAttackSpeed;
	public BuffAttributeType			buffMoveSpeed;
	public BuffAttributeType			decreaseHPRegen;

	public string hexEffectName;
	public string playerDieName;
	public string monsterSpawnName;
	public string monsterDieName;
	public string levelUpEffectName;
	
	public string noSpEffectName;
	public string dodgeEffectName;
	
	public AnimationClip	monster_stun;
	public AnimationClip	monster_attacked;
	public AnimationClip	monster_die;
	public AnimationClip	monster_idle;
	public AnimationClip	monster_run;
	public AnimationClip	monster_walk;
	public AnimationClip	monster_watching;

	public SoundInfo mon_attacked;
	public SoundInfo mon_die;
	public SoundInfo mon_idle;

	public string navigateArrowName;
	public string attackEffectName;
	public string specialAttackTextName;
	public string attackedTextName;

	public string bloodEffectName;
	public string bloodEffect1Name;


	public string dropCoinName;

	public string hpRecoveryEffectName;

	public string stunTimeEffectName;

	public string objectAttackedEffectName;

	public string detectEffectName;

	public Color32[] passiveColors = new Color32[6];
	public string[] nearDamageEffect = new string[6];
	public string[] elementalShieldEffect = new string[6];
	public string sleepEffect = "SleepEffect";

	public float spawnEffectRegenTime = 1.8f;

	public SoundInfo runAudio;		
	public SoundInfo attackedAudio;	
	public SoundInfo dieAudio;
	public SoundInfo dropCoinAudio;
	public SoundInfo getCoinAudio;
	public SoundInfo dropBoxAudio;

	public bool attackEffectCenter			= true;
	public float isShowHealPointExceed		= 1000f;

	/// <summary>
	/// The values are given explicitly so that each option keeps the same number even if the
	/// members are reordered.
	/// </summary>
	public enum AwakeMakePrefapsSpawnPosition
	{
		ThisPosition = 0,
		TargetPosition = 1,
	}

	[System.Serializable]
	public class PrefapInfo
	{
		public int awakeIndex;
		public MonsterFSM.AttackValueType _attackType;
		public float  spawnWaitTime = 0f;
		public float spawnCoolTime = 0f;
		public AwakeMakePrefapsSpawnPosition _spawnPosition;
		public MonsterFSM.CustomEffect _effectInfo;
	}

	/// <summary>
	/// Entries are matched by awakeIndex rather than by list position, and List.Find returns the
	/// first match, so with duplicate indices only the earliest entry is used.
	/// </summary>
	public List<PrefapInfo> AwakeMakePrefabList = new List<PrefapInfo>();	

	/// <summary>
	/// Options of one monster skill, found by its name: beAttacked hits the targets near the
	/// monster, and awakeIndex (-1 for none) names the AwakeMakePrefabList entry it spawns.
	/// </summary>
	[System.Serializable]
	public class SkillInfo
	{
		public string skillName;
		public bool beAttacked;
		public int awakeIndex = -1;
	}

	public List<SkillInfo> skillInfoList = new List<SkillInfo>();

	/// <summary>
	/// A skill without an entry gets blank options. prefapInfo changes only when the entry names
	/// an awake prefab that exists.
	/// </summary>
	public SkillInfo GetSkillInfo(MonsterFSM.MonsterCustomAttack attack, ref PrefapInfo prefapInfo)
	{
		// Only the first entry with an equal name is used, and string equality is case-sensitive.
		SkillInfo info = skillInfoList.Find(x => x.skillName == attack.skillName);
		if (info == null)
			return new SkillInfo();

		// With the default awakeIndex of -1, prefapInfo stays as the caller passed it unless some
		// prefab entry also has awakeIndex -1.
		PrefapInfo prefap = AwakeMakePrefabList.Find(x => x.awakeIndex == info.awakeIndex);
		if (prefap != null)
			prefapInfo = prefap;

		return info;
	}

	void Awake () {
		// The first Awake wins; a later copy destroys its whole GameObject and returns before it
		// can overwrite instance.
		if(instance != null)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log ("**** Critical Error!, cannot have two Levelmanager\nDestroy this object");

			Destroy (this.gameObject);
			return;
		}	
		instance = this;
	}
	
	void OnDestroy () {
		// The identity check stops a rejected duplicate being destroyed from clearing the live
		// instance.
		if(instance == this)
			instance = null;
	}
	
	public static GoblinHunterOption instance;
	
	// Use this for initialization
	void Start () {	

		// The coroutines run side by side; they finish in no fixed order, and each reports through
		// its own slot.
		StartCoroutine(LoadAssetBundle(hexEffectName));	
		StartCoroutine(LoadAssetBundle(playerDieName));
		StartCoroutine(LoadAssetBundle(monsterSpawnName));
		StartCoroutine(LoadAssetBundle(monsterDieName));
		StartCoroutine(LoadAssetBundle(levelUpEffectName));
		StartCoroutine(LoadAssetBundle(noSpEffectName));
		StartCoroutine(LoadAssetBundle(dodgeEffectName));
		StartCoroutine(LoadAssetBundle(navigateArrowName));
		StartCoroutine(LoadAssetBundle(attackEffectName));
		StartCoroutine(LoadAssetBundle(specialAttackTextName));
		StartCoroutine(LoadAssetBundle(attackedTextName));
		StartCoroutine(LoadAssetBundle(bloodEffectName));
		StartCoroutine(LoadAssetBundle(bloodEffect1Name));
		StartCoroutine(LoadAssetBundle(dropCoinName));
		StartCoroutine(LoadAssetBundle(hpRecoveryEffectName));
		StartCoroutine(LoadAssetBundle(stunTimeEffectName));
		StartCoroutine(LoadAssetBundle(objectAttackedEffectName));
		StartCoroutine(LoadAssetBundle(detectEffectName));
	}
	
	IEnumerator LoadAssetBundle(string bundleName)
	{
		// The name is registered to be kept before the empty check, so a null or empty name is
		// still passed to AddKeepBundleList.
		BundleManager.AddKeepBundleList(bundleName);

		if(string.IsNullOrEmpty(bundleName))
			yield break;
		
		// The post-increment reads the shared counter and then advances it, so each load gets its
		// own key: if the counter is 5, this load uses key 5 and the next gets 6. Dictionary.Add
		// throws if that key is already present.
		int currentYieldLoadIndex = GHStage.yieldLoadIndex++;
		GHStage.yieldLoadState.Add(currentYieldLoadIndex, false);	
		
		// When IsVersionAssetBundle is true there is no wait, and the slot is set to true in the
		// same frame it was added.
		if(!BundleManager.IsVersionAssetBundle(bundleName))
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bundleName));
		
		// Reached only once ReadyToLoadAssetBundle has finished, or at once when the bundle was
		// versioned, so a true slot means this name is done.
		GHStage.yieldLoadState[currentYieldLoadIndex] = true;
	}

	public List<string> RaidBossCantDestroyAttackEffectsWhenAttckedSkill;

	public float matchIdleChance = 0.9f;
	public float matchAllyActiveChance	= 1f;
	public float matchEnemyActiveChance	= 1f;
	public float matchHp	= 1f;
	public float matchAttack = 1f;

	public float KnockbackAttackNotAttackedBeginTime = 0.5f;

	

	public void CopyResourceObjectToString()
	{
	}
}
