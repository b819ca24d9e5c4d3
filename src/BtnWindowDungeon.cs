/*
 * Shows the window dungeon button while a scheduled entry in GHGlobal.WindowDungeonList is
 * running. Init returns when the list is empty; otherwise it loads the icon, sets the label and
 * runs CheckManageTime. CheckManageTime flags each entry active or inactive against the current
 * real time. It publishes the first active entry to GHGlobal.windowdungeonData and passes it to
 * SetCurrentWindowDungeon, which stores the four difficulty ids and end time. A click runs the
 * check again and either opens the info UI or hides the button.
 */
using UnityEngine;
using System.Collections;

using static Server.DataType;

public class BtnWindowDungeon : MonoBehaviour
{
    public static BtnWindowDungeon instance;

	private int[] windowDungeonIDs;
    private SYSTEMTIME windowDungeonEndTime;

    private GameObject btnWindowDungeon;
    private UITexture dungeonIcon;
    private TextMesh dungeonName;
    private GameObject newEventIcon;

    Data.CWindowDungeonInfo _baseWindowDungeonInfo = new Data.CWindowDungeonInfo();

    void Awake()
    {
        instance = this;

        btnWindowDungeon = transform.FindChild("BtnWindowDungeon").gameObject;
        dungeonIcon = transform.FindChild("BtnWindowDungeon/Texture").GetComponent<UITexture>();
        dungeonName = transform.FindChild("BtnWindowDungeon/DungeonName").GetComponent<TextMesh>();
        newEventIcon = transform.FindChild("BtnWindowDungeon/EventIcon").gameObject;

        newEventIcon.SetActive(false);

        btnWindowDungeon.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        if (GHGlobal.WindowDungeonList.Count <= 0)
            return;

        string bundleName = "Btn_WindowDungeon";
        string buttonName = GetLoc.Get("윈도우 던전");

        StartCoroutine(BundleIconLoadWindowDungeonButton(bundleName));
        dungeonName.text = buttonName;
        CheckManageTime();
    }

    void CheckManageTime()
    {
        // The pick is reset on every call, so an entry from an earlier check is not reused.
        _baseWindowDungeonInfo = new global::Data.CWindowDungeonInfo();

        System.DateTime _baseserverTime = GHGlobal.GetCurrentRealDateTime();
        bool isPickupSelect = false;


        for (int i = 0; i < GHGlobal.WindowDungeonList.Count; ++i)
        {
            System.DateTime _StartTime = TG.GetDateTimeFromSystemTime(GHGlobal.WindowDungeonList[i].m_StartTime);
            System.DateTime _EndTime = TG.GetDateTimeFromSystemTime(GHGlobal.WindowDungeonList[i].m_EndTime);

            // Both bounds are inclusive: an entry from 10:00 to 12:00 is active at exactly 12:00
            // and inactive one tick later.
            if (_baseserverTime >= _StartTime && _baseserverTime <= _EndTime)
            {
                GHGlobal.WindowDungeonList[i].isActive = true;
                // List order decides: the first active entry is used, while later active entries
                // are still flagged.
                if (isPickupSelect == false)
                {
                    _baseWindowDungeonInfo = GHGlobal.WindowDungeonList[i];
                    isPickupSelect = true;
                }
            }
            else
            {
                GHGlobal.WindowDungeonList[i].isActive = false;
            }
        }
        if (_baseWindowDungeonInfo != null)
        {
            if (isPickupSelect == true)
            {
                GHGlobal.windowdungeonData.currentWindowDungeonInfo = _baseWindowDungeonInfo;
                SetCurrentWindowDungeon(_baseWindowDungeonInfo);
            }
        }
    }

    public void SetCurrentWindowDungeon(Data.CWindowDungeonInfo _currentInfo)
    {
        // The fixed order is Normal, Hard, Elite and Hell, indexes 0 to 3.
        windowDungeonIDs = new int[4];
        windowDungeonIDs[0] = _currentInfo.DungeonID_Normal;
        windowDungeonIDs[1] = _currentInfo.DungeonID_Hard;
        windowDungeonIDs[2] = _currentInfo.DungeonID_Elite;
        windowDungeonIDs[3] = _currentInfo.DungeonID_Hell;
        windowDungeonEndTime = _currentInfo.m_EndTime;

        // The button is shown only when the Normal id is nonzero; this method never hides it.
        if (windowDungeonIDs[0] != 0)
        {
            btnWindowDungeon.SetActive(true);
        }
    }

    public void MessageWindowDungeon()
    {
        CheckManageTime();
        // The info UI opens only if the fresh check found an active entry with a nonzero UID;
        // otherwise the button hides, for example when the end time passed while the menu was
        // open.
        if (_baseWindowDungeonInfo != null && _baseWindowDungeonInfo.isActive == true && _baseWindowDungeonInfo.m_UID != 0)
        {
            GHSingleton<WindowDungeonInfoUI, WindowDungeonInfoUIAttribute>.instance.Init(windowDungeonIDs, windowDungeonEndTime);
        }
        else
        {
            btnWindowDungeon.SetActive(false);
        }
    }

    public IEnumerator BundleIconLoadWindowDungeonButton(string Bundle_IconName)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(Bundle_IconName));

        dungeonIcon.mainTexture = TG.GetIcon(Bundle_IconName);
    }
}
