using UnityEngine;

public class Demo : MonoBehaviour
{
	void Awake()
	{
		// Forces a 480×854 portrait full-screen resolution when this demo loads.
		Screen.SetResolution(480, 854, true);
	}

	void Update()
    {
        // Spins around Z at 90 degrees per second, independent of frame rate.
        transform.Rotate(new Vector3(0,0, Time.deltaTime*90));
	}
}
