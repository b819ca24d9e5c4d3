/*
 * Runs one input window in two modes chosen by Init: entering a coupon code and registering a
 * recommender by nickname. Coupon mode checks the code locally and sends it to the server, and
 * OnRegisterCoupon reports the reply. Recommender mode first asks the server for existing
 * recommender data; ReceiveRecommenderInfo caches the reply in static fields shared by every
 * instance, and InitRecommenderInfo switches between the input view and the view that shows a
 * stored nickname. MessageConfirm routes the confirm action by mode, and while enabled the window
 * puts MessageClose on GHGlobal's closer stack.
 */
using static Server.MsgStruct;
using System;
using UnityEngine;

public class CouponUI : GHSingleton<CouponUI, CouponUIAttribute>
{
	/// <summary>
	/// With None, Init's mode switch sets up nothing beyond clearing the recommend count.
	/// </summary>
	public enum CouponUIType
	{
		None,
		Coupon,
		recommender
	}

	private TextMesh title;

	private TextMesh guideText;

	private Transform afterinput;

	private Transform beforeinput;

	private GameObject buttonCancel;

	private TextMesh recommenderNickname;

	private TextMesh recommendCount;

	private UILabel inputLabel;

	private CouponUI.CouponUIType couponUIType;

	private bool isAttendBounsWindowOn;

	/// <summary>
	/// Set after the first lookup of child objects, so later Init calls reuse the cached
	/// references.
	/// </summary>
	private bool initPrefab;

	/// <summary>
	/// While this is false, every Init in recommender mode sends a new request to the server.
	/// </summary>
	private static bool receiveRecommenderInfo = false;

	/// <summary>
	/// -1 means nothing has been received yet. MessageConfirm treats both 0 and -1, with no
	/// recommender nickname, as having no recommender.
	/// </summary>
	private static long recommenderUserUID = -1L;

	/// <summary>
	/// Filled from the server reply or from a successful registration; a non-empty value makes
	/// MessageConfirm close the window instead of registering again.
	/// </summary>
	private static string recommenderUserNickname = string.Empty;

	private static int nCountRecommendMe = 0;

	private string sendName;

	/// <summary>
	/// Placed in the input field each time Init opens coupon mode.
	/// </summary>
	public string tempCouponID = "123456789012";

