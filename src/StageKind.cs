/// <summary>
/// Scene to load next (SceneLoader.LoadScene).
/// </summary>
public enum StageKind
{
	Title,
	Intro,
	MenuMain,
	SelectStage,
	ReloadScene,
	DefenceField,
	GuardianSetup,
	BossRaid,
	Crusader,
	GuildWar,
	InfiniteWar,
	FindMatchUser,
	GiveUpStageAndMoveMain,
	GiveUpStageAndMoveMapSelect,
}
