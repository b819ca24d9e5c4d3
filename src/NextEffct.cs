/*
 * Pulses the object's scale in an endless iTween loop while it is active; it hides itself on
 * Start, and MessageSetOn and MessageSetOff toggle it, which starts or stops the loop.
 */
using UnityEngine;
using System.Collections;

public class NextEffct : MonoBehaviour {
    void Start() {
        gameObject.SetActive(false);
    }

    void OnEnable() {
        // Started by name so the matching string in OnDisable can stop it.
        StartCoroutine("TweinklEffect");
    }

    void OnDisable() {
        StopCoroutine("TweinklEffect");
    }

    IEnumerator TweinklEffect() {
        while (true) {
            iTween.ScaleTo(gameObject, new Vector2(65, 52), 0.5f, true);
            yield return new WaitForSeconds(0.5F);
            iTween.ScaleTo(gameObject, new Vector2(53, 43), 0.2f, true);
            yield return new WaitForSeconds(0.2F);
        }
    }

    public void MessageSetOn() {
        gameObject.SetActive(true);
    }

    public void MessageSetOff() {
        gameObject.SetActive(false);
    }
}
