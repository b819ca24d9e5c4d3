/*
 * Exposes a static instance whose notice and event-board methods, including both ShowEventView
 * overloads, only log a warning through Debug.LogWarning and change no state.
 */
using System.Security.Cryptography;

using UnityEngine;

using Data;
using Server;

public class WebNoticeUI : MonoBehaviour
{

    public static WebNoticeUI instance;

    internal void InitEventBoard()
    {
        Debug.LogWarning("InitEventBoard 구현해야함.");
    }

    internal void InitNotice()
    {
        Debug.LogWarning("InitNotice 구현해야함.");
    }

    internal void ShowEventView(string p, bool p_2, bool p_3)
    {
        Debug.LogWarning("ShowEventView 구현해야함.");
    }

    internal void ShowEventView(string p)
    {
        Debug.LogWarning("ShowEventView 구현해야함.");
    }
}
