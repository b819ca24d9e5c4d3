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
	public static bool ToBool(int value)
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
	public static byte[] ToByte(Vector3 value)
	{
		MemoryStream s = new MemoryStream();
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.x));
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.y));
		TG.AddMemoryStream(s, BitConverter.GetBytes(value.z));
		return s.ToArray();
	}

	public static Vector3 ToVector3(byte[] data, ref int bytePosition)
	{
		float x = TG.ByteTofloat(data, ref bytePosition);
		float y = TG.ByteTofloat(data, ref bytePosition);
		float z = TG.ByteTofloat(data, ref bytePosition);
		return new Vector3(x, y, z);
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
}
