using UnityEngine;
using Server;

public class MenuDungeonA : MonoBehaviour
{
    public GameObject popup;//팝업을 띄우기 위해 쓰이는 매개변수

    // Use this for initialization
    void Start()
    {
        // The popup starts hidden. StagePopup and MapClose switch it, including all its children.
        popup.SetActiveRecursively(false);
    }

    //////////////////메인메뉴로 가는 버튼
    void GoMainMenuScene()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("메인메뉴로 이동");
        }
    }

    //////////////////스테이지 팝업 버튼
    void StagePopup()
    {
        popup.SetActiveRecursively(true);
    }

    //////////////////스테이지 팝업 닫기 버튼
    void MapClose()
    {
        popup.SetActiveRecursively(false);
    }
}
