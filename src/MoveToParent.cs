using UnityEngine;

public class MoveToParent : MonoBehaviour {

    Vector3 offsetPosition;

    Quaternion originalRotation;

	// 초기값을 저장하고 parent의 offset position을 저장한다.
	// Save the initial value and save the parent's offset position.
    void Start()
    {
        originalRotation = transform.rotation;
        // The offset is fixed at Start; later changes to the local position are overwritten every
        // frame.
        offsetPosition = transform.parent.transform.position - transform.position;
    }

	//회전을 항상 원래의 값으로 맞춰주고 parent에 offset해서 움직인다.
	//It always adjusts its rotation to its original value and moves it by parent offset.
    void LateUpdate()
    {
        // Resetting rotation cancels any spin inherited from the parent, so only position follows
        // it.
        transform.rotation = originalRotation;
        transform.position = transform.parent.transform.position - offsetPosition;
    }
}
