/*
 * Makes the attached mesh blink by toggling its MeshRenderer on and off without end.
 */
using System.Collections;
using UnityEngine;

public class MaterialControl : MonoBehaviour {
    public enum Type {
        blink
    }

    Type m_type = Type.blink;

    public float blinkInterval = .8f; // 깜박이는 간격. default값 : .8초

    // Use this for initialization
    IEnumerator Start() {
        switch (m_type) {
            case MaterialControl.Type.blink: {
                    var material = GetComponent<MeshRenderer>();
                    // Each phase waits blinkInterval, so the default cycle is 1.6 seconds; the
                    // field is reread every phase.
                    while (true) {
                        material.enabled = true;
                        yield return new WaitForSeconds(blinkInterval);
                        material.enabled = false;
                        yield return new WaitForSeconds(blinkInterval);
                    }
                }
                break;
        }
    }
}
