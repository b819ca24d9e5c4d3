using UnityEngine;

/// <summary>
/// Renderer 끄고 키기
/// </summary>
public class RendererControll : MonoBehaviour
{
    public bool rendererOffOnStart = false;
	public bool changeColor = false;
	public Color materialColor = new Color(1, 1, 1, 1);

    // Use this for initialization
    void Start()
    {
        if (rendererOffOnStart)
            GetComponent<Renderer>().enabled = false;

        if (changeColor)
            GetComponent<Renderer>().material.color = materialColor;
    }
}
