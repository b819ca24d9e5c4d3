/*
 * Serves as the base for breakable props, which register in a shared list, can replace an earlier
 * prop of the same owner, and load an HP bar from an asset bundle. Every OnDamge overload funnels
 * into the five-argument version. That version filters hits by game mode, side and repeated attack
 * ID, then applies the CanDamage and GetRealDamage hooks before SetHP. A surviving prop recoils
 * and plays feedback, while a broken one loses its bar and runs OnDestroyState, which drops
 * rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 과의 동기화를 위해 공격가능한 프랍의 gameObject.tag를 "Prop"으로 변경
/// 상속 받고 있는 자식들의 Start() 에서 base.Start() or OnStart() 를 인지시켜주지 않으면
/// 프랍이 시스템 상으로 불완전하게 등록될 수 있음(tag 설정 미작동으로 count에 잡히지 않는 등의 문제)
/// </summary>
public class AttackableProp : EnemyAttackable
{
	/// <summary>
	/// Every started prop is added here in OnStart and removed in OnDestroy.
	/// </summary>
	public static List<AttackableProp> attackableProps = new List<AttackableProp>();

	/// <summary>
	/// Filled only for props with uniquePerOwner set and a non-null owner.
	/// </summary>
	public static Dictionary<Transform, AttackableProp> uniquePropPerOwner = new Dictionary<Transform, AttackableProp>();

	public Transform owner;

	// owner이 설정되어 있고 이 값이 true인 경우, 같은 owner와 같은 타입의 프랍이 여러개 생성되려고 할 때,
	// 이전 프랍을 remove한다.
	public bool uniquePerOwner = false;

	protected override void OnAwake ()
	{
		base.OnAwake ();
		tag = "Prop";
		kind = Attackable.Kind.Prop;
		// This runs from Awake, so InitHPBar sees the HP set in the inspector, before OnStart
		// copies it into maxHP.
		StartCoroutine(InitHPBar());
	}

	public override int GetHP ()
	{
		return (int)HP;
	}

	protected virtual bool CanDamage()
	{
		// Zero HP means the prop is already broken, so it takes no further damage.
		if (HP <= 0f) {
			return false;
		}
		return true;
	}

	public override bool SetHP (float damage)
	{
		// Returns false once HP reaches zero or below; otherwise the bar fills to HP / maxHP, e.g.
		// maxHP 100 minus 25 damage gives 0.75.
		HP -= damage;
		if (HP <= 0) {
			return false;
		}
		if (hpBarmeshTr) {
			hpBarmeshTr.fillAmount = HP / maxHP;
		}
		return true;
	}

	protected virtual float GetRealDamage(float damage)
	{
		return damage;
	}

	public virtual bool OnDamge(float damage, Vector3 attackedPosition)
	{
		return OnDamge(damage, attackedPosition, 1.0f, null, null);
	}
	public virtual bool OnDamge(float damage, Vector3 attackedPosition, Player fromPlayer, GlobalData.PlayerSkillAttribute skill)
	{
		return OnDamge(damage, attackedPosition, 1.0f, fromPlayer, skill);
	}

	public virtual bool OnDamge(float damage, Vector3 attackedPosition, float realDamageRatio)
	{
		return OnDamge(damage, attackedPosition, realDamageRatio, null, null);
	}

	public virtual bool OnDamge(float damage, Vector3 attackedPosition, float realDamageRatio, Player fromPlayer, GlobalData.PlayerSkillAttribute skill)
	{
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu) {
			return false;
		}

		if (fromPlayer) {
			if (isAlly == fromPlayer.isAlly) {
				return false;
			}

			// A second hit with the same attack ID is ignored unless the attacker has
			// repeatedAttack; hits that come without a player reset the ID to 0.
			if (lastAttackedID != 0) {
				if (!fromPlayer.repeatedAttack && lastAttackedID == fromPlayer.CurrentAttackID) {
					return false;
				}
			}
			lastAttackedID = fromPlayer.CurrentAttackID;

			// 스킬 사용에 따른 피격시 공중 이펙트 추가
			PlayerCollidCheck(fromPlayer, skill);
		}else{
			lastAttackedID = 0;
		}

		// Checked after the ID bookkeeping, so a broken prop still records the attacker's ID.
		if (!CanDamage()) {
			return false;
		}

		// realDamageRatio은 줄왔지만 실제 사용처가 없는 패러미터. 컴파일 에러 회피.
		if (SetHP (GetRealDamage(skill == null ? damage : damage * skill.DamageRatio))) {
			StartCoroutine(AttackedMove(attackedPosition));
			GHGlobal.PlaySound(attackedAudio, attackedVolume, attackedPitch, 1, 110);
			if (objectAttackedEffect) {
				TG.Instantiate(objectAttackedEffect, attackedPosition, transform.rotation);
			}
		} else {
			if(hpBarmeshTr){
				Destroy(hpBarmeshTr.gameObject);
				if (destroyEffect) {
					TG.Instantiate(destroyEffect, transform.position, transform.rotation);
				}
			}
			if(hpBarmeshTrBG){
				Destroy(hpBarmeshTrBG.gameObject);
			}
			OnDestroyState();
		}
		// True covers the killing blow as well; false means only that the hit was rejected.
		return true;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (attackableProps != null && attackableProps.Contains(this)) {
			attackableProps.Remove(this);
		}
		// The entry is removed only while it still points here, because a prop replaced in OnStart
		// is destroyed after its successor has taken the owner slot.
		if (uniquePropPerOwner != null && owner != null && uniquePropPerOwner.ContainsKey(owner) && uniquePropPerOwner[owner] == this) {
			uniquePropPerOwner.Remove(owner);
		}
	}


	protected override void OnStart()
	{
		base.OnStart();
		attackableProps.Add(this);
		if (uniquePerOwner && owner != null) {
			if (uniquePropPerOwner.ContainsKey(owner)) {
				Destroy(uniquePropPerOwner[owner].gameObject);
			}
			uniquePropPerOwner[owner] = this;
		}

		// The starting HP becomes the full-bar value.
		maxHP = HP;

		if (objectAttackedEffect == null) {
			StartCoroutine(InitBundleObject());
		}
		rewardItemPosition = transform.position;
		SetRewardItem();
	}

	IEnumerator InitBundleObject()
	{
		// Waits a frame at a time until option is set, then loads the hit effect it names.
		while (option == null) {
			yield return null;
		}
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle (option.objectAttackedEffectName));
		objectAttackedEffect = BundleManager.Load (option.objectAttackedEffectName, typeof(GameObject)) as GameObject;
	}

	public override float GetRadius ()
	{
		// Without a forced radius the collider's half height is used, e.g. a collider 2 units tall
		// gives 1; a prop with no collider gives 0.5.
		if (forceRadius > 0f) {
			return forceRadius;
		}

		float y = 0.5f;
		if (GetComponent<Collider>() != null) {
			y = GetComponent<Collider>().bounds.extents.y;
		}
		return y;
	}

	public override Vector3 GetEffectPos ()
	{
		return hpBarPosition;
	}

	public const string hpBarName = "HPbarMeshP";

	protected virtual IEnumerator InitHPBar()
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(hpBarName));

		GameObject hpBar = (GameObject)BundleManager.InstantiateObject(hpBarName);
		hpBar.name = hpBarName;
		hpBar.transform.parent = transform;
		hpBar.transform.localPosition = hpBarPosition;
		hpBarmeshTr = hpBar.transform.FindChild("HpBar").GetComponent<UIFilledSprite>();
		hpBarmeshTrBG = hpBar.transform.FindChild("HpBarBG").GetComponent<UISprite>();

		// Props that start below 2 HP keep no visible bar.
		if (hpBarmeshTr && HP < 2f) {
			Destroy(hpBarmeshTr.gameObject);
			Destroy(hpBarmeshTrBG.gameObject);
		}
	}

	public float attackedVolume = 1f;
	public float attackedPitch = 1f;

	public AudioClip attackedAudio;
	public GameObject objectAttackedEffect;
	public GameObject destroyEffect;
	public float HP = 100f;
	protected float maxHP = 100f;

	// bar on head
	public Vector3 hpBarPosition = new Vector3(0f, 1.5f, 0f);
	public UIFilledSprite hpBarmeshTr;
	public UISprite hpBarmeshTrBG;

	// set true if destroy myself
	public bool destroyGameObjectOnDestroy = false;

	public float attackedMoveDistance = 0.1f;
	private int lastAttackedID = 0;

	// 지정된 기준보다 넓은 범위. 공격시에 활용
	protected float forceRadius = 0f;

	// destroy reward item
	public GameObject destroyReward;
	public DestroyReward[] destroyRewardMulti; // reward Multi
	public float dropRandomRange = 2.5f;

	protected Vector3 rewardItemPosition;

	protected virtual void SetRewardItem()
	{
		if (destroyReward == null && GHStage.instance != null) {
			destroyReward = GHStage.instance.breakRewardItemSmall;
		}
	}

	protected IEnumerator AttackedMove(Vector3 attackedPosition)
	{
		// Pushes the prop horizontally away from the hit point for 0.1 s and then back, e.g. a hit
		// from the west moves it attackedMoveDistance east.
		Vector3 attackedDirection = transform.position - attackedPosition;
		attackedDirection.y = 0f;
		attackedDirection.Normalize();
		transform.position = transform.position + (attackedDirection * attackedMoveDistance);
		yield return new WaitForSeconds (0.1f);
		transform.position = transform.position - (attackedDirection * attackedMoveDistance);
	}

	// 기본 상태 모두 정리가 되고 destroy 된 후의 보상(아이템) 또는 이펙트 처리등을 진행
	protected virtual void OnDestroyState()
	{
		if (GetComponent<Collider> ()) {
			GetComponent<Collider> ().enabled = false;		
		}
		if(destroyReward)
		{
			TG.Instantiate(destroyReward, rewardItemPosition, Quaternion.identity);
		}
		// Each entry rolls on its own, so ratio 0.3 drops about 30% of the time, offset by 0 to
		// dropRandomRange along positive x and z.
		foreach (DestroyReward dr in destroyRewardMulti) {
			if(Random.value <= dr.ratio){
				Vector3 newPosition = rewardItemPosition;
				newPosition.x = newPosition.x + Random.value * dropRandomRange;
				newPosition.z = newPosition.z + Random.value * dropRandomRange;
				TG.Instantiate(dr.item, newPosition, Quaternion.identity);
			}
		}
		GHGlobal.PlaySound(attackedAudio, attackedVolume, attackedPitch, 1, 110);
		// Without this flag the broken prop stays in the scene.
		if (destroyGameObjectOnDestroy) {
			Destroy(gameObject);
		}	
	}
}
