using Server;

/// <summary>
/// Holds the kind of the stage being chosen (normal, hard, elite, premium, event ...) from the
/// stage info window until the helper selection enters it.
/// </summary>
public class StageInfoManager
{
	public static readonly StageInfoManager instance = new StageInfoManager();

	public DungeonType dungeonType;
}
