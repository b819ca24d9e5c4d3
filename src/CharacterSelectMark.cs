/*
 * Shows a per-class selection tile in one of three looks and registers it in a static map keyed by
 * class type. Awake registers the tile and caches its child widgets; SetState switches sprites,
 * colours and the collider, and for owned classes sets the IsSelect flag, also recording the
 * character UID on ChangeCharacter when the tile becomes current.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;

/**
 * @brief 캐릭터 선택마크
 */
public class CharacterSelectMark : MonoBehaviour
{
	public enum SelectMarkState
	{
		Lock,
		CurrentSelectPlayer,
		NoneSelect,
	}

	/// <summary>
	/// A later Awake with the same class type replaces the earlier entry; OnDestroy removes by
	/// class type, whichever tile holds that key.
	/// </summary>
	public static Dictionary<ClassType, CharacterSelectMark> characterSelectMarkMap = new Dictionary< ClassType, CharacterSelectMark >();

	UISprite			bgSprite;
	UISprite			titleBgSprite;
	MaterialConfig		titleMaterialConfig;
	UITexture			updateTexture;
	
	public ClassType	classType;
	public SelectMarkState selectMarkState = SelectMarkState.NoneSelect;

	void OnDestroy()
	{
		characterSelectMarkMap.Remove( classType );
		if( characterSelectMarkMap.Count == 0 )
			characterSelectMarkMap.Clear();
	}

	void Awake()
	{
		// classType must already hold its serialized value here, since it is the registration key.
		characterSelectMarkMap[ classType ] = this;
		titleBgSprite = transform.FindChild( "TitleBg" ).GetComponent<UISprite>();
		bgSprite = transform.FindChild( "BgSprite" ).GetComponent<UISprite>();
		titleMaterialConfig = transform.FindChild( "NameText" ).GetComponent<MaterialConfig>();
		updateTexture = transform.FindChild( "UpdateTexture" ).GetComponent<UITexture>();
		updateTexture.gameObject.SetActive( false );
	}

	public void SetState( SelectMarkState selectMarkState )
	{
		this.selectMarkState = selectMarkState;

		switch( selectMarkState )
		{
		case SelectMarkState.Lock:
			bgSprite.spriteName = "charactorBoxGray";
			bgSprite.color = Color.white;
			titleBgSprite.spriteName = "titleBoxBGray";
			titleBgSprite.color = Color.white;
			titleMaterialConfig.ChangeFontColor( Color.gray );
			updateTexture.gameObject.SetActive( true );
			updateTexture.shader = StagePropertie.AlphaTest;
			// With the collider off, a locked tile receives no clicks.
			GetComponent<Collider>().enabled = false;
			break;

		case SelectMarkState.CurrentSelectPlayer:
			if( GHGlobal.classAttributeMap.ContainsKey( classType ) )
			{
				GHGlobal.classAttributeMap[ classType ].IsSelect = true;
				// The ChangeCharacter singleton must exist for this line, since its instance is
				// used directly.
				GHSingleton< ChangeCharacter, ChangeCharacterAttribute >.instance.lastSelectCharacterUID = GHGlobal.classAttributeMap[ classType ].characterUID;
			}
			bgSprite.spriteName = "charactorBox";
			bgSprite.color = Color.white;
			titleBgSprite.spriteName = "titleBoxB";
			titleBgSprite.color = Color.white;
			titleMaterialConfig.ChangeFontColor( new Color32( 253, 232, 0, 255 ) );
			GetComponent<Collider>().enabled = true;
			break;

		case SelectMarkState.NoneSelect:
			bgSprite.spriteName = "charactorBox";
			bgSprite.color = Color.gray;
			titleBgSprite.spriteName = "titleBoxB";
			titleBgSprite.color = Color.gray;
			titleMaterialConfig.ChangeFontColor( new Color32( 171, 145, 5, 255 ) );
			GetComponent<Collider>().enabled = true;
			// Only owned classes have a flag to clear; unowned ones just get the grey look.
			if( GHGlobal.classAttributeMap.ContainsKey( classType ) )
			{
				GHGlobal.classAttributeMap[ classType ].IsSelect = false;
			}
			break;
		}
	}
}
