using UnityEngine;

/// <summary>
/// Sort and filter popup of the guardian lists. A list that keeps its own choices passes its
/// SortKeeper; the order (ScendingType) is kept there as well, NotInit meaning "not read yet".
/// </summary>
public class GuardianSortPopup : GHSingleton<GuardianSortPopup, GuardianSortPopupAttribute>
{
	public enum ScendingType
	{
		NotInit = -1,
		Ascending = 0,
		Descending = 1,
	}

	private SortKeeper sortKeeper;

	public void Init(SortKeeper _sortKeeper = null)
	{
		sortKeeper = _sortKeeper;
		gameObject.SetActive(true);
	}

	private void MessageClose()
	{
		gameObject.SetActive(false);
	}

	// Back키 처리용
	public void SendClose()
	{
		MessageClose();
	}
}
