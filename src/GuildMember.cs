using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Member tab of the guild window: one row per member of the user's guild. The first
/// GuildMemberItem under the tab is the row template; its copies are stacked 93 units apart
/// below it, as the other guild lists do.
/// </summary>
public class GuildMember : GHSingleton<GuildMember, GuildMemberAttribute>
{
	private GuildMemberItem template;
	private List<GameObject> rows = new List<GameObject>();

	public void Init()
	{
		gameObject.SetActive(true);

		if (template == null)
		{
			GuildMemberItem[] items = GetComponentsInChildren<GuildMemberItem>(true);
			if (items.Length > 0)
				template = items[0];
		}
		ClearRows();

		if (template == null || GuildManager.instance.MyGuildMember == null)
			return;

		template.gameObject.SetActive(false);
		foreach (GUILD_MEMBER_INFO member in GuildManager.instance.MyGuildMember)
		{
			// Join requesters (class 0) share the list; they are no members.
			if (member.nGuildMemberClass == (int)GUILD_CLASS_KIND.JoinRequester)
				continue;
			GameObject row = (GameObject)TG.Instantiate(template.gameObject);
			row.transform.parent = template.transform.parent;
			row.transform.localScale = template.transform.localScale;
			row.transform.localPosition = template.transform.localPosition + new Vector3(0f, -93f * rows.Count, 0f);
			row.SetActive(true);
			row.GetComponent<GuildMemberItem>().Init(member, true);
			rows.Add(row);
		}
	}

	void ClearRows()
	{
		foreach (GameObject row in rows)
		{
			if (row != null)
				Destroy(row);
		}
		rows.Clear();
	}

	public void CloseUI()
	{
		ClearRows();
		gameObject.SetActive(false);
	}
}
