using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ngui카메라가 메인 ui 카메라 앞에 있음으로 ui list의 카메라를 n만큼 끄면 겹처진 ui의 경우 클릭 할수 있다.
/// 
/// </summary>
public class MenuMainItemListUI : MonoBehaviour
{    
	public static MenuMainItemListUI instance;
    private GameObject                  m_go;
    private UnityEngine.Camera[]       childCamera = new UnityEngine.Camera[2];
	// Self는 Popuplist의 Ui중 self 는 Ngui가 뒤에 있음으로 보여지지가 않음.  이를 위해 사이드 아이템중 하단에 있으며 인벤토리 다음으로 많이 쓰이는 캐릭터 ui창을 끈다.(다른 람다표현식을 써도 됨)
	// 그외 몇가지 클릭 문제가 생기면 계속 업그레이드를 결정할 것, 그외 그럴일은 없을 것이라 판단
    
    private Transform              defaultCamera;
    private GameObject             camera3;
    private GameObject             lowerCamera;
    //---------------------------------------------------------------------------------------
    private void Awake()
    {
        instance = this;
        m_go = gameObject;

        // Registers for every scene start, so the camera state is set again on each scene change;
        // the handler is removed on destroy or when the object is gone.
        StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);

		
        // This replaces the two-slot array with every camera found under this object, including
        // inactive ones, so SetActiveChild switches all of them.
        childCamera = transform.GetComponentsInChildren<UnityEngine.Camera>();
		defaultCamera = transform.Find("Camera");
		// Find returns null when the child is missing, so this throws if the prefab has no Camera3
		// or LowerCamera child.
		camera3 		= transform.Find("Camera3").gameObject;
        lowerCamera     = transform.Find("LowerCamera").gameObject;
    }
    //카메라를 끄는 함수
    public void SetActiveChild(bool state)
    {
        if (childCamera == null)
            return;

        for (int i = 0; i < childCamera.Length; ++i)
            childCamera[i].gameObject.SetActive(state);
    }
    //씬이 시작 할 때 호출된다.
    public void SceneStart()
    {
        //씬이 시작되는데 오브젝트가 없으면 반복리스트에서 제거한다.
        if (m_go == null)
        {
            // The handler removes itself when the component has been destroyed, so the repeat list
            // does not keep calling into a dead object.
            StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
            return;
        }

        //메뉴면 ui카메라를 켜준다 나머지면 꺼준다.
        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
            SetActiveChild(true);
        else
            SetActiveChild(false);
    }
    //------------------------------------------------------------------
    private void OnDestroy()
    {
        StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
    }

	internal Transform GetCameraTr ()
	{
		return defaultCamera;
	}

	internal static void SetActiveCamera3(bool state) {
		if(instance == null )
			return;

		// Static helpers go through the last instance that ran Awake, and do nothing before one
		// exists.
		instance.camera3.SetActive(state);
	}

    internal static void SetLowerCamera(bool state)
    {
        if (instance == null)
            return;

        // The lower camera and the default camera are always switched in opposite states, so only
        // one of them is active at a time.
        instance.lowerCamera.SetActive(state);
        instance.defaultCamera.gameObject.SetActive(!state);
        
    }
}
