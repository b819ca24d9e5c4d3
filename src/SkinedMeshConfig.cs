/*
 * Instantiates skinRenderObject in Awake and parents the copy under this object.
 */
using UnityEngine;


public class SkinedMeshConfig : MonoBehaviour
{
	//render mesh
	public GameObject skinRenderObject;

	void Awake()
	{
		GameObject go = (GameObject)TG.Instantiate(skinRenderObject);
		go.transform.parent = transform;
	}
}
