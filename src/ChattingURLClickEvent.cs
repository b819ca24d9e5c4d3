/*
 * Turns a click on a link in a chat label into an action. The URL under the click is classified by
 * its tag, and only a party-play alarm link leads anywhere: it sends a request to enter that party
 * room when the player is free to join. Any other URL is read and ignored.
 */
using UnityEngine;

public class ChattingURLClickEvent : MonoBehaviour {

    public UILabel EventUILavel;

    private void OnClick()
    {
        if (EventUILavel != null)
        {
            // Reads the link text at the world point of the last NGUI raycast hit, which is where
            // this click landed. An empty result means no link was hit.
            string getString = EventUILavel.GetUrlAtPosition(UICamera.lastHit.point);
            if (!string.IsNullOrEmpty(getString))
            {
                URLType type = ParsingURLType(getString);

                switch (type)
                {
                    case URLType.PartyPlayAlarm:
                        // Joining is offered only from the menu, outside any party room and while
                        // no guild war is active; otherwise the click does nothing.
                        if ((StagePropertie.GameMode == GHGlobal.GameMode.Menu) && (PartyPlayManager.instance.RoomInfo == null) && !GuildWarInfo.IsActive)
                        {
                            if (GHGlobal.instance.CurrentCharacterStamina < 1)
                            {
                                // 채팅Box가 열려 있는 상태이므로 강제로 닫는다.
                                ChattingUI.instance.MessageChattingBoxOff();

                                // 스테미나 구입으로 연결
                                GHGlobal.instance.ShowStaminaBuyConfirmUI();
                                return;
                            }

                            // The room id is whatever follows once the tag is removed:
                            // "<PTALARM>1234" gives 1234. uint.Parse throws if anything but digits
                            // remains.
                            uint eid = uint.Parse(getString.Replace("<PTALARM>", string.Empty));

                            // 파티플레이 룸UI가 작동중에는 홈UI이동 없이 로비 패킷 요청
                            if(PartyPlayRoomUI.IsActive)
                            {
                                ChattingUI.instance.MessageChattingBoxOff();
                                PartyPlayManager.instance.SendEnterRoom(eid);
                            }
                            else
                            {
                                // From other screens every UI is closed first, and the enter
                                // request is passed as the callback.
                                GHGlobal.AllUiCloseCall(() => {
                                    PartyPlayManager.instance.SendEnterRoom(eid);
                                });
                            }
                        }
                        break;
                }
            }
        }
    }

    ChattingURLClickEvent.URLType ParsingURLType(string url)
    {
        if (url.Contains("<PTALARM>"))
        {
            return URLType.PartyPlayAlarm;
        }

        // URLs without the tag fall to E, which OnClick has no case for.
        return URLType.E;
    }

    enum URLType
    {
        S,
        PartyPlayAlarm,
        E
    }
}
