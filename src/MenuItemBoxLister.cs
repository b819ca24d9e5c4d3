/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Server;

public class MenuItemBoxLister : MonoBehaviour {
}
