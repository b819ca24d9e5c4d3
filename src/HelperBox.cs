/*
 * Shows one helper candidate in a selection list: a friend, a recommended friend or the user's own
 * sub guardian. Awake adds every instance to the static HelperBoxs list and OnDestroy removes it,
 * so IsSelectMarkAll and DestroyItems reach all live boxes. Init or InitMySubGuardian fills the
 * labels and builds a guardian box, and a click passes the choice to SelectHelperWindow.
 * MessageShowGuardianInfo and MessageHideGuardianInfo show or hide a mini info popup after a short
 * hold without touch movement.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class HelperBox : MonoBehaviour
{
    public UILabel addPoint;
    public TextMesh friendNickName;
    public GameObject remainTimeBox;
    public TextMesh remainTime;
    public UISprite selectMark;
    public TextMesh friendClass;
    public TextMesh guardianName;
    public Transform friendInfoPosition;
    public GameObject pointBox;
    public UISprite backGroundSprite;

    /// <summary>
    /// Registry of live boxes, filled in Awake and emptied by OnDestroy or DestroyItems.
    /// </summary>
    public static List<HelperBox> HelperBoxs = new List<HelperBox>();
    private Client.FriendInfo friendInfo;
    int guardianID;
    int guardianSkillLevel;
    /// <summary>
    /// Set true by InitMySubGuardian and reset by Init; decides which SetFriendHelper call a click
    /// makes.
    /// </summary>
    private bool isMySubGuardian = false;
    public bool GetIsMySubGuardian()
    { return isMySubGuardian; }
    public string GetNickname()
    {
        // The sub guardian box never assigns friendInfo, so it returns an empty name here.
        if (friendInfo == null)
        {
            return string.Empty;
        }
        return friendInfo.userNickName;
    }

    private Transform m_GuardianBoxPosition;
    private GameObject m_go;
    void Awake()
    {
        // Cached so later methods can bail out when Awake has not run or the object was destroyed,
        // which Unity's overloaded null check reports as null.
        m_go = this.gameObject;
        HelperBoxs.Add(this);
        // Disabled while the info popup is shown and re-enabled on click or hide.
        uidragcameraHelperBox = GetComponent<UIDragCamera>();
       
    }

    void OnDestroy()
    {
        HelperBoxs.Remove(this);
    }

    bool isSettingPrefab = false;
    private void SettingPrefabs()
    {
        if (isSettingPrefab == false)
        {
            m_GuardianBoxPosition = transform.FindChild("GuardianBoxPosition");
        }
    }

    /// <summary>
    /// Level passed to the popup: the lower of the user's start class level and the guardian's
    /// level, e.g. class level 30 and guardian level 45 gives 30.
    /// </summary>
    int balancedGuaredianLevel;

    public void Init(Client.FriendInfo friendInfo, bool isFriend)//유저정보임
    {
        if (m_go == null)
        {
            return;
        }
        SettingPrefabs();
        isMySubGuardian = false;
        selectMark.enabled = false;
        this.friendInfo = friendInfo;
        // Friends earn 10 points; this is overwritten with 5 below for non-friends.
        addPoint.text = string.Format("{0}", 10);
        friendClass.text = isFriend == true ? GetLoc.Get("친구") : GetLoc.Get("추천친구");
        guardianID = friendInfo.guardianID;
        guardianSkillLevel = (int)friendInfo.guardianSkillLevel;

        // With a guardian ID of zero no guardian box is built and the guardian fields keep their
        // previous text.
        if (friendInfo.guardianID != 0)//이 아이디 가디언 알아올때도 이상한 메세지 옴
        {
            var guardianInfo = GHGlobal.instance.GetGuardianInfoFromFriendInfo(friendInfo);
            GHGlobal.instance.CreateGuardianBoxGeneral(m_GuardianBoxPosition, guardianInfo, GuardianBox_General.BoxGroupType.eStarGroup);
            int baseID = GlobalData.GetGuardianAttributeByGuardianID(friendInfo.guardianID).GuardianBaseID;
            GlobalData.MonsterAttribute Attribute = GlobalData.instance.monsterAttributeMap[baseID];
            guardianName.text = Attribute.Name;
            balancedGuaredianLevel = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, friendInfo.guardianLevel);

            // An inactive box keeps its guardian data but returns before the nickname and
            // remaining time are set.
            if (m_go.activeInHierarchy == false)
            {
                return;
            }
        }


        friendNickName.text = friendInfo.userNickName;
        if (isFriend)
        {
            long remainTimeLong;
            if (SelectHelperWindow.UseableFriendHelper(friendInfo, out remainTimeLong))
            {
                // The tick count becomes a DateTime counted from day one, so Day is one-based and
                // Day - 1 gives whole days; e.g. 1 day 5 hours of ticks gives Day 2, Hour 5 and
                // shows 1 day 5 hours. Under a day it shows hours and minutes, or only minutes
                // when under an hour.
                System.DateTime remainTimeDateTime = new System.DateTime(remainTimeLong);
                if (remainTimeDateTime.Day > 1)
                {
                    remainTime.text = string.Format("{0}{1} {2}{3}", remainTimeDateTime.Day - 1, GetLoc.Get("일"), remainTimeDateTime.Hour, GetLoc.Get("시간"));
                }
                else if (remainTimeDateTime.Hour >= 1)
                {
                    remainTime.text = string.Format("{0}{1} {2}{3}", remainTimeDateTime.Hour, GetLoc.Get("시간"), remainTimeDateTime.Minute, GetLoc.Get("분"));
                }
                else
                {
                    remainTime.text = string.Format("{0}{1}", remainTimeDateTime.Minute, GetLoc.Get("분"));
                }
            }
            else
            {
                // Reached when UseableFriendHelper reports the friend's helper cannot be used.
                remainTime.text = string.Format("Do not Use!");
            }
        }

        if (isFriend == false)
        {
            remainTime.text = string.Empty;
            remainTimeBox.SetActive(false);
            addPoint.text = string.Format("{0}", 5);
        }
    }

    /// <summary>
    /// Unlike Init, the active check runs before any setup, and the guardian comes from the user's
    /// sub attack guardian UID instead of friend info.
    /// </summary>
    public void InitMySubGuardian()//내 가디언임
    {
        SettingPrefabs();

        if (m_go == null || m_go.activeInHierarchy == false)
        {
            return;
        }
        isMySubGuardian = true;
        selectMark.enabled = false;
        addPoint.text = string.Format("0");
        friendClass.text = GetLoc.Get("내 가디언");

        var guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.subAttackGuardianUID);
        balancedGuaredianLevel = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, guardianInfo.lev);
        GHGlobal.instance.CreateGuardianBoxGeneral(m_GuardianBoxPosition, guardianInfo, GuardianBox_General.BoxGroupType.eStarGroup);
        guardianName.text = GetLoc.Get(guardianInfo.monsterAttribute.Name);
        GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);

        friendNickName.text = GHGlobal.instance.userInfo.nickName;
        remainTime.text = string.Empty;
        remainTimeBox.SetActive(false);
        addPoint.text = string.Format("0");
        // Greys this box out compared with friend boxes.
        backGroundSprite.color = UIColor.DeactiveFriendBox;
        guardianID = guardianInfo.guardianID;
    }

    void OnClick()//ngui On Click
    {
        PlayClickEvent();
    }
    public void PlayClickEvent()
    {
        // Restores dragging that a shown popup may have disabled.
        uidragcameraHelperBox.enabled = true;

        if (isMySubGuardian)
        { 
            SelectHelperWindow.instance.SetFriendHelper(null, gameObject, true, isMySubGuardian);
        }
        else
        {
            SelectHelperWindow.instance.SetFriendHelper(friendInfo, gameObject, true);
        }
    }

    /// <summary>
    /// Turns the select mark on or off on every registered box.
    /// </summary>
    public static void IsSelectMarkAll(bool _isOn)
    {
        for (int i = 0; i < HelperBoxs.Count; ++i)
        {
            HelperBoxs[i].isSelectMark(_isOn);
        }
    }

    public void isSelectMark(bool isOn) 
    {
        selectMark.enabled = isOn;
    }


    void MessageShowGuardianInfo()
    {
        ShowSelectGuardianInfo();
    }

    public void ShowSelectGuardianInfo()
    {
        if (m_go == null || m_go.activeInHierarchy == false)
        {
            return;
        }
        // Started by name so MessageHideGuardianInfo can cancel it with the string form of
        // StopCoroutine.
        StartCoroutine("ShowGuardianInfoCo");
    }
    private UIDragCamera uidragcameraHelperBox;

    /// <summary>
    /// Takes the position of the last touch, waits 0.2 seconds and samples again; the popup opens
    /// only if both match. With no touches both samples stay at the zero vector, so a click without
    /// touch input also opens it.
    /// </summary>
    IEnumerator ShowGuardianInfoCo()
    {
        //1. 현재 내가 선택한 터치 갯수를 파악하기
        int count = Input.touchCount;
        Vector3 prepreviousPos = new Vector3();

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Touch touch = Input.GetTouch(i);
                prepreviousPos = touch.position;
            }
        }
        yield return new WaitForSeconds(0.2f);
        // The box may have been destroyed during the wait.
        if (m_go == null)
        {
            yield break;
        }
        Vector3 nextPos = new Vector3();

        count = Input.touchCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Touch touch = Input.GetTouch(i);
                nextPos = touch.position;
            }
        }
        if (prepreviousPos == nextPos)
        {
            MiniGuardianInfo.instance.ShowGuardianInfo(guardianID, balancedGuaredianLevel, guardianSkillLevel);
            Vector3 popUpPosition = transform.localPosition;
            popUpPosition.x = transform.localPosition.x - 45.0f;
            // Offsets the popup from the box and subtracts the list camera's local y; e.g. box at
            // (100, -50) with camera y -20 gives (55, 5).
            popUpPosition.y = transform.localPosition.y + 35.0f - transform.root.FindChild("HelperBoxList/ListCamera").transform.localPosition.y;

            MiniGuardianInfo.instance.transform.localPosition = popUpPosition;
            uidragcameraHelperBox.enabled = false;
        }
    }

    void MessageHideGuardianInfo()
    {
        uidragcameraHelperBox.enabled = true;
        // Cancels a still-waiting show so the popup cannot open after the hide.
        StopCoroutine("ShowGuardianInfoCo");
        MiniGuardianInfo.instance.HideItemInfo();
    }



    /// <summary>
    /// Unity defers Destroy, so the list is not changed mid-loop; clearing it afterwards leaves
    /// OnDestroy's later Remove calls with nothing to remove.
    /// </summary>
    internal static void DestroyItems()
    {
        for (int i = 0; i < HelperBoxs.Count; ++i)
        {
            var item = HelperBoxs[i];
            // Skips entries whose objects are already destroyed.
            if (item == null || item.gameObject == null)
            {
                continue;
            }
            Destroy(item.gameObject);
        }

        HelperBoxs.Clear();
    }
}
