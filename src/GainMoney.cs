using UnityEngine;

/// <summary>
/// Gold picked up in the current stage, shown on the HUD label of this object.
/// </summary>
public class GainMoney : MonoBehaviour
{
	public static GainMoney instance;

	private int gainMoney;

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

	public void AddMoney(int money)
	{
		gainMoney += money;
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = string.Format("{0:n0}", gainMoney);
	}

	public int GetGainMoney()
	{
		return gainMoney;
	}
}
