using UnityEngine;

/// <summary>
/// Root of the in-stage UI ("StageUIRoot", kept across stages). Its children are the UI
/// cameras and panels; modes with their own full-screen UI hide them.
/// </summary>
public class StageUIRoot : MonoBehaviour
{
	public static StageUIRoot instance;

	void Awake()
	{
		instance = this;

		// The stage's windows register here (the back key and the pause menu read them), hidden but the pause menu.
		Transform panel = transform.Find("Camera/Panel/MiddleAnchor");
		panel.Find("GHMenu").GetComponent<GHMenu>().InitInstance();
		TG.ActiveFalse(panel, "GiveUpStage").GetComponent<GiveUpStage>().InitInstance();
		TG.ActiveFalse(panel, "ReviveUI").GetComponent<ReviveUI>().InitInstance();
		TG.ActiveFalse(panel, "StageOption").GetComponent<StageOption>().InitInstance();
		TG.ActiveFalse(panel, "GetRewardWindow").GetComponent<GetRewardWindow>().InitInstance(UISceneType.StageUI);
		TG.ActiveFalse(panel, "AddFriendWindow").GetComponent<AddFriendWindow>().InitInstance(UISceneType.StageUI);
		TG.ActiveFalse(panel, "ReviveGuardianUI").GetComponent<ReviveGuardianUI>().InitInstance();
		TG.ActiveFalse(panel, "WindowDungeonResult").GetComponent<WindowDungeonResult>().InitInstance();
		// The modes' result and pause windows.
		TG.ActiveFalse(panel, "MatchResultUI").GetComponent<MatchResultUI>().InitInstance();
		TG.ActiveFalse(panel, "CrusaderMatchResultUI").GetComponent<CrusaderMatchResultUI>().InitInstance();
		TG.ActiveFalse(panel, "GuildWarMatchResultUI").GetComponent<GuildWarMatchResultUI>().InitInstance();
		TG.ActiveFalse(panel, "InfiniteMatchResult").GetComponent<InfiniteMatchResult>().InitInstance();
		TG.ActiveFalse(panel, "InfiniteMatchPause").GetComponent<InfiniteMatchPause>().InitInstance();
		TG.ActiveFalse(panel, "RaidPauseUI").GetComponent<RaidPauseUI>().InitInstance();
		TG.ActiveFalse(panel, "BossRaidResult").GetComponent<BossRaidResult>().InitInstance();
		// The battle modes' timer, the boss's appearance, the raid boss's state and the infinite war's score.
		transform.Find("Camera/NoneStaticPanel/TopAnchor/FightTime").GetComponent<FightTime>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/TopAnchor/BossAppearEffect").GetComponent<BossAppearEffect>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/TopAnchor/RaidBossStateUI").GetComponent<RaidBossStateUI>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/TopAnchor/InfiniteWarPointLabel").GetComponent<InfiniteWarPointLabel>().InitInstance();
		// The match's intro (both sides' guardians), its READY/FIGHT title and the guild war's card show.
		transform.Find("Camera/NoneStaticPanel/TopAnchor/MatchInfoUI").GetComponent<MatchInfoUI>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/TopAnchor/SceneTitleAnimation").GetComponent<SceneTitleAnimation>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/TopAnchor/GuildWarShowCard").GetComponent<GuildWarShowCard>().InitInstance();
		StopRestartStage.instance = TG.ActiveFalse(panel, "StopRestartStage").GetComponent<StopRestartStage>();
		StageResultUI.instance = TG.ActiveFalse(panel, "StageResultUI").GetComponent<StageResultUI>();
		TG.ActiveFalse(panel, "ConfirmUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.StageUI);
		TG.ActiveFalse(panel, "OnlyConfirmUI").GetComponent<ConfirmUI>().InitInstance(UISceneType.StageUI);
		// The battle HUD (move pad, potion and skill buttons, hero slot, play time, alert text) that the hero's and the modes' parts look up.
		transform.Find("Camera/NoneStaticPanel/HUD").GetComponent<HUDController>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/HUD/StagePlayTime").GetComponent<StagePlayTime>().InitInstance();
		transform.Find("Camera/NoneStaticPanel/HUD/TextAlert").GetComponent<TextAlert>().InitInstance();
		TG.ActiveFalse(panel, "WindowDungeonPause").GetComponent<WindowDungeonPause>().InitInstance();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void SetActiveChild(bool active)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Turns the sub camera (the pop-up camera) off.
	/// </summary>
	public void ActiveFalseSubCameraPath()
	{
		Transform subCamera = transform.Find("SubCamera");
		if (subCamera != null)
		{
			subCamera.gameObject.SetActive(false);
		}
	}
}
