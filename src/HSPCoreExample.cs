using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public class HSPCoreExample : MonoBehaviour, HSPCore.HSPLoginCB, HSPCore.HSPLogoutCB, HSPCore.HSPReMappingAndMemberNoCB, HSPServiceProperties.HSPLoadServicePropertiesCB
{
    private int providerIndex = 0;
    private int mappingIndex = 0;

    private Vector2 scrollPosition = Vector2.zero;

    private string textString = string.Empty;

    private string FBToken = string.Empty;
    private string overwriteForTokenMapping = "N";
    private string overwrite = "N";
    private string transferKey = string.Empty;
    
    private string[] providerTypes = { HSPCore.HSPOAuthProviderType.GOOGLE.ToString(),
        HSPCore.HSPOAuthProviderType.FACEBOOK.ToString(),
        HSPCore.HSPOAuthProviderType.NAVER.ToString(),
        HSPCore.HSPOAuthProviderType.WEIXIN.ToString(),
        HSPCore.HSPOAuthProviderType.GUEST.ToString()
    };

    private string[] cnProviderTypes = { HSPCore.HSPOAuthProviderType.BAIDU.ToString(),
        HSPCore.HSPOAuthProviderType._360.ToString(),
        HSPCore.HSPOAuthProviderType.XIAOMI.ToString(),
        HSPCore.HSPOAuthProviderType.UC.ToString(),
        HSPCore.HSPOAuthProviderType.BILIBILI.ToString(),
        HSPCore.HSPOAuthProviderType.FLYME.ToString(),
        HSPCore.HSPOAuthProviderType._37.ToString(),
        HSPCore.HSPOAuthProviderType.HUAWEI.ToString(),
        HSPCore.HSPOAuthProviderType.OPPO.ToString(),
        HSPCore.HSPOAuthProviderType.WANDOU.ToString(),
        HSPCore.HSPOAuthProviderType.ANZHI.ToString(),
        HSPCore.HSPOAuthProviderType.OTAKU.ToString(),
        HSPCore.HSPOAuthProviderType.OTAKUCHANNEL.ToString(),
        HSPCore.HSPOAuthProviderType.WEIXIN.ToString()
    };

    private string[] mappingTypes = { HSPCore.HSPMappingType.GOOGLE.ToString(),
		HSPCore.HSPMappingType.NAVER.ToString(),            
        HSPCore.HSPMappingType.FACEBOOK.ToString(),
        HSPCore.HSPMappingType.WEIXIN.ToString()
    };

    private void Awake()
    {
        this.enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GetComponent<HSPExample>().enabled = true;
            this.enabled = false;
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (HSPCore.GetInstance() != null 
            && HSPCore.IsLoggedIn 
            && (isPaused == false))
        {
            HSPCore.GetInstance().Login(false, this);
        }
    }

    void OnGUI()
    {
        HSPGUI.PresetGUI();

        GUILayout.Space(10f);

        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();


        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Moved)
                scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
        }
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));

        if (HSPGUI.Button("Back to main"))
        {
            GetComponent<HSPExample>().enabled = true;
            this.enabled = false;
        }

        GUILayout.Space(10f);

        GUILayout.BeginVertical("Box");

        if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.Onebuild)
        {
            HSPGUI.LabelAndTextField("FBToken", ref FBToken);

            if (HSPGUI.Button("AccessToken Login"))
            {
                string provider = "facebook";
                Dictionary<string, string> providerInfo = new Dictionary<string, string>();
                providerInfo.Add("accessToken", FBToken);

                HSPCore.Login(provider, (HSPResult result) =>
                {
                    StringBuilder stb = new StringBuilder(HSPExampleUtil.GetDisplayHSPResult(result));
                    stb.Append("$LoggedIn type : ");
                    stb.Append(HSPCore.GetInstance().GetLoginType());
                    stb.Append("$Member No : ");
                    stb.Append(HSPCore.GetInstance().GetMemberNo());
                    textString = stb.ToString();
                }, providerInfo);
            }

            HSPGUI.LabelAndTextField("Overwrite?(Y/N)", ref overwriteForTokenMapping);

            if (HSPGUI.Button("AccessToken Mapping"))
            {
                string provider = "facebook";
                Dictionary<string, string> providerInfo = new Dictionary<string, string>();
                providerInfo.Add("accessToken", FBToken);

                if (overwriteForTokenMapping.ToUpper() == "Y")
                {
                    HSPCore.GetInstance().RequestMappingToAccount(provider, true, providerInfo, this);
                }
                else
                {
                    HSPCore.GetInstance().RequestMappingToAccount(provider, false, providerInfo, this);
                }
            }
            GUILayout.EndVertical();

            GUILayout.Space(10f);

            GUILayout.BeginVertical("Box");
            providerIndex = HSPGUI.SelectionGrid(providerIndex, providerTypes, 1, GUILayout.Width(Screen.width / 2));

            if (HSPGUI.Button("Login"))
            {
                HSPCore.HSPOAuthProviderType selectedProvider = ConvertToProviderType(providerIndex);
                HSPCore.GetInstance().Login(selectedProvider, this);
            }
        }

        if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.Kakao)
        {
            if (HSPGUI.Button("Login"))
            {
                HSPCore.GetInstance().Login(true, this);
            }
        }

        if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.OnebuildforCN)
        {
            providerIndex = HSPGUI.SelectionGrid(providerIndex, cnProviderTypes, 1, GUILayout.Width(Screen.width / 2));

            if (HSPGUI.Button("Login"))
            {
                HSPCore.HSPOAuthProviderType selectedProvider = ConvertToCnProviderType(providerIndex);
                HSPCore.GetInstance().Login(selectedProvider, this);
            }
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical("Box");

        if (HSPGUI.Button("Logout"))
        {
            HSPCore.GetInstance().Logout(this);
        }
        GUILayout.EndVertical();

        if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.Kakao)
        {
            GUILayout.BeginVertical("Box");

            HSPGUI.LabelAndTextField("Overwrite?(Y/N)", ref overwrite);

            if (HSPGUI.Button("Account Mapping"))
            {
                if (overwrite.ToUpper() == "Y")
                {
                    HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.KAKAO, true, this);
                }
                else
                {
                    HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.KAKAO, false, this);
                }
            }
            GUILayout.EndVertical();
        }
        else if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.Onebuild)
        {
            GUILayout.BeginVertical("Box");
            mappingIndex = HSPGUI.SelectionGrid(mappingIndex, mappingTypes, 1, GUILayout.Width(Screen.width / 2));

            HSPGUI.LabelAndTextField("Overwrite?(Y/N)", ref overwrite);

            if (HSPGUI.Button("Account Mapping"))
            {
                HSPCore.HSPMappingType selectedMapping = ConvertToMappingType(mappingIndex);
                if (overwrite.ToUpper() == "Y")
                {
                    HSPCore.GetInstance().RequestMappingToAccount(selectedMapping, true, this);
                }
                else
                {
                    HSPCore.GetInstance().RequestMappingToAccount(selectedMapping, false, this);
                }
            }
            GUILayout.EndVertical();
        }

        GUILayout.BeginVertical("Box");

        if (HSPGUI.Button("Load service\n properties"))
        {
            HSPCore.GetInstance().GetServiceProperties().LoadServiceProperties(this);
        }

        GUILayout.EndVertical();

        if (this.GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.Onebuild)
        {
            GUILayout.BeginVertical("Box");

            if (HSPGUI.Button("Load\n transfer key"))
            {
                HSPCore.GetInstance().LoadTransferKey((HSPResult result, string key) =>
                {
                    textString = HSPExampleUtil.GetDisplayHSPResult(result);
                    if (result.IsSuccess())
                    {
                        textString += HSPExampleUtil.GetDisplayCallbackResult("Transfer key", key);
                    }
                });

            }

            GUILayout.EndVertical();


            GUILayout.BeginVertical("Box");
            HSPGUI.LabelAndTextField("Transfer key", ref transferKey);
            if (HSPGUI.Button("Transfer account"))
            {
                HSPCore.GetInstance().TransferAccount(transferKey, (HSPResult result) =>
                {
                    textString = HSPExampleUtil.GetDisplayHSPResult(result);
                });
            }
            GUILayout.EndVertical();


        }



         GUILayout.EndScrollView();

        GUILayout.EndVertical();

        GUILayout.BeginVertical();

        Rect guiRect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
        GUI.TextArea(guiRect, textString);

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        HSPGUI.RestoreGUI();
    }

    private HSPCore.HSPOAuthProviderType ConvertToProviderType(int index)
    {
        HSPCore.HSPOAuthProviderType providerType = HSPCore.HSPOAuthProviderType.GUEST;

        switch (index)
        {
            case 0:
                providerType = HSPCore.HSPOAuthProviderType.GOOGLE;
                break;
            case 1:
                providerType = HSPCore.HSPOAuthProviderType.FACEBOOK;
                break;
            case 2:
                providerType = HSPCore.HSPOAuthProviderType.NAVER;
                break;
            case 3:
                providerType = HSPCore.HSPOAuthProviderType.WEIXIN;
                break;
            default:
                break;
        }
        return providerType;
    }

    private HSPCore.HSPOAuthProviderType ConvertToCnProviderType(int index)
    {
        HSPCore.HSPOAuthProviderType providerType = HSPCore.HSPOAuthProviderType.GUEST;

        switch (index)
        {
            case 0:
                providerType = HSPCore.HSPOAuthProviderType.BAIDU;
                break;
            case 1:
                providerType = HSPCore.HSPOAuthProviderType._360;
                break;
            case 2:
                providerType = HSPCore.HSPOAuthProviderType.XIAOMI;
                break;
            case 3:
                providerType = HSPCore.HSPOAuthProviderType.UC;
                break;
            case 4:
                providerType = HSPCore.HSPOAuthProviderType.BILIBILI;
                break;
            case 5:
                providerType = HSPCore.HSPOAuthProviderType.FLYME;
                break;
            case 6:
                providerType = HSPCore.HSPOAuthProviderType._37;
                break;
            case 7:
                providerType = HSPCore.HSPOAuthProviderType.HUAWEI;
                break;
            case 8:
                providerType = HSPCore.HSPOAuthProviderType.OPPO;
                break;
            case 9:
                providerType = HSPCore.HSPOAuthProviderType.WANDOU;
                break;
            case 10:
                providerType = HSPCore.HSPOAuthProviderType.ANZHI;
                break;
            case 11:
                providerType = HSPCore.HSPOAuthProviderType.OTAKU;
                break;
            case 12:
                providerType = HSPCore.HSPOAuthProviderType.OTAKUCHANNEL;
                break;
            case 13:
                providerType = HSPCore.HSPOAuthProviderType.WEIXIN;
                break;
            default:
                break;
        }
        return providerType;
    }

    private HSPCore.HSPMappingType ConvertToMappingType(int index)
    {
		HSPCore.HSPMappingType mappingType = HSPCore.HSPMappingType.FACEBOOK;

        switch (index)
        {
            case 0:
                mappingType = HSPCore.HSPMappingType.GOOGLE;
                break;
            case 1:
                mappingType = HSPCore.HSPMappingType.NAVER;
                break;
            case 3:
                mappingType = HSPCore.HSPMappingType.WEIXIN;
                break;
            default:
                break;
        }
        return mappingType;
    }

    #region LoginCB Implements

    public void OnLogin(HSPResult result, bool isPlayable)
    {
        textString = HSPExampleUtil.GetDisplayHSPResult(result);

        if (result.IsSuccess())
        {
            if (isPlayable)
            {
                textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", HSPCore.GetInstance().GetMemberNo());
                textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket", HSPCore.GetInstance().GetTicket());
                textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", HSPCore.IsLoggedIn);
                textString += HSPExampleUtil.GetDisplayCallbackResult("Login type", HSPCore.GetInstance().GetLoginType());
            }
        }
    }

    #endregion

    #region LogoutCB Implements

    public void OnLogout(HSPResult result)
    {
        textString = HSPExampleUtil.GetDisplayHSPResult(result);

        textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", HSPCore.IsLoggedIn);
    }

    #endregion

    #region HSPReMappingAndMemberNoCB Implements
    public void OnIdpIDMap(HSPResult result, long prevMemberNo)
    {
        textString = HSPExampleUtil.GetDisplayHSPResult(result);

        if (result.IsSuccess())
        {

            textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", HSPCore.GetInstance().GetMemberNo());
            textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket", HSPCore.GetInstance().GetTicket());
            textString += HSPExampleUtil.GetDisplayCallbackResult("Login type", HSPCore.GetInstance().GetLoginType());
        }
        else if (result.GetCode() == 1310829)
        {

            textString += HSPExampleUtil.GetDisplayCallbackResult("Previous Member No", prevMemberNo);
        }
    }
    #endregion

    #region HSPServicePropertiesCB Implements
    public void OnServicePropertiesLoad(HSPResult result)
    {
        textString = HSPExampleUtil.GetDisplayHSPResult(result);
    }
    #endregion
}
