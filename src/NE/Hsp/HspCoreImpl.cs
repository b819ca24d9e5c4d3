/*
 * Implements the core login, account and service-property calls as a lazily created singleton.
 * Most methods forward to HspNativeBridge.CoreCall or CoreGet with a fixed operation number and
 * the caller's delegate. The test and access-token logins instead go through Hanoi.Orange and pass
 * their results to OnLogin, which translates Orange result codes into HSPResult codes and records
 * the login type. Init must run first: it checks that HSPUnityPlugin.ObjectName is set, copies
 * log, zone and market settings into HSPConfiguration, and then starts the native side with the
 * game's number, id, version and object name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace NE.Hsp
{
    public class HspCoreImpl
    {
        /// <summary>
        /// Created on the first read of Instance and reused on every later read.
        /// </summary>
        private static HspCoreImpl _instance = null;
        public static HspCoreImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HspCoreImpl();
                }
                return _instance;
            }
        }

        public HspCoreImpl()
        {
        }

        public Int64 MemberNo  { set; get; }
        public string Ticket { set; get; }
        public HSPCore.HSPLoginType LoginType { set; get; }
        public bool IsLoggedIn { set; get; }
        public HSPCore.HSPState State
        {
            set
            {
            }
            get
            {
                // The state is read from the native side through CoreGet index 1, and the Int32 is
                // cast to the enum.
                return (HSPCore.HSPState)HspNativeBridge.CoreGet<Int32>(1);
            }
        }
        public string GameInfoString { get { return null; } }

        public bool Init()
        {
            // Without the object name, nothing is configured and the native side is not started.
            if (string.IsNullOrEmpty(HSPUnityPlugin.ObjectName))
            {
                HSPLog.Error("The game object for HSP Unity SDK is empty.");
                return false;
            }

            HSPLog.ComponentName = "HSPUnitySDK";
            HSPLog.LogLevel = HSPUnityPlugin.LogLevel;

            // DEBUG maps to HIGH, NONE maps to NONE, and every other level, for example INFO or
            // ERROR, maps to LOW.
            switch (HSPUnityPlugin.LogLevel)
            {
                case LogLevelType.DEBUG:
                    HSPConfiguration.LogLevel = HSPLogLevelType.HIGH;
                    break;

                case LogLevelType.NONE:
                    HSPConfiguration.LogLevel = HSPLogLevelType.NONE;
                    break;

                default:
                    HSPConfiguration.LogLevel = HSPLogLevelType.LOW;
                    break;
            }

            HSPConfiguration.LaunchingZone = HSPUnityPlugin.ServiceZone;

            // Market type check.
            bool ret = true;
            // Markets are written into HSPConfiguration before the native init call. A market that
            // has no case in SetAndroidMarketAndStore leaves MarketCode and StoreId as they were.
            SetAndroidMarketAndStore(HSPUnityPlugin.AndroidMarket);
            SetIOSMarketAndStore(HSPUnityPlugin.IOSMarket);

            // Operation 0 receives the game number, id, version and object name in that order, and
            // its bool becomes Init's result.
            ret = HspNativeBridge.CoreGet<bool>(0, HSPUnityPlugin.GameNo, HSPUnityPlugin.GameId, HSPUnityPlugin.GameVersion, HSPUnityPlugin.ObjectName);
            
            // The init log is written whether the native call succeeded or not.
            WriteInitLog();
            return ret;
        }

        /// <summary>
        /// This overload takes the game identity as arguments and stores it into HSPUnityPlugin. It
        /// then derives HSPLog's level from the current HSPConfiguration.LogLevel, the reverse
        /// direction of the other overload: HIGH gives DEBUG, MIDDLE gives INFO, LOW gives ERROR,
        /// and anything else gives NONE. It does not set the market values.
        /// </summary>
        public bool Init(int gameNo, string gameId, string gameVersion, HSPLaunchingZoneType lncZone)
        {
            if (string.IsNullOrEmpty(HSPUnityPlugin.ObjectName))
            {
                HSPLog.Error("The game object for HSP Unity SDK is empty.");
                return false;
            }

            HSPLog.ComponentName = "HSPUnitySDK";

            if (HSPConfiguration.LogLevel == HSPLogLevelType.HIGH)
            {
                HSPLog.LogLevel = LogLevelType.DEBUG;
            }
            else if (HSPConfiguration.LogLevel == HSPLogLevelType.MIDDLE)
            {
                HSPLog.LogLevel = LogLevelType.INFO;
            }
            else if (HSPConfiguration.LogLevel == HSPLogLevelType.LOW)
            {
                HSPLog.LogLevel = LogLevelType.ERROR;
            }
            else
            {
                HSPLog.LogLevel = LogLevelType.NONE;
            }

            HSPUnityPlugin.GameNo = gameNo;
            HSPUnityPlugin.GameId = gameId;
            HSPUnityPlugin.GameVersion = gameVersion;

            bool ret = true;
            ret = HspNativeBridge.CoreGet<bool> (0, HSPUnityPlugin.GameNo, HSPUnityPlugin.GameId, HSPUnityPlugin.GameVersion, HSPUnityPlugin.ObjectName);
			
			WriteInitLog();
            return ret;
        }

        public void TestLogin(string uuid, HSPCore.ResultDelegate callback)
        {
            // Only the length is checked. The 36 characters of the hyphenated 8-4-4-4-12 form
            // pass, and so would any other 36-character string. A wrong length logs a warning and
            // returns without calling the callback.
            if (uuid.Length != 36)
            {
                HSPLog.Warn("Invalid parameter. Use UUID.");
                return ;
            }

            // The Orange result is routed through OnLogin, so the callback sees the same HSPResult
            // codes as the other Orange logins.
            Hanoi.Orange.TestLogin(uuid ,delegate(OrangeResult result)
                                     {
                                         OnLogin(result, callback);
                                     });
        }

        public void Login(bool useManualLogin, HSPCore.ResultDelegate callback)
        {
            // Operation 0 forwards the flag unchanged.
            HspNativeBridge.CoreCall(0, callback, useManualLogin);
        }

        public void Login(string loginType, HSPCore.ResultDelegate callback)
        {
            HSPCore.HSPOAuthProviderType type = HSPCore.HSPOAuthProviderType.GUEST;
            // Matching is case-insensitive, so "Google" selects GOOGLE. A name not listed,
            // including "guest" or an empty string, keeps the GUEST default.
            switch (loginType.ToLower())
            {
            case "facebook":
                type = HSPCore.HSPOAuthProviderType.FACEBOOK;
                break;
            case "google":
                type = HSPCore.HSPOAuthProviderType.GOOGLE;
                break;
            case "naver":
                type = HSPCore.HSPOAuthProviderType.NAVER;
                break;
            case "hangame":
                type = HSPCore.HSPOAuthProviderType.HANGAME;
                break;
            }

            // The provider is sent as its Int32 enum value under operation 1.
            HspNativeBridge.CoreCall(1, callback, (Int32)type);
        }

        public void LoginWithAccessToken(string loginType, IDictionary<string, string> datas, HSPCore.ResultDelegate callback)
        {
            // Only "hangame" and "facebook", in any letter case, are handled; any other type
            // reports code 4099 through the callback.
            if (loginType.ToLower().Equals("hangame"))
            {
                if (datas.ContainsKey("gameInfoString"))
                {
                    // Copying into a new dictionary leaves the caller's datas unchanged while
                    // accessToken is added.
                    Dictionary<string, string> parameters = new Dictionary<string, string>(datas);
                    string gameInfoString = parameters["gameInfoString"];

                    char convertor = '&';
                    // gameInfoString is read as '&'-separated key=value pairs. A pair without '='
                    // is skipped, and only the text after the first '=' becomes the value, so
                    // "P4=a=b" yields "a=b". For example, "P1=x&P4=tok" adds accessToken "tok".
                    string[] strArray = gameInfoString.Split(convertor);

                    foreach (var str in strArray)
                    {
                        int equalIdx = str.IndexOf('=');
                        if (equalIdx < 0)
                        {
                            continue;
                        }
                        string key = str.Substring(0, equalIdx);
                        string value = str.Substring(equalIdx + 1);

                        if (key.Equals("P4"))
                        {
                            // Dictionary.Add throws if accessToken is already present, which
                            // happens when datas already held that key or when P4 appears twice.
                            parameters.Add("accessToken", value);
                        }
                    }

                    // If gameInfoString is missing, no login runs and the callback receives an
                    // error result.
                    Hanoi.Orange.Login(loginType, parameters, delegate(OrangeResult result)
                        {
                            OnLogin(result, callback);
                        });
                }
                else if (callback != null)
                {
                    callback(new HSPResult("LOGINSERVICE", 1, 0, "gameInfoString is missing"));
                }
            }
            else if (loginType.ToLower().Equals("facebook"))
            {
                // Facebook data is passed to Orange as given, with no parsing.
                Hanoi.Orange.Login(loginType, datas, delegate(OrangeResult result)
                     {
                         OnLogin(result, callback);
                     });
            }
            else
            {
                callback(new HSPResult("LOGINSERVICE", 4099, 0, "Not supported login type"));
            }
        }

        public void Logout(HSPCore.ResultDelegate callback)
        {
            HspNativeBridge.CoreCall(2, callback);
        }

        public void AccountMapping(HSPCore.HSPMappingType type, bool overwrite, HSPCore.HSPReMappingAndMemberNoCB callback)
        {
            // The mapping type is sent as its Int32 value under operation 8.
            HspNativeBridge.CoreCall(8, callback, (Int32)type, overwrite);
        }

        public void AccountMapping(string mappingType, bool overwrite, IDictionary<string, string> datas, HSPCore.HSPReMappingAndMemberNoCB callback)
        {
            // datas must contain "accessToken", because the indexer throws KeyNotFoundException
            // before the native call otherwise. Only that entry of datas is sent.
            HspNativeBridge.CoreCall(16, callback, mappingType, overwrite, datas["accessToken"]);
        }
        
        public void LoadShortTermTicket(HSPCore.DataDelegate callback)
        {
            HspNativeBridge.CoreCall(11, callback);
        }

        public void LoadTransferKey(HSPCore.DataDelegate callback)
        {
            HspNativeBridge.CoreCall(12, callback);
        }

        public void TransferAccount(string transferKey, HSPCore.ResultDelegate callback)
        {
            HspNativeBridge.CoreCall(13, callback, transferKey);
        }

        public void WithdrawAccount(HSPCore.HSPWithdrawAccountCB callback)
        {
            HspNativeBridge.CoreCall(5, callback);
        }

        public void LoadServiceProperties(HSPServiceProperties.HSPLoadServicePropertiesCB callback)
        {
            HspNativeBridge.CoreCall(14, callback);
        }

        public string GetServerAddress(HSPServiceProperties.HSPServerName name)
        {
            // The server name's Int32 value selects the address through CoreGet index 4.
            return HspNativeBridge.CoreGet<string>(4, (Int32)name);
        }

        public HSPServiceProperties.HSPLaunchingState GetLaunchingState()
        {
            // CoreGet index 5 returns an Int32 that is cast to the launching-state enum.
            return (HSPServiceProperties.HSPLaunchingState)HspNativeBridge.CoreGet<Int32>(5);
        }
        
        
		/// <summary>
		/// Translates an Orange login result into an HSPResult and invokes the callback. Code 0
		/// yields success. Codes 1, 6 and 7 become LOGINSERVICE 4098, 4109 and 12289. Code 4 passes
		/// DetailCode through. Codes 101, 102, 103, 105 and 106 become LAUNCHINGSERVICE 8193, 8194,
		/// 8195, 8197 and 8198. Any other code, such as 104, becomes LOGINSERVICE 1. Every branch
		/// takes the message from the Orange result.
		/// </summary>
		public void OnLogin(OrangeResult result, HSPCore.ResultDelegate callback)
		{
			HSPResult ret = null;
			string message;
			
			if (result.Code == 0)
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", 0, 0, message);
				
				// On success, the login type comes from Hanoi.Orange.LoggedInType by exact,
				// case-sensitive comparison; any other string gives UNKNOWN.
				if (Hanoi.Orange.LoggedInType == "guest")
				{
					LoginType = HSPCore.HSPLoginType.GUEST;
				}
				else if (Hanoi.Orange.LoggedInType == "facebook")
				{
					LoginType = HSPCore.HSPLoginType.FACEBOOK;
				}
				else if (Hanoi.Orange.LoggedInType == "hangame")
				{
					LoginType = HSPCore.HSPLoginType.HANGAME;
				}
				else
				{
					LoginType = HSPCore.HSPLoginType.UNKNOWN;
				}
				
				State = HSPCore.HSPState.HSP_STATE_ONLINE;
                
			}
			else if (result.Code == 7)
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", 12289, 0, message);
			}
			else if (result.Code == 1)
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", 4098, 0, message);
			}
			else if (result.Code == 6)
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", 4109, 0, message);
			}
			else if (result.Code == 4)
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", result.DetailCode, 0, message);
			}
			else if (result.Code == 101)
			{
				message = result.Message;
				ret = new HSPResult("LAUNCHINGSERVICE", 8193, 0, message);
			}
			else if (result.Code == 102)
			{
				message = result.Message;
				ret = new HSPResult("LAUNCHINGSERVICE", 8194, 0, message);
			}
			else if (result.Code == 103)
			{
				message = result.Message;
				ret = new HSPResult("LAUNCHINGSERVICE", 8195, 0, message);
			}
			else if (result.Code == 105)
			{
				message = result.Message;
				ret = new HSPResult("LAUNCHINGSERVICE", 8197, 0, message);
			}
			else if (result.Code == 106)
			{
				message = result.Message;
				ret = new HSPResult("LAUNCHINGSERVICE", 8198, 0, message);
			}
			else
			{
				message = result.Message;
				ret = new HSPResult("LOGINSERVICE", 1, 0, message);
			}
			
			if (callback != null)
			{
				callback(ret);
			}

            // The completion log runs after the callback and on failures too, printing whatever
            // MemberNo holds at that moment.
            HSPLog.Info(string.Format("Login complete.\nMember No : {0}", MemberNo));
		}

        /// <summary>
        /// Builds three lines, the game identity from HSPUnityPlugin followed by the native and
        /// Unity SDK versions from HSPUtil, and logs them as one Info message.
        /// </summary>
        private void WriteInitLog()
        {
            string msg = string.Empty;
            msg += string.Format("Game No : {0} | ID : {1} | Version : {2}\n", HSPUnityPlugin.GameNo, HSPUnityPlugin.GameId, HSPUnityPlugin.GameVersion);
            msg += string.Format("HSP Native SDK Version : {0}\n", HSPUtil.HSPNativeSdkVersion);
            msg += string.Format("HSP unity sdk version:{0}\n", HSPUtil.HSPUnitySdkVersion);
            HSPLog.Info(msg);
        }
		
		private void SetAndroidMarketAndStore(HSPAndroidMarkets type)
		{
			// Each handled market sets both MarketCode and StoreId. ONE, COSTORE, SK, LGU, QOOK,
			// KTH, PLAYY and GETJAR have no case and change neither value.
			switch (type)
			{
				case HSPAndroidMarkets.GOOGLE:
					HSPConfiguration.MarketCode = "KG";
					HSPConfiguration.StoreId = "GG";
					break;
					
				case HSPAndroidMarkets.TSTORE:
					HSPConfiguration.MarketCode = "KS";
					HSPConfiguration.StoreId = "TS";
					break;
					
				case HSPAndroidMarkets._360:
					HSPConfiguration.MarketCode = "C3";
					HSPConfiguration.StoreId = "A1";
					break;
					
				case HSPAndroidMarkets.BAIDU:
					HSPConfiguration.MarketCode = "CB";
					HSPConfiguration.StoreId = "A3";
					break;
					
				case HSPAndroidMarkets.XIAOMI:
					HSPConfiguration.MarketCode = "CX";
					HSPConfiguration.StoreId = "A4";
					break;
					
				case HSPAndroidMarkets.UC:
					HSPConfiguration.MarketCode = "CU";
					HSPConfiguration.StoreId = "A2";
					break;
					
				case HSPAndroidMarkets.BILIBILI:
					HSPConfiguration.MarketCode = "CI";
					HSPConfiguration.StoreId = "A7";
					break;
					
				case HSPAndroidMarkets.FLYME:
					HSPConfiguration.MarketCode = "CF";
					HSPConfiguration.StoreId = "A8";
					break;

				case HSPAndroidMarkets._37:
					HSPConfiguration.MarketCode = "CA";
					HSPConfiguration.StoreId = "A9";
					break;
					
				case HSPAndroidMarkets.RAKUTEN:
					HSPConfiguration.MarketCode = "JR";
					HSPConfiguration.StoreId = "RK";
					break;
					
				case HSPAndroidMarkets.HUAWEI:
					HSPConfiguration.MarketCode = "CH";
					HSPConfiguration.StoreId = "AA";
					break;
					
				case HSPAndroidMarkets.OPPO:
					HSPConfiguration.MarketCode = "CP";
					HSPConfiguration.StoreId = "AB";
					break;
				
				case HSPAndroidMarkets.WANDOU:
					HSPConfiguration.MarketCode = "CN";
					HSPConfiguration.StoreId = "AC";
					break;

				case HSPAndroidMarkets.ANZHI:
					HSPConfiguration.MarketCode = "CZ";
					HSPConfiguration.StoreId = "AG";
					break;
					
				case HSPAndroidMarkets.OTAKU:
					HSPConfiguration.MarketCode = "CK";
					HSPConfiguration.StoreId = "AH";
					break;
				
				case HSPAndroidMarkets.OTAKUCHANNEL:
					HSPConfiguration.MarketCode = "CC";
					HSPConfiguration.StoreId = "AI";
					break;
			}
		}
		
		private void SetIOSMarketAndStore(HSPIOSMarkets type)
		{
			
		}
    }

}
