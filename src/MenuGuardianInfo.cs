/*
 * Shows a detail panel for one of two attack guardians in the menu castle. Init caches the child
 * objects once and hides the dark background. MessageShowGuardian1 and MessageShowGuardian2 record
 * which guardian is selected, open the panel, move that guardian onto the Pillar layer and load
 * its info, taken from a visited friend's data or from the player's own UID. MessageClose and
 * MessageChange depend on that recorded selection to restore the same guardian's Default layer and
 * to open the matching guardian list.
 */
using Server;
using UnityEngine;

public class MenuGuardianinfoAttribute : GHSingletonAttribute
{
    public override string PrefabName { get { return "MenuGuardianInfo"; } } 
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
}

public class MenuGuardianinfo : GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>
{
	//프리팹 UI들.
	GameObject itemInfo;
	MyGuardianInfoUI myGuardianInfoUI;
	GameObject bgSprite;

	//중복 Execute 방지.
	bool initPrefab;
	Collider zoomInCollider;
    public bool isOn;
    enum SelectGuardianMode
	{
		Guardian1, Guardian2
	}

	/// <summary>
	/// Starts as Guardian1, the enum's zero value, until a show method sets it.
	/// </summary>
	SelectGuardianMode selectGuardianMode;
	BoxCollider[] guardianCollider = new BoxCollider[2];

	public void Init()
	{
        if (!initPrefab)
		{
			//====================프리팹 찾기
			itemInfo = transform.FindChild("ItemInfo").gameObject;
			myGuardianInfoUI = itemInfo.GetComponent<MyGuardianInfoUI>();
			bgSprite = transform.FindChild("BgSprite").gameObject;

			guardianCollider[0] = transform.FindChild("BtnShowGuardian1").GetComponent<BoxCollider>();
			guardianCollider[1] = transform.FindChild("BtnShowGuardian2").GetComponent<BoxCollider>();

			initPrefab = true;
		}

		bgSprite.SetActive(false);
		StagePropertie.RegisteUnload(this, false);
	}

	/// <summary>
	/// Turns both guardian buttons' colliders on or off together.
	/// </summary>
	public void TriggerBtnShowGuardianTrigger(bool _isOn)
	{
		guardianCollider[0].enabled = _isOn;
		guardianCollider[1].enabled = _isOn;
	}
	/// <summary>
	/// Opens the guardian list with the main or the sub attacker UID, depending on which guardian
	/// was shown, and then closes this panel through MessageClose so the layer and sound steps are
	/// not repeated.
	/// </summary>
	public void MessageChange()
	{
		switch (selectGuardianMode)
		{
		case SelectGuardianMode.Guardian1:
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(
                GHGlobal.instance.userInfo.attackGuardianUID, 
                MyGuardianList.ListType.Attacker
                );
			break;
		case SelectGuardianMode.Guardian2:
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(
                GHGlobal.instance.userInfo.subAttackGuardianUID, 
                MyGuardianList.ListType.SubAttacker
                );
			break;
		}

		//MessageClose()를 호출해서 레이어 문제도 처리해버리자.
		MessageClose();
	}

	public void MessageShowGuardian1()
	{
        if (GuildWarInfo.isOpenedGuildWar) return;
        // Returns without opening when guild war is open or when this guardian slot has no object.
        if (MenuMainCastle.instance.attackerGuardian1  == null)
			return;
        isOn = true;

        selectGuardianMode = SelectGuardianMode.Guardian1;

		// The collider is cached from whichever show button passes the guards first. Later calls
		// for either guardian reuse that same collider as the open flag.
		if (zoomInCollider == null)
			zoomInCollider = transform.Find("BtnShowGuardian1").GetComponent<Collider>();

		if (! zoomInCollider.enabled)
			return;

		zoomInCollider.enabled = false;

		itemInfo.SetActive(true);
		bgSprite.SetActive(true);

		GHSingleton<SubPlane, SubPlaneAttribute>.instance.Init();

		//update
		RefreshInfo();

		Debug.LogWarning("블랙판 보이게하기. 가디언 정보창 보이게 하기( 가디언 1위치)");
		// The position vector is passed unchanged to the info UI. The second guardian uses its own
		// vector.
		Vector3 calPosition = new Vector3(111f, -184f, 0);

		//불러들일 UID. => 친구방문인지 아닌지.
		if (MenuMainCastle.instance.CurrentVisitFriendInfo != null)
		{
			MsgStruct.SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO res = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo;
			myGuardianInfoUI.InitTextInfo(
                0, res.nMainGuardianID, res.nMainGuardianLevel, 
                res.nMainGuardianSkillLevel, res.nMainGuardianAwakeLevel, res.nMainGuardianExp, true, calPosition);
		}
		else
		{
            base.StartCoroutine( myGuardianInfoUI.Init( GHGlobal.instance.userInfo.attackGuardianUID, calPosition ));
		}


        {
            PlayZoomSound();
        }
	}

