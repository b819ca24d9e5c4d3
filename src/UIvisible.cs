/*
 * Finds the named child in Awake and sets its starting active state; ActiveChild toggles it later.
 */
using UnityEngine;

public class UIvisible : MonoBehaviour
{
	GameObject child;

    public string childName;
    public bool AwakeChildVisible = false;
	void Awake()
	{
		child = transform.Find(childName).gameObject;
        child.SetActive(AwakeChildVisible);
	}

    public void ActiveChild(bool state)
    {
		if(child)
        	child.SetActive(state);
    }
}
