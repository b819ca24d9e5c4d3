/*
 * Fills one row of the match record list from a BattleLogInfo. It shows the opponent's name, a
 * victory or defeat sprite with the points earned, how long ago the match was, and icons for up to
 * five enemy guardians. Init sets every field itself and switches on the row's drag component only
 * when the list scrolls. OnDestroy releases each guardian icon texture.
 */
using UnityEngine;
using System;

public class LeagueMatchRecordItem : MonoBehaviour {
    TextMesh enamyName;
    UISprite resultIcon;
    TextMesh matchTime;
    UILabel getPoint;
    /// <summary>
    /// One slot for each child from GuardianIcon1 to GuardianIcon5.
    /// </summary>
    UITexture[] guardianIcon = new UITexture[5];

    void Awake()
    {
        enamyName    = transform.FindChild("EnamyName").GetComponent<TextMesh>();
        resultIcon    = transform.FindChild("ResultIcon").GetComponent<UISprite>();
        matchTime     = transform.FindChild("MatchTime").GetComponent<TextMesh>();
        getPoint      = transform.FindChild("GetPoint").GetComponent<UILabel>();

        for (int i = 0; i < guardianIcon.Length; i++)
        {
            guardianIcon[i]  = transform.FindChild("GuardianIcon" + (i + 1)).GetComponent<UITexture>();
            guardianIcon[i].gameObject.SetActive(false);
        }
    }

    public void Init(Client.BattleLogInfo battleLogListItemData,  bool isScroll)
    {
        // A clone of an inactive template does not run Awake before Init is called, so Init looks
        // up the child components itself.
        enamyName    = transform.FindChild("EnamyName").GetComponent<TextMesh>();
        resultIcon    = transform.FindChild("ResultIcon").GetComponent<UISprite>();
        matchTime     = transform.FindChild("MatchTime").GetComponent<TextMesh>();
        getPoint      = transform.FindChild("GetPoint").GetComponent<UILabel>();

        UIDragCamera uIDragCamera = GetComponent<UIDragCamera>();
        uIDragCamera.enabled = isScroll;

        for (int i = 0; i < guardianIcon.Length; i++)
        {
            // Fetches each icon child's UITexture again, and adds one only if the child has none.
            GameObject iconObject = transform.FindChild("GuardianIcon" + (i + 1)).gameObject;
            guardianIcon[i] = iconObject.GetComponent<UITexture>();
            if (guardianIcon[i] == null)
                guardianIcon[i] = iconObject.AddComponent<UITexture>();
            guardianIcon[i].gameObject.SetActive(false);
        }

        // Activating the row can run Awake at this point, which hides the icons again; they are
        // turned on only afterwards, in the loop below.
        gameObject.SetActive(true);
        enamyName.text = battleLogListItemData.strEnemyNickname;
        
        if (battleLogListItemData.nIsWin)
        {
            resultIcon.spriteName = "iconVictory";
            // A win gets an explicit plus sign, and n0 adds group separators, so 1500 becomes
            // "+1,500" in cultures that use commas. A loss is shown with no added sign.
            getPoint.text = string.Format("+{0:n0}",battleLogListItemData.nGetPoint);
        }
        else
        {
            resultIcon.spriteName = "iconDefeat";
            getPoint.text = string.Format("{0:n0}", battleLogListItemData.nGetPoint);
        }
        
        DateTime _dateTime = battleLogListItemData.timemRecordedTime;

        DateTime curDateTime = GHGlobal.GetCurrentRealDateTime();
        TimeSpan divDateTime = curDateTime.Subtract(_dateTime);

        // A gap of one day or more shows days and hours, for example 1 day 3 hours. Less than an
        // hour shows minutes only. Anything else shows hours and minutes, for example 2 hours 5
        // minutes.
        if (divDateTime.Days > 0)
        {
            matchTime.text = string.Format(GetLoc.Get("LeagueMatchRecordItem_일시간전"), divDateTime.Days, divDateTime.Hours);
        }
        else if (divDateTime.Hours == 0)
        {
            matchTime.text = string.Format(GetLoc.Get("LeagueMatchRecordItem_분전"), divDateTime.Minutes);
        }
        else
        {
            matchTime.text = string.Format(GetLoc.Get("LeagueMatchRecordItem_시간분전"), divDateTime.Hours, divDateTime.Minutes);
        }
        
        // Stops at whichever is shorter, the five slots or the guardian list. A guardian missing
        // from the collect-rate map leaves its icon hidden.
        for (int i = 0; i < guardianIcon.Length && i < battleLogListItemData.enemyGuardianCids.Count; i++)
        {
            int guardianCID = battleLogListItemData.enemyGuardianCids[i];
            if (GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(guardianCID))
            {
                var curGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianCID);
                var monsterBaseID = (curGuardianAttribute).GuardianBaseID;
                guardianIcon[i].gameObject.SetActive(true);
                if(gameObject.activeSelf)
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(guardianIcon[i], GlobalData.instance.monsterAttributeMap[monsterBaseID].IconIndex, StagePropertie.AlphaTest, false));
            }
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < guardianIcon.Length; i++)
        {
            GHGlobal.Release(guardianIcon[i]);
        }
    }
}
