using UnityEngine;

/// <summary>
/// Marks the global object as sending its log remotely; where it is present the on-screen log
/// reporter is not created.
/// </summary>
public class RemoteLogSender : MonoBehaviour
{
}
