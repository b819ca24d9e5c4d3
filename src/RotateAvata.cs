/*
 * Turns the selected character's avatar with horizontal touch drags. Each frame it captures a
 * finger whose touch begins on this object's collider. It maps that finger's position to a world
 * point through uiCamera and rotates the avatar's bipAnimation around its local up axis by the
 * change in world x times rotateSpeed. When no touches remain, Restart drops the captured finger.
 */
using UnityEngine;

public class RotateAvata : MonoBehaviour
{
    Camera uiCamera;
    Ray ray;

    float deltaX = 0;
    float previousX = 0;

    public int lastFingerId = -1;

    float rotateSpeed = 2;

    public void Restart()
    {
        lastFingerId = -1;
        deltaX = 0;
        previousX = 0;
    }

    void Start()
    {
        // The first Camera found under this object's root.
        uiCamera = transform.root.GetComponentInChildren<Camera>();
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
            // If we have a finger we're monitoring, remember it.
            if (lastFingerId == -1 && touch.phase == TouchPhase.Began)
            {
                Vector3 ViewportPoint = touch.position;
                ViewportPoint.x = Mathf.Clamp01(ViewportPoint.x / Screen.width);
                ViewportPoint.y = Mathf.Clamp01(ViewportPoint.y / Screen.height);
                Vector3 WorldPoint = uiCamera.ViewportToWorldPoint(ViewportPoint);

                // ray의 위치를 화면밖으로 가정할 수 있는 충분이 먼 곳으로 지정합니다. transform.root.forward * -1000 이런 시도가 불가능.
                previousX = WorldPoint.x;
                // The ray starts one unit behind the touched point along world z and runs along +z
                // through it; only hits within 100 units count.
                ray.origin = WorldPoint + new Vector3(0f, 0f, -1.0f);
                ray.direction = WorldPoint - ray.origin;

                RaycastHit hit;
                if (GetComponent<Collider>().Raycast(ray, out hit, 100))
                { // 각 touch아이디를 저장하는부분.
                    lastFingerId = touch.fingerId;
                }
            }

            if (lastFingerId == touch.fingerId)
            {
                lastFingerId = touch.fingerId;

                Vector3 ViewportPoint = touch.position;
                ViewportPoint.x = Mathf.Clamp01(ViewportPoint.x / Screen.width);
                ViewportPoint.y = Mathf.Clamp01(ViewportPoint.y / Screen.height);
                Vector3 WorldPoint = uiCamera.ViewportToWorldPoint(ViewportPoint);

                // Moving left lowers x and gives a positive delta: 0.5 to 0.3 gives 0.2, a turn of
                // 0.2 × 2 = 0.4. On the capture frame previousX was just set, so the delta is 0.
                deltaX = previousX - WorldPoint.x;
                previousX = WorldPoint.x;

                if (InventoryAvata.inventoryAvataMap[MenuMainCastle.SelectCharacterType].bipAnimation)
                {
                    InventoryAvata.inventoryAvataMap[MenuMainCastle.SelectCharacterType].bipAnimation.transform.RotateAroundLocal(Vector3.up, deltaX * rotateSpeed);
                }
            }
        }
    }
}