    /// <summary>
    /// Played when either panel opens and again when it closes.
    /// </summary>
    void PlayZoomSound()
    {
		GHGlobal.DelayPlaySound( 0, "reila2", 1f, 1f, 3, 20 );
    }



	/// <summary>
	/// Same flow as MessageShowGuardian1, but it uses the sub guardian fields and the sub attacker
	/// UID.
	/// </summary>
	public void MessageShowGuardian2()
	{
        if (GuildWarInfo.isOpenedGuildWar) return;

        if (MenuMainCastle.instance.attackerGuardian2 == null)
			return;
        isOn = true;

		selectGuardianMode = SelectGuardianMode.Guardian2;

		if (zoomInCollider == null)
			zoomInCollider = transform.Find("BtnShowGuardian2").GetComponent<Collider>();

		if (! zoomInCollider.enabled)
			return;

		zoomInCollider.enabled = false;

		itemInfo.SetActive(true);
		bgSprite.SetActive(true);

		GHSingleton<SubPlane, SubPlaneAttribute>.instance.Init();

		RefreshInfo();

		Debug.LogWarning("블랙판 보이게하기. 가디언 정보창 보이게 하기( 가디언 2위치)");

		Vector3 calPosition = new Vector3(-161f, -184f, 0);

		//불러들일 UID. => 친구방문인지 아닌지.
		if (MenuMainCastle.instance.CurrentVisitFriendInfo != null)
		{
			MsgStruct.SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO res = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo;
			myGuardianInfoUI.InitTextInfo(0, res.nSubGuardianID, res.nSubGuardianLevel, res.nSubGuardianSkillLevel, res.nSubGuardianAwakeLevel, res.nSubGuardianExp, true, calPosition);
		}
		else
		{
            base.StartCoroutine(myGuardianInfoUI.Init(GHGlobal.instance.userInfo.subAttackGuardianUID, calPosition));
		}

        {
            PlayZoomSound();
        }
	}

	/// <summary>
	/// Moves only the selected guardian onto the Pillar layer, skipping a slot whose object is
	/// gone. The default branch is reached only for a value outside the two enum members.
	/// </summary>
	public void RefreshInfo()
	{
		int newPillarLayer = LayerMask.NameToLayer("Pillar");
		switch (selectGuardianMode)
		{
		case SelectGuardianMode.Guardian1:
			if (MenuMainCastle.instance.attackerGuardian1)
				NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian1.gameObject, newPillarLayer);
			break;
		case SelectGuardianMode.Guardian2:
			if (MenuMainCastle.instance.attackerGuardian2)
				NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian2.gameObject, newPillarLayer);
			break;
		default:
			Debug.LogError("None Select mode!");
			break;
		}
	}

	/// <summary>
	/// Has no guard: it needs a show method to have assigned zoomInCollider and an Init call to
	/// have cached itemInfo and bgSprite.
	/// </summary>
	public void MessageClose()
	{
		Debug.LogWarning("블랙판 안보이게하기");
        isOn = false;

		zoomInCollider.enabled = true;
		itemInfo.SetActive(false);
		bgSprite.SetActive(false);

		GHSingleton<SubPlane, SubPlaneAttribute>.instance.MessageClose();

		// Puts the same guardian that RefreshInfo moved back onto the Default layer.
		int oldPillarLayer = LayerMask.NameToLayer("Default");
		if (GHGlobal.ShowDebugLog) Debug.Log("3) selectGuardianMode = " + selectGuardianMode);
		switch (selectGuardianMode)
		{
		case SelectGuardianMode.Guardian1:
			if (MenuMainCastle.instance.attackerGuardian1)
				NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian1.gameObject, oldPillarLayer);
			break;
		case SelectGuardianMode.Guardian2:
			if (MenuMainCastle.instance.attackerGuardian2)
				NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian2.gameObject, oldPillarLayer);
			break;
		}

        {
            PlayZoomSound();
        }
	}
}
