/*
 * Shows a result popup after a guardian's extra growth: Init fills the before and after level
 * labels and the exp text, scales the exp gauge, sets up the guardian box, opens the UI and starts
 * UIOpenCo. That coroutine reveals the box, the level and exp groups and then the background, each
 * after a short wait. If the level rose, it stretches the background and calls SetSkillBox, which
 * adds one skill entry for each gained level that has an exceed value. SetSkillBox also writes the
 * new exp and level into the shared guardian info. Clear undoes all of this and asks
 * GuardianExtraGrowth to refresh its exceed UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides the parent path, prefab name and local position that the GHSingletonAttribute base
/// exposes for this popup.
/// </summary>
public class GuardianExtraGrowthResultAttribute : GHSingletonAttribute {
	public GuardianExtraGrowthResultAttribute() {
	}

	public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName { get { return "GuardianExtraGrowthResult"; } }
	public override MessageVector3 LocalPosition { get { return new Vector3(0, 0.0001591444f, 1000); } }
}

public class GuardianExtraGrowthResult : BasicMainUI<GuardianExtraGrowthResult, GuardianExtraGrowthResultAttribute> {

	Camera m_ui3dViewCamera;
	Transform _uiParent;

	UILabel textBeforeLevel;
	UILabel textAfterLevel;

	UILabel textResultExp;

	UISprite resultExpBar;
	/// <summary>
	/// Cached unscaled gauge size; Init scales from it and Clear restores it.
	/// </summary>
	Vector3 originGaugeScale;

	Client.GuardianInfo currentInfo;
	GuardianBox_General guardianBoxGeneral;

	GameObject objectLevel;
	GameObject objectExp;
	GameObject objectBgGroup;
	UISprite uiBg1;
	Vector3 originuiBgScale;
	GameObject m_SkillBox;

	float currentExp;
	int beforeLevel;
	int afterLevel;

	/// <summary>
	/// Delay in seconds between each reveal step in UIOpenCo.
	/// </summary>
	float _waitTime = 0.2f;
	GlobalData.ExceedAttribute currentExceedAttribute;
	BetterList<GameObject> skillBoxList = new BetterList<GameObject> ();
	/// <summary>
	/// Aligned by index with guardianExceedInfoList and read by level number, with null where no
	/// exceed value exists.
	/// </summary>
	List<GlobalData.ExceedValue> listCurrentGuardianExceedValue = new List<GlobalData.ExceedValue>();

	/// <summary>
	/// Init runs this every time, so all references are looked up again before any label or scale
	/// is used.
	/// </summary>
	private void SettingPrefabs() {
		m_ui3dViewCamera = GameObject.Find ("UI3dView/Camera").GetComponent<Camera>();
		_uiParent = transform.Find ("UI");
		guardianBoxGeneral = transform.Find ("UI/GuardianBox").GetComponent<GuardianBox_General> ();

		textBeforeLevel = transform.Find ("UI/Level/Current_Lv").GetComponent<UILabel> ();
		textAfterLevel = transform.Find ("UI/Level/Result_Lv").GetComponent<UILabel> ();
		textResultExp = transform.Find ("UI/Exp/Exp_NM").GetComponent<UILabel> ();
		resultExpBar = transform.Find ("UI/Exp/ExpBar").GetComponent<UISprite> ();

		originGaugeScale = resultExpBar.transform.localScale;

		objectBgGroup = transform.Find ("UI/BgGroup").gameObject;
		objectLevel = transform.Find ("UI/Level").gameObject;
		objectExp = transform.Find ("UI/Exp").gameObject;

		uiBg1 = transform.Find ("UI/BgGroup/Bg1").GetComponent<UISprite>();
		originuiBgScale = uiBg1.transform.localScale;

		m_SkillBox = transform.Find ("UI/SkillBox").gameObject;
	}

	public void Init(int _beforeLevel, int _afterLevel, float _exp, float _maxExp, Client.GuardianInfo _info) {
		SettingPrefabs ();

		textBeforeLevel.text =string.Format("Lv {0}", _beforeLevel);
		textAfterLevel.text = string.Format("Lv {0}", _afterLevel);
		textResultExp.text = string.Format("{0}/{1}", _exp, _maxExp);

		// For example, 30 exp of 120 gives a gauge at 0.25 of its original width. A zero max makes
		// this float division infinity or NaN, but the check below replaces it with a full gauge.
		float presetGaugeExp = _exp / _maxExp;
		if(_maxExp <= 0)
			presetGaugeExp = 1.0f;
		
		currentInfo = _info;

		SetGuardianBox ();

		resultExpBar.transform.localScale = new Vector3 (originGaugeScale.x * presetGaugeExp,
			originGaugeScale.y, originGaugeScale.z);

		UIOpen (OPTION.UITween, MessageClose);

		// These fields are set before StartCoroutine because UIOpenCo and SetSkillBox read them.
		currentExp = _exp;
		beforeLevel = _beforeLevel;
		afterLevel = _afterLevel;

		StartCoroutine (UIOpenCo());	
	}

	IEnumerator UIOpenCo() {
		
		guardianBoxGeneral.gameObject.SetActive (true);
		GHGlobal.UIScaleTweenCustom (guardianBoxGeneral.gameObject, null, 1, 0.5f);
		yield return new WaitForSeconds (_waitTime);
		objectLevel.gameObject.SetActive (true);
		objectExp.gameObject.SetActive (true);

		GHGlobal.UIScaleTweenCustom (objectLevel.gameObject, null, 1, 0.5f);
		GHGlobal.UIScaleTweenCustom (objectExp.gameObject, null, 1, 0.5f);
		yield return new WaitForSeconds (_waitTime);
		objectBgGroup.gameObject.SetActive (true);
		GHGlobal.UIScaleTweenCustom (objectBgGroup.gameObject, null, 1, 0.5f);
		yield return new WaitForSeconds (_waitTime);

		// If the level did not rise, no skill entries are made and currentInfo keeps its old
		// exceed exp and level.
		if (afterLevel > beforeLevel) {
			
			float plusValue = 0;
			// The factor is one more than the levels gained: going from 3 to 5 gives 3, so the
			// target height is the current height times 3.
			int minusValue = (afterLevel - beforeLevel) + 1;
			float resultValue = uiBg1.transform.localScale.y * minusValue;
			float animateTime = 0.75f;
			float animateEndTime = animateTime + Time.time;

			float lerpValue = 0;

			while (Time.time < animateEndTime) {
				// This runs from 1 down to 0, so the height grows from the original toward
				// resultValue over 0.75 seconds. The last frame may stop just short of the target.
				lerpValue = (animateEndTime - Time.time) / animateTime;
				plusValue = Mathf.Lerp (resultValue, originuiBgScale.y, lerpValue);
				uiBg1.transform.localScale = new Vector3 (uiBg1.transform.localScale.x, plusValue, uiBg1.transform.localScale.z);

				yield return null;
			}

			currentExceedAttribute = GlobalData.instance.exceedAttributeMap[currentInfo.guardianID];

			SetSkillBox ();
		}
	}

	void SetSkillBox() {

		listCurrentGuardianExceedValue.Clear ();
		// Adds one entry per exceed info, null when its name or index has no value, so positions
		// stay aligned with levels.
		for (int i = 0; i < currentExceedAttribute.guardianExceedInfoList.Count; i++) {
			GlobalData.GuardianExceedInfo exceedInfo = currentExceedAttribute.guardianExceedInfoList [i];

			if (!GlobalData.instance.exceedValueAttributeMap.ContainsKey (exceedInfo.exceedName)) {
				listCurrentGuardianExceedValue.Add (null);
				continue;
			}

			if (GlobalData.instance.exceedValueAttributeMap [exceedInfo.exceedName] [exceedInfo.exceedIndex] != null) {
				listCurrentGuardianExceedValue.Add (GlobalData.instance.exceedValueAttributeMap[exceedInfo.exceedName][exceedInfo.exceedIndex]);
			} else {
				listCurrentGuardianExceedValue.Add (null);
			}
		}

		var diffLevel = new List<int>();
		// Covers the gained levels, excluding the new one: from 3 to 5 this gives 3 and 4.
		for(int i=beforeLevel;i<afterLevel;++i){
			diffLevel.Add(i);
		}

		for (int i = 0; i < diffLevel.Count; i++) {

			// Levels beyond the list or without a value are skipped.
			if (diffLevel [i] >= listCurrentGuardianExceedValue.Count || listCurrentGuardianExceedValue [diffLevel [i]] == null) {
				continue;
			}

			GameObject skillObject = TG.Instantiate (m_SkillBox, true);
			skillObject.transform.parent = _uiParent;
			skillObject.transform.localPosition = new Vector3 (m_SkillBox.transform.localPosition.x, 
				m_SkillBox.transform.localPosition.y - (i * 100), m_SkillBox.transform.localPosition.z);
			skillObject.transform.localScale = Vector3.one;
			skillObject.SetActive (true);

			// Each clone is a fresh copy of m_SkillBox, so it gets its own UITexture here.
			UITexture skillicon = skillObject.transform.Find ("iconSkill").gameObject.AddComponent<UITexture> ();
			UILabel  skilltext = skillObject.transform.Find ("textSkill").GetComponent<UILabel> ();

			IconLoad (skillicon, listCurrentGuardianExceedValue[diffLevel[i]].ExceedIcon);

			skilltext.text = GetLoc.Get (listCurrentGuardianExceedValue[diffLevel[i]].ExceedName);

			skillBoxList.Add (skillObject);

		}

		// The exp is stored truncated to an int.
		currentInfo.exceedExp = (int)currentExp;
		currentInfo.exceedLevel = afterLevel;


	}

	/// <summary>
	/// The load runs as a coroutine on BundleManager, so it is not tied to this popup's own
	/// coroutines.
	/// </summary>
	void IconLoad(UITexture _tex, string _iconName) {
		BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (_tex, _iconName, 
			StagePropertie.AlphaTest));

		if (_tex.enabled == false) {
			_tex.enabled = true;
		}
	}

	void SetGuardianBox() {

		// The box gets no click or press callbacks and is not scrollable.
		Boxinterface.BoxBasicInfo Info = new Boxinterface.BoxBasicInfo(0);

		Info.ItemEID = currentInfo.itemUID;
		Info.ItemCID = currentInfo.guardianID;
		Info.nType = 5;
		Info.nCount = 0;

		Info.cbOnClickFn = null;
		Info.cbOnPressFn = null;

		Info.IsOnBecame = false;
		Info.IsScroll = false;

		guardianBoxGeneral.init(currentInfo, MyGuardianList.SortType.None, true, Info, GuardianBox_General.BoxGroupType.eStarGroup, 0);

	}

	#region menus

	public void MessageClose () {
		UIClose ();
	}

	#endregion

	/// <summary>
	/// This resets the popup so the next Init starts clean: it destroys spawned skill rows,
	/// restores cached scales and hides every group.
	/// </summary>
	protected override bool Clear() {
		m_ui3dViewCamera.enabled = false;


		if (skillBoxList != null) {
			foreach (GameObject go in skillBoxList) {
				if (go != null) {
					Destroy(go);
				}
			}
			skillBoxList.Clear();
		}

		resultExpBar.transform.localScale = originGaugeScale;
		uiBg1.transform.localScale = originuiBgScale;

		guardianBoxGeneral.gameObject.SetActive (false);
		objectBgGroup.gameObject.SetActive (false);
		objectLevel.gameObject.SetActive (false);
		objectExp.gameObject.SetActive (false);

		this.gameObject.SetActive (false);


		// Called last, after this popup is hidden.
		GuardianExtraGrowth.instance.SetExceedUI ();


		return true;
	}

}
