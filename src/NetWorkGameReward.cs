/*
 * Carries one reward line for a user over the network: the user's uid, a cid, an amount and a
 * type, written as a fixed 20-byte record. ByteToClass reads the fields in the same order that
 * AddMemoryStream writes them, so both must change together.
 */
using System;
using System.IO;
using UnityEngine;
using Server;

public class NetWorkGameReward : IByteConvertable
{
    public Int64 userUid;
    public UInt32 cid;
    public UInt32 amount;
    public UInt32 type;


    public NetWorkGameReward() {}
    
    public NetWorkGameReward(Byte[] data, ref Int32 bytePosition)
    {
        ByteToClass(data, ref bytePosition );
    }

    public Int32 ByteToClass(Byte[] data, ref Int32 bytePosition)
    {
        userUid = TG.ByteToENTITY_ID( data, ref bytePosition ); // UInt64    8
        cid = TG.ByteToDWORD(data, ref bytePosition);           // UInt32    4
        amount = TG.ByteToDWORD(data, ref bytePosition);        // UInt32    4
        type = TG.ByteToDWORD(data, ref bytePosition);          // UInt32    4
        return bytePosition;
    }

    public Byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Appends to the caller's stream when one is given, so several rewards can go into one buffer;
    /// with null it starts a new stream, which is how ToByte gets a lone record.
    /// </summary>
    public MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(userUid));
        Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
        Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(amount));
        Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(type));
        
        return s;
    }
}
