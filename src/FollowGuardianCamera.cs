/*
 * Each frame, moves the camera to track followTarget across the x–z plane from an offset and tilt
 * chosen by cameraPosition. Type1, Type2 and Stage each reset the offset and angle fields to their
 * own values. They then place the camera at a fixed height and set its rotation. Free keeps the
 * camera's current height and rotation and reuses whichever offsets were last stored. None leaves
 * the camera untouched.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class FollowGuardianCamera : MonoBehaviour
{
    public enum CameraPosition
    {
        None,
        Type1,
        Type2,
        Stage,
        Free
    }

    public GameObject followTarget;

    private float addPosX;

    private float addPosY;

    private float addPosZ;

    private float rotateX;

    private float rotateY;

    private float rotateZ;

    private Vector3 chagePos;

    public FollowGuardianCamera.CameraPosition cameraPosition;


	/// <summary>
	/// Seeds the Type1 values so that Free mode has offsets even if no preset has run yet.
	/// </summary>
	private void Awake()
    {
        this.addPosX = 0f;
        this.addPosY = 8f;
        this.addPosZ = -10f;
        this.rotateX = 30f;
        this.rotateY = 0f;
        this.rotateZ = 0f;
	}
    private void Update()
    {
        // Without a target the camera stays where it is, whatever the mode.
        if (this.followTarget == null)
        {
            return;
        }
        if (this.cameraPosition == FollowGuardianCamera.CameraPosition.Type1)
        {
            this.addPosX = 0f;
            this.addPosY = 8f;
            this.addPosZ = -10f;
            this.rotateX = 30f;
            this.rotateY = 0f;
            this.rotateZ = 0f;
            // The target's own height is ignored. A target at (5, 3, 20) puts the camera at (5, 8,
            // 10).
            this.chagePos = new Vector3(this.addPosX + this.followTarget.transform.position.x, this.addPosY, this.addPosZ + this.followTarget.transform.position.z);
            base.transform.position = this.chagePos;
            base.transform.rotation = Quaternion.Euler(this.rotateX, this.rotateY, this.rotateZ);
        }
        else if (this.cameraPosition == FollowGuardianCamera.CameraPosition.Type2)
        {
            this.addPosX = 0f;
            this.addPosY = 13f;
            this.addPosZ = -10f;
            this.rotateX = 48f;
            this.rotateY = 0f;
            this.rotateZ = 0f;
            this.chagePos = new Vector3(this.addPosX + this.followTarget.transform.position.x, this.addPosY, this.addPosZ + this.followTarget.transform.position.z);
            base.transform.position = this.chagePos;
            base.transform.rotation = Quaternion.Euler(this.rotateX, this.rotateY, this.rotateZ);
        }
        else if (this.cameraPosition == FollowGuardianCamera.CameraPosition.Stage)
        {
            this.addPosX = 0f;
            this.addPosY = 17f;
            this.addPosZ = -13f;
            this.rotateX = 50f;
            this.rotateY = 0f;
            this.rotateZ = 0f;
            this.chagePos = new Vector3(this.addPosX + this.followTarget.transform.position.x, this.addPosY, this.addPosZ + this.followTarget.transform.position.z);
            base.transform.position = this.chagePos;
            base.transform.rotation = Quaternion.Euler(this.rotateX, this.rotateY, this.rotateZ);
        }
        else if (this.cameraPosition == FollowGuardianCamera.CameraPosition.Free)
        {
            // The height is read from the camera itself, so vertical moves made elsewhere persist
            // while x and z follow the target.
            this.chagePos = new Vector3(this.addPosX + this.followTarget.transform.position.x, base.transform.position.y, this.addPosZ + this.followTarget.transform.position.z);
            base.transform.position = this.chagePos;
        }
    }
}
