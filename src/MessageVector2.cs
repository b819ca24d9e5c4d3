using System;
using System.IO;

/// <summary>
/// A 2-D vector as it travels in network messages (the move direction on the ground plane):
/// x, y as two floats.
/// </summary>
public class MessageVector2 : IByteConvertable
{
	public float x;
	public float y;

	public MessageVector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public MessageVector2(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		x = TG.ByteTofloat(data, ref bytePosition);
		y = TG.ByteTofloat(data, ref bytePosition);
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

		TG.AddMemoryStream(s, BitConverter.GetBytes(x));
		TG.AddMemoryStream(s, BitConverter.GetBytes(y));
		return s;
	}

	public override string ToString()
	{
		return string.Format("({0}, {1})", x, y);
	}
}
