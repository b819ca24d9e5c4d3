using UnityEngine;

/// <summary>
/// The UI palette. chatSystem is an NGUI colour code ("rrggbb") for "[{0}]text[-]" tags; the
/// others are colours for widgets, tweens and materials.
/// </summary>
public static class UIColor
{
	public const string chatSystem = "e5a200";

	public static readonly Color white = new Color(1f, 1f, 1f, 1f);
	/// <summary>White at 20% opacity: a dimmed (disabled or blinking) widget.</summary>
	public static readonly Color tr20 = new Color(1f, 1f, 1f, 0.2f);
	public static readonly Color gray150 = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1f);
	public static readonly Color Yellow = new Color(226f / 255f, 183f / 255f, 64f / 255f, 1f);
	/// <summary>Yellow at 20% opacity, the dimmed twin of Yellow.</summary>
	public static readonly Color YellowTr = new Color(226f / 255f, 183f / 255f, 64f / 255f, 0.2f);
	public static readonly Color ActiveTabText = new Color(228f / 255f, 216f / 255f, 192f / 255f, 1f);
	public static readonly Color DeactiveTabText = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1f);
	public static readonly Color activeBtnText = new Color(1f, 1f, 1f, 1f);
	public static readonly Color inactiveBtnText = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1f);
	/// <summary>A value that is short of what is needed (stamina, price).</summary>
	public static readonly Color limit = new Color(1f, 0f, 0f, 1f);
	public static readonly Color statUp = new Color(72f / 255f, 1f, 0f, 1f);
	public static readonly Color statDown = new Color(1f, 0f, 0f, 1f);
	public static readonly Color DeactiveFriendBox = new Color(0.5f, 0.5f, 0.5f, 1f);
}
