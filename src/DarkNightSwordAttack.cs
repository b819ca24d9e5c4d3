using UnityEngine;

/// <summary>
/// An empty behaviour. It only marks the object it is attached to.
/// </summary>
public class DarkNightSwordAttack : MonoBehaviour
{

}
