using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carried by a bundled prefab: the resources (atlases, textures, ...) it needs, which are
/// loaded and bound when the prefab is loaded.
/// </summary>
public class GatherResourceInfo : MonoBehaviour
{
	public List<ResourceType> dependentResources = new List<ResourceType>();
}
