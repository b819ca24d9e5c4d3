/*
 * A MonoBehaviour whose empty Awake gives it no behavior.
 */
using UnityEngine;

public class TextMeshOff : MonoBehaviour
{
    void Awake()
    {
    }



}
