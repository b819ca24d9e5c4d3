/*
 * Holds a quest box's title, progress, icon and button references; its reward handler is empty.
 */
using UnityEngine;

public class QuestItemBox : MonoBehaviour
{
#region Fields
	public TextMesh title;
	public TextMesh progressDescription;
	public UISprite questIcon;
	public UISprite getRewardButton;
#endregion
	
	void MessageGetRewardQuest()
	{
	}
}
