/*
 * Carries a float triple between Unity's Vector3 and byte messages: AddMemoryStream writes x, y, z
 * in that order, ByteToClass reads them back in the same order, and ToByte wraps AddMemoryStream
 * around a fresh stream.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A position or direction as it travels in network messages: x, y, z as three floats.
/// Also the type of the placement data of GHSingletonAttribute.
/// </summary>
public class MessageVector3 : IByteConvertable
{
	public float x;
	public float y;
	public float z;

	public MessageVector3()
	{
	}

	public MessageVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public MessageVector3(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public Vector3 Value
	{
		get { return new Vector3(x, y, z); }
	}

	public static implicit operator MessageVector3(Vector3 v)
	{
		return new MessageVector3(v.x, v.y, v.z);
	}

	/// <summary>
	/// Dereferences v, so converting a null MessageVector3 throws.
	/// </summary>
	public static implicit operator Vector3(MessageVector3 v)
	{
		return v.Value;
	}

	/// <summary>
	/// Returns the advanced bytePosition too, so reads of later fields can continue from it.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		x = TG.ByteTofloat(data, ref bytePosition);
		y = TG.ByteTofloat(data, ref bytePosition);
		z = TG.ByteTofloat(data, ref bytePosition);
		return bytePosition;
	}

	public byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}

	public MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		// BitConverter gives 4 bytes per float in the platform's byte order, so one vector adds 12
		// bytes.
		TG.AddMemoryStream(s, BitConverter.GetBytes(x));
		TG.AddMemoryStream(s, BitConverter.GetBytes(y));
		TG.AddMemoryStream(s, BitConverter.GetBytes(z));
		return s;
	}

	public override string ToString()
	{
		return string.Format("({0}, {1}, {2})", x, y, z);
	}
}
