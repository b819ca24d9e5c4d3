/*
 * Rotates this object around its local up axis while a touch that began on its collider is dragged
 * sideways, measuring the drag in viewport fractions.
 */
using UnityEngine;

public class RotateByDrag : MonoBehaviour
{
    public Camera uiCamera;
    public Ray ray;

    float deltaX = 0;
    float previousX = 0;

    public int lastFingerId = -1;

    public float rotateSpeed = 10;

    public void Restart()
    {
        lastFingerId = -1;
        deltaX = 0;
        previousX = 0;
    }

    void Start()
    {
        // With no camera assigned, it tries the main camera's CameraCharacter child, then
        // TG.FindParent with "UI3dCamera". If neither gives a camera, the component disables
        // itself so Update never runs without one.
        if (uiCamera == null)
        {
            Transform charTrans = Camera.main.transform.Find("CameraCharacter");

            if (charTrans == null)
            {  // Used in quest window and story screen
                charTrans = TG.FindParent("UI3dCamera", transform);
            }
            if (charTrans)
            {
                uiCamera = charTrans.GetComponent<Camera>();
            }
        }
        if (uiCamera == null)
        {
            enabled = false;
        }
    }

    void Update()
    {
        int fingerCount = Input.touchCount;

        // If no fingers are down, discontinue dragging on that finger.
        if (fingerCount == 0)
        {
            Restart();
        }

        for (int i = 0; i < fingerCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector3 ViewportPoint = touch.position;

            ray = uiCamera.ScreenPointToRay(ViewportPoint);
            Debug.DrawRay(ray.origin, ray.direction * 1000, Color.yellow);

            // If we have a finger we're monitoring, remember it.
            if (lastFingerId == -1 && touch.phase == TouchPhase.Began)
            {
                ViewportPoint = touch.position;
                ray = uiCamera.ScreenPointToRay(ViewportPoint);
                Debug.DrawRay(ray.origin, ray.direction * 1000, Color.yellow);

                RaycastHit hit;
                // Capture uses a ray from uiCamera through the touch point, counting hits up to
                // 100000 units away.
                if (GetComponent<Collider>().Raycast(ray, out hit, 100000))
                { // 각 touch아이디를 저장하는부분.
                    lastFingerId = touch.fingerId;
                }
            }

            if (lastFingerId == touch.fingerId)
            {
                lastFingerId = touch.fingerId;

                Vector3 _ViewportPoint = touch.position;
                _ViewportPoint.x = Mathf.Clamp01(_ViewportPoint.x / Screen.width);
                _ViewportPoint.y = Mathf.Clamp01(_ViewportPoint.y / Screen.height);

                // previousX is 0 after Restart, so the first tracked frame only records the
                // position and deltaX keeps its prior value, which Restart set to 0. Example: 0.40
                // to 0.35 gives 0.05, a turn of 0.05 × 10 = 0.5.
                if (previousX != 0)
                    deltaX = previousX - _ViewportPoint.x;

                previousX = _ViewportPoint.x;

                transform.RotateAroundLocal(Vector3.up, deltaX * rotateSpeed);
            }
        }
    }
}
