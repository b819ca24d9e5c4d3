// Stand-in for the FX Maker runtime (NcEffectBehaviour, NsEffectManager): effect scripts' base class and the manager calls the game makes;
// effects are not drawn, so speed changes are dropped and activation works on the object tree.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	public virtual void OnSetActiveRecursively(bool bActive)
	{
	}
}

public static class NsEffectManager
{
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
	}

	public static void SetActiveRecursively(GameObject target, bool bActive)
	{
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnSetActiveRecursively(bActive);
		target.SetActive(bActive);
	}
}
