/*
 * Shows a reward popup with a title, the reward's name and icon, and a particle effect loaded from
 * an asset bundle. The server-reward overload converts to REWARD_OBJECT and forwards to the main
 * overload. The main overload opens the UI, caches the widgets, fills the text and starts
 * CreateEffect. The close callback stored on open runs from Clear.
 */
using UnityEngine;
using System;
using System.Collections;

public class SimpleRewardEffectPopupAttribute : GHSingletonAttribute
{
	public override string OrigianlPath		{	get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName		{	get { return "SimpleRewardEffectPopup"; } }
}

public class SimpleRewardEffectPopup : BasicMainUI<SimpleRewardEffectPopup, SimpleRewardEffectPopupAttribute>
{
	#region variable
	UILabel		_lblTitle;
	UILabel		_RewardInfo;
	UITexture	_RewardIcon;
	Transform	_EffectParent;

	GameObject	_Effect;

	private Action _CloseCallBack;
	private bool isSettingPrefabs = false;
	#endregion variable

	#region Prefabs Setting
	private void SettingPrefabs()
	{
		if(isSettingPrefabs == false)
		{
			_lblTitle = transform.FindChild("MainUI/lblTitle").GetComponent<UILabel>();
			_RewardInfo = transform.FindChild("MainUI/lblRewardInfo").GetComponent<UILabel>();
			_RewardIcon = transform.FindChild("MainUI/SubUI/Icon").GetComponent<UITexture>();
			_EffectParent = transform.FindChild("EffectParent");

			isSettingPrefabs = true;
		}
	}
	#endregion Prefabs Setting
	public void UIOpen(REWARD_OBJECT_SERVER r, string title, Action cbClose = null)
	{
		// The server's characterType is cast to the class enum, and nAdditionalInfo is passed
		// along; the main overload later reads it as the count.
		UIOpen(new REWARD_OBJECT(r.nType, r.eid, r.cid, r.nAdditionalInfo), title, (Server.ClassType)r.characterType, cbClose);
	}

	public void UIOpen(REWARD_OBJECT r, string title, Server.ClassType classType, Action cbClose = null)
	{
		UIOpen(OPTION.UICloser);
		SettingPrefabs();

		// Replaced on each open, so only the latest caller is notified when the popup clears.
		_CloseCallBack = cbClose;

		_lblTitle.text = title;
		_RewardInfo.text = RewardManager.instance.RewardTypeIconSetting_GetItemName(r, _RewardIcon, null, classType);
		// nAdditionalInfo serves as the count. For example, 3 of a stackable reward appends " 3",
		// while a count of 1 or a single-count type adds nothing.
		if(RewardManager.instance.IsMaxCountOne(r.nType) == false && r.nAdditionalInfo > 1)
		{
			_RewardInfo.text += string.Format(" {0}", r.nAdditionalInfo);
		}

		// Started by name, so renaming CreateEffect breaks it without a compile error.
		StartCoroutine("CreateEffect");
	}

	/// <summary>
	/// The effect is created once and kept for later opens. After the bundle is ready, the effect
	/// is parented to _EffectParent at its origin and moved to the layer of the nearest ancestor
	/// Camera, so that camera draws it.
	/// </summary>
	IEnumerator CreateEffect()
	{
		if(_Effect != null) { yield break; }

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("QuestGetCrystal"));
		
		_Effect = TG.Instantiate((GameObject)BundleManager.Load("QuestGetCrystal"), Vector3.zero, Quaternion.identity) as GameObject;
		_Effect.transform.parent = _EffectParent;
		_Effect.transform.localPosition = Vector3.zero;
		_Effect.SetActive(true);
		NGUITools.SetLayer(_Effect, TG.FindParent("Camera", transform).GetComponent<Camera>().gameObject.layer);
	}

	/// <summary>
	/// Runs the close callback from the latest open, then reports success.
	/// </summary>
	protected override bool Clear ()
	{
		if(_CloseCallBack != null)
			_CloseCallBack();

		return true;
	}
}
