using UnityEngine;

/// <summary>
/// Collision body of a monster. Its colliders are switched off while the monster warps to its
/// owner, so it passes through everything on the way, and on again when it lands.
/// </summary>
public class MonsterCharacterController : MonoBehaviour
{
	public void SetEnabledCollider(bool enabled)
	{
		foreach (Collider collider in GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enabled;
		}
	}
}
