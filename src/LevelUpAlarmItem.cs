/*
 * Fills one row of the level-up list with an icon loaded from an asset bundle and a localized
 * caption, for either a newly trainable skill or an arena cost or friend-limit gain. The UITexture
 * for the icon is added on Awake and released when the row is destroyed.
 */
using UnityEngine;

public class LevelUpAlarmItem : MonoBehaviour
{
    UITexture itemIcon;
    TextMesh itemText;

    void Awake()
    {
        if (itemIcon == null)
        {
            // The texture component is added at runtime, so the ItemIcon child needs none in the
            // prefab.
            itemIcon = transform.FindChild("ItemIcon").gameObject.AddComponent<UITexture>();
        }
        itemText = transform.FindChild("ItemText").GetComponent<TextMesh>();
    }

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
    }

    void OnDestroy()
    {
        GHGlobal.Release(itemIcon);
    }

    internal void Init(GlobalData.PlayerSkillAttribute playerSkillAttribute)
    {
        gameObject.SetActive(true);
        // The icon load runs as a coroutine on BundleManager.instance, so it keeps going even if
        // this row is hidden.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, playerSkillAttribute.IconIndex, StagePropertie.AlphaTest, false));
        // The caption has two colored lines: the skill name in brackets, then the trainable
        // notice.
        itemText.text = string.Format("<color=#fff000>[{0}]</color><color=#d0c9b4>\n{1}</color>", GetLoc.Get(playerSkillAttribute.Name), GetLoc.Get("레벨업_훈련가능"));
    }

    internal void Init(LevelUpAlarmKind levelUpAlarmKind)
    {
        Init(levelUpAlarmKind, 0);
    }

    public enum LevelUpAlarmKind
    {
        arenaCost,
        friendcount
    }

    internal void Init(LevelUpAlarmKind levelUpAlarmKind, int value)
    {
        StagePropertie.RegisteUnload(this);

        switch (levelUpAlarmKind)
        {
            case LevelUpAlarmKind.arenaCost:
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, "iconCostUpgrade", StagePropertie.AlphaTest, false));
                // The cost gain passed in from CreateItemBox fills argument {0} of the localized
                // text.
                itemText.text = string.Format(GetLoc.Get("LevelUpAlarmItem_코스트증가"), value);
                break;
            case LevelUpAlarmKind.friendcount:
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, "iconFPoint", StagePropertie.AlphaTest, false));
                itemText.text = GetLoc.Get("LevelUpAlarmItem_친구수증가");
                // Writes the new limit with the same formula CreateItemBox compares against, so
                // the friend row is not added again for this level.
                GHGlobal.instance.userInfo.maxHaveFriendCount = 10 + GHGlobal.instance.userInfo.MaxLevel / 2;
                break;
            default:
                break;
        }
    }
}
