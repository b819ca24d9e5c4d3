/*
 * Builds one section of the guardian collection book. Init sets the section title and text, finds
 * the template children and hides them. MakeBox then clones the icon template once per listed
 * guardian into a grid of nine per row, adding a star background, a grade group, an awaken frame
 * and, depending on monster kind, an info badge. ChangeGuardianSprite gives each icon a
 * delayed-load texture, greys out guardians that are not collected, counts the rest, and starts a
 * coroutine for the new marker. Init returns the section height for the caller's layout, and
 * OnDestroy passes every added texture to GHGlobal.Release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region GuardianBookBox
public class GuardianBookBox : MonoBehaviour
{
	#region Variables
	//Attach
	public UILabel collectCount;
	public UISprite SubTitle;
	public UILabel SubTitleName;
	public UILabel SubTitleText;
	public Transform uIDragCollider;

	//Scene Reference
	public GameObject guardianIcon;

	//GuardianIconGradeAndTotalGrade
	public UISprite guardianIconStar;
	public Transform guardianIconStarBg;

	Transform guardianRevInfo;
	Transform guardianEncInfo;
	Transform guardianMaxInfo;

	GameObject enchantGroup;
	UISprite enchantIcon;

	GameObject starGradeGroup;
	GameObject awakeRect;

	/// <summary>
	/// A scratch field, overwritten for each guardian in MakeBox and again in ChangeGuardianSprite.
	/// </summary>
	GlobalData.GuardianAttribute guardianCollectRateAttribute;

	UITexture uITexture;
	List<UITexture> uITextures = new List<UITexture>();
	#endregion
	
	#region Methods			
	/// <summary>
	/// Hides SelectSlot and, when both it and a parent exist, moves it under this box's parent.
	/// </summary>
	void OnDestroy()
	{
		SelectSlot.Show(false);
		
		if(SelectSlot.instance.transform && transform.parent)
		{
			SelectSlot.instance.transform.parent = transform.parent.transform;
		}

		foreach(UITexture tex in uITextures)
		{
			GHGlobal.Release(tex);
		}
	}
	
	/// <summary>
	/// guardianList maps an ordering key to a guardian ID. _Name holds the localisation keys for
	/// the subtitle and its text. The return value is the height computed by MakeBox.
	/// </summary>
	internal float Init(SortedDictionary<int, int> guardianList, KeyValuePair<string, string> _Name)
	{
		StagePropertie.RegisteUnload(this);

		var globaldata = GlobalData.instance;
		
		// Grid origin: every cloned icon is placed relative to the template's own position.
		Vector3 bossStartPosition = guardianIcon.transform.localPosition;
		
		int iDisplayedCollectedCount = 0;
		
		float boxStartHeight = 0;
		
		SubTitleName.text = GetLoc.Get(_Name.Key);
		SubTitleText.text = GetLoc.Get(_Name.Value);

		guardianRevInfo = transform.FindChild("Guardian_Rev_Info").GetComponent<Transform>();
		guardianEncInfo = transform.FindChild("Guardian_Enc_Info").GetComponent<Transform>();
		guardianMaxInfo = transform.FindChild("Guardian_Max_Info").GetComponent<Transform>();

		// These info panels are templates that get cloned per guardian, so the originals stay
		// hidden.
		guardianRevInfo.gameObject.SetActive(false);
		guardianEncInfo.gameObject.SetActive(false);
		guardianMaxInfo.gameObject.SetActive(false);

		// 별 등급 정보 누적을 표시할 그룹
		starGradeGroup = transform.FindChild("StarGradeGroup").gameObject;

		// Rect 정보 표시할 그룹
		awakeRect = transform.FindChild("AwakeRect").gameObject;

		//오로지 참조용도로써 존재한다.
		guardianIcon.gameObject.SetActive(false);
		//GuardianIconGradeAndTotalGrade
		guardianIconStar.gameObject.SetActive(false);
		guardianIconStarBg.gameObject.SetActive(false);

		enchantGroup = transform.FindChild("EnchantGroup").gameObject;
		enchantIcon = transform.FindChild("EnchantGroup/EnchantIcon").GetComponent<UISprite>();
		enchantGroup.SetActive(false);
		
		boxStartHeight = MakeBox(guardianList, ref iDisplayedCollectedCount, bossStartPosition, globaldata);
		
		// The total counts every entry, including any that MakeBox skips: 12 entries with 7
		// collected shows "7 / 12".
		collectCount.text = string.Format("{0} / {1}", iDisplayedCollectedCount, guardianList.Count);

		MenuBtnUI.instance.RefreshNewMonsterAlarm();

		return boxStartHeight;
	}

	private float MakeBox(SortedDictionary<int,int> guardianMonsters, ref int collectedCount, Vector3 bossStartPosition, GlobalData globalData)
	{
		Data.GuardianParameter guardianParameter = null;
		bool IsOpendCategory = false;
		
		int BoxIndex = 0;
		int BoxLineIndex = 0;
		int BoxListIndex = 0;

		foreach(var item in guardianMonsters)
		{
			guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(item.Value);

			int baseID = guardianCollectRateAttribute.GuardianBaseID;

			// A guardian whose base ID has no monster attribute is skipped without advancing
			// BoxListIndex, so the grid leaves no gap for it.
			if(globalData.monsterAttributeMap.ContainsKey(baseID) == false)
			{
				Debug.LogWarning(string.Format("{0}이 가디언 도감 리스트에 포함되어 있습니다. 리스트에서 빼주세요", baseID));
				continue;
			}

			// Nine columns spaced 90 apart, with rows spaced 95 apart. The box at index 10 lands
			// in column 1, row 1, at offset (90, -95).
			BoxIndex = BoxListIndex % 9;
			BoxLineIndex = BoxListIndex / 9;
			
			GameObject box = TG.Instantiate(guardianIcon) as GameObject;
			box.transform.parent = transform;
			box.transform.localPosition = bossStartPosition + new Vector3(90 * BoxIndex, -95 * BoxLineIndex, -1.0f);
			box.gameObject.SetActive(true);

			Transform boxStarBg = TG.Instantiate(guardianIconStarBg) as Transform;
			boxStarBg.transform.parent = transform;
			// The star background sits 32 below its icon, and the grade group shares its position.
			// The awaken frame sits 29 right and 29 up from the icon.
			boxStarBg.transform.localPosition = bossStartPosition + new Vector3(90 * BoxIndex, -95 * BoxLineIndex - 32, -1.0f);
			boxStarBg.gameObject.SetActive(true);

			if(starGradeGroup == null) {

				starGradeGroup = transform.FindChild("StarGradeGroup").gameObject;
			}

			if(awakeRect == null) {

				awakeRect = transform.FindChild("AwakeRect").gameObject;
			}

			GameObject gradeGroup = TG.Instantiate(starGradeGroup) as GameObject;
			gradeGroup.transform.parent = transform;
			gradeGroup.transform.localPosition = boxStarBg.transform.localPosition;

			GameObject rectGroup = TG.Instantiate(awakeRect) as GameObject;
			rectGroup.transform.parent = transform;
			rectGroup.transform.localPosition = new Vector3(box.transform.localPosition.x + 29, box.transform.localPosition.y + 29, box.transform.localPosition.z);
			UISprite rectSprite = rectGroup.GetComponent<UISprite>();
			GHGlobal.instance.SetGuardianBoxGuardianBookBox(rectSprite, guardianCollectRateAttribute, gradeGroup, guardianCollectRateAttribute.MaxAwakeCount);

			var monsterAttribute = GlobalData.instance.monsterAttributeMap[baseID];
			// Enchant guardians get the enchant badge and Evolution guardians get no badge. Any
			// other kind gets the max badge only when its base ID is in hadMaxLevMonsters.
			if(monsterAttribute.MonsterKind == MonsterType.Enchant || monsterAttribute.MonsterKind == MonsterType.Evolution)
			{
				Transform infoPanel;
				if(monsterAttribute.MonsterKind == MonsterType.Enchant)
				{
					infoPanel = TG.Instantiate(guardianEncInfo) as Transform;
				}
				else
				{
					infoPanel = null;
				}

				if(infoPanel != null)
				{
					infoPanel.transform.parent = transform;
					infoPanel.transform.localPosition = box.transform.localPosition + new Vector3(-20, 28, 0);
					infoPanel.gameObject.SetActive(true);
				}
			}
			else
			{
				//강화가 불가한 가디언일 경우 MAX LEV Guardian으로 표시한다.
				bool hadMaxLev = GHGlobal.instance.userInfo.hadMaxLevMonsters.Contains(baseID);

				if(hadMaxLev == true)
				{
					Transform infoPanel = TG.Instantiate(guardianMaxInfo) as Transform;

					if(infoPanel != null)
					{
						infoPanel.transform.parent = transform;
						infoPanel.transform.localPosition = box.transform.localPosition + new Vector3(-20, 28, 0);
						infoPanel.gameObject.SetActive(true);
					}
				}
			}

			ChangeGuardianSprite(ref collectedCount, item.Value, box, monsterAttribute.MonsterKind);

			// Parenting keeps the world scale, which can change the clone's local scale, so the
			// template's local scale is copied back afterwards.
			box.transform.localScale = guardianIcon.transform.localScale;

			// 강화 가디언일 경우 몬스터의 강화 풍선을 띄울 수 있도록 세팅한다.
			if(IsOpendCategory == false)
			{
				// Only the first guardian with an entry in GuardianParameterList sets the enchant
				// icon; IsOpendCategory then ignores any later matches.
				guardianParameter = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == item.Value);

				if(guardianParameter != null)
				{
					ShowEnchantCategory(guardianParameter);
					IsOpendCategory = true;
				}
			}

			// Advanced only for placed boxes, so BoxLineIndex ends as the row of the last placed
			// box.
			BoxListIndex++;
		}

		// Height grows by 95 for each row after the first. With 10 placed boxes the last one is in
		// row 1, so the collider is 295 tall and 255 is returned; with no boxes the values are 200
		// and 160.
		uIDragCollider.transform.localScale = new Vector3(SubTitle.transform.localScale.x, 95 * BoxLineIndex + 200, 1);

		return 95 * BoxLineIndex + 160;
	}

	private void ShowEnchantCategory(Data.GuardianParameter guardianParameter)
	{
		enchantGroup.SetActive(true);
		
		// Unknown types only log a warning. The group is already shown at that point, and the icon
		// keeps its current sprite.
		switch(guardianParameter.m_Type)
		{
		case (int)GUARDIAN_PARAMETER_TYPE.DAMAGE:
			enchantIcon.spriteName = "AtkMark";
			break;
		case (int)GUARDIAN_PARAMETER_TYPE.HP:
			enchantIcon.spriteName = "HPMark";
			break;
		case (int)GUARDIAN_PARAMETER_TYPE.COOL_TIME:
			enchantIcon.spriteName = "CDMark";
			break;
		default:
			Debug.LogWarning("Warning Check GUARDIAN_PARAMETER_TYPE!");
			break;
		}
	}
	
	private void ChangeGuardianSprite(ref int collectedCount, int guardianID, GameObject go, MonsterType GuardianType)
	{
		// Each call replaces the stored texture field; every icon's texture is also kept in a list
		// that OnDestroy releases.
		uITexture = go.AddComponent<UITexture>();
		uITextures.Add(uITexture);

		go.SetActive(true);

		GuardianBookBoxIcon guardianBookBoxIcon = go.GetComponent<GuardianBookBoxIcon>();
		guardianBookBoxIcon.guardianID = guardianID;
		guardianBookBoxIcon.isReady = 0;
		//Texture Load

		guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianID);
		var attachMonsterID = guardianCollectRateAttribute.GuardianBaseID;
		bool hadMonster = GHGlobal.instance.userInfo.hadMonsters.Contains(attachMonsterID);

		// Load Type
		VisibleLoadTexture visibleLoadTexture = uITexture.GetComponent<VisibleLoadTexture>();
		string itemName = guardianBookBoxIcon.isReady != 0 ? "Icon_GuardianQuestionMark" : GlobalData.instance.monsterAttributeMap[attachMonsterID].IconIndex;
		// Ownership decides the load shader: grey for guardians never owned, normal alpha test
		// otherwise.
		Shader shaderType = !hadMonster ? StagePropertie.GrayWithAlpha : StagePropertie.AlphaTest;
		visibleLoadTexture.delayedLoadTexture = new DelayedLoadTexture(uITexture, itemName, shaderType);
		
		//반갈망한 가디언(진화체)이거나 한번이라도 가지고 있던 가디언은 도감에서 활성화 시킨다.
		if(GuardianType == MonsterType.Evolution || GHGlobal.instance.userInfo.hadMonsters.Contains(attachMonsterID))
		{
			StartCoroutine(InstantiateIconNewCo(go, guardianBookBoxIcon, attachMonsterID));
			uITexture.shader = StagePropertie.AlphaTest;
			// Evolution guardians and owned guardians are counted here, through the ref counter
			// shared with Init.
			collectedCount++;
		}
		else
		{
			//데이터 로딩이 어느정도 완료된 상태에서 그레이웨이 상태로 전환.
			uITexture.shader = StagePropertie.GrayWithAlpha;
		}
	}
	
	/// <summary>
	/// The newMonsterAlarm check runs before the first yield, so it happens while MakeBox is still
	/// running and before Init calls RefreshNewMonsterAlarm. For a listed monster, the coroutine
	/// waits for the iconNew bundle. It then places the marker 17 right and 31 up from the icon, on
	/// this object's layer, and stores it on the icon component.
	/// </summary>
	IEnumerator InstantiateIconNewCo(GameObject go, GuardianBookBoxIcon guardianBookBoxIcon, int monsterID)
	{
		if(GHGlobal.instance.newMonsterAlarm.Contains(monsterID))
		{
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
			GameObject newIcon = BundleManager.InstantiateObject("iconNew") as GameObject;
			newIcon.transform.parent =  transform;
			NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
			newIcon.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			newIcon.transform.localPosition =  go.transform.localPosition + new Vector3(17.0f,31.0f,0.0f);
			UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
			sprite.depth = 1;
			sprite.MakePixelPerfect();
			guardianBookBoxIcon.newIcon = newIcon;	
		}
	}
	#endregion
}
#endregion
