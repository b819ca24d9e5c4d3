/*
 * On Awake each instance stores itself in the shared static map under its forPos kind, and a later
 * instance with the same kind overwrites the earlier entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuardianConfigCameraPos : MonoBehaviour
{
	public enum TypeKind
    {
        DefaultPos,
        Boss,
		_1th,
		_2th,
		_3th,
    };
	
	public TypeKind forPos;
	
	public static Dictionary<TypeKind, GuardianConfigCameraPos> GuardianConfigCameraPosMap = new Dictionary<TypeKind, GuardianConfigCameraPos>(5);

    void Awake()
    {
       GuardianConfigCameraPosMap[forPos] = this;
    }
}
