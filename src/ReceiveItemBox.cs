/*
 * Builds one reward row. Init fetches the box prefabs from the factory manager, clones the one
 * that matches the reward's type, and places the clone under this object. It then fills the child
 * RewardText label with localized text naming the reward. MakeItemName supplies the display name
 * by looking the reward's cid up in the attribute table for its type. SettingPrefabs runs at the
 * start of every Init, so the prefab fields are set before any clone is made.
 */
using UnityEngine;
using Server;

public class ReceiveItemBox : MonoBehaviour
{
    private GameObject _SimpleItemBox_General = null;
    private GameObject _ItemBox_General = null;
    private GameObject _GuardianBox_General = null;
    private GameObject _RuneBox_General = null;
    private GameObject _GemBox_General = null;
    private UILabel _RewardText = null;

    /// <summary>
    /// Guards only the RewardText lookup. The prefab references are fetched again on every
    /// SettingPrefabs call.
    /// </summary>
    bool IsSettingPrefabs;

    void SettingPrefabs()
    {
        _SimpleItemBox_General = BoxFctoryManager.instance.GetSimpleItemBox_General();
        _ItemBox_General = BoxFctoryManager.instance.GetItemBox_General();
        _GuardianBox_General = BoxFctoryManager.instance.GetGuardianBox_General();
        _RuneBox_General = BoxFctoryManager.instance.GetRuneBox_General();
        _GemBox_General = BoxFctoryManager.instance.GetGemBox_General();

        if (IsSettingPrefabs == false)
        {
            // Runs only on the first call. Later calls reuse the cached label.
            _RewardText = this.transform.FindChild("RewardText").GetComponent<UILabel>();
            IsSettingPrefabs = true;
        }        
    }

