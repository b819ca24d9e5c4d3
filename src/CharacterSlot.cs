using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the HUD hero slots (CharacterSlotTop, CharacterSlotBot). The gauges and labels that
/// Player drives directly are set on the prefab; the layout-dependent parts are virtual and the
/// subclasses fill them in. Every live slot is registered, so the arena can hide them all.
/// </summary>
public abstract class CharacterSlot : MonoBehaviour
{
	private static List<CharacterSlot> slots = new List<CharacterSlot>();

	public UISprite faceBg;
	public UISprite hp;
	public UISprite mp;
	public UISprite exp;
	public UILabel lableHP;
	public UILabel lableMP;

	protected Player connectedPlayer;

	public Server.ClassType SelectClassType { get; protected set; }

	protected virtual void Awake()
	{
		slots.Add(this);
	}

	protected virtual void OnDestroy()
	{
		slots.Remove(this);
	}

	/// <summary>
	/// The arena shows no hero slots.
	/// </summary>
	public static void SetActiveFalseWithArena()
	{
		foreach (CharacterSlot slot in slots)
		{
			if (slot != null)
				slot.gameObject.SetActive(false);
		}
	}

	protected virtual void FindComponentAndCasing()
	{
	}

	public virtual void SettingUI(Server.ClassType _selectClassType)
	{
		SelectClassType = _selectClassType;
	}

	public virtual void ConnectPlayer(Player _player, string _nickname = null)
	{
		connectedPlayer = _player;
	}

	public virtual void SetHPGageRatio(float _ratio)
	{
	}

	public virtual void SetHPGageText(string _hp)
	{
	}

	public virtual void SetMPGageRatio(float _ratio)
	{
	}

	public virtual void SetMPGageText(string _mp)
	{
	}

	public virtual void SetEXPGageRatio(float _ratio)
	{
	}

	public virtual void SetLevelText(string _text)
	{
	}

	public virtual void StartBGRedColorAnimation()
	{
	}

	public virtual void SetDieUI(bool _isDie)
	{
	}

	public virtual void DieGuardian(bool _isDie)
	{
	}

	public virtual void SetGuardianHP(float _ratio)
	{
	}

	public virtual void SetGuardianImage(int _guardianID)
	{
	}

	public virtual void StartCoolTime(float _collTime)
	{
	}

	public void setHPGuage(float _ratio)
	{
		SetHPGageRatio(_ratio);
	}

	public void SetLevel(int _level)
	{
		SetLevelText(string.Format("Lv.{0}", _level));
	}

	/// <summary>
	/// Level and the filled part (0 to 1) of the current level's experience.
	/// </summary>
	public void SetLevelExp(int _level, float _expRatio)
	{
		SetLevel(_level);
		SetEXPGageRatio(_expRatio);
		if (exp)
			exp.fillAmount = _expRatio;
	}

	public void InitFaceSprite()
	{
		SetDieUI(false);
	}

	public void InitDieFaceSprite()
	{
		SetDieUI(true);
	}

	/// <summary>
	/// Greys every sprite of the slot (a dead hero), or restores them to white.
	/// </summary>
	protected void SetUIGray(bool _isGray)
	{
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
		{
			sprite.color = _isGray ? Color.gray : Color.white;
		}
	}
}
