/*
 * On Awake, walks every child transform, including inactive ones. For each renderer whose material
 * has a _Color property, it saves that color brightened by selectAddColor into keepColors, then
 * paints the material with inActiveColor. keepColors is indexed in step with childs, and slots for
 * other children stay default.
 */
using UnityEngine;

public class SelectSceneCharacter : MonoBehaviour
{
    public Color selectAddColor = new Color(0.2f, 0.2f, 0.2f);
    public Color inActiveColor;
    Transform[] childs;
    Color[] keepColors;

    void Start()
    {
    }

    void Awake()
    {
        childs = GetComponentsInChildren<Transform>(true);
        keepColors = new Color[childs.Length];
        for (int i=0;i<childs.Length;i++)
        {
            if (childs[i].gameObject.GetComponent<Renderer>() != null &&
                childs[i].gameObject.GetComponent<Renderer>().material.HasProperty("_Color"))
            {
                keepColors[i] = childs[i].gameObject.GetComponent<Renderer>().material.color;
                // Example: a 0.5 grey with the default 0.2 add is saved as 0.7, and nothing here
                // clamps the sum.
                keepColors[i].r += selectAddColor.r;
                keepColors[i].g += selectAddColor.g;
                keepColors[i].b += selectAddColor.b;
                childs[i].gameObject.GetComponent<Renderer>().material.color =
                    inActiveColor;
            }
        }
    }

}
