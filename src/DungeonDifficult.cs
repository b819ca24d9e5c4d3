/*
 * Orders dungeon difficulty from Normal, zero, up to Hell, three.
 */
using UnityEngine;


public enum DungeonDifficult
{
	Normal = 0,
	Hard,
	Elite,
	Hell,
};
