/*
 * Serializable per-scene record of the resource types the scene depends on and a list of excluded
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SceneDependentInfo  {

	public string sceneName = null;
	public List<ResourceType> dependentResources = new List<ResourceType>();
	public List<string> exceptDependent = new List<string>();
}
