/*
 * A reward object as sent by the server, with item appearance fields for when gear has to be
 * shown. It can be built from values through one of two constructors or read from a buffer, and
 * ToByte writes it back in the same field order that ByteToClass reads. The value constructors
 * never set isNew, guardianBaseID or characterType, so those stay false and zero until read from a
 * buffer.
 */
using System;

public class REWARD_OBJECT_SERVER
{
    public Int32		nType;					
    public Int64		eid;					
    public Int32	    cid;					
    public Int32		nAdditionalInfo;		
    public Boolean      isNew;

    public Int32		guardianBaseID;			

    public Int32		characterType;			

    // 인벤토리 드랍등으로 인해 장비 보여줘야 하는 경우에 대한 처리.
    public Int32		iGemLeftStyle;			
	public Int32		iGemMidStyle;			
	public Int32		iGemRightStyle;			

	public Int32		iStyle;					

    public Int32		iOptionType1;			
	public Int32		iOptionLev1;			

    public REWARD_OBJECT_SERVER()
    {

    }

    /// <summary>
    /// Sets only the four core fields and puts every gem, style and option field at zero, the same
    /// as a bare object.
    /// </summary>
    public REWARD_OBJECT_SERVER(Int32 nType, Int64 eid, Int32 cid, Int32 nAdditionalInfo )
    {
        this.nType = nType;
        this.eid = eid;
        this.cid = cid;
        this.nAdditionalInfo = nAdditionalInfo;

        iGemLeftStyle = iGemMidStyle = iGemRightStyle = 0;
        iStyle = iOptionType1 = iOptionLev1 = 0;

    }

    /// <summary>
    /// Takes the appearance fields too, for a reward whose gear must be shown; the p_ parameters
    /// map one to one onto the gem, style and option fields.
    /// </summary>
    public REWARD_OBJECT_SERVER(Int32 nType, Int64 eid, Int32 cid, Int32 nAdditionalInfo, Int32 p_iGemLeftStyle, Int32 p_iGemMidStyle, Int32 p_iGemRightStyle, 
        Int32 p_iStyle, Int32 p_iOptionType1, Int32 p_iOptionLev1)
    {
        this.nType = nType;
        this.eid = eid;
        this.cid = cid;
        this.nAdditionalInfo = nAdditionalInfo;

        iGemLeftStyle   = p_iGemLeftStyle;
        iGemMidStyle    = p_iGemMidStyle;
        iGemRightStyle  = p_iGemRightStyle;
        iStyle          = p_iStyle;

        iOptionType1    = p_iOptionType1;
        iOptionLev1     = p_iOptionLev1;

    }

    public REWARD_OBJECT_SERVER( byte[] data, ref Int32 bytePosition )
    {
        ByteToClass( data, ref bytePosition );
    }

    /// <summary>
    /// Reads thirteen fields in the same order ToByte writes them; isNew sits between
    /// nAdditionalInfo and guardianBaseID, so it must keep that place on both sides.
    /// </summary>
    public Int32 ByteToClass( byte[] data, ref Int32 bytePosition )
    {
        nType               = TG.ByteToint( data, ref bytePosition );          // 4
        eid                 = TG.ByteToENTITY_ID( data, ref bytePosition );
        cid                 = TG.ByteToCLASS_ID( data, ref bytePosition );             // 4
        nAdditionalInfo     = TG.ByteToint( data, ref bytePosition );          // 4
        
        isNew               = TG.ByteTobool( data, ref bytePosition );

        guardianBaseID      = TG.ByteToint( data, ref bytePosition );          // 4

        characterType       = TG.ByteToint( data, ref bytePosition );          // 4

        // 기존 Attribute.
        iGemLeftStyle = TG.ByteToint(data, ref bytePosition);
        iGemMidStyle = TG.ByteToint(data, ref bytePosition);
        iGemRightStyle = TG.ByteToint(data, ref bytePosition);
        iStyle = TG.ByteToint(data, ref bytePosition);

        iOptionType1 = TG.ByteToint(data, ref bytePosition);
        iOptionLev1 = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// The written record is 53 bytes: nType 4, eid 8, cid 4, nAdditionalInfo 4, isNew 1, then
    /// eight more Int32 fields at 4 each.
    /// </summary>
    public Byte[] ToByte()
    {
        System.IO.MemoryStream s = new  System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( nType ) );                  // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( eid ) );
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( cid ) );                    // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( nAdditionalInfo ) );        // 4
        // BitConverter turns a bool into one byte, the only field here whose width is not a
        // multiple of four.
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( isNew ) );
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( guardianBaseID ) );         // 4

        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( characterType ) );          // 4

        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iGemLeftStyle ) );          // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iGemMidStyle ) );           // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iGemRightStyle ) );         // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iStyle ) );                 // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iOptionType1 ) );           // 4
        Server.MsgStruct.AddMemoryStream( s, System.BitConverter.GetBytes( iOptionLev1 ) );            // 4

        return s.ToArray();
    }

    /// <summary>
    /// Leaves out isNew, guardianBaseID and characterType, so log lines do not show them.
    /// </summary>
    public override string ToString()
    {
        return string.Format("nType:{0} eid:{1}, cid:{2}, nAdditionalInfo:{3} Left:{4}, Mid:{5}, Right:{6}, Style:{7}, O-Type:{8}, O-Lev:{9}", 
            nType, eid, cid, nAdditionalInfo, iGemLeftStyle, iGemMidStyle, iGemRightStyle, iStyle, iOptionType1, iOptionLev1);
    }
}
