/*
 * Shows a ranked player's detail popup. Init sets the name and rating, downloads the profile icon
 * and builds a guardian preview. Character details then come from a static per-user cache or from
 * a server request whose callback feeds RefreshAdditoryInfo, which builds the hero model with its
 * armour, skin and weapon. OnEnable pushes the popup onto the UI closer stack and turns off the
 * list camera, and OnDisable undoes that and destroys both previews. RankerHomeAttribute gives a
 * GHSingletonAttribute the middle-anchor path and the prefab name "RankerHome".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

public class RankUserDetailView : MonoBehaviour
{
	/// <summary>
	/// Static, so stored replies outlive any single view; keyed by user UID, written only in
	/// RefreshAdditoryInfo and never cleared here.
	/// </summary>
	static Dictionary<long, SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO> FriendAdditoryInfoCacheMap = new Dictionary<long, SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO>();
	
	/// <summary>
	/// Only the first Awake sets this; a later instance leaves it pointing at the first until that
	/// one is destroyed.
	/// </summary>
	public static RankUserDetailView instance;
	
	TextMesh friendID;
	UILabel ratePoint;
	TextMesh heroClass;

	TextMesh guardianName;
	
	Transform guardianPosition;
	Transform playerPosition;
	GameObject previewGuardian;
	Transform previewHero;
	
	Camera listCamera;
	UIDraggableCamera uIDraggableCamera;
	
	private UITexture playerProfileIcon;

	void Awake()
	{
		if (instance == null)
			instance = this;
		
		friendID = transform.FindChild("FriendId").GetComponent<TextMesh>(); 
		ratePoint = transform.FindChild("RatePoint").GetComponent<UILabel>();
		heroClass = transform.FindChild("HeroClass").GetComponent<TextMesh>(); 
		guardianName = transform.FindChild("GuardianName").GetComponent<TextMesh>(); 
		
		listCamera = GameObject.Find("ItemListUI/Camera").GetComponent<Camera>();
		uIDraggableCamera = GameObject.Find("ItemListUI/Camera").GetComponent<UIDraggableCamera>();
	
		guardianPosition = transform.FindChild("GuardianPosition");
		playerPosition = transform.FindChild("HeroPosition");
		playerProfileIcon =transform.FindChild("Texture").GetComponent<UITexture>();
	}
	
	void OnDestroy()
	{		
		if (instance == this)
		{
			instance = null;
		}
		
		Destroy(previewGuardian);
	}

	/// <summary>
	/// Runs as a coroutine: the icon download finishes before any text is set, and each asset
	/// bundle is made ready before its prefab is instantiated.
	/// </summary>
	public IEnumerator Init(RankingData rankingData)
	{
		gameObject.SetActiveRecursively(true);

		// The object is already activated at this point, so a null rankingData leaves the popup
		// open with its old or empty contents.
		if (rankingData == null)
		{
			Debug.LogWarning("rankingData == null");
			yield break;
		}
		
		yield return StartCoroutine(GHGlobal.DownLoadProfileIcon(rankingData.userUID, playerProfileIcon));
		
		friendID.text = rankingData.nickName.ToString();
		ratePoint.text = rankingData.ratingPoint.ToString();

		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(rankingData.helperGuardianID);
		if (monsterAttribute == null)
		{
			guardianName.text = string.Empty;
		}
		else
		{
			guardianName.text = string.Format("Lv.{0}\n{1}", rankingData.helperGuardianLevel, GetLoc.Get(monsterAttribute.Name));

			if (previewGuardian)
				Destroy(previewGuardian);
			
			if (guardianPosition)
			{
				// Final scale is originalScale * 100 * viewScale, e.g. an original scale of 1 and
				// a viewScale of 0.5 gives 50 under guardianPosition.
				float guardianScale = 100;
				
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.GuardianName));

				previewGuardian = (GameObject)MonsterList.LoadResource(monsterAttribute.GuardianName, Vector3.zero);
				
				SkinnedMeshRenderer smr = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
				GHGlobal.LoadBigTexture(smr);
				
				Destroy(previewGuardian.GetComponent<Collider>());
				Destroy(previewGuardian.GetComponent<MonsterFSM>());
				Destroy(previewGuardian.GetComponent<AudioSource>());
				Destroy(previewGuardian.GetComponent<NavMeshAgent>());
				Destroy(previewGuardian.GetComponent<Rigidbody>());
				
				// Destroy is deferred to the end of the frame, so the MonsterFSM removed above is
				// still readable here for viewScale and viewAngle.
				MonsterFSM fsm = previewGuardian.GetComponent<MonsterFSM>();
				
				Vector3 originalScale = previewGuardian.transform.localScale;
				previewGuardian.transform.parent = this.guardianPosition;
				previewGuardian.transform.localScale = originalScale * guardianScale * fsm.viewScale;
				previewGuardian.transform.localPosition = Vector3.zero;
				// Yaw is 180 plus the monster's viewAngle, e.g. a viewAngle of 20 turns the
				// preview 200 degrees about Y.
				previewGuardian.transform.localRotation = Quaternion.Euler(0, 180f + fsm.viewAngle, 0);
				
				// The preview takes the anchor's layer so it is drawn by the same camera as the
				// popup.
				NGUITools.SetLayer(previewGuardian, guardianPosition.gameObject.layer);
				
				Animation m_bip = previewGuardian.GetComponentInChildren<Animation>();
				// Falls back to the plain idle clip when the model has no defense-idle clip.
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

		//대표 캐릭터 정보 표시
		if (FriendAdditoryInfoCacheMap.ContainsKey(rankingData.userUID))
		{
			StartCoroutine(RefreshAdditoryInfo(FriendAdditoryInfoCacheMap[rankingData.userUID]));
		}
		else
		{
			// The reply arrives in ReceiveFriendAdditoryInfo, which builds the struct from the raw
			// bytes and starts the same refresh as the cached path.
			ServerMessage.instance.RequestFriendDetailInfo(rankingData.userUID, Definition.Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO, ReceiveFriendAdditoryInfo);
		}
	}

	#region 추가정보
	void ReceiveFriendAdditoryInfo(byte[] byteData)
	{
		SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO friendAdditoryInfo = new SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(byteData);
		
		StartCoroutine(RefreshAdditoryInfo(friendAdditoryInfo));
	}
	
	IEnumerator RefreshAdditoryInfo(SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO friendAdditoryInfo)
	{
		// Stored before the result is checked, so a reply is cached whatever its nResult.
		FriendAdditoryInfoCacheMap[friendAdditoryInfo.llFriendUID] = friendAdditoryInfo;
		
		ClassType type = (ClassType)friendAdditoryInfo.sCharacterType;
		// When the error dialog is shown, the refresh stops and the class text and hero model stay
		// as they were.
		if (ErrorDefinition.ShowErrorConfirmMessage(friendAdditoryInfo.nResult, null) == true)
		{
			yield break;
		}
		
		heroClass.text = string.Format("Lv {0} {1}", friendAdditoryInfo.sCharacterLev, 
																	 StringConverter.ConvertToClassString(type));

		string bodyPrefabName =	Player.GetDefaultBodyObjectName(type);
		string weaponPrefabName = Player.GetDefaultWeaponObjectName(type);
		
		// Starts from the class defaults; a later equipped armour or weapon overrides an earlier
		// one, and other item types are ignored.
		for (int i=0; i<friendAdditoryInfo.equipItems.Count; ++i)
		{
			int itemID = friendAdditoryInfo.equipItems[i].cid;
			GlobalData.NormalItemAttribute attribute = GlobalData.instance.GetItemAttribute(itemID);
			
			switch (attribute.ItemType)
			{
			case ITEM_TYPE.ARMOR:
				bodyPrefabName = attribute.PrefabName;
				break;

			case ITEM_TYPE.WEAPON:
				weaponPrefabName = attribute.PrefabName;
				break;
			}
		}
		
		// A non-zero skin ID replaces the body chosen from armour.
		if (friendAdditoryInfo.nSkinID != 0)
		{
			GlobalData.NormalItemAttribute attribute = GlobalData.instance.GetItemAttribute(friendAdditoryInfo.nSkinID);
			
			bodyPrefabName = attribute.PrefabName;
		}
		
		//기존 캐릭터 삭제
		if (previewHero != null)
		{
			// The old hero is removed before waiting on the new bundle.
			Destroy(previewHero.gameObject);
		}
		
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bodyPrefabName));

		previewHero = ((GameObject)BundleManager.InstantiateObject(bodyPrefabName)).transform;
		previewHero.name = bodyPrefabName;
		
		previewHero.transform.parent = this.playerPosition;
		previewHero.transform.localPosition = Vector3.zero;
		// Heroes use a fixed scale of 400, unlike the guardian's per-monster scale.
		previewHero.transform.localScale = new Vector3(400, 400, 400);
				
		Transform rHand = previewHero.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
		
		GameObject weaponObject = null;

		if (rHand.childCount > 0)
		{
			Transform[] childs = rHand.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes rHand itself at index 0, so index 1 is the first
			// attached object, which is removed to make room for the loaded weapon.
			weaponObject = childs[1].gameObject;
			if (weaponObject != null)
			{
				Destroy(weaponObject);
			}
		}
		
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(weaponPrefabName));
		
		weaponObject = (GameObject)BundleManager.InstantiateObject(weaponPrefabName);
		
		weaponObject.transform.parent = rHand;
		weaponObject.transform.localPosition = Vector3.zero;
		weaponObject.transform.localRotation = Quaternion.identity;
		weaponObject.transform.localScale = Vector3.one;

		NGUITools.SetLayer(previewHero.gameObject, playerPosition.gameObject.layer);
		
		Animation animation = previewHero.GetComponent<Animation>();
		// Magicians play "idle"; every other class plays "infoIdle".
		string animationClipName = "infoIdle";
		if (type == ClassType.PC_Magician)
		{
			animationClipName = "idle";
		}
		animation.Play(animationClipName);
	}
	#endregion

	void OnEnable()
	{
		// Outside a started stage, the popup is not scaled in, not pushed onto the closer stack
		// and does not disable the list camera.
		if (StagePropertie.instance.StageStart == false)
			return;
		
		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());	
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);
		
		listCamera.enabled = false;
		uIDraggableCamera.enabled = false;
		uIDraggableCamera.scale = new Vector2(0, 1);
		
		PopupListCamera.Show(false);
	}
	
	void OnDisable()
	{
		// Runs unconditionally, re-enabling the cameras even when OnEnable returned early.
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		
		if (listCamera)
		{
			listCamera.enabled = true;
		}
		
		if (uIDraggableCamera)
		{
			uIDraggableCamera.enabled = true;
		}
	
		if (previewHero != null)
		{
			GameObject.Destroy(previewHero.gameObject);
		}
		
		if (previewGuardian != null)
		{
			GameObject.Destroy(previewGuardian.gameObject);
		}		
	}

	#region 메시지
	public void MessageClose()
	{
		// Deactivating triggers OnDisable, which destroys both previews and restores the list
		// camera.
		gameObject.SetActive(false);
		
		PopupListCamera.Show(true);
	}
	#endregion
}



public class RankerHomeAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		get
		{
			return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
		}
	}
	
	public override string PrefabName 
	{
		get
		{
			return "RankerHome"; 
		}
	}
}
