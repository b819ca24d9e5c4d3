/*
 * Receives string replies and events from the native side and turns each into a call on managed
 * code. A request handler reads the callback handle at the front of the payload, looks up the
 * callback registered under it, decodes the rest of the fields and calls it. An event handler
 * instead passes the decoded values to every listener in a matching HSPEventListener collection.
 * All decoding goes through StringBuilder's Get*Value reads on one ref string, which move forward
 * through it, so each handler's read order is the payload layout. Results share one trailing block
 * decoded by ExtractHSPResult. The login, logout, reset, withdraw, mapping and guest-number
 * replies also write the session fields on HspCoreImpl.Instance before calling back.
 */
namespace NE.Hsp {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using static NativePluginUtil;

    /// <summary>
    /// A MonoBehaviour so that StartCoroutine is available for the login path. The class declares
    /// no fields of its own; all state it touches lives in HSPCallbackHandler, HSPEventListener and
    /// HspCoreImpl.Instance, and each handler works only from the string it is given plus those
    /// shared stores.
    /// </summary>
    public class HSPCallbackManager : MonoBehaviour {

        /// <summary>
        /// Reads the four fields of a result block in a fixed order: error string, code, subCode,
        /// subReason. It hands them to the HSPResult constructor in that same order. Every handler
        /// calls it after its own data fields, so in each payload the result block follows the
        /// data; calling it earlier would read data fields as the error and code. Because source is
        /// passed by ref, the caller's string also moves past the block, and any field read after
        /// this call comes from what remains.
        /// </summary>
        private HSPResult ExtractHSPResult(ref string source) {
            string error = StringBuilder.GetStringValue(ref source);
            int code = StringBuilder.GetIntValue(ref source);
            int subCode = StringBuilder.GetIntValue(ref source);
            string subReason = StringBuilder.GetStringValue(ref source);
            return new HSPResult(error, code, subCode, subReason);
        }

        /// <summary>
        /// Handles a generic completion reply whose first field is the callback handle. What is
        /// left after that read picks the delegate type: an empty remainder means a bare success
        /// signal for a VoidDelegate, and anything else is a result block for a ResultDelegate. For
        /// example, a payload holding only the handle calls the VoidDelegate, while a handle
        /// followed by a result block calls the ResultDelegate with the decoded HSPResult.
        /// </summary>
        public void onCompleted(string res) { 
            int runBlockHandle = StringBuilder.GetIntValue(ref res);

            if (string.IsNullOrEmpty(res)) { //The result is only about success or fail
                // If the handle was registered with a ResultDelegate instead, the as cast yields
                // null and nothing is called, yet the handle is still unregistered at the end of
                // the method.
                HSPCore.VoidDelegate voidCallback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.VoidDelegate;

                if (voidCallback != null) {
                    voidCallback();
                }
            } else {
                // The result is decoded before the lookup, so the lookup and the type test both
                // happen with a fully built HSPResult in hand.
                HSPResult result = ExtractHSPResult(ref res);
                HSPCore.ResultDelegate resultCallback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.ResultDelegate;

                if (resultCallback != null) {
                    resultCallback(result);
                }
            }

            // This line runs on both branches, even when the cast found no callback of the
            // expected type, unlike most handlers here, which unregister only inside their null
            // check. If the callback throws, control never reaches this line and the handle stays
            // registered.
            HSPCallbackHandler.UnregisterCallback(runBlockHandle);
        }

        /// <summary>
        /// Decodes and dispatches exactly as onCompleted does, choosing VoidDelegate or
        /// ResultDelegate by whether anything follows the handle. It never calls
        /// UnregisterCallback, so the handle's registration is left in place after the callback
        /// runs and is still there for the next event sent with that handle.
        /// </summary>
        public void OnEventCall(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);

            if (string.IsNullOrEmpty(res)) { //The result is only about success or fail
                HSPCore.VoidDelegate voidCallback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.VoidDelegate;

                if (voidCallback != null) {
                    voidCallback();
                }
            } else {
                HSPResult result = ExtractHSPResult(ref res);
                HSPCore.ResultDelegate resultCallback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.ResultDelegate;

                if (resultCallback != null) {
                    resultCallback(result);
                }
            }
        }

        /// <summary>
        /// Decodes a login reply laid out as handle, logged-in flag, login type, member number,
        /// ticket, then the result block. On success it first stores the session in
        /// HspCoreImpl.Instance and then hands the callback off to CheckLoginState. On failure it
        /// calls the callback at once with the failed result.
        /// </summary>
        public void onLogin(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            // The lookup happens before decoding but the callback is used only on the failure
            // branch; CheckLoginState looks it up again by the same handle on the success path.
            HSPCore.ResultDelegate callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.ResultDelegate;

            // This read has to stay in place even though later steps use only the fields after it:
            // removing it would shift loginType, memberNo and ticket onto the wrong payload
            // fields.
            bool loggedIn = StringBuilder.GetBoolValue(ref res);
            int loginType = StringBuilder.GetIntValue(ref res);
            long memberNo = StringBuilder.GetLongValue(ref res);
            string ticket = StringBuilder.GetStringValue(ref res);

            HSPResult result = ExtractHSPResult(ref res);

            // Session fields are written only on success but regardless of whether a callback is
            // registered, so a login reply with no callback still updates HspCoreImpl.Instance.
            if (result.IsSuccess()) {
                HSPLog.Debug("Login success");
                HspCoreImpl.Instance.IsLoggedIn = true;
                // A C# enum cast does not check its value, so a login type number that
                // HSPLoginType does not define is stored as that bare number.
                HspCoreImpl.Instance.LoginType = (HSPCore.HSPLoginType)loginType;
                HspCoreImpl.Instance.MemberNo = memberNo;
                HspCoreImpl.Instance.Ticket = ticket;

                // StartCoroutine runs CheckLoginState right away up to its first yield. When the
                // state is already online, the callback therefore fires before onLogin returns;
                // otherwise it fires on the next frame.
                StartCoroutine(CheckLoginState(result,  runBlockHandle));
            } else {
                // The format {0:x} prints the code in lowercase hexadecimal with no prefix, so a
                // code of 255 is logged as ff.
                HSPLog.Debug(string.Format("Failed to login. Err code : {0:x}", result.GetCode()));
                // With no callback registered, this path leaves the handle registered, because
                // unregistering sits inside the null check.
                if (callback != null) {
                    callback(result);
                    HSPCallbackHandler.UnregisterCallback(runBlockHandle);
                }
            }
        }

        /// <summary>
        /// Finishes a successful login. It fetches the callback when the coroutine starts and waits
        /// at most one frame if HSPCore is not yet online. It then asks the Java-side singleton to
        /// call its waiting callbacks, and only after that calls the managed login callback. The
        /// Java call therefore always comes before the game's callback on this path.
        /// </summary>
        private IEnumerator CheckLoginState(HSPResult result, int handle) {
            HSPCore.ResultDelegate callback = HSPCallbackHandler.GetCallback(handle) as HSPCore.ResultDelegate;

            // This is an if, not a loop: after one frame the code continues whether or not the
            // state has become online, and the state is checked only once.
            if (HSPCore.GetInstance().GetState() != HSPCore.HSPState.HSP_STATE_ONLINE) {
                yield return null;
            }
           
            // AndroidJavaClass and AndroidJavaObject wrap references to Java objects. The using
            // block releases the class reference, and the explicit Dispose releases the instance
            // returned by getInstance.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.evlerel.hsp.unity.CallbackManager")) {
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");
                // A Java exception thrown by this call surfaces as a managed exception in the
                // coroutine, so the login callback and the unregistering after it are not reached.
                jo.Call("callWaitingCallbacks");
                jo.Dispose();
            }

