/*
 * Debug harness that stays alive across scene loads and draws an immediate-mode GUI. The GUI loads
 * scenes, instantiates named objects through BundleManager, forces garbage collection and unloads
 * unused assets. Button moves the shared x and y fields, so each call stacks under the last.
 * OnLevelWasLoaded records the last scene name so that a button can return to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Test : MonoBehaviour
{
    string loadPreviousSceneName;

    public int testNumber = 1;

	void Awake()
    {
		// Keeps this object, and the components added below, alive across SceneLoader.LoadScene
		// calls.
		DontDestroyOnLoad(gameObject);

        gameObject.AddComponent<AudioListener>();
		gameObject.AddComponent<SceneLoader>();

		BundleManager.InstantiatePersistObject("BundleManager", false, true);
	}

    void OnEnable()
    {
        // Counts enables; OnGUI shows this count as the version label.
        testNumber++;
    }

    string					objectListStr					= string.Empty;

	void RefreshObjectList()
	{
		objectListStr		= string.Empty;
		
		Component[]					components		= (Component[])FindObjectsOfType(typeof(Component));
		Dictionary<GameObject, int>	countDictionary	= new Dictionary<GameObject, int>();
		
		foreach(Component c in components)
		{
			// The count is per root object, and the first component of a root stores 0, so a root
			// with 3 components shows 2.
			if(countDictionary.ContainsKey(c.gameObject.transform.root.gameObject))
				countDictionary[c.gameObject.transform.root.gameObject]++;
			else
				countDictionary.Add(c.gameObject.transform.root.gameObject, 0);
		}
		
		foreach(KeyValuePair<GameObject, int> item in countDictionary)
		{
			objectListStr	+= string.Format("{0} :: {1}\n", item.Key, item.Value);
		}
		
		objectListStr		+= string.Format("\nObjectCount = {0}", components.Length);
	}

	bool viewToggle = true;
	float btnHeight = 50;
	float btnHeightMargin = 10;
	float btnWidth = 200;

	float x = 10, y = 10;
	bool Button(string text)
	{
		// Moves y down by 60 (50 height plus 10 margin) before drawing, so each call sits under
		// the previous one.
		return GUI.Button(new Rect(x, y += btnHeight + btnHeightMargin, btnWidth, btnHeight), text);
	}

	void OnGUI()
	{
		x = 10;
		y = 10;

		// Offsets the first Button call: 10 - 60 = -50, and Button adds 60 back, so the first
		// button sits at y = 10.
		y -= btnHeight + btnHeightMargin;
		if(Button("viewToggle"))
			viewToggle = !viewToggle;

		if(viewToggle)
		{
			RefreshObjectList();

			x = 10;
			GUI.Label(new Rect(x + btnWidth + btnWidth + 20, y, 100f, 100f), string.Format("Version : {0}", testNumber));
			GUI.Label(new Rect(x + btnWidth + btnWidth + 20, y + 60, 600f, 700f), objectListStr);

			Instante("testUI");
			Instante("depUI");
			Instante("depUIfont");
			Instante("testUITetxtMesh");
			Instante("ChattingUIRoot");
			Instante("MenuContentsUI");

			// Starts a second column at x = 220, again with its first button at y = 10.
			x = 10 + btnWidth + 10;
			y = 10;
			y -= btnHeight + btnHeightMargin;

			LoadLevel("0_bundleTestScene1");

			LoadLevel("BundleUnLoadScene");
			LoadLevel("bundleTestScene");


			if(Button("LoadPreviousScene"))
			{
                SceneLoader.LoadScene(loadPreviousSceneName);
			}

			if(Button("GC"))
			{
				GC.Collect();
			}

			if(Button("UnloadUnusedAssets"))
			{
				Resources.UnloadUnusedAssets();
			}

		}
	}

	void LoadLevel(string sceneName)
	{
		if(Button(sceneName))
		{
            SceneLoader.LoadScene(sceneName);
		}
	}

	void Instante(string abName)
	{
		if(Button(string.Format("{0}", abName)))
		{
            StartCoroutine(InstanteCo(abName));
		}
	}

	IEnumerator InstanteCo(string abName)
	{
        BundleManager.InstantiatePersistObject(abName, false, false); 

		yield return null;
	}

    void OnLevelWasLoaded(int index)
    {
        // Skips BundleUnLoadScene, so the LoadPreviousScene button leads back to the scene loaded
        // before it.
        if (Application.loadedLevelName != "BundleUnLoadScene")
            loadPreviousSceneName = Application.loadedLevelName;

        Debug.Log(loadPreviousSceneName);
    }
}
