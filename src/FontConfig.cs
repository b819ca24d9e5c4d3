/*
 * At start, tints the material of the GUIText on this object with guiTextColor. If there is no
 * GUIText, the next line throws.
 */
using UnityEngine;

public class FontConfig : MonoBehaviour
{
    public Color guiTextColor;

    private void Start()
    {
        GUIText component = base.GetComponent<GUIText>();
        component.material.color = this.guiTextColor;
    }
}
