using UnityEngine;

/// <summary>
/// Base of debug menus drawn with the immediate-mode GUI.
/// </summary>
public class MonoBehaviourGUI : MonoBehaviour
{
}