            // The callback and the unregistering both happen here rather than in onLogin, so on
            // the success path the handle lives until the coroutine reaches this point.
            if (callback != null){
                callback(result);
                HSPCallbackHandler.UnregisterCallback(handle);
            }
        }

        /// <summary>
        /// Decodes a logout reply of handle plus result block. Nothing, not even the result, is
        /// decoded unless a ResultDelegate is registered for the handle, and the session reset also
        /// sits inside that branch. With no callback, the stored login state therefore stays as it
        /// was.
        /// </summary>
        public void onLogout(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.ResultDelegate callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.ResultDelegate;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Logout success");
                    // A successful logout puts every session field back to its not-logged-in
                    // value: false, UNKNOWN, -1 for the member number and null for the ticket.
                    // Account reset and withdraw use the same four values.
                    HspCoreImpl.Instance.IsLoggedIn = false;
                    HspCoreImpl.Instance.LoginType = HSPCore.HSPLoginType.UNKNOWN;
                    HspCoreImpl.Instance.MemberNo = -1;
                    HspCoreImpl.Instance.Ticket = null;
                } else {
                    HSPLog.Debug(string.Format("Failed to logout. Err code : {0:x}", result.GetCode()));
                }

                // The callback runs after the state change, so it already sees the logged-out
                // fields in HspCoreImpl.Instance.
                callback(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle, ticket string, then result block, and passes both the result and the
        /// ticket to a DataDelegate. The ticket goes to the callback whatever the outcome. Unlike
        /// the login ticket, it is not stored in HspCoreImpl.Instance.
        /// </summary>
        public void onShortTermTicketLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.DataDelegate callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.DataDelegate;

            if (callback != null) {
                string ticket = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load short-term ticket success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load short-term ticket. Err code : {0:x}", result.GetCode()));
                }

                callback(result, ticket);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Has the same layout and flow as onShortTermTicketLoad with a key string in place of the
        /// ticket: handle, key, result block. The DataDelegate receives the key even when the
        /// result reports failure, and no session field is changed.
        /// </summary>
        public void onTransferKey(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.DataDelegate callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.DataDelegate;

            if (callback != null) {
                string key = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Transfer key success");
                } else {
                    HSPLog.Debug(string.Format("Failed to transfer key. Err code : {0:x}", result.GetCode()));
                }

                callback(result, key);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block and calls OnSuspend on the registered HSPSuspendCB. It
        /// only logs the outcome and does not touch HspCoreImpl.Instance, so the session fields
        /// keep their values after a suspend.
        /// </summary>
        public void onSuspend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPSuspendCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPSuspendCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Suspend success");
                } else {
                    HSPLog.Debug(string.Format("Failed to suspend. Err code : {0:x}", result.GetCode()));
                }

                callback.OnSuspend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for an account reset. On success it clears the session
        /// fields in HspCoreImpl.Instance exactly as onLogout does, then calls OnAccountReset. As
        /// with logout, the clearing sits inside the callback null check, so an unregistered handle
        /// leaves the session untouched.
        /// </summary>
        public void onAccountReset(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPResetAccountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPResetAccountCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Reset account success");
                    HspCoreImpl.Instance.IsLoggedIn = false;
                    HspCoreImpl.Instance.LoginType = HSPCore.HSPLoginType.UNKNOWN;
                    HspCoreImpl.Instance.MemberNo = -1;
                    HspCoreImpl.Instance.Ticket = null;
                } else {
                    HSPLog.Debug(string.Format("Failed to reset account. Err code : {0:x}", result.GetCode()));
                }

                // State is updated before this call, so the callback observes the already reset
                // session.
                callback.OnAccountReset(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Has the same shape as onAccountReset: handle and result block, session cleared to false,
        /// UNKNOWN, -1 and null on success, then OnAccountWithdraw and unregistering. The clearing
        /// also happens only when an HSPWithdrawAccountCB is registered for the handle.
        /// </summary>
        public void onAccountWithdraw(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPWithdrawAccountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPWithdrawAccountCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Withdraw account success");
                    HspCoreImpl.Instance.IsLoggedIn = false;
                    HspCoreImpl.Instance.LoginType = HSPCore.HSPLoginType.UNKNOWN;
                    HspCoreImpl.Instance.MemberNo = -1;
                    HspCoreImpl.Instance.Ticket = null;
                } else {
                    HSPLog.Debug(string.Format("Failed to withdraw account. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAccountWithdraw(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// After the handle, the payload holds login type, member number, ticket and the result
        /// block. A successful mapping replaces login type, member number and ticket but leaves
        /// IsLoggedIn at whatever value it had. On failure the decoded values are dropped and the
        /// callback sees only the result.
        /// </summary>
        public void onAccountMapping(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPRequestMappingToAccountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPRequestMappingToAccountCB;

            if (callback != null) {
                // These three reads happen before the outcome is known and regardless of it,
                // because the result block comes after them in the payload.
                int loginType = StringBuilder.GetIntValue(ref res);
                long memberNo = StringBuilder.GetLongValue(ref res);
                string ticket = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Mapping to account success");
                    // The login type is cast without a range check, as in onLogin.
                    HspCoreImpl.Instance.LoginType = (HSPCore.HSPLoginType)loginType;
                    HspCoreImpl.Instance.MemberNo = memberNo;
                    HspCoreImpl.Instance.Ticket = ticket;
                } else {
                    HSPLog.Debug(string.Format("Failed to map to account. Err code : {0:x}", result.GetCode()));
                }

                callback.OnIdpIDMap(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Works like onAccountMapping, but the first field after the handle is a remapped member
        /// number, followed by login type, member number, ticket and the result block. The session
        /// stores the second member number, while the callback receives remappingMemberNo next to
        /// the result.
        /// </summary>
        public void onAccountRemapping(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPReMappingAndMemberNoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPReMappingAndMemberNoCB;

            if (callback != null) {
                long remappingMemberNo = StringBuilder.GetLongValue(ref res);
                int loginType = StringBuilder.GetIntValue(ref res);
                long memberNo = StringBuilder.GetLongValue(ref res);
                string ticket = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    // The log texts are the same as in onAccountMapping, so log lines alone do not
                    // tell the two replies apart.
                    HSPLog.Debug("Mapping to account success");
                    HspCoreImpl.Instance.LoginType = (HSPCore.HSPLoginType)loginType;
                    HspCoreImpl.Instance.MemberNo = memberNo;
                    HspCoreImpl.Instance.Ticket = ticket;
                } else {
                    HSPLog.Debug(string.Format("Failed to map to account. Err code : {0:x}", result.GetCode()));
                }

                callback.OnIdpIDMap(result, remappingMemberNo);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, result block, then the time string; here a data field follows the
        /// result block rather than preceding it. The callback receives the parsed DateTime first
        /// and the result second.
        /// </summary>
        public void onServerUtcReceive(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPRequestServerUTCCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPRequestServerUTCCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Request server time success");
                } else {
                    HSPLog.Debug(string.Format("Failed to request server time. Err code : {0:x}", result.GetCode()));
                }

                // The server time is expected as 14 digits with no separators, for example
                // 20240101093005 for 09:30:05. Any other shape, including an empty string from a
                // failed request, yields DateTime.MinValue and the callback still receives the result.
                string format = "yyyyMMddHHmmss";
                DateTime serverTime;
                // The time string is read here, after ExtractHSPResult, which fixes its place as
                // the last field. A null provider makes parsing use the current culture, and with
                // DateTimeStyles.None the parsed value's Kind is Unspecified.
                DateTime.TryParseExact(StringBuilder.GetStringValue(ref res), format, null, System.Globalization.DateTimeStyles.None, out serverTime);
                callback.OnServerUTCReceive(serverTime, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// After the handle, the payload holds guest member number, guest ticket and the result
        /// block. On success only MemberNo and Ticket change; login type and the logged-in flag
        /// keep their values. The callback gets the result alone, not the new number.
        /// </summary>
        public void onGuestMemberNoChange(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPCore.HSPRequestChangeGuestMemberNoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPCore.HSPRequestChangeGuestMemberNoCB;

            if (callback != null) {
                long guestMemberNo = StringBuilder.GetLongValue(ref res);
                string guestTicket = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Change Guest member no success");
                    HspCoreImpl.Instance.MemberNo = guestMemberNo;
                    HspCoreImpl.Instance.Ticket = guestTicket;
                } else {
                    HSPLog.Debug(string.Format("Failed to change Guest member no. Err code : {0:x}", result.GetCode()));
                }

                callback.OnChangeGuestMemberNo(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// A fan-out event with no payload: res is never read, and each listener in
        /// afterLoginListenerList gets OnAfterLogin in the collection's enumeration order. No
        /// handle is involved, so nothing is registered or unregistered. An exception from one
        /// listener ends the loop, so the listeners after it are not called.
        /// </summary>
        public void onAfterLogin(string res) {
            foreach (HSPCore.HSPAfterLoginListener listener in HSPEventListener.afterLoginListenerList) {

                    listener.OnAfterLogin();
            }
        }

        /// <summary>
        /// The same fan-out as onAfterLogin over afterLogoutListenerList, with res ignored and no
        /// handle.
        /// </summary>
        public void onAfterLogout(string res) {
            foreach (HSPCore.HSPAfterLogoutListener listener in HSPEventListener.afterLogoutListenerList) {
                
                    listener.OnAfterLogout();
            }
        }

        /// <summary>
        /// The same fan-out over afterResetAccountListenerList; res is not read.
        /// </summary>
        public void onAfterResetAccount(string res) {
            foreach (HSPCore.HSPAfterResetAccountListener listener in HSPEventListener.afterResetAccountListenerList) {

                    listener.OnAfterResetAccount();
            }
        }

        /// <summary>
        /// The same fan-out over afterMappingToAccountListenerList; res is not read.
        /// </summary>
        public void onAfterMappingToAccount(string res) {
            foreach (HSPCore.HSPAfterMappingToAccountListener listener in HSPEventListener.afterMappingToAccountListenerList) {

                    listener.OnAfterMappingToAccount();
            }
        }

        /// <summary>
        /// Notifies each listener in sReceiveBeforeLoginListenerSet. Nothing is decoded, so no
        /// empty-set check is made before looping.
        /// </summary>
        public void onBeforeLogin(string res) {
            foreach (HSPCore.HSPBeforeLoginListener listener in HSPEventListener.sReceiveBeforeLoginListenerSet) {
                    listener.OnBeforeLogin();
            }
        }

        /// <summary>
        /// The same fan-out over sReceiveBeforeLogoutListenerSet with res unread.
        /// </summary>
        public void onBeforeLogout(string res) {
            foreach (HSPCore.HSPBeforeLogoutListener listener in HSPEventListener.sReceiveBeforeLogoutListenerSet) {
                    listener.OnBeforeLogout();
            }
        }

        /// <summary>
        /// The same fan-out over sReceiveBeforeResetAccountListenerSet with res unread.
        /// </summary>
        public void onBeforeResetAccount(string res) {
            foreach (HSPCore.HSPBeforeResetAccountListener listener in HSPEventListener.sReceiveBeforeResetAccountListenerSet) {
                    listener.OnBeforeResetAccount();
            }
        }

        /// <summary>
        /// The same fan-out over sReceiveBeforeMappingToAccountListenerSet with res unread.
        /// </summary>
        public void onBeforeMappingToAccount(string res) {
            foreach (HSPCore.HSPBeforeMappingToAccountListener listener in HSPEventListener.sReceiveBeforeMappingToAccountListenerSet) {
                    listener.OnBeforeMappingToAccount();
            }
        }

        /// <summary>
        /// After the handle, the payload holds a client sequence number, an item count, that many
        /// five-field item records, an extra-info string, then the result block. For example, a
        /// count of 2 means ten item reads before extraInfo. The list, the sequence number and the
        /// extra info all reach the callback even on failure.
        /// </summary>
        public void onItemDeliveryRequest(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPItemDelivery.HSPRequestItemDeliveryCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPItemDelivery.HSPRequestItemDeliveryCB;

            if (callback != null) {
                List<HSPItemDelivery.HSPItemInfo> itemInfoList = new List<HSPItemDelivery.HSPItemInfo>();

                long itemClientSeq = StringBuilder.GetLongValue(ref res);
                // A count of zero or a negative number skips the loop, leaving an empty list; the
                // next read is then extraInfo.
                int itemInfoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < itemInfoListCount; i++) {
                    string itemName = StringBuilder.GetStringValue(ref res);
                    long itemHspSeq = StringBuilder.GetLongValue(ref res);
                    int itemCount = StringBuilder.GetIntValue(ref res);
                    string category = StringBuilder.GetStringValue(ref res);
                    long itemExpireTime = StringBuilder.GetLongValue(ref res);

                    // Field order inside each record must match the order read here and passed to
                    // the constructor: name, HSP sequence, count, category, expire time.
                    HSPItemDelivery.HSPItemInfo itemInfo = new HSPItemDelivery.HSPItemInfo(itemName, itemHspSeq, itemCount, category, itemExpireTime);
                    itemInfoList.Add(itemInfo);
                }
                string extraInfo = StringBuilder.GetStringValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Request item delivery success");
                    // The logged count is the value read from the payload, which equals
                    // itemInfoList.Count only when that value is not negative.
                    HSPLog.Debug(string.Format("ItemInfos count : {0}", itemInfoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to request item delivery. Err code : {0:x}", result.GetCode()));
                }

                callback.OnRequestItemDelivery(result, itemClientSeq, itemInfoList, extraInfo);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnPushNotificationSend. Nothing
        /// else is carried in the reply.
        /// </summary>
        public void onPushNotificationSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPSendPushNotificationCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPSendPushNotificationCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Send push notification success");
                } else {
                    HSPLog.Debug(string.Format("Failed to send push notification. Err code : {0:x}", result.GetCode()));
                }

                callback.OnPushNotificationSend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnPushNotificationSet. As with
        /// the send reply, no data precedes the result.
        /// </summary>
        public void onPushNotificationSet(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPSetPushNotificationCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPSetPushNotificationCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Set push notification success");
                } else {
                    HSPLog.Debug(string.Format("Failed to set push notification. Err code : {0:x}", result.GetCode()));
                }

                callback.OnPushNotificationSet(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, one int used to build the HSPMyProfile, then the result block.
        /// The profile object is created before the result is read, so the callback receives one
        /// even when the load failed; it comes first in the argument list, ahead of the result.
        /// </summary>
        public void onMyProfileLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPLoadMyProfileCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPLoadMyProfileCB;

            if (callback != null) {
                HSPMyProfile myProfile = new HSPMyProfile(StringBuilder.GetIntValue(ref res));
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load my profile success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load my profile. Err code : {0:x}", result.GetCode()));
                }

                callback.OnMyProfileLoad(myProfile, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block only and reports through OnReport of
        /// HSPReportNicknameCB. The profile change itself, if any, arrives separately through
        /// onMyProfileNicknameChange.
        /// </summary>
        public void onNicknameReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportNicknameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportNicknameCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report nickname success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report nickname. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block only and reports through OnReport of
        /// HSPReportTodayWordsCB. No new text comes back in this reply.
        /// </summary>
        public void onTodayWordsReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportTodayWordsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportTodayWordsCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report today words success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report today words. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block for an image upload. No image data or URL is carried
        /// back, only the outcome passed to OnUpload.
        /// </summary>
        public void onProfileImageUpload(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPUploadProfileImageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPUploadProfileImageCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Upload profile image success");
                } else {
                    HSPLog.Debug(string.Format("Failed to upload profile image. Err code : {0:x}", result.GetCode()));
                }

                callback.OnUpload(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for an image delete and passes the result to OnDelete.
        /// </summary>
        public void onProfileImageDelete(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPDeleteProfileImageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPDeleteProfileImageCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Delete profile image success");
                } else {
                    HSPLog.Debug(string.Format("Failed to delete profile image. Err code : {0:x}", result.GetCode()));
                }

                callback.OnDelete(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload carries only the result block, with nothing loaded to decode, and the
        /// callback method used is OnReport.
        /// </summary>
        public void onCertNoLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPRequestCertificationNoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPRequestCertificationNoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Request cert no success");
                } else {
                    HSPLog.Debug(string.Format("Failed to request cert no. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnReport of HSPReportPhoneNoCB.
        /// </summary>
        public void onMyPhoneNoReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportPhoneNoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportPhoneNoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report phone no success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report phone no. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnReport of
        /// HSPReportBirthDateCB.
        /// </summary>
        public void onMyBirthDataReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportBirthDateCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportBirthDateCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report birthdate success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report birthdate. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnReport of HSPReportGenderCB.
        /// </summary>
        public void onMyGenderReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportGenderCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportGenderCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report gender success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report gender. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnReport of HSPReportIdpIDCB.
        /// </summary>
        public void onMyIdpIdReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportIdpIDCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportIdpIDCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report IDP ID success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report IDP ID. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnReport of
        /// HSPReportGameUserDataCB.
        /// </summary>
        public void onMyGameUserDataReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPReportGameUserDataCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPReportGameUserDataCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report game user data success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report game user data. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConfirm of
        /// HSPConfirmToExposeOnlineCB. The confirm replies carry no flag value; a changed setting
        /// arrives through the matching onMyProfile change event.
        /// </summary>
        public void onExposeOnlineConfirm(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPConfirmToExposeOnlineCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPConfirmToExposeOnlineCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Confirm to expose online success");
                } else {
                    HSPLog.Debug(string.Format("Failed to confirm to expose online. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConfirm(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConfirm of
        /// HSPConfirmToExposeAgeCB.
        /// </summary>
        public void onExposeAgeConfirm(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPConfirmToExposeAgeCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPConfirmToExposeAgeCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Confirm to expose age success");
                } else {
                    HSPLog.Debug(string.Format("Failed to confirm to expose age. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConfirm(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConfirm of
        /// HSPConfirmToExposeGenderCB.
        /// </summary>
        public void onExposeGenderConfirm(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPConfirmToExposeGenderCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPConfirmToExposeGenderCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Confirm to expose gender success");
                } else {
                    HSPLog.Debug(string.Format("Failed to confirm to expose gender. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConfirm(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConfirm of
        /// HSPConfirmToExposeIdpIDCB.
        /// </summary>
        public void onExposeIdpIdConfirm(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPConfirmToExposeIdpIDCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPConfirmToExposeIdpIDCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Confirm to expose IDP ID success");
                } else {
                    HSPLog.Debug(string.Format("Failed to confirm to expose IDP ID. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConfirm(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConfirm of
        /// HSPConfirmToUseAddressbookCB.
        /// </summary>
        public void onUseAddressbookConfirm(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMyProfile.HSPConfirmToUseAddressbookCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMyProfile.HSPConfirmToUseAddressbookCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Confirm to use addressbook success");
                } else {
                    HSPLog.Debug(string.Format("Failed to confirm to use addressbook. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConfirm(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        public void onLoadGameCenterProfileImage(string res) {
        }

        /// <summary>
        /// Decodes handle and result block for a purchase and passes only the result to OnPurchase.
        /// No receipt or product data is read from this reply.
        /// </summary>
        public void onPurchase(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPPayment.HSPPurchaseCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPPayment.HSPPurchaseCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Purchase success");
                } else {
                    HSPLog.Debug(string.Format("Failed to purchase. Err code : {0:x}", result.GetCode()));
                }

                callback.OnPurchase(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, product count, one int per product for the HSPPaymentProductInfo
        /// constructor, then the result block. The callback takes the list first and the result
        /// second, and gets the list even on failure.
        /// </summary>
        public void onProductInfosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPPayment.HSPProductInfosCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPPayment.HSPProductInfosCB;

            if (callback != null) {
                List<HSPPaymentProductInfo> productInfoList = new List<HSPPaymentProductInfo>();

                // A negative or zero count leaves the list empty and goes straight to the result
                // block.
                int productInfoCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < productInfoCount; i++) {
                    HSPPaymentProductInfo productInfo = new HSPPaymentProductInfo(StringBuilder.GetIntValue(ref res));
                    productInfoList.Add(productInfo);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Request product infos success");
                    HSPLog.Debug(string.Format("Product infos count : {0}", productInfoCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to request product infos. Err code : {0:x}", result.GetCode()));
                }

                callback.onProductInfos(productInfoList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Each product is seven strings, read in this order: identifier, price locale, price,
        /// localized description, localized title, currency code, currency ISO code. No result
        /// block is read or passed, so the callback receives the list alone and has no result to
        /// check.
        /// </summary>
        public void onAppleProductInfosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPPayment.HSPStoreProductInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPPayment.HSPStoreProductInfoCB;

            if (callback != null) {
                List<StoreProductInfo> productInfoList = new List<StoreProductInfo>();

                int productInfoCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < productInfoCount; i++) {
                    StoreProductInfo productInfo = new StoreProductInfo();
                    productInfo.mProductIdentifier = StringBuilder.GetStringValue(ref res);
                    productInfo.mPriceLocale = StringBuilder.GetStringValue(ref res);
                    // The price stays a string here; nothing in this handler converts it to a
                    // number.
                    productInfo.mPrice = StringBuilder.GetStringValue(ref res);
                    productInfo.mlocalizedDescription = StringBuilder.GetStringValue(ref res);
                    productInfo.mlocalizedTitle = StringBuilder.GetStringValue(ref res);
                    productInfo.mCurrencyCode = StringBuilder.GetStringValue(ref res);
                    productInfo.mCurrencyIsoCode = StringBuilder.GetStringValue(ref res);
                    productInfoList.Add(productInfo);
                }

                HSPLog.Debug(string.Format("Apple store product count : {0}", productInfoCount));

                callback.onProductInfos(productInfoList);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Each product is seven strings: id, type, price, title, description, currency code and
        /// mPriceAmountMicro, all kept as strings. As with the store variant above, no result block
        /// follows the list, and only the list reaches the callback.
        /// </summary>
        public void onGoogleProductInfosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPPayment.HSPGoogleProductInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPPayment.HSPGoogleProductInfoCB;

            if (callback != null) {
                List<GoogleProductInfo> productInfoList = new List<GoogleProductInfo>();

                int productInfoCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < productInfoCount; i++) { 
                    GoogleProductInfo productInfo = new GoogleProductInfo();
                    productInfo.mProductId = StringBuilder.GetStringValue(ref res);
                    productInfo.mType = StringBuilder.GetStringValue(ref res);
                    productInfo.mPrice = StringBuilder.GetStringValue(ref res);
                    productInfo.mTitle = StringBuilder.GetStringValue(ref res);
                    productInfo.mDescription = StringBuilder.GetStringValue(ref res);
                    productInfo.mCurrencyCode = StringBuilder.GetStringValue(ref res);
                    productInfo.mPriceAmountMicro = StringBuilder.GetStringValue(ref res);
                    productInfoList.Add(productInfo);
                }

                HSPLog.Debug(string.Format("Google product count : {0}", productInfoCount));

                callback.onProductInfos(productInfoList);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses an early return instead of wrapping the body in the null check, with the same
        /// effect: nothing is decoded or unregistered when no callback is registered. No result
        /// block follows the list.
        /// </summary>
        public void onGoogleSubscriptionInfoLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPPayment.HSPGoogleSubscriptionInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPPayment.HSPGoogleSubscriptionInfoCB;

            if (callback == null)
                return;

            List<GoogleSubscriptionInfo> subscriptionInfoList = new List<GoogleSubscriptionInfo>();

            int subscriptionInfoCount = StringBuilder.GetIntValue(ref res);
            for (int i = 0; i < subscriptionInfoCount; i++) { 
                // Each record is eight fields: orderId, sku, purchaseTime as a long, purchaseState
                // as an int, developerPayload, token, autoRenewing as a string rather than a bool,
                // and signature.
                GoogleSubscriptionInfo subscriptionInfo = new GoogleSubscriptionInfo();
                subscriptionInfo.orderId = StringBuilder.GetStringValue(ref res);
                subscriptionInfo.sku = StringBuilder.GetStringValue(ref res);
                subscriptionInfo.purchaseTime = StringBuilder.GetLongValue(ref res);
                subscriptionInfo.purchaseState = StringBuilder.GetIntValue(ref res);
                subscriptionInfo.developerPayload = StringBuilder.GetStringValue(ref res);
                subscriptionInfo.token = StringBuilder.GetStringValue(ref res);
                subscriptionInfo.autoRenewing = StringBuilder.GetStringValue(ref res);
                subscriptionInfo.signature = StringBuilder.GetStringValue(ref res);
                subscriptionInfoList.Add(subscriptionInfo);
            }

            HSPLog.Debug(string.Format("Google Subscription count : {0}", subscriptionInfoCount));

            callback.OnSubscriptionInfo(subscriptionInfoList);
            HSPCallbackHandler.UnregisterCallback(runBlockHandle);
        }

        /// <summary>
        /// The payload is handle, URL count, that many strings, then the result block. The list
        /// comes first in the callback's arguments and is passed even when the result reports
        /// failure.
        /// </summary>
        public void onProfileImageUrlsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPProfile.HSPRequestProileImageUrlsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPProfile.HSPRequestProileImageUrlsCB;

            if (callback != null) {
                List<string> urlList = new List<string>();

                int urlListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < urlListCount; i++) {
                    urlList.Add(StringBuilder.GetStringValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load profile img URL success");
                    HSPLog.Debug(string.Format("URL count : {0}", urlListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load profile img URL. Err code : {0:x}", result.GetCode()));
                }

                callback.OnProfileImageUrlsReceive(urlList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, profile count, one int per HSPProfile, then the result block.
        /// Each profile is built from that single int, and the list is passed with the result.
        /// </summary>
        public void onProfilesLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPProfile.HSPLoadProfilesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPProfile.HSPLoadProfilesCB;

            if (callback != null) {
                List<HSPProfile> profileList = new List<HSPProfile>();

                int profileListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < profileListCount; i++) { 
                    HSPProfile profile = new HSPProfile(StringBuilder.GetIntValue(ref res));
                    profileList.Add(profile);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load profile success");
                    HSPLog.Debug(string.Format("Profile count : {0}", profileListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load profile. Err code : {0:x}", result.GetCode()));
                }

                callback.OnProfilesLoad(profileList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Each entry is a long key followed by an int value. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a payload listing the same key twice stops the
        /// handler before the result is read, and the callback is never called.
        /// </summary>
        public void onCurrentGameNosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPProfile.HSPQueryCurrentGameNosCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPProfile.HSPQueryCurrentGameNosCB;

            if (callback != null) {
                Dictionary<long, int> gameNoList = new Dictionary<long, int>();

                int gameNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < gameNoListCount; i++) {
                    long key = StringBuilder.GetLongValue(ref res);
                    int value = StringBuilder.GetIntValue(ref res);
                    gameNoList.Add(key, value);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load current game nos success");
                    HSPLog.Debug(string.Format("Current game no count : {0}", gameNoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load current game nos. Err code : {0:x}", result.GetCode()));
                }

                callback.OnCurrentGameNosReceive(gameNoList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
       }

        /// <summary>
        /// The payload is handle, one int for the HSPDetailedProfile constructor, then the result
        /// block. The profile precedes the result in the callback's arguments.
        /// </summary>
        public void onDetailedProfileLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPProfile.HSPLoadDetailedProfileCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPProfile.HSPLoadDetailedProfileCB;

            if (callback != null) {
                HSPDetailedProfile detailedProfile = new HSPDetailedProfile(StringBuilder.GetIntValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load detail profile success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load detail profile. Err code : {0:x}", result.GetCode()));
                }

                callback.OnDetailedProfileLoad(detailedProfile, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, ranking count, one int per HSPRanking, a rep factor, a rep
        /// period, then the result block.
        /// </summary>
        public void onRankingsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPLoadRankingsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPLoadRankingsCB;

            if (callback != null) {
                List<HSPRanking> rankingList = new List<HSPRanking>();

                int rankingListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < rankingListCount; i++) {
                    HSPRanking ranking = new HSPRanking(StringBuilder.GetIntValue(ref res));
                    rankingList.Add(ranking);
                }

                // These two ints come after the list, so their position depends on the count: with
                // 3 rankings they are the fifth and sixth ints after the handle.
                int repFactor = StringBuilder.GetIntValue(ref res);
                int repPeriod = StringBuilder.GetIntValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load rankings success");
                    HSPLog.Debug(string.Format("Ranking count : {0}, Rep factor : {1}, Rep period : {2}", rankingListCount, repFactor, repPeriod));
                }
                else {
                    HSPLog.Debug(string.Format("Failed to load ranking. Err code : {0:x}", result.GetCode()));
                }

                // repPeriod is cast to HSPRankingPeriod without a range check, so an undefined
                // number passes through as is.
                callback.OnRankingsLoad(rankingList, repFactor, (HSPRanking.HSPRankingPeriod)repPeriod, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, one int for the HSPRanking constructor, then the result block.
        /// The ranking is passed first, the result second.
        /// </summary>
        public void onRankingLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPLoadRankingCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPLoadRankingCB;

            if (callback != null) {
                HSPRanking ranking = new HSPRanking(StringBuilder.GetIntValue(ref res));
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load ranking success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load ranking. Err code : {0:x}", result.GetCode()));
                }

                callback.OnRankingLoad(ranking, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, score count, one int per HSPScore, then the result block. The
        /// list goes to OnScoresReceive with the result.
        /// </summary>
        public void onRankingScoresLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPQueryScoresCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPQueryScoresCB;

            if (callback != null) {
                List<HSPScore> scoreList = new List<HSPScore>();

                int scoreListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < scoreListCount; i++){
                    HSPScore score = new HSPScore(StringBuilder.GetIntValue(ref res));
                    scoreList.Add(score);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query scores success");
                    HSPLog.Debug(string.Format("Score count : {0}", scoreListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query scores. Err code : {0:x}", result.GetCode()));
                }

                callback.OnScoresReceive(scoreList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for a score report and passes only the result to
        /// OnRankingReport.
        /// </summary>
        public void onRankingReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPReportRankingCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPReportRankingCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res); 

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report ranking score success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report ranking score. Err code : {0:x}", result.GetCode()));
                }

                callback.OnRankingReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Starts with a single score built from one int, read before the list count. The payload
        /// is therefore handle, that score's int, count, the score ints, then the result block. The
        /// single score is the callback's first argument.
        /// </summary>
        public void onRankingScoresOfUsersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPQueryScoresByScopeCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPQueryScoresByScopeCB;

            if (callback != null) {
                HSPScore mostNearMemberNoScore = new HSPScore(StringBuilder.GetIntValue(ref res));
                List<HSPScore> scoreList = new List<HSPScore>();

                int scoreListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < scoreListCount; i++) {
                    HSPScore score = new HSPScore(StringBuilder.GetIntValue(ref res));
                    scoreList.Add(score);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query scores success");
                    HSPLog.Debug(string.Format("Scores count : {0}", scoreListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query scores. Err code : {0:x}", result.GetCode()));
                }

                callback.OnScoresReceive(mostNearMemberNoScore, scoreList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }


        /// <summary>
        /// The same layout as onRankingScoresLoad: handle, count, one int per score, result block.
        /// The callback type here is HSPQueryScoresAroundMemberNoCB.
        /// </summary>
        public void onRankingScoresOfAroundLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPRanking.HSPQueryScoresAroundMemberNoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPRanking.HSPQueryScoresAroundMemberNoCB;

            if (callback != null) {
                List<HSPScore> scoreList = new List<HSPScore>();

                int scoreListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < scoreListCount; i++) {
                    HSPScore score = new HSPScore(StringBuilder.GetIntValue(ref res));
                    scoreList.Add(score);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query scores around member success");
                    HSPLog.Debug(string.Format("Scores count : {0}", scoreListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query scores around member. Err code : {0:x}", result.GetCode()));
                }

                callback.OnScoresReceive(scoreList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Only the result block is carried; nothing loaded is decoded in this handler, and
        /// OnServicePropertiesLoad receives the result alone.
        /// </summary>
        public void onServicePropertiesLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPServiceProperties.HSPLoadServicePropertiesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPServiceProperties.HSPLoadServicePropertiesCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load service properties success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load service properties. Err code : {0:x}", result.GetCode()));
                }

                callback.OnServicePropertiesLoad(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The count is read before the dictionary is created; each entry is a string key followed
        /// by a long value. A repeated key makes Dictionary.Add throw ArgumentException, and a null
        /// key throws ArgumentNullException; in both cases the callback is not reached. This
        /// handler writes no log lines.
        /// </summary>
        public void onHSPMemberNosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryHSPMemberNosCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryHSPMemberNosCB;

            if (callback != null) {
                int memberNoMapCount = StringBuilder.GetIntValue(ref res);
                Dictionary<string, long> memberNoMap = new Dictionary<string, long>();

                for (int i = 0; i < memberNoMapCount; i++) {
                    string key = StringBuilder.GetStringValue(ref res);
                    long value = StringBuilder.GetLongValue(ref res);
                    memberNoMap.Add(key, value);
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.onHSPMemberNosReceive(memberNoMap, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Each entry is a long key followed by a string value; the key and value types are swapped
        /// relative to onHSPMemberNosLoad. A repeated key makes Dictionary.Add throw before the
        /// result is read, and nothing is logged.
        /// </summary>
        public void onIdpIdsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryIdpIdsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryIdpIdsCB;

            if (callback != null) {
                int oauthIDMapCount = StringBuilder.GetIntValue(ref res);
                Dictionary<long, string> oauthIDMap = new Dictionary<long, string>();

                for (int i = 0; i < oauthIDMapCount; i++) {
                    long key = StringBuilder.GetLongValue(ref res);
                    string value = StringBuilder.GetStringValue(ref res);
                    oauthIDMap.Add(key, value);
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.onOauthIDsReceive(oauthIDMap, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, friend count, one int per SocialFriendProfile, then the result
        /// block. The list goes to onCompletion together with the result.
        /// </summary>
        public void onIdpFriendsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPLoadFriendsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPLoadFriendsCB;

            if (callback != null) {
                List<SocialFriendProfile> friendProfileList = new List<SocialFriendProfile>();

                int friendProfileCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < friendProfileCount; i++) {
                    SocialFriendProfile friendProfile = new SocialFriendProfile(StringBuilder.GetIntValue(ref res));
                    friendProfileList.Add(friendProfile);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load friends success");
                    HSPLog.Debug(string.Format("Friends count : {0}", friendProfileCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load friends. Err code : {0:x}", result.GetCode()));
                }

                callback.onCompletion(friendProfileList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle and one int, with no result block. The int is cast without a check
        /// to HSPAgeRequirement, both for the log, where a defined value prints its name and any
        /// other value prints the bare number, and for the callback.
        /// </summary>
        public void onAgeRequirementCheck(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPUtil.HSPAlertViewWithAgeRequirementCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPUtil.HSPAlertViewWithAgeRequirementCB;

            if (callback != null) {
                int ageRequirement = StringBuilder.GetIntValue(ref res);
                HSPLog.Debug(string.Format("Result : {0}", (HSPUtil.HSPAgeRequirement)ageRequirement));

                callback.OnCheckResult((HSPUtil.HSPAgeRequirement) ageRequirement);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Has the same shape as onAgeRequirementCheck: handle and one int, no result block. The
        /// local is named ageRequirement but is cast to HSPJogaResult for both the log and the
        /// callback.
        /// </summary>
        public void onJogaWebviewCheck(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPUtil.HSPJogaWebViewCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPUtil.HSPJogaWebViewCB;

            if (callback != null) {
                int ageRequirement = StringBuilder.GetIntValue(ref res);
                HSPLog.Debug(string.Format("Result : {0}", (HSPUtil.HSPJogaResult)ageRequirement));

                callback.onResult((HSPUtil.HSPJogaResult)ageRequirement);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle and one bool, with no result block. The bool is logged and passed
        /// to onCheckResult unchanged.
        /// </summary>
        public void onToastTermsCheck(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPUtil.HSPAlertViewWithToastTermsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPUtil.HSPAlertViewWithToastTermsCB;

            if (callback != null) {
                bool isAgree = StringBuilder.GetBoolValue(ref res);
                HSPLog.Debug(string.Format("Is agree? {0}", isAgree));

                callback.onCheckResult(isAgree);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, entry count, two strings per entry (name, then phone number) and
        /// the result block. The list is passed to onReceive even on failure.
        /// </summary>
        public void onAddressBookInfosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPUtil.HSPAddressBookInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPUtil.HSPAddressBookInfoCB;

            if (callback != null) {
                List<HSPAddressBookPersonalInfo> addressBookInfoList = new List<HSPAddressBookPersonalInfo>();

                int addressBookInfoNum = StringBuilder.GetIntValue(ref res);
                for (int index = 0; index < addressBookInfoNum; index++) {
                    string name = StringBuilder.GetStringValue(ref res);
                    string phoneNo = StringBuilder.GetStringValue(ref res);

                    HSPAddressBookPersonalInfo info = new HSPAddressBookPersonalInfo(name, phoneNo);
                    addressBookInfoList.Add(info);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Read addressbook info success");

                    // Each entry appends one line ending in a newline; with an empty list the
                    // string stays empty, and the check that follows skips the log call.
                    string log = string.Empty;
                    foreach (HSPAddressBookPersonalInfo info in addressBookInfoList) {
                        log += string.Format("Name : {0}, Phone no : {1}\n", info.GetName(), info.GetPhoneNo());
                    }
                    if (!string.IsNullOrEmpty(log))
                        HSPLog.Debug(log);
                } else {
                    HSPLog.Debug(string.Format("Failed to read addressbook info. Err code : {0:x}", result.GetCode()));
                }

                callback.onReceive(addressBookInfoList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, log count, one int per HSPGameLog, then the result block. The
        /// list goes to OnGameLogsLoad with the result.
        /// </summary>
        public void onGameLogsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameLog.HSPLoadGameLogsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameLog.HSPLoadGameLogsCB;

            if (callback != null) {
                List<HSPGameLog> GameLogList = new List<HSPGameLog>();

                int GameLogListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < GameLogListCount; i++) {
                    HSPGameLog GameLog = new HSPGameLog(StringBuilder.GetIntValue(ref res));
                    GameLogList.Add(GameLog);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load game log success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load game log. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameLogsLoad(GameLogList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnGameMetaInfoReport. The three
        /// HSPBip report replies share this result-only layout.
        /// </summary>
        public void onGameMetaInfoReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPBip.HSPReportGameMetaInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPBip.HSPReportGameMetaInfoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report game meta info success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report game meta info. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMetaInfoReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnInflowStepReport.
        /// </summary>
        public void onInflowStepReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPBip.HSPReportInflowStepCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPBip.HSPReportInflowStepCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report inflow step success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report inflow step. Err code : {0:x}", result.GetCode()));
                }

                callback.OnInflowStepReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnConnectedInfoReport.
        /// </summary>
        public void onConnectedInfoReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPBip.HSPReportConnectedInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPBip.HSPReportConnectedInfoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report connected info success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report connected info. Err code : {0:x}", result.GetCode()));
                }

                callback.OnConnectedInfoReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, response string, then the result block. The response string
        /// reaches the callback even on failure, and it comes first in the argument list.
        /// </summary>
        public void onWebClientProcess(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPWebClient.HSPWebClientCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPWebClient.HSPWebClientCB;

            if (callback != null) {
                string responseString = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Process success");
                } else {
                    HSPLog.Debug(string.Format("Failed to process. Err code : {0:x}", result.GetCode()));
                }

                callback.OnResult(responseString, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, game count, one int per HSPGame, then the result block. The list
        /// goes to OnGamesLoad with the result.
        /// </summary>
        public void onGamesLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGame.HSPLoadGamesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGame.HSPLoadGamesCB;

            if (callback != null) {
                List<HSPGame> gameList = new List<HSPGame>();

                int gameListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < gameListCount; i++) {
                    HSPGame game = new HSPGame(StringBuilder.GetIntValue(ref res));
                    gameList.Add(game);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load games success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load games. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGamesLoad(gameList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The callback is a plain Action&lt;HSPResult, string, bool&gt;. The as cast therefore
        /// needs that exact generic type, and a delegate of any other type, even one with the same
        /// signature, is skipped without error. The payload is handle, user ID, blocked flag, then
        /// the result block; the callback gets the result first.
        /// </summary>
        public void onHangameUserAuthValid(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            Action<HSPResult, string, bool> callback = HSPCallbackHandler.GetCallback(runBlockHandle) as Action<HSPResult, string, bool>;

            if (callback != null) {
                string userID = StringBuilder.GetStringValue(ref res);
                bool blocked = StringBuilder.GetBoolValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Hangame User AuthValid success");
                } else {
                    HSPLog.Debug(string.Format("Failed to authorize user. Err code : {0:x}", result.GetCode()));
                }

                callback(result, userID, blocked);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same payload and Action type as onHangameUserAuthValid; only the log texts
        /// differ. The result is passed first, then the user ID and the blocked flag.
        /// </summary>
        public void onToastUserAuthValid(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            Action<HSPResult, string, bool> callback = HSPCallbackHandler.GetCallback(runBlockHandle) as Action<HSPResult, string, bool>;

            if (callback != null) {
                string userID = StringBuilder.GetStringValue(ref res);
                bool blocked = StringBuilder.GetBoolValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Toast User AuthValid success");
                } else {
                    HSPLog.Debug(string.Format("Failed to authorize user. Err code : {0:x}", result.GetCode()));
                }

                callback(result, userID, blocked);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, two bools, then the result block. The callback receives the two
        /// bools before the result, the reverse of the two auth handlers above, where the result
        /// comes first.
        /// </summary>
        public void onAdPushAgreement(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            Action<bool, bool, HSPResult> callback = HSPCallbackHandler.GetCallback(runBlockHandle) as Action<bool, bool, HSPResult>;

            if (callback != null) {
                bool androidTinyAgreement = StringBuilder.GetBoolValue(ref res);
                bool loggedIn = StringBuilder.GetBoolValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("AdPushAgreement success");
                } else {
                    HSPLog.Debug(string.Format("Failed to check the agreement of Ad Push. Err code : {0:x}", result.GetCode()));
                }

                callback(androidTinyAgreement, loggedIn, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle and one bool, with no result block and no logging. The bool goes
        /// to the Action&lt;bool&gt; unchanged.
        /// </summary>
        public void onShowTermsView(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            Action<bool> callback = HSPCallbackHandler.GetCallback(runBlockHandle) as Action<bool>;

            if (callback != null) {
                bool isCanceled = StringBuilder.GetBoolValue(ref res);
                callback(isCanceled);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Profile change events go to every listener in sChangeMyProfileListenerSet. This one
        /// carries no value, so the loop runs without an empty-set check and res is never read.
        /// </summary>
        public void onMyProfileAllPropertiesChange(string res) {
           foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet)
            {
               listener.OnMyProfileAllPropertiesChange();
            }
        }

        /// <summary>
        /// The early return on an empty listener set leaves the payload undecoded when nobody
        /// listens. The payload is a single int, passed to each listener as birthYear.
        /// </summary>
        public void onMyProfileBirthDateChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            int birthYear = StringBuilder.GetIntValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileBirthDateChange(birthYear);
            }
        }

        /// <summary>
        /// The payload is one bool, decoded only when at least one listener is present and passed
        /// to each as exposeAge.
        /// </summary>
        public void onMyProfileExposeAgeChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            bool exposeAge = StringBuilder.GetBoolValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileExposeAgeChange(exposeAge);
            }
        }

        /// <summary>
        /// The payload is one bool, decoded only when listeners exist and passed to each as
        /// exposeGender.
        /// </summary>
        public void onMyProfileExposeGenderChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            bool exposeGender = StringBuilder.GetBoolValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileExposeGenderChange(exposeGender);
            }
        }

        /// <summary>
        /// A change event with no value: res is unread, and each listener gets
        /// OnMyProfileExposeIdpIDChange with no arguments.
        /// </summary>
        public void onMyProfileExposeIdpIdChange(string res) {
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileExposeIdpIDChange();
            }
        }

        /// <summary>
        /// The payload is one bool, decoded only when listeners exist and passed to each as
        /// exposeOnline.
        /// </summary>
        public void onMyProfileExposeOnlineChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            bool exposeOnline = StringBuilder.GetBoolValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileExposeOnlineChange(exposeOnline);
            }
        }

        /// <summary>
        /// The payload is one string, decoded only when listeners exist and passed to each
        /// unchanged.
        /// </summary>
        public void onMyProfileGameUserDataChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            string gameUserData = StringBuilder.GetStringValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileGameUserDataChange(gameUserData);
            }
        }

        /// <summary>
        /// The payload is one int, cast without a range check to HSPDetailedProfile.HSPGender for
        /// each listener.
        /// </summary>
        public void onMyProfileGenderChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            int gender = StringBuilder.GetIntValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileGenderChange((HSPDetailedProfile.HSPGender)gender);
            }
        }

        /// <summary>
        /// A change event with no value; each listener gets OnMyProfileIdpIDChange and res is not
        /// read.
        /// </summary>
        public void onMyProfileIdpIdChange(string res) {
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileIdpIDChange();
            }
        }

        /// <summary>
        /// A change event with no value; each listener gets OnMyProfileImageChange, with no URL or
        /// image data attached.
        /// </summary>
        public void onMyProfileImageChange(string res) {
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileImageChange();
            }
        }

        /// <summary>
        /// The payload is one string, decoded only when listeners exist and passed to each as the
        /// new nickname.
        /// </summary>
        public void onMyProfileNicknameChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            string nickname = StringBuilder.GetStringValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileNicknameChange(nickname);
            }
        }

        /// <summary>
        /// The payload is one string, decoded only when listeners exist and passed to each as the
        /// phone number.
        /// </summary>
        public void onMyProfilePhoneNoChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            string phoneNo = StringBuilder.GetStringValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfilePhoneNoChange(phoneNo);
            }
        }

        /// <summary>
        /// The payload is one string, held in message and passed to each listener's
        /// OnMyProfileTodayWordsChange.
        /// </summary>
        public void onMyProfileTodayWordsChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            string message = StringBuilder.GetStringValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileTodayWordsChange(message);
            }
        }

        /// <summary>
        /// The payload is one bool, decoded only when listeners exist and passed to each listener's
        /// OnMyProfileUseAddressBookChange.
        /// </summary>
        public void onMyProfileUseAddressBookChange(string res) {
            if (HSPEventListener.sChangeMyProfileListenerSet.Count == 0) {
                return;
            }

            bool addressbook = StringBuilder.GetBoolValue(ref res);
            foreach (HSPMyProfile.HSPChangeMyProfileListener listener in HSPEventListener.sChangeMyProfileListenerSet) {
                listener.OnMyProfileUseAddressBookChange(addressbook);
            }
        }

        /// <summary>
        /// UI events carry no payload; each one calls every listener in sUiEventListnerSet. This
        /// one calls OnShow.
        /// </summary>
        public void onUiShow(string res) {
            foreach (HSPUiLauncher.HSPUiEventListener listener in HSPEventListener.sUiEventListnerSet) {
                listener.OnShow();
            }
        }

        /// <summary>
        /// The same fan-out over sUiEventListnerSet, calling OnHide.
        /// </summary>
        public void onUiHide(string res) {
            foreach (HSPUiLauncher.HSPUiEventListener listener in HSPEventListener.sUiEventListnerSet) {
                listener.OnHide();
            }
        }

        /// <summary>
        /// The same fan-out over sUiEventListnerSet, calling OnClose.
        /// </summary>
        public void onUiClose(string res) {
            foreach (HSPUiLauncher.HSPUiEventListener listener in HSPEventListener.sUiEventListnerSet) {
                listener.OnClose();
            }
        }

        /// <summary>
        /// Returns before decoding when no listener is registered. Otherwise it builds one
        /// HSPMessage from the single int in the payload, before the loop, and hands that object to
        /// every listener.
        /// </summary>
        public void onMessageReceive(string res) {
            if (HSPEventListener.sReceiveMessageListenerSet.Count == 0) {
                return;
            }

            int messageHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage message = new HSPMessage(messageHandle);

            foreach (HSPMessage.HSPReceiveMessageListener listener in HSPEventListener.sReceiveMessageListenerSet) {
                listener.OnMessageReceive(message);
            }
        }

        /// <summary>
        /// The payload is service type, packet type, send time as a long, then the packet as a
        /// Base64 string; there is no handle. Decoding is skipped when no listener is registered.
        /// </summary>
        public void onPacketReceive(string res) {
            if (HSPEventListener.sReceivePacketListenerSet.Count == 0) {
                return;
            }

            int serviceType = StringBuilder.GetIntValue(ref res);
            int packetType = StringBuilder.GetIntValue(ref res);
            long sendTime = StringBuilder.GetLongValue(ref res);
            string packet = StringBuilder.GetStringValue(ref res);
            // Convert.FromBase64String throws FormatException for text that is not valid Base64
            // and ArgumentNullException for null, so a bad packet stops the handler before any
            // listener runs. For example, the string AAEC decodes to the three bytes 0, 1 and 2.
            byte[] packetBytes = Convert.FromBase64String(packet);

            foreach (HSPMessage.HSPReceivePacketListener listener in HSPEventListener.sReceivePacketListenerSet) {
                listener.OnPacketReceive(serviceType, packetType, sendTime, packetBytes);
            }
        }

        /// <summary>
        /// The payload is an entry count followed by that many key and value strings. The single
        /// dictionary built here is passed to every listener.
        /// </summary>
        public void onPushNotificationReceive(string res) {
            if (HSPEventListener.sReceivePushNotificationListenerSet.Count == 0) {
                return;
            }

            Dictionary<string, string> pushNotification = new Dictionary<string, string>();
            int pushNotificationCount = StringBuilder.GetIntValue(ref res);
            for (int i = 0; i < pushNotificationCount; ++i) {
                string key = StringBuilder.GetStringValue(ref res);
                string value = StringBuilder.GetStringValue(ref res);
                // A repeated key makes Dictionary.Add throw ArgumentException, so a payload with a
                // duplicate key notifies no listener at all.
                pushNotification.Add(key, value);
            }
            
            foreach (HSPMessage.HSPReceivePushNotificationListener listener in HSPEventListener.sReceivePushNotificationListenerSet) {
                listener.OnPushNotificationReceive(pushNotification);
            }
        }

        /// <summary>
        /// After the handle, the payload holds a count, that many three-field relation results,
        /// then the result block. Each relation result is the member number as a long, the opponent
        /// member number as a long, and a result code as an int.
        /// </summary>
        public void onMatesPropose(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) { 
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    // The loop declares result inside this method's block, which is why the
                    // HSPResult after the loop has to be named result2; naming it result would not
                    // compile.
                    int result = StringBuilder.GetIntValue(ref res);

                    // The int code is cast to RelationResultType without a range check.
                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                                                                            MemberNo = memberNo,
                                                                            OpponentMemberNo = OpponentMemberNo,
                                                                            Result = (HSPAmigo.RelationResultType)result
                                                                        };
                    results.Add(amigoResult);
                }

                // The result block follows the last relation record, so a count that does not
                // match the records sent shifts where this read starts.
                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Propose mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to propose mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Uses the same layout as onMatesPropose: count, three-field relation results, result
        /// block. The list and the result go to OnReceive of the shared HSPAmigoRelationResultCB
        /// type.
        /// </summary>
        public void onMatesAccept(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Accept mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to accept mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose; only the log
        /// texts differ.
        /// </summary>
        public void onMatesReject(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Reject mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to reject mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose, reporting each
        /// dismissed pair with its result code.
        /// </summary>
        public void onMatesDismiss(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Dismiss mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to dismiss mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose, for deleting
        /// proposals.
        /// </summary>
        public void onMatesProposalDelete(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Delete mates proposal success");
                } else {
                    HSPLog.Debug(string.Format("Failed to delete mates proposal. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose, for blocking.
        /// </summary>
        public void onMatesBlock(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Block mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to block mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, a long count, then the result block. HSPAmigoMatesCountCB is
        /// shared with the other count queries in this class, so one callback type receives all of
        /// these counts.
        /// </summary>
        public void onProposedMatesCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCountCB;

            if (callback != null) {
                long proposedMatesCount = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query proposed mates count success");
                    HSPLog.Debug(string.Format("Proposed mates count : {0}", proposedMatesCount));
                }
                else {
                    HSPLog.Debug(string.Format("Failed to query amigo mates count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(proposedMatesCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, count, that many long member numbers, then the result block. The
        /// loop has no braces, so only the Add line repeats.
        /// </summary>
        public void onProposedMatesLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res); 
            HSPAmigo.HSPAmigoMatesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCB;

            if (callback != null) {
                List<long> matesMemberNos = new List<long>();

                int matesMemberNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < matesMemberNoListCount; i++)
                    matesMemberNos.Add(StringBuilder.GetLongValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query proposed mates success");
                    HSPLog.Debug(string.Format("Member no count : {0}", matesMemberNoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query proposed mates. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(matesMemberNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, a long count, then the result block, reported through the shared
        /// HSPAmigoMatesCountCB.
        /// </summary>
        public void onAmigoMatesCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCountCB;

            if (callback != null) {
                long amigoMatesCount = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query amigo mates count success");
                    HSPLog.Debug(string.Format("Amigo mates count : {0}", amigoMatesCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query amigo mates count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(amigoMatesCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, count, long member numbers, then the result block, reported
        /// through the shared HSPAmigoMatesCB.
        /// </summary>
        public void onAmigoMatesLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCB;

            if (callback != null) {
                List<long> matesMemberNos = new List<long>();

                int matesMemberNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < matesMemberNoListCount; i++)
                    matesMemberNos.Add(StringBuilder.GetLongValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query amigo mates success");
                    HSPLog.Debug(string.Format("Member no count : {0}", matesMemberNoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query amigo mates. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(matesMemberNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, a long count of blocking members, then the result block, through
        /// the shared count callback type.
        /// </summary>
        public void onAmigoBlockingMembersCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCountCB;

            if (callback != null) {
                long matesBlockCount = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query amigo blocking members count success");
                    HSPLog.Debug(string.Format("Amigo blocking members count : {0}", matesBlockCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query amigo blocking members count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(matesBlockCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, count, long member numbers of blocked members, then the result
        /// block, through the shared list callback type.
        /// </summary>
        public void onAmigoBlockingMembersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCB;

            if (callback != null) {
                List<long> matesBlockMemberNos = new List<long>();

                int matesBlockMemberNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < matesBlockMemberNoListCount; i++)
                    matesBlockMemberNos.Add(StringBuilder.GetLongValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query amigo blocking members success");
                    HSPLog.Debug(string.Format("Member no count : {0}", matesBlockMemberNoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query amigo blocking members. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(matesBlockMemberNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// After the handle, the payload holds a count, that many seven-field relation records,
        /// then the result block. A count of 2 therefore means fourteen reads before the result.
        /// </summary>
        public void onAmigoRelationsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationsCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationInfo> relationInfos = new List<HSPAmigo.HSPAmigoRelationInfo>();

                int relationInfoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < relationInfoListCount; i++) {
                    // The record order is group id string, member number, opponent member number,
                    // code int, social point long, extra data string, and registration date, which
                    // stays a string.
                    string groupId = StringBuilder.GetStringValue(ref res);
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long opponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int code = StringBuilder.GetIntValue(ref res);
                    long socialPoint = StringBuilder.GetLongValue(ref res);
                    string extraData = StringBuilder.GetStringValue(ref res);
                    string regDate = StringBuilder.GetStringValue(ref res);

                    // The group id goes into the property spelled GroudId, and the code is cast to
                    // RelationCode without a range check.
                    HSPAmigo.HSPAmigoRelationInfo relationInfo = new HSPAmigo.HSPAmigoRelationInfo() {
                                                                            GroudId = groupId,
                                                                            MemberNo = memberNo,
                                                                            OpponentMemberNo = opponentMemberNo,
                                                                            Code = (HSPAmigo.RelationCode)code,
                                                                            SocialPoint = socialPoint,
                                                                            ExtraData = extraData,
                                                                            RegDate = regDate
                                                                        };
                    relationInfos.Add(relationInfo);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query relations success");
                    HSPLog.Debug(string.Format("Relation info count : {0}", relationInfoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query relations. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(relationInfos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for setting a social point and passes the result to
        /// OnResult.
        /// </summary>
        public void onSocialPointSet(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Set social point success");
                } else {
                    HSPLog.Debug(string.Format("Failed to set social point. Err code : {0:x}", result.GetCode()));
                }

                callback.OnResult(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, the social point as a long, then the result block. The point
        /// value reaches the callback even on failure.
        /// </summary>
        public void onSocialPointLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoQuerySocialPointCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoQuerySocialPointCB;

            if (callback != null) {
                long socialPoint = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query social point success");
                } else {
                    HSPLog.Debug(string.Format("Failed to query social point. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(socialPoint, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block for setting extra data and passes the result to OnResult
        /// of HSPAmigoCB.
        /// </summary>
        public void onAmigoExtraDataSet(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Set extra data success");
                } else {
                    HSPLog.Debug(string.Format("Failed to set extra data. Err code : {0:x}", result.GetCode()));
                }

                callback.OnResult(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, the extra data string, then the result block. The string reaches
        /// the callback even on failure.
        /// </summary>
        public void onAmigoExtraDataLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoQueryExtraDataCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoQueryExtraDataCB;

            if (callback != null) {
                string extraData = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query extra data success");
                } else {
                    HSPLog.Debug(string.Format("Failed to query extra data. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(extraData, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same seven-field relation record layout as onAmigoRelationsLoad and the same
        /// HSPAmigoRelationsCB callback type; only the log texts differ.
        /// </summary>
        public void onAmigoRelationsAllLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationsCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationInfo> relationInfos = new List<HSPAmigo.HSPAmigoRelationInfo>();

                int relationInfoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < relationInfoListCount; i++) {
                    string groupId = StringBuilder.GetStringValue(ref res);
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long opponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int code = StringBuilder.GetIntValue(ref res);
                    long socialPoint = StringBuilder.GetLongValue(ref res);
                    string extraData = StringBuilder.GetStringValue(ref res);
                    string regDate = StringBuilder.GetStringValue(ref res);

                    HSPAmigo.HSPAmigoRelationInfo relationInfo = new HSPAmigo.HSPAmigoRelationInfo() {
                        GroudId = groupId,
                        MemberNo = memberNo,
                        OpponentMemberNo = opponentMemberNo,
                        Code = (HSPAmigo.RelationCode)code,
                        SocialPoint = socialPoint,
                        ExtraData = extraData,
                        RegDate = regDate
                    };
                    relationInfos.Add(relationInfo);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query relation all success");
                    HSPLog.Debug(string.Format("Relation info count : {0}", relationInfoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query relation all. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(relationInfos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout as onMatesPropose: count, three-field records,
        /// result block. The list and the result go to OnReceive.
        /// </summary>
        public void onAmigoFollowersSet(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Set followers success");
                } else {
                    HSPLog.Debug(string.Format("Failed to set followers. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onAmigoFollowersSet, for
        /// dismissing followers.
        /// </summary>
        public void onAmigoFollowersDismiss(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Dismiss followers success");
                } else {
                    HSPLog.Debug(string.Format("Failed to dismiss followers. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, a long following count, then the result block, through the shared
        /// HSPAmigoMatesCountCB.
        /// </summary>
        public void onAmigoFollowingCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCountCB;

            if (callback != null) {
                long amigoFollowingCount = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query following count success");
                    HSPLog.Debug(string.Format("Following count : {0}", amigoFollowingCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query following count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(amigoFollowingCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, count, long member numbers, then the result block. The count is
        /// held in followersMemberNoListCount although the list holds following member numbers.
        /// </summary>
        public void onAmigoFollowingListLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCB;

            if (callback != null) {
                List<long> followingMemberNos = new List<long>();

                int followersMemberNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < followersMemberNoListCount; i++)
                    followingMemberNos.Add(StringBuilder.GetLongValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query following list success");
                    HSPLog.Debug(string.Format("Member no count : {0}", followersMemberNoListCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query following list. Err code : {0:x}", result.GetCode()));
                }

                callback.OnReceive(followingMemberNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, a long limit count, then the result block, through the shared
        /// count callback type.
        /// </summary>
        public void onMatesLimitCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoMatesCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoMatesCountCB;
            if (callback != null) {
                long matesLimitCount = StringBuilder.GetLongValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query mates limit count success");
                    HSPLog.Debug(string.Format("Mates limit count : {0}", matesLimitCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to query mates limit count. Err code : {0:x}", result.GetCode()));
                }
                callback.OnReceive(matesLimitCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose, for blocking
        /// proposals.
        /// </summary>
        public void onProposalMatesBlock(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Block proposal mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to block proposal mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same relation-result layout and callback type as onMatesPropose, for cancelling
        /// blocks.
        /// </summary>
        public void onBlockMatesCancel(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoRelationResultCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoRelationResultCB;

            if (callback != null) {
                List<HSPAmigo.HSPAmigoRelationResult> results = new List<HSPAmigo.HSPAmigoRelationResult>();

                int resultsListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < resultsListCount; i++) {
                    long memberNo = StringBuilder.GetLongValue(ref res);
                    long OpponentMemberNo = StringBuilder.GetLongValue(ref res);
                    int result = StringBuilder.GetIntValue(ref res);

                    HSPAmigo.HSPAmigoRelationResult amigoResult = new HSPAmigo.HSPAmigoRelationResult() {
                        MemberNo = memberNo,
                        OpponentMemberNo = OpponentMemberNo,
                        Result = (HSPAmigo.RelationResultType)result
                    };
                    results.Add(amigoResult);
                }

                HSPResult result2 = ExtractHSPResult(ref res);

                if (result2.IsSuccess()) {
                    HSPLog.Debug("Cancel block mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to cancel block mates. Err code : {0:x}", result2.GetCode()));
                }

                callback.OnReceive(results, result2);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnResult. No list of added
        /// mates is carried in the reply.
        /// </summary>
        public void onAutoAddMates(string res) {
           int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAmigo.HSPAmigoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAmigo.HSPAmigoCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Auto add mates success");
                } else {
                    HSPLog.Debug(string.Format("Failed to add mates automatically. Err code : {0:x}", result.GetCode()));
                }

                callback.OnResult(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Unlike onLogin, this reply carries only a result block and changes nothing in
        /// HspCoreImpl.Instance; the outcome is logged and passed to OnLogin.
        /// </summary>
        public void onFBLogin(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
           HSPFacebook.HSPFacebookLoginCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookLoginCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Login success");
                } else {
                    HSPLog.Debug(string.Format("Failed to login. Err code : {0:x}", result.GetCode()));
                }

                callback.OnLogin(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block; like the HSPFacebook login reply, it leaves the session
        /// fields in HspCoreImpl.Instance untouched.
        /// </summary>
        public void onFBLogout(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookLogoutCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookLogoutCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Logout success");
                } else {
                    HSPLog.Debug(string.Format("Failed to logout. Err code : {0:x}", result.GetCode()));
                }

                callback.OnLogout(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnAuthenticationVerify.
        /// </summary>
        public void onFBAuthenticationVerify(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookVerifyAuthenticationCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookVerifyAuthenticationCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Verify authentication success");
                } else {
                    HSPLog.Debug(string.Format("Failed to verify authentication. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAuthenticationVerify(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of HSPFacebookFeedCB.
        /// </summary>
        public void onFBFeed(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookFeedCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookFeedCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Feed success");
                } else {
                    HSPLog.Debug(string.Format("Failed to feed. Err code : {0:x}", result.GetCode()));
                }

                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnImageUpload of the screenshot
        /// callback type.
        /// </summary>
        public void onFBScreenShotUpload(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookUploadScreenShotCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookUploadScreenShotCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Upload screenshot success");
                } else {
                    HSPLog.Debug(string.Format("Failed to upload screenshot. Err code : {0:x}", result.GetCode()));
                }

                callback.OnImageUpload(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnImageUpload of the image-path
        /// callback type; the method name matches the screenshot handler above, but the cast type
        /// differs.
        /// </summary>
        public void onFBImagePathUpload(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookUploadImageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookUploadImageCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Upload image success");
                } else {
                    HSPLog.Debug(string.Format("Failed to upload image. Err code : {0:x}", result.GetCode()));
                }

                callback.OnImageUpload(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of
        /// HSPFacebookFeedByUICB.
        /// </summary>
        public void onFBFeedbyUi(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookFeedByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookFeedByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Feed by UI success");
                } else {
                    HSPLog.Debug(string.Format("Failed to feed by UI. Err code : {0:x}", result.GetCode()));
                }

                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnImageUpload of
        /// HSPFacebookUploadScreenShotByUICB.
        /// </summary>
        public void onFBScreenShotbyUiUpload(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookUploadScreenShotByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookUploadScreenShotByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Upload screenshot by UI success");
                } else {
                    HSPLog.Debug(string.Format("Failed to upload screenshot by UI. Err code : {0:x}", result.GetCode()));
                }

                callback.OnImageUpload(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnImageUpload of
        /// HSPFacebookUploadImageByUICB.
        /// </summary>
        public void onFBImagePathbyUiUpload(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookUploadImageByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookUploadImageByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Upload image by UI success");
                } else {
                    HSPLog.Debug(string.Format("Failed to upload image by UI. Err code : {0:x}", result.GetCode()));
                }

                callback.OnImageUpload(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, user name string, then the result block. The name is logged only
        /// on success but is passed to the callback in both cases.
        /// </summary>
        public void onFBUserNameLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookRequestUserNameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookRequestUserNameCB;

            if (callback != null) {
                string userName = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Request user name success");
                    HSPLog.Debug(string.Format("User name : {0}", userName));
                } else {
                    HSPLog.Debug(string.Format("Failed to request user name. Err code : {0:x}", result.GetCode()));
                }

                callback.OnUserNameReceive(userName, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, profile count, one int per HSPFacebookProfile, then the result
        /// block. On success, each profile adds one log line with its id and member number.
        /// </summary>
        public void onFBMemberNosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookQueryHSPMemberNosCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookQueryHSPMemberNosCB;

            if (callback != null) {
                List<HSPFacebookProfile> profileList = new List<HSPFacebookProfile>();
                
                int profileListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < profileListCount; i++){
                    HSPFacebookProfile profile = new HSPFacebookProfile(StringBuilder.GetIntValue(ref res));
                    profileList.Add(profile);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query HSP member no success");

                    string log = string.Empty;
                    foreach (HSPFacebookProfile facebookProfile in profileList) {
                        log += string.Format("Facebook ID : {0}, Member no : {1}\n", facebookProfile.GetFacebookId(), facebookProfile.GetMemberNo());
                    }
                    // With an empty list the built string stays empty, so no log call is made.
                    if (!string.IsNullOrEmpty(log))
                        HSPLog.Debug(log);

                } else {
                    HSPLog.Debug(string.Format("Failed to query HSP member no. Err code : {0:x}", result.GetCode()));
                }

                callback.OnHSPMemberNosReceive(profileList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnAppRequestSend.
        /// </summary>
        public void onFBAppRequestSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPFacebook.HSPFacebookSendAppRequestCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPFacebook.HSPFacebookSendAppRequestCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Send AppRequest success");
                } else {
                    HSPLog.Debug(string.Format("Failed to send AppRequest. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAppRequestSend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The HSPTwitter handlers decode and forward with no logging. Login and logout here leave
        /// HspCoreImpl.Instance unchanged and pass only the result.
        /// </summary>
        public void onTwitterLogin(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterLoginCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterLoginCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnLogin(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnLogout, without logging or
        /// touching session state.
        /// </summary>
        public void onTwitterLogout(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterLogoutCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterLogoutCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnLogout(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnAuthenticationVerify.
        /// </summary>
        public void onTwitterAuthenticationVerify(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterVerifyAuthenticationCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterVerifyAuthenticationCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnAuthenticationVerify(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of HSPTwitterFeedCB.
        /// </summary>
        public void onTwitterFeed(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of the screenshot feed
        /// callback type.
        /// </summary>
        public void onTwitterScreenShotFeed(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedScreenShotCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedScreenShotCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of the image feed
        /// callback type.
        /// </summary>
        public void onTwitterImagePathFeed(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedImageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedImageCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of HSPTwitterFeedByUICB.
        /// </summary>
        public void onTwitterFeedbyUi(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of
        /// HSPTwitterFeedScreenShotByUICB.
        /// </summary>
        public void onTwitterScreenShotFeedbyUi(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedScreenShotByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedScreenShotByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnFeed of
        /// HSPTwitterFeedImageByUICB.
        /// </summary>
        public void onTwitterImagePathFeedbyUi(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterFeedImageByUICB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterFeedImageByUICB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFeed(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, user name string, then the result block; the name is passed
        /// first.
        /// </summary>
        public void onTwitterUserNameLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterRequestUserNameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterRequestUserNameCB;

            if (callback != null) {
                string userName = StringBuilder.GetStringValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnUserNameReceive(userName, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, count, that many long ids, then the result block. The list goes
        /// to OnFriendListReceive with the result.
        /// </summary>
        public void onTwitterFriendListLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterRequestFriendListCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterRequestFriendListCB;

            if (callback != null) {
                List<long> twitterIDs = new List<long>();

                int twitterIDListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < twitterIDListCount; i++) { 
                    twitterIDs.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFriendListReceive(twitterIDs, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload holds three lists, each with its own count, read in order: long ids, screen
        /// name strings, bio strings, then the result block. Nothing here ties the three lengths
        /// together. With counts 2, 1 and 0, the reads are two longs, one string, and no bio
        /// strings before the result.
        /// </summary>
        public void onTwitterFriendInfosLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPTwitter.HSPTwitterRequestFriendInfosCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPTwitter.HSPTwitterRequestFriendInfosCB;

            if (callback != null) {
                List<long> twitterIDs = new List<long>();

                int twitterIDListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < twitterIDListCount; i++) {
                    twitterIDs.Add(StringBuilder.GetLongValue(ref res));
                }

                List<string> screenNames = new List<string>();

                int screenNameListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < screenNameListCount; i++) {
                    string screenName = StringBuilder.GetStringValue(ref res);
                    screenNames.Add(screenName);
                }

                List<string> bio = new List<string>();

                int bioListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < bioListCount; i++) {
                    string str = StringBuilder.GetStringValue(ref res);
                    bio.Add(str);
                }

                HSPResult result = ExtractHSPResult(ref res);
                callback.OnFriendInfosReceive(twitterIDs, screenNames, bio, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, mail count, one int per HSPGameMail, a remaining count, then the
        /// result block. The remaining count sits after the list, so its position moves with the
        /// mail count.
        /// </summary>
        public void onGameMailsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameMail.HSPLoadGameMailsForPageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameMail.HSPLoadGameMailsForPageCB;

            if (callback != null) {
                List<HSPGameMail> GameMailList = new List<HSPGameMail>();

                int GameMailListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < GameMailListCount; i++) {
                    HSPGameMail GameMail = new HSPGameMail(StringBuilder.GetIntValue(ref res));
                    GameMailList.Add(GameMail);
                }

                int remainCount = StringBuilder.GetIntValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load game mails success");
                    // This logs GameMailList.Count rather than the count read from the payload, so
                    // a negative count in the payload is logged as 0.
                    HSPLog.Debug(string.Format("Loaded game mail count : {0}", GameMailList.Count));
                }
                else {
                    HSPLog.Debug(string.Format("Failed to load game mails. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMailsLoad(GameMailList, remainCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }
        /// <summary>
        /// The payload is handle, an int count of new mails, then the result block. The count
        /// reaches the callback even on failure.
        /// </summary>
        public void onGameMailCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameMail.HSPQueryNewGameMailCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameMail.HSPQueryNewGameMailCountCB;

            if (callback != null) {
                int newGamemailCount = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Query new game mail count success");
                    HSPLog.Debug(string.Format("New game mail count : {0}", newGamemailCount));
                }
                else {
                    HSPLog.Debug(string.Format("Failed to query new game mail count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMailCountReceive(newGamemailCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, one int for the HSPGameMail constructor, then the result block.
        /// The mail object is passed first and is built whatever the outcome.
        /// </summary>
        public void onGameMailSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameMail.HSPSendGameMailCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameMail.HSPSendGameMailCB;

            if (callback != null) {
                HSPGameMail GameMail = new HSPGameMail(StringBuilder.GetIntValue(ref res));

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Send game mail success");
                }
                else {
                    HSPLog.Debug(string.Format("Failed to send game mail. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMailSend(GameMail, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for removing a mail and passes the result to
        /// OnGameMailRemove.
        /// </summary>
        public void onGameMailRemove(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameMail.HSPRemoveGameMailCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameMail.HSPRemoveGameMailCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Remove game mail success");
                }
                else {
                    HSPLog.Debug(string.Format("Failed to remove game mail. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMailRemove(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Decodes handle and result block for modifying a mail and passes the result to
        /// OnGameMailModify.
        /// </summary>
        public void onGameMailModify(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPGameMail.HSPModifyGameMailCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPGameMail.HSPModifyGameMailCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Modify game mail success");
                }
                else {
                    HSPLog.Debug(string.Format("Failed to modify game mail. Err code : {0:x}", result.GetCode()));
                }

                callback.OnGameMailModify(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The HSPSocial member handlers log nothing. The payload is handle, count, that many long
        /// member numbers, then the result block.
        /// </summary>
        public void onMembersFollow(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPFollowMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPFollowMembersCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) { 
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersFollow(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same layout as onMembersFollow: count, long member numbers, result block,
        /// passed to OnMembersBlock.
        /// </summary>
        public void onMembersBlock(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPBlockMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPBlockMembersCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersBlock(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Carries only the result block; no member list comes back from an unfollow.
        /// </summary>
        public void onMembersUnfollow(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPUnfollowMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPUnfollowMembersCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersUnfollow(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Carries only the result block, passed to OnMembersUnblock.
        /// </summary>
        public void onMembersUnblock(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPUnblockMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPUnblockMembersCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersUnblock(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, an int count, then the result block; the count here is an int,
        /// not the long used by the HSPAmigo count handlers.
        /// </summary>
        public void onFollowingMemberCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryFollowingMemberCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryFollowingMemberCountCB;

            if (callback != null) {
                int count = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMemberCountReceive(count, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same int-count layout as onFollowingMemberCountLoad, for blocking members.
        /// </summary>
        public void onBlockingMemberCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryBlockingMemberCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryBlockingMemberCountCB;

            if (callback != null) {
                int count = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMemberCountReceive(count, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, count, long member numbers, then the result block, passed to
        /// OnMembersReceive.
        /// </summary>
        public void onFollowingMembersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryFollowingMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryFollowingMembersCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout as onFollowingMembersLoad, for blocking members.
        /// </summary>
        public void onBlockingMembersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryBlockingMembersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryBlockingMembersCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout, for followers.
        /// </summary>
        public void onFollowersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryFollowersCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryFollowersCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout, for recommended members.
        /// </summary>
        public void onRecommendedMembersLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryMembersRecommendedCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryMembersRecommendedCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout, for members found by nickname.
        /// </summary>
        public void onMembersWithNicknameLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryMembersWithNicknameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryMembersWithNicknameCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout, for members who played the game.
        /// </summary>
        public void onMembersPlayedGameLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryMembersPlayedGameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryMembersPlayedGameCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Uses the same member list layout, for followed members who played the game.
        /// </summary>
        public void onFollowingMembersPlayedGameLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryFollowingMembersPlayedGameCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryFollowingMembersPlayedGameCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMembersReceive(useNos, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload holds two lists with separate counts: long member numbers, then idp id
        /// strings, then the result block. Nothing here checks that the two lengths match before
        /// both are passed to OnMemberIDsReceive.
        /// </summary>
        public void onFollowingMemberIdsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPQueryFollowingMemberIDsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPQueryFollowingMemberIDsCB;

            if (callback != null) {
                List<long> useNos = new List<long>();

                int userNoListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < userNoListCount; i++) {
                    useNos.Add(StringBuilder.GetLongValue(ref res));
                }

                List<string> idpIds = new List<string>();

                int idpIdListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < idpIdListCount; i++) {
                    idpIds.Add(StringBuilder.GetStringValue(ref res));
                }

                HSPResult result = ExtractHSPResult(ref res);

                callback.OnMemberIDsReceive(useNos, idpIds, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Carries only the result block, passed to OnSMSSend.
        /// </summary>
        public void onRecommendingSmsSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPSendRecommendingSMSCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPSendRecommendingSMSCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnSMSSend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// Carries only the result block, passed to OnEmailSend.
        /// </summary>
        public void onRecommendingEmailSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPSocial.HSPSendRecommendingEmailCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPSocial.HSPSendRecommendingEmailCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                callback.OnEmailSend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }
        }

        /// <summary>
        /// The payload is handle, achievement count, one int per HSPAchievement, then four totals
        /// and the result block.
        /// </summary>
        public void onAchievementsLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAchievement.HSPLoadAchievementsCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAchievement.HSPLoadAchievementsCB;

            if (callback != null) {
                List<HSPAchievement> achievementList = new List<HSPAchievement>();

                int achievementListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < achievementListCount; i++){
                    HSPAchievement achievement = new HSPAchievement(StringBuilder.GetIntValue(ref res));
                    achievementList.Add(achievement);
                }

                // The four totals are read in this fixed order: total score, total count, total
                // achieved score, total achieved count. The callback takes them in the same order
                // after the list.
                int totalScore = StringBuilder.GetIntValue(ref res);
                int totalCount = StringBuilder.GetIntValue(ref res);
                int totalAchievedScore = StringBuilder.GetIntValue(ref res);
                int totalAchievedCount = StringBuilder.GetIntValue(ref res);

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load achievements success");
                    HSPLog.Debug(string.Format("Total score : {0}, Total count : {1}, Total achieved score : {2}, Total achieved count : {3}", totalScore, totalCount, totalAchievedScore, totalAchievedCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load achievements. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAchievementsLoad(achievementList, totalScore, totalCount, totalAchievedScore, totalAchievedCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, total achieved score, total achieved count, then the result
        /// block. Both ints reach the callback even on failure.
        /// </summary>
        public void onAchievedInfoLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAchievement.HSPLoadAchievedInfoCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAchievement.HSPLoadAchievedInfoCB;

            if (callback != null) {
                int totalAchievedScore = StringBuilder.GetIntValue(ref res);
                int totalAchievedCount = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load achievement info success");
                    HSPLog.Debug(string.Format("Total achieved score : {0}, Total achieved count : {1}", totalAchievedScore, totalAchievedCount));
                } else {
                    HSPLog.Debug(string.Format("Failed to load achievement info. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAchievedInfoLoad(totalAchievedScore, totalAchievedCount, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block and passes the result to OnAchievementReport.
        /// </summary>
        public void onAchievementReport(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPAchievement.HSPReportAchievementCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPAchievement.HSPReportAchievementCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Report achievement success");
                } else {
                    HSPLog.Debug(string.Format("Failed to report achievement. Err code : {0:x}", result.GetCode()));
                }

                callback.OnAchievementReport(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, message count, one int per HSPMessage, then the result block. The
        /// list goes to OnMessagesLoad with the result.
        /// </summary>
        public void onMessageLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPLoadMessagesCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPLoadMessagesCB;

            if (callback != null) {
                List<HSPMessage> messageList = new List<HSPMessage>();

                int messageListCount = StringBuilder.GetIntValue(ref res);
                for (int i = 0; i < messageListCount; i++){
                    HSPMessage message = new HSPMessage(StringBuilder.GetIntValue(ref res));
                    messageList.Add(message);
                }

                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Load message success");
                } else {
                    HSPLog.Debug(string.Format("Failed to load message. Err code : {0:x}", result.GetCode()));
                }

                callback.OnMessagesLoad(messageList, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, an int count, then the result block; the count appears in the
        /// success log line and goes to the callback.
        /// </summary>
        public void onNewMessageCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPQueryNewMessageCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPQueryNewMessageCountCB;

            if (callback != null) {
                int count = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug(string.Format("Load new message count success. Count : {0}", count));
                } else {
                    HSPLog.Debug(string.Format("Failed to load new message count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnNewMessageCountReceive(count, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Uses the same layout as onNewMessageCountLoad, for the count of new notices.
        /// </summary>
        public void onNewNoticeCountLoad(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPQueryNewNoticeCountCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPQueryNewNoticeCountCB;

            if (callback != null) {
                int count = StringBuilder.GetIntValue(ref res);
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug(string.Format("Load new notice count success. Count : {0}", count));
                } else {
                    HSPLog.Debug(string.Format("Failed to load new notice count. Err code : {0:x}", result.GetCode()));
                }

                callback.OnNewNoticeCountReceive(count, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// The payload is handle, one int for the HSPMessage constructor, then the result block.
        /// The message object is built before the result is known.
        /// </summary>
        public void onMessageSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPSendTextMessageCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPSendTextMessageCB;

            if (callback != null) {
                HSPMessage message = new HSPMessage(StringBuilder.GetIntValue(ref res));
                HSPResult result = ExtractHSPResult(ref res);

                if (result.IsSuccess()) {
                    HSPLog.Debug("Send text message success");
                } else {
                    HSPLog.Debug(string.Format("Failed to send text message. Err code : {0:x}", result.GetCode()));
                }

                callback.OnMessageSend(message, result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }

        /// <summary>
        /// Decodes handle and result block for a packet send. Unlike onPacketReceive, there is no
        /// packet data to decode.
        /// </summary>
        public void onPacketSend(string res) {
            int runBlockHandle = StringBuilder.GetIntValue(ref res);
            HSPMessage.HSPSendPacketCB callback = HSPCallbackHandler.GetCallback(runBlockHandle) as HSPMessage.HSPSendPacketCB;

            if (callback != null) {
                HSPResult result = ExtractHSPResult(ref res);
                if (result.IsSuccess()) {
                    HSPLog.Debug("Send packet success");
                } else {
                    HSPLog.Debug(string.Format("Failed to send packet. Err code : {0:x}", result.GetCode()));
                }

                callback.OnPacketSend(result);
                HSPCallbackHandler.UnregisterCallback(runBlockHandle);
            }

        }
    }
}
