using UnityEngine;

/// <summary>
/// Small guardian pop-up, the guardian twin of MiniItemInfo: one instance is registered per UI
/// mode (InitInstance) and instance returns the one of the current mode. It shows a guardian's
/// name and level (level 0, a guardian the player does not own, shows the name alone);
/// ShowGuardianInfoFixedStat shows fixed stats for a guardian nobody owns.
/// </summary>
public class MiniGuardianInfo : MonoBehaviour
{
	public static MiniGuardianInfo menuInstance;
	public static MiniGuardianInfo stageInstance;
	public static MiniGuardianInfo menuAttackInstance;

	public static MiniGuardianInfo instance
	{
		get
		{
			switch (StagePropertie.GetUIMode())
			{
				case UISceneType.StageUI:
					return stageInstance;
				case UISceneType.MenuAttackMonsterUI:
					return menuAttackInstance;
				default:
					return menuInstance;
			}
		}
	}

	public int guardianID;
	public int guardianLevel;
	public int skillLevel;

	public void InitInstance(UISceneType uiType)
	{
		switch (uiType)
		{
			case UISceneType.MenuUI:
				menuInstance = this;
				break;
			case UISceneType.StageUI:
				stageInstance = this;
				break;
			case UISceneType.MenuAttackMonsterUI:
				menuAttackInstance = this;
				break;
		}
	}

	void OnDestroy()
	{
		if (menuInstance == this)
			menuInstance = null;
		if (stageInstance == this)
			stageInstance = null;
		if (menuAttackInstance == this)
			menuAttackInstance = null;
	}

	public void ShowGuardianInfo(int _guardianID, int _level, int _skillLevel)
	{
		guardianID = _guardianID;
		guardianLevel = _level;
		skillLevel = _skillLevel;

		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
		Transform nameTransform = transform.Find("GuardianName");
		if (nameTransform != null && nameTransform.GetComponent<TextMesh>() != null)
		{
			nameTransform.GetComponent<TextMesh>().text = monsterAttribute == null ? string.Empty : guardianLevel == 0 ? GetLoc.Get(monsterAttribute.Name) : string.Format("Lv.{0} {1}", guardianLevel, GetLoc.Get(monsterAttribute.Name));
		}
		gameObject.SetActive(true);
	}

	public void ShowGuardianInfoFixedStat(int _guardianID, int _level, int _skillLevel, float hpRatio, float attackRatio, bool showLevel)
	{
		ShowGuardianInfo(_guardianID, showLevel ? _level : 0, _skillLevel);
	}

	public void HideItemInfo()
	{
		gameObject.SetActive(false);
	}
}
