/*
 * Shows the party raid clear result screen. OpenUI hides the revive panels, stores the server
 * result and writes its reward counts and stamina into the global account and character data. It
 * then fills the labels and reward icons and starts a coroutine that reveals each section in turn.
 * While _IsAnimationPlaying is set, Clear and both navigation handlers return without acting.
 * Child lookups are cached once by SettingPrefabs, and the runtime icons and effect are kept in
 * fields so each reopen destroys the previous ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PartyPlayResultUI : BasicMainUI<PartyPlayResultUI, PartyPlayResultUIAttribute>
{
	Animation _StageClearAnim;
	GameObject _UI;

	UILabel _lblClearTime;
	UILabel _lblAttendRewardCount;
	AddExpCalculateAnim _ExpAnimClass;
	UILabel _lblSuccessCount;
	Transform _MyRewardIconPos;
	GameObject _StaticNoReward;
	UILabel _lblMemberName1;
	Transform _Member1RewardIconPos;
	GameObject _StaticPartyMember1;
	UILabel _lblMemberName2;
	Transform _Member2RewardIconPos;
	GameObject _StaticPartyMember2;

	/// <summary>
	/// Section roots that _AnimGameObjectActive hides together and _coStageClear reactivates one by
	/// one.
	/// </summary>
	GameObject _AnimClearTime;
	GameObject _AnimAttendRewardCount;
	GameObject _AnimExp;
	GameObject _AnimMyReward;
	GameObject _AnimMember1Reward;
	GameObject _AnimMember2Reward;
	GameObject _AnimTip;
	GameObject _AnimMainMenuBtn;
	GameObject _AnimLobbyBtn;
	/// <summary>
	/// Objects created at runtime; each is destroyed before being recreated, and AllDestroyBox
	/// destroys all four.
	/// </summary>
	GameObject _MYRewardEffect;
	GameObject _MyRewardIcon;
	GameObject _Member1RewardIcon;
	GameObject _Member2RewardIcon;

	
	/// <summary>
	/// True from OpenUI until the last step of _coStageClear.
	/// </summary>
	bool _IsAnimationPlaying;


	Server.MsgStruct.SMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR _ResultData;

	/// <summary>
	/// Set after the first lookup so later opens reuse the cached references.
	/// </summary>
	bool isSettingPrefabs = false;
	void SettingPrefabs()
	{
		if( isSettingPrefabs == false )
		{
			// Paths are relative to this transform; if a child is missing, FindChild returns null
			// and the chained call throws.
			_StageClearAnim = transform.FindChild("LabelStageClear").GetComponent< Animation >();
			_UI = transform.FindChild("UI").gameObject;
			_lblClearTime = transform.FindChild("UI/TopPanel/ClearTime/lblClearTime").GetComponent< UILabel >();
			_lblAttendRewardCount = transform.FindChild("UI/TopPanel/AttendRewardCount/lblAttendRewardCount").GetComponent< UILabel >();
			_ExpAnimClass = transform.FindChild("UI/TopPanel/ExpGage").GetComponent< AddExpCalculateAnim >();
			_lblSuccessCount = transform.FindChild("UI/MiddlePanel/Left/lblSuccesCount").GetComponent< UILabel >();
			_MyRewardIconPos = transform.FindChild("UI/MiddlePanel/Left/RewardIconPos");
			_StaticNoReward = transform.FindChild("UI/MiddlePanel/Left/StaticNoReward").gameObject;
			_lblMemberName1 = transform.FindChild("UI/MiddlePanel/RightTop/lblNickName").GetComponent< UILabel >();
			_Member1RewardIconPos = transform.FindChild("UI/MiddlePanel/RightTop/RewardIconPos");
			_StaticPartyMember1 = transform.FindChild("UI/MiddlePanel/RightTop/StaticPartyMember").gameObject;
			_lblMemberName2 = transform.FindChild("UI/MiddlePanel/RightBot/lblNickName").GetComponent< UILabel >();
			_Member2RewardIconPos = transform.FindChild("UI/MiddlePanel/RightBot/RewardIconPos");
			_StaticPartyMember2 = transform.FindChild("UI/MiddlePanel/RightBot/StaticPartyMember").gameObject;
			_AnimClearTime = transform.FindChild("UI/TopPanel/ClearTime").gameObject;
			_AnimAttendRewardCount = transform.FindChild("UI/TopPanel/AttendRewardCount").gameObject;
			_AnimExp = transform.FindChild("UI/TopPanel/ExpGage").gameObject;
			_AnimMyReward = transform.FindChild("UI/MiddlePanel/Left").gameObject;
			_AnimMember1Reward = transform.FindChild("UI/MiddlePanel/RightTop").gameObject;
			_AnimMember2Reward = transform.FindChild("UI/MiddlePanel/RightBot").gameObject;
			_AnimTip = transform.FindChild("UI/MiddlePanel/StaticRewardTip").gameObject;
			_AnimMainMenuBtn = transform.FindChild("UI/MainMenuBtn").gameObject;
			_AnimLobbyBtn = transform.FindChild("UI/LobbyBtn").gameObject;

			isSettingPrefabs = true;
		}
	}

	public void OpenUI(Server.MsgStruct.SMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR p_ResultData)
	{
		GHMenu.instance.Resume();
		ReviveUI.Instante.gameObject.SetActive(false);
		ReviveGuardianUI.instance.gameObject.SetActive(false);
		GHSingleton<SimpleHunterReviveUI, SimpleHunterReviveUIAttribute>.instance.gameObject.SetActive(false);

		// MessageGoToMainMenu is passed with the UICloser option; it does nothing while the
		// animation flag is set.
		UIOpen(OPTION.UICloser, MessageGoToMainMenu);

		// Must run before _AnimGameObjectActive and _DataInit, which dereference the cached
		// fields.
		SettingPrefabs();

		_ResultData = p_ResultData;

		_AnimGameObjectActive(false);
		_DataInit();

		// Set before the coroutine starts so close and navigation requests during the sequence are
		// ignored.
		_IsAnimationPlaying = true;

		// Stopping by name cancels a sequence left over from an earlier open, so two runs never
		// drive the same objects.
		StopCoroutine("_coStageClear");
		StartCoroutine("_coStageClear");
	}

	void _DataInit()
	{
		DATA_ACCOUNT_INFO_EXT accountInfoExt = GHGlobal.instance.userInfoEXT.Data;

		// The labels below read these counts through accountInfoExt, which comes from the same
		// Data property.
		GHGlobal.instance.userInfoEXT.Data.HuntingRewardCount = _ResultData.HuntingRewardCount;
		GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount = _ResultData.ParticipationRewardCount;

		Client.ClassAttribute currCharInfo = GHGlobal.instance.CurrentCharacterInfo;
		currCharInfo.StageStaminaCount = _ResultData.eCharacter.nStamina;
		currCharInfo.LastRefreshStaminaTime = TG.GetDateTimeFromSystemTime(_ResultData.eCharacter.timeLastRefreshStamina);

		// Seconds become minutes and zero-padded seconds, e.g. 125 gives "2:05".
		_lblClearTime.text = string.Format("{0}:{1:D2}", _ResultData.clearTime / 60, _ResultData.clearTime % 60);
		_WhiteCountText(_lblAttendRewardCount, accountInfoExt.ParticipationRewardCount, PartyPlayManager.instance.MAX_ATTEND_REWARD_COUNT);

		//	보상 이미지 생성
		NetWorkGameReward rewardInfo = _ResultData.list.Find(p => p.userUid == GHGlobal.instance.userInfo.userUID);
		if ( rewardInfo != null)
		{
			_CreateRewardSimpleBox(rewardInfo, _MyRewardIconPos, ref _MyRewardIcon);

			_lblSuccessCount.text = string.Format("{0} / {1}", accountInfoExt.HuntingRewardCount, 7);
			_lblSuccessCount.gameObject.SetActive(true);

			_StaticNoReward.SetActive(false);
		}
		else
		{
			if (_MyRewardIcon != null)
				Destroy(_MyRewardIcon);

			_lblSuccessCount.gameObject.SetActive(false);

			_StaticNoReward.SetActive(true);
		}

		// Every room user except the local player; only the first two fill the right-top and
		// right-bottom slots.
		List<CRoomUser> AttendMembers = PartyPlayManager.instance.RoomInfo.users.FindAll(p => (long)p.Uid != GHGlobal.instance.userInfo.userUID);
		if (AttendMembers != null && AttendMembers.Count > 0 )
		{
			_StaticPartyMember1.SetActive(true);
			_lblMemberName1.gameObject.SetActive(true);

			// If the nickname is not found, the label keeps whatever text it had before.
			CNetUserInfo partyMember1 = PartyPlayManager.instance.UserInfoList.Find(p=>p.uid == (long)AttendMembers[0].Uid);
			if (partyMember1 != null)
				_lblMemberName1.text = partyMember1.strNickName;

			NetWorkGameReward member1RewardInfo = _ResultData.list.Find(p => p.userUid == (long)AttendMembers[0].Uid);
			// With no reward entry the old icon is still destroyed and none is created, so the
			// slot shows only the name.
			_CreateRewardSimpleBox(member1RewardInfo, _Member1RewardIconPos, ref _Member1RewardIcon);
		}
		else
		{
			_StaticPartyMember1.SetActive(false);
			_lblMemberName1.gameObject.SetActive(false);

			if (_Member1RewardIcon != null)
				Destroy(_Member1RewardIcon);
		}

		if (AttendMembers != null && AttendMembers.Count > 1)
		{
			_StaticPartyMember2.SetActive(true);
			_lblMemberName2.gameObject.SetActive(true);

			CNetUserInfo partyMember2 = PartyPlayManager.instance.UserInfoList.Find(p => p.uid == (long)AttendMembers[1].Uid);
			if (partyMember2 != null)
				_lblMemberName2.text = partyMember2.strNickName;

			NetWorkGameReward member2RewardInfo = _ResultData.list.Find(p => p.userUid == (long)AttendMembers[1].Uid);
			_CreateRewardSimpleBox(member2RewardInfo, _Member2RewardIconPos, ref _Member2RewardIcon);
		}
		else
		{
			_StaticPartyMember2.SetActive(false);
			_lblMemberName2.gameObject.SetActive(false);

			if (_Member2RewardIcon != null)
				Destroy(_Member2RewardIcon);
		}
	}

	/// <summary>
	/// Example: current 3 and max 5 gives "3 / 5"; current 6 and max 5 wraps the 6 in NGUI red
	/// color tags. Equal counts stay plain.
	/// </summary>
	void _WhiteCountText(UILabel p_Text, int p_CurrCount, int p_MaxCount)
	{
		if (p_MaxCount >= p_CurrCount)
		{
			p_Text.text = string.Format("{0} / {1}", p_CurrCount, p_MaxCount);
		}
		else
		{
			p_Text.text = string.Format("[FF0000]{0}[-][FFFFFF] / {1}[-]", p_CurrCount, p_MaxCount);
		}
	}

	/// <summary>
	/// Replaces the icon held in p_BoxObject under p_Parent; returns false and leaves it destroyed
	/// when there is no reward.
	/// </summary>
	bool _CreateRewardSimpleBox(NetWorkGameReward p_RewardInfo, Transform p_Parent, ref GameObject p_BoxObject)
	{
		if (p_BoxObject != null)
			Destroy(p_BoxObject);

		if (p_RewardInfo == null)
			return false;

		Boxinterface.BoxBasicInfo info = new Boxinterface.BoxBasicInfo();
		info.nType = (int)p_RewardInfo.type;
		info.ItemEID = 0;
		info.ItemCID = (int)p_RewardInfo.cid;
		info.nCount = (int)p_RewardInfo.amount;

		p_BoxObject = BoxFctoryManager.instance.CreateSimpleItemBox_General(info, p_Parent).gameObject;

		return true;
	}

	/// <summary>
	/// Waits 3s for the clear label, reveals sections at 0.2s steps, runs the exp gauge and the
	/// local reward pop, then enables the buttons and clears the flag.
	/// </summary>
	IEnumerator _coStageClear()
	{
		// The effect bundle is loaded only when there is a local reward icon; otherwise a stale
		// effect is destroyed so the later null check skips it.
		if(_MyRewardIcon != null)
		{
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("gemShineEffect"));

			_CreateMyRewardEffect();
		}
		else if( _MYRewardEffect != null )
		{
			Destroy(_MYRewardEffect);
		}

		// Repeats the panel hiding done in OpenUI, now after the bundle wait.
		GHMenu.instance.Resume();
		ReviveUI.Instante.gameObject.SetActive(false);
		ReviveGuardianUI.instance.gameObject.SetActive(false);
		GHSingleton<SimpleHunterReviveUI, SimpleHunterReviveUIAttribute>.instance.gameObject.SetActive(false);

		_StageClearAnim.Play();

		yield return new WaitForSeconds(3f);

		_UI.SetActive(true);
		_AnimClearTime.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		_AnimAttendRewardCount.SetActive(true);
		
		yield return new WaitForSeconds(0.2f);

		_AnimExp.SetActive(true);
		// Waits for the gauge animation of the gained exp over 1 second.
		yield return StartCoroutine( _ExpAnimClass.StartAnimation(_ResultData.exp, 1f) );

		// Roughly one second: a 0.3s pop plus a 0.7s hold.
		yield return StartCoroutine("_coMySuccessRewardAnimation");

		_AnimMember1Reward.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		_AnimMember2Reward.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		_AnimTip.SetActive(true);
		_AnimMainMenuBtn.SetActive(true);
		_AnimLobbyBtn.SetActive(true);

		// From here Clear and the navigation handlers act.
		_IsAnimationPlaying = false;
	}

	/// <summary>
	/// Scales the icon anchor from 5 down to 1 over 0.3s, then sets it to exactly 1 so it ends at
	/// rest whatever the tween's state.
	/// </summary>
	private IEnumerator _coMySuccessRewardAnimation()
	{
		_AnimMyReward.SetActive(true);

		_MyRewardIconPos.transform.localScale = new Vector3(5, 5, 5);

		LeanTween.scale(_MyRewardIconPos.gameObject, Vector3.one, 0.3f);

		yield return new WaitForSeconds(0.3f);

		_MyRewardIconPos.transform.localScale = new Vector3(1, 1, 1);

		// The effect exists only when _coStageClear created it for a local reward.
		if( _MYRewardEffect != null )
			_MYRewardEffect.SetActive(true);

		yield return new WaitForSeconds(0.7f);
	}

	/// <summary>
	/// Parents the shine under the icon anchor, slightly offset on z, and copies its layer so it
	/// renders with the icon; it starts hidden until the pop ends.
	/// </summary>
	void _CreateMyRewardEffect()
	{
		if (_MYRewardEffect != null)
			Destroy(_MYRewardEffect);

		_MYRewardEffect = (GameObject)BundleManager.InstantiateObject("gemShineEffect");
		_MYRewardEffect.transform.parent = _MyRewardIconPos;
		_MYRewardEffect.transform.localPosition = new Vector3(0, 0, 1);
		_MYRewardEffect.transform.localScale = Vector3.one;
		NGUITools.SetLayer(_MYRewardEffect, _MyRewardIconPos.gameObject.layer);

		_MYRewardEffect.transform.FindChild("Particle System").GetComponent<ParticleSystem>().startSize = 0.8f;

		_MYRewardEffect.SetActive( false );
	}

	/// <summary>
	/// Both handlers end the raid through PartyPlayManager and load MenuMain; they differ only in
	/// the top menu chosen next.
	/// </summary>
	void MessageGoToMainMenu()
	{
		if (_IsAnimationPlaying)
			return;

		UIClose();

		PartyPlayManager.instance.OnEndStageRaid();

		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	void MessageGoToLobby()
	{
		if (_IsAnimationPlaying)
			return;

		UIClose();

		PartyPlayManager.instance.OnEndStageRaid();

		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.PartyPlay;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	/// <summary>
	/// Called with false on every open and on Clear so each reveal starts from hidden sections.
	/// </summary>
	void _AnimGameObjectActive(bool b)
	{
		_AnimClearTime.SetActive(b);
		_AnimAttendRewardCount.SetActive(b);
		_AnimExp.SetActive(b);
		_AnimMyReward.SetActive(b);
		_AnimMember1Reward.SetActive(b);
		_AnimMember2Reward.SetActive(b);
		_AnimTip.SetActive(b);
		_AnimMainMenuBtn.SetActive(b);
		_AnimLobbyBtn.SetActive(b);
	}

	/// <summary>
	/// Removes runtime icons and the effect; fields hold destroyed references, which Unity's null
	/// check treats as null.
	/// </summary>
	public override void AllDestroyBox()
	{
		if (_MyRewardIcon != null)
			Destroy(_MyRewardIcon);

		if (_Member1RewardIcon != null)
			Destroy(_Member1RewardIcon);

		if (_Member2RewardIcon != null)
			Destroy(_Member2RewardIcon);

		if (_MYRewardEffect != null)
			Destroy(_MYRewardEffect);
	}

	/// <summary>
	/// Returns false to refuse clearing while the reveal sequence is running.
	/// </summary>
	protected override bool Clear()
	{
		if (_IsAnimationPlaying)
			return false;

		_UI.SetActive(false);
		_AnimGameObjectActive(false);

		return true;
	}
}
