using UnityEngine;

public class MoveToParentTarget : MonoBehaviour {


    Vector3 offsetPosition;
    Transform realParentTransform;

	public Transform targetTransform = null;

	//카메라를 바라보도록 계산하고 parent의 offset position으로 지정한다.
	/// Calculate to watch the camera and specify parent's offset position.
   	void Start() 
    {
        Vector3 target = Camera.main.transform.position;
        target.x = transform.position.x;
        transform.LookAt(target);
        transform.RotateAround(transform.position, Vector3.right, 90);

		realParentTransform = transform.parent;
		
		// Without a targetTransform this relies on LimitPool.instance existing, unlike the NGUI
		// variant, which checks it.
		transform.parent = (targetTransform != null) ? targetTransform : LimitPool.instance.transform;

        // Measured against the original parent, which is the one followed each frame, not the new
        // transform parent.
        offsetPosition = realParentTransform.position - transform.position;
    }

	//항상 카메라를 바라보도록 계산하고 원래의 위치에서 offset position만큼 이동해서 그림을 그린다.
	/// It always calculates to watch the camera, moves by the offset position from its original position, and draws a picture.
   
    void LateUpdate()
    {
        // Destroying along with the original parent keeps effects from outliving their owner.
        if (realParentTransform == null)
        {
            Destroy(gameObject);
            return;
        }
        Vector3 target = Camera.main.transform.position;
        target.x = transform.position.x;
        transform.LookAt(target);
        transform.RotateAround(transform.position, Vector3.right, 90);

        transform.position = realParentTransform.position - offsetPosition;
    }
}
