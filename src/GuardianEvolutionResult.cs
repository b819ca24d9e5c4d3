/*
 * Plays the evolution result sequence in the 3D UI view. GuardianUpgradeEvolution caches the scene
 * objects once and starts a coroutine that raises the UI3dView camera's depth. The coroutine shows
 * the pre-evolution guardian with a tier effect for the old grade, fades out a black cover and
 * plays the box-open effect with the rune for the used stone. It then swaps the tier effect to the
 * new grade, plays a sound, replaces the model with the evolved guardian and finally reveals the
 * confirm button. MessageClose does nothing until that button is active; after that it restores
 * the camera, destroys every spawned object and unloads bundles.
 */
using UnityEngine;
using System.Collections;

public class GuardianEvolutionResultAttribute : GHSingletonAttribute
{
	public override string	OrigianlPath	{ get{ return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";} }
	public override string	PrefabName		{ get{ return "GuardianEvolutionResult"; }	}
	public override MessageVector3		LocalPosition	{ get{ return (MessageVector3) new Vector3( 0f, 0f, -829.5678f); }}
}


public class GuardianEvolutionResult : GHSingleton<GuardianEvolutionResult, GuardianEvolutionResultAttribute>
{
	private GameObject spawnGuardian = null;
	private string SpawnGaurdianPrefab;
	
	private UISprite blackSprite;
	private TextMesh guardianName;
	
	/// <summary>
	/// The seven slots map to the children SpriteIconStar1 to SpriteIconStar7, and indexes 0 to 6
	/// are bound in SettingPrefabs.
	/// </summary>
	private UISprite[] starGroup = new UISprite[7];		//< 영웅의 color에 해당됩니다.
	
	private int GuardianBaseID;
	
	private Camera ui3dViewCamera;
	/// <summary>
	/// Saved when the sequence starts and written back by MessageClose.
	/// </summary>
	private float ui3dViewCameraOriDepth;
	
	/// <summary>
	/// Assigned in the inspector; each run instantiates copies into the temp fields, which
	/// MessageClose destroys.
	/// </summary>
	public GameObject boxOpenEffect;
	public GameObject boxOpenSound;
	
	private GameObject tempBoxOpenEffect;
	private GameObject tempBoxOpenSound;
	private GameObject tempTierEffet;
	
	private GameObject startGroupObj;
	
	private Transform btnConfirm;
	
	void OnEnable ()
	{
		var closeUI = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		closeUI.closeFn = MessageClose;
		closeUI.tr = this.transform;
		GHGlobal.PushUiCloserStack( closeUI);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID());
	}
	
	bool isSettingPrefabs = false;
	private void SettingPrefabs()
	{
		ui3dViewCamera= GameObject.Find("UI3dView/Camera").GetComponent< Camera>();
		
		blackSprite = transform.FindChild("BlackSprite").GetComponent<UISprite>();
		guardianName = transform.FindChild("GuardianName").GetComponent<TextMesh>();
		
		startGroupObj = transform.FindChild("StarGroup").gameObject;
		
		for( int i=0; i<7; ++i)
		{
			starGroup[i] = transform.FindChild("StarGroup/SpriteIconStar" + (i+1)).GetComponent<UISprite>();
		}
		
		btnConfirm = transform.FindChild("ButtonConfirm");
	}
	
	private void Init()
	{
		// Unload registration repeats on every call, while the lookups below run only once.
		StagePropertie.RegisteUnload(this, false);
		
		if( !isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}
		
	}
	
	public void GuardianUpgradeEvolution( int newGuardianID, int StoneID)
	{
		Init();
		StartCoroutine( GuardianEvolutionCo(  newGuardianID, StoneID) );
	}
	
	private IEnumerator GuardianEvolutionCo( int newGuardianID, int StoneID)
	{
		// Each run starts from an opaque black cover, an empty name, hidden stars and a hidden
		// confirm button. The hidden button also makes MessageClose ignore close requests until
		// the sequence ends.
		blackSprite.color = Color.black;
		guardianName.text = string.Empty;
		
		ui3dViewCamera.enabled = true;
		ui3dViewCameraOriDepth = ui3dViewCamera.depth;
		// A depth of 10 makes the 3D view camera render after cameras with lower depth; the old
		// value is kept for MessageClose.
		ui3dViewCamera.depth = 10;

        btnConfirm.gameObject.SetActive(false);

		for( int i=0; i<starGroup.Length; ++i)
		{
			starGroup[i].enabled = false;
		}
		
		GlobalData.GuardianAttribute dupGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID( newGuardianID);
		
		if( dupGuardianAttribute == null)
		{
			// An unknown guardian id ends the sequence here with the camera already enabled and
			// the confirm button still hidden.
			yield break;
		}
		
		// 가디언 별 등급에 따라 보상 연출이 달라진다. 지역 변수로 기억해두자.
		GuardianBaseID = dupGuardianAttribute.GuardianBaseID;
		
		// 광원 이펙트 준비...
		string groundEffectName = GHGlobal.instance.EffectNameByGuardianGrade( dupGuardianAttribute.StarGrade - 1);
		
		// The first tier effect uses the grade below the new one, so a guardian evolving to
		// StarGrade 4 first shows the effect for 3 and, after the box opens, the one for 4.
		yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( groundEffectName));
		
		tempTierEffet = TG.Instantiate(BundleManager.Load(groundEffectName) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		
		tempTierEffet.SetActive( true);
		NGUITools.SetLayer( tempTierEffet, ui3dViewCamera.gameObject.layer);
		
		// 최초 가이너상태로 오픈
		int evolutionBaseGuardianID = GlobalData.instance.monsterAttributeMap[ GuardianBaseID].EvolutionBaseGuardianID;
		
		// The first model shown is the guardian the evolution starts from, taken from
		// monsterAttributeMap by the new guardian's base id.
		yield return	StartCoroutine( DuplicateGuardian( evolutionBaseGuardianID));
		
		// Fades the black cover to fully transparent over 0.8 seconds, then waits a further second
		// before the box opens.
		TweenColor.Begin( blackSprite.gameObject, 0.8f, new Color( 0,0,0,0));
		
		yield return new WaitForSeconds(1.0f);
		
		// 박스 오픈 이펙트
        tempBoxOpenEffect = (GameObject)TG.Instantiate(boxOpenEffect, Vector3.zero, transform.rotation);
		
		// Only the rune that matches the spent stone is shown inside the box-open effect.
		SetOpenEffectStoneActive( tempBoxOpenEffect, StoneID);
		
		yield return new WaitForSeconds(1.4f);
		
		// The old-grade tier effect is removed 1.4 seconds after the box opens and then replaced
		// by one for the new grade.
		Destroy( tempTierEffet);
		
		groundEffectName = GHGlobal.instance.EffectNameByGuardianGrade( dupGuardianAttribute.StarGrade);
		
		yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( groundEffectName));
		
		tempTierEffet = TG.Instantiate(BundleManager.Load(groundEffectName) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		
		tempTierEffet.SetActive( true);
		NGUITools.SetLayer( tempTierEffet, ui3dViewCamera.gameObject.layer);
		
		// 진화 전후 사운드
        yield return new WaitForSeconds(0.1f);
        tempBoxOpenSound = (GameObject)TG.Instantiate(boxOpenSound, Vector3.zero, transform.rotation);
		
		yield return new WaitForSeconds(0.4f);
		
		// The pre-evolution model is destroyed just before DuplicateGuardian overwrites
		// spawnGuardian with the evolved one.
		if (spawnGuardian != null)
		{
			Destroy(spawnGuardian);
		}
		
		yield return	StartCoroutine( DuplicateGuardian( newGuardianID));
		
		// The confirm button appears two seconds after the new model, and only from then can
		// MessageClose close the view.
		yield return new WaitForSeconds(2.0f);
		
		// 확인 버튼 활성화
		btnConfirm.gameObject.SetActive( true);
		GHGlobal.UIScaleTween( btnConfirm.gameObject);
	}
	
	
	/// <summary>
	/// Loads the guardian's prefab bundle by the name stored in monsterAttributeMap and spawns it
	/// at the origin on the 3D view layer. It sets the spawned model's monster id and textures,
	/// scales and turns it for display, and updates the name label and stars.
	/// </summary>
	private IEnumerator DuplicateGuardian( int guardianID)
	{
		int dupGuardianID = guardianID;
		GlobalData.GuardianAttribute dupGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID( dupGuardianID);
		
		// 가디언 별 등급에 따라 보상 연출이 달라진다. 지역 변수로 기억해두자.
		int GuardianBaseID = dupGuardianAttribute.GuardianBaseID;
		
		SpawnGaurdianPrefab = GlobalData.instance.monsterAttributeMap[GuardianBaseID].GuardianName;
		
		yield return StartCoroutine( BundleManager.ReadyToLoadAssetBundle( SpawnGaurdianPrefab));
		
		UnityEngine.Object asset = BundleManager.Load(SpawnGaurdianPrefab, typeof(GameObject));

		spawnGuardian = TG.Instantiate( asset, Vector3.zero, Quaternion.identity) as GameObject;
		
		MonsterFSM monsterFSM = spawnGuardian.GetComponent<MonsterFSM>();
		monsterFSM.monsterID = GuardianBaseID;

        SkinnedMeshRenderer renderer = monsterFSM.GetComponentInChildren<SkinnedMeshRenderer>();
        GHGlobal.LoadBigTexture(renderer);
		
		NGUITools.SetLayer( spawnGuardian, ui3dViewCamera.gameObject.layer);

		spawnGuardian.GetComponent<Collider>().enabled = false;
		// The collider is disabled and the NavMeshAgent destroyed, so the clone is only displayed.
		Destroy(spawnGuardian.GetComponent<NavMeshAgent>());
		
		spawnGuardian.transform.position = Vector3.zero;
		
		// Scales the prefab's own scale by 1.5 times viewScale, so a scale of 1 with a viewScale
		// of 2 becomes 3.
		spawnGuardian.transform.localScale = spawnGuardian.transform.localScale * 1.5f * monsterFSM.viewScale;
		// Turns the model 180 degrees plus its viewAngle about the y axis; a viewAngle of 15 gives
		// 195.
		spawnGuardian.transform.localRotation = Quaternion.Euler(0.0f, 180.0f + monsterFSM.viewAngle, 0.0f);
		
		guardianName.text = GetLoc.Get( GlobalData.instance.monsterAttributeMap[GuardianBaseID].Name);
		
		SetStarGrade( dupGuardianAttribute.StarGrade, dupGuardianAttribute.MaxGrade);
	}


	private void	SetStarGrade( int starGrade, int _maxGrade)
	{
		// Shifts the star row right by 15 for each unused slot so the visible stars stay aligned:
		// a maxGrade of 5 gives -12 + 15 × 2 = 18, and 7 gives -12.
		float	_localPositionX	= -12 + (15* ( 7 - _maxGrade ));
		startGroupObj.transform.localPosition	= new Vector3( _localPositionX, startGroupObj.transform.localPosition.y, startGroupObj.transform.localPosition.z );
		
		for( int i=0; i< _maxGrade; ++i)
		{
			// _maxGrade must be at most 7, the array size. With starGrade 3 and maxGrade 5, slots
			// 0 to 2 are lit, 3 and 4 are unlit, and 5 and 6 are hidden.
			starGroup[i].spriteName	= ( i < starGrade)? "iconStarL" : "iconStarLOff";
			starGroup[i].enabled	= true;
		}
		
		for( int i= _maxGrade; i< starGroup.Length; ++i)
		{
			starGroup[i].enabled = false;	
		}
	}


	/// <summary>
	/// Turns on exactly one of the five rune children when StoneID is 510001 to 510005; any other
	/// id leaves all five off.
	/// </summary>
	private void SetOpenEffectStoneActive(GameObject OpenEffect, int StoneID)
	{
		GameObject EffectStone;
		
		EffectStone  = OpenEffect.transform.FindChild("NewEvoEffectCharge/NewEvoEffectRune/NewEvoEffectRune_Fire").gameObject;
		if( StoneID == 510001 )
		{
			EffectStone.SetActive(true);
		}
		else
		{
			EffectStone.SetActive(false);
		}
		
		EffectStone = OpenEffect.transform.FindChild("NewEvoEffectCharge/NewEvoEffectRune/NewEvoEffectRune_Water").gameObject;
		if( StoneID == 510002 )
		{
			EffectStone.SetActive(true);
		}
		else
		{
			EffectStone.SetActive(false);
		}
		
		EffectStone = OpenEffect.transform.FindChild("NewEvoEffectCharge/NewEvoEffectRune/NewEvoEffectRune_Nature").gameObject;
		if( StoneID == 510003 )
		{
			EffectStone.SetActive(true);
		}
		else
		{
			EffectStone.SetActive(false);
		}
		
		EffectStone = OpenEffect.transform.FindChild("NewEvoEffectCharge/NewEvoEffectRune/NewEvoEffectRune_Light").gameObject;
		if( StoneID == 510004 )
		{
			EffectStone.SetActive(true);
		}
		else
		{
			EffectStone.SetActive(false);
		}
		
		EffectStone = OpenEffect.transform.FindChild("NewEvoEffectCharge/NewEvoEffectRune/NewEvoEffectRune_Dark").gameObject;
		if( StoneID == 510005 )
		{
			EffectStone.SetActive(true);
		}
		else
		{
			EffectStone.SetActive(false);
		}
	}
	
	public void MessageClose()
	{
		//확인 버튼이 아직 활성화 될 전이거나 비 활성화 상태이면 닫지 않게
		if(btnConfirm.gameObject.activeSelf == false)
			return;

		// Undoes the sequence: clears the name, turns the 3D camera off and restores its saved
		// depth.
		guardianName.text = string.Empty;
		ui3dViewCamera.enabled = false;
		ui3dViewCamera.depth = ui3dViewCameraOriDepth;

		Destroy( spawnGuardian);

		Destroy( tempBoxOpenEffect);
		Destroy( tempBoxOpenSound);
		Destroy( tempTierEffet);

		// Unloads the loaded bundles first, then lets Unity free assets that nothing references
		// any more.
		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();

		gameObject.SetActive( false);
	}
}
