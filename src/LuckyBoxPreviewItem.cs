/*
 * Represents one row of the lucky box preview. Init fills in the name with grade colour, the icon
 * and the grade background from an item attribute. The message handlers show or hide the shared
 * MiniItemInfo popup beside the row.
 */
using UnityEngine;

public class LuckyBoxPreviewItem : MonoBehaviour
{
	public UITexture itemIcon;
	public UITexture itemIconBg;
	public TextMesh itemName;
	
	private int itemId;
	
	public void Init(GlobalData.NormalItemAttribute item)
	{
		itemId = item.Id;
		itemName.text = item.Name;
		itemName.GetComponent<MaterialConfig>().ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(item));

		// Icon components are added to the named children only when none is assigned; after that
		// the field is set, so this happens once per row.
		if (itemIcon == null)
		{
			itemIcon = transform.FindChild("ItemIcon").gameObject.AddComponent<UITexture>();
			itemIcon.shader = StagePropertie.AlphaTest;
		}

		if (gameObject.activeSelf == false)
			gameObject.SetActive(true);

		// The icon loads asynchronously in a coroutine run by BundleManager, so it may appear
		// after Init has returned.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, item.IconIndex, StagePropertie.AlphaTest));
		
		if (itemIconBg == null)
		{
			itemIconBg = transform.FindChild("ItemIconBg").gameObject.AddComponent<UITexture>();
			itemIconBg.shader = StagePropertie.AlphaTest;
		}
		itemIconBg.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(item.Grade);

		gameObject.SetActive(true);
	}
	
	void MessageShowItemInfo()
	{
		MiniItemInfo.instance.ShowItemInfo(itemId, true);
		
		// The popup sits 90 left and 90 above the row, with the camera's local y subtracted to
		// account for scrolling. For example, a row at y -300 with the camera at y -200 gives a
		// popup y of -10.
		Vector3 itemInfoPos = transform.localPosition;
		itemInfoPos.x = transform.localPosition.x -90f ;
		itemInfoPos.y = transform.localPosition.y + 90f - TG.FindParent("Camera", transform).transform.localPosition.y;
		MiniItemInfo.instance.transform.localPosition = itemInfoPos;
	}
	
	void MessageHideItemInfo()
	{
		MiniItemInfo.instance.HideItemInfo();
	}
}
