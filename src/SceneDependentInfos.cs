using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bundle index shipped as the "SceneDependentInfos" bundle, kept for the whole run. It holds,
/// per scene, the resources that must be loaded with it (sceneDependentInfos, read into
/// sceneDependentResourceMap), and the group bundles (groupBundleInfos: sceneName is the group
/// bundle's name, dependentResources the assets packed in it, read into groupBundleMap, asset
/// name to bundle name, all lower case). A newer copy from a CDN update is merged in with
/// InitVariable.
/// </summary>
public class SceneDependentInfos : MonoBehaviour
{
	public static SceneDependentInfos instance;

	/// <summary>
	/// True once groupBundleMap has been built, so GetBundleName can be trusted.
	/// </summary>
	public static bool InitCompleteGroupBundleMap;

	public List<SceneDependentInfo> sceneDependentInfos = new List<SceneDependentInfo>();
	public List<SceneDependentInfo> groupBundleInfos = new List<SceneDependentInfo>();

	public Dictionary<string, List<ResourceType>> sceneDependentResourceMap;
	public Dictionary<string, string> groupBundleMap;

	void Awake()
	{
		BuildMaps();
		if (instance == null)
		{
			instance = this;
			TG.DontDestroyOnLoad(gameObject);
			InitCompleteGroupBundleMap = true;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void BuildMaps()
	{
		sceneDependentResourceMap = new Dictionary<string, List<ResourceType>>();
		foreach (SceneDependentInfo info in sceneDependentInfos)
		{
			if (info == null || string.IsNullOrEmpty(info.sceneName))
				continue;
			sceneDependentResourceMap[info.sceneName.ToLower()] = info.dependentResources;
		}

		groupBundleMap = new Dictionary<string, string>();
		foreach (SceneDependentInfo group in groupBundleInfos)
		{
			if (group == null || string.IsNullOrEmpty(group.sceneName))
				continue;
			string bundleName = group.sceneName.ToLower();
			foreach (ResourceType resource in group.dependentResources)
			{
				if (resource != null && !string.IsNullOrEmpty(resource.name))
					groupBundleMap[resource.name.ToLower()] = bundleName;
			}
		}
	}

	/// <summary>
	/// The bundle that holds an asset: its group bundle, or the asset's own name when it is in no
	/// group.
	/// </summary>
	public static string GetBundleName(string assetName)
	{
		if (string.IsNullOrEmpty(assetName) || instance == null || instance.groupBundleMap == null)
			return assetName;

		string bundleName;
		if (instance.groupBundleMap.TryGetValue(assetName.ToLower(), out bundleName))
			return bundleName;
		return assetName;
	}

	/// <summary>
	/// Per scene, the names of the bundles it depends on.
	/// </summary>
	public Dictionary<string, string[]> GetDependencies()
	{
		Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
		foreach (KeyValuePair<string, List<ResourceType>> pair in sceneDependentResourceMap)
		{
			List<string> names = new List<string>();
			foreach (ResourceType resource in pair.Value)
			{
				if (resource != null && !string.IsNullOrEmpty(resource.name))
					names.Add(resource.name.ToLower());
			}
			dependencies[pair.Key] = names.ToArray();
		}
		return dependencies;
	}

	/// <summary>
	/// Takes over the data of a newer copy: its entries replace those of the same name and new
	/// ones are added. The maps stay the same objects, since others hold them.
	/// </summary>
	public static void InitVariable(SceneDependentInfos to, SceneDependentInfos from)
	{
		if (to == null || from == null || to == from)
			return;

		if (from.sceneDependentResourceMap == null)
			from.BuildMaps();

		foreach (KeyValuePair<string, List<ResourceType>> pair in from.sceneDependentResourceMap)
			to.sceneDependentResourceMap[pair.Key] = pair.Value;
		foreach (KeyValuePair<string, string> pair in from.groupBundleMap)
			to.groupBundleMap[pair.Key] = pair.Value;

		to.sceneDependentInfos = from.sceneDependentInfos;
		to.groupBundleInfos = from.groupBundleInfos;
	}
}
