/*
 * Shows a character class's stats, level and experience gauge on text meshes and labels found
 * among this object's children. Each instance adds itself to a shared static list in Awake, so
 * RefreshUI can update all of them at once. A refresh looks up the selected class's attributes at
 * its level and passes them to RefreshText. RefreshText loads them into the sibling AvataStat
 * component, formats its values and sizes the gauge against the scale captured in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingCharacterStateUI : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy, so it holds every undestroyed instance, including
    /// inactive ones, which m_RefreshUI skips.
    /// </summary>
    public static List<TrainingCharacterStateUI> instances = new List<TrainingCharacterStateUI>();
    TextMesh attack, critical, defence, dodge, hpRegen, speed, spRegen;
    TextMesh hpMaxMesh, spMaxMesh;
    UILabel exp, level;
    UISprite expGage;
    UISlicedSprite expGageBG;
    GHGlobal gHGlobal;
    TextMesh heroClass;
    /// <summary>
    /// The gauge's authored scale, read in Awake before any refresh changes it; its x is the full
    /// width that the fill ratio multiplies.
    /// </summary>
    Vector3 originalExpGageSize;

    bool isInit;


    private void OnDestroy()
    {
        instances.Remove(this);
    }

    void Awake()
    {
        instances.Add(this);

        attack = transform.FindChild("Attack").GetComponent<TextMesh>();
        defence = transform.FindChild("Defence").GetComponent<TextMesh>();
        critical = transform.FindChild("Critical").GetComponent<TextMesh>();
        dodge = transform.FindChild("Dodge").GetComponent<TextMesh>();
        hpRegen = transform.FindChild("HpRegen").GetComponent<TextMesh>();
        speed = transform.FindChild("Speed").GetComponent<TextMesh>();
        spRegen = transform.FindChild("SpRegen").GetComponent<TextMesh>();

        hpMaxMesh = transform.FindChild("HpMax").GetComponent<TextMesh>();
        spMaxMesh = transform.FindChild("SpMax").GetComponent<TextMesh>();

        exp = transform.FindChild("exp").GetComponent<UILabel>();
        expGage = transform.FindChild("expGage").GetComponent<UISprite>();
        expGageBG = transform.FindChild("expGageBG").GetComponent<UISlicedSprite>();

        // The HeroClass child is optional; without it heroClass stays null and RefreshText leaves
        // the class name alone.
        if (transform.FindChild("HeroClass") != null)
        {
            heroClass = transform.FindChild("HeroClass").GetComponent<TextMesh>();
        }

        level = transform.FindChild("Level").GetComponent<UILabel>();

        originalExpGageSize = expGage.transform.localScale;
    }

    /// <summary>
    /// Runs on the first refresh, not in Awake, and caches GHGlobal.instance; isInit keeps it to
    /// one run per instance.
    /// </summary>
    private void Init()
    {
        isInit = true;

        gHGlobal = GHGlobal.instance;
    }

    public static void RefreshUI()
    {
        int count = instances.Count;
        for( int i = 0; i < count; ++i )
            instances[i].m_RefreshUI();
    }

    public void m_RefreshUI()
    {
        if (gameObject.activeInHierarchy == false)
            return;

        if (!isInit)
            Init();

        var classType = MenuMainCastle.SelectCharacterType;
        // A class with no attribute data hides the whole panel instead of showing the previous
        // values.
        if (GHGlobal.classAttributeMap.ContainsKey(classType) == false)
        {
            SetEnableRenderer(false);
            return;
        }

        // The attribute row is picked by the class's current level; the own character's experience
        // is shown, so isFriend is false.
        GlobalData.PlayerAttribute playerAttribute = GlobalData.instance.playerDataMap[classType].playerAttributeMap[gHGlobal.GetLevel(classType)];

        RefreshText(classType, playerAttribute , false,  gHGlobal.GetExp(classType));
    }

    public void RefreshText(Server.ClassType classType, GlobalData.PlayerAttribute playerAttribute, bool isFriend, int characterExp, List<EQUIP_INFO> equipItemInfo = null)
    {
        StagePropertie.RegisteUnload(this, false, null);
        SetEnableRenderer(true);
        if(isFriend )
        {
            // Viewing a friend hides the sibling ChangeButton; otherwise it is shown if it exists.
            transform.parent.FindChild("ChangeButton").gameObject.SetActive(false);
        }
        else
        {
            if (transform.parent.FindChild("ChangeButton") != null)
                transform.parent.FindChild("ChangeButton").gameObject.SetActive(true);
        }
        var avataStat = GetComponent<AvataStat>();
        avataStat.classType = classType;
        avataStat.playerAttribute = playerAttribute;

        // Class and attribute are set before this call, and the stat properties below are read
        // after it.
        avataStat.InitUpgradeValue(equipItemInfo);

        if (heroClass != null)
        {
            heroClass.text = StringConverter.ConvertToClassString(classType);
        }

        // n0 rounds to a whole number with group separators, so 12345.6 shows as 12,346; critical
        // and dodge are fractions turned into percent, so 0.125 shows as 12.5%.
        attack.text = string.Format("{0:n0}", avataStat.AttackDamage);
        defence.text = string.Format("{0:n0}", avataStat.Defense);
        critical.text = string.Format("{0:n1}%", avataStat.Critical * 100f);
        dodge.text = string.Format("{0:n1}%", avataStat.Dodge * 100f);
        hpRegen.text = string.Format("{0:0.0}", avataStat.HpRegen);
        speed.text = (avataStat.MoveSpeed * 10f).ToString();
        // A zero SP regen prints a plain 0 instead of 0.0.
        spRegen.text = avataStat.SpRegen != 0.0f ? string.Format("{0:n1}", avataStat.SpRegen) : "0";

        hpMaxMesh.text = string.Format("{0:n0}", avataStat.HpMax);
        spMaxMesh.text = string.Format("{0:n0}", avataStat.SpMax);

        // Level and cap come from the own class attributes unless a friend visit is active, in
        // which case they come from the visited friend's info; both branches treat 50 as the cap.
        if (MenuMainCastle.instance.CurrentVisitFriendInfo == null)
        {
            // Starts at 0.01 so zero experience still draws a sliver; otherwise it is exp over
            // NextExp, so 250 of 1000 gives a quarter of the original width.
            float expGageRatio = 0.01f;
            if(GHGlobal.classAttributeMap[classType].Level != 50)
            {
                exp.text = string.Format("{0} / {1}", characterExp, playerAttribute.NextExp);

                if (characterExp != 0)
                {
                    expGageRatio = (float)characterExp / (float)playerAttribute.NextExp;
                }

                expGage.transform.localScale = new Vector3(expGageRatio * originalExpGageSize.x, originalExpGageSize.y, originalExpGageSize.z);
            }
            else
            {
                exp.text = string.Format("MAX");
                expGageRatio = 1f;
                // At level 50 the gauge takes the background's x scale and the text reads MAX.
                expGage.transform.localScale = new Vector3(expGageBG.transform.localScale.x, originalExpGageSize.y, originalExpGageSize.z);

            }
            level.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[classType].Level);
        }
        else
        {
            float expGageRatio = 0.01f;
            if(MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterLev != 50)
            {
                exp.text = string.Format("{0} / {1}", characterExp, playerAttribute.NextExp);

                if (characterExp != 0)
                {
                    expGageRatio = (float)characterExp / (float)playerAttribute.NextExp;
                }
                expGage.transform.localScale = new Vector3(expGageRatio * originalExpGageSize.x, originalExpGageSize.y, originalExpGageSize.z);
            }
            else
            {
                exp.text = string.Format("MAX");
                expGageRatio = 1f;
                expGage.transform.localScale = new Vector3(expGageBG.transform.localScale.x, originalExpGageSize.y, originalExpGageSize.z);
            }

            level.text = string.Format("Lv {0}", MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterLev);
        }
    }

    /// <summary>
    /// Switches the child Renderer components, then the two gauge widgets separately.
    /// </summary>
    void SetEnableRenderer(bool visible)
    {
        var renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].enabled = visible;

        expGage.enabled = visible;
        expGageBG.enabled = visible;
    }
}
