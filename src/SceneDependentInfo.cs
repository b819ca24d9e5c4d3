using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SceneDependentInfo  {

	public string sceneName = null;
	public List<ResoruceType> dependentResources = new List<ResoruceType>();
	public List<string> exceptDependent = new List<string>();
}
