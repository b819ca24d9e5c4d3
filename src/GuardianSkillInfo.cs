using System;
using UnityEngine;

/// <summary>
/// Guardian skill popup next to the guardian info: skill name and level, cooldown, explanation
/// and the guardian's stats, placed at the given local position. Its close button calls back
/// the window that opened it.
/// </summary>
public class GuardianSkillInfo : GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>
{
	private Action fnClose;

	public void SkillSet(int skillLev, int coolTime, string explain, int attack, int hp, int defence, string element, string type, string skillName, float x, float y)
	{
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);

		SetText("SkillName", skillName);
		SetText("SkillLevel", string.Format("Lv.{0}", skillLev));
		SetText("CoolTime", coolTime.ToString());
		SetText("Explain", explain);
		SetText("Attack", attack.ToString());
		SetText("Hp", hp.ToString());
		SetText("Defence", defence.ToString());
		SetText("Element", element);
		SetText("Type", type);
	}

	void SetText(string childName, string text)
	{
		Transform child = transform.Find(childName);
		if (child == null)
			return;
		UILabel label = child.GetComponent<UILabel>();
		if (label != null)
			label.text = text;
		TextMesh textMesh = child.GetComponent<TextMesh>();
		if (textMesh != null)
			textMesh.text = text;
	}

	public void SetfnClose(Action _fnClose)
	{
		fnClose = _fnClose;
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The close button: the opener decides (it toggles its skill view off).
	/// </summary>
	void MessageClose()
	{
		if (fnClose != null)
			fnClose();
		else
			Close();
	}
}
