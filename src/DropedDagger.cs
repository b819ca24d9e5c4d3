/*
 * Dropped-item subtype that adds nothing to DropedItem's behavior.
 */
using UnityEngine;

public class DropedDagger : DropedItem {
}