	private void OnEnable()
	{
		GHGlobal.UICloser uICloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.MessageClose);
		uICloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uICloser);
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
		// Closing the window while the tutorial is on the step with index 3600 meets that step's
		// completion condition.
		if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 3600)
		{
			TutorialProcess.instance.CompleteCondition = true;
		}
	}

	public void Init(CouponUI.CouponUIType couponUIType, bool isAttendBounsWindowOn = false)
	{
		// Lookups run only on the first Init; recommenderNickname is found under afterinput and
		// inputLabel under beforeinput, so those two must be found first.
		if (!this.initPrefab)
		{
			this.title = base.transform.Find("Title").GetComponent<TextMesh>();
			this.guideText = base.transform.Find("GuideText").GetComponent<TextMesh>();
			this.afterinput = base.transform.Find("AfterInput");
			this.beforeinput = base.transform.Find("BeforeInput");
			this.buttonCancel = base.transform.FindChild("ButtonCancel").gameObject;
			this.recommenderNickname = this.afterinput.Find("RecommenderNickname").GetComponent<TextMesh>();
			this.recommendCount = base.transform.FindChild("RecommendCount").GetComponent<TextMesh>();
			this.inputLabel = this.beforeinput.Find("Input/InputText").GetComponent<UILabel>();
			this.initPrefab = true;
		}
		this.isAttendBounsWindowOn = isAttendBounsWindowOn;
		this.couponUIType = couponUIType;
		StagePropertie.RegisteUnload(this, false, null);
		this.recommendCount.text = string.Empty;
		switch (couponUIType)
		{
		case CouponUI.CouponUIType.Coupon:
			this.title.text = GetLoc.Get("쿠폰번호를 입력해주세요.");
			this.guideText.text = GetLoc.Get("쿠폰_가이드");
			this.beforeinput.gameObject.SetActive(true);
			this.afterinput.gameObject.SetActive(false);
			this.buttonCancel.SetActive(false);
			this.inputLabel.text = this.tempCouponID;
			break;
		case CouponUI.CouponUIType.recommender:
			UnityEngine.Debug.Log("receiveRecommenderInfo = " + CouponUI.receiveRecommenderInfo);
			// Until the reply arrives only the title and cancel button are shown;
			// ReceiveRecommenderInfo then fills the view.
			if (!CouponUI.receiveRecommenderInfo)
			{
				this.title.text = GetLoc.Get("추천인 정보를 받아오고 있습니다.");
				this.guideText.text = string.Empty;
				this.buttonCancel.SetActive(true);
				this.afterinput.gameObject.SetActive(false);
				this.beforeinput.gameObject.SetActive(false);
				ServerMessage.instance.RequestWhoDidIRecommend(Definition.Protocol.CGNETMESSAGE_RESULT_WHO_DID_I_RECOMMEND, new ServerMessage.CallBackFn(this.ReceiveRecommenderInfo));
			}
			break;
		}
	}

	/// <summary>
	/// Clears the input, resets IsActiveRecommendedUserUI and, if Init was passed
	/// isAttendBounsWindowOn, starts the attendance check before hiding.
	/// </summary>
	private void MessageClose()
	{
		this.inputLabel.text = string.Empty;
		GHGlobal.instance.IsActiveRecommendedUserUI = false;
		if (this.isAttendBounsWindowOn)
		{
			base.StartCoroutine(StagePropertie.instance.CheckAttendEvent(true));
		}
		base.gameObject.SetActive(false);
	}

	private void MessageConfirm()
	{
		UnityEngine.Debug.Log("couponUIType = " + this.couponUIType);
		UnityEngine.Debug.Log("recommenderUserUID = " + CouponUI.recommenderUserUID);
		switch (this.couponUIType)
		{
		case CouponUI.CouponUIType.Coupon:
			this.CouponConfirm();
			break;
		case CouponUI.CouponUIType.recommender:
			// Registration runs only when no recommender is known: UID 0 or -1 and an empty
			// nickname. After a reply with UID 0 and no nickname, the typed name is sent; once a
			// registration stores a nickname, confirming just closes.
			if ((CouponUI.recommenderUserUID == 0L || CouponUI.recommenderUserUID == -1L) && string.IsNullOrEmpty(CouponUI.recommenderUserNickname))
			{
				this.RecommendUserConfirm();
			}
			else
			{
				this.MessageClose();
			}
			break;
		}
	}

	private void RecommendUserConfirm()
	{
		this.sendName = this.inputLabel.text;
		// Accepts 2 to 8 characters inclusive: "A" is rejected, while an 8-character name goes on
		// to the self check.
		if (this.sendName.Length < 2 || this.sendName.Length > 8)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), string.Format(GetLoc.Get("CouponUI_글자길이제한"), 8), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		// Exact, case-sensitive comparison with the player's own name.
		if (this.sendName == GHGlobal.UserName)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("자신을 초대 할 수 없습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		UnityEngine.Debug.Log("서버에 추천인 등록을 하자.");
		ServerMessage.instance.RegisterRecommender(this.sendName, Definition.Protocol.CGNETMESSAGE_RESULT_REGISTER_RECOMMENDER, new ServerMessage.CallBackFn(this.OnReceiveRegisterRecommender));
	}

	private void OnReceiveRegisterRecommender(byte[] receiveByte)
	{
		SMESSAGE_RESULT_REGISTER_RECOMMENDER sMESSAGE_RESULT_REGISTER_RECOMMENDER = new SMESSAGE_RESULT_REGISTER_RECOMMENDER(receiveByte);
		// Every result other than 1 is shown as a no-such-user error.
		if (sMESSAGE_RESULT_REGISTER_RECOMMENDER.nResult != 1)
		{
			ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(GHGlobal.ErrorComfirmCB), GetLoc.Get("에러"), string.Format(GetLoc.Get("해당유저없음"), new object[0]), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_RegisterRecommend_Title"), string.Format(GetLoc.Get("초대_내용_보상획득"), 10), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		// Adds the 10-crystal reward to the local count, the same 10 shown in the message.
		GHGlobal.instance.UserCrystal += 10;
		// Caching the name makes the next MessageConfirm close the window; the UID keeps its last
		// received value.
		CouponUI.recommenderUserNickname = this.sendName;
		UnityEngine.Debug.Log(string.Format("recommenderUserUID={0}, recommenderUserNickname={1}, nCountRecommendMe={2}", CouponUI.recommenderUserUID, CouponUI.recommenderUserNickname, CouponUI.nCountRecommendMe));
		this.InitRecommenderInfo(CouponUI.recommenderUserUID, this.sendName, CouponUI.nCountRecommendMe);
	}

	public void ReceiveRecommenderInfo(byte[] receiveByte)
	{
		SMESSAGE_RESULT_WHO_DID_I_RECOMMEND sMESSAGE_RESULT_WHO_DID_I_RECOMMEND = new SMESSAGE_RESULT_WHO_DID_I_RECOMMEND(receiveByte);
		// Static, so windows opened later show the same data without a new reply.
		CouponUI.recommenderUserUID = sMESSAGE_RESULT_WHO_DID_I_RECOMMEND.eidRecommender;
		CouponUI.recommenderUserNickname = sMESSAGE_RESULT_WHO_DID_I_RECOMMEND.strNickName;
		CouponUI.nCountRecommendMe = sMESSAGE_RESULT_WHO_DID_I_RECOMMEND.nCountRecommendMe;
		this.InitRecommenderInfo(CouponUI.recommenderUserUID, CouponUI.recommenderUserNickname, CouponUI.nCountRecommendMe);
	}

	private void InitRecommenderInfo(long recommnderUserUID, string _recommenderNickname, int recommendCount)
	{
		this.guideText.text = GetLoc.Get("추천인_한번만등록가능");
		// Unity's implicit bool check skips references whose objects are missing or destroyed.
		if (this.buttonCancel)
		{
			this.buttonCancel.SetActive(false);
		}
		if (this.recommendCount)
		{
			this.recommendCount.text = string.Format("{0} {1}", GetLoc.Get("추천받은 횟수:"), recommendCount);
		}
		// An empty nickname means no recommender yet, so the input view is shown; otherwise the
		// nickname is written into the afterinput view.
		if (string.IsNullOrEmpty(_recommenderNickname))
		{
			this.title.text = GetLoc.Get("추천인을 입력해 주세요.");
			if (this.afterinput)
			{
				this.afterinput.gameObject.SetActive(false);
			}
			if (this.beforeinput)
			{
				this.beforeinput.gameObject.SetActive(true);
			}
		}
		else
		{
			if (this.title)
			{
				this.title.text = GetLoc.Get("내가 추천한 유저");
			}
			if (this.afterinput)
			{
				this.afterinput.gameObject.SetActive(true);
			}
			if (this.beforeinput)
			{
				this.beforeinput.gameObject.SetActive(false);
			}
			if (this.recommenderNickname)
			{
				this.recommenderNickname.text = _recommenderNickname;
			}
		}
	}

	private void CouponConfirm()
	{
		UnityEngine.Debug.Log("MessageCouponConfirm : " + this.inputLabel.text);
		string text = this.inputLabel.text;
		// A code must be exactly 16 characters long before GHGlobal.IsValidCoupon checks which
		// characters it contains.
		if (text.Length != 16)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), string.Format("{0}\n({1}{2})", GetLoc.Get("쿠폰번호를 입력해주세요."), 16, GetLoc.Get("글자")), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		if (!GHGlobal.IsValidCoupon(text))
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("쿠폰은 숫자/영문으로만 구성되어 있습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}
		ServerMessage.instance.SendCoupon(this.inputLabel.text, Definition.Protocol.CGNETMESSAGE_RESULT_USE_COUPON, new ServerMessage.CallBackFn(this.OnRegisterCoupon));
	}

	private void OnRegisterCoupon(byte[] receiveByte)
	{
		try
		{
			SMESSAGE_RESULT_USE_COUPON sMESSAGE_RESULT_USE_COUPON = new SMESSAGE_RESULT_USE_COUPON(receiveByte);
			int nResult = sMESSAGE_RESULT_USE_COUPON.nResult;
			// A result of 1 means success; only then does the server's strTitle appear and the
			// window close, and on errors it stays open.
			if (nResult != 1)
			{
				ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(GHGlobal.ErrorComfirmCB), GetLoc.Get("입력_오류"), GetLoc.Get("잘못된 쿠폰번호 입니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			}
			else
			{
				ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), sMESSAGE_RESULT_USE_COUPON.strTitle, Modalable.ModalType.Modal, string.Empty, string.Empty, true);
				base.gameObject.SetActive(false);
			}
		}
		catch (Exception ex)
		{
			// An exception while reading the reply or showing the popup is only logged, and the
			// window keeps its state.
			UnityEngine.Debug.LogError(string.Format("L 283 , {0}", ex.Message));
		}
	}
}
