/*
 * Drives a detail panel that shows one guardian's name, star grade, stats, skill, story and
 * evolution material, along with a rotatable 3D preview model. Init resolves the child widgets
 * once and resets the panel. StartSelectMonster then runs the SelectMonster coroutine, which reads
 * GlobalData and GHGlobal tables, fills the labels and loads the preview model from an asset
 * bundle. A placeholder mode shows "???" in place of real data. isSelectOK is cleared when a
 * selection starts and set again shortly after the latest one finishes, and Get_isSelectOK exposes
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuardianBookDetailInfo : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this component, so a
	/// newer panel's registration is kept.
	/// </summary>
	public static GuardianBookDetailInfo instance;
	TextMesh guardianName;
	Transform spawnPosition;
	TextMesh abilityAttack;
	TextMesh abilityHP;
	TextMesh abilityAttribute;
	TextMesh abilityType;
	GameObject _Skill;
	TextMesh skillName;
	UILabel skillInfo;
	UILabel story;
	GameObject ability;
	GameObject detail;
	GameObject material;
	GameObject abilityTab;
	GameObject detailTab;
	GameObject materialTab;
	UISprite abilityTabSprite;
	UISprite detailTabSprite;
	UISprite materialTabSprite;
	MaterialConfig abilityTabText;
	MaterialConfig detailTabText;
	MaterialConfig materialTabText;
	/// <summary>
	/// One sprite per star, filled by SettingPrefabs from StarGrade/SpriteIconStar1 to
	/// SpriteIconStar7.
	/// </summary>
	UISprite[] starValue = new UISprite[7];
	GameObject previewGuardian;
	/// <summary>
	/// Holds every preview that has been spawned, so DeletePreviewGuardian destroys all of them,
	/// not just the one currently referenced by previewGuardian.
	/// </summary>
	Queue<GameObject> previewGuardianQueue = new Queue<GameObject>();
	GameObject TextBase_;
	GameObject TextMaterial_;

	UILabel baseGuardianName;

	GameObject comingSoonMark;
	UILabel maxLevel;
	UILabel Enc_Evo;

	GameObject enchantGroup;
	UILabel enchantValue;

	/// <summary>
	/// Guards SettingPrefabs so the FindChild lookups run only on the first Init.
	/// </summary>
	bool isSetedPrefabs = false;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// SettingPrefabs has to run before SetStarGrade and the SetActive calls below, because those
	/// use fields it fills.
	/// </summary>
	public void Init() {
		if (!isSetedPrefabs) {
			SettingPrefabs();
			isSetedPrefabs = true;
		}

		if (previewGuardian) {
			Destroy(previewGuardian);
		}

		SetStarGrade(0);

		detail.SetActive(false);
		ability.SetActive(false);
		material.SetActive(false);
		comingSoonMark.SetActive(false);
		enchantGroup.SetActive(false);
	}

	/// <summary>
	/// When the object is deactivated, Unity stops its coroutines, so the flag reset at the end of
	/// SelectMonster would never run; this reset keeps selection from staying blocked.
	/// </summary>
	void OnDisable() {
		isSelectOK = true;
	}

	/// <summary>
	/// Resolves every widget by its child path under this transform and caches it. A missing path
	/// throws here, so the hierarchy names must match exactly.
	/// </summary>
	void SettingPrefabs() {
		guardianName = transform.FindChild("Name").GetComponent<TextMesh>();

		for (int i = 0; i < 7; ++i) {
			starValue[i] = transform.FindChild(string.Format("StarGrade/SpriteIconStar{0}", i + 1)).GetComponent<UISprite>();
		}

		spawnPosition = transform.FindChild("SpawnPosition");
		abilityAttack = transform.FindChild("Ability/AbilityAttack").GetComponent<TextMesh>();
		abilityHP = transform.FindChild("Ability/AbilityHP").GetComponent<TextMesh>();
		abilityAttribute = transform.FindChild("Ability/AbilityAttribute").GetComponent<TextMesh>();
		abilityType = transform.FindChild("Ability/AbilityType").GetComponent<TextMesh>();
		skillName = transform.FindChild("Detail/SkillName").GetComponent<TextMesh>();
		_Skill = transform.FindChild("Detail/_Skill").gameObject;
		skillInfo = transform.FindChild("Detail/SkillInfo").GetComponent<UILabel>();
		story = transform.FindChild("Ability/Story").GetComponent<UILabel>();
		ability = transform.FindChild("Ability").gameObject;
		detail = transform.FindChild("Detail").gameObject;
		material = transform.FindChild("Material").gameObject;
		abilityTab = transform.FindChild("TabAbility").gameObject;
		detailTab = transform.FindChild("TabDeTail").gameObject;
		materialTab = transform.FindChild("TabMaterial").gameObject;
		abilityTabSprite = transform.FindChild("TabAbility/Background").GetComponent<UISprite>();
		detailTabSprite = transform.FindChild("TabDeTail/Background").GetComponent<UISprite>();
		materialTabSprite = transform.FindChild("TabMaterial/Background").GetComponent<UISprite>();
		abilityTabText = transform.FindChild("TabAbility/TextTitle").GetComponent<MaterialConfig>();
		detailTabText = transform.FindChild("TabDeTail/TextTitle").GetComponent<MaterialConfig>();
		materialTabText = transform.FindChild("TabMaterial/TextTitle").GetComponent<MaterialConfig>();

		TextBase_ = transform.FindChild("Material/TextBase_").gameObject;
		TextMaterial_ = transform.FindChild("Material/TextMaterial_").gameObject;
		baseGuardianName = transform.FindChild("Material/BaseGuardianName").GetComponent<UILabel>();

		detail.SetActive(false);
		material.SetActive(false);

		comingSoonMark = transform.FindChild("ComingSoonMark").gameObject;

		maxLevel = transform.FindChild("MaxLevel").GetComponent<UILabel>();
		Enc_Evo = transform.FindChild("Enc_Evo").GetComponent<UILabel>();

		enchantGroup = transform.FindChild("EnchantGroup").gameObject;
		enchantValue = transform.FindChild("EnchantGroup/EnchantValue").GetComponent<UILabel>();
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	public bool Get_isSelectOK() {
		return isSelectOK;
	}

	public IEnumerator SelectMonster(SelectMonsterParam param) {
		int guardianID = param.guardianID;
		bool isWillBeUpdate = param.isReady;

		// The deadline is moved on every call. Example: a run starts at t=1.00, so the deadline is
		// 1.15. If a second run starts at 1.40, the deadline moves to 1.55, and the first run's
		// check at 1.45 fails and leaves the flag false for the second run.
		isSelectOK = false;
		fisSelectOKTime = Time.time + fPolWaitTime;

		var guardianAttributes = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
		var guardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[guardianAttributes.MaxLV];
		var MonsterID = guardianAttributes.GuardianBaseID;
		var monsterAttribute = GlobalData.instance.monsterAttributeMap[MonsterID];
		// isWillBeUpdate marks a placeholder guardian, whose name and most fields show "???" or
		// stay empty.
		guardianName.text = !isWillBeUpdate ? GetLoc.Get(monsterAttribute.Name) : "???";
		var materialMonster = GlobalData.GetMonsterAttributeByGuardianID(monsterAttribute.EvolutionBaseGuardianID);

		// An Id of 0 counts as having no evolution base.
		if (materialMonster != null && materialMonster.Id != 0) {
			baseGuardianName.text = !isWillBeUpdate ? GetLoc.Get(GlobalData.instance.monsterAttributeMap[materialMonster.Id].Name) : string.Empty;
		}
		else {
			baseGuardianName.text = string.Empty;
		}

		// The base name text decides whether the material labels and the material tab are visible,
		// so placeholders and guardians without a base get no material tab.
		TextBase_.SetActive(!string.IsNullOrEmpty(baseGuardianName.text));
		TextMaterial_.SetActive(!string.IsNullOrEmpty(baseGuardianName.text));
		materialTab.SetActive(!string.IsNullOrEmpty(baseGuardianName.text));

		// Both stats use the level attribute row for the guardian's MaxLV.
		float attackDemage = MonsterFSM.SetAttackDamege(monsterAttribute, guardianLevelAttribute, 1);
		float maxHp = MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, guardianLevelAttribute, 1);

		SetStarGrade(guardianAttributes.StarGrade);

		var skillAttributes = GlobalData.instance.guardianActiveSkillAttributeMap;
		// The name becomes "???" for placeholders and stays empty when the ActiveID has no skill
		// entry. The description is filled even for placeholders.
		string tempSkillName = !isWillBeUpdate ? !skillAttributes.ContainsKey(guardianAttributes.ActiveID) ? string.Empty : skillAttributes[guardianAttributes.ActiveID].SkillName : "???";
		string temSkillInfo = !skillAttributes.ContainsKey(guardianAttributes.ActiveID) ? string.Empty : skillAttributes[guardianAttributes.ActiveID].Explain;
		// Newlines are flattened before GetLoc.Get, so the flattened text is what gets looked up.
		temSkillInfo = temSkillInfo.Replace("\n", " ");
		// Each selection reopens the ability tab.
		MessageShowAbility();

		Data.GuardianParameter enchantParameter = null;
		float hpFactor = 1;
		float attackFactor = 1;
		// Takes the first enchant entry whose m_GuardianID matches. Type 0 scales attack, type 1
		// scales HP, and any other type shows the group with both factors left at 1.
		enchantParameter = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == guardianAttributes.ID);

		if (enchantParameter != null) {
			enchantGroup.SetActive(true);
			iTween.PunchPosition(enchantGroup, new Vector3(0, 0.1f, 0), 0.5f);
			enchantValue.text = GHGlobal.instance.GuardianEnchantValue(enchantParameter);

			if (enchantParameter.m_Type == 0) {
				attackFactor = enchantParameter.m_Value;
			}
			else if (enchantParameter.m_Type == 1) {
				hpFactor = enchantParameter.m_Value;
			}
		}
		else {
			enchantGroup.SetActive(false);
		}

		// Placeholders and enchant or evolution material monsters hide their stats and skill name
		// but still show the skill description.
		if (isWillBeUpdate || monsterAttribute.MonsterKind == MonsterType.Enchant || monsterAttribute.MonsterKind == MonsterType.Evolution) {
			if (monsterAttribute.MonsterKind == MonsterType.Enchant) {
				Enc_Evo.text = string.Format("[{0}]", GetLoc.Get("강화재료"));
			}
			else if (monsterAttribute.MonsterKind == MonsterType.Evolution) {
				Enc_Evo.text = string.Format("[{0}]", GetLoc.Get("진화재료"));
			}

			maxLevel.text = string.Empty;
			abilityAttack.text = "???";
			abilityHP.text = "???";
			abilityAttribute.text = "???";
			skillName.text = string.Empty;
			_Skill.SetActive(false);
			skillInfo.gameObject.SetActive(true);
			skillInfo.text = GetLoc.Get(temSkillInfo);
		}
		else {
			Enc_Evo.text = string.Empty;
			maxLevel.text = string.Format("MAX Lv{0}", guardianAttributes.MaxLV);
			// The product is truncated, then formatted with group separators. Example: 1234.7 ×
			// 1.5 = 1852.05 → 1852 → "1,852" under an English culture.
			abilityAttack.text = string.Format("{0:n0}", (int)(attackDemage * attackFactor));
			abilityHP.text = string.Format("{0:n0}", (int)(maxHp * hpFactor));
			abilityAttribute.text = StringConverter.ConvertRuneAttribute(guardianAttributes.AttributeType, false, true);
			skillName.text = GetLoc.Get(tempSkillName);
			skillInfo.gameObject.SetActive(true);
			skillInfo.text = GetLoc.Get(temSkillInfo);
			_Skill.SetActive(true);
		}

		abilityType.text = !isWillBeUpdate ? StringConverter.MosnterTypeToString(monsterAttribute.MonsterKind) : "???";
		story.text = !isWillBeUpdate ? string.Format("{0}", GetLoc.Get(monsterAttribute.Info)) : string.Empty;

		if (isWillBeUpdate) {
			comingSoonMark.SetActive(true);
			comingSoonMark.GetComponent<UITexture>().shader = StagePropertie.AlphaTest;

			DeletePreviewGuardian();
		}
		else {
			///번들

			string modifyGuardianName = CorrentGuardianPrefabName(monsterAttribute.GuardianName);
			// Waits for the bundle before touching the old preview, so the previous model stays
			// visible while the new one loads.
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(modifyGuardianName));

			DeletePreviewGuardian();
			previewGuardian = (GameObject)MonsterList.LoadResource(modifyGuardianName, Vector3.zero);

			// previewGuardian is used without a null check from here on, so LoadResource must
			// return an object that has a SkinnedMeshRenderer child.
			previewGuardianQueue.Enqueue(previewGuardian);
			SkinnedMeshRenderer MeshResorceComponent = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
			GHGlobal.LoadBigTexture(MeshResorceComponent);
			comingSoonMark.SetActive(false);

			SpawnGuardianMesh();
		}

		// Resets the flag only if no later call has pushed the deadline past now.
		yield return new WaitForSeconds(fPolWaitTime);
		if (fisSelectOKTime < Time.time)
			isSelectOK = true;
	}

	/// <summary>
	/// Tries the name as given, then with its last character replaced by "P", then by "G". Example:
	/// "AbcD" → "AbcP" → "AbcG". If none is a known bundle, the original name is returned. The name
	/// must have at least one character because of Remove(Length - 1).
	/// </summary>
	string CorrentGuardianPrefabName(string _guardianName) {
		string correctName = _guardianName;
		bool isAssetBundle = BundleManager.instance.IsAssetBundle(correctName);
		if (isAssetBundle) {
			return correctName;
		}
		correctName = correctName.Remove(correctName.Length - 1);
		correctName += "P";
		isAssetBundle = BundleManager.instance.IsAssetBundle(correctName);
		if (isAssetBundle) {
			return correctName;
		}

		correctName = correctName.Remove(correctName.Length - 1);
		correctName += "G";
		isAssetBundle = BundleManager.instance.IsAssetBundle(correctName);
		if (isAssetBundle) {
			return correctName;
		}

		return _guardianName;
	}

	/// <summary>
	/// Destroys all queued previews and then unloads bundles and unused assets, so any model loaded
	/// from those bundles goes with them.
	/// </summary>
	void DeletePreviewGuardian() {
		while (previewGuardianQueue.Count > 0) {
			var deleteGuardian = previewGuardianQueue.Dequeue();
			if (deleteGuardian != null) {
				Destroy(deleteGuardian);
			}
		}

		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Turns the spawned monster into a display-only model by disabling its collider and removing
	/// its gameplay components.
	/// </summary>
	void SpawnGuardianMesh() {
		previewGuardian.GetComponent<Collider>().enabled = false;
		Destroy(previewGuardian.GetComponent<MonsterFSM>());
		Destroy(previewGuardian.GetComponent<AudioSource>());
		Destroy(previewGuardian.GetComponent<NavMeshAgent>());
		Destroy(previewGuardian.GetComponent<Rigidbody>());

		// Destroy takes effect at the end of the frame, so MonsterFSM is still returned here and
		// its viewScale and viewAngle can be read.
		var monsterFSM = previewGuardian.GetComponent<MonsterFSM>();

		var initScale = previewGuardian.transform.localScale;

		previewGuardian.transform.parent = spawnPosition;

		var rotateByDrag = previewGuardian.AddComponent<RotateByDrag>();
		rotateByDrag.uiCamera = TG.FindParent("Camera", previewGuardian.transform).GetComponent<Camera>();
		float viewZoom = 60;
		// Example: a local scale of (1,1,1) with viewScale 0.5 becomes (30,30,30).
		previewGuardian.transform.localScale = initScale * viewZoom * monsterFSM.viewScale;
		previewGuardian.transform.localPosition = Vector3.zero;
		// The 180° turn plus viewAngle sets the model's facing inside the panel.
		previewGuardian.transform.localRotation = Quaternion.Euler(0, 180 + monsterFSM.viewAngle, 0);
		// Moves the model and all its children onto this panel's layer.
		NGUITools.SetLayer(previewGuardian, gameObject.layer);

		var guardianAnimation = previewGuardian.GetComponentInChildren<Animation>();
		// Prefers the defense idle clip and falls back to the plain idle clip when the model
		// doesn't have it.
		if (guardianAnimation.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null) {
			guardianAnimation.Play(AniKind.monster_defenseIdle);
		}
		else {
			guardianAnimation.Play(AniKind.idle);
		}
	}

	public void ClearInfo() {
		// guardianName is only set by SettingPrefabs, so before the first Init there is nothing to
		// clear.
		if (guardianName == null) {
			print("guardianName == null");
			return;
		}

		guardianName.text = string.Empty;
		baseGuardianName.text = string.Empty;
		abilityAttack.text = string.Empty;
		abilityHP.text = string.Empty;
		abilityAttribute.text = string.Empty;
		abilityType.text = string.Empty;
		story.text = string.Empty;
		skillInfo.text = string.Empty;
		skillName.text = string.Empty;
		maxLevel.text = string.Empty;
		Enc_Evo.text = string.Empty;
		SetStarGrade(0);
		enchantGroup.SetActive(false);

		DeletePreviewGuardian();
	}

	/// <summary>
	/// The first starGrade sprites are lit and the rest are off. Example: 3 lights indices 0 to 2
	/// and turns off 3 to 6; 0 turns all off, and 7 or more lights all.
	/// </summary>
	void SetStarGrade(int starGrade) {
		for (int i = 0; i < starValue.Length; ++i) {
			starValue[i].spriteName = i >= starGrade ? "iconStarOff" : "iconStar";
		}
	}

	/// <summary>
	/// Each tab method shows one panel and hides the other two. It disables the active tab's
	/// collider so that tab can't be clicked again, and sets the sprites and text colors to match.
	/// </summary>
	void MessageShowStory() {
		detail.SetActive(true);
		detailTab.GetComponent<Collider>().enabled = false;
		ability.SetActive(false);
		abilityTab.GetComponent<Collider>().enabled = true;
		material.SetActive(false);
		materialTab.GetComponent<Collider>().enabled = true;

		abilityTabSprite.spriteName = "btnTabCInactive";
		detailTabSprite.spriteName = "btnTabC";
		materialTabSprite.spriteName = "btnTabCInactive";
		abilityTabText.ChangeFontColor(UIColor.DeactiveTabText);
		detailTabText.ChangeFontColor(UIColor.ActiveTabText);
		materialTabText.ChangeFontColor(UIColor.DeactiveTabText);
	}

	void MessageShowAbility() {
		ability.SetActive(true);
		abilityTab.GetComponent<Collider>().enabled = false;
		detail.SetActive(false);
		detailTab.GetComponent<Collider>().enabled = true;
		material.SetActive(false);
		materialTab.GetComponent<Collider>().enabled = true;

		abilityTabSprite.spriteName = "btnTabC";
		detailTabSprite.spriteName = "btnTabCInactive";
		materialTabSprite.spriteName = "btnTabCInactive";
		abilityTabText.ChangeFontColor(UIColor.ActiveTabText);
		detailTabText.ChangeFontColor(UIColor.DeactiveTabText);
		materialTabText.ChangeFontColor(UIColor.DeactiveTabText);
	}

	void MessageShowMaterial() {
		material.SetActive(true);
		materialTab.GetComponent<Collider>().enabled = false;
		ability.SetActive(false);
		abilityTab.GetComponent<Collider>().enabled = true;
		detail.SetActive(false);
		detailTab.GetComponent<Collider>().enabled = true;

		abilityTabSprite.spriteName = "btnTabCInactive";
		detailTabSprite.spriteName = "btnTabCInactive";
		materialTabSprite.spriteName = "btnTabC";
		abilityTabText.ChangeFontColor(UIColor.DeactiveTabText);
		detailTabText.ChangeFontColor(UIColor.DeactiveTabText);
		materialTabText.ChangeFontColor(UIColor.ActiveTabText);
	}

	private bool isSelectOK = true;
	/// <summary>
	/// Holds both arguments because a coroutine started by name takes only a single object
	/// parameter.
	/// </summary>
	public class SelectMonsterParam {
		public int guardianID;
		public bool isReady;

		//생성자를 정의
		public SelectMonsterParam(int guardianID, bool isReady) {
			this.guardianID = guardianID;
			this.isReady = isReady;
		}

	}

	private float fisSelectOKTime;
	/// <summary>
	/// Delay in seconds used both for the deadline and for the final wait in SelectMonster.
	/// </summary>
	private float fPolWaitTime = 0.15f;
	internal void StartSelectMonster(int guardianID, bool isReady) {
		// Started by its string name, so the coroutine receives its arguments through a
		// SelectMonsterParam instance.
		StartCoroutine("SelectMonster", new SelectMonsterParam(guardianID, isReady));
	}
}
