/*
 * Computes an 8-bit checksum over a byte range. It uses a 256-entry table that the constructor
 * builds by shifting bits right with the polynomial field.
 */
namespace Server
{
	public class CRC
	{
		private ushort polynomial = 155;
		private ushort[] table = new ushort[256];
		
		public CRC()
		{
			GenerateCRCTable();
		}
		
		public byte GetCRC(byte[] bytes, int offset, int count)
		{
			byte result = 0;
			
			for (int i = offset; i < offset + count; i++) {
				byte index = (byte)(result ^ bytes [i]);
				// Because result is a byte, result >> 8 is zero, so each step keeps only the low
				// byte of the table entry for result XOR the input byte.
				result = (byte)((result >> 8) ^ table [index]);
			}
			
			return result;
		}
		
		
		
		public void GenerateCRCTable()
		{
		    for (ushort i = 0; i < table.Length; ++i)
		    {
		        ushort value = 0;
		        ushort temp = i;
				
		        for (byte j = 0; j < 8; ++j)
		        {
		            if (((value ^ temp) & 0x01) != 0)
		            {
		                value = (ushort)((value >> 1) ^ polynomial);
		            }
		            else
		            {
		                value >>= 1;
		            }
		            temp >>= 1;
		        }
		        table[i] = value;
		    }
		}
	}
}
