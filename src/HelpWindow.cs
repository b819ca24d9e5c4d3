using UnityEngine;

/// <summary>
/// Help popup for a keyword of the help word table: shows the word's text on the window's
/// label.
/// </summary>
public class HelpWindow : MonoBehaviour
{
	public static HelpWindow instance;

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

	public void Init(string keyword)
	{
		GlobalData.HelpWord helpWord;
		if (!GlobalData.instance.helpWordMap.TryGetValue(keyword, out helpWord))
			return;

		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = GetLoc.Get(helpWord.value);
		gameObject.SetActive(true);
	}

	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
