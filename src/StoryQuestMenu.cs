/*
 * Shows the story quest group menu, with one tab per QUEST_STORY_GROUP value holding a book
 * background, a progress label, a lock condition and a new icon. OpenUI opens the screen and
 * caches the tab children once. It then refreshes progress, lock state and alarms from
 * StoryQuestManager.DataList, reading DataList[i] for tab i. MessageTapClick opens a group's book
 * only when the quest before that group's first quest is cleared or absent. It first asks the
 * server for any reward previews not yet cached, and hides the tabs once the book is opened.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스토리 퀘스트 그룹 메뉴
/// </summary>
public class StoryQuestMenu : BasicMainUI<StoryQuestMenu, StoryQuestMenuAttribute>
{
	private GameObject Tpas;
	private GameObject[] NewIcon;
	private UISprite[] GroupBookBG;
	private UILabel[] GroupProgressText;
	private GameObject[] Condition;
	private UILabel[] ConditionLabel;
	private bool isFindComponentAndCasing;

	private void FindComponentAndCasing()
	{
		if (isFindComponentAndCasing == false)
		{
			// Array sizes come from the enum's value count, and the child paths use the loop
			// index, so Taps/Group0 up to Group(count-1) must each exist with all five children,
			// or Find returns null and the lookup throws.
			int groupCount = System.Enum.GetValues(typeof(QUEST_STORY_GROUP)).Length;

			NewIcon = new GameObject[groupCount];
			GroupBookBG = new UISprite[groupCount];
			GroupProgressText = new UILabel[groupCount];
			Condition = new GameObject[groupCount];
			ConditionLabel = new UILabel[groupCount];

			Tpas = transform.Find("Taps").gameObject;

			for (int i = 0; i < GroupProgressText.Length; i++)
			{
				NewIcon[i] = transform.Find(string.Format("Taps/Group{0}/iconNew", i)).gameObject;
				GroupBookBG[i] = transform.Find(string.Format("Taps/Group{0}/BG", i)).GetComponent<UISprite>();
				GroupProgressText[i] = transform.Find(string.Format("Taps/Group{0}/Info/ProgressTip", i)).GetComponent<UILabel>();
				Condition[i] = transform.Find(string.Format("Taps/Group{0}/Condition", i)).gameObject;
				ConditionLabel[i] = transform.Find(string.Format("Taps/Group{0}/Condition/Label", i)).GetComponent<UILabel>();
			}

			// Set only after every lookup succeeds, so later OpenUI calls reuse the cached
			// references instead of searching again.
			isFindComponentAndCasing = true;
		}
	}

	public void OpenUI()
	{
		UIOpen(OPTION.UICloser, MenuBtnTopUI.instance.MessageHome);

		// Must run before the Refresh calls below, which index into the arrays it fills.
		FindComponentAndCasing();

		Tpas.SetActive(true);

		RefreshProgressLabel();
		RefreshBookBG();
		RefreshNewAlram();

		StoryQuestManager.instance.CurrentQuestClearCheck();
	}

	/// <summary>
	/// 그룹별 진행도 표시
	/// </summary>
	private void RefreshProgressLabel()
	{
		for (int i = 0; i < GroupProgressText.Length; i++)
		{
			int totalCount, clearCount;
			// The localized format takes clearCount as its first argument and totalCount as its
			// second.
			StoryQuestManager.instance.GroupQeustTotalAndClearCount((QUEST_STORY_GROUP)i, out totalCount, out clearCount);
			GroupProgressText[i].text = string.Format(GetLoc.Get("_STORY_QUEST_PROGRESS"), clearCount, totalCount);
		}
	}

	/// <summary>
	/// 이전 그룹을 클리어하지 않았으면 책을 잠금 상태로 표시
	/// </summary>
	private void RefreshBookBG()
	{
		for (int i = 0; i < GroupBookBG.Length; i++)
		{
			// A group's lock depends on the quest that comes before its first quest; a null result
			// means there is no predecessor, so that group is shown unlocked.
			StoryQuestManager.DetailQuestInfo groupFirstQuestPrevQuest = StoryQuestManager.instance.DataList[i][0].GetPrevQuestData();

			if (groupFirstQuestPrevQuest == null || groupFirstQuestPrevQuest.IsQuestClear())
			{
				GroupBookBG[i].UseGray(false);
				GroupBookBG[i].color = Color.white;
				// Unlocked books grow to 1.05 when pressed, while locked ones use Vector3.one so a
				// press gives no visual feedback.
				GroupBookBG[i].GetComponent<UIButtonScale>().pressed = new Vector3(1.05f, 1.05f, 1.05f);
				Condition[i].SetActive(false);
			}
			else
			{
				GroupBookBG[i].UseGray(true);
				GroupBookBG[i].color = new Color(0.5f, 0.5f, 0.5f);
				GroupBookBG[i].GetComponent<UIButtonScale>().pressed = Vector3.one;
				Condition[i].SetActive(true);

				// 1-based position of the prerequisite within its own group's list; for example,
				// if it is the fifth entry, FindIndex returns 4 and the label shows 5.
				int questNumber = StoryQuestManager.instance.DataList[groupFirstQuestPrevQuest.Info.GroupType].FindIndex(p => p.Info.ID == groupFirstQuestPrevQuest.Info.ID) + 1;

				ConditionLabel[i].text = string.Format(GetLoc.Get("_STORY_QUEST_CONDITION"), StringConverter.ConvertStoryQuestGroup(groupFirstQuestPrevQuest.Info.GroupType), questNumber);
			}
		}
	}

	/// <summary>
	/// 그룹에 새 알림이 있는 퀘스트가 있으면 new 아이콘 표시
	/// </summary>
	public void RefreshNewAlram()
	{
		for (int i = 0; i < NewIcon.Length; i++)
		{
			// Reset first so the icon shows only when at least one quest in the group has an
			// alarm; the inner loop stops at the first match.
			NewIcon[i].SetActive(false);

			List<StoryQuestManager.DetailQuestInfo> questList = StoryQuestManager.instance.DataList[i];

			for (int j = 0; j < questList.Count; j++)
			{
				if (NewAlarmManager.instance.StoryQuest.IsAlarmExist(questList[j].Info.ID))
				{
					NewIcon[i].SetActive(true);
					break;
				}
			}
		}
	}

	private void MessageTapClick(int _number)
	{
		// A tab number past the loaded group lists is logged and ignored.
		if (StoryQuestManager.instance.DataList.Count <= _number)
		{
			Debug.Log("StoryQuestManager.instance.DataList.Count " + StoryQuestManager.instance.DataList.Count + " : " + _number);
			return;
		}

		List<StoryQuestManager.DetailQuestInfo> questList = StoryQuestManager.instance.DataList[_number];

		StoryQuestManager.DetailQuestInfo prevQuest = questList[0].GetPrevQuestData();

		// 이전 그룹을 클리어하지 않았으면 열지 않음
		if (prevQuest != null && prevQuest.IsQuestClear() == false)
			return;

		// 보상 정보가 없는 것들만 요청
		List<int> rewardIDs = new List<int>();

		for (int i = 0; i < questList.Count; i++)
		{
			// Collects the reward IDs that have no cached list, skipping duplicates so that each
			// ID is requested once.
			if (GroupItemDataManager.instance.GetRewardList(questList[i].Info.RewardID) == null && rewardIDs.Contains(questList[i].Info.RewardID) == false)
				rewardIDs.Add(questList[i].Info.RewardID);
		}

		if (rewardIDs.Count > 0)
		{
			// In this branch the book opens and the tabs hide only inside the callback, after the
			// reward data has been returned.
			GroupItemDataManager.instance.SendGetGroupItemInfo(rewardIDs, 1, (Dictionary<int, List<REWARD_PREVIEW_OBJECT>> _data) =>
			{
				MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.StoryQuestBook);
				MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get(string.Format("_Group{0}Name", _number)));
				StoryQuestBook.instance.OpenUI((QUEST_STORY_GROUP)_number);
				Tpas.SetActive(false);
			});
		}
		else
		{
			MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.StoryQuestBook);
			MenuBtnTopUI.instance.SetMenuTitleText(GetLoc.Get(string.Format("_Group{0}Name", _number)));
			StoryQuestBook.instance.OpenUI((QUEST_STORY_GROUP)_number);
			Tpas.SetActive(false);
		}
	}

	/// <summary>
	/// Nothing is reset on close; the method always reports success.
	/// </summary>
	protected override bool Clear()
	{
		return true;
	}
}
