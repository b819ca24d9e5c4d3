/*
 * Fixed-layout time structures and shared constants for the same message format. Each struct pairs
 * ByteToClass and ToByte in matching field order: SYSTEMTIME uses eight ushorts, Time_t uses
 * 64-bit Unix seconds, and DBTIMESTAMP uses a short year, five ushorts and a uint fraction.
 */
using System.IO;
using Server;
/// <summary>
/// Sixteen bytes on the wire: eight 2-byte fields in declaration order.
/// </summary>
public struct SYSTEMTIME
{
    public ushort wYear;
    public ushort wMonth;
    public ushort wDayOfWeek;
    public ushort wDay;
    public ushort wHour;
    public ushort wMinute;
    public ushort wSecond;
    public ushort wMilliseconds;

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        wYear = TG.ByteToWORD(data, ref bytePosition);
        wMonth = TG.ByteToWORD(data, ref bytePosition);
        wDayOfWeek = TG.ByteToWORD(data, ref bytePosition);
        wDay = TG.ByteToWORD(data, ref bytePosition);
        wHour = TG.ByteToWORD(data, ref bytePosition);
        wMinute = TG.ByteToWORD(data, ref bytePosition);
        wSecond = TG.ByteToWORD(data, ref bytePosition);
        wMilliseconds = TG.ByteToWORD(data, ref bytePosition);
        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wYear));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wMonth));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wDayOfWeek));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wDay));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wHour));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wMinute));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wSecond));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(wMilliseconds));

        return ms.ToArray();
    }

    /// <summary>
    /// Compares every field except wDayOfWeek, so two values that differ only in day of week count
    /// as equal.
    /// </summary>
    public static bool IsDifferent(SYSTEMTIME st1, SYSTEMTIME st2)
    {
        if (st1.wMilliseconds != st2.wMilliseconds
            || st1.wSecond != st2.wSecond
            || st1.wMinute != st2.wMinute
            || st1.wHour != st2.wHour
            || st1.wDay != st2.wDay
            || st1.wMonth != st2.wMonth
            || st1.wYear != st2.wYear)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Sets every field to 0, the same state as default(SYSTEMTIME).
    /// </summary>
    internal void Init()
    {
        wYear = 0;
        wMonth = 0;
        wDayOfWeek = 0;
        wDay = 0;
        wHour = 0;
        wMinute = 0;
        wSecond = 0;
        wMilliseconds = 0;
    }
}

/// <summary>
/// Whole seconds since 1970-01-01 UTC, carried as 8 bytes.
/// </summary>
public struct Time_t
{
    private static readonly System.DateTime REFERENCE = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public System.DateTime time;

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        long unixTime = TG.ByteTo__int64(data, ref bytePosition);

        // Builds the DateTime from ticks, so its Kind is Unspecified even though the reference
        // point is UTC. For example, a value of 86400 gives 1970-01-02 00:00.
        time = new System.DateTime(REFERENCE.Ticks + unixTime * System.TimeSpan.TicksPerSecond);

        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        // Integer division drops sub-second ticks: 1.7 s after the epoch is written as 1.
        long unixTime = (time.Ticks - REFERENCE.Ticks) / System.TimeSpan.TicksPerSecond;
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(unixTime));

        return ms.ToArray();
    }

    /// <summary>
    /// Culture-dependent, and shows only the date with no time of day.
    /// </summary>
    public override string ToString()
    {
        return time.ToLongDateString();
    }
};

/// <summary>
/// Sixteen bytes on the wire: a signed 2-byte year, five 2-byte fields, then a 4-byte fraction.
/// </summary>
public struct DBTIMESTAMP
{
    public short year;
    public ushort month;
    public ushort day;
    public ushort hour;
    public ushort minute;
    public ushort second;
    public uint fraction;

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        year = TG.ByteToSHORT(data, ref bytePosition);
        month = TG.ByteToUSHORT(data, ref bytePosition);
        day = TG.ByteToUSHORT(data, ref bytePosition);
        hour = TG.ByteToUSHORT(data, ref bytePosition);
        minute = TG.ByteToUSHORT(data, ref bytePosition);
        second = TG.ByteToUSHORT(data, ref bytePosition);
        fraction = TG.ByteToULONG(data, ref bytePosition);
        return bytePosition;
    }


    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(year));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(month));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(day));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(hour));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(minute));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(second));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(fraction));
        return ms.ToArray();
    }
};

public class GlobalStruct
{

    /// <summary>
    /// 데이터의 CLASS ID 가 지정되어 있지 않음을 의미하는 값
    /// </summary>
    public const int CLASSID_EMPTY = 0;

    /// <summary>
    /// Distinct bits that can be combined; for example, DELETE | NEW gives 0x05.
    /// </summary>
    public const uint FLAG_MODIFY_DELETE = 0x01;
    public const uint FLAG_MODIFY_UPDATE = 0x02;
    public const uint FLAG_MODIFY_NEW = 0x04;

}
