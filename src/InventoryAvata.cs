/*
 * Shows a per-class character preview in the inventory. A static map lets static calls reach the
 * avatar registered for MenuMainCastle.SelectCharacterType. PreviewEquipItemCo loads the body and
 * weapon from asset bundles and reuses existing objects when their names match. It grays them out
 * when the class's item attribute has Register 0, puts the weapon in the right-hand bone, and
 * plays a clip chosen by class. While a run is in progress, the ingPreviewEquipItemCo flag causes
 * new requests to be dropped. Every coroutine runs on GHGlobal.instance, not on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryAvata : MonoBehaviour
{
	/// <summary>
	/// InitInstance registers the instance under whatever value this field holds, so the field must
	/// be set before InitInstance is called.
	/// </summary>
	public Server.ClassType classType = Server.ClassType.LastClassIndex;
	
	/// <summary>
	/// The map is static and shared by all instances. A later InitInstance for the same class
	/// replaces the earlier entry.
	/// </summary>
	public static Dictionary<Server.ClassType, InventoryAvata> inventoryAvataMap = new Dictionary<Server.ClassType, InventoryAvata>();

	public Transform bipAnimation;

	private GameObject go;
	private GameObject weaponObject;

	public AnimationClip animationClipWarrior;
	public AnimationClip animationClipArcher;
	public AnimationClip animationClipWizard;

	/// <summary>
	/// The flag is set at the start of PreviewEquipItemCo and cleared only on its last line, so
	/// requests are ignored until a run reaches the end.
	/// </summary>
	private bool ingPreviewEquipItemCo = false;

	private void Awake()
	{
		go = gameObject;
	}
	
	public void InitInstance()
	{
		inventoryAvataMap[classType] = this;
	}
	
	private void OnDestroy()
	{
		if(inventoryAvataMap != null)
		{
			inventoryAvataMap.Remove(classType);
			if(inventoryAvataMap.Count == 0)
			{
				inventoryAvataMap.Clear();
			}
		}
	}
		
	/// <summary>
	/// Does nothing when no avatar is registered for the selected class.
	/// </summary>
	public static void RefreshUI()
	{
		if(inventoryAvataMap.ContainsKey(MenuMainCastle.SelectCharacterType))
		{
			inventoryAvataMap[MenuMainCastle.SelectCharacterType].Refresh();
		}
	}

	public static void PreviewEquipItemUI(GlobalData.NormalItemAttribute normalItemAttribute)
	{
		if(inventoryAvataMap.ContainsKey(MenuMainCastle.SelectCharacterType))
		{
			inventoryAvataMap[MenuMainCastle.SelectCharacterType].PreviewEquipItem(normalItemAttribute, MenuMainCastle.SelectCharacterType);
		}
	}

	public void PreviewEquipItem(GlobalData.NormalItemAttribute previewItemAttribute, Server.ClassType classType)
	{
		// On every platform a request is dropped while a run is in progress. The Is.PcsPC check
		// only controls whether a warning is logged.
		if(Is.PcsPC)
		{
			if(ingPreviewEquipItemCo == true)
			{
				Debug.LogWarning("ingPreviewEquipItemCo == true");
			}
		}
		if(ingPreviewEquipItemCo == false)
		{
			// GHGlobal.instance owns the coroutine, so the coroutine's lifetime follows that
			// object rather than this one.
			GHGlobal.instance.StartCoroutine(PreviewEquipItemCo(previewItemAttribute, classType, false));
		}
	}
	
	public IEnumerator PreviewEquipItemCo(GlobalData.NormalItemAttribute previewItemAttribute, Server.ClassType classType, bool isTutorial)
	{
		ingPreviewEquipItemCo = true;
		// Looks up the class's own item attribute. The dictionary indexer throws if the ID is
		// missing. Its Register value decides below which body and weapon variant is used and
		// whether gray shading is applied.
		int notPurchaseditemID = MenuStateUI.ClassTypeToItemID(classType);
		GlobalData.NormalItemAttribute selectNormalItemAttribute = GlobalData.instance.itemAttributesMap[notPurchaseditemID];
		// Armor and Skin items replace the body with the item's prefab. Otherwise the body comes
		// from Player.GetBodyObject.
		if(previewItemAttribute != null && (previewItemAttribute.ItemType == Server.ITEM_TYPE.ARMOR || previewItemAttribute.ItemType == Server.ITEM_TYPE.Skin))
		{
			// After loading, the instance is renamed to the prefab name, so on the next call this
			// name check can find it and skip the reload.
			if(bipAnimation == null || bipAnimation.name != previewItemAttribute.PrefabName)
			{
				if(bipAnimation != null)
				{
					Destroy(bipAnimation.gameObject);
				}		
				
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(previewItemAttribute.PrefabName));
				bipAnimation = ((GameObject)BundleManager.InstantiateObject(previewItemAttribute.PrefabName)).transform;
				bipAnimation.name = previewItemAttribute.PrefabName;
			}
		}
		else
		{
			Object currentBodyObject = null;
			// Passes true to GetBodyObject for the tutorial or when Register is 0, and false
			// otherwise.
			if(isTutorial || selectNormalItemAttribute.Register == 0)
			{
				string prefabName = Player.GetBodyObject(classType, true);
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
				currentBodyObject = BundleManager.Load(prefabName);
			}
			else
			{
				string prefabName = Player.GetBodyObject(classType, false);
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
				currentBodyObject = BundleManager.Load(prefabName);
			}
			if(bipAnimation == null || bipAnimation.name != currentBodyObject.name)
			{
				if(bipAnimation != null)
				{
					Destroy(bipAnimation.gameObject);
				}
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(currentBodyObject.name));
				bipAnimation = ((GameObject)TG.Instantiate(currentBodyObject, Vector3.zero, Quaternion.identity)).transform;
				bipAnimation.name = currentBodyObject.name;
			}			
			// Accessing renderer.material gives each renderer its own material instance before the
			// shader is swapped to gray.
			if(selectNormalItemAttribute.Register == 0)
			{
				SkinnedMeshRenderer[] skinnedMeshRenderers = bipAnimation.GetComponentsInChildren<SkinnedMeshRenderer>();
				for(int i = 0; i < skinnedMeshRenderers.Length; i++)
				{	
					skinnedMeshRenderers[i].material.shader = Shader.Find ("TG/Gray");
				}
			}
		}

		// In Menu mode, only the first skinned renderer whose name ends with "ace" gets the large
		// texture load.
		if(StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			SkinnedMeshRenderer[] smrs = bipAnimation.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			for (int i = 0; i < smrs.Length; i++)
			{
				if(smrs[i].name.EndsWith("ace"))
				{
					SkinnedMeshRenderer sm = smrs[i];
					GHGlobal.LoadBigTexture(sm);
					break;
				}
			}
		}

		bipAnimation.parent = transform;
		bipAnimation.localPosition = Vector3.zero;
		bipAnimation.localScale = new Vector3(180f, 180f, 180f);
		
		Transform rHand = bipAnimation.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");

		// For a weapon, the weapon comes from PrefabName. For a skin, it comes from
		// SkinWeaponName.
		if(previewItemAttribute != null && (previewItemAttribute.ItemType == Server.ITEM_TYPE.WEAPON || previewItemAttribute.ItemType == Server.ITEM_TYPE.Skin))
		{	
			string prefabname = "";
			if(previewItemAttribute.ItemType == Server.ITEM_TYPE.WEAPON)
			{
				prefabname = previewItemAttribute.PrefabName;
			}
			else
			{
				prefabname = previewItemAttribute.SkinWeaponName; 
			}			
			if(weaponObject == null || weaponObject.name != prefabname)
			{
				if(weaponObject != null)
				{
					Destroy(weaponObject);
				}
				
				yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabname));
				weaponObject = (GameObject)BundleManager.InstantiateObject(prefabname);
				// For Skin items, the object is named after PrefabName, not after the
				// SkinWeaponName it was loaded from.
				weaponObject.name = previewItemAttribute.PrefabName;
			}
		}
		else
		{
			Object currentWeaponObject = null;
			if(isTutorial || selectNormalItemAttribute.Register == 0)
			{
				string prefabName = Player.GetWeaponObject(classType, true);
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
				currentWeaponObject = BundleManager.Load(prefabName);
			}
			else
			{
				string prefabName = Player.GetWeaponObject(classType, false);
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
				currentWeaponObject = BundleManager.Load(prefabName);
			}
			if(weaponObject == null || weaponObject.name != currentWeaponObject.name)
			{
				if(weaponObject != null)
				{
					Destroy(weaponObject);
				}
				yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(currentWeaponObject.name));
				weaponObject = (GameObject)TG.Instantiate(currentWeaponObject, Vector3.zero, Quaternion.identity);
				weaponObject.name = currentWeaponObject.name;
			}
			if(selectNormalItemAttribute.Register == 0)
			{
				MeshRenderer[] meshRenderers = weaponObject.GetComponentsInChildren<MeshRenderer>();
				for(int i = 0; i < meshRenderers.Length; i++)
				{	
					meshRenderers[i].material.shader = Shader.Find ("TG/Gray");
				}
			}
		}

		// Only the collider on the weapon's root object is disabled.
		if(weaponObject.GetComponent<Collider>() != null)
		{
			weaponObject.GetComponent<Collider>().enabled = false;
		}

		weaponObject.transform.parent = rHand;
		weaponObject.transform.localPosition = Vector3.zero;
		weaponObject.transform.localRotation = Quaternion.identity;
		// The Archer weapon is scaled to 0.6 under the hand. Every other class uses unit scale.
		if(classType == Server.ClassType.PC_Archer)
		{
			weaponObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		}
		else
		{
			weaponObject.transform.localScale = Vector3.one;
		}

		// The weapon is parented under the hand before this call, so NGUITools.SetLayer, which
		// walks the whole hierarchy, gives it this object's layer along with the body.
		NGUITools.SetLayer(bipAnimation.gameObject, gameObject.layer);
		
		Animation animation = bipAnimation.GetComponent<Animation>();
		
		AnimationClip selectAnimationClip = animationClipWarrior;
		// The go field is assigned in Awake. If it is not set, the warrior clip chosen above is
		// used.
		if(go)
		{
			switch(classType)
			{
			case Server.ClassType.PC_Warrior:
				selectAnimationClip = animationClipWarrior;
				break;
			case Server.ClassType.PC_Archer:
				selectAnimationClip = animationClipArcher;
				break;
			case Server.ClassType.PC_Magician:
				selectAnimationClip = animationClipWizard;
				break;
			default:
				selectAnimationClip = animationClipWarrior;
				break;
			}
		}
		
		// The chosen clip is added again on each run under its own name and then played.
		animation.AddClip(selectAnimationClip, selectAnimationClip.name);
		animation.Play(selectAnimationClip.name);

		ingPreviewEquipItemCo = false;
	}

	/// <summary>
	/// Previews the class's current equipment without tutorial mode, using the same drop-if-busy
	/// rule.
	/// </summary>
	public void Refresh()
	{
		PreviewEquipItem(null, classType);
	}

	/// <summary>
	/// Repeats the busy guard from PreviewEquipItem so that isTutorial can be passed through.
	/// </summary>
	public void Refresh(bool isTutorial)
	{
		if(Is.PcsPC)
		{
			if(ingPreviewEquipItemCo == true)
			{
				Debug.LogWarning("ingPreviewEquipItemCo == true");
			}
		}
		if(ingPreviewEquipItemCo == false)
		{
			GHGlobal.instance.StartCoroutine(PreviewEquipItemCo(null, classType, isTutorial));
		}
	}
}
