/*
 * Holds one arena guardian deck and converts it to and from bytes in a fixed order: a
 * variable-size Unicode name, a 4-byte index, then a list of entity ids. ByteToClass reads in that
 * order and AddMemoryStream writes in it, so the two must change together. The byte-array
 * constructor also pads the id list to four entries.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public class ArenaGuardianDeckGroup : IByteConvertable
{
	public string deckName;
	public int deckIndex;
    public List<long> guardianEids;

    public ArenaGuardianDeckGroup() { }

    public ArenaGuardianDeckGroup(byte[] data)
    {
        int bytePosition = 0;
        ByteToClass(data, ref bytePosition);

        // 디버그 장비에서 서버 데이터 잘못오면 체크중(03/06)
        var deckCount = 4 - guardianEids.Count;
        // Appends zeros until there are four ids. A list that already holds four or more gets
        // nothing, since deckCount is then zero or negative.
        for (var i = 0; i < deckCount; ++i)
        {
            guardianEids.Add(0);
        }
    }

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		deckName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		deckIndex = TG.ByteToint(data, ref bytePosition);            
		guardianEids = TG.ByteToListENTITY_ID(data, ref bytePosition);

        /// 디버그 장비에서 서버 데이터 잘못오면 체크중(03/06)
        if (GHGlobal.instance)
            GHGlobal.instance.ValidateCheckGuardianEid(guardianEids);
        return bytePosition;
	}

	public byte[] ToByte()
	{
		MemoryStream stream = AddMemoryStream(null);
		return stream.ToArray();
	}

	public MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null) s = new MemoryStream();

		Server.MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(deckName));
		Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(deckIndex));
		TG.AddMemoryStream(s, MyExtensions.ToByte(guardianEids));

		return s;
	}
}
