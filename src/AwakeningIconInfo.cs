/*
 * Holds the data behind one awakening icon, either an awakening value with its index or an exceed
 * step. The show message prefers exceed data when it is present. Otherwise it places
 * GuardianAwakeningInfo at a fixed spot and shows the awakening details. The hide message closes
 * that panel.
 */
using UnityEngine;

public class AwakeningIconInfo : MonoBehaviour
{
	public GlobalData.AwakeningValue awakeningInfo;
	public string awakeName;
    private int awakeindex;
	private GlobalData.ExceedValue exceedInfo;
	
	public void SetInfo(GlobalData.AwakeningValue _value, int _index)
	{
		awakeningInfo = _value;
        awakeindex = _index;

		// An empty name leaves any earlier awakeName in place.
		if (!string.IsNullOrEmpty(_value.AwakeName))
		{
			awakeName = _value.AwakeName;
		}
	}

	/// <summary>
	/// The icon stands for an extra growth (exceed) step instead; a press shows that step.
	/// </summary>
	public void SetExceedInfo(GlobalData.ExceedValue _value)
	{
		exceedInfo = _value;
	}

	void MessageShowAwakeningSkillInfo()
	{
		if (exceedInfo != null)
		{
			if (GuardianAwakeningInfo.instance)
			{
				GuardianAwakeningInfo.instance.ShowExtraGrowthInfo(exceedInfo);
			}
			return;
		}

		if (string.IsNullOrEmpty(awakeName))
		{
			return;
		}

		Vector3 pos = transform.localPosition;

		// Only the icon's z is kept. The x and y are fixed, so the info panel opens at the same
		// spot for every icon.
		pos.x = -322.0f;
		pos.y = -246.0f;

		if(null != GuardianAwakeningInfo.instance)
		{
			GuardianAwakeningInfo.instance.transform.localPosition = pos;	
			
			GuardianAwakeningInfo.instance.ShowAwakeningInfo(awakeningInfo, awakeindex);
		}
	}

	void MessageHideAwakeningSkillInfo()
	{
		if (GuardianAwakeningInfo.instance)
		{
			GuardianAwakeningInfo.instance.HideAwakeningInfo();
		}
	}
}
