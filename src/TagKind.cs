/*
 * String constants for Unity tag names, each value equal to its field name, so tag checks can use
 * fields instead of literals.
 */
using UnityEngine;

static class TagKind
{
	public static readonly string Untagged = "Untagged";

	public static readonly string Prop = "Prop";
	public static readonly string AttackedableProp = "AttackedableProp";

	public static readonly string Goblin = "Goblin";
	public static readonly string Hunter = "Hunter";

	public static readonly string MyGuardian = "MyGuardian";

	public static readonly string StartPoint = "StartPoint";
}
