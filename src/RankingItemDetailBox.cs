using UnityEngine;

/// <summary>
/// One row of a ranking list. ClearData empties the row: its labels show nothing and it is
/// hidden until it is filled again.
/// </summary>
public class RankingItemDetailBox : MonoBehaviour
{
	public void ClearData()
	{
		foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
		{
			label.text = string.Empty;
		}
		gameObject.SetActive(false);
	}
}
