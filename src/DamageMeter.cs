/*
 * Collects per-attacker damage totals during a fight and shows them as a ranked list of cloned UI
 * rows. DamageMeterAddDamage keys each attacker by network ID or Unity instance ID into an ally or
 * an enemy dictionary, and creates a named entry the first time an ID appears. Init finds the
 * scene UI nodes, sets up the scroll camera, shows the view and calls DamageMeterResult. That
 * method merges, sums and sorts each dictionary and hands the list to SetBox to build rows.
 * Closing through the UI closer stack destroys the rows, hides the view and runs the callback
 * given to Init.
 */
using System.Collections;
using System.Collections.Generic;
using Server;
using UnityEngine;

public class DamageMeter : MonoBehaviour
{
	public enum DamageStatsType
	{
		None,
		Arena,
		Raid,
		PartyPlay,
		Practice,
	}

	public enum MeterCharacterType
	{
		None,
		OwnerPlayer,
		OwnerGuardian,
		OtherPlayer,
		OtherGuardian,
	}

	/// <summary>
	/// One meter row's data. _playerID holds the dictionary key for both players and monsters, and
	/// a non-zero _guardianID marks a monster entry when icons are chosen.
	/// </summary>
	public class STDamageMeter
	{
		public MeterCharacterType _type;
		public MonsterFSM _monsterFSM;
		public Player _player;
		public string _name;
		public int _playerID;
		public ClassType _class;
		public int _guardianID;
		public int _damage;

		public STDamageMeter() { }
	}

	public class Damage_Comparer : IComparer<STDamageMeter>
	{
		public Damage_Comparer() { }

		/// <summary>
		/// Sorts in descending order of damage, so 500 comes before 300 and equal values keep no
		/// set order.
		/// </summary>
		public int Compare(STDamageMeter param1, STDamageMeter param2)
		{
			float damageData1 = param1._damage;
			float damageData2 = param2._damage;

			if (damageData1 == damageData2)
				return 0;
			if (damageData1 > damageData2)
			{
				return -1;
			}

			return 1;
		}
	}

	/// <summary>
	/// Set only by InitInstance and cleared in OnDestroy, so it stays null until some caller runs
	/// InitInstance.
	/// </summary>
	public static DamageMeter instance = null;
	
	public DamageStatsType statsType;
	GameObject parentObject;
	GameObject ourBox;
	GameObject enemyBox;

	/// <summary>
	/// Ally and enemy totals are kept apart because only allies feed the total label and enemies
	/// are shown only in Arena mode.
	/// </summary>
	public Dictionary<int, STDamageMeter> damageMeterMapAlly = new Dictionary<int, STDamageMeter>();
	public Dictionary<int, STDamageMeter> damageMeterMapEnemy = new Dictionary<int, STDamageMeter>();

	UILabel m_totalDamage;
	private UIViewport cameraViewport;
	private UIDraggableCamera m_uiDraggableCamera;
	private Transform topLeft, bottomRight, startPointCamera;

	/// <summary>
	/// Total passed to Init; when it is positive it replaces the summed ally damage in the total
	/// label.
	/// </summary>
	private int nTotalDamage = 0;
	
	void OnDestroy()
	{
		instance = null;
	}
	
	
	public void InitInstance() {
		instance = this;
	}

	/// <summary>
	/// Registers MessageClose with the global closer stack under this object's instance ID, and
	/// OnDisable removes the same ID, so the close handler is reachable only while the view is
	/// active.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID()) { closeFn = MessageClose, tr = transform });
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	public void ClearMeter()
	{
		damageMeterMapAlly.Clear();
		damageMeterMapEnemy.Clear();
	}

