using UnityEngine;

/// <summary>
/// One row of a guild member list: the member's nickname and guild points on the row's labels
/// ("Nickname", "Point"). isDraggable tells whether the row sits in a scrolling list.
/// </summary>
public class GuildMemberItem : MonoBehaviour
{
	public GUILD_MEMBER_INFO memberInfo;
	public bool isDraggable;

	public void Init(GUILD_MEMBER_INFO _memberInfo, bool isDraggable)
	{
		memberInfo = _memberInfo;

		SetLabel("Nickname", memberInfo.strNickname);
		SetLabel("Point", memberInfo.nPoint.ToString());

		this.isDraggable = isDraggable;
	}

	void SetLabel(string childName, string text)
	{
		Transform child = transform.Find(childName);
		if (child == null)
			return;
		TextMesh textMesh = child.GetComponent<TextMesh>();
		if (textMesh != null)
			textMesh.text = text;
		UILabel label = child.GetComponent<UILabel>();
		if (label != null)
			label.text = text;
	}
}
