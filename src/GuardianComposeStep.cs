/*
 * Result of a guardian compose step, carried as one binary record: material count, great-success
 * weight, summed source experience, destination levels before and after, final experience and gold
 * cost. ByteToClass reads the nine fields in declaration order from a shared position, and
 * AddMemoryStream writes them in that same order, so the two must change together.
 */
using System.IO;
using Server; 

public class GuardianComposeStep : IByteConvertable {
    public int nMaterialCount;
    public float fGreatSuccessWeight;
    public int nSumSourceGuardianExp;
    
    public int nDestGuardianLev;
    public int nDestGuardianSkillLev;
    
    public int nDestGuardianLevOrigin;
    public int nDestGuardianSkillLevOrigin;
    
    public int nFinalExp;
    public int nNeedGold;
    
    public GuardianComposeStep() { }

    public GuardianComposeStep(byte[] data, ref int bytePosition) {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Reads eight ints and one float, 36 bytes in total, and returns the advanced position.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition) {
        nMaterialCount = TG.ByteToint(data, ref bytePosition);
        fGreatSuccessWeight = TG.ByteTofloat(data, ref bytePosition);
        nSumSourceGuardianExp = TG.ByteToint(data, ref bytePosition);
        
        nDestGuardianLev = TG.ByteToint(data, ref bytePosition);
        nDestGuardianSkillLev = TG.ByteToint(data, ref bytePosition);
        
        nDestGuardianLevOrigin = TG.ByteToint(data, ref bytePosition);
        nDestGuardianSkillLevOrigin = TG.ByteToint(data, ref bytePosition);
        
        nFinalExp = TG.ByteToint(data, ref bytePosition);
        nNeedGold = TG.ByteToint(data, ref bytePosition);
        
        return bytePosition;
    }

    public byte[] ToByte() {
        // Passing null makes AddMemoryStream create a new stream, so the result holds only this
        // record's bytes.
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Appends to the caller's stream when one is given, so several records can be packed into one
    /// buffer; returns the stream it wrote to.
    /// </summary>
    public MemoryStream AddMemoryStream(MemoryStream s) {
        if (s == null) s = new MemoryStream();
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nMaterialCount));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(fGreatSuccessWeight));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nSumSourceGuardianExp));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nDestGuardianLev));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nDestGuardianSkillLev));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nDestGuardianLevOrigin));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nDestGuardianSkillLevOrigin));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nFinalExp));
        TG.AddMemoryStream(s, System.BitConverter.GetBytes(nNeedGold));
        return s;
    }

    /// <summary>
    /// Lists only six of the nine fields; the two origin levels and nFinalExp are left out.
    /// </summary>
    public override string ToString() {
        return
            $"nMaterialCount : {nMaterialCount}, fGreatSuccessWeight : {fGreatSuccessWeight}, nSumSourceGuardianExp : {nSumSourceGuardianExp}, nDestGuardianLev : {nDestGuardianLev}, nDestGuardianSkillLev : {nDestGuardianSkillLev}, nNeedGold : {nNeedGold}";
    }
}
