/*
 * Keeps a shadow object flat at a fixed height under its parent, shrinking it as the parent rises.
 * OnStart records the starting rotation and the offset to the parent. LateUpdate then uses those
 * each frame to place, turn and scale the shadow.
 */
using UnityEngine;

public class FixHeight : FakeShadow
{
    private Vector3 offsetPosition;
    private Quaternion originalRotation;
    public Transform targetTransform;
    public float fixedHeight = 0.01f;
    public float minimumSize = 0.2f;
    public float maxShadowHeight = 5f;
    protected override void OnStart()
    {
        base.OnStart();
        this.originalRotation = base.transform.rotation;
        // The object must have a parent, or this line throws.
        this.targetTransform = base.transform.parent.transform;
        this.offsetPosition = this.targetTransform.position - base.transform.position;
    }
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
    private void LateUpdate()
    {
        // Restoring the saved rotation each frame stops the parent's turning from tilting the
        // shadow.
        base.transform.rotation = this.originalRotation;
        Vector3 position = this.targetTransform.position - this.offsetPosition;
        // Scale shrinks linearly with the parent's height. For example, at y 2.5 with
        // maxShadowHeight 5, t is 0.5, so f is 0.6. At or above maxShadowHeight it stays at
        // minimumSize.
        float f = Mathf.Lerp(1f, this.minimumSize, Mathf.Clamp(this.targetTransform.position.y / this.maxShadowHeight, 0f, 1f));
        position.y = this.fixedHeight;
        base.transform.position = position;
        base.transform.localScale = new Vector3(f, f, f);
    }
}
