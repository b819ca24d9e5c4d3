using System.IO;

/// <summary>
/// A record that is read from and written to the server's byte layout. ByteToClass reads at
/// bytePosition and moves it past the record; AddMemoryStream appends the same layout to s (a new
/// stream when s is null); ToByte gives the record's bytes alone.
/// </summary>
public interface IByteConvertable
{
	int ByteToClass(byte[] data, ref int bytePosition);

	byte[] ToByte();

	MemoryStream AddMemoryStream(MemoryStream s);
}
