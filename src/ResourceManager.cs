using UnityEngine;

/// <summary>
/// Creates objects from loaded resources (bundle objects and prefabs).
/// </summary>
public static class ResourceManager
{
	public static Object Instantiate(Object original)
	{
		return Object.Instantiate(original);
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(original, position, rotation);
	}
}
