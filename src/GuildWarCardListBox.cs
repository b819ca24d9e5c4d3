/*
 * Fills one guild-war card entry in a list from a card attribute. Init finds the child widgets,
 * writes the localized name, the formatted description and the cost, then starts a coroutine that
 * loads the icon. Clicking the entry passes the card to GuildWarCard only in the attend, matching
 * or battle-ready schedule states; in any other state it shows a short balloon message instead.
 */
using UnityEngine;

public class GuildWarCardListBox : MonoBehaviour {

	public GlobalData.GuildWarCardAttribute cardAttribute;

	private UILabel m_titleLabel;
	private UILabel m_explanationLabel;
	private UILabel m_GuildCost;
	private UISprite m_SelectedBox;
	private UITexture m_iconAttend;

	/// <summary>
	/// Destroys only the UITexture component, not the IconAttend GameObject.
	/// </summary>
	public void DestroyTexture(){
		Destroy( m_iconAttend );
	}

	private void SettingPrefab(){
		m_titleLabel = transform.FindChild ("titleLabel").GetComponent<UILabel> ();
		m_explanationLabel = transform.FindChild ("explanationLabel").GetComponent<UILabel> ();
		m_GuildCost = transform.FindChild ("GuildCost").GetComponent<UILabel> ();
		m_SelectedBox = transform.FindChild ("SelectedBox").GetComponent<UISprite> ();

		// Adds a UITexture when IconAttend has none; otherwise caches the existing one only if it
		// is not cached yet.
		if( transform.FindChild ("IconAttend").GetComponent<UITexture> () == null ){
			m_iconAttend = transform.FindChild ("IconAttend").gameObject.AddComponent<UITexture> ();
		} else if( m_iconAttend == null ){
			m_iconAttend = transform.FindChild ("IconAttend").GetComponent<UITexture> ();
		}
	}

	public void Init( GlobalData.GuildWarCardAttribute _attribute ){

		// With a null attribute the widgets are not looked up and the labels stay unset.
		if (_attribute == null) return;
		this.cardAttribute = _attribute;

		SettingPrefab();

		m_titleLabel.text = GetLoc.Get( cardAttribute.CardName );
		// The localized description is a format string: {0} receives the cool time and {1} to {3}
		// receive Value1 to Value3.
		m_explanationLabel.text = string.Format( GetLoc.Get( cardAttribute.CardDesc ), cardAttribute.CoolTime, cardAttribute.Value1, cardAttribute.Value2, cardAttribute.Value3 );
		// "n0" adds group separators and drops decimals, e.g. 12345 becomes "12,345" under an
		// English culture.
		m_GuildCost.text = string.Format( "{0:n0}", _attribute.CardCost );

		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( m_iconAttend, cardAttribute.CardIcon, null, false ));
	}

	private void OnClick(){

		if(  GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND
			|| GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING
			|| GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY ){

			GuildWarCard.instance.SetCard( cardAttribute );


		} else {

			GHSingleton< ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute >.instance.Init( GetLoc.Get("_GuildWarDontBatchGuardian"), new Vector3( 206, -155, 0 ), 2.0f, 48, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown );
		}
	}


	public void SelectedBox( bool _isB ){
		// Requires a successful Init first, since m_SelectedBox is assigned there.
		m_SelectedBox.enabled = _isB;
	}

}
