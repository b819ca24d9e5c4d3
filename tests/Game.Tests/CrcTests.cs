using Xunit;

namespace Game.Tests
{
	public class CrcTests
	{
		// Game-server frames carry in byte 3 the CRC of the three length bytes before it.
		[Fact]
		public void GetCRC_FoldsEachByteThroughTheLsbFirstTable()
		{
			var crc = new Server.CRC();
			byte[] frame = { 0x1E, 0x01, 0x00, 0x00, 0x14, 0x11 };
			byte expected = 0;
			for (int i = 0; i < 3; i++)
			{
				expected ^= frame[i];
				for (int bit = 0; bit < 8; bit++)
					expected = (byte)((expected & 1) != 0 ? (expected >> 1) ^ 155 : expected >> 1);
			}
			Assert.Equal(expected, crc.GetCRC(frame, 0, 3));
			frame[1] = 0x02;
			Assert.NotEqual(expected, crc.GetCRC(frame, 0, 3));
		}
	}
}
