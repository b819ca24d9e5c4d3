/*
 * Runs one popup that serves three flows: renaming the player, renaming the guild, and deleting
 * the account. OpenUI finds the child widgets once, then UIReset loads the per-flow length limit,
 * price, texts and button layout. The action button stays dimmed and unclickable until the
 * agreement box is ticked. Submitted input is copied into the input label. The button reads that
 * label and dispatches on the stored flow type to a handler that validates it and shows error or
 * confirm dialogs. On the server's reply, the handler updates local state, deducts crystals and
 * closes the window.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using static Definition;

/// <summary>
/// Overrides give the window's anchor path, its prefab name, and a local position of (0, 0, -100).
/// </summary>
public class NickNameChangeWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return MenuUIMidleAnchor; } }
	public override string PrefabName { get { return  "NickNameChangeWindow"; } }

	public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3 (0f, 0f, -100f); } }
}

public class NickNameChangeWindow : BasicMainUI<NickNameChangeWindow, NickNameChangeWindowAttribute>
{
	/// <summary>
	/// UIPrefabs
	/// </summary>
	private UILabel _lblTitle;
	private UIInput _Input;
	/// <summary>
	/// Holds either the submitted text or the prompt; MessageNameChange reads the name to act on
	/// from this label, not from the input widget.
	/// </summary>
	private UILabel _lblInputlabel;
	private UICheckbox _chkCancellation;
	private UILabel _CancellationLabel;
	/// <summary>
	/// Disabled together with the dimming in CheckAndChangeBtnSetting, so the button can't be
	/// pressed before agreement is given.
	/// </summary>
	private BoxCollider _ChangeBtnCollider;
	private UISprite _ChangeBtnBG;
	private UISprite _ChangeBtnImgae;
	private UILabel _ChangeBtnCount;
	private UILabel _ChangeBtnChange;

	/// <summary>
	/// UI별 세팅 값
	/// </summary>
	public enum UIType
	{
		UserNickName = 0,//유저 닉네임
		GuildName,//길드 명
		DeactivateAccount,//계정 탈퇴
	}

	/// <summary>
	/// Set in UIReset and read by MessageNameChange to pick which handler runs.
	/// </summary>
	private UIType		_UIType;			//라디오 테스트 팝업이 수행할 기능 분류자

	/// <summary>
	/// Only drives the button layout and count text in UIReset; the rename handlers check and
	/// deduct their own fixed amounts (100 and 200).
	/// </summary>
	private int			_PriceCrystal;		//요구 크리스탈
	/// <summary>
	/// Prompt text, put into the input label whenever that label is empty.
	/// </summary>
	private string		_InputLabel;		//입력 안내 문구


//	////////////////////////////////////////// Function

	/// <summary>
	/// UI 열릴때 Prefabs 획득
	/// </summary>
	bool isSettingPrefabs = false;
	/// <summary>
	/// Looks up child widgets by fixed paths once per instance; the flag makes later opens skip the
	/// lookups. It must run before UIReset, which writes to these fields.
	/// </summary>
	void SettingPrefabs()
	{
		if (this.isSettingPrefabs)
			return;
		
		this._lblTitle = this.transform.Find ("lblTitle").GetComponent<UILabel> ();
		this._Input = this.transform.Find ("Sub/Input").GetComponent<UIInput> ();
		this._lblInputlabel = this.transform.Find ("Sub/Input/Label").GetComponent<UILabel> ();
		this._chkCancellation = this.transform.Find ("Sub/Cancellation/Checkbox").GetComponent<UICheckbox> ();
		this._CancellationLabel = this.transform.Find ("Sub/Cancellation/Label").GetComponent<UILabel> ();


		this._ChangeBtnCollider = this.transform.Find ("ChangeBtn/BG").GetComponent<BoxCollider> ();
		this._ChangeBtnBG = this.transform.Find ("ChangeBtn/BG").GetComponent<UISprite> ();
		this._ChangeBtnImgae = this.transform.Find ("ChangeBtn/CrystalImage").GetComponent<UISprite> ();
		this._ChangeBtnCount = this.transform.Find ("ChangeBtn/lblCount").GetComponent<UILabel> ();
		this._ChangeBtnChange = this.transform.Find ("ChangeBtn/lblChange").GetComponent<UILabel> ();

		this.isSettingPrefabs = true;
	}

	/// <summary>
	/// Order matters: widgets are resolved, then per-type state is loaded, the emptied label gets
	/// the prompt, and the button state is applied. The button therefore starts dimmed, because
	/// UIReset unticks the agreement box.
	/// </summary>
	public void OpenUI(UIType _type)
	{
		UIOpen(OPTION.UICloser);

		SettingPrefabs ();
		UIReset (_type);
		UIRefresh ();
		CheckAndChangeBtnSetting ();
	}

	private void UIReset(UIType _type)
	{
		this._UIType = _type;
		// Clearing the label here lets UIRefresh put the new type's prompt into it.
		this._lblInputlabel.text = string.Empty;
		this._chkCancellation.isChecked = false;


		switch (this._UIType)
		{
		case UIType.UserNickName://유저 닉네임

			this._Input.maxChars = 8;
			this._PriceCrystal = 100;
			this._lblTitle.text = GetLoc.Get("_NickNameChange_");
			// The placeholders take the allowed length range, 2 to 8 here, matching the checks in
			// UserNameChange.
			this._InputLabel = string.Format (GetLoc.Get ("_InputChangeNickName_"), 2, 8);
			this._ChangeBtnChange.text = GetLoc.Get ("_Change_");
			this._CancellationLabel.text = GetLoc.Get ("_청약철회불가동의_");
			break;

		case UIType.GuildName://길드명

			this._Input.maxChars = 10;
			this._PriceCrystal = 200;
			this._lblTitle.text = GetLoc.Get("_GuildNameChange_");
			this._InputLabel = string.Format (GetLoc.Get ("_InputChangeNickName_"), 2, 10);
			this._ChangeBtnChange.text = GetLoc.Get ("_Change_");
			this._CancellationLabel.text = GetLoc.Get ("_청약철회불가동의_");
			break;

		case UIType.DeactivateAccount://계정 탈퇴

			// Deletion is free, so the price of 0 selects the confirm-icon layout below.
			this._Input.maxChars = 8;
			this._PriceCrystal = 0;
			this._lblTitle.text = GetLoc.Get("계정탈퇴_타이틀");
			this._InputLabel = GetLoc.Get("_InputMyNickName_");
			this._ChangeBtnChange.text = GetLoc.Get ("확인");
			this._CancellationLabel.text = GetLoc.Get ("_계정삭제동의_");
			break;
		}

		// A priced button is wider (230 vs 180) to fit the crystal count, with the icon and label
		// moved outward. For example, the guild flow at 200 shows "200" beside the crystal icon.
		if (this._PriceCrystal > 0) {
			//가격이 지불 되어야합니다.
			this._ChangeBtnCount.text = this._PriceCrystal.ToString();
			this._ChangeBtnImgae.spriteName = "IconCrystal";

			this._ChangeBtnBG.transform.localScale = new Vector3 (230f, 70f, 1f);
			this._ChangeBtnImgae.transform.localPosition = new Vector3 (-80f, 0f, 0f);
			this._ChangeBtnChange.transform.localPosition = new Vector3 (47.63f, -2f, 0f);
		} else {
			//가격이 없는 무료 이용권
			this._ChangeBtnCount.text = string.Empty;
			this._ChangeBtnImgae.spriteName = "iconConfirm";

			this._ChangeBtnBG.transform.localScale = new Vector3 (180f, 70f, 1f);
			this._ChangeBtnImgae.transform.localPosition = new Vector3 (-55f, 0f, 0f);
			this._ChangeBtnChange.transform.localPosition = new Vector3 (20f, -2f, 0f);
		}
	}

	/// <summary>
	/// UI 리프레쉬.
	/// </summary>
	private void UIRefresh()
	{
		// Only fills an empty label, so text that was already submitted is kept.
		if (string.IsNullOrEmpty (this._lblInputlabel.text))
			this._lblInputlabel.text = this._InputLabel;
	}

	/// <summary>
	/// Enabled state follows the agreement box: ticked gives full alpha and an active collider;
	/// unticked gives 0.5 alpha and no collider.
	/// </summary>
	private void CheckAndChangeBtnSetting()
	{
		bool isEnable = this._chkCancellation.isChecked;

		this._ChangeBtnCollider.enabled = isEnable;
		this._ChangeBtnBG.alpha = isEnable?1f:0.5f;
		this._ChangeBtnImgae.alpha = isEnable?1f:0.5f;
		this._ChangeBtnCount.alpha = isEnable?1f:0.5f;
		this._ChangeBtnChange.alpha = isEnable?1f:0.5f;
	}

//	////////////////////////////////////////// Happening

	/// <summary>
	/// 메시지 인풋 제출
	/// </summary>
	/// <param name="message">Message.</param>
	private void MessageInputSubmit(string message)
	{
		// An empty submission restores the prompt, so the label is never left blank.
		if (string.IsNullOrEmpty (message))
			this._lblInputlabel.text = this._InputLabel;
		else
			this._lblInputlabel.text = message;


		// Any new text unticks the agreement box, so agreement has to be given again for it.
		this._chkCancellation.isChecked = false;
	}

	/// <summary>
	/// The argument is ignored; CheckAndChangeBtnSetting reads the current box state itself.
	/// </summary>
	private void MessageCancellationCheck(bool b)
	{
		CheckAndChangeBtnSetting ();
	}

	/// <summary>
	/// 버튼 닉네임 수정(데이터 체크 하고 변경 할지를 물어본다).
	/// </summary>
	private void MessageNameChange()
	{
		// If nothing was submitted, this is still the prompt text, which then goes through the
		// same checks as a typed name.
		string changeName = this._lblInputlabel.text;

		switch (this._UIType)
		{
		case UIType.UserNickName ://유저 닉네임
			UserNameChange (changeName);
			break;
		case UIType.GuildName://길드명
			GuildNameChange (changeName);
			break;
		case UIType.DeactivateAccount://계정 탈퇴
			DeleteAccount (changeName);
			break;
		}

	}

	private void MessageClose()
	{
		this.UIClose ();
	}


	/// <summary>
	/// Callback for the crystal-shortage dialog. Only Yes closes this window and hands the answer
	/// on to the shop flow; any other answer leaves the window open.
	/// </summary>
	private void ClosAndMoveCrystalShop(ConfirmUI.QueryType quaryType)
	{
		//닫기 옵션시 상점으로 넘어가도록 합니다.
		if (quaryType == ConfirmUI.QueryType.Yes) {
			MessageClose();
			CashBuyWindow.InsufficientCrystalkFn(quaryType);
		}
	}

	/// <summary>
	/// Nothing to clear here, since UIReset rebuilds all per-open state each time OpenUI runs.
	/// </summary>
	protected override bool Clear()
	{
		return true;
	}

//	////////////////////////////////////////// FUnction Method

	/// <summary>
	/// 유저 이름 변경
	/// </summary>
	/// <param name="changeUserName">Change user name.</param>
	private void UserNameChange(string changeUserName)
	{
		// Checks run in order, and the first failing one shows a modal error and stops: same as
		// the current name, banned word, invalid characters, length, then crystals.
		if (string.Compare (GHGlobal.UserName, changeUserName) == 0) {
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("ERROR_REASON_ALREADY_EXIST_NICKNAME"), Modalable.ModalType.Modal);
		} else if (GHGlobal.IsIncludeBadWord (changeUserName)) {
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("이름_금칙어체크"), Modalable.ModalType.Modal);
		} else {
			
			int resultValidCheck = 0;

			bool isValidNick = GHGlobal.IsValidNickNameUniCode(changeUserName, out resultValidCheck, false);

			if(!isValidNick){
				ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("이름_특수문자체크"), Modalable.ModalType.Modal);
			}else{

				// resultValidCheck is filled by IsValidNickNameUniCode and must lie in 2 to 8; for
				// example, 9 reports too long and 1 reports too short.
				if (resultValidCheck > 8) {
					ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("ERROR_REASON_NICKNAME_IS_TOO_LONG"), Modalable.ModalType.Modal);
				} else if (resultValidCheck < 2) {
					ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("ERROR_REASON_NICKNAME_IS_TOO_SHORT"), Modalable.ModalType.Modal);
				} else {
					//크리스탈이 부족할 경우
					if (GHGlobal.instance.userInfo.allCrystal < 100) {
						// Yes on this dialog closes the window and moves on to the crystal shop
						// through ClosAndMoveCrystalShop.
						ConfirmUI.confirmUIMap [ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (ClosAndMoveCrystalShop,
							GetLoc.Get ("크리스탈 부족"), GetLoc.Get ("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
					} else {
						
						//닉네임 변경이 가능할 경우
						ConfirmUI.ExcuteFn excuteFn = new ConfirmUI.ExcuteFn ((ConfirmUI.QueryType quaryType) => {
							// Only a Yes answer sends the request; the casts compare the enum
							// values as ints.
							if ((int)quaryType == (int)ConfirmUI.QueryType.Yes)
							{
								// The success callback is the only place local state changes: the
								// nickname, the two name displays, and a 100-crystal deduction
								// (e.g. 350 becomes 250), followed by the done message and close.
								ServerMessage.instance.AccountNickNameChange(GHGlobal.UserName, changeUserName, Protocol.CGNETMESSAGE_RESULT_CHANGE_ACCOUNT_NICKNAME, (byte[] resultData) => {
									
									GHGlobal.instance.userInfo.nickName = changeUserName;
									MenuBtnTopUI.instance.RefreshMainMenuUserNickName ();
									NewOptionGV.instance.RefreshUserNickName ();
									
									GHGlobal.instance.UserCrystal -= 100;
									
									ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("_Info_"), GetLoc.Get ("_이름변경완료_"), Modalable.ModalType.Modal);

									UIClose ();
								});
							}
						});
						// The request is sent from inside the dialog callback, so nothing is sent
						// or deducted until the user confirms.
						ConfirmUI.confirmUIMap [ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (excuteFn, 
							GetLoc.Get ("_Info_"), GetLoc.Get ("_이름변경확인_"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
					}
				}
			}
		}
	}

	/// <summary>
	/// 길드 이름 변경
	/// </summary>
	/// <param name="changeGuildName">Change guild name.</param>
	private void GuildNameChange(string changeGuildName)
	{
		// Same check order as UserNameChange, against the guild's current name and with a range of
		// 2 to 10.
		if (string.Compare (GuildManager.instance.UserGuildInfo.strGuildName, changeGuildName) == 0) {
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("ERROR_REASON_GUILD_CREATE_ALREADY_EXIST_NAME"), Modalable.ModalType.Modal);
		} else if (GHGlobal.IsIncludeBadWord (changeGuildName)) {
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("이름_금칙어체크"), Modalable.ModalType.Modal);
		} else {

			int resultValidCheck = 0;

			bool isValidNick = GHGlobal.IsValidNickNameUniCode(changeGuildName, out resultValidCheck, false);

			if(!isValidNick){
				ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("이름_특수문자체크"), Modalable.ModalType.Modal);
			}else{

				// One message covers both bounds; for example, counts of 1 or 11 both fail here.
				if (resultValidCheck < 2 || resultValidCheck > 10) {
					ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"), 
						GetLoc.Get ("ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"), Modalable.ModalType.Modal);
				} else {
					//크리스탈이 부족할 경우
					if (GHGlobal.instance.userInfo.allCrystal < 200) {
						ConfirmUI.confirmUIMap [ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (ClosAndMoveCrystalShop,
							GetLoc.Get ("크리스탈 부족"), GetLoc.Get ("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
					} else {
						//닉네임 변경이 가능할 경우
						ConfirmUI.ExcuteFn excuteFn = new ConfirmUI.ExcuteFn ((ConfirmUI.QueryType quaryType) => {
							if ((int)quaryType == (int)ConfirmUI.QueryType.Yes)
							{
								// On the server's reply, the guild name is updated locally, 200
								// crystals are deducted, the done message is shown and the window
								// closes.
								ServerMessage.instance.GuildNameChange(changeGuildName, Protocol.CGNETMESSAGE_RESULT_GUILD_NAME_CHANGE, (byte[] resultData) => {

									GuildManager.instance.GuildNameChange(changeGuildName);
	
									GHGlobal.instance.UserCrystal -= 200;
									
									ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("_Info_"), GetLoc.Get ("_이름변경완료_"), Modalable.ModalType.Modal);
									UIClose ();
								});
							}
						});
						ConfirmUI.confirmUIMap [ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (excuteFn, 
							GetLoc.Get ("_Info_"), GetLoc.Get ("_이름변경확인_"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
					}
				}
			}
		}
	}

	/// <summary>
	/// 계정을 삭제 한다.
	/// </summary>
	/// <param name="myName">My name.</param>
	private void DeleteAccount(string myName)
	{
		// The typed text must equal the current user name exactly before the withdrawal
		// confirmation appears.
		if (GHGlobal.UserName.CompareTo (myName) != 0) {
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("입력_오류"), GetLoc.Get ("_NameMismatch_"), Modalable.ModalType.Modal);
		} else {
			

			// The confirm dialog gets NewOptionGV's WithdrawAccount as its callback; this window
			// does not close itself on this path.
			ConfirmUI.confirmUIMap [ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (NewOptionGV.instance.WithdrawAccount, GetLoc.Get ("계정탈퇴_타이틀"),
				GetLoc.Get ("계정탈퇴_내용"), Modalable.ModalType.Modal);
		}
	}
}
