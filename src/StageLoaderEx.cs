using UnityEngine;

/// <summary>
/// Loader that starts loading on Awake, deriving the target scene from the currently loaded scene's
/// name.
/// </summary>
public class StageLoaderEx : StageLoader
{
    void Awake()
    {
		// Loading Level 이름을 현재 로드된 레벨 이름에서 뒤의 6글자를 잘라낸 값으로 대체한다.
		loadLevelName = Application.loadedLevelName.Substring(0, Application.loadedLevelName.Length - 6);

        // The current scene name must be at least 6 characters long, or Substring throws.
        if (GHGlobal.ShowDebugLog)
            Debug.Log(loadLevelName);

        // 해당 씬을 로드 한다.
		StartCoroutine(AsyncLoadLevel());
    }
}
