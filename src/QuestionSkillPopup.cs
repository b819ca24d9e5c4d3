using UnityEngine;

/// <summary>
/// Explains a "question" skill of the skill list; questionType says which one.
/// </summary>
public class QuestionSkillPopup : GHSingleton<QuestionSkillPopup, QuestionSkillPopupAttribute>
{
	public int questionType;

	public void Init(int _questionType)
	{
		questionType = _questionType;
		gameObject.SetActive(true);
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
