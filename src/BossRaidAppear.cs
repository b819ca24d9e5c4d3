/*
 * Shows a popup for a found raid boss. Init fills the name, element and stat labels from the raid
 * list and the boss attribute table, then starts four coroutines: a two-hour countdown, an appear
 * effect, a grade effect and a 3D preview of the boss. The appear effect loads at once, while the
 * grade effect and the preview wait bossAppearTime first. UI references are looked up once by
 * SettingPrefabs. Disabling the popup destroys the preview and both effects. A first-time view per
 * user also starts the boss discovery tutorial.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossRaidAppear : MonoBehaviour
{
	/// <summary>
	/// Set only by InitInstance.
	/// </summary>
	public static BossRaidAppear instance;
	TextMesh bossName;
	TextMesh attribute;
	TextMesh statKind;
	TextMesh statValue;
	UILabel remainTimeLabel;
	UITexture bossIcon;
	Camera uI3dCamera;

	Transform spawnPosition;

	bool isSettingPrefabs;

	GameObject previewGuardian;
	private Transform _viewPosition;

	GameObject bossAppearEffect;
	GameObject tierEffect;

	float bossAppearTime = 3f;

	public void InitInstance()
	{
		instance = this;
	}

	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		Destroy(previewGuardian);
		Destroy(tierEffect);
		Destroy(bossAppearEffect);
	}

	void SettingPrefabs()
	{
		// The lookups run once. MessageClose also calls this, so the camera reference exists even
		// if Init never ran.
		if (!isSettingPrefabs)
		{
			bossName = transform.FindChild("BossInfo/BossName").GetComponent<TextMesh>();
			attribute = transform.FindChild("BossInfo/Attribute").GetComponent<TextMesh>();
			statKind = transform.FindChild("BossInfo/StatKind").GetComponent<TextMesh>();
			statValue = transform.FindChild("BossInfo/StatValue").GetComponent<TextMesh>();
			remainTimeLabel = transform.FindChild("BossInfo/RemainTime/RemainTimeLabel").GetComponent<UILabel>();
			bossIcon = transform.FindChild("BossInfo/BossIcon").GetComponent<UITexture>();

			// The 3D camera and the spawn point are found under the root, outside this popup's own
			// tree.
			uI3dCamera  = transform.root.FindChild("UI3dCamera").GetComponent<Camera>();
			spawnPosition = transform.root.FindChild("SpawnPosition");

			UITexture title = transform.FindChild("Title/BossIcon").GetComponent<UITexture>();
			title.shader = StagePropertie.AlphaTest;

			isSettingPrefabs = true;
		}
	}

	public void Init(int raidBossEID)
	{
		SettingPrefabs();
		SceneLoader.needStopAllCorutineComponents.Add(this);

		Data.CBossRaidInfo cBossRaidInfo = GHGlobal.BossRaidList.Find(x => x.m_UID == raidBossEID);
		// Find yields null when no raid has this UID, and that case returns before any label or
		// coroutine is touched.
		if (!GHGlobal.BossRaidList.Contains(cBossRaidInfo))
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log("Not ContainKey : " + raidBossEID);
			}
			return;
		}

		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("cBossRaidInfo.m_BossID = " + cBossRaidInfo.m_BossID);
		}
		GlobalData.RaidBossAttribute raidBossAttribute = GlobalData.instance.raidBossAttributeMap[cBossRaidInfo.m_BossID];
		GHGlobal.LoadIcon (bossIcon, raidBossAttribute.IconIndex);
		bossName.text = GetLoc.Get(raidBossAttribute.Name);
		attribute.text = StringConverter.ConvertRuneAttribute((Attackable.MonsterElement)raidBossAttribute.AttributeType, false, true);
		// These four labels line up line by line with the four values on the next line.
		statKind.text = string.Format("{0}\n{1}\n{2}\n{3}\n", GetLoc.Get("공격력") , GetLoc.Get("체력") , GetLoc.Get("방어력") , GetLoc.Get("_RecommendLevel"));
		// The n0 format adds group separators and no decimals, so an HP of 1234567 shows as
		// 1,234,567 under an English culture. A recommended level of 30 shows as "30Lv".
		statValue.text = string.Format("{0:n0}\n{1:n0}\n{2:n0}\n{3}\n", cBossRaidInfo.m_BossAtk, cBossRaidInfo.m_BossHP, cBossRaidInfo.m_BossDef, string.Format("{0}Lv",cBossRaidInfo.m_RecommendLev));

		uI3dCamera.enabled = true;

		StagePropertie.RegisteUnload(this, false);
		// All four coroutines start together. The appear effect runs at once, while the grade
		// effect and the preview each wait bossAppearTime (3 s) first.
		StartCoroutine(RemainTimerCo());
		StartCoroutine(RespawnBossAppearEffect());
		StartCoroutine(RespawnTierEffect(raidBossAttribute.StarGrade));
		StartCoroutine(LoadPreviewBossMeshCo(raidBossAttribute.PrefabName));
	}

	IEnumerator RemainTimerCo()
	{
		// The countdown always runs from two hours after opening, not from raid data.
		DateTime dtEndTime = GHGlobal.GetCurrentRealDateTime().AddHours(2);
		TimeSpan span = dtEndTime - GHGlobal.GetCurrentRealDateTime();

		while (span.Ticks > 0)
		{
			// Hours, Minutes and Seconds are components, so 5400 s left shows 01:30:00. The loop
			// ends once the span reaches zero, and the label is then set to 00:00:00.
			remainTimeLabel.text = string.Format("{0:d2}:{1:d2}:{2:d2}", span.Hours, span.Minutes, span.Seconds);
			yield return new WaitForSeconds(1);
			span = dtEndTime - GHGlobal.GetCurrentRealDateTime();
		}

		remainTimeLabel.text = "00:00:00";
	}

	IEnumerator LoadPreviewBossMeshCo(string guardianPrefabName)
	{
		yield return new WaitForSeconds(bossAppearTime);

        yield return null;
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianPrefabName));


		// Any earlier preview is destroyed, and bundles and unused assets are freed, before the
		// new preview is created.
		DeletePreviewGuardian();

		previewGuardian = MonsterList.LoadResource(guardianPrefabName , Vector3.zero) as GameObject;
		SkinnedMeshRenderer previewGuardianSkinnedMeshRenderer = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
		GHGlobal.LoadBigTexture(previewGuardianSkinnedMeshRenderer);

		SpawnGuardianMesh(previewGuardian, spawnPosition);

		yield return new WaitForSeconds(1f);
		// One second after spawning, this popup's own animation plays. After 0.8 s more, the spawn
		// point slides to (-3, 0, 0) over one second, carrying the preview and the grade effect.
		GetComponent<Animation>().Play();

		yield return new WaitForSeconds(0.8f);
		iTween.MoveTo(spawnPosition.gameObject, new Vector3(-3, 0, 0), 1);

        string key = string.Format("isStudyedBossRaidDiscover{0}", GHGlobal.UserUID);
        int isStudyedBossRaidDiscover = PlayerPrefs.GetInt(key, 0);
        if (isStudyedBossRaidDiscover == 0)
        {
            // Runs on GHGlobal's instance, so the tutorial keeps going after this object is
            // disabled, which would stop its own coroutines.
            GHGlobal.instance.StartCoroutine(CoroutineBossRaidDiscoverStart());
        }
	}

	void SpawnGuardianMesh(GameObject previewGuardian, Transform parent)
	{
		// The preview is for display only: its collider is off, and its AI, audio, navigation and
		// physics components are removed.
		previewGuardian.GetComponent<Collider>().enabled = false;

		Destroy(previewGuardian.GetComponent<MonsterFSM>());
		Destroy(previewGuardian.GetComponent<AudioSource>());
		Destroy(previewGuardian.GetComponent<NavMeshAgent>());
		Destroy(previewGuardian.GetComponent<Rigidbody>());

		// Destroy takes effect at frame end, so the MonsterFSM can still be read here for
		// viewScale and viewAngle.
		MonsterFSM guardian = previewGuardian.GetComponent<MonsterFSM>();

		Vector3 originalSize = previewGuardian.transform.localScale;

		previewGuardian.transform.parent = parent;
		RotateByDrag rotateByDrag = previewGuardian.AddComponent<RotateByDrag>();
		rotateByDrag.uiCamera = TG.FindParent("Camera", previewGuardian.transform).GetComponent<Camera>();

		float tableAvatarSize = 0.5f;
		// Scale example: an original scale of 1 with viewScale 2 gives 1 × 0.5 × 2 = 1.
		previewGuardian.transform.localScale = originalSize * tableAvatarSize * guardian.viewScale ;

		if (previewGuardian.transform.FindChild("viewPosition") != null)
		{
			_viewPosition = previewGuardian.transform.FindChild("viewPosition").transform;
		}

		// When _viewPosition is set, the preview goes to that child's local position lowered by
		// 62; otherwise it goes to y -0.9.
		if (_viewPosition != null)
		{
			Transform[] transformRecursive = guardian.GetComponentsInChildren<Transform>();
			foreach (Transform tr in transformRecursive)
			{
				if (tr.name == "viewPosition")
				{
					previewGuardian.transform.localPosition = tr.localPosition + new Vector3(0f, -62f, 0f);
					break;
				}
			}
		}
		else
		{
			previewGuardian.transform.localPosition = new Vector3(0, -0.9f, 0);
		}

		// Turned 180 degrees plus viewAngle about Y, so a viewAngle of 20 gives 200.
		previewGuardian.transform.localRotation = Quaternion.Euler(0, 180 + guardian.viewAngle, 0);
		// Moves the preview to the 3D camera's layer so that camera draws it.
		NGUITools.SetLayer(previewGuardian, uI3dCamera.gameObject.layer);

		Animation guardianAnimation = previewGuardian.GetComponentInChildren<Animation>();
		// Plays the defense idle clip when the model has one, otherwise plain idle.
		if(guardianAnimation.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
		{
			guardianAnimation.Play(AniKind.monster_defenseIdle);
		}
		else
		{
			guardianAnimation.Play(AniKind.idle);
		}
	}

	IEnumerator RespawnBossAppearEffect()
	{
		if (bossAppearEffect != null)
		{
			Destroy(bossAppearEffect);
		}

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("BossFoundEffect"));
		bossAppearEffect = TG.Instantiate(BundleManager.Load("BossFoundEffect") as GameObject, transform.localPosition, Quaternion.identity) as GameObject;
        bossAppearEffect.transform.parent = transform;
		// Placed 10 units forward on z inside this popup and set to the popup's own layer. The
		// grade effect uses the 3D camera's layer instead.
		bossAppearEffect.transform.localPosition = new Vector3(0f, 0f, -10f);
		bossAppearEffect.transform.localScale = new Vector3(1f, 1f, 1f);
        bossAppearEffect.SetActive(true);

		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("tierEffect.name" + bossAppearEffect.name);
		}

		NGUITools.SetLayer(bossAppearEffect, this.gameObject.layer);
	}

	IEnumerator RespawnTierEffect(int grade)
	{
		yield return new WaitForSeconds(bossAppearTime);
		
		if (tierEffect != null)
		{
			Destroy(tierEffect);
		}
        // The effect name comes from the boss's star grade.
        string groundTierEffectName = GHGlobal.instance.EffectNameByGuardianGrade(grade);

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(groundTierEffectName));
        tierEffect = TG.Instantiate(BundleManager.Load(groundTierEffectName) as GameObject, transform.localPosition, Quaternion.identity) as GameObject;
        // Parented to spawnPosition one unit down, so it follows the boss when the spawn point
        // slides.
        tierEffect.transform.parent = spawnPosition;
        tierEffect.transform.localPosition = new Vector3(0f, -1f, 0f);
        tierEffect.transform.localScale = new Vector3(1f, 1f, 1f);
        tierEffect.SetActive(true);

        if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("tierEffect.name" + tierEffect.name);
		}
        NGUITools.SetLayer(tierEffect, uI3dCamera.gameObject.layer);
	}

    void DeletePreviewGuardian()
	{
		Destroy(previewGuardian);
		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
	}

	public void MessageClose()
	{
		if(GHGlobal.ShowDebugLog) Debug.Log("MessageClose");
		SettingPrefabs();

		// The camera is turned off before deactivation, and OnDisable then clears the preview and
		// the effects.
		uI3dCamera.enabled = false;
		gameObject.SetActive(false);
	}

	void MessageEnter()
	{
		if(GHGlobal.ShowDebugLog) Debug.Log("MessageEnter");
		GHGlobal.needLevelUpAlarm = false;
		// Sets the menu the main menu opens on, then loads the main menu scene.
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.BossRaidInfo;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}
    
    IEnumerator CoroutineBossRaidDiscoverStart()
    {
        print("isStudyedBossRaidDiscover");
        TutorialProcess.SetTutorialProgressStep((int)TutorialStep.BossRaidDiscover_Tutorial);
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("TutorialProcess"));
        TG.DontDestroyOnLoad(GHStage.InstantiateSingletonObject("TutorialProcess"));
        
        // Both flags are set to 1 and saved, so the check in LoadPreviewBossMeshCo skips this
        // tutorial for this user from then on.
        PlayerPrefs.SetInt(string.Format("isStudyedBossRaid{0}", GHGlobal.UserUID), 1);
        PlayerPrefs.SetInt(string.Format("isStudyedBossRaidDiscover{0}", GHGlobal.UserUID), 1);
        PlayerPrefs.Save();
    }
}