	/// <summary>
	/// Adds one hit to the attacker's running total. It does nothing outside a game mode or for a
	/// null attacker, and it builds the entry's name, class and owner type only on that attacker's
	/// first hit.
	/// </summary>
	public void DamageMeterAddDamage(Attackable _attacker, float _damageValue)
	{
		if (StagePropertie.GameMode == GHGlobal.GameMode.NONE)
		{
			return;
		}

		if (_attacker == null)
		{
			return;
		}
		
		// ID setting
		int _ID = 0;
		// If the attacker reports a spawn monster, that monster's ID keys the entry instead of the
		// attacker's own. In network games the shared NetworkID is used so every client uses the
		// same key, and otherwise the local Unity instance ID is used.
		MonsterFSM _monsterFSM = _attacker.GetSpawnMonster();
		if (_monsterFSM != null)
		{
			if (PartyPlayManager.IsNetworkGameMode)
			{
				_ID = (int)_monsterFSM.NetworkID;
			}
			else
			{
				_ID = _monsterFSM.GetInstanceID();
			}
		}
		else
		{
			if (PartyPlayManager.IsNetworkGameMode)
			{
				_ID = (int)_attacker.NetworkID;
			}
			else
			{
				_ID = _attacker.GetInstanceID();
			}
		}
		
		// Meter 생성
		Dictionary<int, STDamageMeter> _damageMeterMap = new Dictionary<int, STDamageMeter>();
		// The attacker's isAlly flag alone decides which dictionary receives the hit.
		if (_attacker.isAlly)
		{
			_damageMeterMap = damageMeterMapAlly;
		}
		else
		{
			_damageMeterMap = damageMeterMapEnemy;
		}
		
		if (_damageMeterMap == null)
		{
			return;
		}
		
		// An attacker that is neither a player nor a MonsterFSM still gets an entry, with type
		// None and no name. A player whose GetMyPlayer is null also gets an entry with default
		// fields.
		if (_damageMeterMap.ContainsKey(_ID) == false)
		{
			STDamageMeter tempStDamageMeter = new STDamageMeter();

			// 플레이어 거를 넣을지
			if (_attacker.GetAttackableType() == Attackable.AttackableType.Player)
			{
				Player _tempPlayer = _attacker.GetMyPlayer();
				if (_tempPlayer)
				{
					tempStDamageMeter._player = _tempPlayer;
					tempStDamageMeter._playerID = _ID;
					tempStDamageMeter._guardianID = 0;
					tempStDamageMeter._damage = 0;

					// Online, class and nickname come from the party user list matched by entity
					// ID, giving a label such as class(nickname). If no user matches, the name
					// stays null, but the owner type is still set.
					if (PartyPlayManager.IsNetworkGameMode)
					{
						CNetUserInfo netUserInfo = PartyPlayManager.instance.UserInfoList.Find(x => x.character.eid == _tempPlayer.NetworkID);

						if (netUserInfo != null)
						{
							tempStDamageMeter._class = netUserInfo.player.classType;

							string strClassLoc = string.Empty;

							switch (tempStDamageMeter._class)
							{
								case ClassType.PC_Warrior:
									strClassLoc = GetLoc.Get("워리어");
									break;

								case ClassType.PC_Archer:
									strClassLoc = GetLoc.Get("아처");
									break;

								case ClassType.PC_Magician:
									strClassLoc = GetLoc.Get("위자드");
									break;
							}
							
							tempStDamageMeter._name = $"{strClassLoc}({netUserInfo.strNickName})";
						}

						if (_tempPlayer == Player.SelectPlayer)
						{
							tempStDamageMeter._type = MeterCharacterType.OwnerPlayer;
						}
						else
						{
							tempStDamageMeter._type = MeterCharacterType.OtherPlayer;
						}
					}
					else
					{
						// Offline, only the local player can be the attacker here, so the entry is
						// always OwnerPlayer and is named by class alone.
						tempStDamageMeter._class = _tempPlayer.classType;

						string strClassLoc = string.Empty;

						switch (tempStDamageMeter._class)
						{
							case ClassType.PC_Warrior:
								strClassLoc = GetLoc.Get("워리어");
								break;

							case ClassType.PC_Archer:
								strClassLoc = GetLoc.Get("아처");
								break;

							case ClassType.PC_Magician:
								strClassLoc = GetLoc.Get("위자드");
								break;
						}
						
						tempStDamageMeter._name = $"{strClassLoc}";
						tempStDamageMeter._type = MeterCharacterType.OwnerPlayer;
					}
				}
			}
			else if (_attacker.GetAttackableType() == Attackable.AttackableType.MonsterFSM)
			{
				MonsterFSM _tempMonsterFSM = _attacker.GetMyMonsterFSM();
				tempStDamageMeter._monsterFSM = _tempMonsterFSM;
				tempStDamageMeter._playerID = _ID;
				tempStDamageMeter._class = ClassType.PC_Public;
				tempStDamageMeter._damage = 0;

				// The guardian ID comes from the spawn monster when there is one, so it matches
				// the monster whose ID was used as the key.
				if (_monsterFSM != null)
				{
					tempStDamageMeter._guardianID = _monsterFSM.guardianID;
				}
				else
				{
					tempStDamageMeter._guardianID = _tempMonsterFSM.guardianID;
				}
				
				if (PartyPlayManager.IsNetworkGameMode)
				{
					// Finds the user who owns this monster to label it as name(nickname) and to
					// mark it as the local user's or another user's guardian. If no user matches,
					// name and type keep their defaults.
					for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; i++)
					{
						CNetUserInfo netUserInfo = PartyPlayManager.instance.UserInfoList[i];

						if (netUserInfo.player == _tempMonsterFSM.OwnerPlayer)
						{
							tempStDamageMeter._name = $"{GetLoc.Get(_tempMonsterFSM.monsterAttribute.Name)}({netUserInfo.strNickName})";

							if (netUserInfo.player == Player.SelectPlayer)
							{
								tempStDamageMeter._type = MeterCharacterType.OwnerGuardian;
							}
							else
							{
								tempStDamageMeter._type = MeterCharacterType.OtherGuardian;
							}
						}
					}
				}
				else
				{
					tempStDamageMeter._name = GetLoc.Get(_tempMonsterFSM.monsterAttribute.Name);
					tempStDamageMeter._type = MeterCharacterType.OwnerGuardian;
				}
			}

			_damageMeterMap.Add(_ID, tempStDamageMeter);
		}

