/*
 * Holds the arena start area until every expected fighter has entered, then closes the door,
 * starts enemy guardian regeneration, fades and destroys itself. Awake stores the instance and
 * deactivates the object, so it must be switched on elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchModeStartTrigger : MonoBehaviour {
    public static MatchModeStartTrigger instance;

    DoorControl door;
    bool startTrigger;

    int waitActorCount = 1;
    List<Collider> waitActors = new List<Collider>();

    void Awake() {
        instance = this;

        door = transform.parent.GetComponentInChildren<DoorControl>();

        gameObject.SetActive(false);
    }

    void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == TagKind.Hunter || other.tag == TagKind.MyGuardian) {
            if (!waitActors.Contains(other)) {
                waitActors.Add(other);
            }
        }
        if (!startTrigger) {
            // The count is the player plus one for an attack guardian and one for a friend. A
            // nonzero attackGuardianUID with no friend gives 2, and the loop then waits for
            // exactly that many colliders.
            waitActorCount = 1 + (GHGlobal.instance.userInfo.attackGuardianUID == 0 ? 0 : 1) + (GHGlobal.instance.userInfo.friendInfo == null ? 0 : 1);
            StartCoroutine(DestoryProcess());
        }
    }

    IEnumerator DestoryProcess() {
        // Set before the first yield, so later trigger entries never start a second coroutine.
        startTrigger = true;
        while (waitActorCount != waitActors.Count) {
            yield return null;
        }
        GetComponent<Collider>().enabled = false;
        door.CloseDoor();
        MatchModeManager.instance.StartRegenEnemyGuardian();

        var originalColor = GetComponent<Renderer>().material.color;
        transform.GetChild(0).gameObject.SetActive(false);
        for (int i = 1; i < 600; i++) {
            GetComponent<Renderer>().material.color = new Color(originalColor.r, originalColor.g, originalColor.b, 1.0f - i / 60.0f);
            yield return null;
        }
        Destroy(gameObject);
    }
}
