/*
 * Pauses camera-follow updates while the selected player's collider is inside this trigger and
 * resumes them when it leaves. Other Hunter-tagged colliders are ignored.
 */
using UnityEngine;

public class CameraStopBox : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == TagKind.Hunter)
        {
            // With no selected player there is nothing to compare against, so the camera state
            // stays unchanged.
            if(Player.SelectPlayer == null)
                return;

            if(Player.SelectPlayer.GetComponent<Collider>() == other)
                GHCameraMove.instance.enableUpdate = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == TagKind.Hunter)
        {
            if(Player.SelectPlayer == null)
                return;

            if(Player.SelectPlayer.GetComponent<Collider>() == other)
                GHCameraMove.instance.enableUpdate = true;
        }
    }
}
