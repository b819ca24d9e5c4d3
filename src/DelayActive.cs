using UnityEngine;

/// <summary>
/// Hides targetObject when the component starts. It shows the object again once the run time passes
/// delayTime, and then removes only this component.
/// </summary>
public class DelayActive : MonoBehaviour
{
    public GameObject targetObject;
    public float delayTime = 0.5f;
    // Use this for initialization
    void Start()
    {
        targetObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Time.time counts seconds since the game started, not since this component started.
        if (Time.time > delayTime)
        {
            targetObject.SetActive(true);
            Destroy(this);
        }

    }
}
