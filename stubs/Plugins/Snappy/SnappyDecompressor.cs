// Stand-in for Snappy.Sharp (Snappy.Sharp.SnappyDecompressor): decompression is handed on to the Snappier package.
using System;

namespace Snappy.Sharp
{
	public class SnappyDecompressor
	{
		/// <summary>Decompresses the raw Snappy block held in compressed[offset .. offset + length).</summary>
		public static byte[] Decompress(byte[] compressed, int offset, int length)
		{
			return Snappier.Snappy.DecompressToArray(new ReadOnlySpan<byte>(compressed, offset, length));
		}
	}
}
