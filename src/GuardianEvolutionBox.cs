/*
 * Drives one guardian cell in the evolution list. InitGuardianInfo caches the child widgets, hides
 * them and stores the guardian data, but the cell is filled in only when its renderer first
 * becomes visible, through Init. Init shows the level, skill bonus, stars, in-use mark, like icon
 * and face texture, and it dims cells that are not evolution-ready. A click marks the cell
 * selected and passes its guardian to FixEvolution. The show and hide messages open a mini info
 * popup after a short delay, or cancel it.
 */
using UnityEngine;
using System.Collections;

public class GuardianEvolutionBox : MonoBehaviour
{
	GameObject			m_UI_Parent;						//!< UI 그룹 부모
	UILabel			m_LevelText;					//!< 리스트 디자인 적용. 몬스터 Level
	UITexture		m_FaceIcon;							//!< 몬스터 얼굴
	GameObject		m_isUsedMark;					//!< 리스트 디자인 적용. 이 몬스터가 장착이 됬는가?
	UISprite			m_isSelectedMark;		//!< 선택 여부
	UISprite			m_SpriteBlack;				//!< 해금 여부
	UILabel		m_SkilllevelText;
	UISprite 		m_LevelBg;
	UISprite			m_faceRect;
	GameObject		m_StarGradeGroup;
	
	/// <summary>
	/// Stays null until InitGuardianInfo runs; until then Init returns without doing anything.
	/// </summary>
	Client.GuardianInfo		m_GuardianInfo;
	bool						m_isScroll;
	bool						m_isUsed;
	
	GlobalData.GuardianAttribute guardianCollectRateAttribute;
	
	
	/// <summary>
	/// Set the first time Init gets past the null check and never cleared in this class, so Init
	/// fills the cell at most once per component.
	/// </summary>
	bool	_IsInit = false;

	/// <summary>
	/// Created on first use by SetLikeIcon and reused afterwards.
	/// </summary>
	GameObject _likeIcon = null;			
	
	public void		InitGuardianInfo(Client.GuardianInfo item, bool isUsed, bool isScroll)
	{
		StagePropertie.RegisteUnload( this, false);
		
		SettingPrefab();
		
		// The widgets stay hidden until OnBecameVisible runs Init, so off-screen cells do no
		// loading work.
		BoxObejctSetActive( false );
		
		m_GuardianInfo				= item;
		m_isScroll						= isScroll;
		m_isUsed						= isUsed;
	}
	
	void		Init()
	{
		if( m_GuardianInfo == null )
		{
			return;
		}
		
		if( _IsInit )
		{
			return;
		}
		_IsInit = true;
		
		BoxObejctSetActive( true );
		
		guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(m_GuardianInfo.guardianID);
		
		// A level missing from the level table is only logged; Init carries on.
		if (false == GlobalData.instance.guardianLevelAttributesMap.ContainsKey((int)m_GuardianInfo.lev))
		{
			Debug.LogError(m_GuardianInfo.lev);
		}
		
		// Skill level 1 is the base level, so only the extra levels are shown: skillLev 3 shows
		// "+2", and skillLev 1 shows an empty label.
		int plusskilllevel = m_GuardianInfo.skillLev - 1;
		if( plusskilllevel > 0)
		{
			m_SkilllevelText.text = string.Format("+{0}", plusskilllevel);
		}
		else
		{
			m_SkilllevelText.text = string.Empty;
		}
		
		// The star group and face rect are not cached by SettingPrefab, so they are looked up here
		// on first use.
		if( m_StarGradeGroup == null)
		{
			m_StarGradeGroup = transform.FindChild("UI/StarGradeGroup").gameObject;
		}
		
		if( m_faceRect == null )
		{
			m_faceRect = transform.FindChild("UI/faceRect").GetComponent<UISprite>();
		}
		
		GHGlobal.instance.SetGuardianBoxEtcInfo(m_faceRect, guardianCollectRateAttribute, m_StarGradeGroup, m_GuardianInfo.awakeLev);
		
		GHGlobal.ChangeLevelBgColor(ref guardianCollectRateAttribute , ref m_LevelBg);
		
		// A guardian is ready when it is at its attribute's MaxLV and at skill level 5. Then the
		// collider is enabled and the dark overlay hidden. Otherwise the overlay is shown unless
		// the guardian is in use, so MaxLV 40 at lev 39 and not in use stays dimmed.
		if( (guardianCollectRateAttribute.MaxLV == (int)m_GuardianInfo.lev) && ( m_GuardianInfo.skillLev == 5) )
		{
			collider.enabled = true;
			m_SpriteBlack.enabled = false;
		}
		else
		{
			m_SpriteBlack.enabled = true;
			if( m_isUsed == true )
			{
				m_SpriteBlack.enabled = false;
			}
		}
		
		// 찜한 가디언 기능 체크.
		int isLikeGuardian = PlayerPrefs.GetInt( m_GuardianInfo.itemUID + "isLikeGuardian", 0 );
		// The flag is read from PlayerPrefs under the itemUID followed by "isLikeGuardian", and
		// defaults to 0. Only the value 1 shows the icon; nothing here hides it.
		if ( isLikeGuardian == 1 )
		{
			SetLikeIcon( true );
		}
		
		m_isUsedMark.SetActive(m_isUsed);
		
		UIDragCamera component = GetComponent<UIDragCamera>();
		// Dragging this cell scrolls the camera only when the cell sits in a scrolling list.
		component.enabled = m_isScroll;
		
		m_isSelectedMark.enabled = false;
		
		// The coroutine runs on BundleManager's component, so the face texture keeps loading even
		// if this cell is deactivated.
		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad(m_FaceIcon, m_GuardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest, false ) );
		
