using UnityEngine;

/// <summary>
/// Gem drop tagged like a coin so it is collected on the coin path.
/// </summary>
public class DropGem : DropItem
{
	public int gemAmount = 0;
	
	// 아이템이 자동 소멸되기 까지의 시간
	public float disappearTime = 20f;
	
	public override void OnAwake()
	{
		base.OnAwake();
		tag = "DropCoin";
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		tag = "DropCoin";
		
		// 아이템에 붙어 있는 타이머
		Destroy(this.transform.root.gameObject, disappearTime);
	}
}