    /// <summary>
    /// Returns true once the box is placed and the label is set. Returns false when a typed box's
    /// Defalutinit rejects the reward. isScroll decides whether dragging this row moves the camera.
    /// </summary>
    public bool Init(REWARD_OBJECT rewardInfo, bool isScroll, ClassType classType = ClassType.LastClassIndex)
    {
        SettingPrefabs();


        // One BoxBasicInfo is built and handed to whichever box type is created.
        Boxinterface.BoxBasicInfo boxbasic = new Boxinterface.BoxBasicInfo(rewardInfo, null);
        GameObject tempObj = null;
        // Reward types without a case here (gold, mileage, tickets and so on) fall to the simple
        // box. The result of that box's Init is not checked.
        switch ((REWARD_TYPE)rewardInfo.nType)
        {
            case REWARD_TYPE.eREWARD_GUARDIAN:
                {
                    tempObj = (GameObject)Instantiate(_GuardianBox_General);

                    // Guardian rewards get level sorting and star grouping, unlike the other box
                    // types.
                    if (tempObj.GetComponent<GuardianBox_General>().Defalutinit(MyGuardianList.SortType.Level, true, boxbasic, GuardianBox_General.BoxGroupType.eStarGroup) == false)
                    {
                        return false;
                    }
                }
                break;
            case REWARD_TYPE.eREWARD_ITEM:
                {
                    tempObj = (GameObject)Instantiate(_ItemBox_General);

                    if (tempObj.GetComponent<ItemBox_General>().Defalutinit(boxbasic) == false)
                    {
                        return false;
                    }
                }
                break;
            case REWARD_TYPE.eREWARD_RUNE:
                {
                    tempObj = (GameObject)Instantiate(_RuneBox_General);

                    if (tempObj.GetComponent<RuneBox_General>().Defalutinit(boxbasic) == false)
                    {
                        return false;
                    }
                }
                break;
            case REWARD_TYPE.eREWARD_GEM:
                {
                    tempObj = (GameObject)Instantiate(_GemBox_General);

                    if (tempObj.GetComponent<GemBox_General>().Defalutinit(boxbasic) == false)
                    {
                        return false;
                    }
                }
                break;
            default:
                {
                    tempObj = (GameObject)Instantiate(_SimpleItemBox_General);
                    
                    tempObj.GetComponent<SimpleItemBox_General>().Init(boxbasic);
                }
                break;
        }

        // The typed cases return before this point when setup fails, so this only catches a
        // missing clone.
        if (tempObj == null)
        {
            return false;
        }

        tempObj.transform.parent = this.transform;
        // The x offset of -200 puts the box left of the label. The z of -0.1 moves it toward the
        // camera in local space.
        tempObj.transform.localPosition = new Vector3(-200f, 0f, -0.1f);
        tempObj.transform.localScale = Vector3.one;
        tempObj.SetActive(true);


        // nAdditionalInfo is read as the reward quantity.
        int itemCount = rewardInfo.nAdditionalInfo;

        //보석, 각인석  같은부분 숫자티나오지 않음
        if (GlobalData.instance.gemAttributesMap.ContainsKey(rewardInfo.cid) && rewardInfo.iStyle > 0)
        {
            // PartsType 0 uses weapon-gem shape names and 1 uses armor-gem shape names. Any other
            // PartsType leaves the label text as it was.
            if (GlobalData.instance.gemAttributesMap[rewardInfo.cid].PartsType == 0)
            {
                _RewardText.text = string.Format(GetLoc.Get(GlobalData.instance.gemAttributesMap[rewardInfo.cid].Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(rewardInfo.iStyle));
            }
            else if (GlobalData.instance.gemAttributesMap[rewardInfo.cid].PartsType == 1)
            {
                _RewardText.text = string.Format(GetLoc.Get(GlobalData.instance.gemAttributesMap[rewardInfo.cid].Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleArmorGem(rewardInfo.iStyle));
            }
        }
        else if (RewardManager.instance.IsMaxCountOne(rewardInfo.nType) == false && itemCount > 1)
        {
            // Used only when the type is not capped at one and the count is above 1. For example,
            // a count of 5 inserts the name followed by " 5" into the count format.
            _RewardText.text = TG.GetLabelString(string.Format(GetLoc.Get("_RewardItemText_Count"), MakeItemName(rewardInfo) + " " + itemCount));
        }
        else
        {
            // Covers a count of 1 or less and types capped at one. The name is shown with no
            // number.
            _RewardText.text = TG.GetLabelString(string.Format(GetLoc.Get("_RewardItemText_"), MakeItemName(rewardInfo)));
        }

        // A label whose local z is below 0.1 is moved 0.1 along its own negative z axis. For
        // example, a z of 0 becomes -0.1 when the label has no rotation.
        if (_RewardText.transform.localPosition.z < 0.1f)
        {
            _RewardText.transform.Translate(0f, 0f, -0.1f, Space.Self);
        }
        this.GetComponent<UIDragCamera>().enabled = isScroll;
        return true;
    }
    /// <summary>
    /// Throws KeyNotFoundException when cid is missing from the table for its type. Types with no
    /// case here return an empty string.
    /// </summary>
    private string MakeItemName(REWARD_OBJECT rewardInfo)
    {
        string reward_name = string.Empty;
        REWARD_TYPE reward_type = (REWARD_TYPE)rewardInfo.nType;
        switch (reward_type)
        {
            case REWARD_TYPE.eREWARD_ITEM:
                {
                    GlobalData.NormalItemAttribute ItemData = GlobalData.instance.itemAttributesMap[rewardInfo.cid];
                    reward_name = GetLoc.Get(ItemData.Name);
                }
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                {
                    GlobalData.GuardianAttribute GuardData = GlobalData.instance.guardianCollectRateAttributeMap[rewardInfo.cid];
                    // Guardians take two lookups: the collect-rate entry gives GuardianBaseID, and
                    // that ID keys the monster table that holds the name.
                    GlobalData.MonsterAttribute MonsterData = GlobalData.instance.monsterAttributeMap[GuardData.GuardianBaseID];
                    reward_name = GetLoc.Get(MonsterData.Name);	
                }
                break;
            case REWARD_TYPE.eREWARD_RUNE:
                {
                    GlobalData.RuneInfoAttribute runeData = GlobalData.instance.runeInfoAttributeMap[rewardInfo.cid];
                    reward_name = GetLoc.Get(runeData.Name);
                }
                break;
            case REWARD_TYPE.eREWARD_GEM:
                {
                    GlobalData.GemInfoAttribute gemData = GlobalData.instance.gemAttributesMap[rewardInfo.cid];
                    reward_name = GetLoc.Get(gemData.Name);
                }
                break;
            // These types have no per-item data, so each uses one fixed localization key.
            case REWARD_TYPE.eREWARD_MILEAGE: reward_name = GetLoc.Get("_마일리지");        break;
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN: reward_name = GetLoc.Get("_가디언뽑기티켓"); break;
            case REWARD_TYPE.eREWARD_HUNTER_POINT: reward_name = GetLoc.Get("_레이드포인트"); break;
            case REWARD_TYPE.eREWARD_GROUPITEM: reward_name = GetLoc.Get("보상"); break;
            case REWARD_TYPE.eREWARD_NONE:        reward_name = GetLoc.Get("메시지");        break;
            // Currency-like types get their names from StringConverter, keyed by the reward type
            // alone.
            case REWARD_TYPE.eREWARD_GOLD:
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            case REWARD_TYPE.eREWARD_MEDAL:
            case REWARD_TYPE.eREWARD_STAMINA: 
                reward_name = StringConverter.ConvertToCashName(reward_type); 
                break;
        }
        return reward_name;
    }
}
