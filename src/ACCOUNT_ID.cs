/// <summary>
/// Fixed 16-byte wire form: qwKey then wCertify, each a 64-bit value in BitConverter's machine byte
/// order.
/// </summary>
public struct ACCOUNT_ID
{
    public const int ACCOUNT_ID_LENGTH = 16;

    public long qwKey;      // 키
    public long wCertify;   // 인증값 변조 방지 

    //  <summary>
    //  해당 패킷을 바이트 배열로 만들어줌
    //  </summary>
    //  <returns> 바이트 배열 </returns>
    public byte[] ToByte()
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(qwKey));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(wCertify));
        return memStream.ToArray();
    }

    //  <summary>
    //  바이트 배열을 해당 패킷으로 만들어줌
    //  </summary>
    //  <returns> 읽은 뒤의 바이트 위치 </returns>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        qwKey = TG.ByteToInt64(data, ref bytePosition);
        // Read order must match ToByte; bytePosition advances past both fields, so callers can
        // chain further reads.
        wCertify = TG.ByteToInt64(data, ref bytePosition);
        return bytePosition;
    }
};
