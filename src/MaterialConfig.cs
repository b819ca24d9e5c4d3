/*
 * Gives this renderer its own copy of the static font's material, tinted with fontColor, and lets
 * callers change that tint later.
 */
using System.Collections;
using UnityEngine;

public class MaterialConfig : MonoBehaviour {
    Font font;
    Material fontMaterial;
    Material tempMaterial;

    public Color fontColor = Color.white;

    bool isInit;

    void Start() {
        InitFontMaterial();
    }

    void InitFontMaterial() {
        // Runs only once, and ChangeFontColor may call it before Start; a missing font still sets
        // isInit, so no later retry happens.
        if (isInit == true) {
            return;
        }

        isInit = true;

        font = StagePropertie.StaticFont;

        if (font == null) {
            return;
        }

        fontMaterial = font.material;
        //material을 직접 사용하면 머테리얼이 공유되어 사용되고 몇가지 작업이 어려워서 머테리얼을 복사함.
        tempMaterial = new Material(fontMaterial);
        tempMaterial.color = fontColor;

        GetComponent<Renderer>().sharedMaterial = tempMaterial;
    }

    public void ChangeFontColor(Color changeColor) {
        InitFontMaterial();

        if (font == null) {
            return;
        }

        tempMaterial.color = changeColor;

        GetComponent<Renderer>().sharedMaterial = tempMaterial;
    }

    /// <summary>
    /// Must be run as a coroutine; it waits one frame before setting the color.
    /// </summary>
    public static IEnumerator ChangeMaterialColor(Material targetMaterial, Color color) {
        yield return null;
        targetMaterial.color = color;
    }
}
