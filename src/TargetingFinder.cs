using UnityEngine;

/// <summary>
/// Finds the targets of one skill use: set the base object, FindTargets, OrderTargets, then
/// GetTarget once per hit.
/// </summary>
public interface TargetingFinder
{
	void SetBaseComponentInfo(Component p_objInfo);

	bool FindTargets();

	bool OrderTargets();

	Component GetTarget();
}
