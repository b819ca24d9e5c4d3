/*
 * Holds a client and a server packet sequence number, both starting at SEQUENCE_INIT (100), and
 * whether the entry is in use.
 */
using UnityEngine;

public class PacketSequence {
	public const		int					SEQUENCE_INIT 				=	100;
	public const		int					SEQUENCE_MAX 				=	65000;
	////////////////////////////////////

	public 		ushort						wClientSequence;
	public 		ushort						wServerSequence;
	public 		bool						bIsUse;				// 시퀸스 테이블에서 사용 여부.

	public PacketSequence()
	{
		wClientSequence	=	SEQUENCE_INIT;
		wServerSequence	=	SEQUENCE_INIT;
		bIsUse			=	false;
	}
}
