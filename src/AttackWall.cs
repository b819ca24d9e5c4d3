/*
 * A destructible wall waits for bundles to load before base initialization. It applies forceDamage
 * when nonzero, otherwise damage, and destroys its own GameObject on entering the destroy state.
 */
using UnityEngine;
using System.Collections;


public class AttackWall : AttackableProp
{
	void Awake() {OnAwake();}
	protected override void OnAwake()
	{
		StartCoroutine(AttackCo());
	}

	IEnumerator AttackCo()
	{
		// 번들 다운로드 대기
		while (!BundleManager.LoadComplete)
			yield return null;

		base.OnAwake();

		kind = Attackable.Kind.AttackableProp;
		tag = TagKind.AttackedableProp;
	}

	public override void OnAttacked(AttackInfo attackInfo, MessageFrom messageFrom = MessageFrom.FromLocal)
	{
		float inputValue = attackInfo.forceDamage != 0 ? attackInfo.forceDamage : attackInfo.damage;
		OnDamge(inputValue, attackInfo.attackPosition);
	}

	protected override void OnDestroyState()
	{
		Destroy(gameObject);
	}
}