		STDamageMeter _sTDamageMeter = _damageMeterMap[_ID];
		if (_sTDamageMeter != null)
		{
			// Fractions are cut off on each hit, so 12.9 adds 12.
			_sTDamageMeter._damage += (int)_damageValue;
		}
	}
	
	/// <summary>
	/// Merges entries that describe the same fighter, sums their damage, sorts them in descending
	/// order and builds the rows. Because the list holds the same objects as the dictionary, a
	/// merged sum is added into the entry already stored there.
	/// </summary>
	private void SetBoxDamageMeter(Dictionary<int, STDamageMeter> _dict, bool _isAlly)
	{
		List<STDamageMeter> _dataList = new List<STDamageMeter>();
		foreach (KeyValuePair<int, STDamageMeter> kDict in _dict)
		{
			bool _isCorrect = false;
			for (int i = 0; i < _dataList.Count; i++)
			{
				if (_dataList[i] == null)
				{
					continue;
				}

				// Two monster entries merge when they share a non-zero guardian ID and the same
				// owner player.
				if (_dataList[i]._guardianID != 0 &&
				    _dataList[i]._guardianID == kDict.Value._guardianID &&
				    _dataList[i]._monsterFSM.OwnerPlayer == kDict.Value._monsterFSM.OwnerPlayer)
				{
					_dataList[i]._damage += kDict.Value._damage;
					_isCorrect = true;
				}
				
				// Two player entries merge when they have the same non-public class and the same
				// key. Monster entries carry PC_Public, so they never merge here.
				if ((_dataList[i]._class != ClassType.PC_Public) &&
				    (_dataList[i]._class == kDict.Value._class) &&
				    (_dataList[i]._playerID == kDict.Value._playerID))
				{
					_dataList[i]._damage += kDict.Value._damage;
					_isCorrect = true;
				}
			}

			if (_isCorrect == false)
			{
				_dataList.Add(kDict.Value);
			}
		}
		
		float _allDamage = 0.0f;
		for (int i = 0; i < _dataList.Count; i++)
		{
			STDamageMeter _stDamageMeter = _dataList[i];
			_allDamage += _stDamageMeter._damage;
		}
		
		Damage_Comparer damageComparer = new Damage_Comparer();
		_dataList.Sort(damageComparer);

		// Damage Meter Set Box
		SetBox(_dataList, _allDamage, _isAlly);

		// Only the ally pass writes the total label. For example, Init with 0 and ally rows of 300
		// and 200 shows "500".
		if (_isAlly)
		{
			if (nTotalDamage > 0)
			{
				m_totalDamage.text = $"{nTotalDamage:n0}";
			}
			else
			{
				m_totalDamage.text = $"{_allDamage:n0}";
			}
		}
	}

	/// <summary>
	/// Ally rows are always built. Enemy rows are built only in Arena mode, which also closes the
	/// fight timer UI that MessageClose reopens.
	/// </summary>
	public void DamageMeterResult()
	{
		SetBoxDamageMeter(damageMeterMapAlly, true);

		switch (statsType)
		{
			case DamageStatsType.Arena:
			{
				if (FightTime.instance)
				{
					FightTime.instance.CloseUI();
				}
				
				SetBoxDamageMeter(damageMeterMapEnemy, false);
				break;
			}
		}
	}

	/// <summary>
	/// Looks up the scene UI nodes once, and the non-null parentObject check skips later calls. The
	/// row templates and camera come from StageUIRoot, while the total label is a child of this
	/// object.
	/// </summary>
	void SettingPrefab()
	{
		if (parentObject != null)
		{
			return;
		}

		// 초기 세팅
		Transform stageUIRoot = StageUIRoot.instance.transform;
		parentObject = stageUIRoot.Find("ListCamera/Panel/MiddleAnchor/DamageMeterList").gameObject;
		ourBox = stageUIRoot.Find("ListCamera/Panel/MiddleAnchor/DamageMeterList/BoxGroup/OurBox").gameObject;
		enemyBox = stageUIRoot.Find("ListCamera/Panel/MiddleAnchor/DamageMeterList/BoxGroup/EnemyBox").gameObject;
		cameraViewport = stageUIRoot.Find("ListCamera/Camera").GetComponent<UIViewport>();
		m_uiDraggableCamera = cameraViewport.GetComponent<UIDraggableCamera>();
		topLeft = stageUIRoot.Find("ListCameraArea/AreaDamageMeter/TopLeft");
		bottomRight = stageUIRoot.Find("ListCameraArea/AreaDamageMeter/BottomRight");
		startPointCamera = stageUIRoot.Find("ListCameraArea/AreaDamageMeter/StartPointCamera");
		m_totalDamage = transform.Find("TotalDamage/Damage").GetComponent<UILabel>();
	}

	/// <summary>
	/// Needs the references from SettingPrefab. In NGUI, a drag scale of (0, 1) lets the list
	/// camera move only vertically, starting from the marked start point.
	/// </summary>
	void SetCamera()
	{
		cameraViewport.topLeft = topLeft;
		cameraViewport.bottomRight = bottomRight;
		m_uiDraggableCamera.transform.localPosition = startPointCamera.localPosition;
		m_uiDraggableCamera.scale = new Vector2(0, 1);

		m_uiDraggableCamera.Press(true);
	}

	/// <summary>
	/// Order matters: the lookups must run before the camera setup and before DamageMeterResult,
	/// which clones ourBox and enemyBox. A null action leaves any earlier callback in place.
	/// </summary>
	public void Init(System.Action _action, DamageStatsType _type, int _totalDamage)
	{
		statsType = _type;
		nTotalDamage = _totalDamage;
		
		SettingPrefab();
		SetCamera();

		parentObject.SetActive(true);
		gameObject.SetActive(true);

		if (_action != null)
		{
			_afterFunc = _action;
		}
		
		DamageMeterResult();
	}

	/// <summary>
	/// Destroys every cloned row so a later Init starts from an empty list. The templates
	/// themselves are not in boxDataList and are kept.
	/// </summary>
	void DestroyItemBox()
	{
		if (boxDataList != null)
		{
			foreach (GameObject item in boxDataList)
			{
				if (item != null)
				{
					Destroy(item);
				}
			}

			boxDataList.Clear();
		}
	}
	
	internal BetterList<GameObject> boxDataList = new BetterList<GameObject>();

	/// <summary>
	/// Clones one row per entry from the ally or enemy template in list order, so the first clone
	/// gets rank 1. Entries for monsters that have a spawnerMonster are skipped without using up an
	/// index, so no gap is left.
	/// </summary>
	public void SetBox(List<STDamageMeter> _list, float _allDamage, bool _isOur)
	{
		const int addSpace = 100;

		GameObject _DamageMeterInfoBox;
		
		if (_isOur)
		{
			_DamageMeterInfoBox = ourBox;
		}
		else
		{
			_DamageMeterInfoBox = enemyBox;
		}

		int damageMeterCount = _list.Count;
		int index = 0;
		
		for (int i = 0; i < damageMeterCount; i++)
		{
			STDamageMeter _item = _list[i];
			
			if (_item._monsterFSM != null && _item._monsterFSM.spawnerMonster != null)
			{
				continue;
			}
			
			GameObject _itemBox = TG.Instantiate(_DamageMeterInfoBox, true);
			_itemBox.name = _DamageMeterInfoBox.name + index;
			_itemBox.transform.parent = _DamageMeterInfoBox.transform.parent;
			_itemBox.transform.localScale = Vector3.one;
			// Rows stack downward 100 units apart from a fixed y of 215, for example index 0 at
			// 215 and index 2 at 15.
			_itemBox.transform.localPosition =
				new Vector3(_DamageMeterInfoBox.transform.localPosition.x, 215 - (addSpace * index), 0);

			UITexture icon = _itemBox.transform.Find("Icon").gameObject.AddComponent<UITexture>();
			UISprite gauge = _itemBox.transform.Find("Gauge").GetComponent<UISprite>();
			UISprite frameImage = _itemBox.transform.Find("Image").GetComponent<UISprite>();
			UILabel name = _itemBox.transform.Find("Name").GetComponent<UILabel>();
			UILabel value = _itemBox.transform.Find("Value").GetComponent<UILabel>();
			UILabel rank = _itemBox.transform.Find("Rank").GetComponent<UILabel>();
			UILabel percent = _itemBox.transform.Find("Percent").GetComponent<UILabel>();
		
			// The local user's own player and guardian rows get one frame tint, and every other
			// row gets the other tint.
			if (_item._type == MeterCharacterType.OwnerGuardian || _item._type == MeterCharacterType.OwnerPlayer)
			{
				frameImage.color = new Color32(210, 117, 000, 255);
			}
			else
			{
				frameImage.color = new Color32(154, 120, 70, 255);
			}

			// A non-zero guardian ID loads the monster's icon from its attribute data. Otherwise
			// the icon is picked by class, and any class other than the three listed passes an
			// empty name.
			if (_item._guardianID != 0)
			{
				// 몬스터일때
				GlobalData.MonsterAttribute _monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(_item._guardianID);
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon,
					_monsterAttribute.IconIndex, StagePropertie.AlphaTest));
			}
			else
			{
				// 플레이어일때
				string _playerIcon = string.Empty;

				switch (_item._class)
				{
					case ClassType.PC_Warrior:
					{
						_playerIcon = "Icon_WarriorB";
						break;
					}
					case ClassType.PC_Archer:
					{
						_playerIcon = "Icon_ArcherB";
						break;
					}
					case ClassType.PC_Magician:
					{
						_playerIcon = "Icon_MagicianB";
						break;
					}
				}
			
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon,
					_playerIcon, StagePropertie.AlphaTest));
			}

			float _x = gauge.transform.localScale.x;
			// Share of the summed damage: 250 of 1000 gives 0.25, shows "25.00%" and shrinks the
			// gauge to a quarter of the width it was cloned with.
			float _percent = _item._damage / _allDamage;
			
			name.text = _item._name;
			value.text = $"{_item._damage:n0}";
			percent.text = $"{_percent * 100:n2}%";

			// Each branch shows the 1-based position, so index 0 shows "1".
			switch (index)
			{
				case 0:
					rank.text = $"{index + 1}";
					break;
				case 1:
					rank.text = $"{index + 1}";
					break;
				case 2:
					rank.text = $"{index + 1}";
					break;
				default:
					rank.text = $"{index + 1}";
					break;
			}

			gauge.transform.localScale = new Vector3(_x * _percent, gauge.transform.localScale.y, gauge.transform.localScale.z);

			boxDataList.Add(_itemBox);
			_itemBox.SetActive(true);
			index++;
		}
	}

	System.Action _afterFunc;

	/// <summary>
	/// Runs from the closer stack. It removes the rows, hides both this view and the list parent,
	/// reopens the fight timer after an Arena result, and then runs the Init callback.
	/// </summary>
	private void MessageClose()
	{
		DestroyItemBox();
		gameObject.SetActive(false);
		parentObject.SetActive(false);


		if (statsType == DamageStatsType.Arena)
		{
			if (FightTime.instance)
			{
				FightTime.instance.OpenUI();
			}
		}

		if (_afterFunc != null)
		{
			_afterFunc();
		}
	}
}
