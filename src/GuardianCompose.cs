/*
 * Runs the guardian enhancement (compose) screen. Init takes a base guardian, fills its level,
 * experience gauge, stats and stars, and spawns a 3D preview and tier effect under the shared
 * UI3dView camera. Other screens fill materialGuardianUIDs, and RefreshCostAndGetExp turns that
 * list into a gold cost and an expected experience gain. MessageCompose checks the level and gold
 * limits, then ComposeStart deducts gold and sends the request; OnGuardianComposeResult drops the
 * materials locally and starts a coroutine that animates the materials, the success mark, the
 * gauge fills and each level-up. confirResult makes closing two-stage: the first MessageConfirm
 * shows the confirm button and registers MessageSkip as a closer, and the second tears everything
 * down and hands control back to MyGuardianList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Definition;

/// <summary>
/// Reached through the GHSingleton instance; OnGuardianComposeResult starts its result coroutine on
/// that instance.
/// </summary>
public class GuardianCompose : GHSingleton<GuardianCompose, GuardianComposeAttribute>
{
	private const int MaxStarGradeCount = 7;

	/// <summary>
	/// True only while ReceiveGuardianComposeResultCo runs. MessageSkip and
	/// MessageSelectMeterialGuardian check it so that confirming or picking materials cannot start
	/// mid-animation.
	/// </summary>
	private bool isComposing;

	/// <summary>
	/// Bundle asset name passed to BundleManager.InstantiateObject when the merge effect plays.
	/// </summary>
	public string composeEffect = "guardianCompositeStart";
	/// <summary>
	/// Set by MessageSkip. While it is true, the per-level attack/HP count-up is skipped and the
	/// final values are written at once. SettingPrefabs and the result coroutine reset it to false.
	/// </summary>
	public bool levelUpconfirm;

	/// <summary>
	/// Full-width gauge scale, captured once. Every gauge width is a fraction times its x.
	/// </summary>
	private Vector3 originalGuageBarSize;

	private TextMesh textAttack;
	private TextMesh textAttackAdd;
	private TextMesh textHp;
	private TextMesh textHpAdd;

	private TextMesh textSkillName;

	private UISprite expGuage;
	private UILabel expText;
	private UILabel addExpText;
	private UILabel levelText;
	private TextMesh maxLevel;
	private Transform nameNStar;
	private TextMesh textGuardianName;

	private UISprite[] spriteIconStar = new UISprite[7];

	private GameObject blackPlane;
	private GameObject AnimatGuardianSlot;

	private UILabel levelUpText;
	private GameObject levelArrow;
	private GameObject attackArrow;
	private GameObject hpArrow;
	private GameObject skillArrow;
	private TextMesh skillUpText;
	private TextMesh guideText;

	private UITexture successMark;

	/// <summary>
	/// Shared scene camera found by path in Init. Its depth is raised there and restored from
	/// ui3dViewCameraOriDepth in the second MessageConfirm pass.
	/// </summary>
	private Camera ui3dViewCamera;
	private Transform ui3dViewSpawnPosition;
	private float ui3dViewCameraOriDepth;

	private GameObject ui;

	private GameObject getEffectGo;

	private GameObject barEffectGo;

	private GameObject btnConfirm;

	private UILabel composePriceLabel;
	private UILabel tatkeExpLabel;

	private GHGlobal gHGlobal;

	/// <summary>
	/// Base guardian whose level, stats and skill the screen shows; its UID is the one sent to the
	/// server.
	/// </summary>
	public Client.GuardianInfo selectGuardianInfo;
	/// <summary>
	/// Skill level before composing. It is compared with composedSkillLevel to decide whether the
	/// skill-up arrow appears.
	/// </summary>
	private int originalSkillLevel;
	private string skillName;
	/// <summary>
	/// The guardian's MaxLV. The level-up loop stops at it and drops any leftover experience.
	/// </summary>
	private int allowMaxLevel;
	/// <summary>
	/// Keeps SettingPrefabs to a single run, because the widget lookups only need doing once per
	/// instance.
	/// </summary>
	private bool isSettingPrefabs;
	private GameObject previewGuardian;
	private GameObject tierEffect;

	/// <summary>
	/// Per-step delays of the gauge and level-up animations. MessageSkip sets both to zero to
	/// fast-forward a running coroutine.
	/// </summary>
	private float animatWaitTime;
	private float levelUpWaitTime;

	private int composedSkillLevel;
	/// <summary>
	/// False until the first MessageConfirm. MessageClose does nothing while it is false, and the
	/// second MessageConfirm call depends on it being true.
	/// </summary>
	private bool confirResult;
	/// <summary>
	/// Gold deducted locally in ComposeStart; it is computed by RefreshCostAndGetExp.
	/// </summary>
	private int composeCost;
	/// <summary>
	/// Base UID kept from Init so that MessageSelectMeterialGuardian can re-read the guardian's
	/// current level.
	/// </summary>
	private long tmepBaseGuardianUID;
	/// <summary>
	/// Sum of the materials' experience before the server's bonus rate is applied; ShowAddExp
	/// scales it.
	/// </summary>
	private int defaultGetExp;

	// Material Guardians
	public System.Collections.Generic.List<long> materialGuardianUIDs = new System.Collections.Generic.List<long>();
	/// <summary>
	/// Rebuilt from the UIDs in ComposeStart. The result handler removes those guardians from
	/// guardianInfoMap and clears the UID list, so the animation can only find icons through these
	/// IDs.
	/// </summary>
	public System.Collections.Generic.List<int> materialGuardianIDs = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Widgets of one material slot. Clear hides the icon and empties the texts; Reset shows the
	/// select-guardian placeholder instead.
	/// </summary>
	private class MaterialGuardian
	{
		public TextMesh nameTextMesh;
		public UITexture guardianIcon;
		public TextMesh textMaterialGuardian;
		public TextMesh textStatName;
		public TextMesh textStatValue;
		public int guardianUID;
		public GameObject btnSubtract;

		public MaterialGuardian(TextMesh _textMesh, UITexture _uiTexture, TextMesh _textMaterialGuardian, TextMesh _textStatName, TextMesh _textStatValue, GameObject _btnSubtract)
		{
			nameTextMesh = _textMesh;
			guardianIcon = _uiTexture;
			textMaterialGuardian = _textMaterialGuardian;
			textStatName = _textStatName;
			textStatValue = _textStatValue;
			// A UID of 0 marks the slot as empty; Clear and Reset both restore it.
			guardianUID = 0;
			btnSubtract = _btnSubtract;
		}

		public void Clear()
		{
			GHGlobal.Release(guardianIcon);
			guardianIcon.enabled = false;
			nameTextMesh.text = string.Empty;
			textMaterialGuardian.text = "Material Guardian";
			textStatName.text = string.Empty;
			textStatValue.text = string.Empty;			
			guardianUID = 0;
			btnSubtract.SetActive(false);
		}

		public void Reset()
		{
			nameTextMesh.text = string.Empty;
			textMaterialGuardian.text = "Material Guardian";
			textStatName.text = string.Empty;
			textStatValue.text = string.Empty;
			btnSubtract.SetActive(false);

			GHGlobal.Release(guardianIcon);
			// Reset re-activates the icon's parent, so the placeholder shows even after
			// Show(false) hid the slot.
			guardianIcon.transform.parent.gameObject.SetActive(true);
			guardianIcon.enabled = true;
			guardianIcon.mainTexture = TG.GetIcon("iconSelectGuardian");
			guardianIcon.transform.localPosition = new Vector3(4.122228f, 6.510002f, -5.49f);
			guardianIcon.color = Color.white;
			guardianUID = 0;
		}

		public void Show(bool isShow)
		{
			guardianIcon.transform.parent.gameObject.SetActive(isShow);
		}

	}

	/// <summary>
	/// Resolves each widget by its child path. A path that does not match the prefab makes
	/// FindChild return null, and the chained GetComponent then throws NullReferenceException.
	/// </summary>
	void SettingPrefabs()
	{
		gHGlobal = GHGlobal.instance;
		this.levelUpconfirm = false;

		ui = transform.FindChild("UI").gameObject;

		composePriceLabel = transform.FindChild("UI/BaseGuardian/PriceNExp/ComposePrice").GetComponent<UILabel>();
		tatkeExpLabel = transform.Find("UI/BaseGuardian/PriceNExp/TakeExp").GetComponent<UILabel>();

		blackPlane = transform.FindChild("Blackplane").gameObject;
		AnimatGuardianSlot = transform.FindChild("UI/AnimatGuardianSlot").gameObject;

		guideText = transform.FindChild("GuideText").GetComponent<TextMesh>();

		// Star sprites are named SpriteIconStar1 to SpriteIconStar7, so the index is offset by
		// one.
		for(int a = 0; a < 7; a++)
		{
			spriteIconStar[a] = transform.FindChild("NameNStar/SpriteIconStar" + (a + 1)).GetComponent<UISprite>();
		}

		textAttack = transform.FindChild("UI/BaseGuardian/StatGruop/TextAttack").GetComponent<TextMesh>();
		textHp = transform.FindChild("UI/BaseGuardian/StatGruop/TextHp").GetComponent<TextMesh>();

		textAttackAdd = transform.FindChild("UI/BaseGuardian/StatGruop/TextAttackAdd").GetComponent<TextMesh>();
		textHpAdd = transform.FindChild("UI/BaseGuardian/StatGruop/TextHpAdd").GetComponent<TextMesh>();

		levelUpText = transform.FindChild("UI/BaseGuardian/LevelNExp/LevelupText").GetComponent<UILabel>();
		levelArrow = transform.FindChild("UI/BaseGuardian/LevelNExp/LevelArrow").gameObject;
		attackArrow = transform.FindChild("UI/BaseGuardian/StatGruop/AttackArrow").gameObject;
		hpArrow = transform.FindChild("UI/BaseGuardian/StatGruop/HpArrow").gameObject;
		skillArrow = transform.FindChild("UI/BaseGuardian/StatGruop/SkillArrow").gameObject;
		skillUpText = transform.FindChild("UI/BaseGuardian/StatGruop/SkillupText").GetComponent<TextMesh>();


		textSkillName = transform.FindChild("UI/BaseGuardian/StatGruop/TextSkillName").GetComponent<TextMesh>();

		expGuage = transform.FindChild("UI/BaseGuardian/LevelNExp/ExpGuage").GetComponent<UISprite>();
		// Read before any gauge scaling, so it holds the full-bar size.
		this.originalGuageBarSize = expGuage.transform.localScale;
		expText = transform.FindChild("UI/BaseGuardian/LevelNExp/ExpText").GetComponent<UILabel>();
		addExpText = transform.FindChild("UI/BaseGuardian/LevelNExp/AddExpText").GetComponent<UILabel>();
		levelText = transform.FindChild("UI/BaseGuardian/LevelNExp/LevelText").GetComponent<UILabel>();
		maxLevel = transform.FindChild("UI/BaseGuardian/LevelNExp/MaxLevel").GetComponent<TextMesh>();

		nameNStar = transform.FindChild("NameNStar");
		textGuardianName = transform.FindChild("NameNStar/TextGuardianName").GetComponent<TextMesh>();

		successMark = transform.FindChild("UI/BaseGuardian/SuccessMark").GetComponent<UITexture>();

		btnConfirm = transform.FindChild("BtnConfirm").gameObject;
		// The confirm button stays hidden until the first MessageConfirm call.
		btnConfirm.SetActive(false);
	}

	void OnEnable()
	{
		
	}

	/// <summary>
	/// Drops the preview model and removes the closer that MessageConfirm pushed under this
	/// object's instance ID.
	/// </summary>
	void OnDisable()
	{
		if(previewGuardian)
		{
			Object.Destroy(previewGuardian);
		}
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Order matters here. The null check comes before SettingPrefabs, and the base UID is stored
	/// before the cost refresh. The main UI stays hidden until the result coroutine shows it.
	/// </summary>
	public void Init(Client.GuardianInfo _selectGuardianInfo)
	{
		this.isComposing = false;

		if(_selectGuardianInfo == null)
		{
			Debug.LogError("_selectGuardianInfo == null");
			return;
		}

		if(this.isSettingPrefabs == false)
		{
			SettingPrefabs();
			this.isSettingPrefabs = true;
		}

		tmepBaseGuardianUID = _selectGuardianInfo.itemUID;

		// Uses the current materialGuardianUIDs. An empty list gives a cost of 0 and an experience
		// gain of 0.
		this.RefreshCostAndGetExp(_selectGuardianInfo);

		blackPlane.SetActive(false);

		AnimatGuardianSlot.SetActive(false);

		// BaseGuardian GUI Setting
		selectGuardianInfo = _selectGuardianInfo;

		ui.SetActive(false);

		StagePropertie.RegisteUnload(this, false, null);

		GlobalData.GuardianAttribute guardianData = GlobalData.GetGuardianAttributeByGuardianID(selectGuardianInfo.guardianID);

		// The level table is keyed by level, so a level missing from it throws
		// KeyNotFoundException.
		GlobalData.GuardianLevelAttribute guardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[(int)(selectGuardianInfo.lev)];
		
		GlobalData.MonsterAttribute monsterAttribute = selectGuardianInfo.monsterAttribute;

		ui3dViewCamera = GameObject.Find("UI3dView/Camera").GetComponent<Camera>();
		ui3dViewSpawnPosition = ui3dViewCamera.transform.parent.FindChild("SpawnPosition");
		ui3dViewCamera.enabled = true;
		// The original depth is saved before it is raised to 2 so that MessageConfirm can put it
		// back.
		ui3dViewCameraOriDepth = ui3dViewCamera.depth;
		ui3dViewCamera.depth = 2f;
		// Positions are reset because the result coroutine tweens the spawn point and the name
		// group away from the origin.
		ui3dViewSpawnPosition.localPosition = Vector3.zero;
		nameNStar.localPosition = Vector3.zero;

		SetStarGrade(guardianData.StarGrade, guardianData.MaxGrade, nameNStar.gameObject);

		int showLevel =  selectGuardianInfo.lev;

		int showAttack = (int)MonsterFSM.SetAttackDamege(monsterAttribute, guardianLevelAttribute, 1);
		
		int showHp = (int)MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, guardianLevelAttribute, 1);
		
		Dictionary<int, GlobalData.GuardianSkillAttribute> guardianActiveSkillAttribute = GlobalData.instance.guardianActiveSkillAttributeMap;

		levelText.text = "Lv " + showLevel;
		
		allowMaxLevel = guardianData.MaxLV;
		maxLevel.text = "Max Lv " + allowMaxLevel;

		// A floor of 0.01 keeps a sliver of the bar visible at zero experience.
		float guageValue = 0.01f;
		if(selectGuardianInfo.lev == allowMaxLevel)
		{
			expText.text = "MAX";
			expGuage.transform.localScale = originalGuageBarSize;
		}
		else
		{
			expText.text = string.Format("{0} / {1}", selectGuardianInfo.exp, selectGuardianInfo.NextExp);
			// When either value is 0 the floor is kept, which also avoids dividing by zero.
			// Example: exp 30 and NextExp 120 give 0.25, so the bar is a quarter of its full x.
			if(selectGuardianInfo.exp != 0 && selectGuardianInfo.NextExp != 0)
			{
				guageValue = selectGuardianInfo.exp / (float)selectGuardianInfo.NextExp;
				
				if(guageValue > 1.0f)
				{
					Debug.LogWarning(guageValue);
					guageValue = 1;
				}
				else if(guageValue < 0.01)
				{
					guageValue = 0.01f;
				}
			}
			expGuage.transform.localScale = new Vector3(guageValue * originalGuageBarSize.x, originalGuageBarSize.y, originalGuageBarSize.y);
		}
		textGuardianName.text = GetLoc.Get(monsterAttribute.Name);

		textAttack.text = string.Format("{0:n0}", showAttack);
		textHp.text = string.Format("{0:n0}", showHp);

		textAttackAdd.text = string.Empty;
		textHpAdd.text = string.Empty;
		levelUpText.text = string.Empty;
		skillUpText.text = string.Empty;
		
		levelArrow.SetActive(false);
		attackArrow.SetActive(false);
		hpArrow.SetActive(false);
		skillArrow.SetActive(false);
		
		this.successMark.gameObject.SetActive(false);

		// The skill name stays empty when ActiveID has no entry in the active-skill table.
		skillName = guardianActiveSkillAttribute.ContainsKey(guardianData.ActiveID) ? guardianActiveSkillAttribute[guardianData.ActiveID].SkillName : string.Empty;

		textSkillName.text = string.Format("{0} Lv {1}", GetLoc.Get(this.skillName), selectGuardianInfo.skillLev);

		originalSkillLevel = selectGuardianInfo.skillLev;
		// Both coroutines wait on their own bundles and run side by side.
		StartCoroutine(RespawnTierEffect(guardianData.StarGrade));
		StartCoroutine(RespawnBaseGuardian(monsterAttribute.GuardianName));

		this.guideText.text = string.Empty;

		confirResult = false;
	}

	/// <summary>
	/// Replaces any earlier preview, waits for the bundle, then strips the gameplay components so
	/// the model only displays.
	/// </summary>
	IEnumerator RespawnBaseGuardian(string prefabName)
	{
		if(previewGuardian!= null)
		{
			Object.Destroy(previewGuardian);
		}

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle (prefabName));
		{
			previewGuardian = MonsterList.LoadResource(prefabName, Vector3.zero) as GameObject;
			
			SkinnedMeshRenderer skinnedMeshRenderer = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
			GHGlobal.LoadBigTexture(skinnedMeshRenderer);
			// Destroy takes effect at the end of the frame, so the MonsterFSM fetched below still
			// answers viewScale and viewAngle.
			Destroy(previewGuardian.GetComponent<Collider>());
			Destroy(previewGuardian.GetComponent<MonsterFSM>());
			Destroy(previewGuardian.GetComponent<AudioSource>());
			Destroy(previewGuardian.GetComponent<NavMeshAgent>());
			Destroy(previewGuardian.GetComponent<Rigidbody>());

			MonsterFSM monsterFSM = previewGuardian.GetComponent<MonsterFSM>();

			previewGuardian.transform.parent = ui3dViewSpawnPosition;
			NGUITools.SetLayer(previewGuardian, ui3dViewSpawnPosition.gameObject.layer);
			// Example: with a viewScale of 1 the model ends at 1.5 times its prefab scale.
			previewGuardian.transform.localScale = previewGuardian.transform.localScale * 1.5f * monsterFSM.viewScale;
			previewGuardian.transform.localPosition = Vector3.zero;
			previewGuardian.transform.localRotation = Quaternion.Euler(0, 180.0f + monsterFSM.viewAngle, 0);
			
			Animation m_bip = previewGuardian.GetComponentInChildren<Animation>();
			// Falls back to the plain idle clip when the model has no defenseIdle clip.
			if (m_bip.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
			{
				m_bip.Play(AniKind.monster_defenseIdle);
			}
			else
			{
				m_bip.Play(AniKind.idle);
			}
		}
	}

	/// <summary>
	/// The effect is chosen by star grade, and any earlier one is destroyed first so only one
	/// exists.
	/// </summary>
	IEnumerator RespawnTierEffect(int grade)
	{
		if(tierEffect != null)
		{
			Destroy(tierEffect);
		}
		string groundTierEffectName = GHGlobal.instance.EffectNameByGuardianGrade(grade);
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle (groundTierEffectName));
		{
			// Spawned at this transform's position, then reparented under the spawn point and set
			// just below it.
			tierEffect = TG.Instantiate(BundleManager.Load(groundTierEffectName) as GameObject, transform.localPosition, Quaternion.identity) as GameObject;
			tierEffect.transform.parent = ui3dViewSpawnPosition;
			tierEffect.transform.localPosition = new Vector3(0f, -0.1f, 0f);
			tierEffect.SetActive(true);
			NGUITools.SetLayer(tierEffect, ui3dViewCamera.gameObject.layer);
		}
	}

	/// <summary>
	/// Shows _maxGrade stars, the first _currentGrade lit, and shifts the row by 15 for each
	/// missing slot. Example: max 5 and current 3 give x = -12 + 15*2 = 18, stars 1–3 on, 4–5 off,
	/// and 6–7 hidden.
	/// </summary>
	private void SetStarGrade(int _currentGrade , int _maxGrade , GameObject _groupObj)
	{
		float x = 0.0f;

		int maxStarGradePositionWeight = 15;
		x = -12 + maxStarGradePositionWeight * (7 - _maxGrade);

		// The sprites are looked up by name under _groupObj on every call and all hidden before
		// the visible ones are set.
		UISprite[] iconStarLByGroup = new UISprite[7];
		
		for(int i = 0 ; i < 7 ; i++)
		{
			if(iconStarLByGroup[i] == null)
			{
				iconStarLByGroup[i] = _groupObj.transform.FindChild("SpriteIconStar" + (i + 1)).GetComponent<UISprite>();
			}
			iconStarLByGroup[i].gameObject.SetActive(false);
		}

		_groupObj.transform.localPosition = new Vector3(x, _groupObj.transform.localPosition.y, _groupObj.transform.localPosition.z);
		for(int i = 0; i < _maxGrade; i++)
		{
			if(i >= _currentGrade)
			{
				iconStarLByGroup[i].spriteName = "iconStarLOff";
			}
			else
			{
				iconStarLByGroup[i].spriteName = "iconStarL";
			}
			iconStarLByGroup[i].gameObject.SetActive(true);
		}

		for(int i = _maxGrade; i < iconStarLByGroup.Length; i++)
		{
			iconStarLByGroup[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks run in order: the level cap (base level at least the user's MaxLevel + 40), then
	/// gold. Either check shows a notice and stops.
	/// </summary>
	private void MessageCompose()
	{
		if(GHGlobal.ShowDebugLog)
		{
            Debug.Log("MessageCompose");
        }
		
		if(selectGuardianInfo.lev >= GHGlobal.instance.userInfo.MaxLevel + 40)
		{
			ConfirmUI.ShowOnlyConfirm(LimitLevelMessage, GetLoc.Get("안내"), "Not Allow Level", Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

		if(composeCost > GHGlobal.instance.UserGold)
		{
			// The window hides behind the notice, and NeedGemGuideMessage shows it again once the
			// notice is answered.
			this.gameObject.SetActive(false);
			ConfirmUI.ShowOnlyConfirm(NeedGemGuideMessage, GetLoc.Get("안내"), GetLoc.Get("골드가 부족합니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

		// Passes Yes directly, so no confirmation dialog appears.
		ComposeStart(ConfirmUI.QueryType.Yes);
	}

	/// <summary>
	/// Opens, initializes and sends at once, skipping the level and gold checks that MessageCompose
	/// makes.
	/// </summary>
	public void MessageComposeStart(Client.GuardianInfo _selectGuardianInfo)
	{
		this.gameObject.SetActive(true);
		this.Init(_selectGuardianInfo);
		ComposeStart(ConfirmUI.QueryType.Yes);
	}
	
	void ComposeStart(ConfirmUI.QueryType queryType)
	{
		if(queryType == ConfirmUI.QueryType.Yes)
		{
			// Gold is deducted locally before the request is sent. Any answer other than Yes
			// changes nothing.
			GHGlobal.instance.UserGold -= this.composeCost;
			
			this.materialGuardianIDs.Clear();

			for(int count = 0; count < materialGuardianUIDs.Count; count++)
			{
				// IDs are captured now because the result handler deletes these guardians before
				// the animation looks up their icons.
				materialGuardianIDs.Add(GHGlobal.instance.guardianInfoMap.GetByUID(materialGuardianUIDs[count]).guardianID);
			}

			ServerMessage.instance.SendGuardianCompose(selectGuardianInfo.itemUID, this.materialGuardianUIDs, Protocol.CGNETMESSAGE_RESULT_GUARDIAN_COMPOSE, OnGuardianComposeResult);
		}
	}

	/// <summary>
	/// Parses the reply, then for each material removes its four runes from the rune inventory and
	/// the guardian itself, and clears the UID list. An exception stops the remaining steps, is
	/// logged only under ShowDebugLog, and leaves the animation unstarted.
	/// </summary>
	void OnGuardianComposeResult(byte[] receiveByte)
	{
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("SMESSAGE_RESULT_COMPOSE_GUARDIAN");
		}
		
		Server.MsgStruct.SMESSAGE_RESULT_COMPOSE_GUARDIAN composeResult = new Server.MsgStruct.SMESSAGE_RESULT_COMPOSE_GUARDIAN(receiveByte);

		try
		{
			for(int count = 0; count < materialGuardianUIDs.Count; count++)
			{
				Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(materialGuardianUIDs[count]);

				GHGlobal.inventoryRuneUIDMap.Remove(guardianInfo.runeEid1);
				GHGlobal.inventoryRuneUIDMap.Remove(guardianInfo.runeEid2);
				GHGlobal.inventoryRuneUIDMap.Remove(guardianInfo.runeEid3);
				GHGlobal.inventoryRuneUIDMap.Remove(guardianInfo.runeEid4);

				GHGlobal.instance.guardianInfoMap.RemoveGuardian(materialGuardianUIDs[count]);
			}
			this.materialGuardianUIDs.Clear();

			if(GHSingleton<GuardianCompose, GuardianComposeAttribute>.IsInitInstance)
			{
				GHSingleton<GuardianCompose, GuardianComposeAttribute>.instance.StartCoroutine(ReceiveGuardianComposeResultCo(composeResult));
			}
		}
		catch(System.Exception e)
		{
			if(GHGlobal.ShowDebugLog)
			{
				Debug.LogWarning(e.Message);
			}
		}
	}

	/// <summary>
	/// Timeline: dim the screen, fly in one icon per material 0.5 s apart, then play the merge
	/// effect. On failure it prints the error and closes. On success it slides the preview aside,
	/// shows the mark and the gained experience, and animates the gauge level by level before
	/// confirming.
	/// </summary>
	IEnumerator ReceiveGuardianComposeResultCo(Server.MsgStruct.SMESSAGE_RESULT_COMPOSE_GUARDIAN composeResult)
	{
		this.isComposing = true;
		this.levelUpconfirm = false;

		Server.CommonResultType result = (Server.CommonResultType)composeResult.nResult;

		blackPlane.SetActive(true);
		btnConfirm.SetActive(false);
		this.addExpText.text = string.Empty;
		yield return new WaitForSeconds(0.5f);

		GameObject[] AnimatObjs = new GameObject[materialGuardianIDs.Count];
		for(int animatCounter = 0; animatCounter < materialGuardianIDs.Count; animatCounter++)
		{
			GlobalData.MonsterAttribute materialMonsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(materialGuardianIDs[animatCounter]);

			// AnimatGuardianSlot is an inactive template; each clone is shown only once its icon
			// is loaded.
			AnimatObjs[animatCounter] = (GameObject)TG.Instantiate(AnimatGuardianSlot);
			AnimatObjs[animatCounter].transform.parent = this.transform;
			AnimatObjs[animatCounter].transform.localPosition = new Vector3(0, 0, -130);
			AnimatObjs[animatCounter].transform.localScale = this.transform.localScale;

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle (materialMonsterAttribute.IconIndex));
			{
				AnimatObjs[animatCounter].transform.FindChild("AnimationObj/GuardianIcon").GetComponent<UITexture>().mainTexture = TG.GetIcon(materialMonsterAttribute.IconIndex);

				AnimatObjs[animatCounter].SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		yield return new WaitForSeconds(0.5f);

		GameObject tempComposeEffect = (GameObject)BundleManager.InstantiateObject(composeEffect);
		
		tempComposeEffect.transform.parent = this.transform;
		tempComposeEffect.transform.localPosition = new Vector3(0, 0, -130);
		tempComposeEffect.SetActive(true);

		// The result is checked only after the merge effect starts, so the effect also plays on a
		// failed compose.
		if(result != Server.CommonResultType.SUCCEED)
		{
			ErrorDefinition.PrintErrorReasonString((ERROR_REASON)result);
			this.gameObject.SetActive(false);
			yield break;
		}

		yield return new WaitForSeconds(1.0f);

		// On a max-level reward, the base guardian's GuardianBaseID is added to hadMaxLevMonsters.
		if(composeResult.sIsMaxLevReward != 0)
		{
			Client.GuardianInfo HasGuardian = GHGlobal.instance.guardianInfoMap.GetByUID(composeResult.eidGuardian);
			if(HasGuardian == null)
			{
				Debug.Log(string.Format("No Has Guardian ( {0} ) - 가지고있지않은 가디언.",composeResult.eidGuardian));
			}

			GlobalData.GuardianAttribute BaseGuardian = GlobalData.GetGuardianAttributeByGuardianID(HasGuardian.guardianID);
			if(BaseGuardian == null)
			{
				Debug.Log(string.Format("Empty BaseGuardian ID ( {0} ) - 존재하지않은 가디언.",HasGuardian.guardianID));
			}

			GHGlobal.instance.userInfo.hadMaxLevMonsters.Add(BaseGuardian.GuardianBaseID);
		}

		// Tweens the preview and the name group aside over one second, and the UI is shown after
		// that same second.
		iTween.MoveTo(ui3dViewSpawnPosition.gameObject, new Vector3(-3f, 0f, 0f), 1f);
		iTween.MoveTo(nameNStar.gameObject, new Vector3(-0.5f, 0f, 0f), 1f);

		yield return new WaitForSeconds(1.0f);
		ui.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		// Not awaited, so the success mark animates while the waits below continue.
		StartCoroutine(ShowSuccessMark(composeResult.fBonusRate));

		yield return new WaitForSeconds(1.0f);
		
		ShowAddExp(composeResult.fBonusRate);

		yield return new WaitForSeconds(0.5f);

		long uid = composeResult.eidGuardian;
		
		int composedLevel = composeResult.sLev;
		composedSkillLevel = composeResult.sSkillLev;
		int composedExp = composeResult.nExp;

		Client.GuardianInfo guardianInfo = gHGlobal.guardianInfoMap.GetByUID(uid);
		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(selectGuardianInfo.guardianID);
		
		float monsterBaseExp = monsterAttribute.GuardianExp;
		
		Dictionary<int, GlobalData.GuardianLevelAttribute> guardianLevelAttributesMap = GlobalData.instance.guardianLevelAttributesMap;

		float getExp = 0;
		// The guardian's pre-compose level and experience are read here, before the server values
		// overwrite them.
		float curExp = guardianInfo.exp;
		int curLevel = guardianInfo.lev;

		// A level's requirement is the monster's base experience times that level's NextExp,
		// truncated to int.
		float curMaxExp = (int)(monsterBaseExp * guardianLevelAttributesMap[guardianInfo.lev].NextExp);

		animatWaitTime = 0.05f;
		levelUpWaitTime = 0.2f;

		// Total to animate = the requirements of every level crossed, minus current exp, plus the
		// leftover. Example: requirements of 100 and 120, current exp 40 and final exp 30 give 220
		// - 40 + 30 = 210.
		for(int i = curLevel; i < composedLevel ; i++)
		{
			getExp += (int)(monsterBaseExp * guardianLevelAttributesMap[i].NextExp);
		}

		getExp = getExp - curExp + composedExp;

		// The local record gets the server's level, skill level and experience before the
		// animation runs.
		guardianInfo.lev = composedLevel;
		guardianInfo.skillLev = composedSkillLevel;
		guardianInfo.exp = composedExp;

		float lerpValue = 0.0f;
		
		bool isOnlySkillLevelup = false;

		// A guardian already at the cap only shows the skill-up text, and the gauge loop is
		// skipped.
		if(curLevel == allowMaxLevel)
		{
			this.SkillUpTextEffect();
			isOnlySkillLevelup = true;
		}

		// Each pass fills one level or the final partial bar. Continuing the example: 40+210 fills
		// level 5 and leaves 150, 0+150 fills level 6 and leaves 30, then 30 is a partial fill.
		while(getExp > 0 && !isOnlySkillLevelup)
		{
			curMaxExp = (int)(monsterBaseExp * guardianLevelAttributesMap[curLevel].NextExp);
			
			if(barEffectGo != null)
			{
				Destroy(barEffectGo);
			}

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle ("guardianLevelUpShine"));
			{
				barEffectGo = TG.Instantiate(BundleManager.Load("guardianLevelUpShine") as GameObject, transform.localPosition, Quaternion.identity) as GameObject;
				
				barEffectGo.transform.parent = ui3dViewSpawnPosition;
				barEffectGo.transform.localPosition = new Vector3(0f, -0.1f, -4f);
				barEffectGo.transform.localScale = new Vector3(5f, 5f, 5f);
				barEffectGo.SetActive(true);
				
				NGUITools.SetLayer(barEffectGo, ui3dViewSpawnPosition.gameObject.layer);
			}
			
			Vector3 guageFromValue;
			Vector3 guageToValue;
			Vector3 guageLerpValue;

			// Partial-fill branch: the experience left does not reach this level's requirement, so
			// getExp is zeroed and the loop ends.
			if(curExp + getExp < curMaxExp)
			{
				guageFromValue = new Vector3(curExp / curMaxExp * originalGuageBarSize.x, originalGuageBarSize.y, originalGuageBarSize.z);
				guageToValue = new Vector3((curExp + getExp) / curMaxExp * originalGuageBarSize.x, originalGuageBarSize.y, originalGuageBarSize.z);
				
				if(animatWaitTime != 0)
				{
					// Nine steps from 0/8 to 8/8, so the last step lands exactly on the target
					// value.
					for(float animatCounter = 0 ; animatCounter < 9 ; animatCounter++)
					{
						lerpValue = Mathf.Lerp(curExp, (curExp + getExp), animatCounter / 8f);
						expText.text = string.Format("{0:n0}", lerpValue) + " / " + string.Format("{0:n0}", curMaxExp);
						
						guageLerpValue = Vector3.Lerp(guageFromValue, guageToValue, animatCounter / 8f);
						// Keeps the gauge from collapsing below 0.01 at any step.
						guageLerpValue.x = Mathf.Max(guageLerpValue.x, 0.01f);
						expGuage.transform.localScale = guageLerpValue;
						
						yield return new WaitForSeconds(animatWaitTime);
					}
				}
				
				expGuage.transform.localScale = guageToValue;

				getExp = 0;
				
				// Skill-up text is shown here, in the final partial fill, only when the server
				// raised the skill level.
				if(originalSkillLevel < composedSkillLevel)
				{
					this.SkillUpTextEffect();
				}
			}
			else
			{
				guageFromValue = new Vector3((curExp + 0.1f) / curMaxExp * originalGuageBarSize.x, originalGuageBarSize.y, originalGuageBarSize.z);
				guageToValue = new Vector3(originalGuageBarSize.x, originalGuageBarSize.y, originalGuageBarSize.z);
				
				if(animatWaitTime != 0)
				{
					for(float animatCounter = 0 ; animatCounter < 9 ; animatCounter++)
					{
						lerpValue = Mathf.Lerp(curExp, curMaxExp, animatCounter / 8f);
						expText.text = string.Format("{0:n0}", lerpValue) + " / " + string.Format("{0:n0}", curMaxExp);
						
						guageLerpValue = Vector3.Lerp(guageFromValue, guageToValue, animatCounter / 8f);
						guageLerpValue.x = Mathf.Max(guageLerpValue.x, 0.01f);
						expGuage.transform.localScale = guageLerpValue;
						
						yield return new WaitForSeconds(animatWaitTime);
					}
				}
				
				// Only the experience needed to finish this level is consumed, and the next level
				// starts from 0.
				getExp -= curMaxExp - curExp;
				
				curLevel++;
				maxLevel.text = "Max Lv " + allowMaxLevel;
				curExp = 0f;
				
				// At the cap the leftover experience is dropped, which ends the loop.
				if(curLevel == allowMaxLevel)
				{
					getExp = 0;
					expText.text = "MAX";
				}
				
				// Stats of the level just left (curLevel-1) and of the new level; the table must
				// contain the cap level itself.
				GlobalData.GuardianLevelAttribute guardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[curLevel-1];

				int curAttackDamage = (int)MonsterFSM.SetAttackDamege(monsterAttribute, guardianLevelAttribute, 1);
				
				int curHp = (int)MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, guardianLevelAttribute, 1);
				
				GlobalData.GuardianLevelAttribute nextGuardianAttribute = GlobalData.instance.guardianLevelAttributesMap[curLevel];

				int nextAttackDamage = (int)MonsterFSM.SetAttackDamege(monsterAttribute, nextGuardianAttribute, 1);
				
				int nextHp = (int)MonsterFSM.SetHelperGuardianMaxHp(monsterAttribute, nextGuardianAttribute, 1);
				
				LevelupTextEffect(curLevel);
				yield return new WaitForSeconds(this.levelUpWaitTime);
				
				textAttackAdd.text = string.Format("{0:n0}", curAttackDamage);
				textHpAdd.text = string.Format("{0:n0}", curHp);
				
				// A skip during the animation writes the final stats without counting up.
				if(!this.levelUpconfirm)
				{
					float statlerpValue1 = 0f;
					float statlerpValue2 = 0f;
					
					textAttackAdd.text = string.Empty;
					textHpAdd.text = string.Empty;
					
					for(float animatCounter = 0; animatCounter < 9; animatCounter++)
					{
						statlerpValue1 = Mathf.Lerp(curAttackDamage, nextAttackDamage, animatCounter / 8f);
						statlerpValue2 = Mathf.Lerp(curHp, nextHp, animatCounter / 8f);
						textAttackAdd.text = string.Format("{0:n0}", statlerpValue1);
						textHpAdd.text = string.Format("{0:n0}", statlerpValue2);
						
						yield return new WaitForSeconds(animatWaitTime);
					}
						
					yield return new WaitForSeconds(this.levelUpWaitTime);
				}
				
				textAttackAdd.text = string.Format("{0:n0}", nextAttackDamage);
				textHpAdd.text = string.Format("{0:n0}", nextHp);

				// Quest progress counts only when the quest's category matches the guardian's star
				// grade and the level just reached equals the cap.
				if(GHGlobal.instance.userInfo.mainQuestInfo.guardianUpgradeComplete.IngQuest())
				{
					// The star grade comes from guardianCollectRateAttributeMap, keyed by the
					// guardian's ID.
					GlobalData.GuardianAttribute guardianAttribute = GlobalData.instance.guardianCollectRateAttributeMap[guardianInfo.guardianID];
					int materialStarGrade = guardianAttribute.StarGrade;
					if(GHGlobal.instance.userInfo.mainQuestInfo.guardianUpgradeComplete.CategoryType == materialStarGrade &&
					   curLevel == allowMaxLevel)
					{
						GHGlobal.instance.userInfo.mainQuestInfo.guardianUpgradeComplete.ProgressValue += 1;
					}
				}
			}
		}
		
		// add exp가 0이 되었을 경우..
		curMaxExp = (int)(monsterBaseExp * guardianLevelAttributesMap[curLevel].NextExp);
		// lerpValue is the last animated experience value; it stays 0 when the gauge loop never
		// ran.
		expText.text = string.Format("{0:n0}", lerpValue) + " / " + string.Format("{0:n0}", curMaxExp);
		
		// Removes the temporary material icons and the merge effect once the gauge is finished.
		for(int animatCounter = 0; animatCounter < AnimatObjs.Length; animatCounter++)
		{
			Destroy(AnimatObjs[animatCounter]);
		}

		Destroy(tempComposeEffect);

		// Cleared before MessageConfirm so that a later MessageSkip can go straight to the confirm
		// step.
		this.isComposing = false;

		this.MessageConfirm();
	}

	/// <summary>
	/// The bonus rate picks the mark. At 2.0 it is the 200 mark with an effect, at 1.5 the 150 mark
	/// with an effect, and any other rate gets the 100 mark without one.
	/// </summary>
	IEnumerator ShowSuccessMark(float successValue)
	{
		string effectName = string.Empty;
		// The texture loader's coroutines are stopped and the loader disabled before mainTexture
		// is assigned directly.
		GHUITextureLoader ghUITextureLoader = successMark.GetComponent<GHUITextureLoader>();
		ghUITextureLoader.StopAllCoroutines();
		ghUITextureLoader.enabled = false;

		if(successValue == 2.0f)
		{
			successMark.mainTexture = TG.GetIcon("success200Mark");
			effectName = "GreatSuccess";
		}
		else if(successValue == 1.5)
		{
			successMark.mainTexture = TG.GetIcon("success150Mark");
			effectName = "QuestGetCrystal";
		}
		else
		{
			successMark.mainTexture = TG.GetIcon("success100Mark");
		}
		
		// Starts at double size and shrinks to 275x77 over 0.5 s.
		successMark.transform.localScale = new Vector3(550f, 154f, 1f);

		successMark.gameObject.SetActive(true);
		iTween.ScaleTo(successMark.gameObject, new Vector3(275f, 77f, 1f), 0.5f);
		yield return new WaitForSeconds(0.2f);

		print(string.Format("{0}, {1}", successValue, effectName));

		if(!string.IsNullOrEmpty(effectName))
		{
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle (effectName));
			{
				Object getEffect = BundleManager.Load(effectName);

				// Kept in a field so that the second MessageConfirm pass can destroy it.
				this.getEffectGo = Object.Instantiate(getEffect) as GameObject;
				this.getEffectGo.transform.parent = successMark.transform.parent.transform;
				this.getEffectGo.transform.localPosition = new Vector3(0f, -130f, -300f);
				this.getEffectGo.transform.localScale = new Vector3(200f, 200f, 200f);
				NGUITools.SetLayer(getEffectGo, this.gameObject.layer);
			}
		}
	}

	/// <summary>
	/// Scales defaultGetExp by the same rates as the mark. Example: 300 at rate 1.5 shows "+450".
	/// The text then fades from black to white over 0.5 s.
	/// </summary>
	void ShowAddExp(float successValue)
	{
		if(successValue == 2f)
		{
			addExpText.text = "+" + (defaultGetExp * 2).ToString("n0");
		}
		else if(successValue == 1.5)
		{
			addExpText.text = "+" + (defaultGetExp * 1.5f).ToString("n0");
		}
		else
		{
			addExpText.text = "+" + defaultGetExp.ToString("n0");
		}
		
		addExpText.color = Color.black;
		TweenColor.Begin(addExpText.gameObject, 0.5f, Color.white);
	}

	void LevelupTextEffect(int levelValue)
	{
		levelUpText.text = "Lv " + levelValue;
		levelArrow.SetActive(true);
		attackArrow.SetActive(true);
		hpArrow.SetActive(true);
	}
	
	/// <summary>
	/// Reads composedSkillLevel, so it must run after the result coroutine stores the server's
	/// value.
	/// </summary>
	void SkillUpTextEffect()
	{
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("스킬업 텍스트 표시");
		}
		skillArrow.SetActive(true);
		skillUpText.text = "Lv " + this.composedSkillLevel;
	}

	/// <summary>
	/// Dialog callback that goes on to MessageConfirm on Yes.
	/// </summary>
	void InsufficientCrystalkFn(ConfirmUI.QueryType quaryType)
	{
		switch(quaryType)
		{
		case ConfirmUI.QueryType.Yes:
		{
			MessageConfirm();
			break;
		}
		}
	}

	public bool Get_confirResult()
	{
		return confirResult;
	}

	/// <summary>
	/// Two-stage. The first call puts the skill text back to the pre-compose level, shows the guide
	/// and confirm button, and pushes a closer that calls MessageSkip. The second call destroys the
	/// effects, restores the camera, hides the window and calls back into MyGuardianList.
	/// </summary>
	void MessageConfirm()
	{
		if(confirResult == false)
		{
			textSkillName.text = string.Format("{0} Lv {1}", GetLoc.Get(this.skillName), originalSkillLevel);
			confirResult = true;
			this.guideText.text = GetLoc.Get("강화가 완료 되었습니다.");
			btnConfirm.SetActive(true);

			// Keyed by instance ID; OnDisable removes the same entry.
			GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
			uiCloser.closeFn = new GHGlobal.ReturnVoidFn(MessageSkip);
			uiCloser.tr = this.transform;
			GHGlobal.PushUiCloserStack(uiCloser);

			return;
		}
		else
		{
			Destroy(tierEffect);
			Destroy(getEffectGo);
			Destroy(barEffectGo);
			ui3dViewCamera.enabled = false;
			ui3dViewCamera.depth = ui3dViewCameraOriDepth;
			this.gameObject.SetActive(false);
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.MessageCompose();
		}
	}

	/// <summary>
	/// Shows the window again whatever the answer was.
	/// </summary>
	void NeedGemGuideMessage(ConfirmUI.QueryType queryType)
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Goes through MessageClose, which acts only once confirResult is set.
	/// </summary>
	void LimitLevelMessage(ConfirmUI.QueryType queryType)
	{
		MessageClose();
	}

	/// <summary>
	/// Requires gold for at least one material: (level + StarGrade) * UpgradeGold. Example: level
	/// 10, star 3 and 100 gold per point give 1300. It then opens MyGuardianList in material-select
	/// mode unless a compose is running.
	/// </summary>
	void MessageSelectMeterialGuardian()
	{
		Client.GuardianInfo tempBaseGuardian = GHGlobal.instance.guardianInfoMap.GetByUID(this.tmepBaseGuardianUID);
		int refinementLevel = tempBaseGuardian.lev + GlobalData.GetGuardianAttributeByGuardianID(tempBaseGuardian.guardianID).StarGrade;
		int refinementCost = refinementLevel * tempBaseGuardian.monsterAttribute.UpgradeGold;

		if(refinementCost > GHGlobal.instance.userInfo.Gold)
		{
			ConfirmUI.ShowOnlyConfirm(NothingFn, GetLoc.Get("안내"), GetLoc.Get("골드가 부족합니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
			return;
		}

		if(!this.isComposing)
		{
			GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(this.selectGuardianInfo.itemUID, MyGuardianList.ListType.SelectComposeMaterial);
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Callback for a notice that needs no action.
	/// </summary>
	void NothingFn(ConfirmUI.QueryType quaryType)
	{
		switch(quaryType)
		{		
		case ConfirmUI.QueryType.Yes:
		{
			break;
		}
		}
	}

	/// <summary>
	/// Zeroes the delays, so a running coroutine skips the remaining count-ups on its next step.
	/// When no compose is running it goes straight to confirm.
	/// </summary>
	void MessageSkip()
	{
		this.animatWaitTime = 0f;
		this.levelUpWaitTime = 0f;
		this.levelUpconfirm = true;
		if(!this.isComposing)
		{
			this.MessageConfirm();
		}
	}

	/// <summary>
	/// Clears the chosen materials and reopens MyGuardianList in ComposeInit mode.
	/// </summary>
	public void MessageClose()
	{
		if(confirResult == false)
		{
			return;
		}
		this.gameObject.SetActive(false);
		materialGuardianUIDs.Clear();
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0, MyGuardianList.ListType.ComposeInit);
	}

	/// <summary>
	/// Looks the guardian up by UID, then initializes and refreshes the cost.
	/// </summary>
	internal void InitComposeMaterial(int initGuardianUID)
	{
		Client.GuardianInfo tempGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(initGuardianUID);
		this.Init(tempGuardianInfo);
		this.RefreshCostAndGetExp(tempGuardianInfo);
	}

	/// <summary>
	/// Each material gives level * FoodExp * bonus, truncated, with a bonus of 1.5 when its
	/// AttributeType matches the base guardian's and 1 otherwise. Example: a level 5 material with
	/// FoodExp 20 and the same type gives 150.
	/// </summary>
	private void RefreshCostAndGetExp(Client.GuardianInfo baseGuardian)
	{
		defaultGetExp = 0;

		GlobalData.GuardianAttribute baseGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(baseGuardian.guardianID);

		for(int count = 0; count < this.materialGuardianUIDs.Count; count++)
		{
			Client.GuardianInfo materialInfo = GHGlobal.instance.guardianInfoMap.GetByUID(this.materialGuardianUIDs[count]);

			Client.GuardianInfo tempGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(this.materialGuardianUIDs[count]);
			
			GlobalData.GuardianAttribute materialBaseGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(materialInfo.guardianID);

			float bonusGetExpValue = ((int)baseGuardianAttribute.AttributeType != (int)materialBaseGuardianAttribute.AttributeType) ? 1f : 1.5f;
			defaultGetExp += (int)((int)tempGuardianInfo.lev * tempGuardianInfo.monsterAttribute.FoodExp * bonusGetExpValue);
		}
		// Cost = (base level + StarGrade) * material count * UpgradeGold. Example: level 10, star
		// 3, two materials and 100 gold give 2600.
		this.composeCost = ((int)baseGuardian.lev + GlobalData.GetGuardianAttributeByGuardianID(baseGuardian.guardianID).StarGrade) * materialGuardianUIDs.Count * baseGuardian.monsterAttribute.UpgradeGold;
		
		this.composePriceLabel.text = string.Format("{0:n0}", this.composeCost);
		this.tatkeExpLabel.text = string.Format("{0:n0}", this.defaultGetExp);
	}
}
