// Stand-in for the Unify wiki script PlayerPrefsX (PlayerPrefsX): string and int arrays kept in PlayerPrefs, each array as one JSON string.
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetStringArray(string key, string[] stringArray)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(stringArray));
		return true;
	}

	/// <summary>A key that is not stored gives defaultSize copies of defaultValue.</summary>
	public static string[] GetStringArray(string key, string defaultValue, int defaultSize = 0)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			string[] array = new string[defaultSize];
			for (int i = 0; i < defaultSize; i++)
				array[i] = defaultValue;
			return array;
		}
		return JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key)) ?? new string[0];
	}

	public static bool SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, JsonSerializer.Serialize(intArray));
		return true;
	}

	/// <summary>A key that is not stored gives an empty array.</summary>
	public static int[] GetIntArray(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return new int[0];
		return JsonSerializer.Deserialize<int[]>(PlayerPrefs.GetString(key)) ?? new int[0];
	}
}
