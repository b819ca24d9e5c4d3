using UnityEngine;

/// <summary>
/// Creates each listed prefab once, unless an object with the same name already exists in the
/// scene.
/// </summary>
public class ZENRILIANativeBridgeLoader : MonoBehaviour {
	

	public GameObject[] singletonGameObjects;
	public GameObject[] singletonsGameObjects_IOS;
	public GameObject[] singletonsGameObjects_Android;
	
	
	// Use this for initialization
	void Awake () {
		foreach(GameObject go in singletonGameObjects) {
			if( go == null ) {
				continue;
			}

			if( GameObject.Find(go.name) == false ) {
				// The clone is renamed to the prefab name so the name lookup finds it on later
				// loads.
				GameObject instanceObj = Instantiate(go) as GameObject;
				instanceObj.name = go.name;
			}
		}
		
#if UNITY_ANDROID
		// Only these Android objects are kept across scene loads.
		foreach(GameObject go in singletonsGameObjects_Android)
		{
			if(GameObject.Find(go.name) == false)
			{
				GameObject instanceObj = (GameObject)Instantiate(go);
				instanceObj.name = go.name;
				TG.DontDestroyOnLoad(instanceObj);
			}
		}
#elif UNITY_IOS
		foreach(GameObject go in singletonsGameObjects_IOS)
		{
			if(GameObject.Find(go.name) == false)
			{
				GameObject instanceObj = (GameObject)Instantiate(go);
				instanceObj.name = go.name;
			}
		}
#endif
	}
}
