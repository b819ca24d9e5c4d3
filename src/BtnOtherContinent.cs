/*
 * Toggles the map between two continents. The static continentType keeps the current choice beyond
 * any one instance, and the button always shows the name and map icon of the other continent. Init
 * draws the button from the current value. MessageChangeContinent flips the value, redraws the
 * button and tells MenuAttackMonster which continent is now active.
 */
using UnityEngine;

public class BtnOtherContinent : MonoBehaviour
{
	public static BtnOtherContinent instance;

	private int[] eventDungeonIDs;

	private GameObject btnOtherContinent;
	private UITexture dayDungeonIcon;
    public enum ContinentType { First_Continent, Second_Continent }

	/// <summary>
	/// Being static, the choice outlives the button, so a new instance's Init restores the last
	/// selection.
	/// </summary>
	public static BtnOtherContinent.ContinentType continentType = BtnOtherContinent.ContinentType.First_Continent;

	private TextMesh dungeonName;
	private GameObject newEventIcon;

	void Awake()
	{
		instance = this;
		
		btnOtherContinent = transform.FindChild("BtnOtherContinent").gameObject;
		dayDungeonIcon = transform.FindChild("BtnOtherContinent/Texture").GetComponent<UITexture>();
		dungeonName = transform.FindChild("BtnOtherContinent/DungeonName").GetComponent<TextMesh>();
		newEventIcon = transform.FindChild("BtnOtherContinent/EventIcon").gameObject;
		
		newEventIcon.SetActive(false);
	}
	
	void OnDestroy()
	{
		instance = null;
	}


	public void Init()
	{
		switch(continentType)
		{
		case ContinentType.First_Continent:
			// The label key is the enum name of the other continent, passed through GetLoc.
			dungeonName.text = GetLoc.Get(ContinentType.Second_Continent.ToString());
			StartCoroutine(GHGlobal.instance.AssetBundleLoadTextureNormal("Btn_map2", dayDungeonIcon));
			break;
		case ContinentType.Second_Continent:
			dungeonName.text = GetLoc.Get(ContinentType.First_Continent.ToString());
			StartCoroutine(GHGlobal.instance.AssetBundleLoadTextureNormal("Btn_map1", dayDungeonIcon));
			break;
		}
		
		btnOtherContinent.SetActive(true);
	}

	public void MessageChangeContinent()
	{
		switch(continentType)
		{
        case ContinentType.First_Continent:
            // The label uses the value before the flip, which after the flip names the other
            // continent, matching what Init would show.
            dungeonName.text = GetLoc.Get(continentType.ToString());
            continentType = BtnOtherContinent.ContinentType.Second_Continent;
            StartCoroutine(GHGlobal.instance.AssetBundleLoadTextureNormal("Btn_map1", dayDungeonIcon));
            break;
        case ContinentType.Second_Continent:
            dungeonName.text = GetLoc.Get(continentType.ToString());
            continentType = BtnOtherContinent.ContinentType.First_Continent;
            StartCoroutine(GHGlobal.instance.AssetBundleLoadTextureNormal("Btn_map2", dayDungeonIcon));
            break;
		}
		
		// The monster menu is notified after the flip, so it receives the newly selected
		// continent.
		MenuAttackMonster.instance.OnContinentObject(continentType);
	}
}
