using UnityEngine;

/// <summary>
/// Casts a ray from this object's forward axis every frame and keeps the latest hit for other
/// scripts to read.
/// </summary>
public class PerFrameRaycast : MonoBehaviour
{
	RaycastHit		hitInfo;
	Transform		tr;

    void  Start ()
	{
        
    }

    void  Awake ()
	{
		tr = transform;
    }
    // Update is called once per frame
    void Update ()
	{
		// The hit is reset first, so a frame with no hit returns an empty RaycastHit rather than
		// the previous frame's hit.
		hitInfo = new RaycastHit();
		Physics.Raycast(tr.position, tr.forward, out hitInfo);
	}

	/// <summary>
	/// Returns a copy of this frame's hit, because RaycastHit is a struct.
	/// </summary>
	public RaycastHit GetHitInfo()
	{
		return hitInfo;
	}
}
