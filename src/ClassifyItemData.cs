/*
 * Declares no members, so adding it to an object adds no behaviour.
 */
using UnityEngine;

public class ClassifyItemData : MonoBehaviour {
}
