/*
 * Lets a Unity button ask the server for the next monster arena opponent. Start hides it in stage
 * mode or friendship matches, then keeps its collider off until login data is ready plus half a
 * second. Each click turns the collider off again, so only one request is sent at a time.
 * ShowCameraCB or the static ReceiveServerResult, through the instance field, turn it back on.
 */
using System.Collections;
using UnityEngine;

public class FindNextMatchPlayerButton : MonoBehaviour
{
    public static FindNextMatchPlayerButton instance;

    void OnDestroy()
    {
        // Clear only if this object is still the registered instance, so a newer button stays
        // registered.
        if(instance == this) {
            instance = null;
        }
    }

    void Awake()
    {    
        instance = this;
        // Clicks stay blocked until Start finishes waiting.
        GetComponent<Collider>().enabled = false;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage) {
            gameObject.SetActive(false);
        }
        if (GHGlobal.instance.matchPlayerInfo.matchGameType == Server.MatchGameType.FriendShipMatch) {
            gameObject.SetActive(false);
        }
        // Checks once per frame until initLoginData becomes true.
        while(!GHGlobal.instance.initLoginData == true) {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        GetComponent<Collider>().enabled = true;
    }

    void OnClick()
    {
        GetComponent<Collider>().enabled = false;

        MatchModeManager.instance.Change_isFindNextMatch(true);

        ServerMessage.instance.FindNextMatchPlayer(false, Server.MatchGameType.MonsterArenaMatch, Definition.Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER, new ServerMessage.CallBackFn(LeagueMonsterChange.OnFindMatchPlayer), true);
    }

    void NeedStaminaConfirmCB(ConfirmUI.QueryType queryType)
    {        
        ServerMessage.instance.FindNextMatchPlayer(true, Server.MatchGameType.MonsterArenaMatch, Definition.Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER, new ServerMessage.CallBackFn(LeagueMonsterChange.OnFindMatchPlayer), true);
    }

    public void ShowCameraCB(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
        GetComponent<Collider>().enabled = true;
    }

    public static void ReceiveServerResult(ConfirmUI.QueryType quaryType)
    {
        // Unity's bool check also treats a destroyed button as absent.
        if (instance) {
            instance.GetComponent<Collider>().enabled = true;
        }
    }
}
