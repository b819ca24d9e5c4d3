using UnityEngine;

public class ActRotatorExample : MonoBehaviour
{

    /// <summary>
    /// The slider limits speed to 1–100 degrees per second around the Y axis.
    /// </summary>
    [Range(1, 100)]
    public float speed = 5.0f;
    void Update()
    {
        transform.Rotate(0.0f, speed * Time.deltaTime, 0.0f);
    }
}
