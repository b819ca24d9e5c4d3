/*
 * Displays one mail in a popup and handles its reply and delete buttons. Init opens the UI and
 * looks up the child widgets once. It then fills in the sender, date, body and attachment from a
 * MailInfo, reports the mail as read to the server the first time it is shown, and unlocks delete
 * only when the attachment is received or absent. Some mail types pack several values into
 * content, separated by '&', and Init splits them to rebuild the body. Reply and delete hand the
 * mail to the MailUI singleton, and Clear empties the view and refreshes MailUI's current tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Client;
using Server;
using UnityEngine;

public class ViewMailUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }
    public override string PrefabName
    {
        get
        {
            return "ViewMail";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(0.0001066327f, -0.0001066923f, -179.5114f);
        }
    }
}

public class ViewMailUI : BasicMainUI<ViewMailUI, ViewMailUIAttribute>
{
    TextMesh m_SandUserName;
    UILabel m_ContentsText;
    TextMesh m_ReceiveDate;
    UILabel m_AttachedItemCount;
    UITexture m_AttachedItemIcon;
    UILabel m_AttachedItemName;
    UILabel m_AttachedItemExplain;

    GameObject m_ReceiveItemGroup;
    GameObject m_AfterHaveGroup;
    GameObject m_BeforeHaveGroup;
    GameObject m_BtnReply;
    GameObject m_BtnDelete;

    #region Variable
    MailInfo _MailInfo = null;
    #endregion

    #region SetPrefebs
    /// <summary>
    /// Widget lookups run once per instance; later Init calls reuse the cached references.
    /// </summary>
    bool isSettingPrefabs = false;
    void SettingPrefabs()
    {
        if (!isSettingPrefabs)
        {
            m_ContentsText = transform.FindChild("Content").GetComponent<UILabel>();
            m_SandUserName = transform.FindChild("SandUserName").GetComponent<TextMesh>();
            m_ReceiveDate = transform.FindChild("ReceiveDate").GetComponent<TextMesh>();

            // The icon texture is added as a new component rather than looked up, so running this
            // setup twice would add a second one; the flag stops that.
            m_AttachedItemIcon = transform.Find("ReceiveItemGroup/ItemIcon").gameObject.AddComponent<UITexture>();
            m_AttachedItemName = transform.Find("ReceiveItemGroup/BeforeHaveGroup/itemScale/ItemName").GetComponent<UILabel>();
            m_AttachedItemCount = transform.Find("ReceiveItemGroup/ItemCount").GetComponent<UILabel>();
            m_AttachedItemExplain = transform.Find("ReceiveItemGroup/BeforeHaveGroup/textScale/Text").GetComponent<UILabel>();

            m_ReceiveItemGroup = transform.FindChild("ReceiveItemGroup").gameObject;
            m_AfterHaveGroup = transform.FindChild("ReceiveItemGroup/AfterHaveGroup").gameObject;
            m_BeforeHaveGroup = transform.FindChild("ReceiveItemGroup/BeforeHaveGroup").gameObject;
            m_BtnReply = transform.Find("BtnReply").gameObject;
            m_BtnDelete = transform.FindChild("BtnDelete").gameObject;

            isSettingPrefabs = true;
        }
    }
    #endregion

    #region Funtion
    public void Init(MailInfo mailinfo)
    {
        // SettingPrefabs must run before any widget field below is touched.
        UIOpen(OPTION.UITween | OPTION.UICloser, null);
        SettingPrefabs();
        _MailInfo = mailinfo;

		// Reply is offered only when mailType is 0.
		m_BtnReply.SetActive(_MailInfo.mailType == 0);

        m_ReceiveDate.text = _MailInfo.sendTime.ToString();
        // Stored content holds a literal backslash followed by n, which is turned into a real
        // newline before localizing.
        m_ContentsText.text = GetLoc.Get(_MailInfo.content.Replace("\\n", "\n"));

        m_ReceiveItemGroup.SetActive(true);

        // IsReceivedItem 1 shows the after group; any other value shows the before group.
        if (_MailInfo.IsReceivedItem == 1)
        {
            m_AfterHaveGroup.SetActive(true);
            m_BeforeHaveGroup.SetActive(false);
        }
        else
        {
            m_AfterHaveGroup.SetActive(false);
            m_BeforeHaveGroup.SetActive(true);
        }

        m_AttachedItemName.text = string.Empty;
        m_AttachedItemCount.text = string.Empty;
        m_AttachedItemExplain.text = GetLoc.GetLableString("수령안내");



        #region Test
        // A maxLineCount of 0 lets the NGUI label use as many lines as the text needs.
        m_ContentsText.maxLineCount = 0;
        #endregion

        m_AttachedItemName.text = string.Empty;
        m_AttachedItemCount.text = string.Empty;
        // The returned name is localized only while IsReceivedItem is 0 and is blanked otherwise.
        m_AttachedItemName.text = RewardManager.instance.RewardTypeIconSetting_GetItemName(_MailInfo.rewardType, 0, _MailInfo.attachedItemID, _MailInfo.nRewardAdditionalInfo, m_AttachedItemIcon, null, Server.ClassType.PC_Public);

        if (_MailInfo.IsReceivedItem == 0)
        {
            m_AttachedItemName.text = TG.GetLabelString(m_AttachedItemName.text);
        }
        else m_AttachedItemName.text = string.Empty;


        // A count appears only for reward types that can exceed one and only when above 1; for
        // example, nRewardAdditionalInfo 5 shows "5", and 1 shows nothing.
        if (!RewardManager.instance.IsMaxCountOne(_MailInfo.rewardType))
        {
            if (_MailInfo.nRewardAdditionalInfo > 1)
            {
                m_AttachedItemCount.text = _MailInfo.nRewardAdditionalInfo.ToString();
            }
        }

        // rewardType -1 hides the whole attachment group and, below, also unlocks delete.
        if (_MailInfo.rewardType == -1)
        {
            m_ReceiveItemGroup.SetActive(false);
        }

        // The mail is marked read locally before the request, so reopening the same MailInfo
        // doesn't send the request again.
        if (_MailInfo.isRead == 0)
        {
            _MailInfo.isRead = 1;
            _MailInfo.receiveTime = new System.DateTime(GHGlobal.GetCurrentRealTimeTicks());
            ServerMessage.instance.ReadMailRequest(_MailInfo.mailUID, Definition.Protocol.CGNETMESSAGE_RESULT_READ_MAIL);
        }


        // Delete stays locked while the attachment is not received: the collider is disabled, and
        // the background and text drop to half alpha.
        if (_MailInfo.IsReceivedItem == 1 || _MailInfo.rewardType == -1)
        {
            m_BtnDelete.GetComponent<Collider>().enabled = true;
            m_BtnDelete.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            m_BtnDelete.transform.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
        }
        else
        {
            m_BtnDelete.GetComponent<Collider>().enabled = false;
            m_BtnDelete.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            m_BtnDelete.transform.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor(new Color(1.0f, 1.0f, 1.0f, 0.5f));
        }


        // User, news and league-invite mails show the raw nickname; every other type localizes it,
        // or uses a fixed key when it is empty.
        switch (_MailInfo.mailType)
        {
            case (int)SvrConstant.MailType.ApprovalLeagueInviteChallenge:
            case (int)SvrConstant.MailType.UserMail:
            case (int)SvrConstant.MailType.NewsMail:
                {
                    m_SandUserName.text = _MailInfo.nickname;

                    break;
                }
            default:
                {
                    m_SandUserName.text = string.IsNullOrEmpty(_MailInfo.nickname) ? GetLoc.Get("운영자") : GetLoc.Get(_MailInfo.nickname);

                    break;
                }
        }

        // FameSuccessFail content is "format&slot&value", used only with exactly three parts; for
        // example, "key&1&90" formats the localized key with the slot-1 name key and "90". An
        // unparsable or unknown slot keeps the slot-0 key.
        if (_MailInfo.mailType == (short)SvrConstant.MailType.FameSuccessFail)
        {
            String[] words = _MailInfo.content.Split('&');
            if (words.Length == 3)
            {
                string slotName = "워리어";

                int slot = 0;
                int.TryParse(words[1], out slot);
                switch (slot)
                {
                    case 0:
                        {
                            slotName = "워리어";
                        }
                        break;
                    case 1:
                        {
                            slotName = "아처";
                        }
                        break;
                    case 2:
                        {
                            slotName = "위자드";
                        }
                        break;
                }
                m_ContentsText.text = string.Format(GetLoc.Get(words[0]), GetLoc.Get(slotName), words[2]);
            }
        }
        else if (_MailInfo.mailType != (short)SvrConstant.MailType.UserMail)
        {
            // Other system mails use "name&text": with two or more parts, part 1 becomes the body
            // and part 0 replaces the attachment name, even if that name was blanked for a
            // received item.
            if (_MailInfo.mailType != (short)SvrConstant.MailType.ApprovalLeagueInviteChallenge)
            {
                String[] content = _MailInfo.content.Split('&');
                if (content.Length > 1)
                {
                    m_ContentsText.text = GetLoc.Get(content[1].Replace("\\n", "\n"));
                    m_AttachedItemName.text = content[0];
                }
            }
        }
    }

    /// <summary>
    /// Waits for the bundle coroutine to finish before fetching the icon, then switches the texture
    /// to the alpha-test shader.
    /// </summary>
    public IEnumerator Bundle_IconLoad(UITexture IconTexture, string Bundle_IconName)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(Bundle_IconName));

        IconTexture.mainTexture = TG.GetIcon(Bundle_IconName);
        IconTexture.shader = StagePropertie.AlphaTest;
    }

    void MessageReply()
    {
		if (GHGlobal.ShowDebugLog)
        Debug.Log("MessageReply");
        // The reply is composed in MailUI, so nothing happens unless that window exists.
        if (!GHSingleton<MailUI, MailUIAttribute>.IsInitInstance) return;

        if (_MailInfo == null)
            return;

        // The sender becomes the recipient; this view hides itself directly instead of going
        // through UIClose as delete does.
        FriendInfo mailReciever = new FriendInfo();
        mailReciever.friendUID = _MailInfo.sendUserUID;
        mailReciever.userNickName = _MailInfo.nickname;
        GHSingleton<MailUI, MailUIAttribute>.instance.RefreshMailReceiver(mailReciever);
        GHSingleton<MailUI, MailUIAttribute>.instance.MessageTabWrite();
        gameObject.SetActive(false);
    }

    void MessageDelete()
    {
        // MailUI performs the deletion, and UIClose then closes this view.
        GHSingleton<MailUI, MailUIAttribute>.instance.DeleteMail(_MailInfo);
        UIClose();
    }
    #endregion

    protected override bool Clear()
    {
        m_ContentsText.text = string.Empty;
        _MailInfo = null;
        GHSingleton<MailUI, MailUIAttribute>.instance.CurrentTapRefresh();

        return true;
    }
}
