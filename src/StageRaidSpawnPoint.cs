using UnityEngine;

[ExecuteInEditMode]
public class StageRaidSpawnPoint : SpawnPoint
{
	public int positionNumber = 0;	// Position Number
	/// <summary>
	/// Level handed to each monster passed to SetMonsterPropertie; it stays 0 until
	/// StageRaidMonsterPropertie sets it.
	/// </summary>
	private int scalingLevel = 0;
	public Color gizmoColor = Color.yellow;

	#region 봰 
	protected override SpawnPoint.SpawnerType SpawnerKind
	{
		get {return SpawnPoint.SpawnerType.StageRaid;}
	}
	protected override Color GizmoColor
	{
		get {return gizmoColor;}
	}

	#endregion

	#region 贒

	/// <summary>
	/// True only in the StageRaid and StageRaidBoss game modes, as read from StagePropertie.
	/// </summary>
	public override bool IsRegenable()
	{
		return ((StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
			|| (StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss));
	}

	internal void StageRaidMonsterPropertie(int _scalingLevel)
	{
		scalingLevel = _scalingLevel;
	}

	protected override void SetMonsterPropertie(MonsterFSM monster)
	{
		// Uses whatever scalingLevel was last stored, so StageRaidMonsterPropertie must run first
		// for a non-zero level.
		monster.SetCurrentLevel(scalingLevel);
	}

	#endregion
}
