/*
 * Loads the scene named by loadLevelName asynchronously when clicked and shows a loading animation
 * for that operation. Awake only logs the target scene together with the object's full hierarchy
 * path when debug logging is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageLoader : MonoBehaviour 
{
	private bool ingLoad = false;
	public string loadLevelName = string.Empty;	// 로드 할 씬 이름

#region Unity Event

	void Awake ()
	{
        if (name != "Popup")
        {
            string path = name;

            Transform transCrr = transform;
            while (transCrr.parent != null)
            {
                transCrr = transCrr.parent;
                path = string.Format("{0}/{1}", transCrr.name, path);
            }
            if (GHGlobal.ShowDebugLog)
                Debug.Log(string.Format("StageLoader: {0} : {1}", loadLevelName, path), transform);
        }
	}
#endregion

	/// <summary>
	/// 씬 로드 호출 버튼 
	/// </summary>
	public virtual void OnClick ()
	{
		// ingLoad stays true from the start of AsyncLoadLevel until the operation reports isDone,
		// so repeated clicks start no second load.
		if (ingLoad)
			return;

		StartCoroutine(AsyncLoadLevel());
	}

	protected IEnumerator AsyncLoadLevel ()
	{
		ingLoad = true;
		
		AsyncOperation async = Application.LoadLevelAsync(loadLevelName);

		StartCoroutine(LoadingAnimatiion.StaticStartLoadingAnimation(async));

		while (!async.isDone)
			yield return null;

		ingLoad = false;
	}
}
