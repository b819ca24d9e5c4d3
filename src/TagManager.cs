/*
 * Reconciles the server's UI tag list with the icons on screen and with the UITag alarm set.
 * SetTagList destroys icons of tags that disappeared, moves the icons of changed tags, and syncs
 * alarm ids with tag UIDs in one save. It then defers a pass that destroys expired or
 * already-touched tags and instantiates missing icons from bundles. _TagIconList maps tag UID to
 * image name to the instantiated GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Server.MsgStruct;
using Data;

class TagManager
{
    public enum UI_TAG_TYPE
    {
        /// <summary>
        /// NONE_HIDE (0) icons stay until the tag expires, while HIDE_AT_TOUCH (1) icons are
        /// removed once their alarm is no longer new. Both are compared as ints against
        /// CUITag.m_TagType.
        /// </summary>
        NONE_HIDE, HIDE_AT_TOUCH
    }

    private List<CUITag> _TagList;
    private Dictionary<int, Dictionary<string, GameObject>> _TagIconList = new Dictionary<int, Dictionary<string, GameObject>>();
    private TagManager() { }
    public static readonly TagManager instance = new TagManager();
    public void SetTagList(List<CUITag> tagList)
    {
        // An empty list destroys every icon and returns, leaving _TagList and the alarm set
        // unchanged.
        if (tagList.Count == 0)
        {
            AllDestroy();
            return;
        }
        // 처음 기존 데이터에서 삭제 및 변경 될 목록들을 선처리 해준다.
        foreach (var items in new List<KeyValuePair<int, Dictionary<string, GameObject>>>(_TagIconList))
        {
            // The loop walks a copy of _TagIconList, because TagDestroy removes keys and changing
            // a dictionary during its own enumeration throws.
            CUITag renew = tagList.Find(p => p.m_UID == items.Key);

            // 뉴데이터에 m_UID를 가진 tag가 존재하지 않으면 Destroy처리해준다.
            if (renew == null)
                TagDestroy(items.Key);

        }
        // 1. 기존 데이터가 있으면 새로친함수와 비교하여 클라에서 수정되지 않는 object는 남겨두고 나머지 새로 추가하거나 삭제할것은 CreateIcon 함수에서 처리해준다.
        // 2. 기존 데이터가 없으면 새로트로 들어온 데이터로 생성.
        if (_TagList != null)
        {
            for (int i = 0; i < tagList.Count; i++)
            {
                CUITag oldTag = _TagList.Find(p => p.m_UID == tagList[i].m_UID);
                // A changed tag is renewed, then removed and re-added as an alarm so it counts as
                // new again; for example, a checked tag 7 becomes unchecked. Unchanged tags hit
                // the duplicate check in Add and keep their state. All edits pass isSave false and
                // are written by the single Save below.
                if (oldTag != null && oldTag.Compare(tagList[i]) == false)
                {
                    TagRenewal(tagList[i]);
                    NewAlarmManager.instance.UITag.Remove(tagList[i].m_UID, false);
                }

                NewAlarmManager.instance.UITag.Add(tagList[i].m_UID, false);
            }
        }
        else
        {
            for (int i = 0; i < tagList.Count; i++)
            {
                NewAlarmManager.instance.UITag.Add(tagList[i].m_UID, false);
            }
        }

        _TagList = tagList;

        // Alarm ids without a matching tag are collected first and removed afterwards, since
        // GetAlarms returns the live dictionary being enumerated.
        List<int> removeKey = new List<int>();
        foreach (var alarm in NewAlarmManager.instance.UITag.GetAlarms())
        {
            var tag = _TagList.Find(p => p.m_UID == (int)alarm.Key);
            if (tag == null)
                removeKey.Add((int)alarm.Key);
        }

        for (int i = 0; i < removeKey.Count; i++)
        {
            NewAlarmManager.instance.UITag.Remove(removeKey[i], false);
        }

        NewAlarmManager.instance.UITag.Save();

        DeleayRefreshUITag();
    }

    public bool DeleayRefreshUITag()
    {
        // Returns false without scheduling when GlobalDelegate has no instance. Otherwise
        // ALLRefreshUITag runs from the callback handed to LoadAnimationEndIfCallBack.
        if (GlobalDelegate.instance != null)
            return GlobalDelegate.instance.LoadAnimationEndIfCallBack(() =>
            {
                ALLRefreshUITag();
            });
        return false;
    }

    private void ALLRefreshUITag()
    {
        if (_TagList == null || _TagList.Count == 0)
            return;

        for (int i = 0; i < _TagList.Count; i++)
        {
            // Expired tags lose their icons, and so do HIDE_AT_TOUCH tags whose alarm is checked
            // or absent. Every other tag goes to CreateIcon, which does nothing while its icon is
            // live.
            if (_TagList[i].m_EndTime.time < GHGlobal.GetCurrentRealDateTime())
            {
                TagDestroy(_TagList[i].m_UID);
                continue;
            }

            if (_TagList[i].m_TagType == (int)UI_TAG_TYPE.HIDE_AT_TOUCH)
            {
                if (NewAlarmManager.instance.UITag.IsNewAlarm(_TagList[i].m_UID) == false)
                {
                    TagDestroy(_TagList[i].m_UID);
                    continue;
                }
            }

            CreateIcon(_TagList[i]);
        }
    }
    public List<CUITag> GetTagList()
    {
        return _TagList;
    }
    private bool TagRenewal(CUITag tag)
    {
        // 이하 코드는 DB에서 Tag정보를 받고 클라에서 바뀐부분 찾아서 처리.
        if (_TagIconList.ContainsKey(tag.m_UID) == false)
            return false;

        // A new image name has no icon under this UID, so all of the tag's icons are destroyed and
        // the deferred CreateIcon builds one for the new image.
        if (_TagIconList[tag.m_UID].ContainsKey(tag.m_TagImageName) == false)
        {
            TagDestroy(tag.m_UID);
            return false;
        }

        GameObject Icon = _TagIconList[tag.m_UID][tag.m_TagImageName];
        // Unity compares a destroyed object as null, so an entry whose icon was destroyed
        // elsewhere is dropped here.
        if (Icon == null)
        {
            Destroy(_TagIconList[tag.m_UID][tag.m_TagImageName]);
            _TagIconList[tag.m_UID].Remove(tag.m_TagImageName);
            return false;
        }

        // Position text is "x,y,z"; for example, "10,-5,0" gives (10, -5, 0). With fewer than
        // three parts, nothing is changed.
        string[] strPosition = tag.m_TagPosition.Split(',');
        if (strPosition.Length < 3)
            return false;

        GameObject Parent = GameObject.Find(tag.m_TagParentPath);
        if (Parent == null)
            return false;

        // Only tags other than NONE_HIDE get a UITagTouch, initialised with the tag and its
        // collision box info.
        if (tag.m_TagType != (int)UI_TAG_TYPE.NONE_HIDE)
        {
            UITagTouch UICol = Icon.GetComponent<UITagTouch>();
            // 데이터 테이블에서 처음 들어오지 않았던 CUITagTouch는 여기서 추가해준다.
            if (UICol == null)
                UICol = Icon.AddComponent<UITagTouch>();
            UICol.Init(tag, tag.m_TagColisionBoxInfo);
        }

        Icon.transform.SetParent(Parent.transform);
        Icon.transform.localPosition = new Vector3(float.Parse(strPosition[0]), float.Parse(strPosition[1]), float.Parse(strPosition[2]));
        Icon.SetActive(true);

        return true;
    }
    private void TagSetActive(int UID, bool active)
    {
        if (_TagIconList.ContainsKey(UID) == false)
            return;

        foreach (var iconEntry in _TagIconList[UID])
        {
            if (iconEntry.Value != null)
                iconEntry.Value.SetActive(active);
        }
    }

    /// <summary>
    /// Destroys every icon under the UID, skipping ones already destroyed, and drops the UID entry.
    /// An unknown UID is ignored.
    /// </summary>
    private void TagDestroy(int UID)
    {
        if (_TagIconList.ContainsKey(UID) == false)
            return;

        foreach (var iconEntry in _TagIconList[UID])
        {
            if (iconEntry.Value != null)
                Destroy(iconEntry.Value);
        }

        _TagIconList.Remove(UID);
    }

    private void AllDestroy()
    {
        if (_TagIconList.Count == 0)
            return;

        foreach (var items in _TagIconList)
        {
            foreach (var iconEntry in items.Value)
            {
                if (iconEntry.Value != null)
                    Destroy(iconEntry.Value);
            }
        }

        _TagIconList.Clear();
    }

    private bool CreateIcon(CUITag tag)
    {
        if (_TagIconList.ContainsKey(tag.m_UID) == false)
            _TagIconList.Add(tag.m_UID, new Dictionary<string, GameObject>());

        // _tagIconList에 기존 object가 있으면 return. 클라에서 바꾼것은 renewal에서 바뀌고 남은것은 서버에서 바뀐것들.
        // 처음 들어온 것은 Dictionary에 item이 없으므로 pass.
        if (_TagIconList[tag.m_UID].ContainsKey(tag.m_TagImageName))
        {
            GameObject OldContainsObject = _TagIconList[tag.m_UID][tag.m_TagImageName];
            if (OldContainsObject == null)
                _TagIconList[tag.m_UID].Remove(tag.m_TagImageName);
            else
                return false;
        }

        // Parent and position are checked before the load starts, so no bundle is loaded for a tag
        // that cannot be placed. The Parent found now is the one used when the load completes.
        GameObject Parent = GameObject.Find(tag.m_TagParentPath);
        if (Parent == null)
            return false;

        string[] strPosition = tag.m_TagPosition.Split(',');
        if (strPosition.Length < 3)
            return false;



        Action<GameObject> callback = (iconobject) =>
         {

             if (iconobject == null)
             {
                 Destroy(iconobject);
                 return;
             }
             // key값이 UID로되어있음. 뉴UI의 ID가 같을 수 있다 예) 팝업1,2
             if (_TagIconList.ContainsKey(tag.m_UID) == false)
                 _TagIconList.Add(tag.m_UID, new Dictionary<string, GameObject>()); // 또 아이콘 만들어지고있으면 리턴

             // The map is checked again on completion because loads are asynchronous. If
             // CreateIcon runs twice for one tag before the first load finishes, both start loads,
             // and the second object to arrive is destroyed.
             if (_TagIconList[tag.m_UID].ContainsKey(tag.m_TagImageName))
             {
                 Destroy(iconobject);
                 return;
             }

             if (tag.m_TagType != (int)UI_TAG_TYPE.NONE_HIDE)
             {
                 UITagTouch UICol = iconobject.GetComponent<UITagTouch>();
                 // 데이터 테이블에서 처음 들어오지 않았던 CUITagTouch는 여기서 추가해준다.
                 if (UICol == null)
                     UICol = iconobject.AddComponent<UITagTouch>();
                 UICol.Init(tag, tag.m_TagColisionBoxInfo);
             }

             iconobject.transform.SetParent(Parent.transform);
             iconobject.transform.localPosition = new Vector3(float.Parse(strPosition[0]), float.Parse(strPosition[1]), float.Parse(strPosition[2]));
             iconobject.transform.localScale = Vector3.one;

             // Gives the icon and all its children the parent's layer.
             NGUITools.SetLayer(iconobject, iconobject.transform.parent.gameObject.layer);
             _TagIconList[tag.m_UID].Add(tag.m_TagImageName, iconobject);

         };
        // True means a load was started, not that the icon is in place.
        BundleManager.instance.StartCoroutine(BundleManager.instance.InstantiateObject(tag.m_TagImageName, callback));
        return true;
    }

    /// <summary>
    /// TagManager is not a MonoBehaviour, so destruction goes through the static
    /// UnityEngine.Object.Destroy.
    /// </summary>
    private void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}
