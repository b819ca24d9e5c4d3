using UnityEngine;

/// <summary>
/// Added to a tower that has no rigidbody to keep: marks the object as one that is shaken in
/// place when hit rather than pushed by physics.
/// </summary>
public class VibratePosition : MonoBehaviour
{
}
