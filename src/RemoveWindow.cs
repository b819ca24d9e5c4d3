/*
 * Confirmation popup that lists the guardians queued for sale in
 * GuardianSellUI.instance.deleteGuardianUIDs, with their total sell price and count. Init must run
 * first: it caches template references once and stores the callback. It then clones the hidden
 * GuardianItem template for each UID, places the clones in rows of five and sums each guardian's
 * price. MessageConfirm and MessageCancle report Yes or No through excuteFn and then call Close,
 * which queues ExcuteHide on GHGlobal.instance.mainThreadExcuteFn instead of deactivating the
 * window at once. OnEnable registers MessageCancle as the window's closer, and OnDisable
 * unregisters it and destroys the clones.
 */
using UnityEngine;
using System;
using Client;

public class GuardnaiSellWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}

	public override string PrefabName
	{
		get
		{
			return "GuardnaiSellWindow";
		}
	}

	public override MessageVector3 LocalPosition
	{
		get
		{
			return new Vector3(0.0f, 0.0f, -1416.188f);
		}
	}
}

public class GuardnaiSellWindow : GHSingleton<GuardnaiSellWindow, GuardnaiSellWindowAttribute>
{
	public enum QueryType
	{
		Yes,
		No,
		Close
	}

	/// <summary>
	/// Receives the user's answer; within this class only Yes (confirm) and No (cancel) are passed.
	/// </summary>
	public delegate void ExcuteFn(QueryType quaryType);

	/// <summary>
	/// Clones made by Init, indexed by their position in deleteGuardianUIDs; OnDisable destroys
	/// every slot, and the next Init overwrites them from index 0.
	/// </summary>
	GameObject[] go = new GameObject[20]; // 임시

	GameObject guardianItem;
	UILabel sellPrice;
	TextMesh sellCount;

	public ExcuteFn excuteFn;

	private void SettingPrefabs()
	{
		sellPrice = transform.FindChild("Text/SellPrice/Price").GetComponent<UILabel>();
		sellCount = transform.FindChild("Text/SellCount/Count").GetComponent<TextMesh>();
		guardianItem = transform.FindChild("GuardianItem").gameObject;
		// The template stays hidden; only its clones are shown.
		guardianItem.SetActive(false);
	}

	void OnEnable()
	{
		GHGlobal.UIScaleTween(this.gameObject);

		GHGlobal.UICloser uiCloser			= new GHGlobal.UICloser(this.gameObject.GetInstanceID());

		uiCloser.closeFn					= MessageCancle;
		uiCloser.tr							= this.transform;

		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());

		for (int i = 0; i < go.Length; i++)
		{
			Destroy(go[i]);
		}
	}

	/// <summary>
	/// Guards SettingPrefabs so the child lookups run on the first Init only.
	/// </summary>
	private bool isSettingPrefabs = false;

	public void Init(ExcuteFn excuteFn)
	{
		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		this.excuteFn = excuteFn;
		
        PopupListCamera.Show(false);
        
        StagePropertie.RegisteUnload(this, false, null);

		int sellCost = 0;
		Vector3 guardianItemPos;
		GlobalData.GuardianAttribute guardianAttribute;
		GuardianInfo guardianInfo;

		for (int i = 0; i < GuardianSellUI.instance.deleteGuardianUIDs.Count; i++)
		{
			go[i]								= (GameObject)TG.Instantiate(guardianItem);
			guardianInfo						= GHGlobal.instance.guardianInfoMap.GetByUID(GuardianSellUI.instance.deleteGuardianUIDs[i]);
			guardianAttribute					= GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);

			go[i].SetActive(true);
			go[i].transform.parent				= this.transform;
			guardianItemPos						= guardianItem.transform.localPosition;
			guardianItemPos.x					= guardianItemPos.x + (97 * i);

			// Layout example: clone i sits 97 units right of the template per index. From i = 5 it
			// moves one row down and 485 (5 × 97) back, so i = 5 lines up under i = 0 and i = 9
			// under i = 4.
			if (i > 4)
			{
				guardianItemPos.y				= guardianItemPos.y - 97;
				guardianItemPos.x				= guardianItemPos.x - 485;
			}

			go[i].transform.localPosition		= guardianItemPos;
			go[i].transform.localScale			= new Vector3(1.0f,1.0f);

			UITexture texture					= go[i].transform.FindChild("faceIcon").gameObject.AddComponent<UITexture>();
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(texture, guardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest));

			UILabel lev							= go[i].transform.FindChild("level").GetComponent<UILabel>();
			lev.text							= string.Format("{0}", guardianInfo.lev);
			UISprite icon						= go[i].transform.FindChild("LevelBg").GetComponent<UISprite>();

			// Ordinary guardians get a grade-colored level background. Enchant kinds show the
			// enchant sprite with no level text, and Evolution kinds keep the template's sprite
			// and the level number.
			if (guardianInfo.monsterAttribute.MonsterKind != MonsterType.Enchant && guardianInfo.monsterAttribute.MonsterKind != MonsterType.Evolution)
			{
				GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref icon);
			}
			else
			{
				if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Enchant)
				{
					icon.spriteName				= "SubIcon_Enchant";
					lev.text					= string.Empty;
				}
			}

			UISprite faceRect					= go[i].transform.FindChild("faceRect").GetComponent<UISprite>();
			GHGlobal.instance.SetGuardianBoxEtcInfo(faceRect, guardianAttribute, go[i], guardianInfo.awakeLev, 0f);

			// Each guardian adds its base GuardianSell times the level table's GuardianSellMount,
			// truncated per guardian before summing: 100 × 1.5 adds 150.
			sellCost							+= (int)(guardianInfo.monsterAttribute.GuardianSell * GlobalData.instance.guardianLevelAttributesMap[(int)guardianInfo.lev].GuardianSellMount);
		}

		sellPrice.text							= sellCost.ToString();
		// The sale counter is shown out of 10.
		sellCount.text							= string.Format("<color=#c0ad88>{0}</color> {1}/10", GetLoc.Get("판매갯수"), GuardianSellUI.instance.deleteGuardianUIDs.Count);
		
	}

	private float nextEnableTime = 0.0f;

	public void MessageConfirm()
	{
		// Repeated confirms within 1 second of real time are ignored, so one burst of presses
		// fires the callback once; realtimeSinceStartup is not affected by timeScale.
		if (nextEnableTime > Time.realtimeSinceStartup)
		{
			return;
		}

		nextEnableTime = Time.realtimeSinceStartup + 1.0f;

		if (excuteFn != null)
		{
			excuteFn(QueryType.Yes);
		}

		Close();
	}

	/// <summary>
	/// Also runs as the closer callback registered in OnEnable; unlike confirm, it has no
	/// one-second guard.
	/// </summary>
	public void MessageCancle()
	{
		if (excuteFn != null)
		{
			excuteFn(QueryType.No);
		}

		Close();
	}

	public void Close()
	{
		GHGlobal.instance.mainThreadExcuteFn.Add(ExcuteHide);
	}

	void ExcuteHide()
	{
		this.gameObject.SetActive(false);
	}
}
