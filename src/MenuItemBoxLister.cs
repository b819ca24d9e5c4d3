using UnityEngine;
using Quest;
using Server;
using MsgInfoQueue;

/// <summary>
/// Holds no members or behaviour.
/// </summary>
public class MenuItemBoxLister : MonoBehaviour {
}
