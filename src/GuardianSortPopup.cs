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

	void MessageLevelSort() { Sort(MyGuardianList.SortType.Level); }
	void MessageGradeSort() { Sort(MyGuardianList.SortType.Grade); }
	void MessageAttackSort() { Sort(MyGuardianList.SortType.Attack); }
	void MessageHpSort() { Sort(MyGuardianList.SortType.Hp); }
	void MessageNameSort() { Sort(MyGuardianList.SortType.Name); }
	void MessageDateSort() { Sort(MyGuardianList.SortType.Date); }
	void MessageLikeSort() { Sort(MyGuardianList.SortType.Like); }
	void MessageElementSort() { Sort(MyGuardianList.SortType.Element); }

	/// <summary>
	/// One popup serves every guardian list, so the sort goes to the list that is shown: a list
	/// that passed its SortKeeper takes it through SetFilterType with the filters it keeps; the
	/// others through their own sort handler (MessageLevelSort, ...) or SortList. Then it hides.
	/// </summary>
	private void Sort(MyGuardianList.SortType sortType)
	{
		if (sortKeeper != null)
		{
			if (SellUI.IsActive)
				SellUI.instance.SetFilterType(sortType, sortKeeper.LastElementFilter, sortKeeper.LastGradeFilter);
			else if (ArenaGuardianDeployUI.IsActive)
				ArenaGuardianDeployUI.instance.SetFilterType(sortType, sortKeeper.LastElementFilter, sortKeeper.LastGradeFilter);
			else if (TowerMonsterChange.IsActive)
				TowerMonsterChange.instance.SetFilterType(sortType, sortKeeper.LastElementFilter, sortKeeper.LastGradeFilter);
		}
		else if (MyGuardianList.IsActive)
			MyGuardianList.instance.SendMessage("Message" + sortType + "Sort");
		else if (MyGuardianListMenuAttackMonster.IsActive)
			MyGuardianListMenuAttackMonster.instance.SendMessage("Message" + sortType + "Sort");
		else if (GuildWarDefender.instance && GuildWarDefender.instance.gameObject.activeInHierarchy)
			GuildWarDefender.instance.SortList(sortType);

		gameObject.SetActive(false);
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
