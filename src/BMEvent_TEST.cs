/*
 * Test component that sets up and starts an in-app purchase for one attendance slot of a BM event.
 * SettingTESTIAP must run first. It stores the event info, resolves the attend-table ID and
 * product ID for the chosen slot, and labels the child text. TESTCODE_BuyIAP then hides the object
 * and asks the server to check the slot. Only on result 1 does it record the package name and last
 * table ID and call HSPPayment.Purchase; any other result shows an error message.
 */
using UnityEngine;

public class BMEvent_TEST : MonoBehaviour
{
    public BMEvent.BMEventInfomation bmInfomation;
    private TextMesh showText;
    private int _client;

    public string currentProductID = string.Empty;

    public void SettingTESTIAP(BMEvent.BMEventInfomation _info, int clientNumber)
    {
        bmInfomation = _info;
        // clientNumber indexes nAttendTableClient directly, so it must be within that array's
        // bounds.
        _client = bmInfomation.nAttendTableClient[clientNumber];
        currentProductID = string.Empty;

        // Only slots 0, 1 and 2 have a product ID; any other clientNumber leaves currentProductID
        // empty.
        switch (clientNumber)
        {
            case 0:
                currentProductID = bmInfomation.itemIDGoogle;
                break;
            case 1:
                currentProductID = bmInfomation.itemIDGoogle2;
                break;
            case 2:
                currentProductID = bmInfomation.itemIDGoogle3;
                break;
        }

        showText = transform.FindChild("BMEventText").GetComponent<TextMesh>();
        // The label shows itemTable.productID, which comes from a different field than
        // currentProductID, the ID actually purchased.
        showText.text = string.Format("attendClientNum = {0}\n{1}", _client, bmInfomation.itemTable.productID);
    }

    public void TESTCODE_BuyIAP()
    {
        // The callback captures this local, while currentProductID and _client are read from the
        // fields when the reply arrives.
        BMEvent.BMEventInfomation _info = bmInfomation;

        gameObject.SetActive(false);

        Server.MsgStruct.SMESSAGE_REQUEST_CHECK_BM_INFO CMessage = new Server.MsgStruct.SMESSAGE_REQUEST_CHECK_BM_INFO();
        CMessage.nAttendTableID = _client;

        ServerMessage.instance.SendToServer(CMessage, Definition.Protocol.CGNETMESSAGE_RESULT_CHECK_BM_INFO,
                    delegate(byte[] rb)
                    {
                        Server.MsgStruct.SMESSAGE_RESULT_CHECK_BM_INFO rMessage = new Server.MsgStruct.SMESSAGE_RESULT_CHECK_BM_INFO(rb);
                        if (GHGlobal.ShowDebugLog)
                        {
                            Debug.Log(string.Format("[SMESSAGE_RESULT_CHECK_BM_INFO]  Result packet - {0} ", rMessage.nResult));
                        }

                        if (rMessage.nResult == 1)
                        {
                            BMEvent.pacakageNameStr = _info.packageName;
                            // Written and saved before the purchase call, so the table ID is
                            // stored whatever the purchase outcome.
                            PlayerPrefs.SetInt("LastBmPurcaseTableID", _client);
                            PlayerPrefs.Save();

                            if (GHGlobal.ShowDebugLog)
                            {
                                Debug.LogWarning(string.Format("_info.itemTable.productID : [{0}],  attendID : [{1}]", currentProductID, _client));
                            }

                            HSPPayment.Purchase(currentProductID, new HspCbManager.CallbackPurchase(_info.itemTable, _client));
                        }
                        else
                        {
                            ErrorDefinition.ShowErrorConfirmMessage(rMessage.nResult, null);
                        }
                    }, true, true);
    }
}
