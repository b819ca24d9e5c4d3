/*
 * Shows a revive prompt that charges either revive stones or crystals. ShowUI picks stones when
 * the player holds at least the stone cost, stores the caller's cancel and revive callbacks, and
 * schedules _ShowUI after the given delay. _ShowUI closes any open guardian revive window, opens
 * this UI, builds the icon box and fills the labels. Dismissing the prompt asks for confirmation
 * and then runs the cancel callback. The revive path confirms and then either opens the crystal
 * purchase window when crystals fall short, or passes the choice and amount to the revive callback
 * and closes.
 */
using UnityEngine;

public class SimpleHunterReviveUI : BasicMainUI<SimpleHunterReviveUI, SimpleHunterReviveUIAttribute>
{
#region variable
	private UILabel _lblMainText;
	private UILabel _lblHaveItem;
	private UILabel _lblHaveCount;
	private Transform _IconImagePos;
	private UITexture _ReviveItemImage;
	private UILabel _lblReviveCount;

	private bool _UseReviveStone;
	private int _UseCount;
	private System.Action _cbCancle;
	private System.Action<bool, int> _cbRevive;

	private SimpleItemBox_General _ItemBox;
	private bool isSettingPrefabs = false;
#endregion variable

#region Prefabs Setting
	/// <summary>
	/// Looks up the child widgets once by path; _ShowUI runs this before any label is written.
	/// </summary>
	private void SettingPrefabs()
	{
		if(isSettingPrefabs == false)
		{
			_lblMainText = transform.FindChild("Sub/Text").GetComponent<UILabel>();
			_lblHaveItem = transform.FindChild("Sub/lblHaveItem").GetComponent<UILabel>();
			_lblHaveCount = transform.FindChild("Sub/lblHaveCount").GetComponent<UILabel>();
			_IconImagePos = transform.FindChild("Sub/IconImagePos");
			_ReviveItemImage = transform.FindChild("ReviveBtn/Image").GetComponent<UITexture>();
			_lblReviveCount = transform.FindChild("ReviveBtn/lblPrice").GetComponent<UILabel>();

			isSettingPrefabs = true;
		}
	}
#endregion Prefabs Setting
	public void ShowUI(int p_ReviveStoneCount, int p_CrystalCount, System.Action p_cbCancle, System.Action<bool, int> p_cbRevive, float p_ShowDeleay = 0f)
	{
		_cbCancle = p_cbCancle;
		_cbRevive = p_cbRevive;

		// With 3 stones held and a stone cost of 2, stones are used; with 1 held, the crystal cost
		// applies instead. A stone cost of 0 always selects stones.
		_UseReviveStone = GHGlobal.instance.UserReviveStone.Count >= p_ReviveStoneCount ? true : false;
		// Holds the cost in the chosen currency; the labels, the icon box and the revive callback
		// all read it.
		_UseCount = !_UseReviveStone ? p_CrystalCount : p_ReviveStoneCount;			

		// Invoke looks the method up by name, so renaming _ShowUI breaks the delayed open without
		// a compile error.
		Invoke("_ShowUI", p_ShowDeleay);
	}

