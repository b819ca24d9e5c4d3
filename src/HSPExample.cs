using UnityEngine;

public class HSPExample : MonoBehaviour
{
    private bool isInit = false;
    private bool isPackageSelected = false;

    [System.NonSerialized]
    public ExampleType exampleType;

    private Vector2 scrollPosition = Vector2.zero;
    private string textString = string.Empty;

    public enum ExampleType
    {
        Kakao,
        Onebuild,
        OnebuildforCN,
    }

    private void Start()
    {
        if (!this.isInit)
        {
            this.isInit = HSPCore.CreateInstance();
            SetMainViewString();
        }

        HSPGUI.ApplyResolution();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnGUI()
    {
        HSPGUI.PresetGUI();

        GUILayout.Space(5f);
        GUILayout.Box("HSP Unity SDK " + HSPUtil.HSPUnitySdkVersion + " Ver.");

        if (!isPackageSelected)
        {
            GUILayout.Space(25f);

            GUILayout.BeginVertical("Select an example", "Box");
            GUILayout.Space(40f);
            if (GUILayout.Button("HSP example for Kakao", GUILayout.Width(Screen.width), GUILayout.MinHeight(80f), GUILayout.Height(Screen.height * 0.1f)))
            {
                exampleType = ExampleType.Kakao;
                isPackageSelected = true;
            }

            if (GUILayout.Button("HSP example for Onebuild", GUILayout.Width(Screen.width), GUILayout.MinHeight(80f), GUILayout.Height(Screen.height * 0.1f)))
            {
                exampleType = ExampleType.Onebuild;
                isPackageSelected = true;
            }
            if (GUILayout.Button("HSP example for Onebuild(China)", GUILayout.Width(Screen.width), GUILayout.MinHeight(80f), GUILayout.Height(Screen.height * 0.1f)))
            {
                exampleType = ExampleType.OnebuildforCN;
                isPackageSelected = true;
            }
            GUILayout.EndVertical();
            return;
        }
        else
        {
            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();

            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Moved)
                    scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
            }

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));

            if (HSPGUI.Button("Core"))
                LoadExample<HSPCoreExample>();

            if (HSPGUI.Button("Profile"))
                LoadExample<ProfileExample>();

            if (HSPGUI.Button("Ranking"))
                LoadExample<RankingExample>();

            if (HSPGUI.Button("Purchase"))
                LoadExample<PurchaseExample>();

            if (HSPGUI.Button("Util"))
                LoadExample<UtilExample>();

            if (HSPGUI.Button("Ui"))
                LoadExample<HSPUiExample>();

            if (HSPGUI.Button("Social"))
                LoadExample<SocialExample>();

            GUILayout.EndScrollView();

            GUILayout.EndVertical();

            GUILayout.BeginVertical();

            Rect guiRect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
            GUI.TextArea(guiRect, textString);

            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }

        HSPGUI.RestoreGUI();
    }

    private void LoadExample<T>(bool isAddComponent = false) where T : MonoBehaviour
    {
        MonoBehaviour component = GetComponent<T>();

        if (component == null)
        {
            if (isAddComponent)
            {
                component = gameObject.AddComponent<T>();
            }
        }

        component.enabled = true;
        this.enabled = false;
    }

    public void SetMainViewString()
    {
        textString = HSPExampleUtil.GetDisplayConfiguration();
        
        if (HSPCore.GetInstance() != null)
        {
            textString += "\n";
            textString += ">>>> SDK Info\n";
            textString += string.Format("[HSP Unity SDK version] : {0}\n", HSPUtil.HSPUnitySdkVersion);
            textString += string.Format("[HSP Native SDK version] : {0}\n", HSPUtil.HSPNativeSdkVersion);
            textString += string.Format("[Game No] : {0}\n", HSPCore.GetInstance().GetGameNo());
            textString += string.Format("[Game ID] : {0}\n", HSPCore.GetInstance().GetGameID());
            textString += string.Format("[Game version] : {0}\n", HSPCore.GetInstance().GetGameVersion());
        }
    }
}
