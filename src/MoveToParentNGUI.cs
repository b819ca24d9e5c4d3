using UnityEngine;

public class MoveToParentNGUI : MonoBehaviour {
    bool alreadyInitOffsetPosition=false;
    public Vector3 offsetPosition;
    Transform realParentTransform;

    //카메라를 바라보도록 계산하고 parent의 offset position으로 지정한다.
	/// Calculate to watch the camera and specify parent's offset position.
    void Start()
    {
        Vector3 target = Camera.main.transform.position;
        target.x = transform.position.x;
        transform.LookAt(target);
        // Looking at the camera with x held level, then tilting 90 degrees about world x, lays a
        // flat sprite facing the camera only in the y-z plane.
        transform.RotateAround(transform.position, Vector3.right, 90);

        if (alreadyInitOffsetPosition == false)
        {
            if (transform.parent != null)
            {
                InitOffsetPosition();
            }
        }
    }



    public void InitOffsetPosition()
    {
        // Set before reparenting so a later Start does not take the offset again against the new
        // parent.
        alreadyInitOffsetPosition = true;
        realParentTransform = transform.parent;
        if (LimitPool.instance)
            transform.parent = LimitPool.instance.transform;
        offsetPosition = realParentTransform.position - transform.position;
    }

    //항상 카메라를 바라보도록 계산하고 원래의 위치에서 offset position만큼 이동해서 그림을 그린다.
	/// It always calculates to watch the camera, moves by the offset position from its original position, and draws a picture.
    void LateUpdate()
    {
        // When the followed object is destroyed, this visual destroys itself with it.
        if (realParentTransform == null)
        {
            Destroy(gameObject);
            return;
        }

        // Skips the frame without a main camera instead of throwing; Start has no such check.
        if (Camera.main == null)
        {
            return;
        }

        Vector3 target = Camera.main.transform.position;
        target.x = transform.position.x;
        transform.LookAt(target);
        transform.RotateAround(transform.position, Vector3.right, 90);

        transform.position = realParentTransform.position - offsetPosition;
    }
}
