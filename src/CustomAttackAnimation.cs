using System;

/// <summary>
/// One animation step of a monster's custom attack; delayTime is the wait in seconds before the
/// attack hits.
/// </summary>
[Serializable]
public class CustomAttackAnimation
{
	public float delayTime;
}
