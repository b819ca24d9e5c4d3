using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Conversion helpers: flags stored as ints (PlayerPrefs, messages), vectors and id lists in the
/// message byte layout, and bytes kept in PlayerPrefs as strings.
/// </summary>
public static class MyExtensions
{
	/// <summary>Non-zero is true.</summary>
	public static bool ToBool(this int value)
	{
		return value != 0;
	}

	/// <summary>true is 1, false is 0.</summary>
	public static int ToInt(bool value)
	{
		return value ? 1 : 0;
	}

	public static bool IntToBool(this int value)
	{
		return ToBool(value);
	}

	public static int BoolToInt(this bool value)
	{
		return ToInt(value);
	}

	/// <summary>x, y, z as three floats, the layout ToVector3 reads.</summary>
	public static byte[] ToByte(this Vector3 value)
	{
		MemoryStream s = new MemoryStream();
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.x));
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.y));
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.z));
		return s.ToArray();
	}

	public static Vector3 ToVector3(this byte[] data, ref int bytePosition)
	{
		float x = TG.ByteTofloat(data, ref bytePosition);
		float y = TG.ByteTofloat(data, ref bytePosition);
		float z = TG.ByteTofloat(data, ref bytePosition);
		return new Vector3(x, y, z);
	}

	/// <summary>Reads x, y, z at the position into the vector (the NET messages' layout).</summary>
	public static void Set(this ref Vector3 value, byte[] data, ref int bytePosition)
	{
		value = ToVector3(data, ref bytePosition);
	}

	/// <summary>Reads x, y as two floats at the position into the vector.</summary>
	public static void Set(this ref Vector2 value, byte[] data, ref int bytePosition)
	{
		value.x = TG.ByteTofloat(data, ref bytePosition);
		value.y = TG.ByteTofloat(data, ref bytePosition);
	}

	/// <summary>Appends x, y, z as three floats, the layout Set reads.</summary>
	public static void AddMemoryStream(this Vector3 value, MemoryStream s)
	{
		TG.AddMemoryStream(s, value.ToByte());
	}

	/// <summary>Appends x, y as two floats, the layout Set reads.</summary>
	public static void AddMemoryStream(this Vector2 value, MemoryStream s)
	{
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.x));
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.y));
	}

	/// <summary>An Int32 count, then each id as an Int64, as lists travel in messages.</summary>
	public static byte[] ToByte(List<long> values)
	{
		MemoryStream s = new MemoryStream();
		TG.AddMemoryStream(s, BitConverter.GetBytes(values.Count));
		for (int i = 0; i < values.Count; ++i)
		{
			TG.AddMemoryStream(s, BitConverter.GetBytes(values[i]));
		}
		return s.ToArray();
	}

	/// <summary>Bytes as a string that PlayerPrefs can keep; ToByte(string) reverses it.</summary>
	public static string ToByteString(byte[] bytes)
	{
		return Convert.ToBase64String(bytes);
	}

	public static byte[] ToByte(string byteString)
	{
		return Convert.FromBase64String(byteString);
	}

	/// <summary>Appends every element, in order.</summary>
	public static void AddArray<T>(this List<T> list, IEnumerable<T> values)
	{
		list.AddRange(values);
	}

	/// <summary>The named child, set inactive (TG.ActiveFalse).</summary>
	public static GameObject ActiveFalse(this Transform parent, string objName)
	{
		return TG.ActiveFalse(parent, objName);
	}

	/// <summary>Activates the object and its ancestors (TG.SetForceActiveTrue).</summary>
	public static void SetForceActiveTrue(this Transform tr)
	{
		TG.SetForceActiveTrue(tr);
	}

	/// <summary>Every T on the object and its children, inactive ones included.</summary>
	public static T[] GetAllChilds<T>(this Transform tr)
	{
		return tr.GetComponentsInChildren<T>(true);
	}
}