	private void _ShowUI()
	{
		// An active guardian revive window is cancelled first so that the two prompts do not
		// stack.
		if(ReviveGuardianUI.instance.gameObject.activeInHierarchy)
		{
			ReviveGuardianUI.instance.CancelBtn();
		}

		// MessageCancle is registered as the closer action, so dismissing opens the give-up
		// confirmation instead of closing at once.
		UIOpen(OPTION.UICloser, MessageCancle);
		SettingPrefabs();
		// Each open discards the box from an earlier open and builds a new one under
		// _IconImagePos.
		CreateItemImage(_UseReviveStone, _UseCount);
		IsEnoughCrystalCB();

		if(_UseReviveStone)
		{
			// Both branches format the same question key with the currency name and amount; only
			// the currency name, the held count and the icon differ.
			_lblMainText.text = string.Format(GetLoc.Get("부활_질의갯수"), GetLoc.Get("부활석"), _UseCount);
			_lblHaveItem.text = GetLoc.Get("보유한 부활석");
			_lblHaveCount.text = GHGlobal.instance.UserReviveStone.Count.ToString();
			_lblReviveCount.text = _UseCount.ToString();
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_ReviveItemImage, "iconReviveStone01", StagePropertie.AlphaTest));
		}
		else
		{
			_lblMainText.text = string.Format(GetLoc.Get("부활_질의갯수"), GetLoc.Get("크리스탈"), _UseCount);
			_lblHaveItem.text = GetLoc.Get("보유한 크리스탈");
			_lblHaveCount.text = GHGlobal.instance.UserCrystal.ToString();
			_lblReviveCount.text = _UseCount.ToString();
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_ReviveItemImage, "iconCrystal", StagePropertie.AlphaTest));
		}
	}

	/// <summary>
	/// Crystals use the crystal reward type with item id 0, and stones use the cash-item type with
	/// a fixed item id. The count shown is the revive cost.
	/// </summary>
	private void CreateItemImage(bool p_UseReviveStone, int p_Count)
	{
		if(_ItemBox != null) { Destroy(_ItemBox.gameObject); }

		Boxinterface.BoxBasicInfo boxinfo = new Boxinterface.BoxBasicInfo();
		{
			boxinfo.nType = !p_UseReviveStone ? (int)REWARD_TYPE.eREWARD_CRYSTAL : (int)REWARD_TYPE.eCASHITEM;
			boxinfo.ItemCID = !p_UseReviveStone ? 0 : 500009;
			boxinfo.nCount = p_Count;
			boxinfo.UseSelfPanel = true;
		}

		_ItemBox = BoxFctoryManager.instance.CreateSimpleItemBox_General(boxinfo, _IconImagePos);
	}
#region ButtonCallBack
	private void MessageCancle()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(_GoHome, GetLoc.Get("포기"), GetLoc.Get("_마을이동_파티플레이_")
			, Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
	}

	/// <summary>
	/// A No answer leaves the prompt open; any other answer runs the cancel callback and closes.
	/// </summary>
	private void _GoHome(ConfirmUI.QueryType quaryType)
	{
		if(quaryType == ConfirmUI.QueryType.No) { return; }
		if(_cbCancle != null) { _cbCancle(); }
		UIClose();
	}

	private void MessageRevive()
	{
		if(_UseReviveStone)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(_Revive, GetLoc.Get("_부활석으로 부활"), string.Format(GetLoc.Get("부활_질의갯수"), GetLoc.Get("부활석"), _UseCount)
				, Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
		}
		else
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(_Revive, GetLoc.Get("_크리스탈으로 부활"), string.Format(GetLoc.Get("부활_질의갯수"), GetLoc.Get("크리스탈"), _UseCount)
				, Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
		}
	}

	/// <summary>
	/// A crystal shortfall opens the purchase window with IsEnoughCrystalCB as its callback, so the
	/// price colour refreshes after buying and the prompt stays open for another try. Otherwise the
	/// callback gets (usedStones, amount), for example (false, 50) for a 50-crystal revive, and the
	/// UI closes.
	/// </summary>
	private void _Revive(ConfirmUI.QueryType quaryType)
	{
		if(quaryType == ConfirmUI.QueryType.No) { return; }

		if(_UseReviveStone == false && GHGlobal.instance.EnoughPrice(REWARD_TYPE.eREWARD_CRYSTAL, _UseCount) == false)
		{
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL, IsEnoughCrystalCB);
		}
		else
		{
			if(_cbRevive != null) { _cbRevive(_UseReviveStone, _UseCount); }
			UIClose();
		}
	}

	/// <summary>
	/// Red means the crystal price exceeds UserCrystal, for example 50 needed with 30 held; a stone
	/// revive always shows white.
	/// </summary>
	private void IsEnoughCrystalCB()
	{
		if(_UseReviveStone == false && GHGlobal.instance.UserCrystal < _UseCount)
		{
			_lblReviveCount.color = Color.red;
		}
		else
		{
			_lblReviveCount.color = Color.white;
		}
	}
#endregion ButtonCallBack
	/// <summary>
	/// Destroys the icon box made by CreateItemImage.
	/// </summary>
	public override void AllDestroyBox()
	{
		if(_ItemBox != null) { Destroy(_ItemBox.gameObject); }
	}

	protected override bool Clear () {	return true; }
}
