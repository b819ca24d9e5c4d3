/*
 * Shows the selected character's stats in two panes, a short BaseInfo pane and a fuller DetailInfo
 * pane, both filled from an AvataStat component on the same object. Awake caches every label and
 * sets the static instances reference. The first m_RefreshUI call runs Init, which stores the
 * GHGlobal instance and opens the base pane. RefreshText configures AvataStat from a class type
 * and attribute row, then writes the base pane. MessageViewDetailInfo and MessageCloseDetailInfo
 * swap panes and re-read the selected character, and because only Init sets gHGlobal they depend
 * on an earlier m_RefreshUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryStateUI : MonoBehaviour
{
	TextMesh attack, critical, defence, dodge, hpRegen, speed, spRegen,
		fireAtt, iceAtt, natureAtt, lightAtt, darkAtt, fireDef,
		iceDef, natureDef, lightDef, darkDef;
	TextMesh hpMaxMesh;
	TextMesh spMaxMesh;
	TextMesh hunterType;
	UILabel exp;
	UILabel level;

	UISprite expGage;
	UISlicedSprite expGageBG;
	/// <summary>
	/// Detail gauge scale captured in Awake; each gauge width is a fraction of its x, and the base
	/// gauge reuses it too.
	/// </summary>
	Vector3 originalExpGageSize;

	GHGlobal gHGlobal;
	/// <summary>
	/// Set by the latest Awake and cleared in OnDestroy only while it still points at this object,
	/// so destroying an older panel leaves a newer one's reference intact.
	/// </summary>
	public static InventoryStateUI instances;
	
	GameObject detailInfo, baseInfo;

	UILabel base_level;
	UILabel base_exp;
	UISprite base_expGage;
	TextMesh base_attack;
	TextMesh base_defence;
	TextMesh base_hpMaxMesh;
	TextMesh base_spMaxMesh;

	Transform avataPosition;

	void OnDestroy()
	{
		if (instances == this)
		{
			instances = null;
		}
	}

	void OnDisable()
	{
		// Moves the sibling AvataPosition transform to one fixed local position while this panel
		// is hidden; OnEnable sets the other position.
		avataPosition.localPosition = new Vector3(-260f, -121f, 100f);
	}

	void OnEnable()
	{
		avataPosition.localPosition = new Vector3(-240f, -160f, 100f);
	}
	void Awake()
	{
		instances = this;

		// Children are looked up by path, so a renamed child makes FindChild return null and the
		// chained call throw.
		detailInfo = this.transform.FindChild("DetailInfo").gameObject;
		attack = this.transform.FindChild("DetailInfo/Attack").GetComponent<TextMesh>();
		defence = this.transform.FindChild("DetailInfo/Defence").GetComponent<TextMesh>();
		critical = this.transform.FindChild("DetailInfo/Critical").GetComponent<TextMesh>();
		dodge = this.transform.FindChild("DetailInfo/Dodge").GetComponent<TextMesh>();
		hpRegen = this.transform.FindChild("DetailInfo/HpRegen").GetComponent<TextMesh>();
		speed = this.transform.FindChild("DetailInfo/Speed").GetComponent<TextMesh>();
		spRegen = this.transform.FindChild("DetailInfo/SpRegen").GetComponent<TextMesh>();

		hpMaxMesh = this.transform.FindChild("DetailInfo/HpMax").GetComponent<TextMesh>();
		spMaxMesh = this.transform.FindChild("DetailInfo/SpMax").GetComponent<TextMesh>();

		exp = this.transform.FindChild("DetailInfo/exp").GetComponent<UILabel>();
		expGage = this.transform.FindChild("DetailInfo/expGage").GetComponent<UISprite>();
		expGageBG = this.transform.FindChild("DetailInfo/expGageBG").GetComponent<UISlicedSprite>();
		level = this.transform.FindChild("DetailInfo/Level").GetComponent<UILabel>();
		
		fireAtt = this.transform.FindChild("DetailInfo/FireAtt").GetComponent<TextMesh>();
		iceAtt = this.transform.FindChild("DetailInfo/IceAtt").GetComponent<TextMesh>();
		natureAtt = this.transform.FindChild("DetailInfo/NatureAtt").GetComponent<TextMesh>();
		lightAtt = this.transform.FindChild("DetailInfo/LightAtt").GetComponent<TextMesh>();
		darkAtt = this.transform.FindChild("DetailInfo/DarkAtt").GetComponent<TextMesh>();
		
		fireDef = this.transform.FindChild("DetailInfo/FireDef").GetComponent<TextMesh>();
		iceDef = this.transform.FindChild("DetailInfo/IceDef").GetComponent<TextMesh>();
		natureDef = this.transform.FindChild("DetailInfo/NatureDef").GetComponent<TextMesh>();
		lightDef = this.transform.FindChild("DetailInfo/LightDef").GetComponent<TextMesh>();
		darkDef = this.transform.FindChild("DetailInfo/DarkDef").GetComponent<TextMesh>();

		// The class-name label is optional; hunterType stays null when no DetailInfo/Text child
		// exists, and RefreshText checks for that.
		if (this.transform.FindChild("DetailInfo/Text") != null)
		{
			hunterType = this.transform.FindChild("DetailInfo/Text").GetComponent<TextMesh>();
		}

		baseInfo = this.transform.FindChild("BaseInfo").gameObject;
		base_level = this.transform.FindChild("BaseInfo/Level").GetComponent<UILabel>();
		base_exp = this.transform.FindChild("BaseInfo/exp").GetComponent<UILabel>();
		base_expGage = this.transform.FindChild("BaseInfo/expGage").GetComponent<UISprite>();
		base_attack = this.transform.FindChild("BaseInfo/Attack").GetComponent<TextMesh>();
		base_defence = this.transform.FindChild("BaseInfo/Defence").GetComponent<TextMesh>();
		base_hpMaxMesh = this.transform.FindChild("BaseInfo/HpMax").GetComponent<TextMesh>();
		base_spMaxMesh = this.transform.FindChild("BaseInfo/SpMax").GetComponent<TextMesh>();

		// AvataPosition is a sibling found through the parent, so this panel needs a parent owning
		// that child.
		avataPosition = this.transform.parent.FindChild("AvataPosition").transform;

		originalExpGageSize = expGage.transform.localScale;
	}

	#region INIT
	bool isInit;
	/// <summary>
	/// Runs once, lazily from m_RefreshUI rather than from Awake, and opens on the base pane.
	/// </summary>
	void Init()
	{
		isInit = true;

		gHGlobal = GHGlobal.instance;

		baseInfo.SetActive(true);
		detailInfo.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Static entry point; it throws if no panel has run Awake or the last one was destroyed, since
	/// instances is then null.
	/// </summary>
	public static void RefreshUI()
	{
		instances.m_RefreshUI();
	}

	public void m_RefreshUI()
	{
		// An inactive panel is skipped entirely, so it is not initialized and keeps its old values
		// until refreshed while active.
		if (!gameObject.activeInHierarchy)
			return;

		if (!isInit)
		{
			Init();
		}

		var selectCharacterType = MenuMainCastle.SelectCharacterType;
		// A class with no classAttributeMap entry hides every renderer and gauge instead of
		// showing stats; RefreshText turns them back on.
		if (!GHGlobal.classAttributeMap.ContainsKey(selectCharacterType))
		{
			// default character setting.
			SetEnableRenderer(false);
			return;
		}

		// The attribute row is picked by the character's current level, so NextExp below is that
		// level's threshold.
		var playerAttribute = GlobalData.instance.playerDataMap[selectCharacterType].playerAttributeMap[gHGlobal.GetLevel(selectCharacterType)];
		var characterExp = gHGlobal.GetExp(selectCharacterType);

		RefreshText(selectCharacterType, playerAttribute, false, characterExp);
	}

	/// <summary>
	/// With isFriend true the sibling ChangeButton is hidden; equipItemInfo, null when omitted,
	/// goes to AvataStat.InitUpgradeValue.
	/// </summary>
	public void RefreshText(Server.ClassType classType, GlobalData.PlayerAttribute playerAttribute, bool isFriend, int characterExp, List<EQUIP_INFO> equipItemInfo = null)
	{
		StagePropertie.RegisteUnload(this, false, null);
		SetEnableRenderer(true);

		if (isFriend)
		{
			this.transform.parent.FindChild("ChangeButton").gameObject.SetActive(false);
		}
		else
		{
			if (this.transform.parent.FindChild("ChangeButton") != null)
				this.transform.parent.FindChild("ChangeButton").gameObject.SetActive(true);
		}

		{
			// The stats below are read from AvataStat after classType, playerAttribute and upgrade
			// values are set, so this order must hold.
			AvataStat avataStat = GetComponent<AvataStat>();
			avataStat.classType = classType;
			avataStat.playerAttribute = playerAttribute;
			avataStat.InitUpgradeValue(equipItemInfo);
			if (hunterType != null)
				hunterType.text = StringConverter.ConvertToClassString(classType);

			// n0 gives grouped digits with no decimals, so 12345.6 shows as 12,346 under an
			// English culture.
			base_attack.text = string.Format("{0:n0}", avataStat.AttackDamage);
			base_defence.text = string.Format("{0:n0}", avataStat.Defense);
			base_hpMaxMesh.text = string.Format("{0:n0}", avataStat.HpMax);
			base_spMaxMesh.text = string.Format("{0:n0}", avataStat.SpMax);

			// Zero experience still shows a 1% sliver of the gauge rather than an empty bar.
			float gagePer = 0.01f;
			// Level 50 is treated as the cap: the text reads MAX and the gauge takes the
			// background's x scale instead of a fraction.
			if (playerAttribute.Lv != 50)
			{
				base_exp.text = string.Format("{0} / {1}", characterExp, playerAttribute.NextExp);

				if (characterExp != 0)
				{
					// Example: 30 of 120 experience gives 0.25, so the gauge's x scale is a
					// quarter of originalExpGageSize.x.
					gagePer = (float)characterExp / (float)playerAttribute.NextExp;
				}

				base_expGage.transform.localScale = new Vector3(gagePer * originalExpGageSize.x, originalExpGageSize.y, originalExpGageSize.z);
			}
			else
			{
				base_exp.text = string.Format("MAX");
				gagePer = 1f;
				base_expGage.transform.localScale = new Vector3(expGageBG.transform.localScale.x, originalExpGageSize.y, originalExpGageSize.z);
			}
			
			base_level.text = string.Format("Lv {0}", playerAttribute.Lv);
		}
	}

	void SetEnableRenderer(bool visible)
	{
		// GetComponentsInChildren without includeInactive skips renderers under the hidden pane,
		// so those keep their previous enabled state.
		var renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}

		// The gauge widgets are switched directly as well.
		expGage.enabled = visible;
		expGageBG.enabled = visible;
	}

	/// <summary>
	/// Shows the detail pane and hides the base pane, then fills the detail labels from the current
	/// selection.
	/// </summary>
	void MessageViewDetailInfo()
	{
		detailInfo.SetActive(true);
		baseInfo.SetActive(false);

		ViewDetailInfo();
	}
	
	/// <summary>
	/// Sets only classType on AvataStat; playerAttribute and upgrade values are whatever
	/// RefreshText or MessageCloseDetailInfo last set.
	/// </summary>
	public void ViewDetailInfo()
	{
		var selectCharacterType = MenuMainCastle.SelectCharacterType;
		var playerAttribute = GlobalData.instance.playerDataMap[selectCharacterType].playerAttributeMap[gHGlobal.GetLevel(selectCharacterType)];
		var characterExp = gHGlobal.GetExp(selectCharacterType);

		AvataStat avataStat = GetComponent<AvataStat>();
		avataStat.classType = selectCharacterType;

		hunterType.text = StringConverter.ConvertToClassString(selectCharacterType);
		attack.text = string.Format("{0:n0}", avataStat.AttackDamage);
		defence.text = string.Format("{0:n0}", avataStat.Defense);
		// Critical and dodge are fractions shown as one-decimal percentages, e.g. 0.125 becomes
		// 12.5%.
		critical.text = string.Format("{0:n1}%", (avataStat.Critical * 100f));
		dodge.text = string.Format("{0:n1}%", (avataStat.Dodge * 100f));
		hpRegen.text = string.Format("{0:0.0}", avataStat.HpRegen);
		// Move speed is scaled by ten and printed with default float formatting, e.g. 0.35 gives
		// 3.5.
		speed.text = (avataStat.MoveSpeed * 10f).ToString();
		// An exact zero prints as 0 instead of 0.0.
		spRegen.text = avataStat.SpRegen != 0.0f ? string.Format("{0:n1}", avataStat.SpRegen) : "0";

		hpMaxMesh.text = string.Format("{0:n0}", avataStat.HpMax);
		spMaxMesh.text = string.Format("{0:n0}", avataStat.SpMax);

		// Elemental attack is base attack times the element multiplier, e.g. 200 × 0.5 shows 100.
		fireAtt.text = string.Format("{0:n0}", (avataStat.AttackDamage * avataStat.FireDamage));
		iceAtt.text = string.Format("{0:n0}", (avataStat.AttackDamage * avataStat.IceDamage));
		natureAtt.text = string.Format("{0:n0}", (avataStat.AttackDamage * avataStat.NatureDamage));
		lightAtt.text = string.Format("{0:n0}", (avataStat.AttackDamage * avataStat.LightDamage));
		darkAtt.text = string.Format("{0:n0}", (avataStat.AttackDamage * avataStat.DarkDamage));
		fireDef.text = string.Format("{0:n1}%", (avataStat.IceDefence * 100.0f));
		iceDef.text = string.Format("{0:n1}%", (avataStat.NatureDefence * 100.0f));
		natureDef.text = string.Format("{0:n1}%", (avataStat.FireDefence * 100.0f));
		lightDef.text = string.Format("{0:n1}%", (avataStat.DarkDefence * 100.0f));
		darkDef.text = string.Format("{0:n1}%", (avataStat.LightDefence * 100.0f));

		float gagePer = 0.01f;
		// Here the level cap is read from classAttributeMap rather than from the attribute row as
		// in RefreshText.
		if (GHGlobal.classAttributeMap[selectCharacterType].Level != 50)
		{
			exp.text = string.Format("{0} / {1}", characterExp, playerAttribute.NextExp);

			if (characterExp != 0)
			{
				gagePer = (float)characterExp / (float)playerAttribute.NextExp;
			}

			expGage.transform.localScale = new Vector3(gagePer * originalExpGageSize.x, originalExpGageSize.y, originalExpGageSize.z);
		}
		else
		{
			exp.text = string.Format("MAX");
			gagePer = 1f;
			expGage.transform.localScale = new Vector3(expGageBG.transform.localScale.x, originalExpGageSize.y, originalExpGageSize.z);
		}
		
		level.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[selectCharacterType].Level);
	}

	/// <summary>
	/// Reverse of MessageViewDetailInfo: shows the base pane and rewrites it from the current
	/// selection, updating playerAttribute but not calling InitUpgradeValue.
	/// </summary>
	public void MessageCloseDetailInfo()
	{
		detailInfo.SetActive(false);
		baseInfo.SetActive(true);

		var selectCharacterType = MenuMainCastle.SelectCharacterType;
		var playerAttribute = GlobalData.instance.playerDataMap[selectCharacterType].playerAttributeMap[gHGlobal.GetLevel(selectCharacterType)];
		var characterExp = gHGlobal.GetExp(selectCharacterType);

		AvataStat avataStat = GetComponent<AvataStat>();
		avataStat.classType = selectCharacterType;
		avataStat.playerAttribute = playerAttribute;
		
		base_attack.text = string.Format("{0:n0}", avataStat.AttackDamage);
		base_defence.text = string.Format("{0:n0}", avataStat.Defense);
		base_hpMaxMesh.text = string.Format("{0:n0}", avataStat.HpMax);
		base_spMaxMesh.text = string.Format("{0:n0}", avataStat.SpMax);

		float gagePer = 0.01f;
		if (GHGlobal.classAttributeMap[selectCharacterType].Level != 50)
		{
			base_exp.text = string.Format("{0} / {1}", characterExp, playerAttribute.NextExp);
			
			if (characterExp != 0)
			{
				gagePer = (float)characterExp / (float)playerAttribute.NextExp;
			}
			
			base_expGage.transform.localScale = new Vector3(gagePer * originalExpGageSize.x, originalExpGageSize.y, originalExpGageSize.z);
		}
		else
		{
			base_exp.text = string.Format("MAX");
			gagePer = 1f;
			base_expGage.transform.localScale = new Vector3(expGageBG.transform.localScale.x, originalExpGageSize.y, originalExpGageSize.z);
		}
		
		base_level.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[selectCharacterType].Level);
	}
}
