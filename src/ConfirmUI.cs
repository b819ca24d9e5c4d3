/*
 * Shows modal confirmation dialogs and reports which button closed them. Each dialog registers
 * itself in a static registry under the current UI mode and its ConfirmTypes value, and the static
 * helpers look dialogs up there, falling back to a native popup when no dialog is registered. The
 * ShowConfirmUI overloads set the button labels and then pass everything to the ten-argument
 * overload. That overload writes the texts and either enlarges the layout around a UILabel
 * description or restores the layout from cached originals. Confirm, Cancle and MessageClose call
 * the stored callback once with a QueryType and then clear it, while OnEnable and OnDisable add
 * and remove this dialog's entry on the global closer stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ConfirmUI : Modalable
{
	/// <summary>
	/// Shared by every dialog: OnHide runs it once and then clears it, so whichever dialog hides
	/// next uses it up.
	/// </summary>
	public static Action SetNextWindow;
	
	/// <summary>
	/// Used as the registry key for each dialog. Only a few values change behaviour here: the
	/// back-close handler in OnEnable, the child lookups for ItemBuy, the entry-count texts for
	/// PremiumDungeonUseCrystalEnter, and the button labels for defaultConfirm and ItemConfirm.
	/// </summary>
	public enum ConfirmTypes
	{
		defaultConfirm = 0,						//ConfirmUI
		_trainingConfirmUI,						//TrainingConfirmUI
		onlyConfirm,							//OnlyConfirmUI
		confirmClose,							//ConfirmUI(닫기용, ok버튼만 있음)
		NotUseMapKey,							//root에 직접 달아서 사용중
		ItemBuy,								//상점에서 아이템 살때 확인 창
		guardianConfigConfirm,					//수호신 배치 창이 열리면 에러메세지 대신 배치중이니까 끄라고 뜨게.(침팬지,코알라 배치창 갓을 때)
		ShopDefaultConfirmBuyCash,				//상점에서 재화를 구입할 때
		ShopConfirmBuyCash,				//상점에서 재화를 구입할 때
		ShopShortageCrystalConfirmBuyCash,		//상점에서 재화 구입할 때 크리스탈이 부족할 경우
		RetryOneMoreBox,						//길드 보스 레이드 1회 재도전하기 (박스 보상)	 
		PremiumDungeonUseCrystalEnter,			//던전이나 경비대 입장 시 10회 넘어갈 때
        ItemConfirm,			// 기존 이펙트 의 ContentConfirm 타입을 이곳에 병합하였다.
	}
	public TextMesh description;
	public TextMesh description1;
	public TextMesh description2;
	public TextMesh description3;
	public TextMesh title;
	/// <summary>
	/// Found lazily in OnEnable as the first TextMesh under ConfirmButton and CancelButton; they
	/// stay null if those children are missing.
	/// </summary>
	TextMesh confirmTextMesh;
	TextMesh cancelTextMesh;

	/// <summary>
	/// Registry key for this dialog within its UI mode; if a second dialog registers with the same
	/// key, it replaces the first and a warning is logged.
	/// </summary>
	public ConfirmTypes confirmName;
	public bool disableOnAwake;

	/// <summary>
	/// Outer key is the UI mode and inner key is the dialog type. The map is static, so entries
	/// outlive scenes until OnDestroy removes them.
	/// </summary>
	public static Dictionary<UISceneType, Dictionary<ConfirmTypes, ConfirmUI>> ConfirmUIMaps = new Dictionary<UISceneType, Dictionary<ConfirmTypes, ConfirmUI>>();

	protected override void OnAwake()
	{
		base.OnAwake();
		// SceneEnd then runs at every scene end and drops the pending callback, so a callback from
		// a finished scene cannot fire later.
		StagePropertie.OnEndSceneExecuteRepeat.Add(SceneEnd);
	}

	public void SceneEnd()
	{
		// When m_go is null, the handler removes itself from the scene-end list and leaves the
		// callback untouched.
		if (m_go == null)
		{
			StagePropertie.OnEndSceneExecuteRepeat.Remove(SceneEnd);
			return;
		}
		excuteFunction = null;
	}

	/// <summary>
	/// Uses the onlyConfirm dialog of the current UI mode when one is registered; otherwise only
	/// the title, description and callback reach the native popup, and the modal type and button
	/// strings are dropped.
	/// </summary>
	public static void ShowOnlyConfirm(ExcuteFn excuteFn, string title, string description, Modalable.ModalType modalType = ModalType.Modal, string confirmBtnString = "", string cancelBtnString= "", bool useLabel =true)
	{
		if (confirmUIMap != null && confirmUIMap.ContainsKey(ConfirmTypes.onlyConfirm))
		{
			confirmUIMap[ConfirmTypes.onlyConfirm].ShowConfirmUI(excuteFn, title, description, modalType, confirmBtnString, cancelBtnString, useLabel);
		}
		else
		{
			ServerMessage.ShowNativePopupMessage(title, description, excuteFn);
		}
	}
	/// <summary>
	/// Same lookup and fallback as ShowOnlyConfirm, but for the defaultConfirm dialog.
	/// </summary>
	public static void ShowDefaultConfirm(ExcuteFn excuteFn, string title, string description, Modalable.ModalType modalType = ModalType.Modal, string confirmBtnString = "", string cancelBtnString = "", bool useLabel = true)
	{
		if (confirmUIMap != null && confirmUIMap.ContainsKey(ConfirmTypes.defaultConfirm))
		{
			confirmUIMap[ConfirmTypes.defaultConfirm].ShowConfirmUI(excuteFn, title, description, modalType, confirmBtnString, cancelBtnString, useLabel);
		}
		else
		{
			ServerMessage.ShowNativePopupMessage(title, description, excuteFn);
		}
	}

	/// <summary>
	/// Only reaches dialogs of the current UI mode, because confirmUIMap resolves per mode;
	/// callbacks are not invoked here.
	/// </summary>
	public static void AllConfirmClose() 
	{
		foreach (KeyValuePair<ConfirmTypes, ConfirmUI> item in confirmUIMap)
		{
			item.Value.ExcuteHide();
		}
	}

	/// <summary>
	/// Creates an empty inner dictionary the first time a mode is asked for, so callers get a
	/// dictionary to query or fill.
	/// </summary>
	public static Dictionary<ConfirmTypes, ConfirmUI> confirmUIMap
	{
		get
		{
			UISceneType uiMode = StagePropertie.GetUIMode();
			if (ConfirmUIMaps.ContainsKey(uiMode) == false)
			{
				ConfirmUIMaps[uiMode] = new Dictionary<ConfirmTypes, ConfirmUI>();
			}
			return ConfirmUIMaps[uiMode];
		}
	}

	void Start()
	{
		// Registers under the current UI mode with a warning when nothing called InitInstance
		// before Start.
		if (!bInitInstace)
		{
			Debug.LogWarning(string.Format("{0} 지훈에게 로그를 보내주세요", name), transform);
			InitInstance(StagePropertie.GetUIMode());
		}
	}

	bool bInitInstace = false;
	public void InitInstance(UISceneType parentType)
	{
		bInitInstace = true;
		// Later registration wins; the warnings point at both this transform and the one it
		// replaces.
		if (confirmUIMap.ContainsKey(confirmName) && confirmUIMap[confirmName] != null)
		{
			Debug.LogWarning(string.Format("이미 같은 타입의 ConfirmUI가 있습니다. 타입을 바꾸세요. {0}", confirmName), transform);
			Debug.LogWarning("기존타입", transform);
			Debug.LogWarning("위와 같은 타입", confirmUIMap[confirmName].transform);
		}
		confirmUIMap[confirmName] = this;

		// ItemBuy fills any unassigned reference from fixed child paths; these paths must exist,
		// or GetComponent is called on a null transform.
		if (confirmName == ConfirmTypes.ItemBuy)
		{
			if (cashTypeIcon == null)
			{
				cashTypeIcon = transform.FindChild("ConfirmButton/cashTypeIcon").GetComponent<UISprite>();
			}
			if (cost == null)
			{
				cost = transform.FindChild("ConfirmButton/cost").GetComponent<TextMesh>();
			}
			if (itemIcon == null)
			{
				itemIcon = transform.FindChild("Item/itemIcon").GetComponent<UITexture>();
			}
		}
	}

	/// <summary>
	/// Child transforms and their scale or position as first found, captured once by InitPrefab.
	/// Every layout change in ShowConfirmUI starts from these originals, so showing a dialog again
	/// does not stack offsets.
	/// </summary>
	UILabel descriptionUILabel;
	Transform boxSprite;
	Transform boxSprite2;
	Transform spriteBgBlack;
	Transform confirmButton;
	Transform cancleButton;
	Transform textTitle;
	Transform textTitleUnderLine;
	Vector3 boxSpritelocalScale;
	Vector3 boxSprite2localScale;
	Vector3 spriteBgBlacklocalScale;
	Vector3 confirmButtonlocalPosition;
	Vector3 cancleButtonlocalPosition;
	Vector3 textTitlelocalPosition;
	Vector3 textTitleUnderLinelocalPosition;
	bool initPrefab = false;
	void InitPrefab()
	{
		// Runs only once per object; children that are not found stay null and are skipped
		// everywhere later.
		if (initPrefab == false)
		{				
			Transform temp;
			//- "LabelDescription" <- description Label
			temp = transform.FindChild("LabelDescription");
			descriptionUILabel = null;
			if (temp != null)
			{
				descriptionUILabel = temp.GetComponent<UILabel>();
			}

			boxSprite = transform.FindChild("BoxSprite");
			if(boxSprite)
			{
				boxSpritelocalScale = boxSprite.localScale;
			}
			boxSprite2 = transform.FindChild("BoxSprite2");
			if(boxSprite2)
			{
				boxSprite2localScale = boxSprite2.localScale;
			}
			spriteBgBlack = transform.FindChild("Sprite (bgBlack)");
			if(spriteBgBlack)
			{
				spriteBgBlacklocalScale = spriteBgBlack.localScale;
			}
			confirmButton = transform.FindChild("ConfirmButton");
			if(confirmButton)
			{
				confirmButtonlocalPosition = confirmButton.localPosition;
			}
			cancleButton = transform.FindChild("CancelButton");
			if(cancleButton)
			{
				cancleButtonlocalPosition = cancleButton.localPosition;
			}
			textTitle = transform.FindChild("TextTitle");
			if(textTitle)
			{
				textTitlelocalPosition = textTitle.localPosition;
			}
			textTitleUnderLine = transform.FindChild("TextTitleUnderLine");
			if(textTitleUnderLine)
			{
				textTitleUnderLinelocalPosition = textTitleUnderLine.localPosition;
			}
			
			initPrefab = true;
		}
	}

	void OnEnable()
	{
		InitPrefab();

		if (confirmTextMesh == null)
		{
			Transform confirmButton = transform.FindChild("ConfirmButton");
			if (confirmButton)
			{
				confirmTextMesh = confirmButton.GetComponentInChildren<TextMesh>();
			}
		}
		if (cancelTextMesh == null)
		{
			Transform cancelButton = transform.FindChild("CancelButton");
			if (cancelButton)
			{
				cancelTextMesh = cancelButton.GetComponentInChildren<TextMesh>();
			}
		}

		// Back-close handling by type: confirmClose reports Close, onlyConfirm and
		// ShopConfirmBuyCash report Yes through Confirm, and every other type reports No through
		// Cancle. The entry is keyed by instance ID, so OnDisable can remove exactly this one.
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		switch (confirmName)
		{
			case ConfirmTypes.confirmClose:
				closer.closeFn = MessageClose;
				break;
			case ConfirmTypes.onlyConfirm:
			case ConfirmTypes.ShopConfirmBuyCash:
				closer.closeFn = Confirm;
				break;
			case ConfirmTypes.ItemConfirm:
				closer.closeFn = Cancle;
				break;
			default:
				closer.closeFn = Cancle;
				break;
		}
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);

		if(GHGlobal.instance){
			// Set true on every enable and false on every disable, whatever other dialogs are
			// still open.
			GHGlobal.instance.Set_isLiveConfirmUI(true);
		}
	}
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		
		if(GHGlobal.instance){
			GHGlobal.instance.Set_isLiveConfirmUI(false);
		}
	}

	protected virtual void OnDestroy()
	{
		// Unregisters only where this object is the stored dialog for its type in a mode; a
		// different dialog under the same key is left in place.
		GHGlobal.Release(itemIcon);
		StagePropertie.OnEndSceneExecuteRepeat.Remove(SceneEnd);

		foreach (KeyValuePair<UISceneType, Dictionary<ConfirmTypes, ConfirmUI>> i in ConfirmUIMaps)
		{
			if (i.Value == null)
			{ }
			else if (i.Value.ContainsKey(confirmName) && i.Value[confirmName] == this)
			{
				i.Value.Remove(confirmName);
			}
		}
	}

	public void ShowConfirmUI(ExcuteFn excuteFn, string title, string description, string description1, string description2, string description3, ModalType modalType, string confirmButtonTitle = "", string cancelButtonTitle = "", bool useLabel = true)
	{
		// Core overload: activates the whole hierarchy and replaces any pending callback without
		// calling it.
		this.modalType = modalType;
		if(GHGlobal.ShowDebugLog)
			print(string.Format("{0}, {1}, {2}, {3}, {4}", title, description, description1, description2, description3));
		gameObject.SetActiveRecursively(true);
		ExcuteFunction = excuteFn;
		this.title.text = title;

		// Description 의 <size=20> 되어 있으면 description로 출력하지 않는다.
		if(description.IndexOf("</size>") != -1) {
			useLabel = false;
		}
		// LabelDescription로 출력되지 않는 예외일 경우..
		else if(!string.IsNullOrEmpty(description1) || !string.IsNullOrEmpty(description2) || !string.IsNullOrEmpty(description3)) {
			useLabel = false;
		}
		else if(confirmName != ConfirmTypes.onlyConfirm && confirmName != ConfirmTypes.defaultConfirm){
			useLabel = false;
		}
		
		// Builds a LabelDescription child when none was found, even if the label will not be used;
		// after that the field stays set, so this happens only once per object.
		if (descriptionUILabel == null)
		{
			GameObject labelDescription = new GameObject("LabelDescription");
			labelDescription.transform.parent = transform;
			labelDescription.transform.localScale = new Vector3(20f, 20f, 1f);
			labelDescription.transform.localPosition = Vector3.zero;
			labelDescription.layer = transform.gameObject.layer;
			GHLocalize ghl = labelDescription.AddComponent<GHLocalize>();
			ghl.dontLocalize = true;

			descriptionUILabel = labelDescription.AddComponent<UILabel>();
			descriptionUILabel.maxLineCount = 20;
			descriptionUILabel.lineWidth = 460;
			descriptionUILabel.shrinkToFit = true;
			descriptionUILabel.supportEncoding = true;
		}
		if (useLabel && descriptionUILabel!= null)
		{
			descriptionUILabel.supportEncoding = true;
			description = TG.GetLabelString(description);
			
			Vector2 relativeSize = descriptionUILabel.relativeSize;
			descriptionUILabel.maxLineCount = 20;
			relativeSize.y *= descriptionUILabel.transform.localScale.y;
					
			descriptionUILabel.text = description;
			descriptionUILabel.font = StagePropertie.DefaultUIFont;

			Vector2 relativeSize2 = descriptionUILabel.relativeSize;
			relativeSize2.y *= descriptionUILabel.transform.localScale.y;
			//- "BoxSprite" <- 확인 취소 하위에 있는 Sprite주의
			//- "BoxSptite2" <- 바탕타이틀의 Sprite
			//- "ConfirmButton" <- 확인 버튼의 위치
			//- "CancelButton" <- 취소 버튼의 위치
			//- "Sprite (bgBlack)" <- 검긍색 바탕 스프라이트
			//- "TextTitle" < - 타이틀 위치
			//- "TextTitleUnderLine" < - 타이틀 밑 선위치
			float size = (relativeSize2.y * 2 - 220);
			// Height is the label's relative height times its y scale. For example, a height of
			// 150 gives size 300 - 220 = 80, so the backgrounds grow by 40, the buttons move down
			// 20 and the title moves up 20. A height of 110 leaves the layout unchanged, and a
			// smaller height shrinks it.
			float slideUpVal = size / 2;
			float btnSlideUp = size / 4;
			// 배경 늘리기
			Vector3 temp = boxSpritelocalScale;
			if (boxSprite)
			{
				temp.y = temp.y + slideUpVal;
				boxSprite.localScale = temp;
			}
			if (boxSprite2)
			{
				temp = boxSprite2localScale;
				temp.y = temp.y + slideUpVal;
				boxSprite2.localScale = temp;
			}

			//확인취소 올리기
			if (confirmButton)
			{
				temp = confirmButtonlocalPosition;
				temp.y = temp.y - btnSlideUp;
				confirmButton.localPosition = temp;
			}
			if (cancleButton)
			{
				temp = cancleButtonlocalPosition;
				temp.y = temp.y - btnSlideUp;
				cancleButton.localPosition = temp;
			}
			//검정색 배경 늘리기
			if (spriteBgBlack)
			{
				temp = spriteBgBlacklocalScale;
				temp.y = temp.y + slideUpVal;
				spriteBgBlack.localScale = temp;
			}

			//타이틀이랑 라인 올리기
			if (textTitle)
			{
				temp = textTitlelocalPosition;
				temp.y = temp.y + btnSlideUp;
				textTitle.localPosition = temp;
			}
			if (textTitleUnderLine)
			{
				temp = textTitleUnderLinelocalPosition;
				temp.y = temp.y + btnSlideUp;
				textTitleUnderLine.localPosition = temp;
			}
			
			// The TextMesh description is cleared so that only the label shows the text.
			this.description.text = string.Empty;
		}
		else
		{
			// The TextMesh path clears the label and restores every cached original, undoing any
			// resize from an earlier label show.
			this.description.text = description;
			if (descriptionUILabel != null)
			{
				descriptionUILabel.text = string.Empty;

				if(boxSprite)
				{
					boxSprite.localScale = boxSpritelocalScale;
				}
				if(boxSprite2)
				{
					boxSprite2.localScale = boxSprite2localScale;
				}
				if(confirmButton)
				{
					confirmButton.localPosition = confirmButtonlocalPosition;
				}
				if(cancleButton)
				{
					cancleButton.localPosition = cancleButtonlocalPosition;
				}
				if(spriteBgBlack)
				{
					spriteBgBlack.localScale = spriteBgBlacklocalScale;
				}
				if(textTitle)
				{
					textTitle.localPosition = textTitlelocalPosition;
				}
				if(textTitleUnderLine)
				{
					textTitleUnderLine.localPosition = textTitleUnderLinelocalPosition;
				}
			}
		}
		
		// The extra lines are written only when those TextMesh fields are assigned; otherwise
		// their text is ignored.
		if (this.description1 != null)
		{
			this.description1.text = description1; 
		}
		if (this.description2 != null)
		{
			this.description2.text = description2;
		}
		if (this.description3 != null)
		{
			this.description3.text = description3;
		}

		// Crystal cost is (entries - 10 + 1) * 5; for example, 12 entries give (2 + 1) * 5 = 15
		// and 10 entries give 5. The EnterCount and UseCrystalCount children must exist.
		if (confirmName == ConfirmTypes.PremiumDungeonUseCrystalEnter)
		{
			int totalInCount = 0;
			totalInCount = GHGlobal.instance.userInfo.guerrillaDungeonInCount;

			int overRemain = totalInCount - 10;

			TextMesh enterCountText = transform.FindChild("EnterCount").GetComponent<TextMesh>();
			TextMesh useCrystalCountText = transform.FindChild("UseCrystalCount").GetComponent<TextMesh>();

			enterCountText.text = totalInCount.ToString();
			useCrystalCountText.text = ((overRemain + 1) * 5).ToString();
		}
		GHGlobal.RefreshTextMaterial(transform);
	}
	/// <summary>
	/// Waits a frame and then calls the six-argument overload, which reschedules itself while the
	/// dialog is still active. The request therefore waits until the dialog hides, and useLabel
	/// returns to its default of true.
	/// </summary>
	IEnumerator DelayShowConfirmUI(ExcuteFn excuteFn, string title, string description, Modalable.ModalType modalType, string confirmButtonTitle, string cancelButtonTitle)
	{
		yield return null;
		ShowConfirmUI(excuteFn, title, description, modalType, confirmButtonTitle, cancelButtonTitle);
	}

	public void ShowConfirmUI_YesnoStrChange(ExcuteFn excuteFn, string title, string description, ModalType modalType, string YesStr, string NoStr, string confirmBtnString="", string cancelBtnString="")
	{
		gameObject.SetActive(true);
		// For defaultConfirm only, YesStr and NoStr label the buttons unless an override string is
		// given. This overload activates at once and does not wait for an open dialog to hide.
		if (confirmName == ConfirmTypes.defaultConfirm)
		{
			if (confirmTextMesh)
			{
				if (confirmBtnString == string.Empty)
				{
					confirmTextMesh.text = YesStr;
				}
				else
				{
					confirmTextMesh.text = confirmBtnString;
				}
			}
			if (cancelTextMesh)
			{
				if (cancelBtnString == string.Empty)
				{
					cancelTextMesh.text = NoStr;
				}
				else
				{
					cancelTextMesh.text = cancelBtnString;
				}
			}

			if (confirmTextMesh != null)
			{
				// A label longer than four characters hides the button's Icon sprite and centres
				// the text at x 0. A shorter one, such as a two-letter label, shows the icon and
				// shifts the text to x 25. Each button's parent needs an Icon child.
				if (confirmTextMesh.text.Length > 4)
				{
					confirmTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = false;
					confirmTextMesh.transform.localPosition = new Vector3(0f, -5f, -10f);
				}
				else
				{
					confirmTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = true;
					confirmTextMesh.transform.localPosition = new Vector3(25f, -5f, -10f);
				}
			}
			if (cancelTextMesh != null)
			{
				if (cancelTextMesh.text.Length > 4)
				{
					cancelTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = false;
					cancelTextMesh.transform.localPosition = new Vector3(0f, -5f, -10f);
				}
				else
				{
					cancelTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = true;
					cancelTextMesh.transform.localPosition = new Vector3(25f, -5f, -10f);
				}
			}
		}

		ShowConfirmUI(excuteFn, title, description, string.Empty, string.Empty, string.Empty, modalType, string.Empty, string.Empty);

	}
	
	public void ShowConfirmUI(ExcuteFn excuteFn, string title, string description, ModalType modalType = ModalType.Modal, string confirmBtnString="", string cancelBtnString="", bool useLabel =true)
	{
		// If the dialog is already showing, the request is deferred through a coroutine on
		// GHGlobal.instance.
		if (gameObject.activeInHierarchy)
		{
			GHGlobal.instance.StartCoroutine(DelayShowConfirmUI(excuteFn, title, description, modalType, confirmBtnString, cancelBtnString));
			return;
		}
		gameObject.SetActive(true);
		if (confirmName == ConfirmTypes.defaultConfirm || confirmName == ConfirmTypes.ItemConfirm)
		{
			if (confirmTextMesh)
			{
				// Null or empty strings fall back to the localized default labels.
				if (string.IsNullOrEmpty(confirmBtnString))
				{
					confirmTextMesh.text = GetLoc.Get("확인");
				}
				else
				{
					confirmTextMesh.text = confirmBtnString;
				}
			}
			if (cancelTextMesh)
			{
				if (string.IsNullOrEmpty(cancelBtnString))
				{
					cancelTextMesh.text = GetLoc.Get("취소");
				}
				else
				{
					cancelTextMesh.text = cancelBtnString;
				}
			}

			if (confirmTextMesh != null)
			{
				if (confirmTextMesh.text.Length > 4)
				{
					confirmTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = false;
					confirmTextMesh.transform.localPosition = new Vector3(0f, -5f, -10f);
				}
				else
				{
					confirmTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = true;
					confirmTextMesh.transform.localPosition = new Vector3(25f, -5f, -10f);
				}
			}
			if (cancelTextMesh != null)
			{
				if (cancelTextMesh.text.Length > 4)
				{
					cancelTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = false;
					cancelTextMesh.transform.localPosition = new Vector3(0f, -5f, -10f);
				}
				else
				{
					cancelTextMesh.transform.parent.FindChild("Icon").GetComponent<UISprite>().enabled = true;
					cancelTextMesh.transform.localPosition = new Vector3(25f, -5f, -10f);
				}
			}
		}

		ShowConfirmUI(excuteFn, title, description, string.Empty, string.Empty, string.Empty, modalType, confirmBtnString, cancelBtnString, useLabel);
	}

	public UISprite cashTypeIcon;
	public TextMesh cost;
	public UITexture itemIcon;
	public void ShowConfirmUI(ExcuteFn excuteFn, string title, string description, int itemID, ModalType modalType)
	{
		// The label path is requested here, and the ItemBuy fields must already be filled, as
		// InitInstance does.
		ShowConfirmUI(excuteFn, title, description, string.Empty, string.Empty, string.Empty, modalType, string.Empty, string.Empty, true);

		// The indexer throws when itemID is not in the map. Cash types other than the three listed
		// keep the sprite that was set before.
		GlobalData.NormalItemAttribute itemData = GlobalData.instance.itemAttributesMap[itemID];
		switch (itemData.CashType)
		{
			case REWARD_TYPE.eREWARD_GOLD:
				cashTypeIcon.spriteName = "IconGold";
				break;
			case REWARD_TYPE.eREWARD_CRYSTAL:
				cashTypeIcon.spriteName = "IconCrystal";
				break;
			case REWARD_TYPE.eREWARD_STAMINA:
				cashTypeIcon.spriteName = "IconGem";
				break;
		}
		cost.text = itemData.PriceBuy.ToString();

		// The icon loads asynchronously on BundleManager's coroutine runner, after the dialog is
		// already visible.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, itemData.IconIndex, StagePropertie.AlphaTest, false));
	}

	// IconIndex 사용
	public void ShowItemConfirmUI(ExcuteFn excuteFn, string title, string description, string iconIndex) {
		// Passes the localized default labels explicitly, then starts loading the icon from the
		// given index into itemIcon.
		ShowConfirmUI(excuteFn, title, description, ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"), true);
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, iconIndex, StagePropertie.AlphaTest, false));
	}

	/// <summary>
	/// Base implementation does nothing.
	/// </summary>
	public virtual void ShowConfirmUI(ExcuteFn excuteFn)
	{
	}

	public enum QueryType
	{
		Yes,
		No,
		Close,
	}
	/// <summary>
	/// Receives the button, or the close action, that ended the dialog.
	/// </summary>
	public delegate void ExcuteFn(QueryType quaryType);

	/// <summary>
	/// The public field and the property share one store; each handler calls the stored value at
	/// most once and then clears it.
	/// </summary>
	public ExcuteFn excuteFunction;
	public ExcuteFn ExcuteFunction
	{
		get
		{
			return excuteFunction;
		}
		set
		{
			excuteFunction = value;
		}
	}
	/// <summary>
	/// When true, the next Confirm leaves the dialog open and resets the flag; isBuyCrystal_Change
	/// sets it.
	/// </summary>
	protected bool isBuyCrystal = false;

	protected override void OnHide()
	{
		if (SetNextWindow != null)
		{
			SetNextWindow();
			SetNextWindow = null;
		}
	}

	/// <summary>
	/// Unlike Cancle and MessageClose, this closes the dialog before the callback runs. It also
	/// closes the cash-buy window when stamina recovery has ended and the last cash request was for
	/// stamina.
	/// </summary>
	public virtual void Confirm()
	{
		if (isBuyCrystal == false)
		{
			Close();
		}
		else if (isBuyCrystal == true)
		{
			isBuyCrystal = false;
		}
		if (CashBuyWindow.instance != null && CashBuyWindow.instance.Get_isStaminaRecoveryEnd() && CashBuyWindow.instance.GetLastRequestBuyCashType() == REWARD_TYPE.eREWARD_STAMINA)
		{
			CashBuyWindow.instance.Close_CashBuyWindow();
		}

		if (ExcuteFunction != null)
		{
			ExcuteFunction(QueryType.Yes);
			ExcuteFunction = null;
		}
	}
	/// <summary>
	/// Reports No first and then closes, even when there is no callback.
	/// </summary>
	public virtual void Cancle()
	{
		if (ExcuteFunction != null)
		{
			ExcuteFunction(QueryType.No);
			ExcuteFunction = null;
		}

		Close();
	}

	/// <summary>
	/// Reports Close first and then closes, even when there is no callback.
	/// </summary>
	public virtual void MessageClose()
	{
		if (ExcuteFunction != null)
		{
			ExcuteFunction(QueryType.Close);
			ExcuteFunction = null;
		}

		Close();
	}
	
	/// <summary>
	/// Does nothing; it can be passed wherever an ExcuteFn is required but no reaction is needed.
	/// </summary>
	public static void EmptyFn(QueryType tempType)
	{
	}

	public void isBuyCrystal_Change(bool boolen)
	{
		isBuyCrystal = boolen;
	}
}
