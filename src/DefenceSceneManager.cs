/*
 * A scene MonoBehaviour whose empty Start performs no work at all.
 */
using UnityEngine;
using Data;

public class DefenceSceneManager : MonoBehaviour
{
    void Start()
    {
    }
}
