/*
 * Shows a popup listing up to four awakening stages for one guardian. UIOpen opens the window,
 * caches the slot widgets on the first call, and hides all four slots. It then reads the
 * guardian's awakening attribute and, for each stage set to something other than None, shows that
 * stage's slot and fills in its icon, name and description through SetAwakeInfo. Each stage is
 * checked on its own, so stages that are not set stay in their "no awakening skill" state.
 */
using UnityEngine;




/// <summary>
/// Gives the singleton UI base its parent path and the name of the prefab to load.
/// </summary>
public class AwakeInfoUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }
    public override string PrefabName {
        get { return "AwakeInfoUI"; }
    }
}

public class AwakeInfoUI : BasicMainUI<AwakeInfoUI, AwakeInfoUIAttribute>
{
	//##################################################
	// Field
	//##################################################
	
	// 각성은 최대 4단계.
	const int MaxAwakeRating					= 4; 
	
	
	// Preb이 셋팅되었는가?
	bool isSettingPrefabs						= false;


	

	// 각성 정보창
	UITexture[] _Awake_Image					= new UITexture[MaxAwakeRating];
	UITexture[] _Awake_RatingImage				= new UITexture[MaxAwakeRating];
	UILabel[] _Awake_Name						= new UILabel[MaxAwakeRating];
	UILabel[] _Awake_Contents					= new UILabel[MaxAwakeRating];
	UILabel[] _Awake_NoAwakeSkill				= new UILabel[MaxAwakeRating];


	//##################################################
	// Private Method
	//##################################################

	// 프리팹 세팅은 여기에 넣어 주세요.
	private void SettingPrefabs() {
		// The FindChild lookups run only on the first open. Later opens reuse the cached widget
		// references.
		if (!isSettingPrefabs) {
			//-------------------------------------
			// 각성 정보창
			//-------------------------------------
			for(int i=0; i<MaxAwakeRating; ++i) {
				// For i = 2 this gives "InfoBoxs/Awake_2", and the five widgets are looked up
				// under that node.
				string path = string.Format("InfoBoxs/Awake_{0}", i);

				_Awake_Image[i]			= this.transform.FindChild(path + "/Image")			.GetComponent<UITexture>();
				_Awake_RatingImage[i]	= this.transform.FindChild(path + "/RatingImage")	.GetComponent<UITexture>();
				_Awake_Name[i]			= this.transform.FindChild(path + "/lblName")		.GetComponent<UILabel>();
				_Awake_Contents[i]		= this.transform.FindChild(path + "/lblContents")	.GetComponent<UILabel>();
				_Awake_NoAwakeSkill[i]	= this.transform.FindChild(path + "/lblNoAwakeSkill").GetComponent<UILabel>();
			}
			
			

			// Prefab셋팅은 한번만 합니다.
			isSettingPrefabs = true;
		}
	}



	//##################################################
	// Public Method
	//##################################################

	public void UIOpen(int guardianCID)
	{
		UIOpen(OPTION.UICloser);

		// The widget arrays hold nulls until this call, so it has to run before AwakeRankSetActive
		// or SetAwakeInfo touch any slot.
		SettingPrefabs();


		//-------------------------------------
		// 각성 정보창  → 초기화
		//-------------------------------------
		for(uint i=0; i<MaxAwakeRating; ++i) {
			// Resets every slot to the hidden state first, so slots shown for an earlier guardian
			// do not carry over to one with fewer stages.
			AwakeRankSetActive(i, false);

		}



		GlobalData.AwakeningAttribute awake = GlobalData.instance.GetAwakeningAttribute(guardianCID);


		// 각성 정보가 없을 때.
		if(awake == null) {
			// With no attribute, all four slots stay in the "no skill" state set above.
			return;
		}
		//-------------------------------------
		// 각성 정보창
		//-------------------------------------

		// 각성단계 1
		if(awake.Awake1 != GlobalData.AwakeningName.None) {
			// Stage n maps to slot n-1. If stage 2 is None but stage 3 is set, slot 1 keeps its
			// "no skill" label while slot 2 is filled.
			AwakeRankSetActive(0, true);

			SetAwakeInfo(0, awake.Awake1, awake.Awake1Index);

		}

		// 각성단계 2
		if(awake.Awake2 != GlobalData.AwakeningName.None) {
			AwakeRankSetActive(1, true);

			SetAwakeInfo(1, awake.Awake2, awake.Awake2Index);

		}

		// 각성단계 3
		if(awake.Awake3 != GlobalData.AwakeningName.None) {
			AwakeRankSetActive(2, true);

			SetAwakeInfo(2, awake.Awake3, awake.Awake3Index);

		}


		// 각성단계 4
		if(awake.Awake4 != GlobalData.AwakeningName.None) {
			AwakeRankSetActive(3, true);

			SetAwakeInfo(3, awake.Awake4, awake.Awake4Index);

		}
	}

	/// <summary>
	/// Looks up the list of values for the awakening type and picks the entry at awakeIndex. If the
	/// type or index is not found, it returns without touching the slot's texts.
	/// </summary>
	void SetAwakeInfo(uint rankIndex, GlobalData.AwakeningName awakeType, int awakeIndex) {
        var awakeningValueAttributeMap = GlobalData.instance.awakeningValueAttributeMap;

		if (!awakeningValueAttributeMap.ContainsKey(awakeType)) {
			return;
		}

		var list = awakeningValueAttributeMap[awakeType];

		// For example, a list of 3 entries with awakeIndex 3 hits this return.
		if (list.Count <= awakeIndex) {
			return;
		}

		GlobalData.AwakeningValue awake = list[awakeIndex];	
		
		// The texture loads in a coroutine running on BundleManager, so the icon may appear after
		// this method has returned.
		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad(_Awake_Image[rankIndex], awake.AwakeIcon, StagePropertie.AlphaTest) );


		_Awake_Name[rankIndex].text 	= GetLoc.Get( awake.AwakeName );
		
		// Values of type "%" are scaled by 100 for display, so 0.25 is shown as 25. Other value
		// types are shown as stored.
		int valueCoefficient = (awake.ValueType.Equals("%"))? 100 : 1;
		// The localized explanation is used as a format string, and the three values fill its {0},
		// {1} and {2} placeholders.
		_Awake_Contents[rankIndex].text = string.Format(GetLoc.Get( awake.AwakeExplanation ), 
		                                                awake.Value1 * valueCoefficient, 
		                                                awake.Value2 * valueCoefficient, 
		                                                awake.Value3 * valueCoefficient);
	}
	// 각성단계별 보임 여부
	void AwakeRankSetActive(uint rankIndex, bool active)
	{
		// Out-of-range slot indexes are ignored.
		if(rankIndex >= MaxAwakeRating)			return;

		bool isActiveOnly = true;

		// The four stage widgets follow active, and the NoAwakeSkill label takes the opposite
		// state, so each slot shows either its stage or the "no skill" text.
		_Awake_Name[rankIndex]			.gameObject.SetActive( active == isActiveOnly );
		_Awake_Image[rankIndex]			.gameObject.SetActive( active == isActiveOnly );
		_Awake_Contents[rankIndex]		.gameObject.SetActive( active == isActiveOnly );
		_Awake_RatingImage[rankIndex]	.gameObject.SetActive( active == isActiveOnly );
		
		_Awake_NoAwakeSkill[rankIndex]	.gameObject.SetActive( !active );

	}


	/// <summary>
	/// Always allows closing and has nothing to clean up.
	/// </summary>
	protected override bool Clear()
	{

		
		return true;
	}

}
