/*
 * Runs one monster's passive gauge: matching combat events reported through StackGauge fill a
 * stock value, and a full gauge fires a behavior chosen by the trigger type. SettingPassive binds
 * the owner first, then a coroutine waits for a mode-specific battle state before spawning the
 * fill mesh on the owner. On first reaching the maximum the gauge spawns an optional following
 * effect and applies the trigger (auto skill, stat boosts or unlocking the active skill). It can
 * also start a timer that empties it again. SetStock(0) is the reset path and undoes any stat
 * boosts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GaugeSkillManager : MonoBehaviour
{
	public enum GaugeType
	{
		None,
		Gauge,
		Stock
	}

	public enum GaugeSaveType
	{
		None,
		Attacked,
		UseActiveSkill,
		NormalAttack,
		SpecialAttack,
		ActiveSkillAttack,
		CriticalAttack,
		DamagedToFire,
		DamagedToWater,
		DamagedToNature,
		DamagedToLight,
		DamagedToDarkness
	}

	public enum GaugeTriggerType
	{
		None,
		IncreaseActive,
		AutoActive,
		OnlyGaugeActive,
		IncreaseStatus
	}

	public enum IncreaseAbility
	{
		None,
		AttackPoint,
		DefencePoint,
		CriticalPoint
	}

	[Serializable]
	public class IncreaseAbilityInfo
	{
		public GaugeSkillManager.IncreaseAbility increaseStatusType;

		public float increaseStatusValue;
	}

	/// <summary>
	/// Bound in SettingPassive; StackGauge, gauge creation and skill triggers all dereference it,
	/// so SettingPassive must run first.
	/// </summary>
	private MonsterFSM ownerUnit;

	public GaugeSkillManager.GaugeType gaugeType;

	public GaugeSkillManager.GaugeSaveType gaugeSaveType;

	public GaugeSkillManager.GaugeTriggerType gaugeTriggerType;

	public string generateEffect;

	public List<GaugeSkillManager.IncreaseAbilityInfo> increaseStatusList = new List<GaugeSkillManager.IncreaseAbilityInfo>();

	public string gaugeMeshName;

	public Vector3 gaugeMeshPosition;

	/// <summary>
	/// Amount added to the owner's skill ratio on every successful stack when the trigger is
	/// IncreaseActive.
	/// </summary>
	public float value1;

	/// <summary>
	/// Fill target; when it is 0, DrawGaugeUI keeps the previous fill ratio instead of dividing.
	/// </summary>
	public float maxGaugeStock;

	/// <summary>
	/// Seconds a full gauge stays full before WaitContinueTime empties it; 0 or less keeps it full
	/// until SetStock(0) is called elsewhere.
	/// </summary>
	public float continueTime;

	private float increaseStockPoint = 1f;

	/// <summary>
	/// Makes the on-full handling in StackGauge run once per fill; only SetStock(0) clears it.
	/// </summary>
	private bool isMaxGauge;

	private float gaugeStock;

	private GameObject skillEffect;

	private GameObject gaugeObject;

	private UIFilledSprite gaugeMesh;

	private bool IsAbleActiveSkill;

	private float fiilAmountRef;

	/// <summary>
	/// Set when an AutoActive trigger actually fires the skill, so SetStockAutoActive empties the
	/// gauge only after such a use.
	/// </summary>
	private bool isPlayAutoSkill;

	/// <summary>
	/// IncreaseActive, AutoActive and IncreaseStatus always allow the active skill; OnlyGaugeActive
	/// allows it only after a full gauge sets the flag; None returns false.
	/// </summary>
	public bool GetIsAbleActiveSkill()
	{
		bool result = false;
		switch (this.gaugeTriggerType)
		{
		case GaugeSkillManager.GaugeTriggerType.IncreaseActive:
		case GaugeSkillManager.GaugeTriggerType.AutoActive:
		case GaugeSkillManager.GaugeTriggerType.IncreaseStatus:
			result = true;
			break;
		case GaugeSkillManager.GaugeTriggerType.OnlyGaugeActive:
			result = this.IsAbleActiveSkill;
			break;
		}
		return result;
	}

	public void SetIsAbleActiveSkill(bool _isboolen)
	{
		this.IsAbleActiveSkill = _isboolen;
	}

	public void DestroySkillEffect()
	{
		if (this.skillEffect != null)
		{
			UnityEngine.Object.Destroy(this.skillEffect);
		}
	}

	/// <summary>
	/// Resets the per-fill state for a new owner; IncreaseActive unlocks the active skill
	/// immediately because its gauge only adds ratio bonuses.
	/// </summary>
	public void SettingPassive(MonsterFSM _owner)
	{
		this.ownerUnit = _owner;
		this.isMaxGauge = false;
		this.increaseStockPoint = 1f;
		if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.IncreaseActive)
		{
			this.SetIsAbleActiveSkill(true);
		}
		base.StartCoroutine(this.WaitSettingGameMode());
	}

	private IEnumerator WaitSettingGameMode()
	{
		// In Menu mode the coroutine ends early, so no gauge mesh is ever created there.
		switch (StagePropertie.GameMode)
		{
		case GHGlobal.GameMode.Stage:
		case GHGlobal.GameMode.InfiniteWar:
		case GHGlobal.GameMode.WindowDungeon:
		case GHGlobal.GameMode.StageRaid:
		case GHGlobal.GameMode.UnderPrison:
			while (!GHStage.instance.GetisSetEndMonsterRatio())
			{
				yield return null;
			}
			break;
		case GHGlobal.GameMode.MonsterArena:
			while (!GHStage.IsFight)
			{
				yield return null;
			}
			break;
		case GHGlobal.GameMode.BossRaid:
			while (!this.ownerUnit.GetIsAbleBuff())
			{
				yield return null;
			}
			break;
		case GHGlobal.GameMode.Menu:
			yield break;
		default:
			yield return new WaitForSeconds(0.5f);
			break;
		}
		this.CreateGaugeObject();
	}

	/// <summary>
	/// Parents the mesh to the owner and registers it with AddDestroyChild so it goes away with the
	/// owner; an empty mesh name means the gauge runs without any display.
	/// </summary>
	private void CreateGaugeObject()
	{
		if (string.IsNullOrEmpty(this.gaugeMeshName))
		{
			return;
		}
		string meshName = string.Empty;
		meshName = this.gaugeMeshName;
		this.gaugeObject = (GameObject)BundleManager.InstantiateObject(meshName);
		Vector3 gaugeOffset = this.gaugeMeshPosition;
		this.gaugeObject.transform.position = this.ownerUnit.GetEffectPos() + gaugeOffset;
		this.gaugeObject.transform.parent = this.ownerUnit.transform;
		this.gaugeMesh = this.gaugeObject.GetComponentInChildren<UIFilledSprite>();
		this.ownerUnit.AddDestroyChild(this.gaugeObject);
		this.DrawGaugeUI();
	}

	private void DrawGaugeUI()
	{
		if (this.maxGaugeStock != 0f)
		{
			// Example: a stock of 3 with a maximum of 5 gives a fill of 0.6.
			this.fiilAmountRef = this.gaugeStock / this.maxGaugeStock;
		}
		if (this.gaugeMesh != null)
		{
			this.gaugeMesh.fillAmount = this.fiilAmountRef;
		}
	}

	public void StackGauge(GaugeSkillManager.GaugeSaveType _saveType, int _enchantPoint)
	{
		if (this.gaugeSaveType != _saveType)
		{
			return;
		}
		// At exactly full, AutoActive and OnlyGaugeActive retry their trigger on every matching
		// event, so the skill can fire again without refilling.
		if (this.gaugeStock == this.maxGaugeStock)
		{
			if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.AutoActive || this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.OnlyGaugeActive)
			{
				this.GenerateSkill(this.gaugeTriggerType);
			}
			return;
		}
		if (this.gaugeStock < this.maxGaugeStock)
		{
			this.gaugeStock += this.increaseStockPoint;
			// OnlyGaugeActive adds 0.05 per skill level above 1, e.g. level 3 gives 1 + 0.1 = 1.1
			// per stack; with a maximum of 5 the fifth stack reaches 5.5. Past the maximum without
			// equaling it, neither branch above runs, so later calls only redraw.
			if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.OnlyGaugeActive && (int)this.ownerUnit.guardianSkillLevel > 1)
			{
				float skillLevelBonus = (float)((int)(this.ownerUnit.guardianSkillLevel - 1)) * 0.05f;
				this.gaugeStock += skillLevelBonus;
			}
			if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.IncreaseActive)
			{
				this.ownerUnit.PlusSkillRatio2(this.value1);
			}
		}
		this.DrawGaugeUI();
		// Runs only on the first stack that reaches or passes the maximum; isMaxGauge blocks
		// repeats until a reset.
		if (!this.isMaxGauge && this.gaugeStock >= this.maxGaugeStock)
		{
			this.SetMaxGauge();
			if (!string.IsNullOrEmpty(this.generateEffect))
			{
				GameObject gameObject = BundleManager.Load(this.generateEffect, typeof(GameObject)) as GameObject;
				if (gameObject != null)
				{
					this.skillEffect = (GameObject)TG.Instantiate(gameObject, base.transform.position, Quaternion.identity);
					if (this.skillEffect)
					{
						// MoveToTarget keeps the spawned effect on this object as the unit moves.
						MoveToTarget moveToTarget = this.skillEffect.AddComponent<MoveToTarget>();
						moveToTarget.target = base.transform;
					}
				}
			}
			if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.AutoActive || this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.IncreaseStatus || this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.OnlyGaugeActive)
			{
				this.GenerateSkill(this.gaugeTriggerType);
			}
		}
	}

	private void SetMaxGauge()
	{
		this.isMaxGauge = true;
		if (this.continueTime > 0f)
		{
			base.StartCoroutine(this.WaitContinueTime());
		}
	}

	private IEnumerator WaitContinueTime()
	{
		// Uses scaled Time.time, so pausing the time scale also holds the reset back.
		float _TempWaitTime = this.continueTime + Time.time;
		while (_TempWaitTime > Time.time)
		{
			yield return null;
		}
		// Skips the reset if the gauge was already emptied during the wait.
		if (this.isMaxGauge)
		{
			this.SetStock(0f);
		}
		yield break;
	}

	public void GenerateSkill(GaugeSkillManager.GaugeTriggerType _triType)
	{
		switch (_triType)
		{
		case GaugeSkillManager.GaugeTriggerType.AutoActive:
			if (this.ownerUnit.GetIsAbleUseActiveSkill())
			{
				this.isPlayAutoSkill = true;
				this.ownerUnit.UseMatchActive();
			}
			break;
		case GaugeSkillManager.GaugeTriggerType.IncreaseStatus:
		{
			// Each entry adds its value to the matching owner stat; SetStock(0) later subtracts
			// the same values, so the list must not change while the gauge is full.
			for (int i = 0; i < this.increaseStatusList.Count; i++)
			{
				GaugeSkillManager.IncreaseAbility increaseStatusType = this.increaseStatusList[i].increaseStatusType;
				if (increaseStatusType != GaugeSkillManager.IncreaseAbility.AttackPoint)
				{
					if (increaseStatusType != GaugeSkillManager.IncreaseAbility.DefencePoint)
					{
						if (increaseStatusType == GaugeSkillManager.IncreaseAbility.CriticalPoint)
						{
							this.ownerUnit.SetcriticalPerMyAtk(this.increaseStatusList[i].increaseStatusValue);
						}
					}
					else
					{
						this.ownerUnit.PlusDefenceRatio2(this.increaseStatusList[i].increaseStatusValue);
					}
				}
				else
				{
					this.ownerUnit.PlusAttackPowerRatio2(this.increaseStatusList[i].increaseStatusValue);
				}
			}
			break;
		}
		case GaugeSkillManager.GaugeTriggerType.OnlyGaugeActive:
			this.SetIsAbleActiveSkill(true);
			break;
		}
	}

	/// <summary>
	/// Called after the owner's active skill is used; only empties the gauge if this component
	/// triggered that use.
	/// </summary>
	public void SetStockAutoActive()
	{
		if (this.isPlayAutoSkill)
		{
			this.SetStock(0f);
			this.isPlayAutoSkill = false;
		}
	}

	public void SetStock(float _value)
	{
		this.gaugeStock = _value;
		// A nonzero value only stores the stock, without redrawing or clearing isMaxGauge; only 0
		// performs the full reset.
		if (_value != 0f)
		{
			return;
		}
		this.isMaxGauge = false;
		if (this.gaugeMesh != null)
		{
			this.gaugeMesh.fillAmount = 0f;
		}
		UnityEngine.Object.Destroy(this.skillEffect);
		if (this.gaugeTriggerType == GaugeSkillManager.GaugeTriggerType.IncreaseStatus)
		{
			// Reverses GenerateSkill's IncreaseStatus boosts by applying the negated values in the
			// same stat mapping.
			for (int i = 0; i < this.increaseStatusList.Count; i++)
			{
				GaugeSkillManager.IncreaseAbility increaseStatusType = this.increaseStatusList[i].increaseStatusType;
				if (increaseStatusType != GaugeSkillManager.IncreaseAbility.AttackPoint)
				{
					if (increaseStatusType != GaugeSkillManager.IncreaseAbility.DefencePoint)
					{
						if (increaseStatusType == GaugeSkillManager.IncreaseAbility.CriticalPoint)
						{
							this.ownerUnit.SetcriticalPerMyAtk(-this.increaseStatusList[i].increaseStatusValue);
						}
					}
					else
					{
						this.ownerUnit.PlusDefenceRatio2(-this.increaseStatusList[i].increaseStatusValue);
					}
				}
				else
				{
					this.ownerUnit.PlusAttackPowerRatio2(-this.increaseStatusList[i].increaseStatusValue);
				}
			}
		}
	}
}
