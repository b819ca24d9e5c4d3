using System;
using Server;
using UnityEngine;
/// <summary>
/// BuffAttributeType.cs <br/>
/// 버프 속성 타입.  <br/>
/// </summary>
[System.Serializable]
public class BuffAttributeType
{
    /// <summary>
    /// Defaults to opaque magenta until it is set in the inspector.
    /// </summary>
    public Color32 color = new Color32( 255, 0, 255, 255 );       //  컬러값.
    /// <summary>
    /// Defaults to PoisonDamageEffect when no other name is assigned.
    /// </summary>
    public String effectName = "PoisonDamageEffect";   //  단독으로 분출할 이펙트의 이름.

    public BuffAttributeType()
    {
    }
}
