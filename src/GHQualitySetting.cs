/*
 * Adds an empty component listed under the GH menu, with no data or behaviour.
 */
using UnityEngine;

[AddComponentMenu("GH/Editor Quality Settings")]
public class GHQualitySetting : MonoBehaviour
{
}