		m_LevelText.text = string.Format("{0}", m_GuardianInfo.lev);
	}
	
	void		SettingPrefab()
	{
		if( m_UI_Parent == null )
		{
			m_UI_Parent = transform.FindChild("UI").gameObject;
		}
		
		m_LevelText	= m_UI_Parent.transform.FindChild("level").GetComponent<UILabel>();
		
		// faceIcon gets a UITexture added at runtime, whereas the other widgets are existing
		// components that are looked up.
		m_FaceIcon 		= m_UI_Parent.transform.FindChild("faceIcon").gameObject.AddComponent<UITexture>();
		m_isUsedMark 	= m_UI_Parent.transform.FindChild("IsUsedMark").gameObject;
		m_isSelectedMark	= m_UI_Parent.transform.FindChild("IsSelectedMark").GetComponent<UISprite>();
		m_SpriteBlack	= m_UI_Parent.transform.FindChild("SpriteBlack").GetComponent<UISprite>();
		
		m_LevelBg = m_UI_Parent.transform.FindChild("LevelBg").GetComponent<UISprite>();
		
		m_SkilllevelText	= m_UI_Parent.transform.FindChild("SkillLevelText").GetComponent<UILabel>();
	}
	
	private void SetLikeIcon( bool isLike )
	{
		if ( _likeIcon == null )
		{
			// Clones the parent's LikeSprite template and places the copy under this cell at local
			// position (32, 32) with scale (16, 14).
			var Instance_likeIcon = (GameObject)TG.Instantiate(transform.parent.FindChild("LikeSprite").gameObject);
		
			Instance_likeIcon.transform.parent = transform;
			Instance_likeIcon.transform.localPosition = new Vector3(32, 32, 0);
			Instance_likeIcon.transform.localScale = new Vector3(16, 14, 1);
			
			_likeIcon = Instance_likeIcon;
			
		}
		_likeIcon.SetActive( isLike );
	}
	
	
	public	void		OnClick()
	{
		// The selection mark is turned on here and also handed to FixEvolution together with this
		// guardian's info and attribute.
		collider.enabled = true;
		
		m_isSelectedMark.enabled = true;
		
		FixEvolution.instance.RefreshFixEvolutionInfoNList( m_GuardianInfo, guardianCollectRateAttribute, m_isSelectedMark);
	}

	void MessageShowGuardianInfo()
	{
		// Started by name, so the string form of StopCoroutine in MessageHideGuardianInfo can
		// cancel it.
		StartCoroutine("ShowGuardianInfoCo");	
	}
		
	void MessageHideGuardianInfo()
	{
		StopCoroutine( "ShowGuardianInfoCo" );
		MiniGuardianInfo.instance.HideItemInfo();
	}
	
	IEnumerator ShowGuardianInfoCo()
	{
		// If the hide message arrives within these 0.2 seconds, the popup is never shown.
		yield return new WaitForSeconds( 0.2f );
		
		// 민니 유저정보
		MiniGuardianInfo.instance.ShowGuardianInfo( m_GuardianInfo.guardianID, (int)m_GuardianInfo.lev, 1 );

		Vector3 popUpPosition = transform.localPosition;
		
		// Places the popup 230 left and 190 up from the cell, less the y offset of the nearest
		// ancestor named "Camera". A cell at (100, 50) under a camera at y -300 puts the popup at
		// (-130, 540).
		popUpPosition.x = transform.localPosition.x - 230;
		popUpPosition.y = transform.localPosition.y + 190 - TG.FindParent("Camera", transform).transform.localPosition.y;
		
		MiniGuardianInfo.instance.transform.localPosition = popUpPosition;
	}
	
	
	void OnBecameInvisible()
	{
		// Unity calls this and OnBecameVisible as the renderer leaves or enters view; only the UI
		// group is toggled.
		m_UI_Parent.SetActive( false );
	}
	
	void OnBecameVisible()
	{
		m_UI_Parent.SetActive( true );
		// Entering view is the only place Init is called, so the first visibility is what fills
		// the cell.
		Init();
	}

    /// <summary>
    /// Covers the widgets cached by SettingPrefab; the star group, face rect and like icon are not
    /// toggled here.
    /// </summary>
    void BoxObejctSetActive(bool b)
    {
        m_LevelText.gameObject.SetActive(b);
        m_FaceIcon.gameObject.SetActive(b);
		m_isSelectedMark.gameObject.SetActive(b);
        m_SpriteBlack.gameObject.SetActive(b);

        m_isUsedMark.gameObject.SetActive( b );

		m_LevelBg.gameObject.SetActive(b);
		
		m_SkilllevelText.gameObject.SetActive(b);
    }
}
