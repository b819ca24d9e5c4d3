/*
 * Tracks new-item markers per category: each NewAlarm holds ids with a checked flag, optionally
 * persisted to PlayerPrefs under a key built from its type and the device UID. Every save runs the
 * alarm's callbacks, which refresh open windows and the badge icons attached through
 * NewAlarmIconAdd. A badge is a NewAlarmIcon that lazily instantiates a bundled GameObject under a
 * UI path and shows it while any of its conditions holds. Every icon registers itself in a static
 * list, so IconAllRefresh can refresh them all.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using Server;
using UnityEngine;
using static Server.MsgStruct;

class NewAlarmManager
{
    /// <summary>
    /// Mail and UITag persist their entries through PlayerPrefs, while Quest keeps them only in
    /// memory.
    /// </summary>
    public readonly NewAlarm Mail = new NewAlarm(GHGlobal.UserDeviceUID, true, NewAlarmType.Mail);
    public readonly NewAlarm Quest = new NewAlarm(GHGlobal.UserDeviceUID, false, NewAlarmType.Quest);
    public readonly NewAlarm UITag = new NewAlarm(GHGlobal.UserDeviceUID, true, NewAlarmType.Tag);
    // Like Quest, not saved: StoryQuestManager sets it again from the quest state.
    public readonly NewAlarm StoryQuest = new NewAlarm(GHGlobal.UserDeviceUID, false, NewAlarmType.StoryQuest);

    private NewAlarmManager()
    {
        Setting();
    }
    public static readonly NewAlarmManager instance = new NewAlarmManager();

    private void Setting()
    {
        Mail.AddSaveCallBack(() =>
        {
            if (MailUI.IsActive)
            {
                MailUI.instance.IconNewRefresh();
            }
        });

        Mail.NewAlarmIconAdd("MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail", new UnityEngine.Vector3(13.5f, -9, -50));

        Quest.AddSaveCallBack(() =>
        {
            if (QuestUI.IsActive)
            {
                QuestUI.instance.RefreshNewAlram();
            }
        });
        // The quest badge's conditions are ORed with the unchecked-entry check. It therefore shows
        // when an unchecked quest alarm exists or when the user has a completed quest.
        var icon = Quest.NewAlarmIconAdd("MenuBtnUI/Camera/Panel/TopRightAnchor/BtnQuest", new UnityEngine.Vector3(13.5f, -9, -50));
        icon.AddActiveCondition(() => {
            return GHGlobal.instance.userInfo.HaveCompleteQuest();
        });
    }

    public void IconAllRefresh()
    {
        // Covers every NewAlarmIcon constructed so far, across all categories. Icons not yet
        // created get a creation attempt instead.
        for (int i = 0; i < NewAlarmIcon.ALLIconList.Count; i++)
        {
            NewAlarmIcon.ALLIconList[i].RefreshAlarmIcon();
        }
    }

    public enum NewAlarmType
    {
        Mail, Quest, Tag, StoryQuest
    }

    public class NewAlarm
    {
        /// <summary>
        /// A value of false means new (unchecked), true means checked, and an id absent from the
        /// map has no alarm at all.
        /// </summary>
        private Dictionary<long, bool> _Items = new Dictionary<long, bool>();
        private string _Key;
        private bool _IsUseSaveLoad = true;
        /// <summary>
        /// Dirty flag: set by each successful change, and cleared only after a persisted write in
        /// Save.
        /// </summary>
        private bool _IsModify;
        private Action _cbSave;
        private List<NewAlarmIcon> _AlarmiconList = new List<NewAlarmIcon>();

        public NewAlarm(string deviceUID, bool isUseSaveLoad, NewAlarmType type)
        {
            // The enum's name, not its number, goes into the key, giving for example
            // "NewAlarmMail" followed by the device UID. Load runs after _IsUseSaveLoad is set, so
            // non-persisted alarms start empty.
            _Key = string.Format("NewAlarm{0}{1}", type, deviceUID);
            _IsUseSaveLoad = isUseSaveLoad;
            Load();
        }


        // 아이콘을 붙일 부모경로와 사진 출력될 포지션 지정(5,5,-50)
        public NewAlarmIcon NewAlarmIconAdd(string parentPath, UnityEngine.Vector3 pos)
        {
            // Each icon shows while this alarm has any unchecked entry, and it is refreshed on
            // every save callback, so adding or checking entries updates its badge.
            NewAlarmIcon icon = new NewAlarmIcon(parentPath, pos);
            icon.AddActiveCondition(() =>
            {
                return NewAlarmExistCheck();
            });
            _cbSave += () => { icon.RefreshAlarmIcon(); };
            _AlarmiconList.Add(icon);
            return icon;
        }

        /// <summary>
        /// Clearing neither sets the dirty flag nor saves, so persisted data stays until another
        /// change leads to a Save.
        /// </summary>
        public void Clear()
        {
            _Items.Clear();
        }
        /// <summary>
        /// A duplicate id is refused without touching its checked state, and new ids start
        /// unchecked. Passing isSave false lets a caller batch several changes into one Save.
        /// </summary>
        public bool Add(long eid, bool isSave = true)
        {
            if (_Items.ContainsKey(eid) == true)
                return false;
            _Items.Add(eid, false);
            _IsModify = true;
            if (isSave)
                Save();
            return true;
        }
        public bool Remove(long eid, bool isSave = true)
        {
            // The dirty flag and Save are skipped when the id was not present.
            bool value = _Items.Remove(eid);
            if (value)
            {
                _IsModify = true;
                if (isSave)
                    Save();
            }
            return value;
        }
        public bool SetCheck(long eid, bool isSave = true)
        {
            if (_Items.ContainsKey(eid) == false)
                return false;
            _Items[eid] = true;
            // The flag is set even if the entry was already checked, so the following Save writes
            // and fires callbacks.
            _IsModify = true;
            if (isSave)
                Save();
            return true;
        }
        public bool SetNoCheck(long eid, bool isSave = true)
        {
            if (_Items.ContainsKey(eid) == false)
                return false;
            _Items[eid] = false;
            _IsModify = true;
            if (isSave)
                Save();
            return true;
        }
        public bool IsNewAlarm(long eid)
        {
            if (_Items.ContainsKey(eid) == false)
                return false;
            return _Items[eid] == false;
        }
        public bool IsAlarmExist(long eid)
        {
            return _Items.ContainsKey(eid);
        }
        /// <summary>
        /// Serves as the badge condition added by NewAlarmIconAdd, returning true at the first
        /// unchecked entry found.
        /// </summary>
        public bool NewAlarmExistCheck()
        {
            foreach (var value in _Items.Values)
            {
                if (value == false)
                    return true;
            }
            return false;
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public void SetSaveCallBack(Action cb)
        {
            // Replaces the whole delegate, dropping the icon refresh handlers from NewAlarmIconAdd
            // and those added through AddSaveCallBack.
            _cbSave = cb;
        }
        public void AddSaveCallBack(Action cb)
        {
            _cbSave += cb;
        }
        // 저장을 안했을때 뜨는 버그 발생 가능위험으로 이 함수 추가 Save함수는 Add할때 1번 true인상황에서 콜백이 있는데 MailUI에서 Save(true)를하면 저장이 한번밖에 일어나지 않기 때문
        public void SaveDelegateCall()
        {
            // Runs the callbacks without writing anything or checking the dirty flag.
            if (_cbSave != null)
                _cbSave();
        }
        public Dictionary<long, bool> GetAlarms()
        {
            // Returns the live dictionary, so callers must not remove entries while enumerating
            // it.
            return _Items;
        }
        /// <summary>
        /// Non-persisted alarms only notify: callbacks fire while the flag is set, and since this
        /// branch never clears it, each later Save fires them as well.
        /// </summary>
        public void Save()
        {
            // PlayerPrefs에 넣어버리지 않고 LobbyUI에서 따로 SetCallBack을 넘겨 저장을 하고 처리할 경우 해당 아래코드 사용안함.
            if (_IsUseSaveLoad == false)
            {
                if (_IsModify)
                {
                    if (_cbSave != null)
                        _cbSave();
                }
                return;
            }
            if (_IsModify == false)
                return;

            // Layout: a 4-byte count, then an 8-byte id and a 1-byte flag per entry. Two entries
            // give 4 + 2 × 9 = 22 bytes, stored as 32 Base64 characters.
            MemoryStream stream = new MemoryStream();
            MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(_Items.Count));
            foreach (var item in _Items)
            {
                MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(item.Key));
                MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(item.Value));
            }

            PlayerPrefs.SetString(_Key, Convert.ToBase64String(stream.ToArray()));
            PlayerPrefs.Save();
            // The flag is cleared before the callbacks run, so a Save made from inside a callback
            // writes nothing.
            _IsModify = false;
            if (_cbSave != null)
                _cbSave();

        }
        private void Load()
        {
            if (_IsUseSaveLoad == false)
                return;
            // Clearing first makes a reload replace the in-memory set rather than merge into it.
            _Items.Clear();
            byte[] byteMessage = null;
            int pos = 0;
            string rString = PlayerPrefs.GetString(_Key);
            if (string.IsNullOrEmpty(rString))
                return;
            byteMessage = Convert.FromBase64String(rString);
            if (byteMessage == null || byteMessage.Length == 0)
                return;
            // Fields are read in the order Save writes them, and a repeated id keeps its first
            // flag.
            int Count = TG.ByteToint(byteMessage, ref pos);
            for (int i = 0; i < Count; i++)
            {
                long eid = TG.ByteToInt64(byteMessage, ref pos);
                bool isAlarm = TG.ByteTobool(byteMessage, ref pos);
                if (_Items.ContainsKey(eid) == false)
                    _Items.Add(eid, isAlarm);
            }
        }
    }

    public class NewAlarmIcon
    {
        /// <summary>
        /// Set while the bundle load is in flight, so repeated refreshes do not start a second
        /// load.
        /// </summary>
        private bool _IsIconCreating;
        private GameObject _AlarmIcon;
        private string _ParentPath;
        private UnityEngine.Vector3 _IconPosition;
        private List<Func<bool>> _ActiveCondition = new List<Func<bool>>();

        public static readonly List<NewAlarmIcon> ALLIconList = new List<NewAlarmIcon>();
        public NewAlarmIcon(string parentPath, UnityEngine.Vector3 pos)
        {
            this._ParentPath = parentPath;
            this._IconPosition = pos;
            ALLIconList.Add(this);
        }

        /// <summary>
        /// Replaces all conditions, including the unchecked-entry check added by NewAlarmIconAdd.
        /// </summary>
        public void SetActiveCondition(Func<bool> activeCondition)
        {
            _ActiveCondition.Clear();
            _ActiveCondition.Add(activeCondition);
        }
        public void AddActiveCondition(Func<bool> activeCondition)
        {
            _ActiveCondition.Add(activeCondition);
        }

        private bool isActive()
        {
            // Conditions are ORed, so an icon with no conditions is never active.
            for (int i = 0; i < _ActiveCondition.Count; i++)
            {
                if (_ActiveCondition[i]() == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false while an icon exists, while a load is pending, when no condition holds, or
        /// when the parent path is not found. None of these cases sets any state, so a later
        /// refresh can retry.
        /// </summary>
        private bool FindAndCreateIcon(Action<GameObject> cb)
        {
            if (_AlarmIcon != null)
            {
                return false;
            }

            if (_IsIconCreating)
                return false;

            if (isActive() == false)
                return false;

            GameObject parent = GameObject.Find(_ParentPath);
            if (parent == null)
            {
                return false;
            }

            _IsIconCreating = true;
            GlobalDelegate.instance.BundleLoadAndInstantiate("TagNewIcon", (obj) =>
            {
                // Cleared first so that a failed load lets a later refresh try again. Unity
                // reports a destroyed parent as null, which skips placement.
                _IsIconCreating = false;
                if (obj == null || parent == null)
                {
                    return;
                }
                // The icon starts hidden, and the closing RefreshAlarmIcon call applies the
                // current conditions.
                obj.SetActive(false);
                obj.transform.SetParent(parent.transform);
                obj.transform.localPosition = _IconPosition;
                obj.transform.localScale = UnityEngine.Vector3.one;
                _AlarmIcon = obj;
                if (cb != null)
                    cb(obj);
                RefreshAlarmIcon();
            }, true); 
            return true;
        }
        public void RefreshAlarmIcon()
        {

            // An icon not yet created only gets a creation attempt here. The load callback calls
            // back into this method to set its visibility.
            if (_AlarmIcon == null)
            {
                FindAndCreateIcon(null);
                return;
            }

            _AlarmIcon.SetActive(isActive());
        }
    }
}
