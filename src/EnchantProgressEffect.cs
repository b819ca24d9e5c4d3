using UnityEngine;
using System.Collections;
using Client;

/// <summary>
/// Progress effect shown over the menu while an enchant (or a gem option change) resolves. It
/// plays for effectTime seconds and then hands the result back to MenuMainCastle, which opens
/// the result window.
/// </summary>
public class EnchantProgressEffect : MonoBehaviour
{
	public static EnchantProgressEffect instance;

	public float effectTime = 1f;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Item enchant, paid with crystals or with enchant stones.
	/// </summary>
	public void Init(bool useCrystal)
	{
		gameObject.SetActive(true);
		StartCoroutine(PlayCo(() => MenuMainCastle.instance.EndEnchantAnimation()));
	}

	/// <summary>
	/// Gem option change.
	/// </summary>
	public void Init(GemInventorySlotData gemInventorySlotData)
	{
		gameObject.SetActive(true);
		StartCoroutine(PlayCo(() => MenuMainCastle.instance.EndChangeGemOptionAnimation(gemInventorySlotData)));
	}

	IEnumerator PlayCo(System.Action onEnd)
	{
		yield return new WaitForSeconds(effectTime);
		gameObject.SetActive(false);
		onEnd();
	}
}
