/*
 * Lists actor kinds; None is zero, so unset fields read None.
 */
using UnityEngine;

public enum ActorType
{
	None = 0,
	Player,
	Guardian,
	Mosnter,
};
