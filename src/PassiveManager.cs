/*
 * Runs one passive effect for a monster once the stage is ready. SettingPassive stores the owner
 * and starts a wait whose condition depends on the game mode; after a further 0.3 s, StartPassive
 * spawns an effect, summons, or begins a repeating buff. DestroySkillEffect can destroy the
 * spawned effect and then restarts the passive after a set delay. The buff loop reapplies itself
 * every fsmStateRepeatingTime seconds.
 */
using System.Collections;

public class PassiveManager : UnityEngine.MonoBehaviour
{
	public enum ActiveSkillType
	{
		None = 0,
		DestroyUsedActiveSkill = 1,
	}
	public enum PassiveType
	{
		None = 0,
		GenerateEffectOnStart = 1,
		SummonMonster = 2,
		OnBuffFsmState = 3,
	}
	public enum OnBuffTarget
	{
		Owner = 0,
		AllAlly = 1,
		AllyOutOwner = 2,
		AllEnemy = 3,
	}

	MonsterFSM ownerUnit;

	public PassiveType passiveType;

	public ActiveSkillType activeSkillType;
	public float skillRatio;
	public float regenerateSkillAfterSecondActiveSkill;

	public MonsterFSM.FsmState fsmState;
	public OnBuffTarget fsmStateTarget;
	public float skillDistance;
	public float fsmStateContinueTime;
	public float fsmStateActiveValue1;
	public float fsmStateActiveValue2;
	public float fsmStateRepeatingTime;

	public string generateEffect;
	UnityEngine.GameObject skillEffect;
	float reTime;

	public void DestroySkillEffect()
	{
		// Only acts for DestroyUsedActiveSkill with a live effect; the passive restarts after
		// regenerateSkillAfterSecondActiveSkill seconds if the owner still exists.
		if(activeSkillType == ActiveSkillType.DestroyUsedActiveSkill && skillEffect != null)
		{
			Destroy(skillEffect);
			StartCoroutine(ReGenerateSkill());
		}
	}

	System.Collections.IEnumerator ReGenerateSkill()
	{
		yield return new UnityEngine.WaitForSeconds(regenerateSkillAfterSecondActiveSkill);

		if(ownerUnit != null) {
			StartPassive();
		}
	}

	public void SettingPassive(MonsterFSM _owner)
	{
		ownerUnit = _owner;
		StartCoroutine(WaitSettingGameMode());
	}

	System.Collections.IEnumerator WaitSettingGameMode()
	{
		// Menu ends the wait without starting the passive. Unlisted modes wait 0.5 s, which makes
		// 0.8 s in total with the delay below.
		switch(StagePropertie.GameMode)
		{
		case GHGlobal.GameMode.Stage:
		case GHGlobal.GameMode.InfiniteWar:
		case GHGlobal.GameMode.WindowDungeon:
		case GHGlobal.GameMode.StageRaid:
		case GHGlobal.GameMode.UnderPrison:
			while(!GHStage.instance.GetisSetEndMonsterRatio()){
				yield return null;
			}
			break;
			
		case GHGlobal.GameMode.MonsterArena:
			while(!GHStage.IsFight){
				yield return null;
			}
			break;
		case GHGlobal.GameMode.BossRaid:
			while(!ownerUnit.GetIsAbleBuff()){
				yield return null;
			}
			break;
		case GHGlobal.GameMode.Menu:
			{
				yield break;
			}
		default:
			yield return new UnityEngine.WaitForSeconds(0.5f);
			break;
		}
		
		yield return new UnityEngine.WaitForSeconds(0.3f);
		
		StartPassive();
	}

	public void StartPassive()
	{
		if (ownerUnit == null)
			return;

		if(this.transform == null)
			return;
		
		switch(passiveType)
		{
		case PassiveType.None:
			break;//아무 것도 할 필요 없다.
		case PassiveType.GenerateEffectOnStart:
			if(!string.IsNullOrEmpty(generateEffect))
			{
				UnityEngine.Object genEffect = BundleManager.Load(generateEffect, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
				if(genEffect != null)
					skillEffect = (UnityEngine.GameObject)TG.Instantiate(genEffect, this.transform.position, UnityEngine.Quaternion.identity);
				if(skillEffect != null)
				{
					// Each projectile and damageable child takes the owner's side, attack damage
					// and skillRatio, so the effect deals damage as the owner's.
					MonsterProjectile[] effect = skillEffect.GetComponentsInChildren<MonsterProjectile>();
					if(effect.Length > 0){
						for(int i = 0; i < effect.Length; i++){
							effect[i].SetIsAlly (ownerUnit.isAlly);
							effect[i].damage = ownerUnit.AttackDamage;
							effect[i].damageRatio = skillRatio;
							effect[i].ownerTransform = ownerUnit;
						}
					}	
					
					MonsterDamageable[] damageable = skillEffect.GetComponentsInChildren<MonsterDamageable>();
					if(damageable.Length > 0){
						for(int i = 0; i < damageable.Length; i++){
							damageable[i].SetIsAlly (ownerUnit.isAlly);
							damageable[i].damage = ownerUnit.AttackDamage;
							damageable[i].damageRatio = skillRatio;
							damageable[i].spawnerMonster = ownerUnit;
						}
					}
				}
			}
			
			break;
		case PassiveType.SummonMonster:
			// Summons only when the second multi-skill attribute exists and its Value3 is above 0.
			if(ownerUnit.multiSkillAttribute[1] != null && ownerUnit.multiSkillAttribute[1].Value3 > 0)
				ownerUnit.SpawnObjectSkill(false, ownerUnit.multiSkillAttribute[1]);
			break;
		case PassiveType.OnBuffFsmState:
			PlayOnFsmState();
			break;
		}
	}

	void PlayOnFsmState()
	{
		// Stopping by name first keeps a single buff loop running when this is called again.
		reTime = UnityEngine.Time.time + fsmStateRepeatingTime;
		StopCoroutine("PlayOnFsmStateCo");
		StartCoroutine("PlayOnFsmStateCo");
	}

	/// <summary>
	/// Applies the buff, then waits at least one frame until reTime passes. For example, a
	/// repeating time of 5 reapplies the buff about every 5 s, and 0 reapplies it every frame.
	/// </summary>
	System.Collections.IEnumerator PlayOnFsmStateCo()
	{
		OnFsmState();
		
		do
			yield return null;
		while(reTime > UnityEngine.Time.time);
		
		PlayOnFsmState(); //실행되면 주기적인 시간 후 다시 실행됩니다.
	}

	void OnFsmState()
	{
		MonsterFSM.TempSkillAttrtbute skillAttribute = new MonsterFSM.TempSkillAttrtbute();
		skillAttribute.ContinueTime = fsmStateContinueTime;
		skillAttribute.Value1 = fsmStateActiveValue1;
		
		// The target becomes Value2: Owner 0, AllAlly 1, AllyOutOwner 2; AllEnemy also sends 1.
		switch(fsmStateTarget)
		{
		case OnBuffTarget.AllAlly:
			skillAttribute.Value2 = 1; 
			break;
		case OnBuffTarget.AllyOutOwner:
			skillAttribute.Value2 = 2; 
			break;
		case OnBuffTarget.Owner:
			skillAttribute.Value2 = 0; 
			break;
		case OnBuffTarget.AllEnemy :
			{
				skillAttribute.Value2 = 1; 
				break;
			}
		}
		
		skillAttribute.Value3 = fsmStateActiveValue2;
		skillAttribute.Value4 = 0;
		
		ownerUnit.InitFsmStateBuff (fsmState, skillAttribute, skillDistance);
	}
}
