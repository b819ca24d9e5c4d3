/*
 * On start, shows the user's crystal count with thousands separators, such as 12345 as 12,345 in a
 * comma culture, and gives the icon the alpha-test shader.
 */
using UnityEngine;

public class RetryOneMoreBox : ConfirmUI 
{
	void Start()
	{
		UILabel item_CrystalLabel = this.transform.FindChild("ItemCount").GetComponent<UILabel>();
		item_CrystalLabel.text = string.Format("{0:n0}", GHGlobal.instance.UserCrystal);

		UITexture icon = this.transform.FindChild("Icon").GetComponent<UITexture>();
		icon.shader = StagePropertie.AlphaTest;
	}
}
