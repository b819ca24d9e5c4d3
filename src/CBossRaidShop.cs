/*
 * Two fixed-layout records for the boss raid shop that are read from and written to byte buffers.
 * Each constructor hands the buffer and a shared ref position to ByteToClass, which reads the
 * fields in turn and moves the position past them, so records can be read back to back from one
 * packet. ToByte writes the same fields in the same order, so a field added to one side must be
 * added at the same place on the other.
 */
using System;

public class BOSSRAIDSHOP_INFO
{
    public Int32 nGroupID;
    public Int64 ShopItemUID;
    public SYSTEMTIME timeLastUpdateTime;   // 그룹 구매 아이템의 업데이트 타임.  

    public BOSSRAIDSHOP_INFO(Byte[] data, ref Int32 bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Returns the advanced position as well as updating the ref argument; timeLastUpdateTime reads
    /// itself in place from the same buffer.
    /// </summary>
    public Int32 ByteToClass(Byte[] data, ref Int32 bytePosition)
    {
        nGroupID = TG.ByteToint(data, ref bytePosition);

        ShopItemUID = TG.ByteToENTITY_ID(data, ref bytePosition);

        timeLastUpdateTime.ByteToClass(data, ref bytePosition);

		return bytePosition;
    }

    /// <summary>
    /// Writes 4 bytes of nGroupID, 8 bytes of ShopItemUID, then the time's own bytes, matching the
    /// read order.
    /// </summary>
    public Byte[] ToByte()
    {
        System.IO.MemoryStream s = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nGroupID));

        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(ShopItemUID));

        Server.MsgStruct.AddMemoryStream(s, timeLastUpdateTime.ToByte());

        return s.ToArray();
    }
}

public class _BOSSRAIDSHOP_EVENT_INFO_HEAD
{
    public Int64 eidUID; // item인 경우 서버 entity uid, 이벤트인 경우 eidEvent가 된다.
    public Int32 nGroupID; // 보스레이드 그룹 ID.
    public Int32 nRewardCID;
    public Int32 nRewardType;
    public Int32 nRewardAdditionalInfo;

    public Int32 nCashType; // 0:free 1:point1 2:point2 기타등등...
    public Int32 nPrice;
    public float fRatio; // 할인율을 소수형으로 표현함. 예: 50% 할인일 경우 0.5

    public _BOSSRAIDSHOP_EVENT_INFO_HEAD(Byte[] data, ref Int32 bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    public Int32 ByteToClass(Byte[] data, ref Int32 bytePosition)
    {
        eidUID = TG.ByteToENTITY_ID(data, ref bytePosition);
        nGroupID = TG.ByteToint(data, ref bytePosition);
        nRewardCID = TG.ByteToCLASS_ID(data, ref bytePosition);
        nRewardType = TG.ByteToint(data, ref bytePosition);
        nRewardAdditionalInfo = TG.ByteToint(data, ref bytePosition);

        nCashType = TG.ByteToint(data, ref bytePosition);
        nPrice = TG.ByteToint(data, ref bytePosition);
        fRatio = TG.ByteTofloat(data, ref bytePosition);

		return bytePosition;
    }

    /// <summary>
    /// The written record is 8 + 4 × 6 + 4 = 36 bytes: eidUID as 8, the six Int32 fields as 4 each,
    /// and fRatio as a 4-byte float.
    /// </summary>
    public Byte[] ToByte()
    {
        System.IO.MemoryStream s = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(eidUID));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nGroupID));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nRewardCID));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nRewardType));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nRewardAdditionalInfo));

        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nCashType));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(nPrice));
        Server.MsgStruct.AddMemoryStream(s, System.BitConverter.GetBytes(fRatio));

        return s.ToArray();
    }
}
