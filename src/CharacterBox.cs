/*
 * Fills one character card for a class type and handles clicks on it. Init derives three flags,
 * selected (class equals the user's start class), owned (class present in classAttributeMap) and
 * on sale (item Register nonzero), and uses them to choose background, images, price and name
 * text. OnClick reuses the same flags: a class not on sale shows a notice, and an owned class on
 * sale becomes the selected character.
 */
using UnityEngine;
using Server;

public class CharacterBox : MonoBehaviour
{
	public UISprite bG;
	public UITexture heroImage;
	public TextMesh heroName;
	public TextMesh textUpdate;
	
	public UISprite crystalIcon;
	public TextMesh price;
	public UITexture HeroImageSmall;

	public GameObject	sellItemMark;
	
	bool isSelect;
	bool isBuy;
	bool isSell;
	ClassType classType;
	
	public void Init(ClassType classType)
	{
		gameObject.SetActive(true);
		this.classType = classType;
		isSelect = GHGlobal.instance.userInfo.startCharacterClassType == classType;
		bG.spriteName = isSelect ? "ContentsBoxE" : "ContentsBoxEDisable";
		// Ownership is taken from whether the class has an entry in the global class attribute
		// map.
		isBuy = GHGlobal.classAttributeMap.ContainsKey(classType);
		int itemID = MenuStateUI.ClassTypeToItemID(classType);
		GlobalData.NormalItemAttribute attribute = GlobalData.instance.itemAttributesMap[itemID];
		// Register 0 marks the class item as not on sale; any other value counts as on sale.
		isSell = (attribute.Register == 0 ? false : true);
		// Owned classes show the active large image and the small icon, with no price.
		if (isBuy)
		{
			sellItemMark.gameObject.SetActive(true);
			price.gameObject.SetActive(false);
			crystalIcon.gameObject.SetActive(false);
			HeroImageSmall.gameObject.SetActive(true);
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(HeroImageSmall, classTypeToProfileSmallIconName(classType), StagePropertie.AlphaTest));
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(heroImage, classTypeToProfileImageName(classType,true), StagePropertie.AlphaTest));
		}
		else
		{
			HeroImageSmall.gameObject.SetActive(false);
			// Unowned classes show the large image in its active form only when on sale, otherwise
			// the inactive form.
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(heroImage, classTypeToProfileImageName(classType, isSell), StagePropertie.AlphaTest));
			
			if (isSell)
			{
				sellItemMark.gameObject.SetActive(true);
				price.gameObject.SetActive(true);
				crystalIcon.gameObject.SetActive(true);
				price.text = attribute.PriceBuy.ToString();
			}
			else
			{
				sellItemMark.gameObject.SetActive(false);
			}
		}
		
		
		if (isSell)
		{
			heroName.text = StringConverter.ConvertToClassString(classType);
			textUpdate.text = string.Empty;
		}
		else
		{
			heroName.text = string.Empty;
			textUpdate.gameObject.SetActive(true);
			textUpdate.text = GetLoc.Get( "업데이트 예정" );
		}
	}
	
	void OnClick()
	{
		// Clicking the card that is already selected does nothing.
		if (isSelect)
			return;
		if( isSell == false )
		{
			ConfirmUI.ShowOnlyConfirm( null
				, GetLoc.Get("안내")
				, GetLoc.Get("업데이트 예정입니다.") );
		}
		else if (isBuy == false)
		{
		}
		else if (isSell && isBuy)
		{
			// The old selection's flag is cleared before the new one is set, so one class holds
			// IsSelect at a time.
			GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].IsSelect = false;
			MenuMainCastle.SelectCharacterType = classType;
			GHGlobal.classAttributeMap[classType].IsSelect = true;
			GHGlobal.instance.userInfo.startCharacterClassType = classType;
		}
	}
	
	public void BuyCharacterResultConfirmCB(ConfirmUI.QueryType quaryType)
	{
		MenuMainCastle.RefreshUI();
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// Only archer, magician and warrior have image names; other classes return an empty name after
	/// an optional debug log.
	/// </summary>
	string classTypeToProfileImageName(ClassType classType, bool isEnable)
	{
		switch (classType)
		{
			case ClassType.PC_Archer: return isEnable ? "imageHeroArcA" : "imageHeroArcAInactive";
			case ClassType.PC_Magician: return isEnable ? "imageHeroMagA" : "imageHeroMagAInactive";
			case ClassType.PC_Warrior: return isEnable ? "imageHeroWarA" : "imageHeroWarAInactive";
		}
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("Not sell type : {0}", classType));
		}
		return string.Empty;
	}
	
	string classTypeToProfileSmallIconName(ClassType classType)
	{
		switch (classType)
		{
			case ClassType.PC_Archer: return "imageHeroBArc";
			case ClassType.PC_Magician: return "imageHeroBMag";
			case ClassType.PC_Warrior: return "iconWarrior";
		}
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("Not sell type : {0}", classType));
		}
		return string.Empty;
	}
}
